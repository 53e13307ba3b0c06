/*
 * Singleton popup that tells the player they lack an item and offers to use one they hold (Use) or
 * buy one from the shop (Recharge). Show stores a type string and an optional item id on the
 * single instance. CommitData picks the entry to display, builds the labels and then calls
 * CreatData, which fills in the gold price and the held count. Start requests the shop goods list
 * and subscribes to the list, purchase and item-use notifications. Each of those handlers
 * refreshes the view, and OnDestroy unsubscribes them. Type strings hold "bid,id,third" entries
 * joined by '|'.
 */
using UnityEngine;

public class ItemAlert : UIAutoCommitBehaviour {

	/// <summary>
	/// 耐力
	/// </summary>
	public static string ENDURACE = "6,12023,3210";
	/// <summary>
	/// 体力
	/// </summary>
	public static string ORDERS = "6,12020,3209";
	/// <summary>
	/// Empty marker, compared by value with mType. An empty type means the item comes from mItemid
	/// instead of being parsed from the string.
	/// </summary>
	public static string OTHERS = string.Empty;
	/// <summary>
	/// Several '|'-separated entries. CommitData shows the first entry whose id the player holds,
	/// and for this kind of entry the third field is shown as the amount gained.
	/// </summary>
	public static string SILVER = "6,12160,10000000|6,12159,5000000|6,12014,1000000|6,12013,500000|6,12012,100000|6,12011,10000";
	
	/// <summary>
	/// 金钥匙
	/// </summary>
	public static string GoldKey = "6,71003,1";
	/// <summary>
	/// 银钥匙
	/// </summary>
	public static string SliverKey = "6,71002,1";
	/// <summary>
	/// 铜钥匙
	/// </summary>
	public static string CopperKey = "6,71001,1";
	/// <summary>
	/// 金宝箱
	/// </summary>
	public static string GoldBox = "6,70004,1";
	/// <summary>
	/// 银宝箱
	/// </summary>
	public static string SliverBox = "6,70002,1";
	/// <summary>
	/// 铜宝箱
	/// </summary>
	public static string CopperBox = "6,70001,1";

	private UILabel mLblTittle;
	private UILabel mLblItem;
	private UILabel mLblItemDesc;
	private UILabel mLblItemDescEnd;
	private UILabel mLblTip;
	private UILabel mLblTipItem;
	private UILabel mLblTipDesc;
	private UIGoodsItemRenderer mItem;
	private UILabel mItemDesc;
	private UIButton mBtnRecharge;
	private UILabel mLblGold;
	private UIButton mBtnUse;
	private UILabel mLblHave;
	private UIButton mBtnClose;

	private ShopModel mShopModel;
	private BagModel mBagModel;
	/// <summary>
	/// Shop goods list from the last "Get_item_list_succ" notification. CreatData casts it to
	/// ListCollection and scans it for the matching shop id.
	/// </summary>
	private object mData;
	private string mType;
	/// <summary>
	/// The single entry of mType chosen in CommitData. CreatData and OnClickUse parse it again to
	/// get ids.
	/// </summary>
	private string mCurType;
	/// <summary>
	/// Item id passed to Show for OTHERS. For other types it is overwritten while the entry is
	/// parsed.
	/// </summary>
	private int mItemid;
	/// <summary>
	/// Shop entry bought by OnClickRecharge for OTHERS. CreatData sets it from the item's buy_shop.
	/// </summary>
	private int mShopid;
	private static ItemAlert mInstance = null;
	/// <summary>
	/// Number of purchases made since Start. It is added to each entry's proc_count when pricing,
	/// so every buy raises the shown price without fetching the list again.
	/// </summary>
	private int mTime;

