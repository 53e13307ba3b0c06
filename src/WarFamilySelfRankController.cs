/*
 * Shows two ranking tabs: personal (first toggle) and family (second toggle), with the user's own
 * rank and score in a bottom bar. Start subscribes to three WarFamilyModel notifications and finds
 * the views. It then requests the personal ranking and the user's rank score at once. mIsInit only
 * turns true when the first ranking reply arrives, so toggle changes and Data sets before then are
 * ignored. Each ranking handler resizes the clip region for its tab, rebuilds the shared
 * mListCollection and shows or hides the bottom bar.
 */
using UnityEngine;

/// <summary>
/// 全服道场个人家族排名界面
/// </summary>
public class WarFamilySelfRankController : Controller 
{
	private UIPanel mPanel;
	private UIListContent mListContent;
	private UIToggle[] mToggles;
	private UILabel mLblRank;
	private UILabel mLblScore;
	private ListCollection mListCollection;
	private object mData;
	private bool mIsInit;
	private GameObject mGoNull;
	private GameObject mGoBottom;
	private WarFamilyModel mWarFamilyModel;

	protected override void Start()
	{
		InitEvent();
		InitView();
		CommitData();

		base.Start();
	}

	private void InitEvent()
	{
		mWarFamilyModel = ModelManager.GetModel<WarFamilyModel>();
		mWarFamilyModel.AddObserver("GetWarFamilyRankPeople", OnGetWarFamilyRankPeopleSucceed);
		mWarFamilyModel.AddObserver("GetWarFamilyRankFamily", OnGetWarFamilyRankFamilySucceed);
		mWarFamilyModel.AddObserver("GetWarFamilyUserRankScore", OnGetWarFamilyUserRankScoreSucceed);
	}

	private void InitView() 
	{
		mToggles = UnityHelper.GetObject(transform, "Top/Toggle").GetComponentsInChildren<UIToggle>();
		for (int i = 0; i < mToggles.Length; i++) 
		{
			// Every toggle shares one handler, so OnChangeToggle checks which toggle is on rather
			// than which one changed.
			EventDelegate.Add(mToggles[i].onChange, OnChangeToggle);
		}
		EventDelegate.Add(UnityHelper.GetButton(transform, "Top/Close").onClick, OnClickClose);
		mPanel = UnityHelper.Get<UIPanel>(transform, "Center/ScrollView");
		mLblRank = UnityHelper.GetLabel(transform, "Bottom/Rank");
		mLblScore = UnityHelper.GetLabel(transform, "Bottom/Score");
		Vector4 clipRegion = mPanel.baseClipRegion;
		// Personal-tab clip height is RealHeight - 321; y = -w/2 keeps the top edge at the panel
		// origin. The people handler repeats this because the family tab changes it.
		clipRegion.w = Config.RealHeight - 380f + 59f;
		clipRegion.y = -clipRegion.w / 2f;
		mPanel.baseClipRegion = clipRegion;
		mListContent = UnityHelper.Get<UIListContent>(mPanel, "ListContent");
		mListContent.ItemRenderer = AssetManager.LoadAtModule("WarFamilySelfRankItemRender", "WarFamily");
		mGoNull = UnityHelper.GetObject(transform, "Center/Null");
		mGoBottom = UnityHelper.GetObject(transform, "Bottom");
	}

	private void OnDestroy()
	{
		if (mWarFamilyModel != null)
		{
			mWarFamilyModel.RemoveObserver("GetWarFamilyRankPeople", OnGetWarFamilyRankPeopleSucceed);
			mWarFamilyModel.RemoveObserver("GetWarFamilyRankFamily", OnGetWarFamilyRankFamilySucceed);
			mWarFamilyModel.RemoveObserver("GetWarFamilyUserRankScore", OnGetWarFamilyUserRankScoreSucceed);
		}
	}

