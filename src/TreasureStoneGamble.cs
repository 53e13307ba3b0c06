/*
 * Runs the crystal gambling panel shown over the socketing screen. It lays out eight reward cards
 * around a wheel, lets the player pick one crystal, and sends the gamble request. On the success
 * notification it spins the pointer to the won slot before showing the reward. The IsGambling flag
 * on the treasure stone model blocks a second request until the spin finishes. Crystal fragment
 * totals arrive through Data, UpdateCuilian or the gamble result, and navigation (back, open
 * store) is passed to the owner through onTrigger.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TreasureStoneGamble : UIScriptBehaviour
{
    private ITreasureStoneModel mModel;
    private GlobalModel mGlobalModel;
    private BagModel mBagModel;

    private GameObject mTop;
    private GameObject mCenter;
    private UIButton mStone;
    private UIButton mBack;
    private UILabel mResourceValue;

    private GameObject mLuckPlate;
    private UILabel mDesc;
    private UISprite mRollPlate;
    private UISprite mPointer;
    private UISprite mLuckPlateBackground;
    private UIButton mStart;
    private UILabel mTips;


    private TweenScale mTweenScale;
    private TweenRotation mTweenRotation;
    private TweenScale tweenScale1;
    private TweenScale tweenScale2;

    private List<UIGambleRewardRender> mListGambleRewardRenders;
    private List<GameObject> mGoods;

    private UITreasureStoneIconRenderer mIconRender;

    private TreasureStoneValue mSelectedStone;
    private int mNowType;

    //卡片位置
    private string[] positions = new string[8] { "0,180", "118,140", "166,14", "119,-109", "0,-144", "-119,-109", "-166,14", "-118,140" };
    protected override void Start()
    {
        InitView();
        InitEvent();

        base.Start();
    }
    private void InitView()
    {
        mTop = UnityHelper.GetObject(transform, "Top");
        mCenter = UnityHelper.GetObject(transform, "Center");
        mStone = UnityHelper.GetButton(mTop, "Stone");
        mBack = UnityHelper.GetButton(mTop, "Back");
        mResourceValue = UnityHelper.GetLabel(mTop, "Resource/Value");

        mStart = UnityHelper.GetButton(mCenter, "Start");


        mTips = UnityHelper.GetLabel(mCenter, "Tips");
        mTips.text = ColorConfig.GreenString + "可放入結晶進行抽獎";
        mListGambleRewardRenders = new List<UIGambleRewardRender>();
        mGoods = new List<GameObject>();
        mLuckPlate = UnityHelper.GetObject(mCenter, "LuckPlate");
        mRollPlate = UnityHelper.GetSprite(mLuckPlate, "RollPlate");
        mPointer = UnityHelper.GetSprite(mLuckPlate, "Pointer");
        mLuckPlateBackground = UnityHelper.GetSprite(mLuckPlate, "Background");
        mIconRender = UnityHelper.Get<UITreasureStoneIconRenderer>(mRollPlate, "IconRender");
        List<XmlGemReward> list = XmlModel.GetAll<XmlGemReward>();
        GameObject res = AssetManager.LoadAtModule("GambleRewardRender","TreasureStone");

        // One reward card per entry in positions, each an "x,y" offset on the plate background;
        // card i shows reward row i, so there must be at least as many XmlGemReward rows as
        // positions.
        for (int i = 0; i < positions.Length; i++)
        {
            GameObject go = Instantiate(res) as GameObject;
            string[] str = positions[i].Split(',');
            go.transform.parent = mLuckPlateBackground.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(int.Parse(str[0]), int.Parse(str[1]), 0);
            // This later scale overrides the Vector3.one set above, shrinking each card to 80%.
            go.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            mGoods.Add(go);
            UIGambleRewardRender render = go.GetComponent<UIGambleRewardRender>();
            render.Data = list[i];
            render.eventHandler = OnTypeEvent;
            mListGambleRewardRenders.Add(render);

        }

    }
    private void InitEvent()
    {
        mModel = ModelManager.GetModel("TreasureStoneModel") as ITreasureStoneModel;
        mModel.AddObserver("GAMBLE_STONE_SUCCEED", OnGambleStoneSucceed);
        mModel.AddObserver("GET_GAMBLE_INIT_SUCCEED",OnGetGambleInitSucceed);
        mGlobalModel = ModelManager.GetModel <GlobalModel>();
        mBagModel = ModelManager.GetModel<BagModel>();

        EventDelegate.Add(mStone.onClick, OnClickStone);
        EventDelegate.Add(mBack.onClick, OnClickBack);
        EventDelegate.Add(mStart.onClick, OnClickStart);
        // Clicking the roll plate opens the crystal picker; the picked stone comes back through
        // CloseAddStoneEventHandler.
        UIEventListener.Get(mRollPlate.gameObject).onClick = OnClickAdd;
    }
    private void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GAMBLE_STONE_SUCCEED", OnGambleStoneSucceed);
            mModel.RemoveObserver("GET_GAMBLE_INIT_SUCCEED", OnGetGambleInitSucceed);
        }
        mModel = null;
    }
	//-------------------数据改变事件-----------
    protected override void CommitData()
    {
        // Data holds the crystal fragment total that the controller passes in from CuilianZhi.
        if (mData != null)
        {
            mResourceValue.text = "結晶碎片：" + mData.ToString();
        }
    }
    private void OnTypeEvent(string type, object data)
    {
        // Reward card clicks are re-sent to the owner as CLICK_GAMBLE_REWARD.
        if (onTrigger != null)
        {
            onTrigger("CLICK_GAMBLE_REWARD", data);
        }
    }
    //抽结晶（550）界面时获得的数据事件
    private void OnGetGambleInitSucceed(object data)
    {

    }
	//-------------------点击抽奖---------------------
    private void OnClickStart()
    {
        OnClickGamble();
    }
	//-------------------点击返回---------------------
    private void OnClickBack()
    {
		// Clearing the selection here means the panel reopens with no crystal chosen.
		mSelectedStone = null;
		mIconRender.gameObject.SetActive(false);
		mTips.gameObject.SetActive(true);
        if (onTrigger != null)
        {
            onTrigger("CLOSE_STONE_GAMBLE", null);
        }
    }
    private void OnClickAdd(GameObject obj)
    {
        CommonListPopup.Show(mModel.GambleStoneList, CloseAddStoneEventHandler, transform, "TreasureStoneGambleDetailItemRender","TreasureStone", "選擇結晶");
    }
    private void CloseAddStoneEventHandler(string type, object data)
    {
        // Whatever the popup returns becomes the selection; the icon shows it and the hint is
        // hidden.
        mSelectedStone = data as TreasureStoneValue;
        mIconRender.gameObject.SetActive(true);
        mIconRender.Data = mSelectedStone;
        mTips.gameObject.SetActive(false);
    }
    private void OnGambleStoneSucceed(object data)
    {
        TreasureGambleValue val = data as TreasureGambleValue;
        int flag = -1;
        // UITweener.Begin reuses a TweenRotation already on the pointer, so the finish callback
        // below is added as one-shot (last argument true) and cannot fire again on later spins.
        mTweenRotation = UITweener.Begin<TweenRotation>(mPointer.gameObject, 1.0f);
        mTweenRotation.from = new Vector3(0.0f, 0.0f, 0.0f);
        // The eight slots sit 45 degrees apart; the pointer turns one full circle plus (id - 1)
        // slots in the negative Z direction, e.g. id 3 gives (360 + 2 * 45) * -1 = -450 degrees.
        mTweenRotation.to = new Vector3(0.0f, 0.0f, (360 + (val.id - 1) * 45) * flag);
        mTweenRotation.method = UITweener.Method.EaseOut;
        EventDelegate.Add(mTweenRotation.onFinished, () =>
            {
                int id = val.id;
                XmlGemReward xmlGemReward = XmlModel.Get<XmlGemReward>(id);
                // The reward id picks the result display: ids 2 and 6 show an alert with the
                // fragment amount, 8 a plain alert, 3 and 5 a pack popup whose confirm goes to
                // CloseEventType, and any other id the standard reward popup.
                if (id == 2 || id == 6)
                {
                    LabelAlert.Show(xmlGemReward.info + ":" + val.culianzhi, null);
                }
				else if (id == 8)
				{
					LabelAlert.Show(xmlGemReward.name + "," + xmlGemReward.info, null);
				}
                else if (id == 3 || id == 5)
                {
                    TreasureStoneRewardPopup.Show(val.listvo, CloseEventType, "[ffd800]恭喜你獲得結晶禮包！是否開啟？");
                }
                else
                {
					//抽取到的奖励
				    RewardPopup.Show(val.listvo, null, string.Empty, 95, 0, "確 定");	
                }
                // State is reset only after the spin ends, so OnClickGamble keeps refusing new
                // draws while the pointer turns.
                mModel.IsGambling = false;
                mSelectedStone = null;
                mIconRender.gameObject.SetActive(false);
                // The fragment total from the result is written back to the model, so later reads
                // of CuilianZhi, such as when the controller opens the store, get the new value.
                mModel.CuilianZhi = val.actionResult.exp;
                mResourceValue.text = "結晶碎片：" + mModel.CuilianZhi;
                mTips.gameObject.SetActive(true);

            }, true);
        SubUserInfoController.Show(gameObject.transform, 60, -32, SubUserInfoType.Level, 9, 99924, mModel.CuilianZhi);
    }

    private void CloseEventType(string type, object data)
    {
        // Each DirectValue in the pack is matched to the owned item with the same item_id and used
        // through the bag model in the listed quantity.
        ArrayList list = data as ArrayList;
        for (int i = 0; i < list.Count;i++ )
        {
            DirectValue val = list[i] as DirectValue;
            DirectValue val1 = mGlobalModel.GetDirectByID(val.item_id);
            mBagModel.DoUseDirect(val1.etid, val.num, 0);
        }
                      
    }
    private void OnClickStone()
    {
        if (null != onTrigger)
        {
            onTrigger("OPEN_TREASURE_STONE_STORE", null);
        }

    }
    public void UpdateCuilian(int value)
    {
        mResourceValue.text = "結晶碎片：" + value.ToString();
    }

    private void OnClickGamble()
    {
        // Two guards: no new draw while one is in flight, and none without a chosen crystal.
        if (mModel.IsGambling)
        {
            LabelAlert.Show("正在抽獎中", null);
            return;
        }


        if (null == mSelectedStone)
        {
            LabelAlert.Show("請先選擇一個結晶", null);
            return;
        }
        var data = new ASObject();
        data["etid"] = mSelectedStone.etid;
        mModel.DoGambleStone(data);
        // The flag is set right after sending and cleared in the spin's finish callback.
        mModel.IsGambling = true;
    }
}
