/*
 * Runs the group war lobby screen. Start caches the labels and buttons, subscribes four handlers
 * to GroupWarModel and then asks the model to initialise, so the handlers are already attached
 * when results are announced. Clicks either call a model request, whose result comes back through
 * one of those observers, or add a prefab panel as a child of this object. OnInitSucceed fills in
 * the registration status, the countdown and the round buttons. TimerHandler ticks the countdown
 * and asks for a fresh init when it runs out. OnDestroy detaches the timer and the observers and
 * restores the main music.
 */
using UnityEngine;

public class GroupWarController : Controller
{
    private UILabel mStartTime;
    private UILabel mGroupInfo;
    private UIButton mRegister;
    private UILabel mRegisterLabel;
    private UILabel mRegisterStatus;

    /// <summary>
    /// Both arrays use the same six slots: three preliminaries, then three finals. Slot i is driven
    /// by info.round[i] in OnInitSucceed.
    /// </summary>
    private UILabel[] mTimeLabel;
    private UIButton[] mEventButton;

    private GroupWarAddition mAddition;
    private GroupWarSignList mSignList;
    private GroupWarRewardReview mRewardReview;

    private GameObject mDescription;
    private GameObject mOtherNavigations;
    private GameObject mOtherButtons;

    /// <summary>
    /// Indexed by showinfo.sid, so only sid values 0 to 6 are valid. Slot 0 is empty, and slots 1
    /// to 3 share one text.
    /// </summary>
    private string[] mEventString = new string[] {string.Empty,"預選賽","預選賽","預選賽","城市爭奪戰","附屬爭奪戰","皇城爭奪戰" };

    private string mCountText; //倒计时提示文本
    /// <summary>
    /// TimerHandler lowers this by one on each call and shows it through TimeHelper.GetString.
    /// </summary>
    private int mCountTime; //倒计时时间

    /// <summary>
    /// Set to null in OnDestroy, so that cleanup can only run once.
    /// </summary>
    private GroupWarModel mModel;

