using UnityEngine;

/// <summary>
/// Dress strengthening panel. Data is the EquipDressValue; Strengthen raises STRENGTHEN_DRESS and
/// Close raises CLOSE_STRENGTHEN through onTrigger. PlayEffect runs after a successful strengthen.
/// </summary>
public class DressStrengthenPopup : UIScriptBehaviour
{
	private UILabel mName;
	private UILabel mLevel;
	private GameObject mEffect;

	protected override void Start()
	{
		mName = UnityHelper.GetLabel(transform, "Popup/Name");
		mLevel = UnityHelper.GetLabel(transform, "Popup/Level");
		mEffect = UnityHelper.GetObject(transform, "Popup/Effect");
		mEffect.SetActive(false);
		EventDelegate.Add(UnityHelper.GetButton(transform, "Popup/Strengthen").onClick, OnStrengthen);
		EventDelegate.Add(UnityHelper.GetButton(transform, "Popup/Close").onClick, OnClose);
		base.Start();
	}

	protected override void CommitData()
	{
		EquipDressValue dress = mData as EquipDressValue;
		if (dress == null)
		{
			return;
		}
		XmlDress xml = XmlModel.Get<XmlDress>(dress.item_id);
		mName.text = xml != null ? xml.name : string.Empty;
		mLevel.text = "Lv." + dress.level;
	}

	private void OnStrengthen()
	{
		AudioManager.PlayButtonSound();
		onTrigger(DressEventType.STRENGTHEN_DRESS, mData);
	}

	private void OnClose()
	{
		AudioManager.PlayButtonSound();
		onTrigger(DressEventType.CLOSE_STRENGTHEN, mData);
	}

	/// <summary>
	/// Shows the strengthen effect for a moment and redraws the new level.
	/// </summary>
	public void PlayEffect()
	{
		InvalidNow();
		mEffect.SetActive(true);
		UpdateManager.GetInstance().DelayCall(delegate()
		{
			if (mEffect != null)
			{
				mEffect.SetActive(false);
			}
		}, 0.8f);
	}
}
