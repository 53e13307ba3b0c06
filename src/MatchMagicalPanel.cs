/*
 * Main tournament screen. Start places its sections by Config.RealHeight, creates the last
 * champion's half-body card and a pattern renderer beside the champion name, and wires up the
 * explain, worship, reward and sign buttons. Data receives the MatchMagicalVO fetched by the
 * model. CommitData then fills in the champion name and card, sets the sign button from
 * sign_status, shows the remaining worship count and red dot, and may start a countdown handler
 * that subtracts one from lefttime on each call. The worship popup and reward panel are children
 * that start hidden and open from their buttons.
 */
using UnityEngine;

public class MatchMagicalPanel : UIAutoCommitBehaviour
{
	public Transform  border;
	public Transform  bottom;
	public Transform  explain;
	public UIButton btnExplain;
    private UIButton mBtnSign;
    private UILabel mLblSign;
    private UIButton mBtnWorship;
    private UILabel mLblWorship;
    private UIButton mBtnReward;
    private MatchMagicalWorshipPopup mMatchMagicalWorshipPopup;
    private MatchMagicReward mMatchMagicReward;
    private MatchMagicalHalfBodyRenderController mCard;
    private UISprite mWin;
    private UILabel mLblName;
    private MatchMagicalModel mMatchMagicalModel;
    private MatchMagicalVO mData;
    private UILabel mLblLeftTime;
    private UIPatternItemRenderer mPatternItemRenderer;
    private GameObject mRedDot;

    protected override void Start()
    {
        mMatchMagicalModel = ModelManager.GetModel<MatchMagicalModel>();
      	border.localPosition=new Vector3(0,-130,0);
		// The bottom section is anchored at -RealHeight + 195, so it follows the screen's lower
		// edge on any height.
		bottom.localPosition=new Vector3(0, -Config.RealHeight +50+50+95);
		explain.localPosition=new Vector3(0,-Config.RealHeight/2);

    	mBtnSign = UnityHelper.Get<UIButton>(bottom, "BtnSign");
        mLblSign = mBtnSign.GetComponentInChildren<UILabel>();
        mBtnWorship = UnityHelper.Get<UIButton>(bottom, "BtnWorship");
        mLblWorship = UnityHelper.Get<UILabel>(bottom, "LabelWorship");

        mMatchMagicalWorshipPopup = UnityHelper.Get<MatchMagicalWorshipPopup>(transform, "WorshipPopup");
		mMatchMagicalWorshipPopup.transform.localPosition=new Vector3(0,-Config.RealHeight/2);
        mMatchMagicalWorshipPopup.gameObject.SetActive(false);
 
        mMatchMagicReward = UnityHelper.Get<MatchMagicReward>(transform, "RewardTipCanvas");
        mMatchMagicReward.transform.localPosition = Vector3.zero;
        mMatchMagicReward.gameObject.SetActive(false);

        Transform parentCard = UnityHelper.Get<Transform>(transform, "Card");
		parentCard.localPosition=new Vector3(0,-Config.RealHeight/2-50-40);
        GameObject target = AssetManager.LoadAtModule("MatchMagicalHalfBodyRender", "MatchMagical");
        GameObject go = Object.Instantiate(target) as GameObject;
        go.transform.parent = parentCard.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(0, -60);
        mCard = go.GetComponent<MatchMagicalHalfBodyRenderController>();    
        // The card is placed at scale one and then scaled to 1.5, so it shows larger than the
        // prefab.
        mCard.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
        mWin = UnityHelper.GetSprite(mCard,"Win");
        mLblName = UnityHelper.GetLabel(parentCard, "NameTab/Label");

        Transform parent = UnityHelper.Get<Transform>(border, "Button");
        mBtnReward = UnityHelper.Get<UIButton>(parent, "BtnAward");

        EventDelegate.Add(btnExplain.onClick, OnClickExplain);
        EventDelegate.Add(mBtnWorship.onClick, OnClickWorship);
        EventDelegate.Add(mBtnReward.onClick, OnClickReward);
        EventDelegate.Add(mBtnSign.onClick, OnClickSign);

        mLblLeftTime = UnityHelper.GetLabel(parentCard, "Label");
        // The label stays empty until CommitData fills it, which happens only when LeftTiem is not
        // positive.
        mLblLeftTime.text = string.Empty;

        GameObject target1 = AssetManager.LoadAtModule("PatternItemRenderer", "Controls");
        GameObject go1 = Object.Instantiate(target1) as GameObject;
        go1.transform.parent = mLblName.parent.transform;
        go1.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        go1.transform.localPosition = new Vector3(-182, 5, 0);
        mPatternItemRenderer = go1.GetComponent<UIPatternItemRenderer>();
        // Depth starts at 25 and is raised to 30 when a family pattern is shown.
        mPatternItemRenderer.Depth = 25;  

        //紅點
        mRedDot = UnityHelper.GetObject(mBtnWorship,"RedDot");

        base.Start();
    }

