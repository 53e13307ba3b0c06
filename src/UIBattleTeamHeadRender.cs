using UnityEngine;

/// <summary>
/// One fighter of a team battle round: hero head, nickname and server. Data is a
/// BattleTeamUserValue.
/// </summary>
public class UIBattleTeamHeadRender : UIItemRenderer
{
	private UISprite mHead;
	private UILabel mName;
	private UILabel mServer;

	protected override void Start()
	{
		mHead = UnityHelper.GetSprite(transform, "Head");
		mName = UnityHelper.GetLabel(transform, "Name");
		mServer = UnityHelper.GetLabel(transform, "Server");
		base.Start();
	}

	protected override void CommitData()
	{
		BattleTeamUserValue user = mData as BattleTeamUserValue;
		if (user == null)
		{
			return;
		}
		XmlHero hero = XmlModel.Get<XmlHero>(user.heroid);
		mHead.spriteName = hero != null ? hero.head_icon : string.Empty;
		mName.text = user.nickName;
		mServer.text = user.cname;
	}
}
