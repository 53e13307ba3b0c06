/*
 * Hosts the dragon screen's four tabs (hero breakdown, equipment breakdown, hero exchange, recast)
 * and routes server results to reward popups. Start builds the tabs and wires their change
 * handlers, then applies the static OPEN_FLAG, which callers set before opening the screen. Each
 * tab handler shows one sub-panel and cleans or destroys the others; the hero-exchange panel is
 * instantiated on demand and destroyed when another tab is picked. DragonModel notifications set
 * mType and, for breakdown, mData, and OnEffectFinish2 reads both to choose which popup to show.
 * OnEffect and OnEffect2 chain UpdateManager timers that end in OnEffectFinish and
 * OnEffectFinish2.
 */
using System.Collections;
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// 神龍控制器。
/// </summary>
public class DragonController : Controller
{
    /// <summary>
    /// 從外部打開的時候，確定標籤頁面ture(1和2)。1默認，2打開裝備分解頁面.
    /// </summary>
    public static int OPEN_FLAG = 1;

    /// <summary>
    /// 標籤頁面_分解。
    /// </summary>
    private UIToggle mTabSmelt;
    private UIToggle mTabEquipSmelt;
    private UIToggle mTabHeroExchange;
    private UIToggle mTabRecast;

    private DragonRecastController mDragonRecast; //重鑄控制器
    private DragonSmeltController mDragonSmelt;//分解控制器
    private GameObject mHeroExchangeGO;

    private Transform mBoxPanel; //消耗動畫面板
    private UIWidget mBox;
    private Transform mDragonEffect;//動畫效果面板
    private UISpriteAnimation mEffect;
    private UISpriteAnimation mEffect2;
    private int mType; //1:分解，2：重鑄
    /// <summary>
    /// Only read when mType is 1, where it is cast back to List&lt;ResourceValue&gt;.
    /// </summary>
    private object mData; //分解后結果集
    private DragonModel mDragonModel;

    private UIButton mBtnForge;

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        mDragonModel = ModelManager.GetModel<DragonModel>();
        // Both observers are removed in OnDestroy. IsStartRecastResult arrives only for a
        // confirmed recast; the preview result goes to DragonRecastController instead.
        mDragonModel.AddObserver("StartSmeltResult", OnStartSmeltResult);
        mDragonModel.AddObserver("IsStartRecastResult", OnIsStartRecastResult);

        Transform Border = UnityHelper.Get<Transform>(transform, "Border");

        UIGrid grid = UnityHelper.Get<UIGrid>(Border, "Tab/Grid");
        mTabSmelt = ToggleTabController.Show(grid.transform, "英雄分解", 1, 156, 66);
        mTabEquipSmelt = ToggleTabController.Show(grid.transform, "裝備分解", 1, 156, 66);
        mTabHeroExchange = ToggleTabController.Show(grid.transform, "英雄置換", 1, 156, 66);
        mTabRecast = ToggleTabController.Show(grid.transform, "重鑄", 1, 156, 66);

        grid.repositionNow = true;

        SubUserInfoController.Show(gameObject.transform, 60, -32, SubUserInfoType.Normal);

        mDragonRecast = UnityHelper.Get<DragonRecastController>(transform, "DragonRecast");
        mDragonSmelt = UnityHelper.Get<DragonSmeltController>(transform, "DragonSmelt");

        mDragonEffect = UnityHelper.Get<Transform>(transform, "DragonEffect");
        mDragonEffect.gameObject.SetActive(false);
        mEffect = UnityHelper.Get<UISpriteAnimation>(mDragonEffect, "EffectPnl/Effect");
        mEffect2 = UnityHelper.Get<UISpriteAnimation>(mDragonEffect, "EffectPnl2/Effect2");
        mEffect2.gameObject.SetActive(false);

        // Each handler also runs when its tab is switched off, so every one checks its own
        // toggle's value first.
        EventDelegate.Add(mTabRecast.onChange, OnRecast); //标签切换
        EventDelegate.Add(mTabSmelt.onChange, OnSmelt);
        EventDelegate.Add(mTabEquipSmelt.onChange, OnEquipSmelt);
        EventDelegate.Add(mTabHeroExchange.onChange, OnHeroExchange);

        mBoxPanel = UnityHelper.Get<Transform>(transform, "BoxPanel");
        mBoxPanel.gameObject.SetActive(false);
        mBox = UnityHelper.Get<UIWidget>(mBoxPanel, "Sprite");
        mBox.height = (int)Config.RealHeight;
        // Set after the change handlers are attached, so the default tab goes through OnSmelt.
        mTabSmelt.value = true;