     void OnDestroy()
    { 
       // Removing the handler on destroy stops TimeHandler from changing mData and the label after
       // the panel is gone.
       UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
    }

    private void OnClickSign()
    {
        AudioManager.PlayButtonSound();
        // A sign_status of 1 sends a sign-up. A status of 2 first asks the player to confirm
        // replacing the registered lineup. A status of 0 disables the button in CommitData.
        if (mData.sign_status == 1)
        {
            mMatchMagicalModel.DoMagicSginUpRequest();
        }
        if (mData.sign_status == 2)
        {
            Alert.Show("重新整理陣容後，將替換掉上一次報名時記入的陣容資料，是否繼續？", "提示", 3u, null, OnClickReplac);
        }
        
    }

    private void OnClickReplac(uint detail)
    {
        // Only a detail of 1 from the alert sends the replace request; any other value does
        // nothing.
        if (detail == 1)
        {
            mMatchMagicalModel.DoReplaceMagicHeroRequest();
        }
    }

    private void OnClickExplain()
    {
        AudioManager.GetInstance().PlaySound("icon_button");
        explain.gameObject.SetActive(true);
    }

    private void OnClickWorship()
    {
        AudioManager.PlayButtonSound();
        // The count is the second worship counter minus the first. For example, [1, 3] gives 2,
        // which opens the popup; [3, 3] gives 0, which shows the used-up alert.
        int count = mData.worship[1] - mData.worship[0];
        if (count > 0)
        {
            mMatchMagicalWorshipPopup.gameObject.SetActive(true);
            // The popup receives the same VO, so it can read the costs and stamina gains in
            // wchamp.
            mMatchMagicalWorshipPopup.Data = mData;
        }
        else
        {
            Alert.Show("本日膜拜次數已用完", string.Empty, 1u, null, null); 
        }
    }

    private void OnClickReward()
    {
        AudioManager.GetInstance().PlaySound("icon_button");
        mMatchMagicReward.gameObject.SetActive(true);
    }

    public object Data
    {
        set { mData = value as MatchMagicalVO; }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // A hero_id of 0 shows the no-champion text. Otherwise the nickname is shown, and the
            // bracketed family name and pattern are added only when family_name is non-empty.
            if (mData.last_champ.hero_id != 0)
            {
                if (mData.last_champ.family_name != string.Empty)
                {
                    mLblName.text = ColorConfig.FormatText(mData.last_champ.nickname, "[00ff9e]") + " " + ColorConfig.FormatText("[" + mData.last_champ.family_name + "]", "[ff990e]");
                    mPatternItemRenderer.Data = mData.last_champ.pattern;
                    mPatternItemRenderer.Depth = 30;
                }
                else
                {
                    mLblName.text = ColorConfig.FormatText(mData.last_champ.nickname, "[00ff9e]");
                }
            }
            else
            {
                mLblName.text = "未產生冠軍"; 
            }
            mLblName.MakePixelPerfect();

