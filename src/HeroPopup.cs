/*
 * Shows one reusable hero detail popup. Static Show stores the hero, the button flags, the
 * callback and the view type on the single live instance. CommitData then fills the body render
 * and the attribute, skill, union, awaken-skill and description parts from the hero's XmlHero
 * config. Bottom buttons are rebuilt from a '|'-separated flag string; clicking one sends a
 * matching event name through the callback and closes the popup. Close clears the callback, the
 * data and the static instance, so the next Show builds a new object.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class HeroPopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// Owner views compute attributes from the hero. Other views use the attributes and active
    /// union ids passed to Show, and never show the awake button.
    /// </summary>
    public enum Type
    {
        Owner,              /// 自己的英雄
        Other,              /// 别人的英雄
    }

    /// <summary>
    /// The one open popup. Show refills it while it is set, and Close clears it.
    /// </summary>
    private static HeroPopup mInstance = null;

    /// 更换
    public const string Replace = "Replace";
    /// 進階
    public const string Relive = "Relive";
    /// 培養 [修改為強化]
    public const string Strengthen = "Strengthen";             
    /// 返回
    public const string Back = "Back";
    /// 下阵
    public const string Setdown = "Setdown";
    /// 常规单个按钮
    public const string Normal = "Replace";
    /// 掉落查询界面的强化按钮
    public const string DropSearch = "DropSearch";

    /// 身体渲染
    private UIHeroBodyRender mBodyRender;

    /// 英雄属性
    private PartHeroPopup.HeroAttribute mAttribute;

    /// 技能
    private PartHeroPopup.HeroSkill mSkill;

    /// 羁绊
    private PartHeroPopup.HeroUnion mUnion;

    /// 觉醒技能
    private PartHeroPopup.HeroAwakeSkill mAwakeSkill;

    /// 描述
    private PartHeroPopup.HeroDescription mDescription;

    /// <summary>
    /// Panel for the hero's awaken_skill list. It stays hidden unless CommitData finds a non-empty
    /// list.
    /// </summary>
    private AwakeHeroSkillDesc mAwakeHeroSkill;

    /// 觉醒按钮
    private UIButton mBtnAwake;

    /// 闪亮
    private UIAnimation mShine;

    /// <summary>
    /// Lock marker on the awake button, shown while the user's level is below the open point.
    /// </summary>
    private GameObject mOpenFlag;

    /// <summary>
    /// Shows the required level on the locked awake button.
    /// </summary>
    private NumberSprite mNumber;

    /// 按钮组
    private UIGrid mButtonGrid;

    /// 按钮列表
    private List<GameObject> mButtons;

    /// 问号按钮
    private UIButton mQuestionButton;

    /// 播放动态声音
    private UISprite mSound;

    /// 查看英雄属性详情
    private UISprite mDetail;
    /// <summary>
    /// Fragment count label in the form "owned/needed", colored by whether enough fragments are
    /// owned.
    /// </summary>
    private UILabel mLblPiece;



    /// 交互事件
    private TypeEventHandler Handler;

    /// 创建按钮标识
    private string mFlags;

    /// 英雄数据
    private HeroValue mData;

    /// 计算好的属性数据
    private AttributeValue mAttData;

    /// 羁绊数据
    private List<int> mUnionData;

    /// 界面状态
    private Type mType;
	
	/// <summary>
	/// InitView must run before InitEvent, because InitEvent reads mBtnAwake, mOpenFlag, mShine and
	/// mNumber, which InitView looks up.
	/// </summary>
	protected override void Start ()
	{
        InitView();
        InitEvent();

        base.Start();
	}
	
    private void InitView()
    {
        UIPanel panel = UnityHelper.Get<UIPanel>(transform, "Panel");
        Vector4 rect = panel.baseClipRegion;
        // The clip height is the screen height minus 124, centred against a 1012-high layout. With
        // RealHeight 1136 the height is 1012, rect.y is 0 and the panel sits at y 16. With 960 the
        // height is 836, rect.y is 88 and the panel moves to y -72.
        rect.w = Config.RealHeight-124;
        rect.y = (1012 - rect.w)/2;
        panel.baseClipRegion = rect;
        panel.transform.localPosition = new Vector3(0, -rect.y+16, 0);

        UIWidget outline = UnityHelper.Get<UIWidget>(transform, "Outline");
        // The outline follows the clip height so the frame matches the visible area.
        outline.height = (int)rect.w;

        UIListScrollView scrollView = panel.GetComponent<UIListScrollView>();
        scrollView.BoundsMax = new Vector3(0, 496.5f, 0);

        UISprite bg = UnityHelper.GetSprite(transform, "Background");
        bg.height = (int)Config.RealHeight;
        
        mAttribute = UnityHelper.Get<PartHeroPopup.HeroAttribute>(panel, "HeroInfo");
        mSkill = UnityHelper.Get<PartHeroPopup.HeroSkill>(panel, "LayoutBox/Skill");
        mUnion = UnityHelper.Get<PartHeroPopup.HeroUnion>(panel, "LayoutBox/Union");
        mAwakeSkill = UnityHelper.Get<PartHeroPopup.HeroAwakeSkill>(panel, "LayoutBox/AwakeSkill");
        mDescription = UnityHelper.Get<PartHeroPopup.HeroDescription>(panel, "LayoutBox/Description");

        mButtonGrid = UnityHelper.Get<UIGrid>(transform, "Border/Bottom");
        mButtons = new List<GameObject>();

        // The body render is instantiated into the scroll panel, so it scrolls with the details,
        // at a fixed local position.
        GameObject layout = AssetManager.LoadAtControls("HeroBodyRender");
        GameObject instance = UnityEngine.Object.Instantiate(layout) as GameObject;
        instance.transform.parent = panel.transform;
        instance.transform.localScale = Vector3.one;
        instance.transform.localPosition = new Vector3(-135, 263, 0);
        mBodyRender = instance.GetComponent<UIHeroBodyRender>();

        mAwakeHeroSkill = UnityHelper.Get<AwakeHeroSkillDesc>(panel, "LayoutBox/AwakeHeroSkill");
        mAwakeHeroSkill.gameObject.SetActive(false);
        
        mBtnAwake = UnityHelper.GetButton(panel.gameObject, "BtnAwake");
        mShine = UnityHelper.Get<UIAnimation>(mBtnAwake, "Shine");
        mOpenFlag = UnityHelper.GetObject(mBtnAwake, "OpenFlag");
        mNumber = UnityHelper.Get<NumberSprite>(mBtnAwake, "Number");
        mNumber.autoMakePixelPerfect = false;

        mSound = UnityHelper.GetSprite(mAttribute, "Sound");
        UIEventListener.Get(mSound.gameObject).onClick = OnPlaySound;

        mDetail = UnityHelper.GetSprite(mAttribute, "Detail");
        UIEventListener.Get(mDetail.gameObject).onClick = OnClickDetail;

        mLblPiece = UnityHelper.GetLabel(transform, "Panel/HeroInfo/Piece");
        // Plays the hero's voice once when the view is built. This reads mData, so Show must have
        // set the hero before Start runs.
        OnPlaySound(null);
    }

    private void InitEvent()
    {
        // 顶部关闭按钮
        UIButton btn = UnityHelper.GetButton(transform, "Border/Top/Close");
        EventDelegate.Add(btn.onClick, new EventDelegate.Callback(Close));

        // 掉落查询
        mQuestionButton = UnityHelper.GetButton(transform, "Border/Top/Question");
        EventDelegate.Add(mQuestionButton.onClick, Question);

        //觉醒按钮
        EventDelegate.Add(mBtnAwake.onClick, OnClickAwake);

        // 觉醒开启条件判断
        XmlOpenConditions xml = XmlModel.Get<XmlOpenConditions>("Awake");
        // A missing "Awake" condition counts as open. Otherwise a user below open_point sees the
        // disabled icon, the lock flag and the required level instead of the shine.
        if (xml != null && GlobalModel.GetUser().level < xml.open_point)
        {
            mBtnAwake.normalSprite = "awake_icon_disable";
            mOpenFlag.SetActive(true);
            mShine.gameObject.SetActive(false);
            mNumber.gameObject.SetActive(true);
            mNumber.Number = xml.open_point.ToString();
        }
        else
        {
            mBtnAwake.normalSprite = "awake_icon";
            mOpenFlag.SetActive(false);
            mShine.gameObject.SetActive(true);
            mNumber.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 点击觉醒按钮
    /// </summary>
    private void OnClickAwake()
    {
        // The open condition is checked again on click, because the click handler is registered
        // whether or not the icon looks disabled.
        XmlOpenConditions xml = XmlModel.Get<XmlOpenConditions>("Awake");
        // 打开条件
        if (xml != null && GlobalModel.GetUser().level < xml.open_point)
        {
            LabelAlert.Show(xml.name + xml.point_out, null);
            return;
        }
        // All three hero limits must be met: level 70, relive level 5 and quality 5. For example,
        // a level 80 hero at relive 4 is refused.
        if (mData.hero_level < 70 || mData.relive_level < 5 || mData.qua < 5)
        {
            LabelAlert.Show("5星英雄，且達到70級以及進階+5才可進行突破", null);
            return;
        }

        // The awake module is told which hero to use through the model's HeroTid before it is
        // shown, and then this popup closes.
        IAwakeModel model = ModelManager.GetModel("AwakeModel") as IAwakeModel;
        model.HeroTid = mData.htid;
        ModuleManager.Show("Awake");
        Close();
    }

    protected override void CommitData()
    {
        // Only the hero-dependent parts are skipped when mData is null; the button rebuild below
        // still runs.
        if (mData != null)
        {
            XmlHero heroCfg = XmlModel.Get<XmlHero>(mData.hero_id);

            // 羁绊列表
            var unions = HeroHelper.GetHeroUnions(mData, mType == Type.Owner);

            // 觉醒技能
            var awakeSkills = HeroHelper.GetHeroAwakeSkills(mData.hero_id, mData.relive_level);

            // 属性
            var attribute = mType == Type.Other ? mAttData : HeroHelper.CalculateAttribute(mData);

            // By C# precedence this is (the Replace flag is present and config quality is at least
            // 5) or the hero is on (is_on == 1). The button also needs Config.Awaken and a view
            // that is not Other.
            bool awake = mFlags.IndexOf(Replace) != -1 && heroCfg.quality >= 5 || mData.is_on == 1;
            mBtnAwake.gameObject.SetActive(Config.Awaken && awake && mType != Type.Other);

            // For Other views, each union is marked active only if its id is in the list passed to
            // Show.
            if (mType == Type.Other && mUnionData != null)
            {
                mBtnAwake.gameObject.SetActive(false);
                
                for (int i = 0; i < unions.Count; ++i)
                {
                    unions[i].isActive = mUnionData.IndexOf(unions[i].id) != -1;
                }
            }

            // 属性
            mAttribute.Attribute = attribute;
            mAttribute.Data = mData;
            mBodyRender.Data = mData;

            // 技能
            ASObject normalSkill = new ASObject();
            normalSkill["skillid"] = heroCfg.normalskill_id;
            normalSkill["heroData"] = mData;
            ASObject rageSkill = new ASObject();
            rageSkill["skillid"] = heroCfg.rageskill_id;
            rageSkill["heroData"] = mData;
            mSkill.SetSkill(normalSkill, rageSkill);

            // 其他
            mUnion.DataProvider = unions;
            mAwakeSkill.DataProvider = awakeSkills;
            mDescription.SetDesc(heroCfg.info);

            // The awaken skill panel is shown only for a hero that has awaken skills and hidden
            // otherwise, so a reused instance matches the current hero.
            if (mData.awaken_skill != null && mData.awaken_skill.Count > 0)
            {
                mAwakeHeroSkill.gameObject.SetActive(true);
                mAwakeHeroSkill.Data = mData.awaken_skill;
            }
            else
            {
                mAwakeHeroSkill.gameObject.SetActive(false);
            }

            // The drop-search question button is hidden when hpos equals 1.
            mQuestionButton.gameObject.SetActive(mData.hpos != 1);

            // The fragment label is hidden for the hero whose id matches the user's own hero_id.
            mLblPiece.gameObject.SetActive(mData.hero_id != GlobalModel.GetUser().hero_id);
            int num = ModelManager.GetModel<GlobalModel>().GetHeroDebrisNumByID(heroCfg.piece_id);
            // The text is green when owned fragments reach compose_num and red otherwise; 30 owned
            // against 80 gives a red "30/80".
            string strColor = num >= heroCfg.compose_num ? ColorConfig.GreenString : ColorConfig.RedString;
            mLblPiece.text = strColor+"擁有碎片: "+num+"/"+heroCfg.compose_num;

            // The attribute detail link is shown only for hpos 1 through 6.
            mDetail.gameObject.SetActive(mData.hpos > 0 && mData.hpos <= 6);
        }


        // 销毁之前的按钮
        for (int i = 0; i < mButtons.Count; ++i)
        {
            // Old buttons are destroyed before rebuilding, so repeated commits on a reused
            // instance don't stack buttons.
            UnityEngine.Object.Destroy(mButtons[i].gameObject);
        }
        mButtons.Clear();

        // 分割标识
        string[] sFlags = mFlags.Split('|');

        // 重新创建按钮
        for (int i = 0; i < sFlags.Length; ++i)
        {
            ASObject data = new ASObject();
            data["type"] = sFlags[i];

            GameObject layout = AssetManager.LoadAtControls("PopupBtnItemRenderer");
            GameObject instance = UnityEngine.Object.Instantiate(layout) as GameObject;
            instance.transform.parent = mButtonGrid.transform;
            instance.transform.localScale = Vector3.one;
            instance.transform.localPosition = Vector3.zero;

            PopupBtnItemRendererController renderer = instance.GetComponent<PopupBtnItemRendererController>();
            renderer.Data = data;
            renderer.eventHandler = OnClickButton;

            mButtons.Add(instance);
        }
        
        mButtonGrid.repositionNow = true;
    }

    /// <summary>
    /// 发出回调
    /// </summary>
    private void HandlerClick(string type)
    {
        // Handler receives the event name and the current hero. Close nulls Handler, so calls
        // after closing do nothing.
        if (Handler != null)
        {
            Handler(type, mData);
        }
    }
    
    /// <summary>
    /// 点击按钮
    /// </summary>
    private void OnClickButton(string type, object data)
    {
        // Only "ClickPopupBtn" events from the button renderers are handled; any other event is
        // ignored and the popup stays open.
        if (type == "ClickPopupBtn")
        {
            ASObject clickData = (ASObject)data;
            string value = (string)clickData["type"];

            // Normal has the same string as Replace, so it also sends "HeroReplace". An unmatched
            // flag sends nothing but still closes the popup.
            if (value == Replace)
            {
                HandlerClick("HeroReplace");
            }
            else if (value == Relive)
            {
                HandlerClick("HeroRelive");
            }
            else if (value == Strengthen)
            {
                HandlerClick("HeroStrengthen");
            }
            else if (value == Setdown)
            {
                HandlerClick("HeroSetdown");
            }
            else if (value == DropSearch)
            {
                HandlerClick(DropSearch);
            }

            // Close comes after the callback because Close nulls Handler.
            Close();
        }
    }

    /// <summary>
    /// 语音
    /// </summary>
    private void OnPlaySound(GameObject go)
    {
        XmlHero heroCfg = XmlModel.Get<XmlHero>(mData.hero_id);
        string path = AssetURI.GetAudioPath("Sound", heroCfg.classic_voice);

        AudioClip clip = AssetManager.Load<AudioClip>(path);
        if (clip != null)
        {
            AudioManager.GetInstance().PlaySound(clip, 1f);
            // The icon switches to sound_h while the clip plays and back to sound_n after the
            // clip's length, through a delayed call on this object.
            mSound.spriteName = "sound_h";

            UIDelayCall.Begin(gameObject, clip.length, delegate()
            {
                mSound.spriteName = "sound_n";
            });
        }
        else
        {
            // Without a clip, the sound button is hidden.
            mSound.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 查看属性详情
    /// </summary>
    private void OnClickDetail(GameObject go)
    {
        // Opens the detail popup with this hero, then closes this popup.
        FormationHeroAttributeDetailPopup.Show(mData, null);
        Close();
    }

    private void Open()
    {
        PopupManager.AddPopup(gameObject, true, false, null);
    }

    private void Close()
    {
        // Clearing the static instance lets the next Show build a new popup; the hero's voice is
        // stopped as well.
        Handler = null;
        mData = null;
        mInstance = null;

        PopupManager.RemovePopup(gameObject, true);
        AudioManager.GetInstance().StopSound();
    }

    private void Question()
    {
        // Each drop description with main_type 7 opens its own alert, so several matches open
        // several alerts.
        List<XmlDropDec> pxml = XmlModel.GetAll<XmlDropDec>();

        for (int i = 0; i < pxml.Count; i++)
        {
            if (pxml[i].main_type == 7)
            {
                Alert.Show(pxml[i].explain, string.Empty, 1, null);
            }
        }
    }

	/// <summary>
    /// 显示
    /// </summary>
    /// <param name="value">Value.</param>
    /// <param name="flags">Flags.</param>
    /// <param name="handler">Handler.</param>
    /// <param name="type">类型, 默认未自己的否则添加不能被强化的状态</param>
    public static void Show(HeroValue value, string flags = Replace, TypeEventHandler handler = null, Type type = Type.Owner, AttributeValue att = null, List<int> unions = null)
    {
        // Builds and registers a popup only when none is open; an open popup is refilled with the
        // new arguments.
        if (mInstance == null)
        {
            GameObject layout = AssetManager.LoadAtControls("HeroPopup");
            GameObject instance = UnityEngine.Object.Instantiate(layout) as GameObject;
            mInstance = instance.GetComponent<HeroPopup>();
            mInstance.Open();
        }

        // Every field that CommitData reads is assigned before InvalidNow is called.
        mInstance.Handler = handler;
        mInstance.mFlags = flags;
        mInstance.mAttData = att;
        mInstance.mUnionData = unions;
        mInstance.mData = value;
        mInstance.mType = type;
        mInstance.InvalidNow();
    }

    /// <summary>
    /// 使用静态配置显示
    /// </summary>
    public static void Show(XmlHero xml, string flags = Replace, TypeEventHandler handler = null, Type type = Type.Owner, AttributeValue att = null, List<int> unions = null)
    {
        if (xml == null)
        {
            return;
        }

        // A config-only HeroValue carries just hero_id and relive level 0; all other fields keep
        // their defaults.
        HeroValue value = new HeroValue();
        value.hero_id = xml.id;
        value.relive_level = 0;

        Show(value, flags, handler, type, att, unions);
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public static void Hide()
    {
        // Does nothing when no popup is open.
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }
}
