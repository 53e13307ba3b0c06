/*
 * Runs the wishing activity screen. Start builds the view, asks WishingModel for activity data,
 * subscribes to its three notifications and then creates six gold digit cells inside the machine.
 * A data reply fills the labels, starts a countdown and adds the notices to the broadcast list one
 * every 1.5 s. A wish click blocks the button and requests an award. The award reply writes the
 * digits into the cells and rolls them from right to left, ending in a reward popup. OnDestroy
 * removes the observers and the countdown handler.
 */
using UnityEngine;
using Network;
using System.Collections.Generic;

public class WishingController : Controller
{
    GameObject mActivityDesc;
    GameObject mMachine;
    GameObject mBroadcast;
    
    UIButton mButtonWish;

    UILabel mActivityTime;
    UILabel mActivityLeave;

    UILabel mAwardDesc;
    UILabel mLabelCost;
    UITexture mShancai;

    UISprite mEffect;
    UIAnimation mEffectAnimation;

    UITextList mTextList;
    UILabel mLabelDesc;

    UIListContent mListContent;

    WishingModel mWishingModel;

    /// <summary>
    /// The six digit cells, with index 0 on the left. Index 5 holds the last digit because
    /// SetMachineOldGold and SetMachineNewGold fill the cells from index 5 leftward.
    /// </summary>
    List<UIWishingGoldCellItemRenderer> mCells;
    /// <summary>
    /// Seconds left in the activity. UpdateData seeds it from remainingTime, and each
    /// UpdateWishingTime call lowers it by one.
    /// </summary>
    int mWishingTime;

    UIAtlas atlas;
    /// <summary>
    /// Number of notices not yet added to the broadcast list. DelayCallAddText counts it down, so
    /// the notices are added from the last one to the first.
    /// </summary>
    int mTextIndex;
    /// <summary>
    /// Taken from MoreActivityModel.selectID in InitEvent and sent with both the data request and
    /// the award request.
    /// </summary>
    int activity_id;

    protected override void Start()
    {
        InitView();
        InitEvent();
        CreateGoldCell();
    }

    void Update()
    {
    }