	protected override void Start() {
		UISprite back = UnityHelper.GetSprite(transform, "Box");
		// Full-screen box sized to the real screen height.
		back.height = (int)Config.RealHeight;
		back.transform.localPosition = Vector3.zero;
		
		UISprite mBackground = UnityHelper.GetSprite(transform, "Background");
		mBackground.transform.localPosition = Vector3.zero;
		// The goods icon is created at runtime under Background. Its "Name" label later shows the
		// name plus gain text set at the end of CommitData.
		GameObject mItemObj = AssetManager.LoadAtControls("GoodsItemRenderer");
		GameObject item = Instantiate(mItemObj) as GameObject;
		item.transform.parent = mBackground.gameObject.transform;
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;
		mItem = item.GetComponent<UIGoodsItemRenderer>();
		mItemDesc = UnityHelper.GetLabel(item, "Name");;
		mLblTittle = UnityHelper.GetLabel(mBackground, "LabelTittle");
		mLblItem = UnityHelper.GetLabel(mBackground, "LabelItem");
		mLblItemDesc = UnityHelper.GetLabel(mLblItem, "LabelDesc");
		mLblItemDescEnd = UnityHelper.GetLabel(mLblItem, "Label");
		mLblTip = UnityHelper.GetLabel(mBackground, "Label");
		mLblTipItem = UnityHelper.GetLabel(mLblTip, "Label");
		mLblTipDesc = UnityHelper.GetLabel(mLblTipItem, "Label");

		mBtnRecharge = UnityHelper.GetButton(mBackground, "BtnRecharge");
		EventDelegate.Add(mBtnRecharge.onClick, OnClickRecharge);
		mLblGold = UnityHelper.GetLabel(mBtnRecharge, "Gold/Label");
		mBtnUse = UnityHelper.GetButton(mBackground, "BtnUse");
		EventDelegate.Add(mBtnUse.onClick, OnClickUse);
		mLblHave = UnityHelper.GetLabel(mBtnUse, "LabelHave");
		mBtnClose = UnityHelper.GetButton(mBackground, "BtnClose");
		EventDelegate.Add(mBtnClose.onClick, OnClickClose);

		mShopModel = ModelManager.GetModel<ShopModel>();
		mShopModel.DoGetItemList();
		mShopModel.AddObserver("Get_item_list_succ", OnGetItemListCallbackResult);
		mShopModel.AddObserver("BuyItemCallbackResult", OnBuyItemCallbackResult);

		mBagModel = ModelManager.GetModel<BagModel>();
		mBagModel.AddObserver("UseItemSucceed", OnUseItemSuccessCallback);
		mTime = 0;

		base.Start();
	}

	protected void OnDestroy() {
		if(mShopModel != null) {
			mShopModel.RemoveObserver("Get_item_list_succ", OnGetItemListCallbackResult);
			mShopModel.RemoveObserver("BuyItemCallbackResult", OnBuyItemCallbackResult);
			mShopModel = null;
		}

		if(mBagModel != null) {
			mBagModel.RemoveObserver("UseItemSucceed", OnUseItemSuccessCallback);
		}
	}

	private void OnGetItemListCallbackResult(object data) {
		mData = data;
		InvalidNow();
	}

	private void OnClickClose() {
		Close();
	}

	private void OnClickUse() {
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
		int etid = 0;
		// For OTHERS the lookup uses mItemid directly; otherwise it uses field 1 of the chosen
		// entry. Use is enabled only when CreatData found a record for that id.
		if(mType == OTHERS) {
			etid = model.GetDirectByID(mItemid).etid;
		}
		else {
			etid = model.GetDirectByID(int.Parse(mCurType.Split(',')[1])).etid;
		}
		mBagModel.DoUseDirect(etid,1,0);
	}

	/// <summary>
	/// 使用道具成功返回
	/// </summary>
	/// <param name="data"></param>
	private void OnUseItemSuccessCallback(object data) {
		InvalidNow();
		// Refreshes the held count while keeping the purchase offset, so the price stays the same.
		CreatData(mTime);
	}

	private void OnClickRecharge() {
		ASObject obj = new ASObject();
		if(mType == OTHERS) {
			obj["shopid"] = mShopid;
		}
		else {
			// Outside OTHERS, field 2 of the type string is sent as the shop id.
			obj["shopid"] = int.Parse(mType.Split(',')[2]);
		}
		obj["num"] = 1;
		mShopModel.DoBuyItem(obj);
	}

	private void OnBuyItemCallbackResult(object data) {
		// Each successful buy adds one to the offset and reprices.
		mTime++;
		CreatData(mTime);
	}

