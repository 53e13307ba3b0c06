/*
 * Drives the arena lobby screen, showing a point race and a champion race, each with a status, a
 * countdown and a button that opens that race. Start looks up widgets and wires clicks, and the
 * Data setter pushes an OpenArenaValue through CommitData, which fills labels and starts a
 * repeating timer. UpdateTimer counts down every tick and asks HeroRankModel to reload the arena
 * once time runs out. The model also feeds in the store purchase notice that refreshes the money
 * label. The famous-champion list is fetched from it on first use.
 */
using UnityEngine;
using System.Collections.Generic;
using Arena;

/// <summary>
/// 擂台赛准备界面
/// </summary>
public class HeroRankReadyController : Controller
{
	//顶部 
	private GameObject mGoTop;
	//中间
	private GameObject mGoCenter;
	//积分赛
	private UIButton mBtnPointRaceRender;
	//排位赛
	private UIButton mBtnChampionRaceRender;

	//顶部 货币
	private UILabel mLblMoney;
	private UILabel mLblPointTime;		//積分賽剩餘時間
	private UILabel mLblChampionTime;	//排位賽剩餘時間
	private UILabel mLblPointStatus;	//積分賽狀態
	private UILabel mLblChampionStatus; //排位賽狀態
	private UISprite mSprPointStatus;		//積分賽狀態
	private UISprite mSprChampionStatus; //排位賽狀態

	private TypeEventHandler mHandler;	//事件处理
	private OpenArenaValue mData;			//数据
	/// <summary>
	/// Set at the end of the first Start. Before that, the Data setter only stores the value, and
	/// Start itself commits it once the widgets exist.
	/// </summary>
	private bool mIsInit;				//是否开始初始化
	
	/// <summary>
	/// Shared countdown written to the model as OverTime on every tick. It holds the champion time
	/// when that race runs, otherwise the point time.
	/// </summary>
	private int mTime;					//倒數計時
	private int mPointTime;				//積分賽倒數計時
	
	private HeroRankModel mHeroRankModel;
	
	private HeroRankFamousContrller mFamousController;
	
	/// <summary>
	/// Widgets are found by child path, so renaming objects in the hierarchy breaks these lookups.
	/// CommitData here does work only if Data was assigned before Start; otherwise it returns at
	/// its null check.
	/// </summary>
	protected override void Start()
	{
		mGoTop = UnityHelper.GetObject(transform, "Top");
		mGoCenter = UnityHelper.GetObject(transform, "Center");
		
		mLblMoney = UnityHelper.GetLabel(mGoTop, "Money");
		mLblPointTime = UnityHelper.GetLabel(mGoCenter, "PointRaceRender/Time");
		mLblChampionTime = UnityHelper.GetLabel(mGoCenter, "ChampionRaceRender/Time");
		mLblPointStatus = UnityHelper.GetLabel(mGoCenter, "PointRaceRender/Label");
		mLblChampionStatus = UnityHelper.GetLabel(mGoCenter, "ChampionRaceRender/Label");
		mSprPointStatus = UnityHelper.GetSprite(mGoCenter, "PointRaceRender/Status");
		mSprChampionStatus = UnityHelper.GetSprite(mGoCenter, "ChampionRaceRender/Status");
			
		mBtnPointRaceRender = UnityHelper.GetButton(mGoCenter, "PointRaceRender/Background");
		mBtnChampionRaceRender = UnityHelper.GetButton(mGoCenter, "ChampionRaceRender/Background");
		
		mFamousController = UnityHelper.Get<HeroRankFamousContrller>(transform, "HeroRankFamousPopup");
		

		//添加事件
		EventDelegate.Add(UnityHelper.GetButton(mGoTop, "Store").onClick, OnClickStore);
		EventDelegate.Add(UnityHelper.GetButton(mGoTop, "TopHero").onClick, OnClickTopHero);
		EventDelegate.Add(UnityHelper.GetButton(mGoTop, "Famous").onClick, OnClickFamous);
		
		EventDelegate.Add(mBtnPointRaceRender.onClick, OnClickPointRace);
		EventDelegate.Add(mBtnChampionRaceRender.onClick, OnClickChampionRace);

		//提交数据
		if (!mIsInit)
		{
			CommitData();
		}
		mIsInit = true;
		mHeroRankModel = ModelManager.GetModel<HeroRankModel>();
		mHeroRankModel.AddObserver("Buy_Hero_Rank_Store_Succeed", OnBuyHeroRankStoreSucceed);
		base.Start();
	}

