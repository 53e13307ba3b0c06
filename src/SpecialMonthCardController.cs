/*
 * Shows the month card reward screen. Start wires two tabs, a reward list and the pay and buy
 * buttons, subscribes to three model notifications, then asks the server for the card state. When
 * the open reply arrives, InitData rebuilds the list for the selected tab. Each row gets a status
 * from mModel.Info and the player's level: 0 locked, 1 claimable, 2 claimed. A claim reply marks
 * its row claimed, appends the id to the matching award string and shows the reward. A purchase
 * reply re-requests the open data, which refreshes the screen through the same path.
 * ItemValueComparer wraps ItemComparer as a non-generic IComparer so the list can be sorted with
 * it.
 */
using System.Collections.Generic;

/// <summary>
/// 高级月卡Controller
/// </summary>
public class SpecialMonthCardController : UIAutoCommitBehaviour
{
	/// <summary>
	/// 描述
	/// </summary>
	private UILabel mLblDesc;

	/// <summary>
	/// 标签页
	/// </summary>
	private UIToggle[] mToggles;

	/// <summary>
	/// 列表
	/// </summary>
	private UIListContent mListContent;

	/// <summary>
	/// 列表面板
	/// </summary>
	private UIPanel mListPanel;

	/// <summary>
	/// 充值按钮
	/// </summary>
	private UIButton mBtnPay;

	/// <summary>
	/// 购买按钮
	/// </summary>
	private UIButton mBtnBuy;

	/// <summary>
	/// 购买价格
	/// 
	/// </summary>
	private UILabel mLblBuyPrice;

	/// <summary>
	/// 价格
	/// 
	/// </summary>
	private int mGold = 8888;

	/// <summary>
	/// 列表
	/// </summary>
	private ListCollection mListCollection;

	/// <summary>
	/// 数据模型
	/// </summary>
	private SpecialMonthCardModel mModel;

	/// <summary>
	/// 是否已初始化
	/// 
	/// </summary>
	private bool mIsInit = false;

	/// <summary>
	/// 升级福利XML配置
	/// </summary>
	private List<XmlMonthBallLv> mXmlLv;

	/// <summary>
	/// 累充福利XML配置
	/// </summary>
	private List<XmlMonthBallDay> mXmlsDay;

	/// <summary>
	/// 启动
	/// </summary>
	protected override void Start ()
	{
		mLblDesc = UnityHelper.GetLabel (this.transform, "Top/Desc");
		// The two numbers are fixed in the description text; they are not taken from mXmlLv or
		// mXmlsDay.
		mLblDesc.text = string.Format("只需購買[FFFF00]進階福利[-]\n\n總計可獲得[FFFF00]{0}個進階珠[-]\n\n[00FF00]VIP{1}及以上使用者才能購買[-]", 42915, 7);
		mToggles = UnityHelper.GetObject (this.transform, "Top/TabPanel").GetComponentsInChildren<UIToggle> ();
		for ( int i = 0; i < mToggles.Length; ++i )
		{
			// Every tab change calls OnChangeToggle, which does nothing until the first open reply
			// has set mIsInit.
			EventDelegate.Add(mToggles[i].onChange, OnChangeToggle);
		}
		
		mListContent = UnityHelper.Get<UIListContent>(transform, "Center/ScrollView/ListContent");
		mListContent.ItemRenderer = AssetManager.LoadAtModule ("SpecialMonthCardRewardItemRender", "SpecialMonthCard");
		// Row events come back through Handler, which reacts only to the event named "OnClickGet".
		mListContent.eventHandler = Handler;

		mListPanel = UnityHelper.Get<UIPanel> (this.transform, "Center/ScrollView");
		var vec = mListPanel.baseClipRegion;
		// The clip height is RealHeight less 616 and 80. Setting the centre to minus half of it
		// keeps the clip's top edge at the panel origin. For RealHeight 960 that gives height 264,
		// centred at y -132.
		vec.w = Config.RealHeight - 616 - 80;
		vec.y = -vec.w / 2;
		mListPanel.baseClipRegion = vec;

		mBtnPay = UnityHelper.GetButton (this.transform, "Top/Pay");
		mBtnBuy = UnityHelper.GetButton (this.transform, "Top/Buy");
		EventDelegate.Add (mBtnBuy.onClick, OnClickBuy);
		EventDelegate.Add (mBtnPay.onClick, OnClickPay);

		mLblBuyPrice = UnityHelper.GetLabel (mBtnBuy, "Price");

		mXmlLv = XmlModel.GetAll<XmlMonthBallLv>();
		mXmlsDay = XmlModel.GetAll<XmlMonthBallDay>();
		
		mModel = ModelManager.GetModel<SpecialMonthCardModel> ();
		mModel.AddObserver("OnOpenSpecialMonthCardSucceed", OnOpenSpecialMonthCardSucceed);
		mModel.AddObserver("OnGetSpecialMonthCardSucceed", OnGetSpecialMonthCardSucceed);
		mModel.AddObserver("OnBuySpecialMonthCardSucceed", OnBuySpecialMonthCardSucceed);
		// The request goes out after the observers are added. Its reply arrives through
		// OnOpenSpecialMonthCardSucceed, which sets mIsInit and fills the list.
		mModel.DoOpenSpecialMonthCard ();
		
		base.Start ();
	}

