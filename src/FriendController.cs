/*
 * Runs the three-tab friends screen: one shared scroll list is given a new item renderer and a new
 * size for my friends, recommended friends and stamina claims, and each tab switch asks
 * FriendModel for fresh data. Results come back through model observers that Start registers and
 * OnDestroy removes. OnSetList fills the list according to whichever canvas is active. The list,
 * the friend dialog and the interaction popup all report through ListEventHandler, which turns
 * each event string into a model request or another popup. mMyFriendData holds the friend picked
 * by "Interflow" and is read by the later popup actions and by the remove callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendController : UIScriptBehaviour
{
    private UIToggle mTabMyFriend;
    private UIToggle mTabRecommend;
    private UIToggle mTabReceive;
    private UIButton mReturnBtn;

    private Transform mMyFriendCanvas;
    private UILabel mHasFriendLabel;
    private UIButton mOneKeyGive;

    private InterfloCanvas mInterfloCanvas;
    private MyFriendValue mMyFriendData;

    private Transform mRecommendCanvas;
    private UIInput mInput;
    private UIButton mMoreFriendsBtn;
    private UIButton mSearchBtn;

    private FriendsCanvas mFriendsCanvas;

    private Transform mReceiveCanvas;
    private UILabel mLaveLabel;
    private UIButton mAllReceiveBtn;

    private FriendModel mModel;

    //for list
    private UIPanel mListPanel;
    private UISprite mCanvasBg;
    private UIListContent mListContent;
    private int pageCount;

    protected override void Start()
    {
        // View lookup must come first, because the handlers added below read the toggles and
        // buttons it assigns.
        InitializeView();

        mModel = ModelManager.GetModel<FriendModel>();

        EventDelegate.Add(mTabMyFriend.onChange, OnMyFriend);
        EventDelegate.Add(mTabRecommend.onChange, OnRecommend);
        EventDelegate.Add(mTabReceive.onChange, OnReceive);
        EventDelegate.Add(mReturnBtn.onClick, OnReturn);
        EventDelegate.Add(mMoreFriendsBtn.onClick, OnMoreFriends);
        EventDelegate.Add(mSearchBtn.onClick, OnSearch);
        EventDelegate.Add(mAllReceiveBtn.onClick, OnAllReceive);
        EventDelegate.Add(mOneKeyGive.onClick, OnClickOneKeyGive);

        // OnDestroy removes these same three names and handlers, so any observer added here needs
        // a matching removal there.
        mModel.AddObserver("Check_online_user_succ", OnSetList);
        mModel.AddObserver("Send_endurace_succ", OnSendEndSucc);
        mModel.AddObserver("Remove_friend_succ", OnRemoveFriendSucc);

        mModel.CreatFriendList();

        SubUserInfoController.Show(this.gameObject.transform, 60, -32, SubUserInfoType.Normal, 0, 0, 0);


        base.Start();
    }

    private void OnDestroy()
    {
        // mModel is assigned only in Start, so the guard covers an object destroyed before Start
        // ran. Resetting addToFriendListPage puts that model counter back to zero.
        if (mModel != null)
        {
            mModel.RemoveObserver("Check_online_user_succ", OnSetList);
            mModel.RemoveObserver("Send_endurace_succ", OnSendEndSucc);
            mModel.RemoveObserver("Remove_friend_succ", OnRemoveFriendSucc);
            mModel.addToFriendListPage = 0;
        }
    }

    private void InitializeView()
    {
        mMyFriendCanvas = UnityHelper.Get<Transform>(transform, "MyFriendCanvas");
        mRecommendCanvas = UnityHelper.Get<Transform>(transform, "RecommendCanvas");
        mReceiveCanvas = UnityHelper.Get<Transform>(transform, "ReceiveCanvas");

        UIGrid toggleUIGrid = UnityHelper.Get<UIGrid>(transform, "Menu/Tab");
        // Tabs are created in the order my friends, recommended, receive; repositionNow makes the
        // grid lay them out after they are added.
        mTabMyFriend = ToggleTabController.Show(toggleUIGrid.transform, "我的好友", 1, 156, 66);
        mTabRecommend = ToggleTabController.Show(toggleUIGrid.transform, "推薦好友", 1, 156, 66);
        mTabReceive = ToggleTabController.Show(toggleUIGrid.transform, "領取耐力", 1, 156, 66);
        toggleUIGrid.repositionNow = true;

        mReturnBtn = UnityHelper.GetButton(transform, "Menu/ReturnBtn");
        mHasFriendLabel = UnityHelper.GetLabel(mMyFriendCanvas, "HasFriendLabel");
        mInput = UnityHelper.Get<UIInput>(mRecommendCanvas, "Input");
        mMoreFriendsBtn = UnityHelper.GetButton(mRecommendCanvas, "MoreFriendsBtn");
        mSearchBtn = UnityHelper.GetButton(mRecommendCanvas, "SearchBtn");
        mLaveLabel = UnityHelper.GetLabel(mReceiveCanvas, "Below/LaveLabel");
        mAllReceiveBtn = UnityHelper.GetButton(mReceiveCanvas, "Below/AllReceiveBtn");

        mFriendsCanvas = UnityHelper.Get<FriendsCanvas>(transform, "FriendsCanvas");
        mFriendsCanvas.eventHandler = ListEventHandler;

        // keys and labels are parallel arrays. Each key becomes a ManageButtonValue.ctype that
        // ListEventHandler switches on, and the loop indexes labels by keys.Length, so both arrays
        // must keep the same length. "Returns" has no case in that switch, so it triggers nothing
        // there.
        string[] keys = { "Leave_a_message", "View_information", "Learn", "Remove_friend", "Returns" };
        string[] labels = { "留言", "檢視資訊", "切磋", "刪除好友", "返回" };
        ArrayList data = new ArrayList();
        for (int i = 0; i < keys.Length; i++)
        {
            ManageButtonValue value = new ManageButtonValue();
            value.ctype = keys[i];
            value.name = labels[i];
            data.Add(value);
        }
        mInterfloCanvas = UnityHelper.Get<InterfloCanvas>(transform, "InterfloCanvas");
        mInterfloCanvas.eventHandler = ListEventHandler;
        mInterfloCanvas.Data = data;

        mListPanel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        mListContent = UnityHelper.Get<UIListContent>(mListPanel, "ListContent");
        mListContent.eventHandler = ListEventHandler;
        mCanvasBg = UnityHelper.GetSprite(transform, "CanvasBg");

        // Only the tab matching BagModel.DefaultOpen (0, 1 or 2) starts selected; any other value
        // leaves all three off.
        mTabMyFriend.value = BagModel.DefaultOpen == 0;
        mTabRecommend.value = BagModel.DefaultOpen == 1;
        mTabReceive.value = BagModel.DefaultOpen == 2;

        mOneKeyGive = UnityHelper.GetButton(mMyFriendCanvas, "OneKeyGive");
    }

    private void CloseAllCanvas()
    {
        mMyFriendCanvas.gameObject.SetActive(false);
        mRecommendCanvas.gameObject.SetActive(false);
        mReceiveCanvas.gameObject.SetActive(false);
    }

    private void OnMyFriend()
    {
        // onChange fires when a toggle turns off as well as on, so the value test lets only the
        // newly selected tab act.
        if (mTabMyFriend.value)
        {
            CloseAllCanvas();
            mMyFriendCanvas.gameObject.SetActive(true);

            mListContent.ItemRenderer = AssetManager.LoadAtModule("MyFriendItemRenderer", "Friend");
            // Clearing DataProvider drops the previous tab's rows so they are not drawn with this
            // tab's renderer while the new request is pending.
            mListContent.DataProvider = null;
            Vector4 newBaseClipRegion = new Vector4();
            Vector4 oldBaseClipRegion = mListPanel.baseClipRegion;
            newBaseClipRegion.x = oldBaseClipRegion.x;
            newBaseClipRegion.z = oldBaseClipRegion.z;
            // The clip region's top edge sits at the panel origin: w is the usable height and y =
            // -w/2. For RealHeight 1136, w = 786, y = -393 and the background is 796 tall.
            newBaseClipRegion.w = Config.RealHeight - 320 - 30;
            newBaseClipRegion.y = -newBaseClipRegion.w / 2;
            mListPanel.baseClipRegion = newBaseClipRegion;
            mListPanel.transform.localPosition = new Vector3(mListPanel.transform.localPosition.x, -160, 0);
            mCanvasBg.width = 600;
            mCanvasBg.height = (int)(newBaseClipRegion.w) + 10;
            mCanvasBg.transform.localPosition = new Vector3(mCanvasBg.transform.localPosition.x, -154, 0);
            ASObject obj = new ASObject();
            // Requests the model's current page, which the "More_friend" case advances.
            obj["page_id"] = mModel.page;
            mModel.DoGetFriend(obj);
        }
    }

    private void OnRecommend()
    {
        if (mTabRecommend.value)
        {
            CloseAllCanvas();
            mRecommendCanvas.gameObject.SetActive(true);

            mListContent.ItemRenderer = AssetManager.LoadAtModule("FriendsItemRenderer", "Friend");
            mListContent.DataProvider = null;
            Vector4 newBaseClipRegion = new Vector4();
            Vector4 oldBaseClipRegion = mListPanel.baseClipRegion;
            newBaseClipRegion.x = oldBaseClipRegion.x;
            newBaseClipRegion.z = oldBaseClipRegion.z;
            // A shorter list placed lower down; the background is narrower and 140 taller than the
            // clip region instead of 10. For RealHeight 1136, w = 646 and the background is 786.
            newBaseClipRegion.w = Config.RealHeight - 490;
            newBaseClipRegion.y = -newBaseClipRegion.w / 2;
            mListPanel.baseClipRegion = newBaseClipRegion;
            mListPanel.transform.localPosition = new Vector3(mListPanel.transform.localPosition.x, -232, 0);
            mCanvasBg.width = 530;
            mCanvasBg.height = (int)(newBaseClipRegion.w) + 140;
            mCanvasBg.transform.localPosition = new Vector3(mCanvasBg.transform.localPosition.x, -228, 0);
            mModel.DoCheckOnlineUser();
        }
    }

    private void OnReceive()
    {
        if (mTabReceive.value)
        {
            CloseAllCanvas();
            mReceiveCanvas.gameObject.SetActive(true);

            mListContent.ItemRenderer = AssetManager.LoadAtModule("ReceiveEndeItemRenderer", "Friend");
            mListContent.DataProvider = null;
            Vector4 newBaseClipRegion = new Vector4();
            Vector4 oldBaseClipRegion = mListPanel.baseClipRegion;
            newBaseClipRegion.x = oldBaseClipRegion.x;
            newBaseClipRegion.z = oldBaseClipRegion.z;
            // For RealHeight 1136 this gives w = 736, y = -368 and a background of 746.
            newBaseClipRegion.w = Config.RealHeight - 400;
            newBaseClipRegion.y = -newBaseClipRegion.w / 2;
            mListPanel.baseClipRegion = newBaseClipRegion;
            mListPanel.transform.localPosition = new Vector3(mListPanel.transform.localPosition.x, -158, 0);
            mCanvasBg.width = 600;
            mCanvasBg.height = (int)(newBaseClipRegion.w) + 10;
            mCanvasBg.transform.localPosition = new Vector3(mCanvasBg.transform.localPosition.x, -154, 0);
            mModel.DoOpenFriendEndu();
        }
    }

    private void OnReturn()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Show("Main");
    }

    private void OnSetList(object data)
    {
        // The payload shape depends on the active canvas. On the receive tab it is an ASObject
        // whose "list" fills the rows and whose "proc" is shown as today's remaining claims.
        // Otherwise the payload itself is the ListCollection.
        if (mReceiveCanvas.gameObject.activeSelf)
        {
            mListContent.DataProvider = (data as ASObject)["list"] as ListCollection;
            mLaveLabel.text = "[00ff00]今日剩餘領取次數:[-][ffff00]"
                    + (data as ASObject)["proc"] + "[-]";
        }
        else
        {
            this.mListContent.DataProvider = data as ListCollection;
        }

        if (mMyFriendCanvas.gameObject.activeSelf)
        {
            // Above 10 rows, one row is left out of the friend count: 10 and 11 rows both read
            // 10/100, and 12 rows read 11/100.
            if (mListContent.DataProvider.Count > 10)
            {
                mHasFriendLabel.text = "[FFFF00]當前好友:[-]\n[00FF00]" + (mListContent.DataProvider.Count - 1) + "/100[-]";
            }
            else
            {
                mHasFriendLabel.text = "[FFFF00]當前好友:[-]\n[00FF00]" + mListContent.DataProvider.Count + "/100[-]";
            }
            // The scroll is deferred by 0.1 s so OnMoveList measures the list after it has taken
            // the new rows.
            UIDelayCall.Begin(gameObject, 0.1f, new EventDelegate.Callback(OnMoveList));
        }
    }

    private void OnMoveList()
    {
        // pageCount is non-zero only after a "More_friend" request, so ordinary refreshes do not
        // scroll.
        if (pageCount == 0)
        {
            return;
        }
        // The list scrolls by index rows unless that would leave less than a panel's height of
        // content below; then it scrolls to the bottom. With itemSize 100, pageCount 11 (index 9)
        // and panel height 786: 21 rows give p = 2100, 1200 below, so delta = 900. 12 rows give p
        // = 1200, only 300 below, so delta = 1200 - 786 = 414.
        int index = pageCount - 2;
        int p = mListContent.itemSize * mListContent.DataProvider.Count;
        int delta = (p - mListContent.itemSize * index) > mListPanel.height ?
            mListContent.itemSize * index : (p - (int)mListPanel.height);
        SpringPanel.Begin(mListPanel.gameObject, new Vector3(0, mListPanel.transform.localPosition.y + delta), 8f);
        // Clearing pageCount limits the scroll to once per loaded page.
        pageCount = 0;
    }

    private void OnSendEndSucc(object data)
    {
        // data is the boxed user id of the friend who was sent stamina. The first row with that id
        // gets status 0 and is redrawn through UpdateItem.
        for (int i = 0; i < mListContent.DataProvider.Count; i++)
        {
            MyFriendValue value = mListContent.DataProvider[i] as MyFriendValue;
            if ((int)data == value.user_id)
            {
                value.status = 0;
                mListContent.DataProvider.UpdateItem(value);
                break;
            }
        }
    }

    private void OnRemoveFriendSucc(object data)
    {
        // Removes the friend selected through "Interflow", so mMyFriendData must not change
        // between the delete request and its success notice.
        mListContent.DataProvider.Remove(mMyFriendData);
    }

    private void ListEventHandler(string type, object data)
    {
        switch (type)
        {
            case "Friends":
                // Here data is a boxed user id. A user already in the friend list gets a notice
                // instead of the add dialog.
                if (mModel.GetMyFriends((int)data) != null)
                {
                    LabelAlert.Show("已經是你的好友了");
                }
                else
                {
                    mFriendsCanvas.gameObject.SetActive(true);
                    mFriendsCanvas.Type = "Show_friends";
                    mFriendsCanvas.Data = data;
                }
                break;
            case "Friends_send":
                mModel.DoSendFriendMail(data as ASObject);
                break;
            case "Send_endurace":
                mModel.DoSendEndurace(data as ASObject);
                break;
            case "Interflow":
                // The follow-up actions below all read mMyFriendData, so each needs an "Interflow"
                // event first.
                mMyFriendData = data as MyFriendValue;
                mInterfloCanvas.gameObject.SetActive(true);
                mInterfloCanvas.Name = mMyFriendData.nickname;
                break;

            case "Leave_a_message":
                mFriendsCanvas.gameObject.SetActive(true);
                mFriendsCanvas.Type = "Show_friends_reply";
                mFriendsCanvas.Data = mMyFriendData;
                break;
            case "Learn":
                BattleModel m = ModelManager.GetModel<BattleModel>();
                m.StartFriendBattle(mMyFriendData.user_id.ToString());
                break;
            case "View_information":
                CheckFormationPopup.Show(mMyFriendData.user_id);
                break;
            case "Remove_friend":
                Alert.Show("是否確定將" + mMyFriendData.nickname + "從你的好友列表中刪除", string.Empty, 3u, null, OnRemoveFriend);
                break;
            case "Send_new_mail":
                ModelManager.GetModel<MailModel>().DoSendNewMail(data as ASObject);
                break;
            case "Receive_endurance":
                mModel.DoGetFriendEndu((int)data);
                break;
            case "More_friend":
                ASObject oBject = new ASObject();
                // The page is advanced before the request and kept in the model, so a later switch
                // to the my friends tab asks for this page too.
                oBject["page_id"] = ++mModel.page;
                mModel.invalidate = true;
                mModel.DoGetFriend(oBject);
                // Records the row count before the new page is shown; OnSetList then schedules
                // OnMoveList, which scrolls from this count.
                pageCount = mListContent.DataProvider.Count;
                break;
        }
    }

    private void OnRemoveFriend(uint flags)
    {
        // Only a flags value of 1 from the alert sends the delete request; any other value does
        // nothing.
        if (flags == 1u)
        {
            mModel.DoDelFriend(mMyFriendData.user_id);
        }
    }

    private void OnMoreFriends()
    {
        AudioManager.PlayButtonSound();
        // Repeats the request the recommend tab makes when it opens.
        mModel.DoCheckOnlineUser();
    }

    private void OnSearch()
    {
        AudioManager.PlayButtonSound();
        // A null or empty name stops here with a prompt; whitespace-only text is still sent.
        if (mInput.value == null || mInput.value == string.Empty)
        {
            LabelAlert.Show("請輸入搜尋的名字");
            return;
        }
        ASObject oBject = new ASObject();
        oBject["user_name"] = mInput.value;
        mModel.DoSearchUser(oBject);
    }

    private void OnAllReceive()
    {
        AudioManager.PlayButtonSound();
        mModel.DoGetReturnFriend();
    }

    private void OnClickOneKeyGive()
    {
        AudioManager.PlayButtonSound();
        mModel.DoGetOneKeyGive();
    }
}