	/// <summary>
	/// Unregisters the timer and the store observer so neither calls back into a destroyed screen.
	/// The null check covers destruction before Start ran.
	/// </summary>
	private void OnDestroy()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
		if (mHeroRankModel != null)
		{
			mHeroRankModel.RemoveObserver("Buy_Hero_Rank_Store_Succeed", OnBuyHeroRankStoreSucceed);
		}
	}

	/// <summary>
	/// 提交数据
	/// </summary>
	private void CommitData()
	{
		// With no data, the labels keep their prefab contents and no timer starts.
		if (mData == null)
		{
			return;
		}
		mLblPointTime.gameObject.SetActive(false);
		mLblChampionTime.gameObject.SetActive(false);
		mLblMoney.text = mData.num.ToString();
		// mTime holds the shared countdown; when both races are running, the champion time
		// assigned later wins. The point race label counts down from mPointTime.
		mTime = 0;
		mPointTime = 0;
		// Status codes as handled here: 1 is running, and only it shows the sprite and the
		// countdown. 0 and 2 hide the countdown with the resting or preparing text. Any other
		// value leaves the previous status text.
		mSprPointStatus.gameObject.SetActive(mData.pstat == 1);
		if (mData.pstat == 1)
		{
			mLblPointTime.text = "距離積分賽結束:\n[00ff00]" + TimeHelper.GetString(mData.pctime);
			mLblPointTime.gameObject.SetActive(true);
			mTime = mData.pctime;
			mPointTime = mData.pctime;
			mLblPointStatus.text = "火熱進行中";
		}
		else if (mData.pstat == 0)
		{
			mLblPointTime.gameObject.SetActive(false);
			mLblPointStatus.text = "休戰中";
		}
		else if (mData.pstat == 2)
		{
			mLblPointTime.gameObject.SetActive(false);
			mLblPointStatus.text = "準備中";
		}

		
		mSprChampionStatus.gameObject.SetActive(mData.ostat == 1);
		if (mData.ostat == 1)
		{
			mLblChampionTime.text = "距離爭霸賽結束:\n[00ff00]" + TimeHelper.GetString(mData.octime);
			mLblChampionTime.gameObject.SetActive(true);
			mTime = mData.octime;
			mLblChampionStatus.text = "火熱進行中";

		}
		else if (mData.ostat == 0)
		{
			mLblChampionTime.gameObject.SetActive(false);
			mLblChampionStatus.text = "休戰中";
		}
		else if (mData.ostat == 2)
		{
			mLblChampionTime.gameObject.SetActive(false);
			mLblChampionStatus.text = "準備中";
		}
        // Removing first keeps repeated Data assignments from stacking timer handlers. A timer
        // starts only if a running race gave a positive time.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
        if (mTime > 0)
        {
            UpdateManager.GetInstance().AddTimerHandler(UpdateTimer, 1.00f, -1);
        }
	}
	
	/// <summary>
	/// Each tick lowers both counters. Example: pctime 5 and octime 20 with both running give mTime
	/// 20 and mPointTime 5. After five ticks mPointTime reaches 0, so the timer stops and the arena
	/// is reopened even though the champion race still shows 15.
	/// </summary>
	void UpdateTimer()
	{
		mTime--;
		mPointTime--;
		mHeroRankModel.OverTime = mTime;
		if (mData.pstat == 1)
		{
			mLblPointTime.text = "距離積分賽結束:\n[00ff00]" + TimeHelper.GetString(mPointTime);
		}
		if (mData.ostat == 1)
		{
			mLblChampionTime.text = "距離爭霸賽結束:\n[00ff00]" + TimeHelper.GetString(mTime);
		}
		// Ends on either countdown. After it, the labels stay hidden until DoOpenHeroRank leads to
		// fresh data.
		if (mTime <= 0 || (mData.pstat == 1 && mPointTime <= 0))
		{
			mLblPointTime.gameObject.SetActive(false);
			mLblChampionTime.gameObject.SetActive(false);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTimer);
            mHeroRankModel.DoOpenHeroRank();
		}
	}
	
	//单击商店
	void OnClickStore()
	{
		if (mHandler != null)
		{
			mHandler("OnClickStore", null);
		}
	}

	//单击本服前50强者
	void OnClickTopHero()
	{
		if (mHandler != null)
		{
			mHandler("OnClickTopHero", null);
		}
	}
	
	//单击知名擂主
	void OnClickFamous()
	{
		// The first click requests the list from the model. Later clicks reuse the cached list and
		// open the popup directly.
		if(mHeroRankModel.ListHeroRankFamous == null)
		{
			mHeroRankModel.DoGetHeroRankFamous();			
		}
		else
		{
			GetHeroRankFamousSucceed();
		}
	}
	
	public void GetHeroRankFamousSucceed(object data = null)
	{
		List<HeroRankFamousItemValue> datas = mHeroRankModel.ListHeroRankFamous;
		HeroRankFamousPopup.Show(datas,this.gameObject.transform);		
	}
	
	//单击积分赛
	void OnClickPointRace()
	{
		// Battle type 1 opens the point race and 2 the champion race. A status outside 0 to 2
		// makes the click do nothing.
		if (mData.pstat == 1)
		{
			mHeroRankModel.DoOpenHeroRankBattle(1,0);
		}
		else if (mData.pstat == 0)
		{
			LabelAlert.Show("積分賽休戰中", null);
		}
		else if (mData.pstat == 2)
		{
			LabelAlert.Show("積分賽準備中", null);
		}
	}
	
	//单击排位赛
	void OnClickChampionRace()
	{
		if (mData.ostat == 1)
		{
			mHeroRankModel.DoOpenHeroRankBattle(2,0);			
		}
		else if (mData.ostat == 0)
		{
			LabelAlert.Show("排位賽休戰中", null);
		}
		else if (mData.ostat == 2)
		{
			LabelAlert.Show("排位賽準備中", null);
		}
	}
	
	/// <summary>
	/// Reads the balance back from the model rather than from the notification payload.
	/// </summary>
	private void OnBuyHeroRankStoreSucceed(object data)
	{
		mLblMoney.text = mHeroRankModel.Money.ToString();
	}
	
	//事件处理
	public TypeEventHandler Handler
	{
		get { return mHandler; }
		set { mHandler = value; }
	}
	
	//数据
	public OpenArenaValue Data
	{
		get { return mData; }
		// Every assignment after init re-runs CommitData, which resets both countdowns from the
		// new values.
		set
		{
			mData = value;
			if (mIsInit)
			{
				CommitData();
			}
		}
	}
}
