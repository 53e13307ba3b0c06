using UnityEngine;

/// <summary>
/// Martial tournament (module "MatchMagical"): the tab of the tournament (MatchMagicalPanel: last champion, sign up
/// or replace the line-up, worship, rewards, countdown) and the tab of the player's own games (MatchMagicalMyGame,
/// 21,6). The panel shows the countdown only while no preliminaries run, which it reads from the model's
/// preliminaries time, so the preliminaries (21,4) are asked for before the tournament (21,1).
/// </summary>
public class MatchMagicalController : Controller
{
	public MatchMagicalPanel panel;
	public MatchMagicalMyGame myGame;

	private UIToggle mTabMatch;
	private UIToggle mTabMyGame;
	private MatchMagicalModel mModel;

	protected override void Start()
	{
		UIGrid tabGrid = UnityHelper.Get<UIGrid>(transform, "TabBackground/Grid");
		mTabMatch = ToggleTabController.Show(tabGrid.transform, "比武大會", 1, 156, 66);
		mTabMyGame = ToggleTabController.Show(tabGrid.transform, "我的比賽", 1, 156, 66);
		tabGrid.repositionNow = true;
		mTabMatch.value = true;
		EventDelegate.Add(mTabMatch.onChange, OnTab);
		EventDelegate.Add(mTabMyGame.onChange, OnTab);
		EventDelegate.Add(UnityHelper.GetButton(transform, "CloseBtn").onClick, OnClose);

		mModel = ModelManager.GetModel<MatchMagicalModel>();
		mModel.AddObserver("getMagicBattleReviseResult", OnMagicBattleRevise);
		mModel.AddObserver("getMatchMagicalResult", OnGetMatchMagical);
		mModel.AddObserver("matchMyGameResult", OnMatchMyGame);
		mModel.DoMagicBattleReviseRequest();
	}

	protected override void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("getMagicBattleReviseResult", OnMagicBattleRevise);
			mModel.RemoveObserver("getMatchMagicalResult", OnGetMatchMagical);
			mModel.RemoveObserver("matchMyGameResult", OnMatchMyGame);
			mModel = null;
		}
	}

	private void OnTab()
	{
		panel.gameObject.SetActive(mTabMatch.value);
		myGame.gameObject.SetActive(mTabMyGame.value);
		if (mTabMyGame.value)
		{
			mModel.DoMatchMyGameRequest();
		}
	}

	private void OnMagicBattleRevise(object data)
	{
		mModel.DoGetMatchMagicalRequest();
	}

	private void OnGetMatchMagical(object data)
	{
		panel.Data = data;
		panel.InvalidNow();
	}

	private void OnMatchMyGame(object data)
	{
		myGame.Data = data;
		myGame.InvalidNow();
	}

	private void OnClose()
	{
		AudioManager.PlayButtonSound();
		ModuleManager.Show("Activity");
	}
}
