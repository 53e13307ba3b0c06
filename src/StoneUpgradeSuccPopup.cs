/*
 * Shows the before and after of a stone upgrade in one shared popup, and offers a static
 * full-screen success animation. Show loads the prefab on first use, stores the old and new stone
 * and forces a commit. CommitData fills the level labels, the icon and two attribute columns, then
 * starts the looping arrow animation. StoneUpgradeSuccAttribute writes one column: the first
 * wash_add entry goes to Main and the following ones to Other, each tinted by how close it is to
 * that stat's maximum. Close clears the shared instance so the next Show builds a new one.
 */
using UnityEngine;

public class StoneUpgradeSuccAttribute : MonoBehaviour
{
	public UILabel Main;
	public UILabel[] Other;
	
	/// <summary>
	/// Each line is a color string, the stat's display name, '+' and the value. num_type 2
	/// multiplies the value by 100 and num_type 3 divides it by 10, and both then add '%', so 0.05
	/// under type 2 shows "+5%". Entries whose type has no XmlNumericBaseCell are skipped.
	/// </summary>
	public void SetAttribute(StoneValue value)
	{
		XmlFushi xmlFushi = XmlModel.Get<XmlFushi>( value.item_id );
		string str = string.Empty;
		XmlNumericBaseCell xml = XmlModel.Get<XmlNumericBaseCell>( value.wash_add[0].type );
		if(xml != null)
		{
			if(str != string.Empty)
			{
				str += "\n";
			}
			string maxStr = GetMaxString( value.wash_add[0].type,xmlFushi.stat_max );
			str += GetColorString( value.wash_add[0].value,maxStr.Replace("%",string.Empty) );
			str += xml.display_st + "+" + (xml.num_type == 2 ? value.wash_add[0].value * 100 : xml.num_type == 3 ? value.wash_add[0].value / 10  : value.wash_add[0].value);
			if(xml.num_type == 2 || xml.num_type == 3) str += "%";
			Main.text = str;
		}
		
		// Entries 1 to 4 go to Other[0] through Other[3]. Later entries are built but never shown.
		for(int i = 1;i < value.wash_add.Length;i++)
		{
			str = string.Empty;
			int type = value.wash_add[i].type;
			XmlNumericBaseCell xmlNumeric = XmlModel.Get<XmlNumericBaseCell>(type);
			if(xmlNumeric == null)continue;
			
			if(str != string.Empty)
			{
				str += "\n";
			}
			
			string maxStr = GetMaxString(type, xmlFushi.stat_max);
			str += GetColorString(value.wash_add[i].value,maxStr.Replace("%",string.Empty));
			
			str += xmlNumeric.display_st + "+" + (xmlNumeric.num_type == 2 ? value.wash_add[i].value * 100
						: xmlNumeric.num_type == 3 ? value.wash_add[i].value / 10
						: value.wash_add[i].value);
			if(xmlNumeric.num_type == 2 || xmlNumeric.num_type == 3)str += "%";
			if(i <= 4)
			{
				Other[i-1].text = str;
			}
		}
	}
	