	protected void OnDestroy()
	{
		// mModel is set only in Start, so the guard covers an object destroyed before Start ran.
		// The names must match those given to AddObserver.
		if ( mModel != null )
		{
			mModel.RemoveObserver("OnOpenSpecialMonthCardSucceed", OnOpenSpecialMonthCardSucceed);
			mModel.RemoveObserver("OnGetSpecialMonthCardSucceed", OnGetSpecialMonthCardSucceed);
			mModel.RemoveObserver("OnBuySpecialMonthCardSucceed", OnBuySpecialMonthCardSucceed);
			mModel = null;
		}
	}

	/// <summary>
	/// 点击购买
	/// 
	/// </summary>
	private void OnClickBuy()
	{
		// The player's gold is compared with mGold, the same value InitData shows as the price.
		// When gold is short, only the money alert appears and no buy request is sent.
		if (GlobalModel.GetUser().gold < mGold)
		{
			MoneyAlert.Show();
		}
		else
		{
			mModel.DoBuySpecialMonthCard();
		}
	}
	
	/// <summary>
	/// 点击充值按钮
	/// </summary>
	private void OnClickPay()
	{
		AudioManager.PlayButtonSound();
		RechargePopup.Show(1, null);
	}

	private void OnOpenSpecialMonthCardSucceed(object data)
	{
		mIsInit = true;
		InitData ();
	}
	
	/// <summary>
	/// 领取奖励成功
	/// </summary>
	private void OnGetSpecialMonthCardSucceed(object data)
	{
		// data is the request built by DoGetSpecialMonthCard, so it carries the "type" (1 for the
		// first tab, 2 otherwise) and the "id" that Handler chose.
		ASObject param = data as ASObject;
		int id = (int)param["id"];
		int type = (int)param["type"];
		if (type == 1)
		{
			// Appends the claimed id to the comma-separated record so that later status checks
			// treat it as claimed: "" becomes "5", then "5" becomes "5,8".
			mModel.Info.lv_award += mModel.Info.lv_award == string.Empty ? id.ToString () : "," + id;
		}
		else
		{
			mModel.Info.day_award += mModel.Info.day_award == string.Empty ? id.ToString () : "," + id;
		}
		
		// Searches the rows currently shown for the claimed id and stops at the first match.
		for ( int i = 0; i < mListContent.DataProvider.Count; ++i )
		{
			SpecialMonthCardItemValue value = mListContent.DataProvider[i] as SpecialMonthCardItemValue;
			if ( value.id == id )
			{
				// Status 2 plus UpdateItem redraws the row as claimed without rebuilding or
				// re-sorting the list.
				value.status = 2;
				mListContent.DataProvider.UpdateItem(value);
				
				List<ResourceValue> list = new List<ResourceValue>();
				ResourceValue rv = new ResourceValue();
					
				if (type == 1)
				{
					// The row's gift string is split on commas; parts 0, 1 and 2 become bid, id
					// and num of the one reward shown in the popup.
					rv.bid = int.Parse((value.xml as XmlMonthBallLv).gift.Split (',')[0]);
					rv.id = int.Parse((value.xml as XmlMonthBallLv).gift.Split (',')[1]);
					rv.num = int.Parse((value.xml as XmlMonthBallLv).gift.Split (',')[2]);
				}
				else
				{
					rv.bid = int.Parse((value.xml as XmlMonthBallDay).gift.Split (',')[0]);
					rv.id = int.Parse((value.xml as XmlMonthBallDay).gift.Split (',')[1]);
					rv.num = int.Parse((value.xml as XmlMonthBallDay).gift.Split (',')[2]);
				}
					
				list.Add(rv);
				RewardPopup.Show(list, null, string.Empty, 95, 0, "確 定");
				
				break;
			}
		}
	}
	
