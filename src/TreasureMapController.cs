/*
 * Drives the two-player team screen for a treasure map run. Start finds child widgets by path,
 * wires the click handlers, shows the newest chat message, scales the layout and then calls
 * Initialize. Initialize subscribes to four TreasureMapModel notifications and fills the stars and
 * reward slots from XML config keyed by the model's FubenID. It then runs OnUpdateSucceed once, so
 * the screen matches the current team before any server reply arrives. Button clicks forward to
 * the model's Do* requests, and the replies come back as notifications that refresh the slots,
 * hide the screen or destroy it, while OnDestroy unsubscribes and clears the model.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TreasureMapController : Controller
{
    private TreasureMapUser    mLeftUser;
    private TreasureMapUser    mRightUser;
    private UIGoodsItemRenderer[]    mRewards;
    private UISprite[]        mStars;
    private UIButton        mDesc;
    private UIButton        mStart;
    private UIButton        mBack;
    private UIButton        mQuit;
    private UIButton        mKick;
    private UIButton        mChat;
    /// <summary>
    /// A plain GameObject rather than a UIButton, so its click is hooked through UIEventListener
    /// instead of an onClick list.
    /// </summary>
    private GameObject        mInvite;

    private TreasureMapModel    mModel;
    private TreasureMapInviteController mTreasureMapInviteController;

    // Use this for initialization
    protected override void Start()    
    {
        GameObject top            = UnityHelper.GetObject (transform, "Top");
        GameObject center        = UnityHelper.GetObject (transform, "Center");
        GameObject bottom        = UnityHelper.GetObject (transform, "Bottom");
        GameObject stars        = UnityHelper.GetObject (top, "Stars");
        GameObject mRewardGrid            = UnityHelper.GetObject (top, "Reward/Grid");
        mLeftUser                = UnityHelper.Get<TreasureMapUser>        (center, "LeftUser/User");
        mRightUser                = UnityHelper.Get<TreasureMapUser>        (center, "RightUser/User");
        // Passing true includes inactive children, so slots that start hidden in the prefab are
        // still found; Initialize later switches each one on or off.
        mRewards                = mRewardGrid.GetComponentsInChildren<UIGoodsItemRenderer>    (true);
        mStars                    = stars.GetComponentsInChildren<UISprite>        (true);
        mDesc                    = UnityHelper.GetButton                    (top, "Desc");
        mStart                    = UnityHelper.GetButton                    (center, "Start");
        mBack                    = UnityHelper.GetButton                    (center, "Back");
        mQuit                    = UnityHelper.GetButton                    (center, "Quit");
        mKick                    = UnityHelper.GetButton                    (center, "RightUser/Kick");
        mInvite                        = UnityHelper.GetObject                (center, "RightUser/Invite");
        mChat                    = UnityHelper.GetButton                    (bottom, "Chat");
        
        EventDelegate.Add (mDesc.onClick, new EventDelegate.Callback(this.OnClickDesc));
        EventDelegate.Add (mStart.onClick, new EventDelegate.Callback(this.OnClickStart));
        EventDelegate.Add (mBack.onClick, new EventDelegate.Callback(this.OnClickBack));
        EventDelegate.Add (mQuit.onClick, new EventDelegate.Callback(this.OnClickQuit));
        EventDelegate.Add (mKick.onClick, new EventDelegate.Callback(this.OnClickKick));
        EventDelegate.Add (mChat.onClick, new EventDelegate.Callback(this.OnClickChat));
        UIEventListener.Get(mInvite).onClick = new UIEventListener.VoidDelegate(this.OnClickInvite);
        
        for(int i=0; i<mRewards.Length; ++i)
        {
            // Each reward slot reports clicks to OnClickReward, which opens item details only for
            // ITEM_CLICK events.
            mRewards[i].eventHandler = OnClickReward;
        }
        
        // chat
        ChatModel chatModel = ModelManager.GetModel<ChatModel>();
        // Only the last entry in the list is rendered; when the list is empty the message render
        // keeps whatever the prefab shows.
        List<ChatMessageValue> messages = chatModel.GetMessages (0);
        if (messages.Count > 0) {
            UICityMessageRender render = UnityHelper.Get<UICityMessageRender> (bottom, "Chat/MessageRender");
            render.Data = messages [messages.Count - 1];
            render.InvalidNow ();
        }
        
        Layout ();
        
        // Initialize has to follow the lookups above, because its closing OnUpdateSucceed call
        // writes to mLeftUser, mRightUser, mKick, mInvite and the Start, Back and Quit buttons,
        // which are still null before them.
        Initialize ();
        
        base.Start ();
    }

    /// <summary>
    /// The null check covers a destroy that happens before Initialize has run. Removing the
    /// observers keeps the model from calling back into a destroyed screen.
    /// </summary>
    protected override void OnDestroy()
    {
        if(mModel != null)
        {
            // Clear runs before the observers are removed and resets the team slots, team and
            // fuben ids, captain and join flags, and the invited-user list.
            mModel.Clear();
            mModel.RemoveObserver ("DeleteSucceed", OnDeleteSucceed);
            mModel.RemoveObserver ("UpdateSucceed", OnUpdateSucceed);
            mModel.RemoveObserver ("QuitSucceed", OnQuitSucceed);
            mModel.RemoveObserver ("StartSucceed", OnStartSucceed);
            mModel = null;
        }
    }
    
    private void Initialize()
    {
        mModel = ModelManager.GetModel<TreasureMapModel>();
        mModel.AddObserver("DeleteSucceed", OnDeleteSucceed);
        mModel.AddObserver("UpdateSucceed", OnUpdateSucceed);
        mModel.AddObserver("QuitSucceed", OnQuitSucceed);
        mModel.AddObserver("StartSucceed", OnStartSucceed);
        
        // The fuben id keys an XmlWealth entry, whose map field keys an XmlItemDirect entry; that
        // entry's quality sets how many stars are lit, e.g. quality 3 with five star sprites shows
        // the first three and hides the last two.
        XmlWealth xmlWealth = XmlModel.Get<XmlWealth>(mModel.FubenID);
        XmlItemDirect xmlItemDirect = XmlModel.Get<XmlItemDirect> (xmlWealth.map);
        
        for(int i=0; i<mStars.Length; ++i)
        {
            mStars[i].gameObject.SetActive(i < xmlItemDirect.quality);
        }

        // mission_rewards holds entries separated by '|', each entry being "bid,id,num". For
        // example, "1,2001,5|2,0,100" fills two slots and hides the rest. Entries beyond the
        // number of slots are ignored, and a non-numeric field makes int.Parse throw.
        string[] rewards = xmlWealth.mission_rewards.Split('|');
        for(int i=0; i<mRewards.Length; ++i)
        {
            mRewards[i].gameObject.SetActive(i < rewards.Length);
            if(i < rewards.Length)
            {
                string[] strs = rewards[i].Split(',');
                ResourceValue value = new ResourceValue();
                value.bid = int.Parse(strs[0]);
                value.id  = int.Parse(strs[1]);
                value.num = int.Parse(strs[2]);
                mRewards[i].Data = value.ToValueByBID();
            }
        }
        
        // The handler ignores its argument, so null is passed just to draw the initial state.
        OnUpdateSucceed (null);
    }
    
    private void Layout()
    {
        // When Config.Aspect is above 0.73, the Top and Center groups are scaled to 90%; Bottom is
        // left at full size.
        if (Config.Aspect > 0.73f) {
            GameObject top = UnityHelper.GetObject (transform, "Top");
            GameObject center = UnityHelper.GetObject (transform, "Center");
            
            top.transform.localScale = new Vector3 (0.9f, 0.9f, 1f);
            center.transform.localScale = new Vector3 (0.9f, 0.9f, 1f);
        }
    }
    
    private void OnDeleteSucceed(object data)
    {
        Destroy(gameObject);
    }
    
    /// <summary>
    /// With a partner in the right slot, that slot is shown, Kick is shown only to the captain and
    /// the invite area is hidden. Without a partner, the slot and Kick are hidden and Invite is
    /// shown. The captain sees Start and Back, the other member sees Quit.
    /// </summary>
    private void OnUpdateSucceed(object data)
    {
        mLeftUser.Data    = mModel.LeftUserValue;
        if(mModel.RightUserValue != null)
        {
            mRightUser.Data = mModel.RightUserValue;
            mRightUser.gameObject.SetActive(true);
            mKick.gameObject.SetActive(mModel.IsCaptain);
            mInvite.SetActive(false);
        }
        else
        {
            mRightUser.gameObject.SetActive(false);
            mKick.gameObject.SetActive(false);
            mInvite.SetActive(true);
        }
        mStart.gameObject.SetActive(mModel.IsCaptain);
        mBack.gameObject.SetActive(mModel.IsCaptain);
        mQuit.gameObject.SetActive(!mModel.IsCaptain);

        // Start stays clickable only while a partner is present; DoStart checks both slots again
        // on its own.
        mStart.isEnabled = !(mModel.RightUserValue == null);

        // The invite popup is only hidden here, not destroyed, so the reference stays set; a later
        // invite click adds a new popup and overwrites it.
        if (mTreasureMapInviteController != null && mTreasureMapInviteController.gameObject.activeSelf) {
            mTreasureMapInviteController.gameObject.SetActive(false);
        }
    }
    
    private void OnQuitSucceed(object data)
    {
        ModuleManager.Hide(gameObject, true);
    }
    
    private void OnStartSucceed(object data)
    {
        ModuleManager.Hide(gameObject, true);
    }
    
    /// <summary>
    /// Opens the description popup as a child of this screen and passes it the same XmlWealth
    /// entry; its CommitData reads the hero list from army_show.
    /// </summary>
    private void OnClickDesc()
    {
        XmlWealth xmlWealth = XmlModel.Get<XmlWealth>(mModel.FubenID);
        
        GameObject obj = AssetManager.LoadAtModule ("TreasureMapDescription", "TreasureMap");
        GameObject go = NGUITools.AddChild (gameObject, obj);
            
        TreasureMapDescription popup = go.GetComponent<TreasureMapDescription>();
        popup.Data = xmlWealth;
    }
    
    private void OnClickStart()
    {
        mModel.DoStart(mModel.FubenID);
    }
    
    private void OnClickBack()
    {
        mModel.DoDelete();
    }
    
    private void OnClickQuit()
    {
        mModel.DoQuit ();
    }
    
    private void OnClickKick()
    {
        // Kick needs a partner to target; the request carries that partner's userid.
        if(mModel.RightUserValue != null)
        {
            mModel.DoKick(mModel.RightUserValue.userid);
        }
    }
    
    private void OnClickInvite(GameObject go)
    {
        GameObject obj = Load("TreasureMapInvite");
        GameObject popup = NGUITools.AddChild(gameObject, obj);
        mTreasureMapInviteController = popup.GetComponent<TreasureMapInviteController>();
    }
    
    private void OnClickChat()
    {
        ChatModel chatModel = ModelManager.GetModel<ChatModel>();
        // Copies the captain flag into ChatModel before the chat window is opened.
        chatModel.IsTreasureMap = mModel.IsCaptain;

        GameObject window = AssetManager.LoadModule("Chat", null);
        PopupManager.AddPopup(window, true, false, ModuleManager.Parent);
    }
    
    private void OnClickReward(string type, object data)
    {
        if(type == UIGoodsItemRenderer.ITEM_CLICK)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
}
