/// <summary>
/// Shows one stat row for the relive screen. The index picks the stat: 1 life, 2 attack, 3 physical
/// defense, 4 magic defense. Null data shows "???". With no old attribute it shows the current
/// value. Once OldAttribute is set, it shows the old value plus a green increase, so the setter
/// must be called before CommitData for the difference to appear.
/// </summary>
public class UIHeroReliveAttributeItemRenderer : UIItemRenderer
{
	private UILabel mLblTitle;
	private UILabel mLblValue;
	private UILabel mLblNewValue;
	private AttributeValue mOldAttribute;
	public int index;
	protected override void Start ()
	{
		mLblTitle = UnityHelper.GetLabel(this.transform, "Title");
		mLblValue = UnityHelper.GetLabel(this.transform, "Label");
		mLblNewValue = UnityHelper.GetLabel(this.transform, "NewLabel");
		
		// Only the title and value labels get depth 4. The new-value label keeps its own depth.
		mLblTitle.depth = 4;
		mLblValue.depth = 4;
		base.Start();
	}
	
	protected override void CommitData ()
	{
		AttributeValue attr = mData as AttributeValue;
		if(attr==null)
		{
			mLblTitle.text = index==2?"攻擊:":index==1?"生命:":index==4?"法防:":index==3?"物防:":string.Empty;
			// Every index shows the same "???" placeholder.
			mLblValue.text = index==2?"???":index==1?"???":index==4?"???":index==3?"???":"???";
		}
		else
		{
			if(this.mOldAttribute==null)
			{
				mLblTitle.text = index==2?"攻擊:":index==1?"生命:":index==4?"法防:":index==3?"物防:":string.Empty;
				// ToString("0") rounds to a whole number. For example, 1234.6 shows as "1235".
				mLblValue.text = index==2?attr.damage.ToString("0"):index==1?attr.hp.ToString("0"):index==4?attr.magDefend.ToString("0"):index==3?attr.phyDefend.ToString("0"):string.Empty;
			}
			else
			{
				mLblTitle.text = index==2?"攻擊:":index==1?"生命:":index==4?"法防:":index==3?"物防:":string.Empty;
				mLblValue.text = index==2?mOldAttribute.damage.ToString("0"):index==1?mOldAttribute.hp.ToString("0"):index==4?mOldAttribute.magDefend.ToString("0"):index==3?mOldAttribute.phyDefend.ToString("0"):string.Empty;
				
				// The increase is new minus old, wrapped in a green color tag. For example, damage
				// 100 → 130 gives "[00FF00]  +30[-]".
				mLblNewValue.text=index==2?"[00FF00]  +"+(attr.damage-mOldAttribute.damage).ToString("0")+"[-]":
					index==1?"[00FF00]  +"+(attr.hp-mOldAttribute.hp).ToString("0")+"[-]":
						index==4?"[00FF00]  +"+(attr.magDefend-mOldAttribute.magDefend).ToString("0")+"[-]":
							index==3?"[00FF00]  +"+(attr.phyDefend-mOldAttribute.phyDefend).ToString("0")+"[-]":
					string.Empty;
				
			}
		}
		
		base.CommitData ();
	}
	
	/// <summary>
	/// Write-only. It is read only by the next CommitData.
	/// </summary>
	public AttributeValue OldAttribute
	{
		set{
			this.mOldAttribute=value;
		}
	}
}