	protected override void CommitData() {
		base.CommitData();
		mLblTittle.text = "提示";
		mLblTittle.MakePixelPerfect();

		// A multi-entry type takes the first entry whose id the player holds; if none is held, the
		// loop ends on the last entry. An empty OTHERS type splits into one empty entry, and the
		// OTHERS branches below never parse it.
		string[] valueTypes = mType.Split('|');
		string[] reward = null;
		if(valueTypes.Length > 1) {
			GlobalModel model = ModelManager.GetModel<GlobalModel>();
			for(int i = 0;i< valueTypes.Length;i++) {
				mCurType = valueTypes[i];
				reward = valueTypes[i].Split(',');
				int id = int.Parse(reward[1]);
				if(model.GetDirectByID(id) != null) {
					break;
				}
			}
		}
		else {
			mCurType = mType;
			reward = mType.Split(',');
		}
		ResourceValue value = new ResourceValue();
		if(mType != OTHERS) {
			value.bid = mItemid = int.Parse(reward[0]);
			value.id = int.Parse(reward[1]);
		}
		else {
			value.bid = 6;
			value.id = mItemid;
		}
		value.num = 0;
		value.ctype = "item_consume";
		mItem.Data = value.ToValue();

		string name = string.Empty;
		string num = string.Empty;
		// The ids from ORDERS and ENDURACE get fixed gain text, and OTHERS uses the configured
		// item name. Every other case is handled as the SILVER case: Recharge is hidden and Use is
		// moved to the centre.
		if(value.id == 12020) {
			name = "體力";
			num = "+25";
		}
		else if(value.id == 12023){
			name = "耐力";
			num = "+10";
		}
		else if(mType == OTHERS) {
			XmlItemDirect item = XmlModel.Get<XmlItemDirect>(value.id);
			name = item.name;
			num = "+1";
		}
		else {
			name = "銀幣";
			num = "+" + reward[2];
			mBtnRecharge.gameObject.SetActive(false);
			mBtnUse.transform.localPosition = new Vector3(0,mBtnUse.transform.localPosition.y,0);
		}

		mLblItem.text = name;
		mLblItem.MakePixelPerfect();
		mLblItemDesc.text = "您的";
		mLblItemDesc.MakePixelPerfect();
		// The prefix and suffix labels sit 5 units outside each half of the centred name. For
		// example, a name 60 wide puts them at -35 and 35.
		mLblItemDesc.transform.localPosition = new Vector3(-mLblItem.width/2 - 5,mLblItemDesc.transform.localPosition.y);
		mLblItemDescEnd.text = "不足";
		mLblItemDescEnd.MakePixelPerfect();
		mLblItemDescEnd.transform.localPosition = new Vector3(mLblItem.width/2 + 5,mLblItemDescEnd.transform.localPosition.y);

		mLblTip.text = "使用";
		mLblTip.MakePixelPerfect();
		mLblTipItem.text = XmlModel.Get<XmlItemDirect>(value.id).name; 
		mLblTipItem.MakePixelPerfect();
		mLblTipDesc.text = "可以增加" + name;
		if(mType != OTHERS) {
			mLblTipDesc.text = "可以增加" + name;
		}
		else {
			mLblTipDesc.text = "可開啟寶箱";
		}
		mLblTipDesc.MakePixelPerfect();
		// The three tip labels form one centred row: the first starts at minus half the total
		// width, including two 5-unit gaps, and each child sits its parent's width plus 5 to the
		// right. For example, widths 40, 80 and 60 give a total of 190, so the row starts at -95.
		mLblTip.transform.localPosition = new Vector3(-(mLblTip.width + 5+ mLblTipItem.width + 5 + mLblTipDesc.width)/2,mLblTip.transform.localPosition.y);
		mLblTipItem.transform.localPosition = new Vector3(mLblTip.width + 5,mLblTipItem.transform.localPosition.y);
		mLblTipDesc.transform.localPosition = new Vector3(mLblTipItem.width + 5,mLblTipDesc.transform.localPosition.y);
		// Passes the entry already parsed and uses the default offset of 0, so this price ignores
		// mTime.
		CreatData(0,reward);

		mItemDesc.color = ColorConfig.Green;
		mItemDesc.text = name + num;
	}