            // The card data has the same id, name, win, userid and by fields as the head renderer
            // uses. userid carries cuid, so OnClickHero can open that player's formation.
            ASObject attr = new ASObject();
            attr["id"] = mData.last_champ.hero_id;
            attr["name"] = string.Empty; 
            attr["win"] = true;
            attr["userid"] = mData.last_champ.cuid;
            attr["by"] = string.Empty;
            mCard.Data = attr;
            mCard.eventHandler = OnClickHero;
            // Each commit first resets the defaults: badge hidden, sign button enabled with the
            // sign-up text, worship controls hidden. sign_status and worship then change these
            // defaults.
            mWin.gameObject.SetActive(false);
            mBtnSign.isEnabled = true;
            mLblSign.text = "報名";
            mLblSign.MakePixelPerfect();
            mBtnWorship.gameObject.SetActive(false);
            mLblWorship.gameObject.SetActive(false);
            mBtnSign.isEnabled = true;
            if (mData.sign_status == 0)
            {
                mBtnSign.isEnabled = false;
            }
            else if (mData.sign_status == 2)
            {
                mLblSign.text = "已報名";
                mLblSign.MakePixelPerfect();
                mBtnSign.isEnabled = true;
            }
            // If the second worship counter is 0, the worship controls stay hidden and the sign
            // button is centred. Otherwise the sign button moves 150 to the left to make room for
            // them.
            if (mData.worship[1] == 0)
            {
                mBtnSign.transform.localPosition = new Vector3(0, 0, 0);
            }
            else
            {
                mBtnWorship.gameObject.SetActive(true);
                mLblWorship.gameObject.SetActive(true);
                mBtnSign.transform.localPosition = new Vector3(-150, 0, 0);
                int count = mData.worship[1] - mData.worship[0];
                mLblWorship.text = "今日剩餘膜拜次數：" + count;
                mLblWorship.MakePixelPerfect();
                if (count > 0)
                {
                   // Entry 10 of ext_icon is kept in step with the red dot: 1 when worships
                   // remain, 0 when none do.
                   GlobalModel.GetUser().ext_icon[10] = 1;
                }
                else
                {
                    GlobalModel.GetUser().ext_icon[10] = 0;
                }
                mRedDot.SetActive(count>0);
            }
            // A positive LeftTiem in the model hides the countdown. Otherwise the label shows
            // mData.lefttime and counts it down.
            if (mMatchMagicalModel.LeftTiem > 0)
            {
                mLblLeftTime.gameObject.SetActive(false);
            }
            else
            {
                mLblLeftTime.gameObject.SetActive(true);
                mLblLeftTime.text = "[ff990e]距離下一次比武大會還有: [00ff00]" + SetLeftTime(mData.lefttime);
                mLblLeftTime.MakePixelPerfect();
                // The handler is removed first, so a second commit does not leave two handlers
                // each subtracting a second.
                UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
                if(mData.lefttime>0)
                {
                    UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1,-1);
                }
            }
        }
    }

    private void TimeHandler()
    {
        // This lowers lefttime on the VO itself. The handler removes itself once the value falls
        // below zero.
        mData.lefttime = mData.lefttime - 1;
        mLblLeftTime.text = "[ff990e]距離下一次比武大會還有: [00ff00]" + SetLeftTime(mData.lefttime);
        mLblLeftTime.MakePixelPerfect();
        if (mData.lefttime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        }
    }

    private void OnClickHero(string type, object data)
    {
        if (type == "checkHero")
        {
            ASObject obj = (ASObject)data;
            int uid = (int)obj["userid"];
            // A userid of 0 opens no formation popup.
            if (uid != 0)
            { 
                CheckFormationPopup.Show(uid);
            }
        }
    }

    /// <summary>
    /// Splits a count of seconds into days, hours, minutes and seconds, padding every part except
    /// days to two digits. For example, 90061 gives 1天01時01分01秒.
    /// </summary>
    private string SetLeftTime(int time) 
    {
        int day = time / 86400;
        int hour = (time / 3600) % 24;
        int minute = (time / 60) % 60;
        int second = time % 60;
        string result = string.Empty;
        result = result + day + "天";
        if (hour < 10)
        {
            result = result + "0";
        }
        result = result + hour + "時";
        if (minute < 10)
        {
            result = result + "0";
        }
        result = result + minute + "分";
        if (second < 10)
        {
            result = result + "0";
        }
        result = result + second + "秒";
        return result;
    }
}
