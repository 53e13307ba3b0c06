/*
 * Runs a group war preliminary screen and the popups it opens. GroupWarPreliminary asks the shared
 * GroupWarModel for preliminary data and handles each "GetPreliminaryThreeSucceed" reply.
 * Depending on the reply, it marks the arena renders finished, runs a countdown that asks again
 * when it reaches zero, polls again after a delay, or binds reports to the renders. The popups are
 * added as children of the screen and call OnClose when they shut, which clears the flag that
 * blocks screen shake. GroupWarRecord picks its request from mModel.Day and the selected tab. Each
 * class that adds model observers in Start removes them in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main preliminary screen. It owns the countdown timer and the mShowPopup flag, and it leaves the
/// model's Day set for GroupWarRecord to read later.
/// </summary>
public class GroupWarPreliminary : UIScriptBehaviour
{
    /// <summary>
    /// Read in Start for the first request and copied into mModel.Day there, so it must be set
    /// before Start runs. Every later refresh in this class reuses it.
    /// </summary>
    public int day = 1;

    private UILabel mTips;
    private GroupWarMessager mMessager;
    private BattleSceneShaker mShaker;
    /// <summary>
    /// Filled from every UIGroupWarPreliminaryArenaRender under "Bottom". Replies are matched to
    /// these renders by index.
    /// </summary>
    private UIGroupWarPreliminaryArenaRender[] mRenders;
    private GameObject mOtherNavigations;
    private GameObject mOtherButtons;

    private GroupWarModel mModel;

    /// <summary>
    /// Set when a popup opens or the messager reports "Show". Cleared by OnClosePopup or any other
    /// messager event. Its only effect here is to block the shake in OnFightTrigger.
    /// </summary>
    private bool mShowPopup = false;

    protected override void Start()
    {
        mTips = UnityHelper.GetLabel(transform, "Top/Label");
        mOtherNavigations = UnityHelper.GetObject(transform, "Top/More/OtherNavigations");
        mOtherButtons = UnityHelper.GetObject(mOtherNavigations, "Buttons");
        mShaker = GetComponent<BattleSceneShaker>();

        GameObject overlay = UnityHelper.GetObject(mOtherNavigations, "Overlay");
        UIButton rank = UnityHelper.GetButton(mOtherButtons, "Rank");
        UIButton competition = UnityHelper.GetButton(mOtherButtons, "Competition");
        UIButton participation = UnityHelper.GetButton(mOtherButtons, "Participation");

        UIEventListener.Get(overlay).onClick = OnClickOverlay;
        EventDelegate.Add(rank.onClick, OnClickRankReview);
        EventDelegate.Add(competition.onClick, OnClickCompetiontionReview);
        EventDelegate.Add(participation.onClick, OnClickParticipationReview);

        UIButton buttonRank = UnityHelper.GetButton(transform, "Top/Rank");
        UIButton buttonRecord = UnityHelper.GetButton(transform, "Top/Record");
        UIButton buttonChat = UnityHelper.GetButton(transform, "Top/Chat");
        UIButton buttonReview = UnityHelper.GetButton(transform, "Top/More/Review");
        UIButton buttonBack = UnityHelper.GetButton(transform, "Top/Back");

        EventDelegate.Add(buttonRank.onClick, OnClickRank);
        EventDelegate.Add(buttonRecord.onClick, OnClickRecord);
        EventDelegate.Add(buttonChat.onClick, OnClickChat);
        EventDelegate.Add(buttonReview.onClick, OnClickReview);
        EventDelegate.Add(buttonBack.onClick, OnClickBack);

        GameObject content = UnityHelper.GetObject(transform, "Bottom");
        mRenders = content.GetComponentsInChildren<UIGroupWarPreliminaryArenaRender>();

        GameObject center = UnityHelper.GetObject(transform, "Center");
        // The messager prefab is loaded and added under "Center". Its onTrigger is wired to
        // OnMessagerTrigger so that messages it shows count as popups.
        GameObject prefab = AssetManager.LoadAtModule("GroupWarMessager", "GroupWar");
        GameObject go = NGUITools.AddChild(center, prefab);
        mMessager = go.GetComponent<GroupWarMessager>();
        mMessager.onTrigger = OnMessagerTrigger;

        mModel = ModelManager.GetModel<GroupWarModel>();
        // The observer is added before the request is sent, so the reply is not missed. Every
        // refresh in this class sends the same arguments (day, 1, 1, empty string).
        mModel.AddObserver("GetPreliminaryThreeSucceed", OnGetThreeSucceed);
        mModel.Day = day;
        mModel.DoGetPreliminary(day, 1, 1, string.Empty);

        // On short screens the arena area is scaled down. For example, RealHeight 900 is below
        // 950, so the content becomes 0.8 × 0.8.
        if (Config.RealHeight < 950)
        {
            content.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        }

        AudioManager.GetInstance().PlayMusic("fight_bg1", true);

        // base.Start runs last, after all references and handlers are in place.
        base.Start();
    }

    void OnDestroy()
    {
        // mModel is only set in Start, so this check skips cleanup if Start never ran. It also
        // guards against cleaning up twice.
        if (mModel != null)
        {
            AudioManager.GetInstance().PlayMusic("dungeon_bg3", true);

            UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);

            // CountTime lives in the shared model, so it is reset here. Otherwise a later screen
            // would find a leftover countdown and start its timer from it.
            mModel.CountTime = 0;
            mModel.RemoveObserver("GetPreliminaryThreeSucceed", OnGetThreeSucceed);

            mModel = null;
        }
    }

    /// <summary>
    /// Picks one of four outcomes, in order: preliminary finished, countdown still running, no
    /// battles yet, or battles to show. The values list is only read in the last two cases.
    /// </summary>
    void OnGetThreeSucceed(object data)
    {
        List<GroupWarReportValue> values = data as List<GroupWarReportValue>;

        if (mModel.PreliminaryFinish)
        {
            // Set to -1 here, where day's own value is set when battles are bound below.
            mMessager.day = -1;

            for (int i = 0; i < mRenders.Length; i++)
            {
                mRenders[i].Finish();
            }

            // Uses the device's local clock. The tip shows only if the day status is 1 and the
            // hour is before 22. For example, 21:59 shows it and 22:00 hides it.
            System.DateTime time = System.DateTime.Now;
            int status = mModel.GetDayStatus(day);
            mTips.gameObject.SetActive(status == 1 && time.Hour < 22);
        }
        else
        {
            if (mModel.CountTime > 0)
            {
                // Removing the handler before adding it stops repeated replies from stacking
                // several timers, each of which would decrement CountTime.
                UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
                UpdateManager.GetInstance().AddTimerHandler(OnTimer, 1.0f, -1);

                for (int i = 0; i < mRenders.Length; i++)
                {
                    // Gives every render the starting value right away, so none waits for the
                    // first tick.
                    mRenders[i].SetCountTime(mModel.CountTime);
                }
            }
            else
            {
                // No battles and no countdown. The request is sent again after
                // Config.GroupWarRequestTime, which keeps polling until a reply carries data.
                if (values.Count == 0)
                {
                    UIDelayCall.Begin(
                        gameObject,
                        Config.GroupWarRequestTime,
                        delegate()
                        {
                            mModel.DoGetPreliminary(day, 1, 1, string.Empty);
                        }
                    );
                }
                else
                {
                    mMessager.day = day;

                    bool bind = false;

                    for (int i = 0; i < mRenders.Length; i++)
                    {
                        // Clears any trigger bound by an earlier reply, so only the one chosen
                        // below stays active.
                        mRenders[i].onTrigger = null;

                        if (i < values.Count)
                        {
                            mRenders[i].Data = values[i];
                            mRenders[i].eventHandler = OnCheckReport;

                            // Only the first render that gets data receives OnFightTrigger, so a
                            // finished match causes one refresh rather than one per arena. For
                            // example, with 5 renders and 3 values: renders 0–2 get data, render 0
                            // gets the trigger, and renders 3–4 are finished.
                            if (!bind)
                            {
                                bind = true;
                                mRenders[i].onTrigger = OnFightTrigger;
                            }
                        }
                        else
                        {
                            mRenders[i].Finish();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each tick decrements the shared CountTime. At zero the timer is removed and fresh data is
    /// requested. The renders are updated after that check, so they still show the final 0.
    /// </summary>
    void OnTimer()
    {
        mModel.CountTime--;

        if (mModel.CountTime == 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
            mModel.DoGetPreliminary(day, 1, 1, string.Empty);
        }

        for (int i = 0; i < mRenders.Length; i++)
        {
            mRenders[i].SetCountTime(mModel.CountTime);
        }
    }

    /// <summary>
    /// "MatchFinish" asks for fresh data. "ShakeScene" shakes the screen horizontally for 0.5
    /// unless a popup is showing. Any other type is ignored.
    /// </summary>
    void OnFightTrigger(string type, object data)
    {
        if (type == "MatchFinish")
        {
            mModel.DoGetPreliminary(day, 1, 1, string.Empty);
        }
        else if (type == "ShakeScene")
        {
            if (!mShowPopup)
            {
                mShaker.Shake(0.5f, BattleSceneShaker.Type.Horizontal);
            }
        }
    }

    /// <summary>
    /// Expects data to be a GroupWarReportValue. Its bkey starts the replay through BattleModel.
    /// </summary>
    void OnCheckReport(string type, object data)
    {
        BattleModel bm = ModelManager.GetModel<BattleModel>();
        GroupWarReportValue value = data as GroupWarReportValue;
        bm.StartGroupWarReportBattle(value.bkey);
    }

    /// <summary>
    /// The overlay is a child of mOtherNavigations, so it can only be clicked while the menu is
    /// open. Clicking it collapses the menu.
    /// </summary>
    void OnClickOverlay(GameObject go)
    {
        OnClickReview();
    }

    /// <summary>
    /// These buttons sit inside the open menu, so calling OnClickReview first closes the menu
    /// before the popup is added.
    /// </summary>
    void OnClickRankReview()
    {
        OnClickReview();

        GameObject prefab = AssetManager.LoadAtModule("GroupWarRankRewardReview", "GroupWar");
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        GroupWarRankRewardReview comp = go.GetComponent<GroupWarRankRewardReview>();
        comp.OnClose = OnClosePopup;
        mShowPopup = true;
    }

    void OnClickCompetiontionReview()
    {
        OnClickReview();

        GameObject prefab = AssetManager.LoadAtModule("GroupWarRewardReview", "GroupWar");
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        GroupWarRewardReview comp = go.GetComponent<GroupWarRewardReview>();
        // Set right after AddChild. Unity runs Start later, so GroupWarRewardReview reads this
        // value when it builds its list. Here 2 is used for competition rewards and 1 for
        // participation.
        comp.type = 2;
        comp.OnClose = OnClosePopup;
        mShowPopup = true;
    }

    void OnClickParticipationReview()
    {
        OnClickReview();

        GameObject prefab = AssetManager.LoadAtModule("GroupWarRewardReview", "GroupWar");
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        GroupWarRewardReview comp = go.GetComponent<GroupWarRewardReview>();
        comp.type = 1;
        comp.OnClose = OnClosePopup;
        mShowPopup = true;
    }

    void OnClickRank()
    {
        GameObject prefab = AssetManager.LoadAtModule("GroupWarRank", "GroupWar");
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        GroupWarRank comp = go.GetComponent<GroupWarRank>();
        comp.OnClose = OnClosePopup;
        mShowPopup = true;
    }

    void OnClickRecord()
    {
        GameObject prefab = AssetManager.LoadAtModule("GroupWarRecord", "GroupWar");
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        GroupWarRecord comp = go.GetComponent<GroupWarRecord>();
        comp.OnClose = OnClosePopup;
        mShowPopup = true;
    }

    void OnClickChat()
    {
        GameObject prefab = AssetManager.LoadAtModule("GroupWarChat", "GroupWar");
        GameObject go = NGUITools.AddChild(gameObject, prefab);
        GroupWarChat comp = go.GetComponent<GroupWarChat>();
        comp.OnClose = OnClosePopup;
        mShowPopup = true;
    }

    /// <summary>
    /// Toggles the menu. Closing shrinks the buttons to zero over 0.2 and only then deactivates the
    /// menu, using a one-shot onFinished delegate so the delegates do not pile up. Opening
    /// activates the menu and sets the scale to zero first, so the tween always grows from nothing.
    /// </summary>
    void OnClickReview()
    {
        if (mOtherNavigations.activeSelf)
        {
            TweenScale component = TweenScale.Begin(mOtherButtons, 0.2f, Vector3.zero);
            component.method = UITweener.Method.EaseOut;
            EventDelegate.Add(component.onFinished, delegate()
            {
                mOtherNavigations.SetActive(false);
            }, true);
        }
        else
        {
            mOtherNavigations.SetActive(true);
            mOtherButtons.transform.localScale = Vector3.zero;

            TweenScale component = TweenScale.Begin(mOtherButtons, 0.2f, Vector3.one);
            component.method = UITweener.Method.EaseOut;
        }
    }

    void OnClosePopup()
    {
        mShowPopup = false;
    }

    /// <summary>
    /// Any type other than "Show" counts as the messager hiding.
    /// </summary>
    void OnMessagerTrigger(string type, object data)
    {
        if (type == "Show")
        {
            mShowPopup = true;
        }
        else
        {
            mShowPopup = false;
        }
    }

    /// <summary>
    /// Destroying the screen triggers OnDestroy, which switches the music back, stops the timer and
    /// removes the observer.
    /// </summary>
    void OnClickBack()
    {
        GameObject.Destroy(gameObject);
    }
}

/// <summary>
/// Ranking popup. It loads player ranks on open, and its two buttons switch between player and
/// family ranks in the same list. Each reply sets the matching row prefab before the data, so rows
/// always fit the data type.
/// </summary>
public class GroupWarRank : UIScriptBehaviour
{
    public VoidEventHandler OnClose;

    private UIListContent mContent1;

    private GroupWarModel mModel;

    protected override void Start()
    {
        mContent1 = UnityHelper.Get<UIListContent>(transform, "Center/ScrollView/ListContent");
        UIButton player = UnityHelper.GetButton(transform, "Center/Player");
        UIButton family = UnityHelper.GetButton(transform, "Center/Family");
        UIButton close = UnityHelper.GetButton(transform, "Center/Close");

        EventDelegate.Add(player.onClick, OnClickPlayer);
        EventDelegate.Add(family.onClick, OnClickFamily);
        EventDelegate.Add(close.onClick, OnClickClose);

        mModel = ModelManager.GetModel<GroupWarModel>();
        mModel.AddObserver("GetPlayerRankSucceed", OnGetPlayerRankSucceed);
        mModel.AddObserver("GetFamilyRankSucceed", OnGetFamilyRankSucceed);

        mModel.DoGetPlayerRank();

        base.Start();
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetPlayerRankSucceed", OnGetPlayerRankSucceed);
            mModel.RemoveObserver("GetFamilyRankSucceed", OnGetFamilyRankSucceed);
            mModel = null;
        }
    }

    void OnGetPlayerRankSucceed(object data)
    {
        // Wraps the reply as an ICollection for the list content.
        ListCollection p = new ListCollection(data as ICollection);
        mContent1.ItemRenderer = AssetManager.LoadAtModule("GroupWarPlayerRankRender", "GroupWar");
        mContent1.DataProvider = p;
    }

    void OnGetFamilyRankSucceed(object data)
    {
        ListCollection p = new ListCollection(data as ICollection);
        mContent1.ItemRenderer = AssetManager.LoadAtModule("GroupWarFamilyRankRender", "GroupWar");
        mContent1.DataProvider = p;
    }

    void OnClickPlayer()
    {
        mModel.DoGetPlayerRank();
    }

    void OnClickFamily()
    {
        mModel.DoGetFamilyRank();
    }

    void OnClickClose()
    {
        // Destroys the popup immediately, then tells the opener so it can clear its popup flag.
        GameObject.DestroyImmediate(gameObject);
        if (OnClose != null)
        {
            OnClose();
        }
    }
}

/// <summary>
/// Reward preview popup with player and family tabs. type starts at 1 and the Family button starts
/// gray. The tip text is only replaced when the tab changes, so the first view shows the prefab's
/// own tip.
/// </summary>
public class GroupWarRankRewardReview : UIScriptBehaviour
{
    private UILabel mTips;
    private UIButton mPlayerRank;
    private UIButton mFamilyRank;
    private UIListLayout mLayout;
    private int type = 1;

    public VoidEventHandler OnClose;

    protected override void Start()
    {
        mTips = UnityHelper.GetLabel(transform, "Tips");
        mLayout = UnityHelper.Get<UIListLayout>(transform, "ScrollView/Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("GroupWarRankRewardRender", "GroupWar");
        mLayout.DataProvider = GetDataProvider(type);

        mPlayerRank = UnityHelper.GetButton(transform, "Player");
        mFamilyRank = UnityHelper.GetButton(transform, "Family");
        UIButton close = UnityHelper.GetButton(transform, "Close");

        EventDelegate.Add(mPlayerRank.onClick, OnClickPlayerRank);
        EventDelegate.Add(mFamilyRank.onClick, OnClickFamilyRank);
        EventDelegate.Add(close.onClick, OnClickClose);

        mFamilyRank.defaultColor = Color.gray;

        base.Start();
    }

    /// <summary>
    /// Keeps only the XmlGvGPerson rows whose reward_type matches type. For example, type 2 keeps
    /// only rows with reward_type 2, and the result is empty if no rows match.
    /// </summary>
    ListCollection GetDataProvider(int type)
    {
        List<XmlGvGPerson> all = XmlModel.GetAll<XmlGvGPerson>();
        ListCollection provider = new ListCollection();

        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].reward_type == type)
            {
                provider.Add(all[i]);
            }
        }

        return provider;
    }

    void OnClickPlayerRank()
    {
        // Clicking the tab that is already selected does nothing, so the list is not rebuilt.
        if (type != 1)
        {
            type = 1;

            mPlayerRank.defaultColor = Color.white;
            mFamilyRank.defaultColor = Color.gray;
            mLayout.DataProvider = GetDataProvider(type);
            // The tip describes the ranking reward for players, shown in green. The family tab
            // uses cyan.
            mTips.text = "本週六晚22點登天戰結束後，個人總積分排行前30名的玩家可獲得：";
            mTips.color = Color.green;
        }
    }

    void OnClickFamilyRank()
    {
        if (type != 2)
        {
            type = 2;

            mPlayerRank.defaultColor = Color.gray;
            mFamilyRank.defaultColor = Color.white;
            mLayout.DataProvider = GetDataProvider(type);
            mTips.text = "本週六晚22點登天戰結束後，幫派總積分排行前19名的幫派全成員可獲得：";
            mTips.color = Color.cyan;
        }
    }

    void OnClickClose()
    {
        GameObject.Destroy(gameObject);
        if (OnClose != null)
        {
            OnClose();
        }
    }
}

/// <summary>
/// Battle record popup. The selected tab and mModel.Day decide which model request is sent. Days 3
/// and below use DoGetPreliminary, and days 4, 5 and 6 use DoGetFinal1, DoGetFinal2 and
/// DoGetFinal3. For any other day nothing is sent. Tab changes and searches reset the paging and
/// ask for page 1. Centering on a cell asks for RecordPage + 1.
/// </summary>
public class GroupWarRecord : UIScriptBehaviour
{
    public VoidEventHandler OnClose;

    private UIToggle mTabAll;
    private UIToggle mTabFamily;
    private UIToggle mTabPlayer;
    private UIInput mSearchInput;
    private UICenterOnChild mCenterOnChild;
    private UIListLayoutVertical mLayout;

    private GroupWarModel mModel;

    protected override void Start()
    {
        mTabAll = UnityHelper.Get<UIToggle>(transform, "Top/Menu/TabAll");
        mTabFamily = UnityHelper.Get<UIToggle>(transform, "Top/Menu/TabFamily");
        mTabPlayer = UnityHelper.Get<UIToggle>(transform, "Top/Menu/TabPlayer");
        mSearchInput = UnityHelper.Get<UIInput>(transform, "Top/Search/Input");
        mLayout = UnityHelper.Get<UIListLayoutVertical>(transform, "Top/ScrollView/Layout");
        mCenterOnChild = mLayout.GetComponent<UICenterOnChild>();
        mLayout.ItemRenderer = AssetManager.LoadAtModule("GroupWarBattleRecordRender", "GroupWar");
        mLayout.EventHandler = OnCheckReport;

        mModel = ModelManager.GetModel<GroupWarModel>();
        mModel.AddObserver("GetRecordSucceed", OnGetRecordSucceed);

        mCenterOnChild.onCenter = OnCenter;

        EventDelegate.Add(mTabAll.onChange, OnChangeAll);
        EventDelegate.Add(mTabFamily.onChange, OnChangeFamily);
        EventDelegate.Add(mTabPlayer.onChange, OnChangePlayer);

        UIButton buttonSearch = UnityHelper.GetButton(transform, "Top/Search/Button");
        UIButton buttonBack = UnityHelper.GetButton(transform, "Top/Menu/Back");

        EventDelegate.Add(buttonSearch.onClick, OnClickSearch);
        EventDelegate.Add(buttonBack.onClick, OnClickBack);

        // The clip height is the screen height minus 320. For example, RealHeight 1280 gives w 960
        // and y -480, and the layout moves to (320, -480). The cell height matches, so each record
        // fills the visible area, and UICenterOnChild snapping to a cell fires OnCenter.
        UIPanel panel = UnityHelper.Get<UIPanel>(transform, "Top/ScrollView");
        Vector4 v4 = panel.baseClipRegion;
        v4.w = Config.RealHeight - 320;
        v4.y = -v4.w / 2;
        panel.baseClipRegion = v4;
        mLayout.transform.localPosition = new Vector3(320, v4.y, 0);
        mLayout.cellHeight = (int)v4.w;
        // The layout stays hidden until the first record reply turns it on in OnGetRecordSucceed.
        mLayout.gameObject.SetActive(false);

        UIWidget outline = UnityHelper.Get<UIWidget>(transform, "Top/Outline");
        outline.height = (int)v4.w;

        SubUserInfoController.Show(gameObject.transform, 70, -32, SubUserInfoType.Normal, 0, 0, 0);

        base.Start();
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetRecordSucceed", OnGetRecordSucceed);
            mModel = null;
        }
    }

    /// <summary>
    /// Asks for the next page for whichever tab is on. Each tab and day pair uses its own fixed
    /// code: for day 4, for example, 1 for all, 16 for family and 8 for player. If no tab is on,
    /// nothing is sent.
    /// </summary>
    void OnCenter(GameObject go)
    {
        if (mTabAll.value)
        {
            if (mModel.Day <= 3)
            {
                mModel.DoGetPreliminary(mModel.Day, 2, mModel.RecordPage + 1, string.Empty);
            }
            else if (mModel.Day == 4)
            {
                mModel.DoGetFinal1(0, 1, mModel.RecordPage + 1, string.Empty, string.Empty);
            }
            else if (mModel.Day == 5)
            {
                mModel.DoGetFinal2(0, 2, mModel.RecordPage + 1, string.Empty);
            }
            else if (mModel.Day == 6)
            {
                mModel.DoGetFinal3(1, mModel.RecordPage + 1, 0, string.Empty);
            }
        }
        else if (mTabFamily.value)
        {
            if (mModel.Day <= 3)
            {
                mModel.DoGetPreliminary(mModel.Day, 3, mModel.RecordPage + 1, string.Empty);
            }
            else if (mModel.Day == 4)
            {
                mModel.DoGetFinal1(0, 16, mModel.RecordPage + 1, string.Empty, string.Empty);
            }
            else if (mModel.Day == 5)
            {
                mModel.DoGetFinal2(0, 5, mModel.RecordPage + 1, string.Empty);
            }
            else if (mModel.Day == 6)
            {
                mModel.DoGetFinal3(16, mModel.RecordPage + 1, 0, string.Empty);
            }
        }
        else if (mTabPlayer.value)
        {
            if (mModel.Day <= 3)
            {
                mModel.DoGetPreliminary(mModel.Day, 4, mModel.RecordPage + 1, string.Empty);
            }
            else if (mModel.Day == 4)
            {
                mModel.DoGetFinal1(0, 8, mModel.RecordPage + 1, string.Empty, string.Empty);
            }
            else if (mModel.Day == 5)
            {
                mModel.DoGetFinal2(0, 4, mModel.RecordPage + 1, string.Empty);
            }
            else if (mModel.Day == 6)
            {
                mModel.DoGetFinal3(8, mModel.RecordPage + 1, 0, string.Empty);
            }
        }
    }

    /// <summary>
    /// onChange fires on both the tab turning on and the tab turning off. The value check means
    /// only the newly selected tab resets and requests data.
    /// </summary>
    void OnChangeAll()
    {
        if (mTabAll.value)
        {
            mModel.ResetRecord();

            if (mModel.Day <= 3)
            {
                mModel.DoGetPreliminary(mModel.Day, 2, 1, string.Empty);
            }
            else if (mModel.Day == 4)
            {
                mModel.DoGetFinal1(0, 1, 1, string.Empty, string.Empty);
            }
            else if (mModel.Day == 5)
            {
                mModel.DoGetFinal2(0, 2, 1, string.Empty);
            }
            else if (mModel.Day == 6)
            {
                mModel.DoGetFinal3(1, 1, 0, string.Empty);
            }
        }
    }

    void OnChangeFamily()
    {
        if (mTabFamily.value)
        {
            mModel.ResetRecord();

            if (mModel.Day <= 3)
            {
                mModel.DoGetPreliminary(mModel.Day, 3, 1, string.Empty);
            }
            else if (mModel.Day == 4)
            {
                mModel.DoGetFinal1(0, 16, 1, string.Empty, string.Empty);
            }
            else if (mModel.Day == 5)
            {
                mModel.DoGetFinal2(0, 5, 1, string.Empty);
            }
            else if (mModel.Day == 6)
            {
                mModel.DoGetFinal3(16, 1, 0, string.Empty);
            }
        }
    }

    void OnChangePlayer()
    {
        if (mTabPlayer.value)
        {
            mModel.ResetRecord();

            if (mModel.Day <= 3)
            {
                mModel.DoGetPreliminary(mModel.Day, 4, 1, string.Empty);
            }
            else if (mModel.Day == 4)
            {
                mModel.DoGetFinal1(0, 8, 1, string.Empty, string.Empty);
            }
            else if (mModel.Day == 5)
            {
                mModel.DoGetFinal2(0, 4, 1, string.Empty);
            }
            else if (mModel.Day == 6)
            {
                mModel.DoGetFinal3(8, 1, 0, string.Empty);
            }
        }
    }

    void OnCheckReport(string type, object data)
    {
        BattleModel bm = ModelManager.GetModel<BattleModel>();
        GroupWarReportValue value = data as GroupWarReportValue;
        bm.StartGroupWarReportBattle(value.bkey);
    }

    /// <summary>
    /// Replaces the whole list with the reply, which is expected to be a ListCollection.
    /// </summary>
    void OnGetRecordSucceed(object data)
    {
        mLayout.gameObject.SetActive(true);
        mLayout.DataProvider = data as ListCollection;
    }

    /// <summary>
    /// An empty nickname shows an alert and sends nothing. Otherwise the paging is reset and the
    /// search request is sent with the nickname, using the search code for the current day: 5, 32,
    /// 6 or 32.
    /// </summary>
    void OnClickSearch()
    {
        string nickName = mSearchInput.value;

        if (string.IsNullOrEmpty(nickName))
        {
            LabelAlert.Show("請輸入玩家暱稱!", null);
        }
        else
        {
            mModel.ResetRecord();

            if (mModel.Day <= 3)
            {
                mModel.DoGetPreliminary(mModel.Day, 5, 1, nickName);
            }
            else if (mModel.Day == 4)
            {
                mModel.DoGetFinal1(0, 32, 1, nickName, string.Empty);
            }
            else if (mModel.Day == 5)
            {
                mModel.DoGetFinal2(0, 6, 1, nickName);
            }
            else if (mModel.Day == 6)
            {
                mModel.DoGetFinal3(32, 1, 0, nickName);
            }
        }
    }

    void OnClickBack()
    {
        GameObject.Destroy(gameObject);
        if (OnClose != null)
        {
            OnClose();
        }
    }
}

/// <summary>
/// Reward preview popup. The opener sets type before Start runs. 1 gives the participation title,
/// tip and XmlGvGBattle ids 1, 3, 5 and 7. Any other value gives the competition version and ids 2,
/// 4, 6 and 8.
/// </summary>
public class GroupWarRewardReview : UIScriptBehaviour
{
    public VoidEventHandler OnClose;
    public int type = 1;

    private UILabel mTitle;
    private UILabel mTips;
    private UIListLayout mLayout;

    protected override void Start()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title/Label");
        mTips = UnityHelper.GetLabel(transform, "Tips");
        mLayout = UnityHelper.Get<UIListLayout>(transform, "ScrollView/Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("GroupWarRewardReviewRender", "GroupWar");
        mLayout.DataProvider = GetDataProvider(type);

        if (type == 1)
        {
            mTitle.text = "參與獎勵";
            mTips.text = "登天戰中,各賽事在22點結束時,將向參與的玩家傳送以下獎勵:";
        }
        else
        {
            mTitle.text = "賽事獎勵";
            mTips.text = "登天戰中,各賽事在22點結束時,將向獲勝的幫派成員傳送以下獎勵:";
        }
        
        UIButton close = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(close.onClick, OnClickClose);

        base.Start();
    }

    /// <summary>
    /// Looks up each id directly and adds it in the order given, so the list always has exactly
    /// four entries.
    /// </summary>
    ListCollection GetDataProvider(int type)
    {
        ListCollection provider = new ListCollection();

        if (type == 1)
        {
            provider.Add(XmlModel.Get<XmlGvGBattle>(1));
            provider.Add(XmlModel.Get<XmlGvGBattle>(3));
            provider.Add(XmlModel.Get<XmlGvGBattle>(5));
            provider.Add(XmlModel.Get<XmlGvGBattle>(7));
        }
        else
        {
            provider.Add(XmlModel.Get<XmlGvGBattle>(2));
            provider.Add(XmlModel.Get<XmlGvGBattle>(4));
            provider.Add(XmlModel.Get<XmlGvGBattle>(6));
            provider.Add(XmlModel.Get<XmlGvGBattle>(8));
        }
        
        return provider;
    }

    void OnClickClose()
    {
        GameObject.Destroy(gameObject);
        if (OnClose != null)
        {
            OnClose();
        }
    }
}

/// <summary>
/// Sign list panel. It shows whatever the base class puts in mData, through CommitData.
/// </summary>
public class GroupWarSignList : UIScriptBehaviour
{
    private UIListLayout mLayout;

    protected override void Start()
    {
        mLayout = UnityHelper.Get<UIListLayout>(transform, "ScrollView/Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("GroupWarSignRender", "GroupWar");
        UIButton close = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(close.onClick, OnClickClose);
        base.Start();
    }

    /// <summary>
    /// Casts mData to a ListCollection and hands it to the layout.
    /// </summary>
    protected override void CommitData()
    {
        ListCollection p = mData as ListCollection;
        mLayout.DataProvider = p;
    }

    /// <summary>
    /// Only deactivates the panel, so it can be shown again with new data. It has no OnClose
    /// callback.
    /// </summary>
    void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