	/// <summary>
	/// Fills the price and held count. e is the number of extra purchases to include in the price,
	/// and reward defaults to the fields of mCurType.
	/// </summary>
	private void CreatData(int e = 0,string[] reward = null) {
		ResourceValue value = new ResourceValue();
		if(reward == null) {
			reward = mCurType.Split(',');
		}
		if(mType != OTHERS) {
			value.bid = int.Parse(reward[0]);
			value.id = mItemid = int.Parse(reward[1]);
		}
		else {
			value.bid = 6;
			value.id = mItemid;
		}
		value.num = 1;
		value.ctype = "item_consume";
		// A price is shown only for the two fixed ids and for OTHERS. The shop id is field 2 of
		// the entry, or the item's buy_shop for OTHERS.
		if(value.id == 12020 || value.id == 12023 || mType == OTHERS) {
			mShopid = mType != OTHERS ? int.Parse(mCurType.Split(',')[2]) : XmlModel.Get<XmlItemDirect>(value.id).buy_shop;
			ListCollection datas = (ListCollection)mData;
			for(int i = 0;i < datas.Count;i++) {
				ShopGoodsValue vv = (ShopGoodsValue)datas[i];
				if(vv.shopid == mShopid) {
					XmlItemShop item = XmlModel.Get<XmlItemShop>(vv.shopid);
					// A need_cost_change of "0,0,0" means a flat gold_cost. Otherwise field 1 is
					// the increase per prior purchase and field 2 is the cap. For example,
					// gold_cost 10 with "x,5,50", proc_count 3 and e 1 gives 10+4*5=30; twelve
					// purchases would give 70, which is capped to 50.
					if(item.need_cost_change != "0,0,0") {
						string[] costChange = item.need_cost_change.Split(',');
						int gold = 0;
						int time = vv.proc_count + e;
						int goldby = item.gold_cost + time * int.Parse(costChange[1]);
						int goldby2 = goldby > int.Parse(costChange[2]) ? int.Parse(costChange[2]) : goldby;
						gold += goldby2;
						mLblGold.text = gold.ToString();
					}
					else {
						int gold = 0;
						int time = vv.proc_count + e;
						int goldby = item.gold_cost;
						int goldby2 = goldby;
						gold += goldby2;
						mLblGold.text = gold.ToString();
					}
					mLblGold.MakePixelPerfect();
				}
			}
		}
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
		int num = 0;

		// Use is enabled only when the player holds a record of the item. The count shown is that
		// record's num, or 0 when there is none.
		if(model.GetDirectByID(value.id) != null) {
			num = model.GetDirectByID(value.id).num;
			mBtnUse.isEnabled = true;
		}
		else {
			num = 0;
			mBtnUse.isEnabled = false;
		}
		mLblHave.text = "[ffff00]當前擁有：[00ff00]" + num;
		mLblHave.MakePixelPerfect();
	}

	public static void Show(string type,int id = 0) {
		GuideModel guideModel = ModelManager.GetModel<GuideModel>();
		// Any active guide step blocks the popup: a short label is shown instead and the guide is
		// told to tear itself down.
		if(guideModel.Step != 0) {
			LabelAlert.Show("資源不足");
			guideModel.NotifyAnObserver("DestroyGuide",null);
			return;
		}

		// For SILVER, if the player holds none of its entries, DropForwardPopup opens instead and
		// this popup is not shown.
		if(type == SILVER) {
			string[] skills = type.Split('|');
			GlobalModel model = ModelManager.GetModel<GlobalModel>();
			for(int i = 0;i< skills.Length;i++) {
				string[] reward = skills[i].Split(',');
				int itemId = int.Parse(reward[1]);
				if(model.GetDirectByID(itemId) != null) {
					break;
				}
				if(i == skills.Length -1) {
					DropForwardPopup.Show(DropForwardPopup.SLIVER);
					return;
				}
			}
		}
		// Only one instance is kept, so a repeated Show reuses it and replaces the type and id. On
		// a new instance these fields are set before Unity calls its Start.
		if(mInstance == null) {
			GameObject obj = AssetManager.LoadAtControls("ItemAlert");
			GameObject go = Instantiate(obj) as GameObject;
			mInstance = go.GetComponent<ItemAlert>();
			mInstance.Open();
		}
		mInstance.mType = type;
		mInstance.mItemid = id;
	}

	public	void Open ()
	{
		PopupManager.AddPopup(gameObject, false, false);
	}
	
	public	void Close ()
	{
		PopupManager.RemovePopup(gameObject);
	}

}
