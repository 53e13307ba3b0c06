/*
 * Client-side model for the guild ("family") screens and the family dungeon and boss features,
 * built on a request/response socket layer. The constructor registers one handler for each
 * (module, action) pair. Each public On…/Do… method pushes a request, and the matching private
 * …Callback parses the reply into value objects, then either caches them in fields or hands them
 * to observers through NotifyAnObserver. Several flows chain on each other: a successful change
 * re-requests the affected screen's data, and some handlers read fields set by an earlier request
 * (mTempleLV, mBuyShopItem, openTeamFubenID) or by an earlier reply (mMyFamilyData,
 * mFamilyBpBossList). Formation data is split into four part lists rebuilt from XML config, and
 * pushes from other modules start team battles and refresh team lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AssetBundles;

/// <summary>
/// Holds the client's copy of the family list, the player's own family, dungeon teams, formation
/// choices and boss-fight state. Every server reply reaches it through the callbacks registered in
/// the constructor.
/// </summary>
public class ArmyGroupModel : Model {
	public static string activity_type;
	/// <summary>
	/// Rebuilt as a new list on each successful dragon-list reply. Being static, it is shared
	/// across all instances and read by code outside this class.
	/// </summary>
	public static List<ResourceValue> dragonList;
	/// <summary>
	/// Last parsed dragon-list reply; stays at its previous value when parsing returns null.
	/// </summary>
	public ArmyGroupActivityValue armyGroupActivityValue;
	/// <summary>
	/// Filled only by OpenSelfFamilyCallback. OpenFamilyMemberCallback and
	/// FamilyStoreCommonCallback dereference it, so the self-family reply must have arrived before
	/// those replies are handled.
	/// </summary>
	protected FamilySelfValue mMyFamilyData;
	public FamilySelfValue MyFamilyData {
		get { return mMyFamilyData; }
	}

	/// <summary>
	/// Linear scan of the cached paged list, returning null when no entry matches. It needs
	/// CreateFamilyList to have run first. Looking up 999999 returns the placeholder row that
	/// GetFamilyListCallback appends.
	/// </summary>
	public FamilyListValue GetFamilyListByTID(int familyid) {
		for (int i = 0; i < mFamilyVal.listVO.Count;i++ ) {
			FamilyListValue data=(FamilyListValue)mFamilyVal.listVO[i];
			if (data.family_id == familyid) {
				return data;
			}
		}
		return null;
	}
	/// <summary>
	/// Temple level of the last OnCallOnTemple request; CallOnTempleCallback uses it to look up
	/// which rewards to display.
	/// </summary>
	protected int mTempleLV;
	/// <summary>
	/// Reward of the most recent shop purchase request. Both buy callbacks show whatever was stored
	/// here last.
	/// </summary>
	protected object mBuyShopItem;
	/// <summary>
	/// Rebuilt on each team-info reply and exposed through CopyBigTeamList and CopySmallTeamList.
	/// It is null until the first reply arrives.
	/// </summary>
	protected ListCollection mCopyBigTeamList;
	protected ListCollection mCopySmallTeamList;
	public static int ShowType = 0;

	/// <summary>
	/// Accumulating paged family list. It is replaced by CreateFamilyList and appended to page by
	/// page in GetFamilyListCallback.
	/// </summary>
	protected FamilyValue mFamilyVal;

	/// <summary>
	/// Family id of the last apply or cancel-apply request.
	/// </summary>
	protected int mRecordFamilyID;

	public int isKick;

	private SocketManager mSocketManager;

	private int mHallFlag;

	/// <summary>
	/// Current page of the family list. GetFamilyList and CreateFamilyList reset it to 1, and
	/// GetFamilyListCallback steps it back when a later page comes back empty.
	/// </summary>
	public int page;

	public bool buildFamily;
	/// <summary>
	/// Handlers are keyed by (module, action). Most actions use module 9, while the pushes 100/111
	/// and 100/115 and the reply 20/2 come from other modules. For 9/68 a protocol type is
	/// registered before its callback, which pairs with the BattleFightValue cast in
	/// BeginFamilyFubenFightCallback.
	/// </summary>
	public ArmyGroupModel() {
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterCallback(9, 1, GetFamilyListCallback);
		mSocketManager.RegisterCallback(9, 2, CreateFamilyCallback);
		mSocketManager.RegisterCallback(9, 3, UpdateFamilyDescCallback);
		mSocketManager.RegisterCallback(9, 4, ApplyFamilyDescCallback);
		mSocketManager.RegisterCallback(9, 5, ForceOutFamilyCallback);
		mSocketManager.RegisterCallback(9, 6, GetOutFamilyCallback);
		mSocketManager.RegisterCallback(9, 7, AgreeApplyCallback);
		mSocketManager.RegisterCallback(9, 8, RefuseApplyCallback);
		mSocketManager.RegisterCallback(9, 9, CancelApplyCallback);
		mSocketManager.RegisterCallback(9, 10, OpenSelfFamilyCallback);
		mSocketManager.RegisterCallback(9, 11, UpdateInnerDescCallback);
		mSocketManager.RegisterCallback(9, 12, OpenFamilyHallCallback);
		mSocketManager.RegisterCallback(9, 13, FamilyDayDevoteCallback);
		mSocketManager.RegisterCallback(9, 14, FamilyBuildUplevelCallback);
		mSocketManager.RegisterCallback(9, 15, FamilyStoreFineCallback);
		mSocketManager.RegisterCallback(9, 16, BuyFamilyFineCallback);
		mSocketManager.RegisterCallback(9, 17, FamilyStoreCommonCallback);
		mSocketManager.RegisterCallback(9, 18, BuyFamilyCommonCallback);
		mSocketManager.RegisterCallback(9, 19, CallOnTempleCallback);
		mSocketManager.RegisterCallback(9, 20, OpenFamilyMemberCallback);
		mSocketManager.RegisterCallback(9, 21, ChangeFamilyPlaceCallback);
		mSocketManager.RegisterCallback(9, 22, ChangeLeaderCallback);
		mSocketManager.RegisterCallback(9, 23, GetApplyListCallback);
		mSocketManager.RegisterCallback(9, 24, InviteUserCallback);
		mSocketManager.RegisterCallback(9, 26, LookHistoryCallback);
		mSocketManager.RegisterCallback(9, 27, OpenFuBenCallback);
		mSocketManager.RegisterCallback(9, 28, GetFuBenTeamInfoCallback);
		mSocketManager.RegisterCallback(9, 29, MakeTeamCallback);
		mSocketManager.RegisterCallback(9, 30, TeamJoinCallback);
		mSocketManager.RegisterCallback(9, 31, TeamKickMemberCallback);
		mSocketManager.RegisterCallback(9, 32, TeamOutCallback);
		mSocketManager.RegisterCallback(9, 33, TeamChangePosCallback);
		mSocketManager.RegisterCallback(9, 34, TeamDeleteCallback);
		mSocketManager.RegisterCallback(9, 35, TeamFightCallback);
		mSocketManager.RegisterCallback(9, 36, SearchFamilyCallback);
		mSocketManager.RegisterCallback(9, 47, GetDragonListCallback);
		mSocketManager.RegisterCallback(100, 111, CopyFightPushCallback);
		mSocketManager.RegisterCallback(100, 115, CopyTeamPushCallback);
		mSocketManager.RegisterCallback(20, 2, CopyTeamFightDataCallback);
		mSocketManager.RegisterCallback(9, 49, GetStoreHouseCallback);
		mSocketManager.RegisterCallback(9, 50, GiveItemPlayerCallback);
		mSocketManager.RegisterCallback(9, 51, GetGiveDataCallback);
		mSocketManager.RegisterCallback(9, 59, GetArmyPatternInitCallback);
		mSocketManager.RegisterCallback(9, 60, ArmyPatternBuildCallback);
		mSocketManager.RegisterCallback(9, 64, OpenFamilyFubenCallback);
		mSocketManager.RegisterCallback(9, 65, FubenInspirProcCallback);
		mSocketManager.RegisterCallback(9, 66, FubenBuyProcCallback);
		mSocketManager.RegisterCallback(9, 67, GetFamilyFubenRewardCallback);
		mSocketManager.RegisterCallback(9, 69, GetFBossTopCallback);
		mSocketManager.RegisterProtocol(9, 68, typeof(BattleFightValue));
		mSocketManager.RegisterCallback(9, 68, BeginFamilyFubenFightCallback);
		page = 1;
		armyPatternPartTypeListCollection1=new ListCollection();
		armyPatternPartTypeListCollection2=new ListCollection();
		armyPatternPartTypeListCollection3=new ListCollection();
		armyPatternPartTypeListCollection4=new ListCollection();
		mArmyPatternInitValue = new ArmyPatternInitValue();

		//家族BOSS列表遍历缓存
		mFamilyBpRewardList = new ListCollection();
		List<XmlBpDungeon> dungeonList = XmlModel.GetAll<XmlBpDungeon>();
		for(int i=0; i<dungeonList.Count; i++) {
			mFamilyBpRewardList.Add(dungeonList[i]);
		}
	}

	/// <summary>
	/// Merges one page of the family list into mFamilyVal, then sorts, numbers, and pads it before
	/// notifying the view. On failure it may show the server message and always returns to the Main
	/// module.
	/// </summary>
	private void GetFamilyListCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(response["actionResult"])) {
			// Items are cast straight to object[], so a missing or differently typed listVO key
			// would throw here.
			object[] list = (object[])response["listVO"];

			// An empty later page means the end of the list was reached. The page counter is
			// stepped back so the next request asks for the same page again, for example page 3
			// empty leaves page at 2. The notice appears only if some families are already shown.
			if (mFamilyVal != null && list.Length == 0 && page > 1) {//下拉出现无更多幫派
				if (mFamilyVal.listVO.Count !=0) {
					LabelAlert.Show("沒有更多幫派");
				}
				page--;
				return;
			}
			if (page == 1) {
				mFamilyVal.listVO.Clear();
			}
			// Any list holding more than 10 entries ends with the placeholder added on the
			// previous page, because the placeholder is appended whenever the count reaches 10.
			// Dropping it here, before the new rows are added and sorted, keeps it out of the
			// middle of the list.
			if (mFamilyVal != null && mFamilyVal.listVO != null && mFamilyVal.listVO.Count > 10) {
				mFamilyVal.listVO.RemoveAt(mFamilyVal.listVO.Count - 1);
			}
			for (int i = 0; i < list.Length; i++) {
				FamilyListValue data = ObjectHelper.Get<FamilyListValue>(list[i]);
				mFamilyVal.listVO.Add(data);
			}
			// Sorting runs over the whole accumulated list, not just the new page, so earlier rows
			// can move. Indexes are reassigned right after so they match the new order.
			mFamilyVal.listVO.Sort(new MyReverserClass());
			SetFamilyListIndex(mFamilyVal);

			// The placeholder is appended after sorting and indexing, so it always sits last and
			// carries no index.
			if (mFamilyVal.listVO.Count >= 10 ) {
				FamilyListValue nullItem=new FamilyListValue();
				nullItem.family_id = 999999;
				nullItem.have_apply = -1;
				mFamilyVal.listVO.Add(nullItem);
			}
			// Build costs and the create flags arrive with every page and overwrite the previous
			// values.
			object[] spend_list = (object[])response["spend_list"];
			BuildSpendValue[] buildList = new BuildSpendValue[spend_list.Length];
			for (int i = 0; i < spend_list.Length; i++) {
				BuildSpendValue data = ObjectHelper.Get<BuildSpendValue>(spend_list[i]);
				buildList[i] = data;
			}
			mFamilyVal.spend_list = buildList;
			mFamilyVal.ctime = (int)response["ctime"];
			mFamilyVal.can_create = (int)response["can_create"];
			NotifyAnObserver("Get_family_list_succ", mFamilyVal);
		} else {
			if (result.status == 0) {
				LabelAlert.Show(result.msg);
			}
			ModuleManager.Show("Main");
		}
	}

	/// <summary>
	/// Must be called before the first list request, because GetFamilyListCallback writes into
	/// mFamilyVal.listVO.
	/// </summary>
	public void CreateFamilyList() {
		mFamilyVal = new FamilyValue();
		page = 1;
		mFamilyVal.listVO = new ListCollection();
	}
	//設置幫派index
	private void SetFamilyListIndex(FamilyValue data) {
		if (data == null || data.listVO == null) {
			return;
		}
		for (int i = 0; i < data.listVO.Count; i++) {
			FamilyListValue familyItemData = data.listVO[i] as FamilyListValue;
			familyItemData.index = i + 1;
		}
	}

	public void OnGetFamilyList(int pid) {
		ASObject request = new ASObject();
		request["page_id"] = pid;
		mSocketManager.PushMessage(9, 1, request);
	}
	/// <summary>
	/// Always restarts from page 1. The callback then clears the accumulated list because page is
	/// 1.
	/// </summary>
	public void GetFamilyList() {
		page = 1;
		OnGetFamilyList(page);
	}
	/// <summary>
	/// The create reply carries its result under "actionResult". Success marks the player as
	/// family_place 1 in the local user record and loads the new family's main screen.
	/// </summary>
	private void CreateFamilyCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(response["actionResult"])) {
			isKick = 1;
			Alert.Show("創建成功");
			GlobalModel.GetUser().family_place = 1;
			OnOpenSelfFamily();
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnCreateFamily(ASObject args) {
		mSocketManager.PushMessage(9, 2, args);
	}

	/// <summary>
	/// Unlike the list replies, simpler action replies are parsed as an ActionResult taken from the
	/// whole response object.
	/// </summary>
	private void UpdateFamilyDescCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			LabelAlert.Show("幫派宣言修改成功！");
			OnOpenSelfFamily();
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnUpdateFamilyDesc(string desc) {
		ASObject args = new ASObject();
		args["desc"] = desc;
		mSocketManager.PushMessage(9, 3, args);
	}

	/// <summary>
	/// After applying, the list is rebuilt from page 1. CreateFamilyList resets page, so
	/// OnGetFamilyList(page) requests the first page.
	/// </summary>
	private void ApplyFamilyDescCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			Alert.Show(result.msg);
			CreateFamilyList();
			OnGetFamilyList(page);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnApplyFamily(int familyId) {
		ASObject args = new ASObject();

		args["family_id"] = familyId;
		mRecordFamilyID = familyId;
		mSocketManager.PushMessage(9, 4, args);
	}

	/// <summary>
	/// A successful kick reloads the member list, so the removed member disappears from the view.
	/// </summary>
	private void ForceOutFamilyCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			OnOpenFamilyMember();
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnForceOutFamily(int memberId) {
		ASObject args = new ASObject();
		args["member_id"] = memberId;
		mSocketManager.PushMessage(9, 5, args);
	}

	/// <summary>
	/// Leaving clears the family fields of the local user record directly, without a reload
	/// request.
	/// </summary>
	private void GetOutFamilyCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			GlobalModel.GetUser().family_place = 0;
			GlobalModel.GetUser().family_id = 0;
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnGetOutFamily() {
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 6, args);
	}

	/// <summary>
	/// Agree and refuse both reload the pending-application list. That reload also updates the
	/// "Member" navigation flag.
	/// </summary>
	private void AgreeApplyCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			LabelAlert.Show(result.msg);
			OnGetApplyList();
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnAgreeApply(ASObject args) {
		mSocketManager.PushMessage(9, 7, args);
	}

	private void RefuseApplyCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			Alert.Show(result.msg);
			OnGetApplyList();
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnRefuseApply(ASObject args) {
		mSocketManager.PushMessage(9, 8, args);
	}

	/// <summary>
	/// Works like the apply flow: a successful cancel rebuilds the paged list from page 1.
	/// </summary>
	private void CancelApplyCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			Alert.Show(result.msg);
			CreateFamilyList();
			OnGetFamilyList(page);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnCancelApply(int familyId) {
		ASObject args = new ASObject();

		args["family_id"] = familyId;
		mRecordFamilyID = familyId;
		mSocketManager.PushMessage(9, 9, args);
	}

	/// <summary>
	/// Replaces mMyFamilyData entirely with the new reply. The dball and dragon fields are set only
	/// when their keys are present, while teachInfo is required and cast to object[].
	/// </summary>
	private void OpenSelfFamilyCallback(ASObject response, ASObject request) {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(response["actionResult"])) {
			mMyFamilyData = new FamilySelfValue();

			mMyFamilyData.pcon = (int)response["pcon"];
			mMyFamilyData.temple = (int)response["temple"];
			mMyFamilyData.familyInfo = ObjectHelper.Get<FamilyInfoValue>(response["familyInfo"]);
            mMyFamilyData.teachInfo = new List<FamilyTeachInfoValue>();
            // The optional fields are written through the MyFamilyData property, which returns the
            // same object just created in mMyFamilyData.
            if (response.ContainsKey("dball"))
            {
                this.MyFamilyData.dball = (int)response["dball"];
            }
            if (response.ContainsKey("dragon"))
            {
                this.MyFamilyData.dragon = (int)response["dragon"];
            }
			object[] list = (object[])response["teachInfo"];
			for (int i = 0; i < list.Length; i++) {
                this.mMyFamilyData.teachInfo.Add(ObjectHelper.Get<FamilyTeachInfoValue>(list[i]));
			}

			NotifyAnObserver("Open_family_main", null);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnOpenSelfFamily() {
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 10, args);
	}

	private void UpdateInnerDescCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			NotifyAnObserver("Update_inner_desc_succ", null);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnUpdateInnerDesc(string inner_desc) {
		ASObject args = new ASObject();
		args["inner_desc"] = inner_desc;
		mSocketManager.PushMessage(9, 11, args);
	}

	/// <summary>
	/// The hall data is not cached. Building info is parsed into BuildInfoValue items, while the
	/// history list is passed on as raw objects.
	/// </summary>
	private void OpenFamilyHallCallback(ASObject response, ASObject request) {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(response["actionResult"])) {
			FamilyHallValue data = new FamilyHallValue();
			data.buildInfo = new List<BuildInfoValue>();
			object[] list = (object[])response["buildInfo"];
			for (int i = 0; i < list.Length; i++) {
                data.buildInfo.Add(ObjectHelper.Get<BuildInfoValue>(list[i]));
			}
			data.status = (int)response["status"];
			data.historyInfo = (object[])response["historyInfo"];
			NotifyAnObserver("Open_family_hall", data);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnOpenFamilyHall() {
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 12, args);
	}

	/// <summary>
	/// On failure it reads con_id and need back from the original request. When con_id is 1 and
	/// need exceeds the player's silver, a silver alert follows the message; for example, need 5000
	/// against silver 3000 shows the alert.
	/// </summary>
	private void FamilyDayDevoteCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			LabelAlert.Show(result.msg);
			OnOpenSelfFamily();
			OnOpenFamilyHall();
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
			int con_id=(int)request["con_id"];
			int need=(int)request["need"];
			if(con_id==1){
				if(need>GlobalModel.GetUser().silver){
					ItemAlert.Show(ItemAlert.SILVER);
				}
			}
		}
	}

	/// <summary>
	/// Plain stored value; nothing in this class reads or writes it besides this property.
	/// </summary>
	public int HallFlag {
		get { return mHallFlag; }
		set { mHallFlag = value; }
	}

	/// <summary>
	/// need defaults to 0 and is echoed back to the callback, which uses it only for the silver
	/// comparison on failure.
	/// </summary>
	public void OnFamilyDayDevote(int con_id, int need = 0) {
		ASObject args = new ASObject();
		args["con_id"] = con_id;
		args["need"] = need;
		mSocketManager.PushMessage(9, 13, args);
	}

	/// <summary>
	/// Success refreshes the family data. The tid echoed in the request decides the extra step: for
	/// 200001 it also sets buildFamily and raises the "Pattern" navigation flag.
	/// </summary>
	private void FamilyBuildUplevelCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			LabelAlert.Show(result.msg);
			OnOpenSelfFamily();
			int id = (int)request["tid"];
			if (id == 200001) {
				buildFamily=true;
				ArmyNavigationUpdateFlagValue valueFlagValue = new ArmyNavigationUpdateFlagValue();
				valueFlagValue.type = "Pattern";
				valueFlagValue.state = 1;
				this.UpdateFlag(valueFlagValue);
			}
		} else  if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnFamilyBuildUplevel(int tid) {
		ASObject args = new ASObject();
		args["tid"] = tid;
		mSocketManager.PushMessage(9, 14, args);
	}

	/// <summary>
	/// The fine shop's contents go only to observers, and its devote value is not copied into
	/// MyFamilyData.
	/// </summary>
	private void FamilyStoreFineCallback(ASObject response, ASObject request) {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(response["actionResult"])) {
			FamilyShopValue data = new FamilyShopValue();
			data.devote = (int)response["devote"];
			data.ctime = (int)response["ctime"];

			object[] shopListVO = (object[])response["shopListVO"];
			data.shopListVO = new ListCollection();
			for (int i = 0; i < shopListVO.Length; i++) {
				data.shopListVO.Add(ObjectHelper.Get<FamilyShopListValue>(shopListVO[i]));
			}
			NotifyAnObserver("Open_store_fine_succ", data);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnFamilyStoreFine() {
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 15, args);
	}

	/// <summary>
	/// The popup shows the reward stored by OnBuyFamilyFine before the request was sent. The shop
	/// is reloaded first so stock reflects the purchase.
	/// </summary>
	private void BuyFamilyFineCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			OnFamilyStoreFine();
			ArrayList rewardlist = new ArrayList();
			rewardlist.Add(mBuyShopItem);
			RewardPopup.Show(rewardlist, null, string.Empty);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	/// <summary>
	/// Only item_id and num go to the server. The reward entry stays on the client for the popup.
	/// </summary>
	public void OnBuyFamilyFine(ASObject data) {
		ASObject args = new ASObject();
		args["item_id"] = data["item_id"];
		args["num"] = data["num"];
		mBuyShopItem = data["reward"];
		mSocketManager.PushMessage(9, 16, args);
	}

	/// <summary>
	/// Same as the fine shop, but items are FamilyShopListCommonValue. The reply's devote also
	/// updates MyFamilyData.pcon, so mMyFamilyData must already be loaded.
	/// </summary>
	private void FamilyStoreCommonCallback(ASObject response, ASObject request) {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(response["actionResult"])) {
			FamilyShopValue data = new FamilyShopValue();
			data.devote = (int)response["devote"];
			data.ctime = (int)response["ctime"];

			object[] shopListVO = (object[])response["shopListVO"];
			data.shopListVO = new ListCollection();
			for (int i = 0; i < shopListVO.Length; i++) {
				data.shopListVO.Add(ObjectHelper.Get<FamilyShopListCommonValue>(shopListVO[i]));
			}
			MyFamilyData.pcon = data.devote;
			NotifyAnObserver("Open_store_common_succ", data);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnFamilyStoreCommon() {
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 17, args);
	}

	private void BuyFamilyCommonCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			OnFamilyStoreCommon();
			ArrayList rewardlist = new ArrayList();
			rewardlist.Add(mBuyShopItem);
			RewardPopup.Show(rewardlist, null, string.Empty);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	/// <summary>
	/// Also forwards nlevel, which the fine-shop purchase does not send.
	/// </summary>
	public void OnBuyFamilyCommon(ASObject data) {
		ASObject args = new ASObject();
		args["item_id"] = data["item_id"];
		args["num"] = data["num"];
		args["nlevel"] = data["nlevel"];
		mBuyShopItem = data["reward"];
		mSocketManager.PushMessage(9, 18, args);
	}

	/// <summary>
	/// Rewards are not read from the reply. They are rebuilt from the XmlBpTemple row for the level
	/// saved in mTempleLV, so OnCallOnTemple must have set it first.
	/// </summary>
	private void CallOnTempleCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			//如果點擊幫派廟宇領取成功,則不顯示紅點
			GlobalModel.GetUser().ext_icon[0] = 1;
			string angel_str = XmlModel.Get<XmlBpTemple>(mTempleLV).temple_reward;
			// The reward string holds "bid,id,num" triples separated by '|'. For example,
			// "1,1001,2|9,3,50" yields an item reward of 2 and a resource reward of 50. A triple
			// with fewer than three fields, or a non-numeric field, throws.
			string[] item_list = angel_str.Split('|');
			ArrayList RewardList = new ArrayList();
			for (int i = 0; i < item_list.Length; i++) {
				string[] array_data = item_list[i].Split(',');
				ResourceValue reward = new ResourceValue();
				reward.bid = int.Parse(array_data[0]);
				reward.id = int.Parse(array_data[1]);
				reward.num = int.Parse(array_data[2]);
				// Maps the numeric bid to the ctype string the reward popup expects. A bid outside
				// 1–12 leaves ctype at its default.
				switch(reward.bid){
				    case 1: reward.ctype="item"; break ;
				    case 2: reward.ctype="item_freagment"; break ;
				    case 3: reward.ctype="treasure"; break ;
				    case 4: reward.ctype="treasure_freagment"; break ;
				    case 5: reward.ctype="dress"; break ;
				    case 6: reward.ctype="item_consume"; break ;
				    case 7: reward.ctype="hero"; break ;
				    case 8: reward.ctype="hero_fragment"; break ;
				    case 9: reward.ctype="resource"; break ;
				    case 10: reward.ctype="star_gift"; break ;
				    case 11: reward.ctype="box"; break ;
				    case 12: reward.ctype="genuine_energy"; break ;
				}
				RewardList.Add(reward.ToValue());
			}
			RewardPopup.Show(RewardList, null, string.Empty);
			NotifyAnObserver("Temple_succ", null);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnCallOnTemple(int nlevel) {
		ASObject args = new ASObject();
		args["nlevel"] = nlevel;
		mTempleLV = nlevel;
		mSocketManager.PushMessage(9, 19, args);
	}

	/// <summary>
	/// Every member row is stamped with the family's huid, read from mMyFamilyData, so the
	/// self-family reply must already be loaded.
	/// </summary>
	private void OpenFamilyMemberCallback(ASObject response, ASObject request) {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(response["actionResult"])) {
			object[] infoList = (object[])response["memberInfo"];
			ListCollection info = new ListCollection();
			for (int i = 0; i < infoList.Length; i++) {
				FamilyMemberInfoValue data = ObjectHelper.Get<FamilyMemberInfoValue>(infoList[i]);
				data.huid = mMyFamilyData.familyInfo.huid;
				info.Add(data);
			}
			// Puts the current player first and sorts the remaining members by contribution,
			// highest first.
			info.Sort(new MyMemberReverserClass());
			NotifyAnObserver("Open_family_member_succ", info);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnOpenFamilyMember() {
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 20, args);
	}

	private void ChangeFamilyPlaceCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			Alert.Show(result.msg);
			OnOpenFamilyMember();
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnChangeFamilyPlace(ASObject args) {
		mSocketManager.PushMessage(9, 21, args);
	}

	/// <summary>
	/// After transferring leadership, the local user is given family_place 3 before the member list
	/// reloads.
	/// </summary>
	private void ChangeLeaderCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			LabelAlert.Show("轉讓成功");
			GlobalModel.GetUser().family_place = 3;
			OnOpenFamilyMember();
			NotifyAnObserver("Change_leader_succ", null);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnChangeLeader(int member_id) {
		ASObject args = new ASObject();
		args["member_id"] = member_id;
		mSocketManager.PushMessage(9, 22, args);
	}

	/// <summary>
	/// Besides passing the applications to observers, it raises the "Member" navigation flag when
	/// any are pending and clears it when there are none.
	/// </summary>
	private void GetApplyListCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(response["actionResult"])) {
			object[] list = (object[])response["listInfo"];
			ListCollection info = new ListCollection();
			for (int i = 0; i < list.Length; i++) {
				FamilyAuditValue data = ObjectHelper.Get<FamilyAuditValue>(list[i]);
				info.Add(data);
			}
			ArmyNavigationUpdateFlagValue valueFlagValue = new ArmyNavigationUpdateFlagValue();
			if (info.Count > 0) {
				valueFlagValue.type = "Member";
				valueFlagValue.state = 1;
			} else {
				valueFlagValue.type = "Member";
				valueFlagValue.state = 0;
			}
			this.UpdateFlag(valueFlagValue);
			NotifyAnObserver("Open_family_audit_succ", info);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnGetApplyList() {
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 23, args);
	}

	/// <summary>
	/// Success and failure both show the server message, but failure only does so when status is 0.
	/// </summary>
	private void InviteUserCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			LabelAlert.Show(result.msg);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnInviteUser(string nickname) {
		ASObject args = new ASObject();
		args["nickname"] = nickname;
		mSocketManager.PushMessage(9, 24, args);
	}

	/// <summary>
	/// Handles the reply to action 9/25, which OnAssetFamilyInvite sends.
	/// </summary>
	private void AssetFamilyInviteCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			LabelAlert.Show(result.msg);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnAssetFamilyInvite(int family_id) {
		ASObject args = new ASObject();
		args["family_id"] = family_id;
		mSocketManager.PushMessage(9, 25, args);
	}

	private void LookHistoryCallback(ASObject response, ASObject request) {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(response["actionResult"])) {
			object[] list = (object[])response["historyinfo"];
			ListCollection info = new ListCollection();
			for (int i = 0; i < list.Length; i++) {
				FamilyHistoryInfoValue data = ObjectHelper.Get<FamilyHistoryInfoValue>(list[i]);
				info.Add(data);
			}
			NotifyAnObserver("Open_dynamic_succ", info);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnLookHistory() {
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 26, args);
	}

	/// <summary>
	/// Copies the four progress counters and passes the dungeon list to observers in reverse of the
	/// order the server sent.
	/// </summary>
	private void OpenFuBenCallback(ASObject response, ASObject request) {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(response["actionResult"])) {
			FamilyFuBenValue data = new FamilyFuBenValue();
			data.curproc = (int)response["curproc"];
			data.suproc = (int)response["suproc"];
			data.max_fight = (int)response["max_fight"];
			data.max_sup = (int)response["max_sup"];
			object[] list = (object[])response["listvo"];
			ListCollection infoListCollection = new ListCollection();
			for (int i = 0; i < list.Length; i++) {
				FamilyFubenListValue info = ObjectHelper.Get<FamilyFubenListValue>(list[i]);
				infoListCollection.Add(info);
			}
			data.list = infoListCollection;
			data.list.Reverse();
			NotifyAnObserver("Get_fuben_succ", data);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnOpenFuBen() {
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 27, args);
	}

	/// <summary>
	/// Rebuilds both team lists. mTeamID becomes the id of the big team whose teamname equals the
	/// player's nickname; with no match it keeps its previous value.
	/// </summary>
	private void GetFuBenTeamInfoCallback(ASObject response, ASObject request) {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(response["actionResult"])) {
			mCopyBigTeamList = new ListCollection();
			object[] list = (object[])response["big_team"];
			for (int i = 0; i < list.Length; i++) {
				FamilyBigTeamValue info = ObjectHelper.Get<FamilyBigTeamValue>(list[i]);
				if (info.teamname == GlobalModel.GetUser().nickname) {
					mTeamID = info.team_id ;
				}
				mCopyBigTeamList.Add(info);
			}
			mCopySmallTeamList = new ListCollection();
			object[] small_list = (object[])response["small_team"];
			for (int i = 0; i < small_list.Length; i++) {
				FamilySmallTeamValue info = ObjectHelper.Get<FamilySmallTeamValue>(small_list[i]);
				mCopySmallTeamList.Add(info);
			}
			NotifyAnObserver("Get_copy_team", null);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	/// <summary>
	/// Dungeon whose teams were last requested. Join, fight and the refresh after make, out, delete
	/// or a push all reuse it, so OnGetFuBenTeamInfo must be called before them.
	/// </summary>
	public int openTeamFubenID;

	public void OnGetFuBenTeamInfo(int id) {
		ASObject args = new ASObject();
		args["fuben_id"] = id;
		openTeamFubenID = id;
		mSocketManager.PushMessage(9, 28, args);
	}

	public ListCollection CopyBigTeamList {
		get { return mCopyBigTeamList; }
	}
	public ListCollection CopySmallTeamList {
		get { return mCopySmallTeamList; }
	}

	private string mTeamID = string.Empty;
	/// <summary>
	/// Success simply re-requests the team list for the dungeon last opened.
	/// </summary>
	private void MakeTeamCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			OnGetFuBenTeamInfo(openTeamFubenID);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnMakeTeam(int id) {
		ASObject args = new ASObject();
		args["fuben_id"] = id;
		mSocketManager.PushMessage(9, 29, args);
	}
	/// <summary>
	/// The team list is re-requested only when the request's invite_id was 0. The join notification
	/// is sent either way.
	/// </summary>
	private void TeamJoinCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			int invite_id = (int)request["invite_id"];
			if (invite_id == 0) {
				OnGetFuBenTeamInfo(openTeamFubenID);
			}
			NotifyAnObserver("TEAM_JOIN_SUCCEED", null);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	/// <summary>
	/// The dungeon id comes from openTeamFubenID, not from a parameter. user_id defaults to 0,
	/// which makes the callback refresh the team list.
	/// </summary>
	public void OnTeamJoin(string id, int user_id = 0) {
		ASObject args = new ASObject();
		args["fuben_id"] = openTeamFubenID;
		args["team_id"] = id;
		args["invite_id"] = user_id;

		mSocketManager.PushMessage(9, 30, args);
	}

	/// <summary>
	/// This reply carries its result under "actionResult". On success nothing happens locally.
	/// </summary>
	private void TeamKickMemberCallback(ASObject response, ASObject request) {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(response["actionResult"])) {
			
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnTeamKickMember(int id) {
		ASObject args = new ASObject();
		args["kick_uid"] = id;
		mSocketManager.PushMessage(9, 31, args);
	}
	private void TeamOutCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			OnGetFuBenTeamInfo(openTeamFubenID);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnTeamOut() {
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 32, args);
	}

	private void TeamChangePosCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {

		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnTeamChangePos(ASObject args) {
		mSocketManager.PushMessage(9, 33, args);
	}
	private void TeamDeleteCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			OnGetFuBenTeamInfo(openTeamFubenID);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnTeamDelete() {
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 34, args);
	}
	private void TeamFightCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response)) {
			
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnTeamFight() {
		ASObject args = new ASObject();
		args["fuben_id"] = openTeamFubenID;
		mSocketManager.PushMessage(9, 35, args);
	}
	//副本開始戰鬥
	private void CopyFightPushCallback(ASObject response, ASObject request) {
		// Server push 100/111 with no result check: the battle key is passed straight to
		// BattleTeamModel to start the dungeon battle.
		BattleTeamModel battleteammodel = ModelManager.GetModel<BattleTeamModel>();
		battleteammodel.StartDungeonBattle((string)response["battle_key"]);
	}
	//組隊成功
	private void CopyTeamPushCallback(ASObject response, ASObject request) {
		// Only the "reflash_family_fuben" push type triggers a refresh; any other type is ignored.
		if ((string)response["type"] == "reflash_family_fuben") {
			OnGetFuBenTeamInfo(openTeamFubenID);
		}
	}
	/// <summary>
	/// The fight data is passed on as the raw object under "data", or null if that object is not a
	/// BattleTeamFightValue.
	/// </summary>
	private void CopyTeamFightDataCallback(ASObject response, ASObject request) {
		BattleTeamFightValue data = response["data"] as BattleTeamFightValue;
		NotifyAnObserver("Get_fight_data_succ", data);
	}
	/// <summary>
	/// Builds a separate FamilyValue and leaves the paged mFamilyVal untouched. Results are indexed
	/// but not sorted, and no placeholder row is added.
	/// </summary>
	private void SearchFamilyCallback(ASObject response, ASObject request) {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(response["actionResult"])) {
			object[] list = (object[])response["listVO"];
			FamilyValue data = new FamilyValue();
			ListCollection ListData = new ListCollection();
			for (int i = 0; i < list.Length; i++) {
				FamilyListValue info = ObjectHelper.Get<FamilyListValue>(list[i]);
				ListData.Add(info);
			}
			data.listVO = ListData;
			SetFamilyListIndex(data);

			object[] spend_list = (object[])response["spend_list"];
			BuildSpendValue[] buildList = new BuildSpendValue[spend_list.Length];
			for (int i = 0; i < spend_list.Length; i++) {
				BuildSpendValue info = ObjectHelper.Get<BuildSpendValue>(spend_list[i]);
				buildList[i] = info;
			}
			data.spend_list = buildList;
			data.ctime = (int)response["ctime"];
			data.can_create = (int)response["can_create"];
			// Raises the same event as the paged list, so the same view displays search results.
			NotifyAnObserver("Get_family_list_succ", data);
		} else {
			if (result.status == 0) {
				LabelAlert.Show(result.msg);
			}
			ModuleManager.Show("Main");
		}
	}

	public void OnSearchFamily(string name) {
		ASObject args = new ASObject();
		args["family_name"] = name;
		mSocketManager.PushMessage(9, 36, args);
	}

	public void UpdateFlag(ArmyNavigationUpdateFlagValue value) {
		NotifyAnObserver("Update_flag", value);
	}

	/// <summary>
	/// If the reply cannot be turned into ArmyGroupActivityValue, it returns without touching
	/// dragonList or notifying.
	/// </summary>
	private void GetDragonListCallback(ASObject response, ASObject request) {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(result, false, true)) {
			armyGroupActivityValue = ObjectHelper.Get<ArmyGroupActivityValue>(response);
			if (armyGroupActivityValue == null) {
				return;
			}
			object[] list = armyGroupActivityValue.listInfo;
			// Each listInfo entry must be an ASObject with integer id and num. Every entry is
			// typed as a "resource" reward.
			dragonList = new List<ResourceValue>();
			for (int i = 0; i < list.Length; i++) {
				ResourceValue item = new ResourceValue();
				item.id = (int)(list[i] as ASObject)["id"];
				item.num = (int)(list[i] as ASObject)["num"];
				item.ctype = "resource";
				dragonList.Add(item);
			}
			NotifyAnObserver("Get_dragon_list", null);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnGetDragonList() {
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 47, args);
	}
	/// <summary>
	/// The whole reply object is turned into FamilyWarehouseValue and passed to observers.
	/// </summary>
	private void GetStoreHouseCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(result, false, true)) {
			FamilyWarehouseValue item=ObjectHelper.Get<FamilyWarehouseValue>(response);
			NotifyAnObserver("Get_store_house", item);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnGetStoreHouse() {
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 49, args);
	}

	/// <summary>
	/// A successful gift reloads the storehouse before showing the server's message.
	/// </summary>
	private void GiveItemPlayerCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(result, false, true)) {
			OnGetStoreHouse();
			LabelAlert.Show(result.msg);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	public void OnGiveItemPlayer(ASObject args) {
		mSocketManager.PushMessage(9, 50, args);
	}

	/// <summary>
	/// Log rows come from listVO and are passed on as a typed List rather than a ListCollection.
	/// </summary>
	private void GetGiveDataCallback(ASObject response, ASObject request) {
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(result, false, true)) {
			List<AllocationLogValue> infoList = new List<AllocationLogValue>();
			object[] arrayList = (object[])response["listVO"];
			for (int i = 0; i < arrayList.Length; i++) {
				AllocationLogValue info = ObjectHelper.Get<AllocationLogValue>(arrayList[i]);
				infoList.Add(info);
			}
			NotifyAnObserver("Get_give_data", infoList);
		} else if (result.status == 0) {
			LabelAlert.Show(result.msg);
		}
	}

	/// <summary>
	/// Stores the whole reply. If pattern splits into exactly four fields, they become the saved
	/// part positions; otherwise the previous positions are kept. For example, "3,7,12,15" sets
	/// positions 3, 7, 12 and 15. The lists are then rebuilt either way.
	/// </summary>
	private void GetArmyPatternInitCallback(ASObject response, ASObject request) {
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL)) {
			mArmyPatternInitValue = ObjectHelper.Get<ArmyPatternInitValue>(response);
			string[] patternList = mArmyPatternInitValue.pattern.Split(',');
			if (patternList.Length == 4) {
				mPatternPartPosition1 = int.Parse(patternList[0]);
				mPatternPartPosition2 = int.Parse(patternList[1]);
				mPatternPartPosition3 = int.Parse(patternList[2]);
				mPatternPartPosition4 = int.Parse(patternList[3]);
			}
			InitPatternData();
		}
	}

	/// <summary>
	/// A successful change reloads the formation from the server, so the local lists reflect what
	/// was saved.
	/// </summary>
	private void ArmyPatternBuildCallback(ASObject response, ASObject request) {
		if (ActionResult.Check(response, ActionResult.Type.LABEL)) {
			DoGetArmyPatternInit();
			LabelAlert.Show("修改成功");
		}
	}

	/// <summary>
	/// Loads the boss state into mFamilyBpBossList. The inspire, buy and fight handlers below all
	/// change that object, so this must succeed first.
	/// </summary>
	public void DoOpenFamilyFuben() {
		mSocketManager.PushMessage(9, 64, null);
	}
	private void OpenFamilyFubenCallback(ASObject response, ASObject request) {
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL)) {
			mFamilyBpBossList = ObjectHelper.Get<GetFamilyBpBossListVO>(response["listvo"]);
			NotifyAnObserver("OpenFamilyFubenSuccess", mFamilyBpBossList);
		}
	}

	public void DoFubenInspirProc() {
		mSocketManager.PushMessage(9, 65, null);
	}
	/// <summary>
	/// The inspire count is raised locally instead of reloaded, and the reply's cold_time goes to
	/// observers.
	/// </summary>
	private void FubenInspirProcCallback(ASObject response, ASObject request) {
		if (ActionResult.Check(response, ActionResult.Type.LABEL)) {
			ActionResult result = ObjectHelper.Get<ActionResult>(response);
			mFamilyBpBossList.inspir_proc += 1;
			NotifyAnObserver("FubenInspirProcSuccess", result.cold_time);
		}
	}

	public void DoFubenBuyProc() {
		mSocketManager.PushMessage(9, 66, null);
	}
	/// <summary>
	/// A purchase raises both the buy count and the remaining fight count locally. The fight count
	/// is then mirrored into ext_icon[1].
	/// </summary>
	private void FubenBuyProcCallback(ASObject response, ASObject request) {
		if (ActionResult.Check(response, ActionResult.Type.LABEL)) {
			mFamilyBpBossList.buy_proc += 1;
			mFamilyBpBossList.fightnum += 1;
			//根據戰鬥次數,調整紅點狀態:
			GlobalModel.GetUser().ext_icon[1] = mFamilyBpBossList.fightnum;
			NotifyAnObserver("FubenBuyProcSuccess", null);
		}
	}
	/// <summary>
	/// Both arguments are echoed back in the request object, and the callback reads them from
	/// there.
	/// </summary>
	public void DoGetFamilyFubenReward(int fbid, int batch) {
		ASObject request = new ASObject();
		request["fbid"] = fbid;
		request["batch"] = batch;
		mSocketManager.PushMessage(9, 67, request);
	}
	/// <summary>
	/// After showing the rewards, a batch claim (batch 1) reloads the whole boss list. A single
	/// claim only notifies observers with its fbid.
	/// </summary>
	private void GetFamilyFubenRewardCallback(ASObject response, ASObject request) {
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL)) {
			List<ResourceValue> rewardList = new List<ResourceValue>();
			object[] rewardASList = (object[])response["listvo"];
			foreach (ASObject reward in rewardASList) {
				ResourceValue rewardValue = ObjectHelper.Get<ResourceValue>(reward);
				rewardList.Add(rewardValue);
			}
			RewardPopup.Show(rewardList, null, string.Empty);
			int fbid = (int)request["fbid"];
			int batch = (int)request["batch"];
			if (batch == 1) {//一鍵領取之後還要更新剩餘次數
				DoOpenFamilyFuben();
			} else {
				NotifyAnObserver("GetFamilyFubenRewardSuccess", fbid);
			}
		}
	}
	public void DoGetFBossTop() {
		mSocketManager.PushMessage(9, 69, null);
	}
	/// <summary>
	/// The ranking is sorted locally by hp, highest first, before it is sent to observers.
	/// </summary>
	private void GetFBossTopCallback(ASObject response, ASObject request) {
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL)) {
			List<GetFamilyFubenListVO> topList = ObjectHelper.Get<List<GetFamilyFubenListVO>>(response["listvo"]);
            topList.Sort(SortFBossTop);
			NotifyAnObserver("GetFBossTopSuccess", topList);
		}
	}
	/// <summary>
	/// Reversed comparison for descending order. For example, hp 800 sorts before hp 500.
	/// </summary>
	int SortFBossTop(GetFamilyFubenListVO genA, GetFamilyFubenListVO genB) {
		return genB.hp.CompareTo(genA.hp);
	}

	public void DoBeginFamilyFubenFight(int fbid) {
		ASObject request = new ASObject();
		request["fbid"] = fbid;
		mSocketManager.PushMessage(9, 68, request);
	}
	/// <summary>
	/// No result check is made. The fight count is reduced locally as soon as the reply arrives,
	/// then the boss battle starts, but only if the City object is active.
	/// </summary>
	private void BeginFamilyFubenFightCallback(ASObject response, ASObject request) {
		mFamilyBpBossList.fightnum -= 1;
		var battleData = response["data"] as BattleFightValue;
		NotifyAnObserver("Check_Fuben_Fuben_Num", mFamilyBpBossList.fightnum);
		BattleModel battleModel = ModelManager.GetModel<BattleModel>();
		battleModel.Type = BattleType.ArmyGroupBoss;
		// The listener is added on every fight and removed in OnBattleFinish. That keeps one
		// registration for each battle that finishes.
		battleModel.AddObserver("BattleFinish", OnBattleFinish);
		if (ModuleManager.City.activeSelf)
			battleModel.StartBattle(battleData);
	}

	/// <summary>
	/// Removes itself before anything else, logs the outcome, and reloads the boss list. The reload
	/// replaces the locally adjusted fight count with the server's value.
	/// </summary>
	private void OnBattleFinish(object data) {
		BattleModel battleModel = ModelManager.GetModel<BattleModel>();
		battleModel.RemoveObserver("BattleFinish", OnBattleFinish);
		if (battleModel.Result == BattleResult.Victory) {
			Logger.Log("戰鬥勝利！");
		} else {
			Logger.Log("戰鬥失敗！");
		}
		DoOpenFamilyFuben();
	}

	public void OnGetGiveData() {
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 51, args);

	}
	#region 陣型擴展
	//陣型列表
	//陣法佈陣1
	public ListCollection armyPatternPartTypeListCollection1;
	//陣法佈陣2
	public ListCollection armyPatternPartTypeListCollection2;
	//陣法佈陣3
	public ListCollection armyPatternPartTypeListCollection3;
	//陣法佈陣4
	public ListCollection armyPatternPartTypeListCollection4;

	//儲存所需上陣法位置
	private int mPatternPartPosition1;
	/// <summary>
	/// Part 1 to 4 positions hold the XmlPattern id chosen for each part. A value of 0 means none
	/// chosen, and only part 1 falls back to a default.
	/// </summary>
	private int mPatternPartPosition2;
	private int mPatternPartPosition3;
	private int mPatternPartPosition4;

	/// <summary>
	/// Created in the constructor and replaced by each formation-init reply.
	/// </summary>
	private ArmyPatternInitValue mArmyPatternInitValue;

	public ArmyPatternInitValue ArmyPatternInitValue() {
		return mArmyPatternInitValue;
	}

	/// <summary>
	/// Rebuilds the four part lists from the XmlPattern config on every call. Each row goes into
	/// the list matching its part_id, and rows with any other part_id are skipped.
	/// </summary>
	public void InitPatternData() {
		this.armyPatternPartTypeListCollection1.Clear();
		this.armyPatternPartTypeListCollection2.Clear();
		this.armyPatternPartTypeListCollection3.Clear();
		this.armyPatternPartTypeListCollection4.Clear();

		List<XmlPattern> tempList = XmlModel.GetAll<XmlPattern>();

		for (int i = 0; i < tempList.Count; i++) {
			ArmyPatternPartItemValue patternPartValue = new ArmyPatternPartItemValue();
			patternPartValue.pattern = tempList[i];
			patternPartValue.isSelected = false;

			if (tempList[i].part_id == 1) {
				// For part 1 only, an unset position (0) is given the id of the first part-1 row
				// in config order, and that row is marked selected. Parts 2–4 stay with nothing
				// selected.
				if (tempList[i].id == mPatternPartPosition1) {
					patternPartValue.isSelected = true;
				} else if (mPatternPartPosition1 == 0) {
					mPatternPartPosition1 = tempList[i].id;
					patternPartValue.isSelected = true;
				}
				this.armyPatternPartTypeListCollection1.Add(patternPartValue);
			} else if (tempList[i].part_id == 2) {
				if (tempList[i].id == mPatternPartPosition2) {
					patternPartValue.isSelected = true;
				}
				this.armyPatternPartTypeListCollection2.Add(patternPartValue);
			} else if (tempList[i].part_id == 3) {
				if (tempList[i].id == mPatternPartPosition3) {
					patternPartValue.isSelected = true;
				}
				this.armyPatternPartTypeListCollection3.Add(patternPartValue);
			} else if (tempList[i].part_id == 4) {
				if (tempList[i].id == mPatternPartPosition4) {
					patternPartValue.isSelected = true;
				}
				this.armyPatternPartTypeListCollection4.Add(patternPartValue);
			}
		}
		this.NotifyAnObserver("Init_Army_Pattern_success", null);
	}

	/// <summary>
	/// Only changes the locally saved choice. Sending it to the server takes a separate
	/// DoArmyPatternBuild call, and a type outside 1–4 is ignored.
	/// </summary>
	public void RecordPatternPartChange(int type, int id) {
		if (type == 1) {
			mPatternPartPosition1 = id;
		} else if (type == 2) {
			mPatternPartPosition2 = id;
		} else if (type == 3) {
			mPatternPartPosition3 = id;
		} else if (type == 4) {
			mPatternPartPosition4 = id;
		}
	}
	/// <summary>
	/// 獲得陣法數據
	/// </summary>
	public void DoGetArmyPatternInit() {
		mSocketManager.PushMessage(9, 59, null);
	}

	/// <summary>
	/// 改變陣法監聽
	/// </summary>
	/// <param name="pattern">Pattern列表</param>
	public void DoArmyPatternBuild(string pattern) {
		// The pattern string must have at least four comma-separated fields or indexing throws.
		// Each field is sent as a string, not parsed to int.
		ASObject request = new ASObject();
		string[] pattern_array = pattern.Split(',');
		request["pos1"] = pattern_array[0];
		request["pos2"] = pattern_array[1];
		request["pos3"] = pattern_array[2];
		request["pos4"] = pattern_array[3];
		mSocketManager.PushMessage(9, 60, request);
	}

	/// <summary>
	/// Parses "type,id,count" triples separated by '|' into an array of the same length. For
	/// example, "1,1,2|2,1,4" gives two items, the second with type 2, id 1 and count 4.
	/// </summary>
	public ItemValue[] GetRewardItemValue(string rewardStr) {
		//1,1,2|2,1,4		
		string[] reward_data = rewardStr.Split('|');
		int lengths = reward_data.Length;
		ItemValue[] propList = new ItemValue[lengths];
		for (int j = 0; j < lengths; j++) {
			string[] r = reward_data[j].Split(',');

			ItemValue item = new ItemValue();
			item.type = int.Parse(r[0]);
			item.id = int.Parse(r[1]);
			item.count = int.Parse(r[2]);
			propList[j] = item;
		}
		return propList;
	}
	#endregion

	#region 家族BOSS
	
	/// <summary>
	/// Filled from the team-info reply for the team named after the player. It is empty until a
	/// match is found.
	/// </summary>
	public string TeamID {
		get { return mTeamID; }
		set { mTeamID = value; }
	}
	private GetFamilyBpBossListVO mFamilyBpBossList;
	public GetFamilyBpBossListVO FamilyBpBossList {
		get { return mFamilyBpBossList; }
		set { mFamilyBpBossList = value; }
	}
	/// <summary>
	/// Filled once in the constructor from every XmlBpDungeon row and never refreshed from the
	/// server.
	/// </summary>
	private ListCollection mFamilyBpRewardList;
	public ListCollection FamilyBpRewardList {
		get { return mFamilyBpRewardList; }
		set { mFamilyBpRewardList = value; }
	}

	#endregion

	#region Comparer
	/// <summary>
	/// Orders the family list by have_apply descending, then level descending, then creator_time
	/// ascending. For example, two families with equal have_apply and levels 5 and 8 sort with
	/// level 8 first.
	/// </summary>
	public class MyReverserClass : IComparer {

		int IComparer.Compare(System.Object x, System.Object y) {

			int reverse = 0;
			if ((y as FamilyListValue).have_apply > (x as FamilyListValue).have_apply) {
				reverse = 1;
			} else if ((y as FamilyListValue).have_apply < (x as FamilyListValue).have_apply) {
				reverse = -1;
			}
			if (reverse == 0) {
				reverse = (y as FamilyListValue).level.CompareTo((x as FamilyListValue).level);
			}
			if (reverse == 0) {
				reverse = (x as FamilyListValue).creator_time.CompareTo((y as FamilyListValue).creator_time);
			}
			return reverse;
		}
	}
	public class MyMemberReverserClass : IComparer {

		int IComparer.Compare(System.Object x, System.Object y) {
			// The current player always sorts first. Other members follow by contribute
			// descending, so contributions 120 and 50 put 120 first.
			if ((y as FamilyMemberInfoValue).user_id == GlobalModel.GetUser().id) {
				return 1;
			}
			if ((x as FamilyMemberInfoValue).user_id == GlobalModel.GetUser().id) {
				return -1;
			}
			return (y as FamilyMemberInfoValue).contribute.CompareTo((x as FamilyMemberInfoValue).contribute);
		}
	}
	#endregion
}