	private void OnGetWarFamilyRankPeopleSucceed(object data)
	{
		Vector4 clipRegion = mPanel.baseClipRegion;
		clipRegion.w = Config.RealHeight - 380f + 59f;
		clipRegion.y = -clipRegion.w / 2f;
		mPanel.baseClipRegion = clipRegion;
		WarPeopleValue value = data as WarPeopleValue;
		if (mListCollection == null)
		{
			mListCollection = new ListCollection();
		}
		mListCollection.Clear();
		//防止个人排名为空时，界面报错
		if (value.info != null && value.info.Count > 0)
		{
			LoginModel loginModel = ModelManager.GetModel<LoginModel>();
			for (int i = 0; i < value.info.Count; i++)
			{
				// Rank comes from list order: the first entry gets rank 1, the second rank 2, and
				// so on.
				value.info[i].rank = i + 1;
				value.info[i].isLast = (i == (value.info.Count - 1));
				// The channel list is scanned for a serverid that matches as a string. If several
				// match, the last one wins; if none match, serverName keeps its previous value.
				for (int j = 0; j < loginModel.ChannelCollection.Count; j++)
				{
					ChannelValue mChannelValue = loginModel.ChannelCollection[j] as ChannelValue;
					if (mChannelValue.serverid == value.info[i].serverid.ToString())
					{
						value.info[i].serverName = mChannelValue.name;
					}
				}
				mListCollection.Add(value.info[i]);
			}
		}
		mGoNull.gameObject.SetActive(mListCollection.Count == 0);
		mListContent.DataProvider = mListCollection;
		// The bottom bar with the user's rank and score is shown only on the personal tab.
		mGoBottom.SetActive(true);
		// The first successful reply enables toggle switching and Data refreshes.
		mIsInit = true;
	}

	private void OnGetWarFamilyRankFamilySucceed(object data)
	{
		Vector4 clipRegion = mPanel.baseClipRegion;
		// Family-tab clip height is RealHeight - 280, 41 units taller than the personal tab,
		// because the bottom bar is hidden.
		clipRegion.w = Config.RealHeight - 380f + 100f;
		clipRegion.y = -clipRegion.w / 2f;
		mPanel.baseClipRegion = clipRegion;
		WarPeopleValue value = data as WarPeopleValue;
		if (mListCollection == null)
		{
			mListCollection = new ListCollection();
		}
		mListCollection.Clear();
		int mInt = 0;
		int mIntScore = 0;
		LoginModel loginModel = ModelManager.GetModel<LoginModel>();
		if (value.info != null && value.info.Count > 0)
		{
			for (int i = 0; i < value.info.Count; i++)
			{
				value.info[i].rank = i + 1;
				// Compares each entry's accountid with the logged-in uid to pick out the user's
				// own rank and score.
				if (value.info[i].accountid == loginModel.Parameter.p_uid)
				{
					mInt = value.info[i].rank;
					mIntScore = value.info[i].score;
				}
				// Every family entry gets the name of the current login channel, with no per-entry
				// lookup.
				value.info[i].serverName = loginModel.ChannelValue.name;
				mListCollection.Add(value.info[i]);
			}
		}
		mGoNull.gameObject.SetActive(mListCollection.Count == 0);
		mListContent.DataProvider = mListCollection;
		mGoBottom.SetActive(false);
		mIsInit = true;
	}

	private void OnGetWarFamilyUserRankScoreSucceed(object data)
	{
		ActionResult value = data as ActionResult;
		// The rank text is read from max_exp and the score text from cold_time of the returned
		// ActionResult.
		mLblRank.text = "我的排行: " + ColorConfig.YellowString + value.max_exp;
		mLblScore.text = "積分: " + ColorConfig.YellowString + value.cold_time;
	}

	private void CommitData() 
	{
		mWarFamilyModel.DoGetWarFamilyRankPeople();
		// The score request sends the user's family_id, the login server_id and the accountId, in
		// that order.
		mWarFamilyModel.DoGetWarFamilyUserRankScore( GlobalModel.GetUser().family_id, ModelManager.GetModel<LoginModel>().Parameter.server_id,GlobalModel.GetUser().accountId);
	}

	private void OnChangeToggle()
	{
		if (!mIsInit)
		{
			return;
		}

		// First toggle on: personal list plus the user's score. Second toggle on: family list
		// only.
		if (mToggles[0].value)
		{
			mWarFamilyModel.DoGetWarFamilyRankPeople();
			mWarFamilyModel.DoGetWarFamilyUserRankScore(GlobalModel.GetUser().family_id, ModelManager.GetModel<LoginModel>().Parameter.server_id,GlobalModel.GetUser().accountId);
		}
		else if (mToggles[1].value)
		{
			mWarFamilyModel.DoGetWarFamilyRankFamily();
		}
	}

	private void OnClickClose()
	{
		gameObject.SetActive(false);
	}

	public object Data 
	{
		set 
		{
			mData = value;
			if (mIsInit) 
			{
				//默认为个人排名
				if (!mToggles[0].value)
				{
					// Turning the first toggle on fires OnChangeToggle, which sends the requests.
					// If it is already on, CommitData is called directly instead.
					mToggles[0].value = true;
					mToggles[1].value = false;
				}
				else
				{
					CommitData();
				}
			}
		}
		get 
		{ 
			return mData; 
		}
	}
}