	/// <summary>
	/// stat_max holds "type,max" pairs separated by '|'. For "3,40|5,12%" and type 5 the result is
	/// "12%". Pieces without a comma are skipped, and a type that is not found gives an empty
	/// string.
	/// </summary>
	private string GetMaxString( int type,string maxArgs )
	{
		string [] strs =maxArgs.Split( '|' );
		for(int i = 0;i < strs.Length;i++)
		{
			string [] strDatas = strs[i].Split( ',' );
			if(strDatas.Length < 2) continue;
			int dataType = int.Parse( strDatas[0] );
			if(dataType == type)
			{
				return strDatas[1];
			}
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Picks one of five color steps from value over max: under 0.25 gives 2, under 0.5 gives 3,
	/// under 0.75 gives 4, under 1 gives 5, and reaching the max gives 6. Value 30 against max 40
	/// is 0.75, so step 5. A max that is missing or does not parse gives step 2.
	/// </summary>
	private string GetColorString( float value,string maxStr )
	{
		float maxValue = 0;
		float.TryParse(maxStr,out maxValue);
		
		if(maxValue == 0) return ColorConfig.GetColorStr(2);
		
		float ratio = value / maxValue;
		if(ratio < 0.25f)return ColorConfig.GetColorStr(2);
		if(ratio < 0.5f)return ColorConfig.GetColorStr(3);
		if(ratio < 0.75f)return ColorConfig.GetColorStr(4);
		if(ratio < 1f)return ColorConfig.GetColorStr(5);
		
		return ColorConfig.GetColorStr(6);
	}
}

public class StoneUpgradeSuccPopup : UIAutoCommitBehaviour
{
	/// <summary>
	/// The one open popup, or null when none is shown.
	/// </summary>
	static StoneUpgradeSuccPopup mInstance = null;
	
	private UISprite[] mArrows;
	private UIStoneIconRender mStoneRender;
	
	private StoneUpgradeSuccAttribute mSourceAttribute;
	private StoneUpgradeSuccAttribute mTargetAttribute;
	
	private UILabel mLvL;
	private UILabel mLvB;
	
	private StoneValue mOldData;
	private StoneValue mNewData;
	
	/// <summary>
	/// Counts arrow steps. Its value modulo the arrow count picks the lit arrow.
	/// </summary>
	private int mIndex = 0;
	protected override void Start ()
	{
		GameObject arrowGO = UnityHelper.GetObject( transform, "Attribute/Arrows" );
		mArrows = arrowGO.GetComponentsInChildren<UISprite>();
		
		mSourceAttribute = UnityHelper.Get<StoneUpgradeSuccAttribute>(transform , "Attribute/SourceAttribute");
		mTargetAttribute = UnityHelper.Get<StoneUpgradeSuccAttribute>(transform , "Attribute/TargetAttribute");
		
		mStoneRender = UnityHelper.Get<UIStoneIconRender>(transform , "IconRender");
		
		mLvL = UnityHelper.GetLabel( transform , "LvArrow/LevelL" );
		mLvB = UnityHelper.GetLabel( transform , "LvArrow/LeveB" );
		base.Start();
	}
	
	protected override void CommitData()
	{
		if(mOldData != null && mNewData != null)
		{
			mLvL.text = "Lv." + mOldData.level;
			mLvB.text = "Lv." + mNewData.level;
			mStoneRender.Data = mNewData;
			mSourceAttribute.SetAttribute(mOldData);
			mTargetAttribute.SetAttribute(mNewData);
			
			AnimateArrow();
		}
	}
	
	/// <summary>
	/// Lights one arrow with "arrow_0" and dims the others with "arrow_1", then schedules itself
	/// again 0.1 seconds later on this object. With three arrows the light moves 0, 1, 2, 0 and so
	/// on.
	/// </summary>
	private void AnimateArrow()
	{
		if(mArrows.Length == 0)
		{
			return;
		}
		
		int index = mIndex++%mArrows.Length;
		
		for(int i = 0;i < mArrows.Length;i++)
		{
			if(i == index)
			{
				mArrows[i].spriteName = "arrow_0";
			}else
			{
				mArrows[i].spriteName = "arrow_1";
			}
		}
		
		UIDelayCall.Begin(gameObject , 0.1f , AnimateArrow);
	}
	
	/// <summary>
	/// Any click on the popup closes it.
	/// </summary>
	private void OnClick()
	{
		Close();
	}
		
	private StoneValue NewData
	{
		set
		{
			mNewData = value;
		}
		
		get
		{
			return mNewData;
		}
	}
	
	private StoneValue OldData
	{
		set
		{
			mOldData = value;
		}
		
		get
		{
			return mOldData;
		}
	}
	
	private void Open()
	{
		PopupManager.AddPopup(gameObject,true,false,null);
	}
	
	private void Close()
	{
		mNewData = null;
		mOldData = null;
		mInstance = null;
		
		PopupManager.RemovePopup(gameObject,true);
	}
	
	/// <summary>
	/// Plays "RefineSucceed" once under the first UIRoot. It is scaled by the screen aspect divided
	/// by 0.5633803 plus 0.005, so at exactly that aspect the zoom is 1.005. The screen stays
	/// locked while it plays. When it finishes, the animation's parent and the lock are destroyed
	/// and onFinish is called, so onFinish must not be null.
	/// </summary>
	static public void ShowEffect(EventDelegate.Callback onFinish, Transform pos = null)
	{
		//安全区域X轴伸缩值
		float zonaSafeWidth = (float)Screen.width / (float)Screen.height;
		float ratio = 0.5633803F;
		float zoom = zonaSafeWidth / ratio + 0.005f;
		
		Transform parent = UIRoot.list[0].transform;
		UIAnimation animation = EffectManager.Show("RefineSucceed", string.Empty, 99, parent);
		animation.width = (int)(Config.RealWidth * zoom);
		animation.height = (int)(957 * zoom);
		animation.framerate = 12;
		animation.loop = false;
		animation.destroyOnFinish = true;
		if(pos == null) animation.transform.localPosition = Vector3.zero;
		else animation.transform.localPosition = pos.localPosition;
		animation.Play();
		AudioManager.GetInstance().PlaySound("upup");
		
		GameObject locker = EffectManager.LockScreen(parent);
		animation.onFinished = delegate(){
			GameObject.Destroy(animation.transform.parent.gameObject);
			GameObject.Destroy(locker);
			onFinish();
		};
	}
	
	/// <summary>
	/// 显示属性
	/// </summary>
	static public void Show(StoneValue oldData , StoneValue newData)
	{
		// Only the first call loads and opens the popup. Later calls reuse it and just swap the
		// data.
		if(mInstance == null)
		{
			GameObject go = AssetManager.LoadAtModule("StoneUpgradeSuccPopup","Stone");
			GameObject go2 = (GameObject)GameObject.Instantiate(go);
			mInstance = go2.GetComponent<StoneUpgradeSuccPopup>();
			
			mInstance.Open();
		}
		
		mInstance.OldData = oldData;
		mInstance.NewData = newData;
		
		mInstance.InvalidNow();
	}
	
	static public void Hide()
	{
		if(mInstance != null)
		{
			mInstance.Close();
		}
	}
}
