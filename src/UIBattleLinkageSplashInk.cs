using UnityEngine;

/// <summary>
/// Splash of a linkage (combo) skill. Data is the XmlLinkage; Show places it at the side that
/// casts, shakes the battlefield, shows the linkage name and its order in the combo, and calls back
/// when done. The caller hides it and reuses it for the next combo.
/// </summary>
public class UIBattleLinkageSplashInk : UIScriptBehaviour
{
	private UILabel mName;
	private UILabel mOrder;
	private UISprite mIcon;

	protected override void Start()
	{
		FindChildren();
		base.Start();
	}

	private void FindChildren()
	{
		if (mName == null)
		{
			mName = UnityHelper.GetLabel(transform, "Name");
			mOrder = UnityHelper.GetLabel(transform, "Order");
			mIcon = UnityHelper.GetSprite(transform, "Icon");
		}
	}

	protected override void CommitData()
	{
		XmlLinkage xml = mData as XmlLinkage;
		if (xml != null)
		{
			FindChildren();
			mName.text = xml.name;
			mIcon.spriteName = xml.icon;
		}
	}

	public void Show(float timeScale, Vector3 position, BattleSceneShaker shaker, int order, VoidEventHandler onFinished)
	{
		FindChildren();
		CommitData();
		transform.localPosition = position;
		// The first linkage of a combo shows no count; follow-ups show "2連擊", "3連擊" ...
		mOrder.text = order > 1 ? order + "連擊" : string.Empty;
		if (shaker != null)
		{
			shaker.Shake(0.2f, BattleSceneShaker.Type.Vertical);
		}
		TweenScale ts = TweenScale.Begin(gameObject, 0.2f / timeScale, Vector3.one);
		ts.from = new Vector3(1.5f, 1.5f, 1f);
		UpdateManager.GetInstance().DelayCall(delegate()
		{
			if (onFinished != null)
			{
				onFinished();
			}
		}, 1f / timeScale);
	}
}
