/*
 * Drives the hero association panel: the hero's body art and awakening effect, two association
 * slots (hero and wack), the counts of the two association items, and the hero's power. Data can
 * be set before or after Start. If set before, it is held and committed when Start ends; if set
 * after, the setter commits at once. Clicking a slot goes to Handler, which asks FormationModel to
 * choose or level an association, or opens the reset popup. The model's ChooseUpAssociation and
 * ResetAssociation notifications come back to refresh the slots, counts and power, and the
 * observers added in Start are removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WPFramework;

/// <summary>
/// 英雄協會的MVC控制器
/// </summary>
public class FormationHeroAssociationController : UIAutoCommitBehaviour
{
    #region 成员变量

    //遊戲體
    private GameObject mGoTop;
    private GameObject mGoCenter;

    /// <summary>
    /// 身體
    /// </summary>
    private UITexture mBody;

    /// <summary>
    /// 覺醒特效
    /// </summary>
    private UISprite mAwakeSkillEffect;

    /// <summary>
    /// 覺醒動畫
    /// </summary>
    private UISpriteAnimation mAwakeSkillEffectAni;

    /// <summary>
    /// 資料 FormationItemValue
    /// </summary>
    private FormationItemValue mData;

    /// <summary>
    /// 武將
    /// </summary>
    private UIHeroAssociationItemRenderer mItemHero;

    /// <summary>
    /// 怪人
    /// </summary>
    private UIHeroAssociationItemRenderer mItemWack;

    /// <summary>
    /// 武將件數
    /// </summary>
    private UIGoodsItemRenderer mResourceHeroNum;

    /// <summary>
    /// 怪人件數
    /// </summary>
    private UIGoodsItemRenderer mResourceWackNum;

    /// <summary>
    /// 武將件數
    /// </summary>
    private UILabel mLblResourceHeroNum;

    /// <summary>
    /// 怪人件數
    /// </summary>
    private UILabel mLblResourceWackNum;

    /// <summary>
    /// 战力
    /// </summary>
    private UILabel mLblPower;

    /// <summary>
    /// hpos of the hero whose power was last written directly; OnUpdateHeroPower uses it to choose
    /// between setting the value and tweening it.
    /// </summary>
    private int mNowPos = 0;

    /// <summary>
    /// Model
    /// </summary>
    private FormationModel mModel;
    private GlobalModel mGlobalModel;

    /// <summary>
    /// 初始化
    /// </summary>
    private bool mIsInit;

    /// <summary>
    /// Set through TypeHandler; receives body clicks as "OnClickBody" together with the current
    /// data.
    /// </summary>
    private TypeEventHandler mHandler;
    #endregion

    #region LifeCircle
    /// <summary>
    /// Start is called once
    /// </summary>
    protected override void Start()
    {
        // 公用
        mGoTop = UnityHelper.GetObject(this.transform, "Top");
        mGoCenter = UnityHelper.GetObject(this.transform, "Center");

        //描述按鈕
        EventDelegate.Add(UnityHelper.GetButton(mGoCenter, "Description").onClick, OnClickDesc);

        // model
        mModel = ModelManager.GetModel<FormationModel>();
        mModel.AddObserver("ChooseUpAssociation", OnChooseUpAssociationSucceed);
        mModel.AddObserver("ResetAssociation", OnResetAssociationSucceed);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UPDATE_USER_HERO_POWER", OnUpdateHeroPower);

        //武將角色
        mItemHero = UnityHelper.Get<UIHeroAssociationItemRenderer>(mGoCenter, "Hero");
        mItemHero.eventHandler = Handler;

        //怪人角色
        mItemWack = UnityHelper.Get<UIHeroAssociationItemRenderer>(mGoCenter, "Wack");
        mItemWack.eventHandler = Handler;

        //武將件數
        mResourceHeroNum = UnityHelper.Get<UIGoodsItemRenderer>(mGoTop, "Resource/HeroItems/Item");
        mResourceHeroNum.eventHandler = Handler;

        //怪人件數
        mResourceWackNum = UnityHelper.Get<UIGoodsItemRenderer>(mGoTop, "Resource/WackItems/Item");
        mResourceWackNum.eventHandler = Handler;

        //武將件數
        mLblResourceHeroNum = UnityHelper.GetLabel(mGoTop, "Resource/HeroItems");

        //怪人件數
        mLblResourceWackNum = UnityHelper.GetLabel(mGoTop, "Resource/WackItems");

        //身體
        mBody = UnityHelper.Get<UITexture>(mGoCenter, "Body");

        //覺醒特效
        mAwakeSkillEffect = UnityHelper.GetSprite(mGoCenter, "AwakeSkill/AwakeSkillEffect");

        //覺醒動畫
        mAwakeSkillEffectAni = UnityHelper.Get<UISpriteAnimation>(mGoCenter, "AwakeSkill/AwakeSkillEffect");

        UIEventListener.Get(mBody.gameObject).onClick = OnClickBody;

        // On aspects above 0.6 the center shrinks linearly: an aspect of 0.75 gives a scale of
        // 0.65.
        if (Config.Aspect > 0.6f)
        {
            mGoCenter.transform.localScale = new Vector3(1.4f - Config.Aspect, 1.4f - Config.Aspect, 1.4f - Config.Aspect);
        }

        // 戰力
        mLblPower = UnityHelper.GetLabel(mGoTop, "Power");
        // The y offset reduces to RealHeight - 635, so a screen 960 high puts the label at 325.
        mLblPower.transform.localPosition = new Vector3(-9.4f, 351f + Config.RealHeight - 960f - 46f - 20f + 40f, 0f);

        // mIsInit is set after all lookups, so a Data value set before Start waits until the
        // fields exist.
        mIsInit = true;
        if (mData != null)
        {
            CommitData();
        }
        base.Start();
    }

	private void OnClickBody(GameObject go)
    {
        // Both the data and a handler must be present; otherwise the click is dropped.
        if (mData != null && mHandler != null)
        {
            mHandler("OnClickBody", mData);
        }
    }

    public TypeEventHandler TypeHandler
    {
        get { return mHandler; }
        set { mHandler = value; }
    }
    #endregion

    #region 事件Handler

    /// <summary>
    /// 选择协会成功
    /// </summary>
    /// <param name="data"></param>
    private void OnChooseUpAssociationSucceed(object data)
    {
        // data is expected to be the updated HeroValue; both slots receive it so each redraws its
        // state.
        HeroValue hero = data as HeroValue;
        mItemHero.Data = hero;
        mItemWack.Data = hero;

        //1级为选择协会，大于1为协会升级成功
        if (hero.race_level == 1)
        {
            LabelAlert.Show("選擇協會成功", null);
        }
        else if (hero.race_level > 1)
        {
            LabelAlert.Show("協會升級成功", null);
        }

        // 更新全局武将存储信息，清除缓存
        mGlobalModel.UpdateHero(hero);
        // The cache is invalidated only after GlobalModel holds the new hero, and it is keyed by
        // htid.
        HeroHelper.InvalidateAttributeCache(hero.htid);

        UpdateItemNum();
    }
    private void OnResetAssociationSucceed(object data)
    {
        HeroValue hero = data as HeroValue;
        mItemHero.Data = hero;
        mItemWack.Data = hero;

        LabelAlert.Show("重置協會成功", null);

        // The model has already written the hero into GlobalModel; its cached attributes are
        // cleared here.
        HeroHelper.InvalidateAttributeCache(hero.htid);

        UpdateItemNum();
    }

    /// <summary>
    /// 改变协会资源数量
    /// </summary>
    private void UpdateItemNum()
    {
        // Item 12134 feeds the hero count and 12135 the wack count; a missing record counts as 0.
        int num1 = mGlobalModel.GetDirectByID(12134) == null ? 0 : mGlobalModel.GetDirectByID(12134).num;
        int num2 = mGlobalModel.GetDirectByID(12135) == null ? 0 : mGlobalModel.GetDirectByID(12135).num;
        mLblResourceHeroNum.text = num1.ToString();
        mLblResourceWackNum.text = num2.ToString();

        // One ResourceValue is reused: its id and num are changed after the first ToValue call.
        ResourceValue res = new ResourceValue();
        res.bid = 6;
        res.ctype = "item_consume";
        res.id = 12134;
        res.num = num1;
        mResourceHeroNum.Data = res.ToValue();

        res.id = 12135;
        res.num = num2;
        mResourceWackNum.Data = res.ToValue();

        // Power is refreshed at the end of every count update, so choose, reset and CommitData all
        // redraw it.
        OnUpdateHeroPower();
    }

    /// <summary>
    /// The label stays hidden while mData is not set. The value tweens only when the hero at the
    /// same hpos changes to a nonzero power; a different hpos or a power of 0 is set directly, so
    /// the count never animates from another hero's value.
    /// </summary>
    private void OnUpdateHeroPower(object Data = null)
    {
        FormationItemValue item = mData;
        mLblPower.gameObject.SetActive(false);
        if (item == null)
        {
            return;
        }
        // Only the first entry whose pos equals the hero's hpos is used; with no match or an empty
        // list, the label stays hidden.
        List<UserHeroPowerValue> list = GlobalModel.GetUser().heroPower;
        if (list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].pos == item.hpos)
                {
                    mLblPower.gameObject.SetActive(list[i].power > 0);
                    if (list[i].power == 0 || mNowPos != item.hpos)
                    {
                        mLblPower.text = list[i].power.ToString();
                        mNowPos = item.hpos;
                    }
                    else
                    {
                        UITweenLongNumber.Begin(mLblPower, list[i].power, .5f);
                    }
                    break;
                }
            }
        }
    }
    #endregion
    #region 销毁

    /// <summary>
    /// OnDestroy
    /// </summary>
    void OnDestroy()
    {
        // The null checks cover a destroy that happens before Start assigned the models.
        if (mModel != null)
        {
            mModel.RemoveObserver("ChooseUpAssociation", OnChooseUpAssociationSucceed);
            mModel.RemoveObserver("ResetAssociation", OnResetAssociationSucceed);
        }
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UPDATE_USER_HERO_POWER", OnUpdateHeroPower);
        }
    }

    #endregion
    #region 视图事件回调
    /// <summary>
    /// 子项事件处理Handler
    /// </summary>
    /// <param name="name"></param>
    /// <param name="data"></param>
    private void Handler(string name, object data)
    {
        if (name == "OnClickChoose")
        {//點擊武將/怪人框
            UIHeroAssociationItemRenderer render = data as UIHeroAssociationItemRenderer;
            HeroValue hero = render.Data as HeroValue;
            // race_level 0 means no association yet, so either slot starts one.
            if (hero.race_level == 0)
            {//選擇協會(未選擇)
                mModel.DoChooseUpAssociation(hero.htid, render.type);
            }
            else if (hero.race_type == render.type)
            {//選擇協會(相同協會)
                // 50 is the level cap; at or above it, only an alert is shown.
                if (hero.race_level >= 50)
                {
                    LabelAlert.Show("協會職位已滿級");
                    return;
                }
                mModel.DoChooseUpAssociation(hero.htid, render.type);
            }
            else
            {//選擇協會(不同協會，重置)
                // The reset refund is read from the config row for the current race_level, with
                // the column picked by the current race_type (1 for the hero column, otherwise
                // wack). Entries are separated by '|' and each is "bid,id,num", so "a,b,c|d,e,f"
                // gives two resources.
                XmlAssociation xmlData = XmlModel.Get<XmlAssociation>(hero.race_level);
                string str = hero.race_type == 1 ? xmlData.yingxiong_reset : xmlData.guairen_reset;
                string[] itemStr = str.Split('|');
                List<ResourceValue> list = new List<ResourceValue>();
                for (int i = 0; i < itemStr.Length; i++)
                {
                    string[] itemStr2 = itemStr[i].Split(',');
                    ResourceValue res = new ResourceValue();
                    res.bid = int.Parse(itemStr2[0]);
                    res.id = int.Parse(itemStr2[1]);
                    res.num = int.Parse(itemStr2[2]);
                    list.Add(res);
                }
                // 協會標記彈窗
                FormationHeroAssociationResetPopup.Show(list, delegate { mModel.DoResetAssociation(hero.htid); }, "重置標記後將會返回以下材料");
            }
            // Handled clicks return here so they are not also checked against ITEM_CLICK.
            return;
        }

        // 下方提示框
        if (name == UIGoodsItemRenderer.ITEM_CLICK)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }
    #endregion
    #region 公开接口

    /// <summary>
    /// 刷新
    /// </summary>
    protected override void CommitData()
    {
        // Reads item.hero, so mData must be non-null when this runs.
        FormationItemValue item = mData;
        XmlHero hero = XmlModel.Get<XmlHero>(item.hero.hero_id);
        //武将身体
        mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));
        mBody.gameObject.SetActive(true);
        // The effect is hidden first, then shown again by any awaken_eff entry that qualifies.
        mAwakeSkillEffect.gameObject.SetActive(false);
        if (!string.IsNullOrEmpty(hero.awaken_eff))
        {
            // awaken_eff holds "level,name" entries separated by '|'. Each entry whose level is at
            // or below awaken_lv loads its atlas in turn, so the last qualifying one wins: with
            // "3,a|6,b", awaken_lv 4 shows a and awaken_lv 7 shows b.
            string[] itemStr = hero.awaken_eff.Split('|');
            for (int i = 0; i < itemStr.Length; i++)
            {
                string[] itemStr2 = itemStr[i].Split(',');
                if (item.hero.awaken_lv >= int.Parse(itemStr2[0]))
                {
                    mAwakeSkillEffect.gameObject.SetActive(true);
                    string path = AssetURI.GetUIEffectsPath("AwakeSkill_" + itemStr2[1]);
                    UIAtlas atlas = AssetManager.Load<UIAtlas>(path);
                    mAwakeSkillEffect.atlas = atlas;
                    mAwakeSkillEffect.MakePixelPerfect();
                    mAwakeSkillEffectAni.RebuildSpriteList();
                }
            }
        }
        else
        {
            mAwakeSkillEffect.gameObject.SetActive(false);
        }
        mItemHero.Data = item.hero;
        mItemWack.Data = item.hero;

        UpdateItemNum();
        //CommitData
        base.CommitData();
    }

    /// <summary>
    /// 協會說明介面
    /// </summary>
    private void OnClickDesc()
    {
        ExplainPopup.Show("1.英雄可以加入不同的協會，並使用對應的協會標記升級協會職位等級\n2.英雄只能加入一個協會，加入後可以獲得協會屬性加成\n英雄可以重新選擇協會，重新選擇協會之前消耗的協會標記將會返回大部分");
    }

    /// <summary>
    /// 用於設置數據
    /// </summary>
    public FormationItemValue Data
    {
        get { return mData; }
        set
        {
            // After Start, setting Data commits immediately; before Start, the value waits for
            // Start to commit it.
            mData = value;
            if (mIsInit)
            {
                CommitData();
            }
        }
    }
    #endregion
    #region Static Method
    #endregion
}