        mBtnForge = UnityHelper.GetButton(transform, "Border/BtnForge");
        EventDelegate.Add(mBtnForge.onClick, OnClickForgeEquip);
        XmlOpenConditions nXmlOpenConditions = XmlModel.Get<XmlOpenConditions>("ForgeEquip");
        // A missing config counts as unlocked. The sprite only changes the button's look;
        // OnClickForgeEquip repeats the same level check before opening the module.
        if (nXmlOpenConditions != null && GlobalModel.GetUser().level < nXmlOpenConditions.open_point)
            mBtnForge.normalSprite = "forge_btn_disable";
        else
            mBtnForge.normalSprite = "forge_btn";

        base.Start();

        // Applied after the default selection, so for 2, 3 or 4 the hero-breakdown tab is switched
        // off and the requested tab on.
        if (OPEN_FLAG == 2)
        {
            mTabSmelt.value = false;
            mTabEquipSmelt.value = true;
            mTabHeroExchange.value = false;
            mTabRecast.value = false;
        }
        else if (OPEN_FLAG == 3)
        {
            mTabSmelt.value = false;
            mTabEquipSmelt.value = false;
            mTabHeroExchange.value = true;
            mTabRecast.value = false;
        }
        else if (OPEN_FLAG == 4)
        {
            mTabSmelt.value = false;
            mTabEquipSmelt.value = false;
            mTabHeroExchange.value = false;
            mTabRecast.value = true;
        }
        OPEN_FLAG = 1;
    }

    protected override void OnDestroy()
    {
        // The null check makes a second call do nothing. It also removes all three effect timers
        // so none of them fires after this controller is gone.
        if (mDragonModel != null)
        {
            OPEN_FLAG = 1;
            mDragonModel.RemoveObserver("StartSmeltResult", OnStartSmeltResult);
            mDragonModel.RemoveObserver("IsStartRecastResult", OnIsStartRecastResult);
            UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
            UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish2);
            UpdateManager.GetInstance().RemoveTimerHandler(OnEffect2);
            mDragonModel = null;
        }

        base.OnDestroy();
    }

    /// <summary>
    /// 重鑄動畫.
    /// </summary>
    /// <param name="data">Data.</param>
    void OnIsStartRecastResult(object data)
    {
        // The confirmed recast goes straight to the result popup. OnEffectFinish2 reads the
        // rewards DragonModel stored, not this notification's data, which is null.
        mType = 2;
        OnEffectFinish2();
    }

    /// <summary>
    /// 分解動畫.
    /// </summary>
    /// <param name="data">Data.</param>
    void OnStartSmeltResult(object data)
    {
        // The reward list is kept in mData for OnEffectFinish2, which casts it back to
        // List<ResourceValue>.
        mType = 1;
        mData = data;
        OnEffectFinish2();
    }

    /// <summary>
    /// 播放動畫效果.
    /// </summary>
    void OnEffect()
    {
        mDragonEffect.gameObject.SetActive(true);
        mDragonSmelt.SetVistable(false);

        mDragonRecast.SetVistable(false);

        mBoxPanel.gameObject.SetActive(true);
        mEffect.Play();

        // The delay scales with the frame rate: at 30 frames per second it is 30 × 0.07 = 2.1
        // seconds.
        float durationTime = mEffect.framesPerSecond * 0.07f; //动画时间
        UpdateManager.GetInstance().AddTimerHandler(OnEffectFinish, durationTime, -1);

        // The second effect starts 0.2 seconds later. OnEffect2 removes this timer itself so it
        // runs once.
        UpdateManager.GetInstance().AddTimerHandler(OnEffect2, 0.2f, -1);
    }

    void OnEffect2()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(OnEffect2);
        mEffect2.gameObject.SetActive(true);
        mEffect2.Play();
        // Same rule with a factor of 0.1: at 20 frames per second the result popup follows after
        // 20 × 0.1 = 2 seconds.
        float durationTime = mEffect2.framesPerSecond * 0.1f; //动画时间
        UpdateManager.GetInstance().AddTimerHandler(OnEffectFinish2, durationTime, -1);
    }

    /// <summary>
    /// 分解成功后结果展示（弹出框）.
    /// </summary>
    void OnEffectFinish2()
    {
        // The two branches are separate checks on mType. Any other value, including the initial 0,
        // shows nothing.
        if (mType == 1) //分解
        {
            List<ResourceValue> list = (List<ResourceValue>)mData;
            RewardPopup.Show(list, null, "[ffd800]本次分解獲得：", 95);
            mDragonSmelt.SetVistable(true);
            mDragonSmelt.OnStartSmeltResult();
        }
        if (mType == 2)//重铸
        {
            ArrayList list = new ArrayList();
            // DragonModel's rewards end with the recast item it appended, so that item is listed
            // too. Every entry is added, even when ToValueByBID returns null.
            for (int i = 0; i < mDragonModel.Rewards.Count; i++)
            {
                object value = mDragonModel.Rewards[i].ToValueByBID();
                list.Add(value);
            }
            DragonRewardPopupController.Show(list, "[ffd800]重鑄完成！成功回收如下資源：", false);
            mDragonRecast.SetVistable(true);
            mDragonRecast.OnIsStartRecastResult();
        }
    }

    /// <summary>
    /// 播放动画完成.
    /// </summary>
    void OnEffectFinish()
    {
        // The timer handler removes itself only once it finds the animation playing. It then
        // rewinds and pauses the animation so the next OnEffect starts from the first frame.
        if (mEffect.isPlaying)
        {
            mEffect.ResetToBeginning();
            mEffect.Pause();
            UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
        }
    }

    /// <summary>
    /// 重铸.
    /// </summary>
    void OnRecast()
    {
        if (mTabRecast.value)
        {
            // Destroys the hero-exchange instance; AddHeroExchange rebuilds it when that tab is
            // chosen again.
            RemoveHeroExchange();
            mDragonRecast.gameObject.SetActive(true);
            mDragonSmelt.Clean();
            mDragonSmelt.gameObject.SetActive(false);
        }
    }

    /// <summary>
    ///  英雄分解.
    /// </summary>
    void OnSmelt()
    {
        if (mTabSmelt.value)
        {
            RemoveHeroExchange();
            // Clean resets the recast selection, cost and buttons before the panel is hidden.
            mDragonRecast.Clean();
            mDragonRecast.gameObject.SetActive(false);

            mDragonSmelt.Clean();
            // ObdenixType selects what the breakdown panel lists: 7 for heroes, 1 for equipment.
            mDragonSmelt.ObdenixType = 7;
            mDragonSmelt.gameObject.SetActive(true);
        }
    }

    void OnEquipSmelt()
    {
        if (mTabEquipSmelt.value)
        {
            RemoveHeroExchange();
            mDragonRecast.Clean();
            mDragonRecast.gameObject.SetActive(false);

            mDragonSmelt.Clean();
            mDragonSmelt.ObdenixType = 1;
            mDragonSmelt.gameObject.SetActive(true);
        }
    }

    void OnHeroExchange()
    {
        if (mTabHeroExchange.value)
        {
            mDragonRecast.Clean();
            mDragonRecast.gameObject.SetActive(false);

            mDragonSmelt.Clean();
            mDragonSmelt.gameObject.SetActive(false);
            // Built after both other panels are hidden. A new instance is created only if none
            // exists.
            AddHeroExchange();
        }
    }

    void OnClickForgeEquip()
    {
        XmlOpenConditions nXmlOpenConditions = XmlModel.Get<XmlOpenConditions>("ForgeEquip");
        // The alert text joins the config's name and point_out strings.
        if (nXmlOpenConditions != null && GlobalModel.GetUser().level < nXmlOpenConditions.open_point)
            LabelAlert.Show(nXmlOpenConditions.name + nXmlOpenConditions.point_out);
        else
        {
            ModuleManager.Show("ForgeEquip");
        }
    }

    void AddHeroExchange()
    {
        // Reused while it exists. RemoveHeroExchange nulls the field so that a fresh copy is made
        // next time.
        if (mHeroExchangeGO == null)
        {
            GameObject go = AssetManager.LoadAtModule("HeroExchangeModule", "HeroExchange");
            mHeroExchangeGO = Instantiate(go) as GameObject;
            // Parented under this controller with zero offset and unit scale, so it takes this
            // screen's layout.
            mHeroExchangeGO.transform.parent = this.transform;
            mHeroExchangeGO.transform.localPosition = Vector3.zero;
            mHeroExchangeGO.transform.localScale = Vector3.one;
        }
    }

    void RemoveHeroExchange()
    {
        if (mHeroExchangeGO != null)
        {
            Destroy(mHeroExchangeGO);
            mHeroExchangeGO = null;
        }
    }
}
