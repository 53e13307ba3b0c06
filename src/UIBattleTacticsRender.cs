using UnityEngine;

/// <summary>
/// Shows a side's formation (tactics) at the start of a battle: its icon and name fade in, hold and
/// fade out, then the object destroys itself. Data is the XmlFormation.
/// </summary>
public class UIBattleTacticsRender : UIScriptBehaviour
{
	private UISprite mIcon;
	private UILabel mName;

	protected override void Start()
	{
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		mName = UnityHelper.GetLabel(transform, "Name");
		base.Start();
	}

	protected override void CommitData()
	{
		XmlFormation formation = mData as XmlFormation;
		if (formation == null)
		{
			return;
		}
		mIcon.spriteName = formation.head_icon;
		mName.text = formation.name;
		TweenAlpha ta = TweenAlpha.Begin(gameObject, 0.3f, 1f);
		ta.from = 0f;
		EventDelegate.Add(ta.onFinished, delegate()
		{
			TweenAlpha fade = TweenAlpha.Begin(gameObject, 0.3f, 0f);
			fade.delay = 1f;
			EventDelegate.Add(fade.onFinished, delegate() { Destroy(gameObject); }, true);
		}, true);
	}
}
