/*
 * VIP daily welfare screen. Start lays out the widgets for the screen height, registers observers
 * on VipWelfareModel and requests the welfare data. The data callback fills the reward list and
 * title, and both callbacks enable the claim button unless rewardStatue is 2. OnDestroy removes
 * both observers so the shared model stops calling this screen after it is destroyed, and the
 * prerogative button opens RechargePopup.
 */
using UnityEngine;

    public class VipWelfareController : UIScriptBehaviour
{
    //福利描述界面
    private GameObject mVipWelfare;
    private GameObject mVipWelfareDesc;

    private UIButton mGetWelfare;
    private UIButton mVipPrerogative;

    private UIPanel mListPanel;
    private UIListContent mListContent;

    private VipWelfareModel mVipWelfareModel;
    
    private UILabel mVipWelfareLevelTitle;

    UITexture mGirl;

    protected override void Start()
    {
        InitView();
        InitEvent();
    }

    void Update()
    {

    }

    void OnDestroy()
    {
        if (mVipWelfareModel != null)
        {
            mVipWelfareModel.RemoveObserver("get_vip_welfare_data_success", OnGetVipWelfareDataSuccess);
            mVipWelfareModel.RemoveObserver("get_vip_welfare_reward_success", OnGetVipWelfareSuccess);
        }
    }

    private void InitView()
    {
        mVipWelfare = UnityHelper.GetObject(transform, "VipWelfare");
        mVipWelfareDesc = UnityHelper.GetObject(transform, "Description");
        mGetWelfare = UnityHelper.GetButton(transform, "VipWelfare/GetWelfare");
        mVipPrerogative = UnityHelper.GetButton(transform, "Description/VipPrerogative");
        mListPanel = UnityHelper.Get<UIPanel>(transform, "VipWelfare/ScrollPanel");
        mVipWelfareLevelTitle = UnityHelper.GetLabel(transform, "VipWelfare/Title/Label");
        mGirl = UnityHelper.Get<UITexture>(transform, "Girl");

        // The list is the first UIListContent found under the scroll panel.
        mListContent = mListPanel.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("VipWelfareItemRenderer", "VipWelfare");
        layout();
    }

    private void InitEvent()
    {
        mVipWelfareModel = ModelManager.GetModel<VipWelfareModel>();
        mVipWelfareModel.AddObserver("get_vip_welfare_data_success", OnGetVipWelfareDataSuccess);
        mVipWelfareModel.AddObserver("get_vip_welfare_reward_success", OnGetVipWelfareSuccess);
        EventDelegate.Add(mGetWelfare.onClick, OnClickGetWelfareReward);
        EventDelegate.Add(mVipPrerogative.onClick, OnClickVipPrerogative);
        // Requested after both observers are registered, so the success notification reaches this
        // screen.
        mVipWelfareModel.DoGetVipWelfareData();
    }

    private void OnGetVipWelfareDataSuccess(object data)
    {
        // The model sets 2 after a successful claim; that value disables the button, and any other
        // value enables it.
        mGetWelfare.isEnabled = mVipWelfareModel.rewardStatue == 2 ? false : true;
        mListContent.DataProvider = mVipWelfareModel.vipWelfareRewardCollection;
        UserValue user = GlobalModel.GetUser();
        // Levels 0 and below show the VIP1 title, which matches the model's use of level 1 rewards
        // for them.
        if (user.vip_lv <= 0)
        {
            mVipWelfareLevelTitle.text = "VIP1 每日福利";
        }
        else
        {
            mVipWelfareLevelTitle.text = "VIP" + user.vip_lv + "每日福利";
        }
    }

    private void OnGetVipWelfareSuccess(object data)
    {
        mGetWelfare.isEnabled = mVipWelfareModel.rewardStatue == 2 ? false : true;
    }

    private void OnClickGetWelfareReward()
    {
        // Users with no VIP level get an alert, and no request is sent.
        if (GlobalModel.GetUser().vip_lv <= 0)
        {
            LabelAlert.Show("成為VIP玩家可每日領取福利哦！",null);
            return;
        }
        mVipWelfareModel.DoGetVipWelfareReward();
    }
    private void OnClickVipPrerogative()
    {
        RechargePopup.Show(2, null);
    }

    private void layout()
    {
        // Positions derive from Config.RealHeight; e.g. a height of 1136 puts the welfare panel at
        // y -855, the girl at y -468 and the description at y -388.
        mVipWelfare.transform.localPosition = new Vector3(0, -Config.RealHeight + 281, 0);
        mGirl.transform.localPosition = new Vector3(160, -Config.RealHeight / 2 + 100, 0);
        mVipWelfareDesc.transform.localPosition = new Vector3(-205, -Config.RealHeight / 2 + 180, 0);
        // An aspect above 0.7 shrinks the description to 80% and moves it 30 units lower, e.g. to
        // y -418 at height 1136.
        if (Config.Aspect > 0.7f)
        {
            mVipWelfareDesc.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            mVipWelfareDesc.transform.localPosition = new Vector3(-205, -Config.RealHeight / 2 + 150, 0);
        }
    }
}
