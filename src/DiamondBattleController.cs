using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Red-diamond battle (module "DiamondBattle"): the three players who head the last battle (the drivers, whose gift
/// is taken with 39,4), the countdown to the opening (info ctime, 0 while it is open), the rules, the ranking
/// (39,31), today's resources (39,3) and the store. Mining: Mine sends the player out (39,2); the mining canvas
/// counts the seconds and asks for a match after 3 s (its "SendItem", 39,32); the server pushes the result
/// (100,123): a fight is replayed, a quiet mining (win 3) ends with its rewards, and the canvas' "GetReward" brings
/// the screen back. A player who comes back while still mining (user.diamond.ctime &gt; 0) sees the canvas go on,
/// marked outLine so it does not ask for a second match.
/// </summary>
public class DiamondBattleController : Controller
{
	/// <summary>
	/// Seconds one mining lasts (the rules: 挖掘的30秒過程中).
	/// </summary>
	private const int MINE_TIME = 30;

	private DiamondBattleModel mModel;
	private UIGrid mDrivers;
	private UIButton mBtnDriverReward;
	private UIButton mBtnMine;
	private UILabel mLblTime;
	private DiamondBattleGetCanvas mGetCanvas;
	private DiamondBattleRankCanvas mRankCanvas;
	private GameObject mExplain;
	private int mTime;

	protected override void Start()
	{
		mDrivers = UnityHelper.Get<UIGrid>(transform, "Center/Drivers");
		mBtnDriverReward = UnityHelper.GetButton(transform, "Center/DriverReward");
		mBtnMine = UnityHelper.GetButton(transform, "Bottom/BtnMine");
		mLblTime = UnityHelper.GetLabel(transform, "Bottom/LabelTime");
		mGetCanvas = UnityHelper.Get<DiamondBattleGetCanvas>(transform, "GetCanvas");
		mGetCanvas.onTrigger = OnTrigger;
		mRankCanvas = UnityHelper.Get<DiamondBattleRankCanvas>(transform, "RankCanvas");
		mExplain = UnityHelper.GetObject(transform, "Explain");

		EventDelegate.Add(mBtnDriverReward.onClick, OnClickDriverReward);
		EventDelegate.Add(mBtnMine.onClick, OnClickMine);
		EventDelegate.Add(UnityHelper.GetButton(transform, "Top/BtnExplain").onClick, OnClickExplain);
		EventDelegate.Add(UnityHelper.GetButton(transform, "Top/BtnRank").onClick, OnClickRank);
		EventDelegate.Add(UnityHelper.GetButton(transform, "Top/BtnReward").onClick, OnClickReward);
		EventDelegate.Add(UnityHelper.GetButton(transform, "Top/BtnStore").onClick, OnClickStore);
		EventDelegate.Add(UnityHelper.GetButton(transform, "Top/BtnClose").onClick, OnClickClose);

		mModel = ModelManager.GetModel<DiamondBattleModel>();
		mModel.AddObserver("get_diamondbattleinfo_result", OnGetInfo);
		mModel.AddObserver("send_diamond_result", OnSendDiamond);
		mModel.AddObserver("current_reward_result", OnCurrentReward);
		mModel.AddObserver("driver_reward_result", OnDriverReward);
		mModel.AddObserver("open_rank_result", OnOpenRank);
		mModel.AddObserver("fight_reslut", OnFightResult);
		mModel.DoGetDiamondBattleInfoRequest();

		int mining = GlobalModel.GetUser().diamond.ctime;
		if (mining > 0)
		{
			ShowMining(mining, 1);
		}
		base.Start();
	}

	protected override void OnDestroy()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
		if (mModel != null)
		{
			mModel.RemoveObserver("get_diamondbattleinfo_result", OnGetInfo);
			mModel.RemoveObserver("send_diamond_result", OnSendDiamond);
			mModel.RemoveObserver("current_reward_result", OnCurrentReward);
			mModel.RemoveObserver("driver_reward_result", OnDriverReward);
			mModel.RemoveObserver("open_rank_result", OnOpenRank);
			mModel.RemoveObserver("fight_reslut", OnFightResult);
			mModel = null;
		}
	}

	/// <summary>
	/// The drivers pop in one after another; the countdown runs while the battle is not open.
	/// </summary>
	private void OnGetInfo(object data)
	{
		DiamondBattleInfoValue info = data as DiamondBattleInfoValue;
		for (int i = mDrivers.transform.childCount - 1; i >= 0; i--)
		{
			Destroy(mDrivers.transform.GetChild(i).gameObject);
		}
		GameObject asset = Load("DiamondBattleDriveItemRenderer");
		for (int i = 0; i < info.driver_list.Count; i++)
		{
			info.driver_list[i].delay = i * 0.3f;
			NGUITools.AddChild(mDrivers.gameObject, asset).GetComponent<DiamondBattleDriveItemRenderer>().Data = info.driver_list[i];
		}
		mDrivers.repositionNow = true;
		mBtnDriverReward.gameObject.SetActive(info.driver_list.Count > 0);
		mTime = info.ctime;
		UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
		if (mTime > 0)
		{
			UpdateManager.GetInstance().AddTimerHandler(OnTimer, 1f, -1);
		}
		ShowTime();
	}

	private void OnTimer()
	{
		mTime--;
		if (mTime <= 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
		}
		ShowTime();
	}

	private void ShowTime()
	{
		mLblTime.text = mTime > 0 ? "距離開啟：[ffff00]" + TimeHelper.GetString(mTime) + "[-]" : "[00ff00]紅鑽爭奪戰進行中[-]";
		mBtnMine.isEnabled = mTime <= 0;
	}

	private void ShowMining(int time, int outLine)
	{
		DiamondBattleMineVal mine = new DiamondBattleMineVal();
		mine.time = time;
		mine.outLine = outLine;
		mGetCanvas.gameObject.SetActive(true);
		mGetCanvas.Data = mine;
	}

	private void OnSendDiamond(object data)
	{
		GlobalModel.GetUser().diamond.ctime = MINE_TIME;
		ShowMining(MINE_TIME, 0);
	}

	private void OnFightResult(object data)
	{
		if (mGetCanvas.gameObject.activeSelf)
		{
			mGetCanvas.OnStopTime(data);
		}
	}

	private void OnTrigger(string type, object data)
	{
		switch (type)
		{
			case "SendItem":
				mModel.DoMatchBattleRequest(null);
				break;
			case "GetReward":
				mGetCanvas.gameObject.SetActive(false);
				mModel.DoGetDiamondBattleInfoRequest();
				break;
		}
	}

	private void OnCurrentReward(object data)
	{
		GameObject go = Instantiate(Load("DiamondBattleRewardPopup")) as GameObject;
		PopupManager.AddPopup(go, true, false, null);
		go.GetComponent<DiamondBattleRewardPopup>().Data = data;
	}

	private void OnDriverReward(object data)
	{
		mBtnDriverReward.gameObject.SetActive(false);
	}

	private void OnOpenRank(object data)
	{
		mRankCanvas.gameObject.SetActive(true);
		mRankCanvas.Data = data;
	}

	private void OnClickMine()
	{
		AudioManager.PlayButtonSound();
		mModel.DoSendDiamondRequest(null);
	}

	private void OnClickDriverReward()
	{
		AudioManager.PlayButtonSound();
		mModel.DoDriverRewardRequest();
	}

	private void OnClickExplain()
	{
		AudioManager.PlayButtonSound();
		mExplain.SetActive(true);
	}

	private void OnClickRank()
	{
		AudioManager.PlayButtonSound();
		mModel.DoOpenRankRequest(null);
	}

	private void OnClickReward()
	{
		AudioManager.PlayButtonSound();
		mModel.DoCurrentRewardRequest();
	}

	private void OnClickStore()
	{
		AudioManager.PlayButtonSound();
		ModuleManager.Show("DiamondBattleStore");
	}

	private void OnClickClose()
	{
		AudioManager.PlayButtonSound();
		ModuleManager.Show("Activity");
	}
}