    /// <summary>
    /// Cleanup runs only if InitEvent has set the model. The countdown handler is unregistered
    /// together with the observers.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mWishingModel != null)
        {
            mWishingModel.RemoveObserver("get_wishing_data_success", OnGetWishingDataSuccess);
            mWishingModel.RemoveObserver("get_wishing_award_success", OnGetWishingAwardSuccess);
            mWishingModel.RemoveObserver("get_wishing_award_failure", OnGetWishingAwardFailure);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateWishingTime);
            mWishingModel = null;
            mTextIndex = 0;
            mCells = null;
        }
        base.OnDestroy();
    }

    void InitView()
    {
        mActivityDesc = UnityHelper.GetObject(transform, "ActivityDesc");
        mMachine = UnityHelper.GetObject(transform, "Machine");
        mBroadcast = UnityHelper.GetObject(transform, "Broadcast");

        mButtonWish = UnityHelper.GetButton(mActivityDesc, "ButtonWish");

        mActivityTime = UnityHelper.GetLabel(transform, "ActivityTime/ActivityTime");
        mActivityLeave = UnityHelper.GetLabel(transform, "ActivityTime/ActivityLeave");

        mAwardDesc = UnityHelper.GetLabel(transform, "Machine/AwardDesc");
        mLabelCost = UnityHelper.GetLabel(transform, "ActivityDesc/LabelCost");

        mShancai = UnityHelper.Get<UITexture>(transform, "Shancai");
        mShancai.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_caishenye"));
        mShancai.MakePixelPerfect();

        mEffect = UnityHelper.GetSprite(transform, "EffectPanel/Effect");
        mEffectAnimation = UnityHelper.Get<UIAnimation>(transform, "EffectPanel/Effect");

        mTextList = UnityHelper.Get<UITextList>(transform, "Broadcast");

        mLabelDesc = UnityHelper.GetLabel(transform, "ActivityDesc/LabelDesc");

        layout();
    }

    void InitEvent()
    {
        MoreActivityModel activityModel = ModelManager.GetModel<MoreActivityModel>();
        ASObject dataObj = new ASObject();
        activity_id = activityModel.selectID;
        dataObj["activity_id"] = activity_id;

        mWishingModel = ModelManager.GetModel<WishingModel>();
        mCells = new List<UIWishingGoldCellItemRenderer>();
        mWishingModel.DoGetWishingData(dataObj);
        mWishingModel.AddObserver("get_wishing_data_success", OnGetWishingDataSuccess);
        mWishingModel.AddObserver("get_wishing_award_success", OnGetWishingAwardSuccess);
        mWishingModel.AddObserver("get_wishing_award_failure", OnGetWishingAwardFailure);
        EventDelegate.Add(mButtonWish.onClick, OnClickWish);
    }

    private void layout()
    {
        // Positions are tuned for a height of 852, and offset is how far the real height is above
        // that. For example, RealHeight 1136 gives offset 284, which puts ActivityTime at y = 10 -
        // 28.4 = -18.4.
        float offset = Config.RealHeight - 852f;
        mActivityTime.transform.localPosition = new Vector3(-285f, 10f - offset / 10.0f, 0);
        mBroadcast.transform.localPosition = new Vector3(0, -Config.RealHeight + 175f + offset / 15.0f - 30f, 0);
        mMachine.transform.localPosition = new Vector3(0, -Config.RealHeight / 2.0f + 65f + offset / 5.0f, 0);
        // ActivityDesc is placed relative to Machine's y, so Machine has to be positioned first.
        mActivityDesc.transform.localPosition = new Vector3(70f, mMachine.transform.localPosition.y - 145f - offset / 4.0f - 30f, 0);
        // When the aspect is above 0.7, the description block shrinks to 90% and both time labels
        // use font size 20.
        if (Config.Aspect > 0.7f)
        {
            mActivityDesc.transform.localScale = Vector3.one * 0.9f;
            mActivityTime.fontSize = 20;
            mActivityLeave.fontSize = 20;
        }

        mShancai.transform.localPosition = new Vector3(-240, mBroadcast.transform.localPosition.y + 160f, 0);

        string texturePath = AssetURI.GetUIEffectsPath("TreasureCompose");
        atlas = AssetManager.Load<UIAtlas>(texturePath);
        mEffect.atlas = atlas;
        mEffect.spriteName = "effect_2_0000000";
        // At RealHeight 1136 the effect sits at y = 30. A shorter screen raises it: RealHeight 960
        // gives 88 + 30 = 118.
        mEffect.transform.localPosition = new Vector3(20, (1136 - Config.RealHeight)/2 + 30.0f, 0);
        // Stays hidden until ShowAwardPopup turns it on.
        mEffect.gameObject.SetActive(false);

        mLabelDesc.text = "天靈靈地靈靈，財神大爺來顯靈！在財神顯靈期間，只要你供奉指定數額的元寶，財神每次都會返還你更多的元寶，穩賺不賠！";
    }

    void OnGetWishingDataSuccess( object data)
    {
        UpdateData();

        // Starts the counter at the number of notices. DelayCallAddText then adds
        // notice[mTextIndex-1] every 1.5 s.
        mTextIndex = mWishingModel.wishingValue.notice.Length;

        if (mTextIndex > 0)
        {
            UIDelayCall.Begin(gameObject, 1.5f, DelayCallAddText);
        }

        // 活动结束，元宝数割接最后返回结果
        if (mWishingModel.wishingValue.curNum == mWishingModel.wishingValue.maxNum)
        {
            SetMachineOldGold(mWishingModel.wishingValue.actionResult.gold.ToString());
            mButtonWish.isEnabled = false;
        }
        else
        {   
            // A zero gold result shows the six-character placeholder, so every cell is
            // overwritten.
            if( mWishingModel.wishingValue.actionResult.gold == 0 )
            {
                SetMachineOldGold("---000");
            }else
            {
                SetMachineOldGold(mWishingModel.wishingValue.actionResult.gold.ToString());
            }

            mButtonWish.isEnabled = true;
        }        
    }

    void DelayCallAddText()
    {
        // With 3 notices, the calls add index 2, then 1, then 0. Each call schedules the next one
        // 1.5 s later while any notices remain.
        mTextList.Add(mWishingModel.wishingValue.notice[mTextIndex-1]);
        mTextIndex--;

        if (mTextIndex > 0)
        {
            UIDelayCall.Begin(gameObject, 1.5f, DelayCallAddText);
        }
    }

    /// <summary>
    /// Works like the data handler but writes the digits as new values (isOld false). It then
    /// starts the roll at cell 5, and the chain through OnFinishRollingEffect ends in
    /// ShowAwardPopup.
    /// </summary>
    void OnGetWishingAwardSuccess(object data)
    {
        if (mWishingModel.wishingValue.curNum == mWishingModel.wishingValue.maxNum)
        {
            SetMachineNewGold(mWishingModel.wishingValue.actionResult.gold.ToString());
            mButtonWish.isEnabled = false;
        }
        else
        {
            if (mWishingModel.wishingValue.actionResult.gold == 0)
            {
                SetMachineNewGold("---000");
            }else
            {
                SetMachineNewGold(mWishingModel.wishingValue.actionResult.gold.ToString());
            }

            mButtonWish.isEnabled = true;
        }

        BeginGoldRolling();
    }

    void OnGetWishingAwardFailure(object data)
    {
        // Restores the component flag that OnClickWish cleared, so the button responds again. The
        // isEnabled state is not touched here.
        mButtonWish.enabled = true;
    }

    void UpdateData()
    {
        // The countdown is reseeded from the server's value on every UpdateData call, which
        // includes each time the reward popup is closed.
        mWishingTime = mWishingModel.wishingValue.remainingTime;

        mActivityTime.text = "[00FF00]活動時間：" + mWishingModel.wishingValue.time_str + "[-]";
        mAwardDesc.text = "本輪最高可獲得" + mWishingModel.wishingValue.goldRestore + "元寶";

        if (mWishingModel.wishingValue.curNum == mWishingModel.wishingValue.maxNum)
        {
            mLabelCost.text = "您本次活動機會已全部用完";
        }else
        {
            mLabelCost.text = "消耗元寶：" + mWishingModel.wishingValue.goldConsume;
        }
        mActivityTime.MakePixelPerfect();
        mActivityLeave.MakePixelPerfect();
        // Shows the time at once and registers the repeating handler.
        UpdateWishingTime();
    }

    /// <summary>
    /// Shows the current count and then lowers it. Removing the handler before adding it again
    /// means repeated calls from UpdateData leave only one registration. For example, with 1 second
    /// left the first call shows 1. The next call writes 0, and because the count has dropped to -1
    /// it removes the timer and puts the ended text over the 0.
    /// </summary>
    public void UpdateWishingTime()
    {
        mActivityLeave.text = "[00FF00]活動剩餘時間：\n" + TimeHelper.GetStringToChinese(mWishingTime) + "[-]";
        mWishingTime--;

        if (mWishingTime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateWishingTime);
            mActivityLeave.text = "[00FF00]活動已結束![-]";
        }
        else
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateWishingTime);
            UpdateManager.GetInstance().AddTimerHandler(UpdateWishingTime, 1, -1);
        }
    }

    /// <summary>
    /// Right-aligns the string into the cells: the i-th character from the end goes to cell 5-i.
    /// For example, "123" sets cells 5, 4 and 3 to 3, 2 and 1 and leaves cells 0-2 unchanged. The
    /// string must be no longer than six characters. Each model is changed in place and then
    /// assigned back to Data.
    /// </summary>
    private void SetMachineOldGold(string value)
    {
        for( int i = 0; i <value.Length; i++)
        { 
            WishingItemRendererValue model =  mCells[6-i-1 ].Data as WishingItemRendererValue;
            model.gold = value[value.Length - i - 1].ToString();
            model.isOld = true;
            mCells[6-i-1].Data = model;
        }
    }

    /// <summary>
    /// Does the same right-aligned write as SetMachineOldGold but sets isOld to false on each cell
    /// it touches.
    /// </summary>
    private void SetMachineNewGold(string value)
    {
        for (int i = 0; i < value.Length; i++)
        {
            WishingItemRendererValue model = mCells[6-i - 1].Data as WishingItemRendererValue;
            model.gold = value[value.Length - i -1].ToString();
            model.isOld = false;
            mCells[6-i - 1].Data = model;
        }
    }

    /// <summary>
    /// Needs mWishingModel and mCells from InitEvent, and Start's call order provides them. The
    /// cells are 65 units apart starting at x = -160, so cell 5 sits at x = 165. Each cell takes
    /// the matching placeholder value from the model and reports back through
    /// OnFinishRollingEffect.
    /// </summary>
    private void CreateGoldCell()
    {
        GameObject cellPrefab = AssetManager.LoadAtModule("WishingGoldCellItemRenderer", "Wishing");
        for (int i = 0; i < 6; i++)
        {
            GameObject cellObject = (GameObject)GameObject.Instantiate(cellPrefab);
            cellObject.transform.parent = mMachine.transform;
            cellObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            cellObject.transform.localPosition = new Vector3( -160 + 65*i  , -2.3f, 0);
            cellObject.name = "Cell" + i ;
            
            UIWishingGoldCellItemRenderer cell = cellObject.GetComponent<UIWishingGoldCellItemRenderer>();
            WishingItemRendererValue data = mWishingModel.wishingItemRendererValue[i] as WishingItemRendererValue;
            cell.eventHandler = OnFinishRollingEffect;
            cell.index = i;
            cell.Data = data;
            mCells.Add(cell);
        }
    }

    /// <summary>
    /// data is read as the index of the cell that finished. Each finish starts the cell to its
    /// left, so a roll that begins at cell 5 runs 5, 4, …, 0. When cell 0 finishes, the reward
    /// popup is scheduled 0.5 s later.
    /// </summary>
    private void OnFinishRollingEffect( string type, object data)
    {
        int index = (int)data;
        if (index != 0)
        {
            mCells[index - 1].BeginTweenPosition();
        }
        else
        {
            UpdateManager.GetInstance().DelayCall(ShowAwardPopup, 0.5f);
        }
    }

    private void BeginGoldRolling()
    {
        mCells[5].BeginTweenPosition();
    }

    /// <summary>
    /// Builds one resource entry holding the gold amount. It then plays the effect sprite until the
    /// animation finishes, shows the popup and adds the server's message to the broadcast list.
    /// </summary>
    private void ShowAwardPopup()
    {
        List<ResourceValue> res = new List<ResourceValue>();
        ResourceValue value = new ResourceValue();
        value.ctype = "resource";
        value.id = 99902;
        value.num = mWishingModel.wishingValue.actionResult.gold;
        res.Add(value);

        mEffect.gameObject.SetActive(true);
        mEffectAnimation.isPlay = true;
        mEffectAnimation.onFinished = OnFinishComposeEffect;

        RewardPopup.Show(res, OnCloseRewardPopup,string.Empty,95,0,"確 定");

        mTextList.Add(mWishingModel.wishingValue.actionResult.msg);
    }

    private void OnFinishComposeEffect( )
    {
        mEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Lets the button take clicks again but greys it out if every attempt has been used. It then
    /// refreshes the labels and the countdown from the latest reply.
    /// </summary>
    private void OnCloseRewardPopup(object obj)
    {
        mButtonWish.enabled = true;

        if (mWishingModel.wishingValue.curNum == mWishingModel.wishingValue.maxNum)
        {
            mButtonWish.isEnabled = false;
        }
        UpdateData();
    }

    /// <summary>
    /// Disabling the component blocks further clicks until a reply arrives. The failure handler or
    /// the closing of the popup turns it back on.
    /// </summary>
    private void OnClickWish()
    {
        AudioManager.PlayButtonSound();

        mButtonWish.enabled = false;

        ASObject dataObj = new ASObject();
        dataObj["activity_id"] = activity_id;
        mWishingModel.DoGetWishingAward(dataObj);
    }
}