	/// <summary>
	/// 购买成功
	/// </summary>
	private void OnBuySpecialMonthCardSucceed(object data)
	{
		LabelAlert.Show ("購買成功", null);
		// Requests the open data again so that Info.day and every row status refresh through
		// OnOpenSpecialMonthCardSucceed and InitData.
		mModel.DoOpenSpecialMonthCard ();
	}

	/// <summary>
	/// 提交
	/// </summary>
	protected override void CommitData ()
	{
		base.CommitData();
	}
	
	/// <summary>
	/// 刷新UI
	/// </summary>
	private void InitData()
	{
		// Only the selected tab's table becomes rows. If neither toggle is on, the list stays as
		// it was, but the price and buy button still update.
		if (mToggles[0].value)
		{
			if (mListCollection == null)
			{
				mListCollection = new ListCollection();
			}
			mListCollection.Clear();
			SpecialMonthCardOpenInfoValue info = mModel.Info;
			for (int i = 0; i < mXmlLv.Count; ++i)
			{
				SpecialMonthCardItemValue valueLv = new SpecialMonthCardItemValue();
				valueLv.xml = mXmlLv[i];
				valueLv.id = mXmlLv[i].lv;
				valueLv.status = GetLvRewardStatus(mXmlLv[i].lv);
				mListCollection.Add(valueLv);
			}

			// Claimed rows go after all others, and each group is in ascending id order (level or
			// day).
			mListCollection.Sort(ItemValueComparer.Instance);

			mListContent.DataProvider = mListCollection;
		}
		else if (mToggles[1].value)
		{
			if (mListCollection == null)
			{
				mListCollection = new ListCollection();
			}
			mListCollection.Clear ();
			SpecialMonthCardOpenInfoValue info = mModel.Info;
			for (int i = 0; i < mXmlsDay.Count; ++i)
			{
				SpecialMonthCardItemValue valueDay = new SpecialMonthCardItemValue();
				valueDay.xml = mXmlsDay[i];
				valueDay.id = mXmlsDay[i].day;
				valueDay.status = GetDayRewardStatus(mXmlsDay[i].day);
				mListCollection.Add(valueDay);
			}

			mListCollection.Sort(ItemValueComparer.Instance);

			mListContent.DataProvider = mListCollection;
		}

		mLblBuyPrice.text = mGold.ToString ();
		// Buying is enabled only while Info.day is 0, the same value for which both status methods
		// return 0 for every row.
		mBtnBuy.isEnabled = mModel.Info.day == 0;
	}
	
	/// <summary>
	/// 获取升级奖励状态
	/// 
	/// mModel.Info.lv >= lv 可领取
	/// mModel.Info.lv < lv 不可领取
	/// 
	/// 当前等级是否包含在mModel.Info.lv_award中 包含则已领取
	/// 
	/// @param lv	等级
	/// @return 状态 0 不可领取，1 可领取, 2 已领
	/// </summary>
	private int GetLvRewardStatus(int lv)
	{
		int status = 0;
		// With Info.day 0, every level row is 0. Otherwise the player's level decides between 1
		// and 0, and a match in lv_award overrides it with 2. At level 40 with lv_award "10,20":
		// lv 20 gives 2, lv 30 gives 1, lv 50 gives 0.
		if (mModel.Info.day > 0)
		{
			if (GlobalModel.GetUser().level >= lv)
			{
				status = 1;
			}
			else
			{
				status = 0;
			}
			
			// The empty check stops Split from returning a single empty part, which int.Parse
			// would reject.
			if (mModel.Info.lv_award != string.Empty)
			{
				string[] ids = mModel.Info.lv_award.Split(',');
				for (int i = 0; i < ids.Length; ++i)
				{
					if (int.Parse(ids[i]) == lv)
					{
						status = 2;
						break;
					}
				}
			}
		}
		
		return status;
	}
	