    protected override void Start()
    {
        GameObject center = UnityHelper.GetObject(transform, "Center");
        GameObject bottom = UnityHelper.GetObject(transform, "Bottom");

        mStartTime = UnityHelper.GetLabel(bottom, "StartTime");
        mGroupInfo = UnityHelper.GetLabel(bottom, "GroupInfo");
        mRegister = UnityHelper.GetButton(bottom, "Register");
        mRegisterLabel = UnityHelper.GetLabel(mRegister, "Label");
        mRegisterStatus = UnityHelper.GetLabel(bottom, "RegisterStatus");
        mOtherNavigations = UnityHelper.GetObject(bottom, "More/OtherNavigations");
        mOtherButtons = UnityHelper.GetObject(mOtherNavigations, "Buttons");

        // The order here must match info.round, because OnInitSucceed pairs them by index.
        mTimeLabel = new UILabel[6];
        mTimeLabel[0] = UnityHelper.GetLabel(center, "Preliminary1/Label");
        mTimeLabel[1] = UnityHelper.GetLabel(center, "Preliminary2/Label");
        mTimeLabel[2] = UnityHelper.GetLabel(center, "Preliminary3/Label");
        mTimeLabel[3] = UnityHelper.GetLabel(center, "Final1/Label");
        mTimeLabel[4] = UnityHelper.GetLabel(center, "Final2/Label");
        mTimeLabel[5] = UnityHelper.GetLabel(center, "Final3/Label");

        mEventButton = new UIButton[6];
        mEventButton[0] = UnityHelper.GetButton(center, "Preliminary1");
        mEventButton[1] = UnityHelper.GetButton(center, "Preliminary2");
        mEventButton[2] = UnityHelper.GetButton(center, "Preliminary3");
        mEventButton[3] = UnityHelper.GetButton(center, "Final1");
        mEventButton[4] = UnityHelper.GetButton(center, "Final2");
        mEventButton[5] = UnityHelper.GetButton(center, "Final3");

        // The observers are added before DoInitiliaze so that its INIT_SUCCEED result is not
        // missed.
        mModel = ModelManager.GetModel<GroupWarModel>();
        mModel.AddObserver(GroupWarEventType.INIT_SUCCEED, OnInitSucceed);
        mModel.AddObserver(GroupWarEventType.SIGN_SUCCEED, OnSignSucceed);
        mModel.AddObserver(GroupWarEventType.GET_SIGN_LIST_SUCCEED, OnGetSignListSucceed);
        mModel.AddObserver(GroupWarEventType.GET_ADDITION_SUCCEED, OnGetAdditionSucceed);

        mModel.DoInitiliaze();

        UIButton preliminary1 = UnityHelper.GetButton(center, "Preliminary1");
        UIButton preliminary2 = UnityHelper.GetButton(center, "Preliminary2");
        UIButton preliminary3 = UnityHelper.GetButton(center, "Preliminary3");
        UIButton final1 = UnityHelper.GetButton(center, "Final1");
        UIButton final2 = UnityHelper.GetButton(center, "Final2");
        UIButton final3 = UnityHelper.GetButton(center, "Final3");
        UIButton signList = UnityHelper.GetButton(center, "SignList");

        UIButton register = UnityHelper.GetButton(bottom, "Register");
        UIButton refresh = UnityHelper.GetButton(bottom, "Refresh");
        UIButton addition = UnityHelper.GetButton(bottom, "Addition");
        UIButton review = UnityHelper.GetButton(bottom, "More/Review");
        UIButton description = UnityHelper.GetButton(transform, "Top/Description");
        UIButton store = UnityHelper.GetButton(transform, "Top/Store");

        EventDelegate.Add(preliminary1.onClick, OnClickPreliminary);
        EventDelegate.Add(preliminary2.onClick, OnClickPreliminary);
        EventDelegate.Add(preliminary3.onClick, OnClickPreliminary);
        EventDelegate.Add(final1.onClick, OnClickFinal);
        EventDelegate.Add(final2.onClick, OnClickFinal);
        EventDelegate.Add(final3.onClick, OnClickFinal);
        EventDelegate.Add(signList.onClick, OnClickSignList);

        EventDelegate.Add(register.onClick, OnClickRegister);
        EventDelegate.Add(refresh.onClick, OnClickRefresh);
        EventDelegate.Add(addition.onClick, OnClickAddition);
        EventDelegate.Add(review.onClick, OnClickReview);
        EventDelegate.Add(description.onClick, OnClickDesc);
        EventDelegate.Add(store.onClick, OnClickStore);

        GameObject overlay = UnityHelper.GetObject(mOtherNavigations, "Overlay");
        UIButton rank = UnityHelper.GetButton(mOtherButtons, "Rank");
        UIButton competition = UnityHelper.GetButton(mOtherButtons, "Competition");
        UIButton participation = UnityHelper.GetButton(mOtherButtons, "Participation");

        UIEventListener.Get(overlay).onClick = OnClickOverlay;
        EventDelegate.Add(rank.onClick, OnClickRankReview);
        EventDelegate.Add(competition.onClick, OnClickCompetiontionReview);
        EventDelegate.Add(participation.onClick, OnClickParticipationReview);

        // The static OPEN_TYPE flag is read once on entry. When it is 1, the final panel opens at
        // once with type 3, the same type the Final3 button gives. The flag is then reset so later
        // entries open normally.
        if (GroupWarModel.OPEN_TYPE == 1)
        {
            GameObject prefab = Load("GroupWarFinal");
            GameObject panel = NGUITools.AddChild(gameObject, prefab);
            GroupWarFinal ctrl = panel.GetComponent<GroupWarFinal>();
            ctrl.type = 3;
            GroupWarModel.OPEN_TYPE = 0;
        }

        // Screens wider than 0.7 on the Config.Aspect measure get the center group shrunk to 80
        // percent.
        if(Config.Aspect > 0.7f)
        {
            center.transform.localScale = new UnityEngine.Vector3(0.8f, 0.8f, 1f);
        }

        AudioManager.GetInstance().PlayMusic("dungeon_bg3", true);
    
        SubUserInfoController.Show(gameObject.transform,60, -70);

        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            // Picks "main_bg_" plus the texture type only when IsShowVip is false and TextureType
            // is positive; for example, TextureType 2 gives "main_bg_2". Otherwise it uses
            // "main_bg".
            AudioManager.GetInstance().PlayMusic(!Config.IsShowVip && Config.TextureType > 0 ? "main_bg_" + Config.TextureType : "main_bg", true);
            // TimerHandler uses mStartTime and mModel, and mModel is nulled below, so the timer
            // must be detached first.
            UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
            mModel.RemoveObserver(GroupWarEventType.INIT_SUCCEED, OnInitSucceed);
            mModel.RemoveObserver(GroupWarEventType.SIGN_SUCCEED, OnSignSucceed);
            mModel.RemoveObserver(GroupWarEventType.GET_SIGN_LIST_SUCCEED, OnGetSignListSucceed);
            mModel.RemoveObserver(GroupWarEventType.GET_ADDITION_SUCCEED, OnGetAdditionSucceed);
            mModel = null;
        }
    }

	private void OnClickPreliminary()
    {
        // The day comes from the button's name: "Preliminary2" becomes "2", which is 2. A button
        // name without a numeric suffix makes int.Parse throw.
        int day = int.Parse(UIButton.current.name.Replace("Preliminary", string.Empty));
        GameObject prefab = Load("GroupWarPreliminary");
        GameObject panel = NGUITools.AddChild(gameObject, prefab);
        GroupWarPreliminary ctrl = panel.GetComponent<GroupWarPreliminary>();
        ctrl.day = day;
    }

    private void OnClickFinal()
    {
        // Final1 to Final3 give types 1 to 3. Type 3 is also what the OPEN_TYPE path in Start
        // uses.
        int type = int.Parse(UIButton.current.name.Replace("Final", string.Empty));
        GameObject prefab = Load("GroupWarFinal");
        GameObject panel = NGUITools.AddChild(gameObject, prefab);
        GroupWarFinal ctrl = panel.GetComponent<GroupWarFinal>();
        ctrl.type = type;
    }

    /// <summary>
    /// The list panel opens only when GET_SIGN_LIST_SUCCEED reaches OnGetSignListSucceed.
    /// </summary>
    private void OnClickSignList()
    {
        mModel.DoGetSignList();
    }

    private void OnClickRegister()
    {
        // A successful sign is reported back to OnSignSucceed.
        mModel.DoSign();
    }

    private void OnClickRefresh()
    {
        mModel.DoRefresh();
    }

    private void OnClickAddition()
    {
        // The outcome is decided in OnGetAdditionSucceed from the returned order_num.
        mModel.DoGetAddition();
    }

    private void OnClickReview()
    {
        // Works as a toggle. Closing shrinks the buttons to zero and deactivates the container in
        // a one-shot onFinished callback, so it stays visible until the tween ends. Opening first
        // activates the container and sets its scale to zero, so the tween grows from nothing.
        if (mOtherNavigations.activeSelf)
        {
            TweenScale tweenScale = TweenScale.Begin(mOtherButtons, 0.2f, Vector3.zero);
            tweenScale.method = UITweener.Method.EaseOut;
            EventDelegate.Add(tweenScale.onFinished, () => { mOtherNavigations.SetActive(false); }, true);
        }
        else
        {
            mOtherNavigations.SetActive(true);
            mOtherButtons.transform.localScale = Vector3.zero;

            TweenScale tweenScale = TweenScale.Begin(mOtherButtons, 0.2f, Vector3.one);
            tweenScale.method = UITweener.Method.EaseOut;
        }
    }

    /// <summary>
    /// The overlay lives inside mOtherNavigations, so it can only be clicked while the menu is
    /// open, and toggling then closes it.
    /// </summary>
    private void OnClickOverlay(GameObject go)
    {
        OnClickReview();
    }

    private void OnClickRankReview()
    {
        // These buttons sit in the open menu, so toggling here closes it before the panel appears.
        OnClickReview();

        GameObject prefab = Load("GroupWarRankRewardReview");
        GameObject panel = NGUITools.AddChild(gameObject, prefab);
        GroupWarRankRewardReview ctrl = panel.GetComponent<GroupWarRankRewardReview>();
    }

    private void OnClickCompetiontionReview()
    {
        OnClickReview();

        GameObject prefab = Load("GroupWarRewardReview");
        GameObject panel = NGUITools.AddChild(gameObject, prefab);
        GroupWarRewardReview ctrl = panel.GetComponent<GroupWarRewardReview>();
        // Type 2 is the competition view and type 1 the participation view; both use the same
        // prefab.
        ctrl.type = 2;
    }

    private void OnClickParticipationReview()
    {
        OnClickReview();

        GameObject prefab = Load("GroupWarRewardReview");
        GameObject panel = NGUITools.AddChild(gameObject, prefab);
        GroupWarRewardReview ctrl = panel.GetComponent<GroupWarRewardReview>();
        ctrl.type = 1;
    }

    private void OnClickDesc()
    {   
        // The description panel is built once and reused. Close only deactivates it, so later
        // clicks show the same instance.
        if (mDescription == null)
        {
            GameObject prefab = Load("GroupWarDescription");
            mDescription = NGUITools.AddChild(gameObject, prefab);
            UIButton close = UnityHelper.GetButton(mDescription, "Close");
            EventDelegate.Add(close.onClick, OnCloseDescription);
        }
        mDescription.SetActive(true);
    }

    private void OnClickStore()
    {
        // Unlike the description panel, a new store instance is added on every click.
        GameObject prefab = Load("GroupWarStore");
        NGUITools.AddChild(gameObject, prefab);

    }
    
    private void OnCloseDescription()
    {
        if (mDescription != null)
        {
            mDescription.SetActive(false);
        }
    }

    private void OnInitSucceed(object data)
    {
        // The data is cast without a null check, so data of another type fails on the next line.
        GroupWarValue info = data as GroupWarValue;
        mGroupInfo.text = "幫派出戰人數：[00ff00]" + info.join_num + "\n玩家達到" + info.nlv + "級，且最近" + info.nday + "天\n內有上線才可為幫派出戰[-]";
        // passhow values 1, 2 and 3 each set the red marker, the status text and colour, and
        // whether the button is enabled. Any other value leaves these as they were.
        if (info.passhow == 1)
        {
            UnityHelper.GetObject(mRegister, "Red").SetActive(true);
            mRegisterStatus.text = "接受報名中";
            mRegisterStatus.color = Color.green;
            mRegister.isEnabled = true;
        }
        else if (info.passhow == 2)
        {
            UnityHelper.GetObject(mRegister, "Red").SetActive(false);
            mRegisterStatus.text = "登天戰進行中";
            mRegisterStatus.color = Color.red;
            mRegister.isEnabled = false;
        }
        else if (info.passhow == 3)
        {
            UnityHelper.GetObject(mRegister, "Red").SetActive(false);
            mRegisterStatus.text = "登天戰已結束";
            mRegisterStatus.color = Color.white;
            mRegister.isEnabled = false;
        }
        
        // This runs after the passhow block, so an existing registration disables the button even
        // while registration is open.
        if (info.sign_flag == 2)
        {
            UnityHelper.GetObject(mRegister, "Red").SetActive(false);
            mRegisterLabel.text = "已報名";
            mRegister.isEnabled = false;
        }

        // The first match wins. For example, passhow 1, sign_flag 1 and ctime 90 skip this branch
        // and start a 90-unit registration countdown in the next one.
        if (info.passhow == 3 || info.showinfo.cfight == 0)
        {
            mStartTime.text = "本週登天戰已結束，下週一重新接受報名";
        }
        else if(info.sign_flag == 1)
        {    
            mCountText = "距離報名截至還剩餘：";
            mCountTime = info.showinfo.ctime;

            mStartTime.text = mCountText + TimeHelper.GetString(mCountTime);

            // A ctime of 0 or less only shows the text and starts no timer.
            if (mCountTime > 0)
            {
                // OnInitSucceed runs again after each countdown, so the old handler is removed
                // first to avoid ticking twice.
                UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
                UpdateManager.GetInstance().AddTimerHandler(TimerHandler, 1f, -1);
            }
        }
        else if (info.showinfo.flag == 0)
        {
            mCountText = "距離下一場比賽舉行剩餘：";
            mCountTime = info.showinfo.ctime;

            mStartTime.text = mCountText + TimeHelper.GetString(mCountTime);

            if (mCountTime > 0)
            {
                UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
                UpdateManager.GetInstance().AddTimerHandler(TimerHandler, 1f, -1);
            }
        }
        else if (info.showinfo.flag == 1)
        {
            // Shows the label for the current stage: mEventString is indexed by showinfo.sid.
            mStartTime.text = "當前" + mEventString[info.showinfo.sid] + "正在進行中";
        }
        else if (info.showinfo.flag == 2)
        {
            mStartTime.text = "本週登天戰已經結束";
        }

        // Covers at most six rounds. Round state 0 disables a button. Any other value enables it,
        // and state 2 also marks the label as ended in red.
        for (int i = 0; i < info.round.Length; i++)
        {
            if (i >= mTimeLabel.Length)
            {
                break;
            }
            mTimeLabel[i].gameObject.SetActive(true);
            if (info.round[i] == 0)
            {
                mEventButton[i].isEnabled = false;
            }
            else
            {
                mEventButton[i].isEnabled = true;
            }
            if (info.round[i] == 2)
            {
                mTimeLabel[i].text = "已\n結\n束";
                mTimeLabel[i].color = Color.red;
            }
        }
    }

    private void TimerHandler()
    {
        // Decrements before displaying. For example, 1 becomes 0, which is shown; then the timer
        // stops, TIME_FINISH goes to the other observers with null data, and a new init restarts
        // the cycle.
        mCountTime--;
        mStartTime.text = mCountText + TimeHelper.GetString(mCountTime);
        if (mCountTime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
            mModel.NotifyAnObserver(GroupWarEventType.TIME_FINISH, null);
            mModel.DoInitiliaze();
        }
    }

    private void OnSignSucceed(object data)
    {
        // Applies the same label and disabled state that sign_flag 2 gives in OnInitSucceed.
        mRegisterLabel.text = "已報名";
        mRegister.isEnabled = false;
    }

    private void OnGetSignListSucceed(object data)
    {
        // The panel is created once. Each response replaces its Data, wrapping the payload as an
        // ICollection.
        if (mSignList == null)
        {
            var prefab = Load("GroupWarSignList");
            var panel = NGUITools.AddChild(gameObject, prefab);
            mSignList = panel.GetComponent<GroupWarSignList>();
        }
        mSignList.gameObject.SetActive(true);
        mSignList.Data = new ListCollection(data as System.Collections.ICollection);
    }

    private void OnGetAdditionSucceed(object data)
    {
        GroupWarAdditionValue info = data as GroupWarAdditionValue;
        // An order_num of 0 or below means there is no ranking yet, and 1 to 4 means no bonus.
        // Both cases only show an alert. From 5 up the panel opens; for example, order_num 7
        // displays the bonus.
        if (info.order_num <= 0)
        {
            LabelAlert.Show("暫未產生上週排名，沒有任何屬性加成鼓勵", null);
            return;
        }
        if (info.order_num <= 4)
        {
            LabelAlert.Show("你的幫派在上週登天戰中名列前茅，未能獲得任何鼓勵哦", null);
            return;
        }
        if (mAddition == null)
        {
            GameObject prefab = Load("GroupWarAddition");
            GameObject panel = NGUITools.AddChild(gameObject, prefab);
            mAddition = panel.GetComponent<GroupWarAddition>();
        }
        mAddition.Data = info;
        mAddition.gameObject.SetActive(true);
    }
}
