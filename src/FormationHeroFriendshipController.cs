/*
 * Drives a hero-affection screen where the selected hero's level, experience bar and gold cost are
 * shown and food items can be given to raise that level. Start caches the UI nodes, subscribes to
 * DaoHengModel and GlobalModel notifications and builds the attribute table in mArrList. Setting
 * Data calls CommitData, which fills the hero view and attribute list; the table must already
 * exist. Clicks send feed requests through DaoHengModel. The result notifications update the food
 * list and pass the server's new hero value to ClearHero, which plays effects and redraws from it;
 * OnDestroy removes every observer added in Start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FormationHeroFriendshipController : UIAutoCommitBehaviour
{
	//输入
    private GameObject mGoCeneter;
    private GameObject mGoBottom;
	private UIPanel mHeroBody;
    //重生资料
    private UISprite mAwakeSkillEffect;
    private UISpriteAnimation mAwakeSkillEffectAni;

    private FormationItemValue mData;
	//道行
    private UISprite mEffects;
    private UISpriteAnimation mEffect;
    private UIGrid mFood;
    private List<GameObject> mFoodGame;

    private UILabel mLblExp;
    private UILabel mLblDesc;
    
    private UISprite mProgressBg;
    private UISprite mProgress;

    private DaoHengModel mDaoHengModel;
    private UIButton mBtnShenmo;
    private DaoHengHeroPanelController mHeroPanel;

    //属性
    private UIListLayout mNature;
    private UILabel mLblNatureDesc;
    private UIPanel mNatureCanvas;
    private UIPanel mNaturePnl;
    private UIButton mBtnTween;
    private UISprite mNatureIcon;
    //食丸
    private Transform mButton;
    private UIButton mBtnShop;
    private UIButton mBtnArena;
    private UILabel mBottomDesc;
    private UIButton mBtnEatAllFood;
    private UIButton mBtnGold;
    private UIButton mBtnGold2;
    private UILabel mLblGoldCost;
    private UILabel mLblGoldCost2;
    private UISprite mImgBaoji;
    //总属性数据
    private ASObject mArrList;
    private int mFoodId;
    private DaoHengBodyItemRendererController mCenterRender;
    private UILabel mLblPower;
    
    private int mNowPos;
    private GlobalModel mGlobalModel;
    private string[] mNeedExp;
    private HeroModel mHeroModel;
    private bool mIsInit;
    //控件
    private TypeEventHandler mHandler;
    private DaohengNatureCanvas mDaohengNatureCanvas;
    private GameObject mGoOverlay;

    /// <summary>
    /// Start can run after Data was set, so it ends by committing any stored data. mIsInit is set
    /// only after every field is cached and mArrList is built.
    /// </summary>
    protected override void Start()
	{
        mDaoHengModel = ModelManager.GetModel<DaoHengModel>();
        // The food-list request is sent before its result observer is added. The reply is handled
        // by OnOpenDaohengListResult, which rebuilds the food grid.
        mDaoHengModel.DoOpenDaohengListRequest();
        mDaoHengModel.AddObserver("checkDaoHengHero", OnCreatHero);
        mDaoHengModel.AddObserver("OpenDaohengListResult", OnOpenDaohengListResult);
        mDaoHengModel.AddObserver("EetFoodResult", OnEetFoodResult);
        mDaoHengModel.AddObserver("EatAllFoodResult", OnEatAllFoodResult);
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mGlobalModel.AddObserver("UPDATE_USER_HERO_POWER", OnUpdateHeroPower);

		var scale = UnityHelper.Get<UITexture>(transform, "Background");
		// The background is at least 960 tall and is anchored half the screen height down, so
		// taller screens stretch it instead of leaving gaps.
		scale.height = Mathf.Max((int)Config.RealHeight, 960);
		scale.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);

        Transform border = UnityHelper.Get<Transform>(transform, "Border");
        Transform tCanvas = UnityHelper.Get<Transform>(transform, "DaoHengCanvas/Bottom");
		mHeroBody = UnityHelper.Get<UIPanel>(transform, "DaoHengCanvas/HeroBody");
        // The body sits 150 units above the bottom edge, for example y = -568 - 150 = -718 when
        // RealHeight is 1136. The effect and crit nodes below copy this position, so they overlap
        // the hero.
        mHeroBody.transform.localPosition = new Vector3(-137, -(int)Config.RealHeight / 2 + 50 - 200);
        //重生
        mAwakeSkillEffect = UnityHelper.GetSprite(mHeroBody, "AwakeSkill/AwakeSkillEffect");
        mAwakeSkillEffectAni = UnityHelper.Get<UISpriteAnimation>(mHeroBody, "AwakeSkill/AwakeSkillEffect");

        mCenterRender = mHeroBody.GetComponentInChildren<DaoHengBodyItemRendererController>();

        Transform tCanvaseffect = UnityHelper.Get<Transform>(transform, "DaoHengCanvas/Effects");
        tCanvaseffect.transform.localPosition = mHeroBody.transform.localPosition;
        tCanvaseffect.transform.localScale = new Vector3(2, 2, 2);

        mEffects = UnityHelper.GetSprite(transform, "DaoHengCanvas/Effects/Effects");
        mEffects.gameObject.SetActive(false);
        mEffect = mEffects.GetComponent<UISpriteAnimation>();
        mLblExp = UnityHelper.GetLabel(transform, "DaoHengCanvas/Bottom/LabelExp");
        mProgressBg = UnityHelper.GetSprite(mLblExp, "ProgressBg");
        mProgress = UnityHelper.GetSprite(mProgressBg, "Progress");
        
        mBtnShenmo = UnityHelper.GetButton(transform, "BtnPnl/BtnShenmo");
        EventDelegate.Add(mBtnShenmo.onClick, OnClickShenmo);
        mLblDesc = UnityHelper.GetLabel(transform, "DaoHengCanvas/Bottom/LabelDesc");
        mHeroPanel = UnityHelper.Get<DaoHengHeroPanelController>(transform, "DaoHengHeroPanel");  
        //属性Canvas
        mLblNatureDesc = UnityHelper.GetLabel(transform, "DaoHengCanvas/NatureCanvas/LabelDesc");
		mNature = UnityHelper.Get<UIListLayout>(transform, "DaoHengCanvas/NatureCanvas/NaturePanel/Grid");
        mNature.ItemRenderer = AssetManager.LoadAtModule("DaoHengNatureItemRenderer", "DaoHeng");
		//食物
		mFood = UnityHelper.Get<UIGrid>(transform, "DaoHengCanvas/Bottom/Scrollview/ItemList");
        mFoodGame = new List<GameObject> { };
        //属性按钮
        mBtnTween = UnityHelper.GetButton(transform, "DaoHengCanvas/NatureCanvas/Btn");  
        mNatureIcon = UnityHelper.GetSprite(transform, "DaoHengCanvas/NatureCanvas/Btn/Sprite"); 
        mNatureIcon.gameObject.SetActive(false);
        mNatureCanvas = UnityHelper.Get<UIPanel>(transform, "DaoHengCanvas/NatureCanvas");
        mNatureCanvas.transform.localPosition = new Vector3(318, -(int)Config.RealHeight / 2 + 30 - 160);
        mNaturePnl = UnityHelper.Get<UIPanel>(mNatureCanvas, "NaturePanel");
        //食物
        mButton = UnityHelper.Get<Transform>(tCanvas, "Button");
        mBtnShop = UnityHelper.GetButton(mButton, "BtnShop");
        EventDelegate.Add(mBtnShop.onClick, OnClickShop);
        mBtnArena = UnityHelper.GetButton(mButton, "BtnArena");
        EventDelegate.Add(mBtnArena.onClick, OnClickArena);
        mBtnEatAllFood = UnityHelper.GetButton(tCanvas, "BtnEatAll");
        EventDelegate.Add(mBtnEatAllFood.onClick, OnClickEatAllFood);
        mBtnGold = UnityHelper.GetButton(mButton, "BtnGold");
        EventDelegate.Add(mBtnGold.onClick, OnClickGold);
        mBtnGold2 = UnityHelper.GetButton(tCanvas, "BtnGold2");
        EventDelegate.Add(mBtnGold2.onClick, OnClickGold);
        mLblGoldCost = UnityHelper.GetLabel(mBtnGold, "Price");
        mLblGoldCost2 = UnityHelper.GetLabel(mBtnGold2, "Price");
        mBottomDesc = UnityHelper.GetLabel(mButton, "Label");
        mBottomDesc.text = "可前往商店購買食品，或前往競技場兌換食品";
        mBottomDesc.MakePixelPerfect();
        Transform tCanvas2 = UnityHelper.Get<Transform>(transform, "DaoHengCanvas/Baoji");
        tCanvas2.localPosition = mHeroBody.transform.localPosition;
        mImgBaoji = UnityHelper.GetSprite(transform, "DaoHengCanvas/Baoji/ImgBaoji");
        mImgBaoji.gameObject.SetActive(false);

        mGoBottom = UnityHelper.GetObject(transform, "DaoHengCanvas/Bottom");
        mDaohengNatureCanvas = mNatureCanvas.GetComponent<DaohengNatureCanvas>();
        // The lambda reads mGoOverlay only when it is called, so assigning that field a few lines
        // later still works. The overlay is shown only while an "OnStartTween" event is active and
        // hidden for any other event.
        mDaohengNatureCanvas.Handler = (a, b) =>
        {
            //播放动画
            if (a == "OnStartTween")
            {
                mGoOverlay.SetActive(true);
            }
            else
            {
                mGoOverlay.SetActive(false);
            }
        };
        mGoOverlay = UnityHelper.GetObject(gameObject, "Overlay");
        // Wider aspects shrink the bottom bar and body by 1.4 - Aspect, for example 0.75 gives a
        // scale of 0.65. The attribute canvas uses 1.5 - Aspect only above 0.66.
        if (Config.Aspect > 0.56338f)
        {
            mGoBottom.transform.localScale = new Vector3(1.4f - Config.Aspect, 1.4f - Config.Aspect, 1.4f - Config.Aspect);
            mHeroBody.transform.localScale = new Vector3(1.4f - Config.Aspect, 1.4f - Config.Aspect, 1.4f - Config.Aspect);
        }
        if (Config.Aspect > 0.66f)
        {
            mNatureCanvas.transform.localScale = new Vector3(1.5f - Config.Aspect, 1.5f - Config.Aspect, 1.5f - Config.Aspect);
        }
        //战力
        mLblPower = UnityHelper.GetLabel(transform, "DaoHengCanvas/Top/Power");
        // The constants add up to 325, so the label sits at y = RealHeight - 635, which is 325 on
        // a 960-high screen.
        mLblPower.transform.localPosition = new Vector3(-9.4f, 351f + Config.RealHeight - 960f - 46 - 20 + 40, 0);

        UIEventListener.Get(mCenterRender.gameObject).onClick = OnClickBody;

        // Builds mArrList before any CommitData, which looks up attribute lists by improvement id.
        CreeteData();
        UIDragScrollView ui = UnityHelper.Get<UIDragScrollView>(mNatureCanvas, "Bg");
        ui.scrollView = mNaturePnl.GetComponent<UIListScrollView>();
        mIsInit = true;
        if (mData != null)
        {
            CommitData();
        }

        base.Start();
    }

    /// <summary>
    /// Forwards body clicks to the external handler with the current formation item. The click is
    /// ignored until both Data and Handler are set.
    /// </summary>
    private void OnClickBody(GameObject go)
    {
        if (mData != null && mHandler != null)
        {
            mHandler("OnClickBody", mData);
        }
    }

    public TypeEventHandler Handler { get { return mHandler; } set { mHandler = value; } }
    //商店
    private void OnClickShop()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Show("Shop");
        ModelManager.GetModel<ShopModel>().ShowType = 1;
    }

    //竞技场
    private void OnClickArena()
    {
        AudioManager.PlayButtonSound();
        XmlOpenConditions condition = XmlModel.Get<XmlOpenConditions>("LockDemonTower");
       
        if (condition != null && condition.open_point > GlobalModel.GetUser().level)
        {
           LabelAlert.Show(condition.name + condition.point_out);
        }
        else
        {
            ModuleManager.Show("LockDemonTower");
        }
    }

    //召唤神魔
    private void OnClickShenmo()
    {
        AudioManager.PlayButtonSound();
        mHeroPanel.gameObject.SetActive(true);
        mHeroPanel.Data = mDaoHengModel.DaoHengHeroVO;
    }
    //更新数据
    public void CommitData()
    {
        if (!mIsInit) return;
        OnUpdateHeroPower(null);
        mLblExp.gameObject.SetActive(true);
        mLblDesc.gameObject.SetActive(true);
        mDaoHengModel.HeroTid = mData.hero.htid;
        HeroValue myHero = mGlobalModel.GetHeroByTID(mDaoHengModel.HeroTid);
        List<DaoHengHeroValue> Herolist = mDaoHengModel.GetHaveHero();
        // Copies the global hero's level and experience into the matching affection entry and
        // makes it the body renderer's data. If no entry matches, the renderer keeps its previous
        // data, which later lines cast and read.
        for (int i = 0; i < Herolist.Count; i++)
        {
            if (Herolist[i].hero_id == mData.hero.hero_id)
            {
                Herolist[i].daoheng_lv = myHero.daoheng_lv;
                Herolist[i].now_exp = myHero.now_exp;
                mCenterRender.Data = Herolist[i];
                mDaoHengModel.Game = Herolist[i].hero_id;
            }
        }
        //重生逻辑
        XmlHero xmlhero = XmlModel.Get<XmlHero>(mData.hero.hero_id);     
        mAwakeSkillEffect.gameObject.SetActive(false);
        // awaken_eff holds "level,name" pairs separated by '|'. Each pair the hero's awaken level
        // reaches loads its atlas, so the last qualifying pair in the string is the one left
        // shown.
        if (!string.IsNullOrEmpty(xmlhero.awaken_eff))
        {
            var awakeffect = xmlhero.awaken_eff.Split('|');
            for (int i = 0; i < awakeffect.Length; i++)
            {
                var awakestr = awakeffect[i].Split(',');
                if (mData.hero.awaken_lv >= int.Parse(awakestr[0]))
                {
                    mAwakeSkillEffect.gameObject.SetActive(true);
                    var log = AssetURI.GetUIEffectsPath("AwakeSkill_" + awakestr[1]);
                    UIAtlas atlas = AssetManager.Load<UIAtlas>(log);
                    mAwakeSkillEffect.atlas = atlas;
                    mAwakeSkillEffect.MakePixelPerfect();
                    mAwakeSkillEffectAni.RebuildSpriteList();
                }
        }
        }else{
                 mAwakeSkillEffect.gameObject.SetActive(false);
        }
        //道行
        XmlImprovement mNowImprovement = XmlModel.Get<XmlImprovement>(XmlModel.Get<XmlHero>(myHero.hero_id).improvement);
        // spend_exp is a '|' list indexed by the current level, where field 1 of each entry is the
        // experience needed for that level. A level at or past the entry count means the maximum
        // is reached.
        mNeedExp = mNowImprovement.spend_exp.Split('|');

        if (myHero.daoheng_lv >= mNeedExp.Length)
        {
            mLblExp.text = "到達上限";
            // At the cap the bar is drawn at a fixed full width and both gold costs read 0.
            mProgress.width = 316;

            mLblGoldCost.text = "" + 0;
            mLblGoldCost2.text = "" + 0;
        }
        else
        {
            mLblExp.text = myHero.now_exp + "/" + int.Parse(mNeedExp[myHero.daoheng_lv].Split(',')[1]);
            if (int.Parse(mNeedExp[myHero.daoheng_lv].Split(',')[1]) != 0)
            {
                // The width is scaled by now_exp over the threshold. For example, a 316-wide
                // background, now_exp 30 and a threshold of 120 give 316 * 30 / 120 = 79. A zero
                // threshold leaves the previous width.
                mProgress.width = mProgressBg.width * myHero.now_exp / (int.Parse(mNeedExp[myHero.daoheng_lv].Split(',')[1]));
            }
            // The gold cost is the remaining experience divided by 25 in integer arithmetic. For
            // example, a threshold of 100 with now_exp 30 gives 70 / 25 = 2.
            mLblGoldCost.text = Mathf.CeilToInt(((int.Parse(mNeedExp[myHero.daoheng_lv].Split(',')[1]) - myHero.now_exp ) / 25)).ToString();
            mLblGoldCost2.text = mLblGoldCost.text;
        }
        mLblExp.MakePixelPerfect();
        //暴击概率
        mLblDesc.text = "[ffffff]好感度越高，贈禮時直接升級的機率越大，當前機率：" + ColorConfig.GreenString + ((mCenterRender.Data) as DaoHengHeroValue).baoji;
        mLblDesc.MakePixelPerfect();
        //属性
        mLblNatureDesc.text = XmlModel.Get<XmlHero>(myHero.hero_id).name + "的屬性加成";
        mLblNatureDesc.MakePixelPerfect();
        string improvementid = XmlModel.Get<XmlHero>(myHero.hero_id).improvement.ToString();
        List<DaoHengImprovement> all = (List<DaoHengImprovement>)mArrList[improvementid];
        List<DaoHengImprovement> natData = new List<DaoHengImprovement>();
        // Each attribute gets its list position and is marked on when the hero's level has reached
        // its unlock level. The shared objects in mArrList are changed in place.
        for(int i = 0;i < all.Count;i++)
        {
            all[i].index = i;
            if (myHero.daoheng_lv >= all[i].level)
            {
                all[i].is_on = true;
            }else{
                 all[i].is_on = false;
            }
            natData.Add(all[i]);
        }
		mNature.DataProvider = new ListCollection(natData);
        mDaohengNatureCanvas.Data = mData.hero;
        // The scroll waits 0.2 s, presumably so the list can build its rows first. It then targets
        // the first locked attribute minus two rows, so two unlocked rows stay visible above it.
        // When everything is unlocked it targets the last row minus two.
        UIDelayCall.Begin(gameObject, 0.2f, () =>
        {
            for (int i = 0; i < natData.Count; i++)
            {
                if (!natData[i].is_on)
                {
                    SetListPos(natData.Count, i - 2);
                    return;
                }
                else
                {
                    if (i == natData.Count - 1)
                    {
                        SetListPos(natData.Count, i - 2);
                    }
                }
            }
        });
    }

	/// <summary>
	/// Shows the power of the formation slot the current hero occupies. The label stays hidden when
	/// the hero is in no slot (hpos 0) or the slot's power is 0.
	/// </summary>
	private void OnUpdateHeroPower(object data = null)
	{
        if (mLblPower == null)
        {
            return;
        }
        HeroValue myHero = mGlobalModel.GetHeroByTID(mDaoHengModel.HeroTid);
		mLblPower.gameObject.SetActive(false);
		if (myHero.hpos == 0)
		{
			return;
		}

		var current = GlobalModel.GetUser().heroPower;
		if (current != null && current.Count > 0)
		{
			for (int index = 0; index < current.Count; index++)
			{
                if (current[index].pos == myHero.hpos)
                {
                    mLblPower.gameObject.SetActive(current[index].power > 0);
                    // The number is set directly when it is zero or when the slot differs from the
                    // one last shown, and mNowPos records the new slot. A repeat update for the
                    // same slot animates from the old number instead.
                    if (current[index].power == 0 || mNowPos != myHero.hpos)
                    {
                        mLblPower.text = current[index].power.ToString();
                        mNowPos = myHero.hpos;
                    }
                    else
                    {
                        UITweenLongNumber.Begin(mLblPower, current[index].power);
                    }

                    break;
                }
			}
		}
	}

    //控制归位
    protected void SetListPos(int count, int index)
    {
        index = index < 0 ? 0 : index;
        var value = 40 * count;
        var y = value - 40 * index > mNaturePnl.height ? 40 * index : value - (int)mNaturePnl.height;         
        var spring = SpringPanel.Begin(mNaturePnl.gameObject, new Vector3(mNaturePnl.transform.localPosition.x, mNaturePnl.transform.localPosition.y + y + mNaturePnl.clipOffset.y - 5), 30);
        // IsRolling stays true until the spring reaches its target, letting other code in the
        // model's users see that the list is moving.
        mDaoHengModel.IsRolling = true;
        spring.onFinished = () =>
        {
            mDaoHengModel.IsRolling = false;
        };
    }


    private void OnCreatHero(object data)
    {
        mHeroPanel.gameObject.SetActive(false);
    }


    private void OnOpenDaohengListResult(object data)
    {
        CreatFoodList();
    }

    //吃小药
    private void CreatFoodList()
    {
        for (int i = 0; i < mFoodGame.Count; i++)
        {
            Destroy(mFoodGame[i].gameObject);
        }
        mFoodGame.Clear();
        for (int i = 0; i < mDaoHengModel.DaoHengFood.Count; i++)
        {
            GameObject Prefab;
            Prefab = AssetManager.LoadAtModule("DaoHengFoodItemRenderer", "DaoHeng");
            GameObject Go = Instantiate(Prefab) as GameObject;
            Go.transform.parent = mFood.transform;
            Go.transform.localScale = Vector3.one;
            Go.transform.localPosition = Vector3.zero;
            DaoHengFoodItemRendererController mFooditem = Go.GetComponent<DaoHengFoodItemRendererController>();
            mFooditem.Data = mDaoHengModel.DaoHengFood[i];
            mFooditem.eventHandler = OnClickFood;
            mFoodGame.Add(Go);
        }
        mFood.repositionNow = true;
        // With no food, the shop and arena buttons take the place of the eat-all and second gold
        // buttons.
        if (mFoodGame.Count == 0)
        {
            mButton.gameObject.SetActive(true);
            mBtnEatAllFood.gameObject.SetActive(false);
            mBtnGold2.gameObject.SetActive(false);
        }
        else
        {
            mButton.gameObject.SetActive(false);
            mBtnEatAllFood.gameObject.SetActive(true);
            mBtnGold2.gameObject.SetActive(true);
        }
    }

    
    /// <summary>
    /// Records the clicked food's id in mFoodId, so the result handler knows which item to
    /// decrement. Any running body effect is stopped before the request is answered.
    /// </summary>
    private void OnClickFood(string type, System.Object data)
    {
        if (type == "ClickFood")
        {           
                DaoHengHeroValue tHero = (DaoHengHeroValue)mCenterRender.Data;               
                DaoHengFood tFood = (DaoHengFood)data;
                ASObject _data = new ASObject();
                _data["hero_id"] = tHero.hero_id;

                _data["food_id"] = tFood.id;
                _data["tid"] = mDaoHengModel.HeroTid;
                mFoodId = tFood.id;
                mDaoHengModel.DoEatFoodRequest(_data);
                OnEffectFinish();
                AudioManager.GetInstance().PlaySound("xilian");
        }
    }

    /// <summary>
    /// Results for heroes other than the one shown are ignored. A food with more than one unit is
    /// decremented in place. The last unit is removed from the model and the grid is rebuilt.
    /// mFoodId is then reset to 0.
    /// </summary>
    private void OnEetFoodResult(object data)
    {
        if ((data as DaoHengHeroValue).hero_id == (mCenterRender.Data as DaoHengHeroValue).hero_id)
        {
            for (int i = 0; i < mFoodGame.Count; i++)
            {
                DaoHengFoodItemRendererController mFooditem = mFoodGame[i].GetComponent<DaoHengFoodItemRendererController>();
                DaoHengFood tFood = (DaoHengFood)mFooditem.Data;
                {
                    if (tFood.id == mFoodId)
                    {
                        if (tFood.num > 1)
                        {
                            tFood.num -= 1;
                            mFooditem.Data = tFood;
                        }
                        else
                        {
                            mDaoHengModel.RemoveDaoHengFood(tFood.id);
                            CreatFoodList();
                        }
                    }
                }
            }
            mFoodId = 0;
            ClearHero(data);
        }
    }
    //一键喂食
    private void OnClickEatAllFood()
    {
        AudioManager.PlayButtonSound();
        // Feeding all runs only after confirmation, through OnEatAllFood.
        Alert.Show("系統將自動贈送最多50個食物，是否確定一鍵贈送？", string.Empty, 3u, null, OnEatAllFood);
    }

    private void OnClickGold()
    {
        AudioManager.PlayButtonSound();
        // The gold option sends a feed request with food_id 0 instead of a food item id, only when
        // the dialog reports 1u.
        Alert.Show("是否確認使用元寶贈送?", "提示", 3u, null, delegate(uint detail)
        {
            if (detail == 1u)
            {
                DaoHengHeroValue tHero = (DaoHengHeroValue)mCenterRender.Data;
                ASObject _data = new ASObject();
                _data["hero_id"] = tHero.hero_id;

                _data["food_id"] = 0;
                _data["tid"] = mDaoHengModel.HeroTid;
                mDaoHengModel.DoEatFoodRequest(_data);
            }
        });

    }
    
    private void OnEatAllFood(uint detail)
    {
        if (detail == 1u)
        {
            DaoHengHeroValue tHero = (DaoHengHeroValue)mCenterRender.Data;
            ASObject _data = new ASObject();
            _data["hero_id"] = tHero.hero_id;
            
            _data["tid"] = mDaoHengModel.HeroTid;
            mDaoHengModel.DoEatAllFoodRequest(_data);
            OnEffectFinish();
        }
    }

    /// <summary>
    /// After feeding all, the whole food list is requested again instead of counting items locally.
    /// The grid is then rebuilt by OnOpenDaohengListResult.
    /// </summary>
    private void OnEatAllFoodResult(object data)
    {
        if ((data as DaoHengHeroValue).hero_id == (mCenterRender.Data as DaoHengHeroValue).hero_id)
        {
            mDaoHengModel.DoOpenDaohengListRequest();
            ClearHero(data);
        }
    }

    /// <summary>
    /// Compares the old hero value still held by the body renderer with the new value in data, then
    /// shows the gain and redraws from data. The renderer is replaced only after the old values
    /// have been read.
    /// </summary>
    private void ClearHero(object data)
    {
        

        mEffects.gameObject.SetActive(true);
        mEffect.Play();
        // The effect is switched off after framesPerSecond * 0.1 seconds, for example 2 s at 20
        // fps. OnEffectFinish removes this timer when it fires.
        float time = mEffect.framesPerSecond * 0.1f; ;
        UpdateManager.GetInstance().AddTimerHandler(OnEffectFinish, time, -1);
        DaoHengHeroValue mMyDaohengHero = (DaoHengHeroValue)mCenterRender.Data;
        XmlImprovement mNowImprovement = XmlModel.Get<XmlImprovement>(XmlModel.Get<XmlHero>(mMyDaohengHero.hero_id).improvement);
        string[] mImprovementexp = mNowImprovement.spend_exp.Split('|');
        int mAddHeroexp = 0;
        // Sums the thresholds of the levels strictly between the old and new level, which were
        // passed through completely.
        for (int i = 0; i < mImprovementexp.Length; i++)
        {
            if (i > mMyDaohengHero.daoheng_lv && i < (((DaoHengHeroValue)data).daoheng_lv))
            {
                string[] exp = mImprovementexp[i].Split(',');

                mAddHeroexp += (int.Parse(exp[1]));//这是神魔之心加上的总经验
            }
        }

        int addHeroexp = 0;//这是英雄加上的所有经验

        int mLvHero = ((DaoHengHeroValue)data).daoheng_lv - mMyDaohengHero.daoheng_lv;
        if (mLvHero > 0)
        {
            // The gain on level-up is the rest of the old level plus the intermediate thresholds
            // plus the new progress. For example, old level 2 with 30/100, one intermediate
            // threshold of 150 and new now_exp 20 give 100 + 20 - 30 + 150 = 240.
            addHeroexp = mMyDaohengHero.need_exp + ((DaoHengHeroValue)data).now_exp - mMyDaohengHero.now_exp + mAddHeroexp;
        }
        else
        {
            addHeroexp = ((DaoHengHeroValue)data).now_exp - mMyDaohengHero.now_exp;
        }
        //图标动画
        //如果有暴击
        if (((DaoHengHeroValue)data).is_bj == 1)
        {
            mImgBaoji.gameObject.SetActive(true);
            TweenScale scaleTween = TweenScale.Begin(mImgBaoji.gameObject, 0.2f, new Vector3(1, 1, 1));
            EventDelegate.Add(scaleTween.onFinished, TweenPosFinish);
        }
        else
        {
            if (mLvHero > 0)
            {
                LabelAlert.Show("獲得"+addHeroexp+"點好感度，好感等級+" + mLvHero);
            }
            else
            {
                LabelAlert.Show("獲得"+addHeroexp +"點好感度");
            }
        }
        //属性动画
        if (((DaoHengHeroValue)data).daoheng_lv > mMyDaohengHero.daoheng_lv)
        {
            string improvementid = XmlModel.Get<XmlHero>(mMyDaohengHero.hero_id).improvement.ToString();
            List<DaoHengImprovement> all = (List<DaoHengImprovement>)mArrList[improvementid];
            // Starts at level old + 1 and appends each matching attribute. Every append lowers
            // mNum, which moves the target level up by one until mNum reaches 0.
            int mNum = ((DaoHengHeroValue)data).daoheng_lv - mMyDaohengHero.daoheng_lv;
            string mStr = string.Empty;
           
            foreach (DaoHengImprovement element in all)
            {
                if (element.level == ((DaoHengHeroValue)data).daoheng_lv - mNum + 1)
                {
                    mStr += element.name + "+" + element.value + "\n";
                    mNum--;
                    if (mNum <= 0)
                    {
                        break;
                    }
                }
            }
            FloatText.show(mStr, 40, ColorConfig.GreenString, 0, 0, 0, 100, 0.6f, 888);
        }
        //新人物初始化
        mCenterRender.Data = data;
        mLblExp.text = ((DaoHengHeroValue)data).now_exp + "/" + ((DaoHengHeroValue)data).need_exp;
        mLblExp.MakePixelPerfect();
        if (((DaoHengHeroValue)data).now_exp != 0)
        {
            // Zero progress sets the width to 0 directly. Otherwise the width is the background
            // width scaled by now_exp over need_exp, as in CommitData.
            mProgress.width = mProgressBg.width * ((DaoHengHeroValue)data).now_exp / ((DaoHengHeroValue)data).need_exp;
        }
        else
        {
            mProgress.width = 0;
        }
        mLblGoldCost.text = Mathf.CeilToInt(((((DaoHengHeroValue)data).need_exp - ((DaoHengHeroValue)data).now_exp) / 25)).ToString();
        mLblGoldCost2.text = mLblGoldCost.text;


        //重新构建属性初始化

        if (mLvHero > 0)
        {
            string improvementid = XmlModel.Get<XmlHero>(((DaoHengHeroValue)data).hero_id).improvement.ToString();
            List<DaoHengImprovement> all = (List<DaoHengImprovement>)mArrList[improvementid];
            List<DaoHengImprovement> natData = new List<DaoHengImprovement>();
            for (int i = 0; i < all.Count; i++)
            {
                all[i].index = i;
                if (((DaoHengHeroValue)data).daoheng_lv >= all[i].level)
                {
                    all[i].is_on = true;
                }
                else
                {
                    all[i].is_on = false;
                }
                natData.Add(all[i]);
            }

            mNature.DataProvider = new ListCollection(natData);

            for (int i = 0; i < natData.Count; i++)
            {
                if (!natData[i].is_on)
                {
                    SetListPos(natData.Count, i - 2);
                    mData.hero.daoheng_lv = (data as DaoHengHeroValue).daoheng_lv;
                    mDaohengNatureCanvas.UpdateAttribute(mData.hero);
                    return;
                }
                else
                {
                    if (i == natData.Count - 1)
                    {
                        SetListPos(natData.Count, i - 2);
                        mData.hero.daoheng_lv = (data as DaoHengHeroValue).daoheng_lv;
                        mDaohengNatureCanvas.UpdateAttribute(mData.hero);
                    }
                }
            }
        }
        // Refreshes the power label after the feed, since a level gain can change it.
        OnUpdateHeroPower();
    }
    //动画消失
    private void TweenPosFinish()
    {
        TweenAlpha tween = TweenAlpha.Begin(mImgBaoji.gameObject, 1, 0f);
        EventDelegate.Add(tween.onFinished, () =>
        {
            mImgBaoji.gameObject.SetActive(false);
            mImgBaoji.transform.localScale = new Vector3(2, 2, 2);
            mImgBaoji.alpha = 1;
        });
    }
    //停止动画播放
    private void OnEffectFinish()
    {
        if (mEffect.isPlaying)
        {
            mEffects.gameObject.SetActive(false);
            mEffect.ResetToBeginning();
            UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
        }
    }

    /// <summary>
    /// Each subscription from Start is removed here, along with any pending effect timer. The null
    /// checks cover objects destroyed before Start ran.
    /// </summary>
    private void OnDestroy()
    {
        if (mDaoHengModel != null)
        {
            mDaoHengModel.RemoveObserver("checkDaoHengHero", OnCreatHero);
            mDaoHengModel.RemoveObserver("OpenDaohengListResult", OnOpenDaohengListResult);
            mDaoHengModel.RemoveObserver("EetFoodResult", OnEetFoodResult);
            mDaoHengModel.RemoveObserver("EatAllFoodResult", OnEatAllFoodResult);
            UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
        }
        if (mGlobalModel != null)
        {
			mGlobalModel.RemoveObserver("UPDATE_USER_HERO_POWER", OnUpdateHeroPower);
        }
    }

    private void OnClickOnce()
    {
        HeroReliveMaterialPopup.Show(mData.hero.hero_id);
    }

    private void OnClickMore()
    {
        mHeroModel.DoRelive(mData.hero.htid);
    }

    private void InitAttribute()
    {
    }

    private void InitMaterial()
    {
    }

    /// <summary>
    /// get_attribute holds '|'-separated "level,attrs" groups, where attrs are ';'-separated
    /// "cellId_value" pairs. One entry is made per pair, under the improvement id as a string key.
    /// For percentage types the value is divided by 10, so "25" becomes "2.5%". A num_type other
    /// than 1, 2 or 3 leaves value unset.
    /// </summary>
    private void CreeteData()
    {
        mArrList = new ASObject();
        List<XmlImprovement> mImprovement = XmlModel.GetAll<XmlImprovement>();
        for(int i = 0; i < mImprovement.Count;i++)
        {
            if(mImprovement[i].get_attribute != string.Empty)
            {
                List<DaoHengImprovement> AttributeList = new List<DaoHengImprovement>();
                string[] strfiesrt = mImprovement[i].get_attribute.Split('|');
                for (int y = 0; y < strfiesrt.Length; y++)
                {
                    string[] strsecond = strfiesrt[y].Split(',');
                    string[] strthird = strsecond[1].Split(';');
                    for (int j = 0; j < strthird.Length; j++)
                    {
                        DaoHengImprovement DaonengAttribute = new DaoHengImprovement();
                        DaonengAttribute.level = int.Parse(strsecond[0]);
                        string[] strlast = strthird[j].Split('_');
                        XmlNumericBaseCell xmlsong = XmlModel.Get<XmlNumericBaseCell>(int.Parse(strlast[0]));
                        DaonengAttribute.name = xmlsong.display;
                        if (xmlsong.num_type == 1)
                        {
                            DaonengAttribute.value = Int32.Parse(strlast[1]).ToString();
                        }
                        else if (xmlsong.num_type == 2 || xmlsong.num_type == 3)
                        {
                            DaonengAttribute.value = float.Parse(strlast[1]) / 10 + "%";
                        }
                        DaonengAttribute.is_on = false;
                        AttributeList.Add(DaonengAttribute);
                    }
                }
                mArrList[mImprovement[i].id.ToString()] = AttributeList;
            }
        }
    }

    /// <summary>
    /// Setting Data before Start only stores it, and Start commits it later. After Start, each
    /// assignment redraws immediately.
    /// </summary>
    public FormationItemValue Data
    {
        get { return mData; }
        set
        {
            mData = value;
            if (mIsInit)
            {
                CommitData();
            }
        }
    }
}