	/// <summary>
	/// 获取累计奖励状态
	/// 
	/// mModel.Info.day >= day 可领取
	/// mModel.Info.day < day 不可领取
	/// 
	/// 当前day是否包含在mModel.Info.day_award中 包含则已领取
	/// 
	/// @param day	天数
	/// @return 状态 0 不可领取，1 可领取, 2 已领
	/// </summary>
	private int GetDayRewardStatus(int day)
	{
		int status = 0;
		// Same rule as the level rows, but compared with Info.day. With day 3 and day_award "1":
		// day 1 gives 2, day 3 gives 1, day 5 gives 0.
		if (mModel.Info.day > 0)
		{
			if (mModel.Info.day >= day)
			{
				status = 1;
			}
			else
			{
				status = 0;
			}
			
			if (mModel.Info.day_award != string.Empty)
			{
				string[] ids = mModel.Info.day_award.Split(',');
				for (int i = 0; i < ids.Length; ++i)
				{
					if (int.Parse(ids[i]) == day)
					{
						status = 2;
						break;
					}
				}
			}
		}
		
		return status;
	}

	/// <summary>
	/// 处理消息
	/// </summary>
	private void Handler(string name, object data)
	{
		if ( name == "OnClickGet" )
		{
			SpecialMonthCardItemValue value = data as SpecialMonthCardItemValue;
			// The claim type is 1 when the first tab is on, else 2. The id is the lv or day from
			// the row's config, which equals value.id as set in InitData.
			mModel.DoGetSpecialMonthCard(mToggles[0].value ? 1 : 2
			                                    , value.xml is XmlMonthBallLv ? (value.xml as XmlMonthBallLv).lv : (value.xml as XmlMonthBallDay).day);
		}
	}

	/// <summary>
	/// 切换toggle
	/// </summary>
	private void OnChangeToggle()
	{
		// Before the first open reply Info is not set, so no rebuild happens. Both branches call
		// the same InitData, which picks the tab itself.
		if ( !mIsInit ) return;
		if (mToggles[0].value)
		{
			// 升级福利
			InitData ();
		}
		else if (mToggles[1].value)
		{
			// 累积福利
			InitData ();
		}
	}
}

/// <summary>
/// 比较器
/// </summary>
public class ItemValueComparer : System.Collections.IComparer
{
	private static ItemValueComparer mInstance = null;
	public static ItemValueComparer Instance
	{
		get
		{
			if ( mInstance == null )
			{
				mInstance = new ItemValueComparer();
			}
			return mInstance;
		}
	}

	public int Compare(object objA, object objB)
	{
		SpecialMonthCardItemValue a = objA as SpecialMonthCardItemValue;
		SpecialMonthCardItemValue b = objB as SpecialMonthCardItemValue;
		// Both arguments are cast with as, so the list must hold only SpecialMonthCardItemValue
		// rows.
		return ItemComparer.Instance.Compare(a, b);
	}
}

/// <summary>
/// 比较器
/// </summary>
public class ItemComparer : IComparer<SpecialMonthCardItemValue>
{
	private static ItemComparer mInstance = null;
	public static ItemComparer Instance
	{
		get
		{
			if ( mInstance == null )
			{
				mInstance = new ItemComparer();
			}
			return mInstance;
		}
	}

	public int Compare(SpecialMonthCardItemValue valueA, SpecialMonthCardItemValue valueB)
	{
		int result = 0;
		// Claimed rows sort last; when both or neither are claimed, id decides. Rows (status 0, id
		// 3), (1, id 10), (2, id 5) end up ordered 3, 10, 5.
		if (valueA.status !=2 && valueB.status == 2)
		{
			result = -1;
		}
		else if (valueA.status == 2 && valueB.status != 2)
		{
			result = 1;
		}
		if (result == 0)
		{
			result = valueA.id.CompareTo(valueB.id); 
		}
		return result;
	}
}
