/*
 * Runs the hero-feeding screen: the player centres one owned hero, gives it food, and sees its
 * affection level, experience and unlocked attribute bonuses update. Start lays the screen out
 * from Config.RealHeight, subscribes to four DaoHengModel notifications, builds the bonus table
 * per improvement id and picks the hero to show. mIsInit stays false until all of that is done, so
 * centring callbacks that arrive earlier do nothing. Clicking a food sends a request through the
 * model, and the reply comes back to OnEetFoodResult or OnEatAllFoodResult, which adjust the food
 * list and pass the new hero value to ClearHero. ClearHero reports the gain, stores the reply in
 * the centred renderer and recentres, which runs OnMoveFinish to redraw the labels, the progress
 * bar and the bonus list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DaoHengController : Controller
{
    private UIPanel mHeroBody;
    private UIWrapContent mHeroList;
    private UICenterOnChild mCenter;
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
    private UIListLayout mNature;
    private UILabel mLblNatureDesc;
    private UIPanel mNatureCanvas;
    private UIPanel mNaturePnl;
    private UIButton mBtnTween;
    private UISprite mNatureIcon;
    private Transform mButton;
    private UIButton mBtnShop;
    private UIButton mBtnArena;
    private UILabel mBottomDesc;
    private UIButton mBtnEatAllFood;
    private UISprite mImgBaoji;
    /// <summary>
    /// Owned heroes as a List of DaoHengHeroValue, loaded in CreeteData; OnInitBody writes the
    /// current level, exp and need_exp into its entries.
    /// </summary>
    private object mData;
    /// <summary>
    /// Bonus rows per improvement id, keyed by the id's string form and built once in CreeteData;
    /// ids whose get_attribute is empty have no key.
    /// </summary>
    private ASObject mArrList;
    /// <summary>
    /// Id of the food whose single-feed reply is awaited; OnEetFoodResult matches items against it
    /// and then sets it back to 0.
    /// </summary>
    private int mFoodId;
    /// <summary>
    /// Renderer last centred by OnMoveFinish; OnMoveToBody writes a newly chosen hero into it.
    /// </summary>
    private DaoHengBodyItemRendererController mCenterRender;
    private GlobalModel mGlobalModel;
    private string[] mNeedExp;
    private bool mIsInit = false;

    protected override void Start()
    {
        base.Start();
        mDaoHengModel = ModelManager.GetModel<DaoHengModel>();
        // The reply to this request arrives as OnOpenDaohengListResult, which builds the food
        // items; every observer added here is removed again in OnDestroy.
        mDaoHengModel.DoOpenDaohengListRequest();
        mDaoHengModel.AddObserver("checkDaoHengHero", OnCreatHero);
        mDaoHengModel.AddObserver("OpenDaohengListResult", OnOpenDaohengListResult);
        mDaoHengModel.AddObserver("EetFoodResult", OnEetFoodResult);
        mDaoHengModel.AddObserver("EatAllFoodResult", OnEatAllFoodResult);
        mGlobalModel = ModelManager.GetModel<GlobalModel>();

        //背景高度
        UITexture Bg = UnityHelper.Get<UITexture>(transform, "Background");
        // The background is never shorter than 960; on taller screens it matches the real height
        // and is moved down by half of it.
        Bg.height = Mathf.Max((int)Config.RealHeight, 960);
        Bg.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);

        //英雄界面
        Transform BorderTrans = UnityHelper.Get<Transform>(transform, "Border");
        GameObject obj = AssetManager.LoadAtControls("SubUserInfoBattle");
        GameObject title = GameObject.Instantiate(obj) as GameObject;
        title.transform.parent = BorderTrans.gameObject.transform;
        title.transform.localPosition = new Vector3(0, -20, 0);
        title.transform.localScale = Vector3.one;

        //底部位置
        Transform bottom = UnityHelper.Get<Transform>(transform, "DaoHengCanvas/Bottom");
        // The bottom block sits 400 below half the screen on screens taller than 965, else 300,
        // plus 30 more; a height of 1136 gives y = -568 - 400 - 30 = -998.
        int high = Config.RealHeight > 965 ? 400 : 300;
        bottom.localPosition = new Vector3(0, -(int)Config.RealHeight / 2 - high - 30);

        //英雄人物
        mHeroBody = UnityHelper.Get<UIPanel>(transform, "DaoHengCanvas/HeroBody");
        mHeroBody.transform.localPosition = new Vector3(0, -(int)Config.RealHeight / 2 + 100);

        //升级特效
        Transform effs = UnityHelper.Get<Transform>(transform, "DaoHengCanvas/Effects");
        effs.transform.localPosition = mHeroBody.transform.localPosition;
        effs.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
        // The level-up effect starts hidden; ClearHero shows and plays it after each feeding
        // reply.
        mEffects = UnityHelper.GetSprite(transform, "DaoHengCanvas/Effects/Effects");
        mEffects.gameObject.SetActive(false);
        mEffect = mEffects.GetComponent<UISpriteAnimation>();

        //好感度和描述
        mLblExp = UnityHelper.GetLabel(transform, "DaoHengCanvas/Bottom/LabelExp");
        mProgressBg = UnityHelper.GetSprite(mLblExp, "ProgressBg");
        mProgress = UnityHelper.GetSprite(mProgressBg, "Progress");
        mBtnShenmo = UnityHelper.GetButton(transform, "BtnPnl/BtnShenmo");
        EventDelegate.Add(mBtnShenmo.onClick, OnClickShenmo);
        mLblDesc = UnityHelper.GetLabel(transform, "DaoHengCanvas/Bottom/LabelDesc");

        //时装界面
        mHeroPanel = UnityHelper.Get<DaoHengHeroPanelController>(transform, "DaoHengHeroPanel");

        //拓展属性
        mLblNatureDesc = UnityHelper.GetLabel(transform, "DaoHengCanvas/NatureCanvas/LabelDesc");
        mNature = UnityHelper.Get<UIListLayout>(transform, "DaoHengCanvas/NatureCanvas/NaturePanel/Grid");
        mNature.ItemRenderer = AssetManager.LoadAtModule("DaoHengNatureItemRenderer", "DaoHeng");
        mFood = UnityHelper.Get<UIGrid>(transform, "DaoHengCanvas/Bottom/Scrollview/ItemList");
        mFoodGame = new List<GameObject>();
        mBtnTween = UnityHelper.GetButton(transform, "DaoHengCanvas/NatureCanvas/Btn");
        EventDelegate.Add(mBtnTween.onClick, OnClickTween);
        mNatureIcon = UnityHelper.GetSprite(transform, "DaoHengCanvas/NatureCanvas/Btn/Sprite");
        mNatureIcon.gameObject.SetActive(false);
        mNatureCanvas = UnityHelper.Get<UIPanel>(transform, "DaoHengCanvas/NatureCanvas"); ;
        mNaturePnl = UnityHelper.Get<UIPanel>(mNatureCanvas, "NaturePanel");

        //假如没有食物
        mButton = UnityHelper.Get<Transform>(bottom, "Button");
        mBtnShop = UnityHelper.GetButton(mButton, "BtnShop");
        EventDelegate.Add(mBtnShop.onClick, OnClickShop);
        mBtnArena = UnityHelper.GetButton(mButton, "BtnArena");
        EventDelegate.Add(mBtnArena.onClick, OnClickArena);
        mBtnEatAllFood = UnityHelper.GetButton(bottom, "BtnEatAll");
        EventDelegate.Add(mBtnEatAllFood.onClick, OnClickEatAllFood);
        mBottomDesc = UnityHelper.GetLabel(mButton, "Label");
        mBottomDesc.text = "[003884]可前往商店購買食品，或前往競技場兌換食品";
        mBottomDesc.MakePixelPerfect();

        //暴击
        Transform baoji = UnityHelper.Get<Transform>(transform, "DaoHengCanvas/Baoji");
        baoji.localPosition = mHeroBody.transform.localPosition;
        mImgBaoji = UnityHelper.GetSprite(transform, "DaoHengCanvas/Baoji/ImgBaoji");
        // Stays hidden until a reply has is_bj == 1; TweenPosFinish hides it again afterwards.
        mImgBaoji.gameObject.SetActive(false);

        // CreeteData runs before the hero list is set up, since OnInitBody reads the mData and
        // HeroTid it prepares.
        CreeteData();
        //可滑动容器
        mCenter = UnityHelper.Get<UICenterOnChild>(transform, "DaoHengCanvas/HeroBody/HeroList");
        // Every centring, whether by dragging or by the Recenter call in ClearHero, goes through
        // OnMoveFinish.
        mCenter.onCenter = OnMoveFinish;
        mHeroList = UnityHelper.Get<UIWrapContent>(transform, "DaoHengCanvas/HeroBody/HeroList");
        // A single body item is added; OnInitBody fills it with the HeroTid hero whatever its
        // index.
        for (int i = 0; i < 1; ++i)
        {
			obj = AssetManager.LoadAtModule("DaoHengBodyItemRenderer", "DaoHeng");
			NGUITools.AddChild(mHeroList.gameObject, obj);
        }
        mHeroList.onInitializeItem = OnInitBody;

        UIDragScrollView drag = UnityHelper.Get<UIDragScrollView>(mNatureCanvas, "Bg");
        // Drags on the bonus canvas background scroll the bonus list.
        drag.scrollView = mNaturePnl.GetComponent<UIListScrollView>();
        mIsInit = true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (mDaoHengModel != null)
        {
            mDaoHengModel.RemoveObserver("checkDaoHengHero", OnCreatHero);
            mDaoHengModel.RemoveObserver("OpenDaohengListResult", OnOpenDaohengListResult);
            mDaoHengModel.RemoveObserver("EetFoodResult", OnEetFoodResult);
            mDaoHengModel.RemoveObserver("EatAllFoodResult", OnEatAllFoodResult);
            // Also drops the effect timer that ClearHero may have left running.
            UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
        }
    }

    /// <summary>
    /// Fills the body item with the hero whose template id is HeroTid. The matching entry in mData
    /// takes its level and exp from GlobalModel and a need_exp read from the hero's spend_exp, then
    /// becomes the renderer's data. If no entry matches, the renderer keeps its old data.
    /// </summary>
    private void OnInitBody(GameObject go, int wrapIndex, int realIndex)
    {
        HeroValue hero = mGlobalModel.GetHeroByTID(mDaoHengModel.HeroTid);
        DaoHengBodyItemRendererController r = go.GetComponent<DaoHengBodyItemRendererController>();
        List<DaoHengHeroValue> O = mData as List<DaoHengHeroValue>;
        for (int i = 0; i < O.Count; ++i)
        {
            if (O[i].hero_id == hero.hero_id)
            {
                O[i].daoheng_lv = hero.daoheng_lv;
                O[i].now_exp = hero.now_exp;
                XmlImprovement cell = XmlModel.Get<XmlImprovement>(XmlModel.Get<XmlHero>(hero.hero_id).improvement);
                mNeedExp = cell.spend_exp.Split('|');
                // spend_exp is "level,exp|level,exp|..." indexed by current level; a hero past the
                // last listed level (the top level) uses the last entry.
                O[i].need_exp = int.Parse(mNeedExp[Math.Min(hero.daoheng_lv, mNeedExp.Length - 1)].Split(',')[1]);
                r.Data = O[i];
                break;
            }
        }
    }

    /// <summary>
    /// Shows a hero chosen outside the wheel: the value replaces the data of the renderer last
    /// centred, then OnMoveFinish redraws from it. mCenterRender is set only by OnMoveFinish, so a
    /// centring must have happened first.
    /// </summary>
    private void OnMoveToBody(object data)
    {
        DaoHengHeroValue vo = data as DaoHengHeroValue;
        mCenterRender.Data = vo;
        OnMoveFinish(mCenterRender.gameObject);
    }

    private void OnClickShop()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Show("Shop");
        ModelManager.GetModel<ShopModel>().ShowType = 1;
    }

    private void OnClickArena()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Show("Arena");
        ModelManager.GetModel<ArenaModel>().ShowType = 2;
    }

    private void OnClickShenmo()
    {
        AudioManager.PlayButtonSound();
        mHeroPanel.gameObject.SetActive(true);
        mHeroPanel.Data = mDaoHengModel.DaoHengHeroVO;
    }

    /// <summary>
    /// Slides the bonus canvas 240 units over 0.3 seconds, left when its x is above 200 and right
    /// otherwise, so two clicks bring it back: x 300 goes to 60, and 60 goes back to 300. The
    /// position is read at click time, so a click during the tween starts from wherever the canvas
    /// is. The icon is hidden in both cases.
    /// </summary>
    private void OnClickTween()
    {
        Transform box = mNatureCanvas.transform;
        int num = (int)box.localPosition.x;
        if (num > 200)
        {
            TweenPosition.Begin(mNatureCanvas.gameObject, 0.3f, new Vector3(box.localPosition.x - 240, box.localPosition.y, 0));
            mBtnTween.normalSprite = "BtnNature_2";
            mNatureIcon.gameObject.SetActive(false);
        }
        else
        {
            TweenPosition.Begin(mNatureCanvas.gameObject, 0.3f, new Vector3(box.localPosition.x + 240, box.localPosition.y, 0));
            mBtnTween.normalSprite = "BtnNature_1";
            mNatureIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Redraws everything for the centred body item. With a renderer, it makes the centred hero the
    /// model's current one (Game and HeroTid), fills the exp label, progress bar and chance text,
    /// rebuilds the bonus list with each row's is_on set by level, and scrolls that list. It
    /// returns as soon as a locked row is found, so OnClickTween runs only when every row is
    /// unlocked, the list is empty or the object has no renderer.
    /// </summary>
    public void OnMoveFinish(GameObject center = null)
    {
        if (!mIsInit)
        {
            return;
        }
        DaoHengBodyItemRendererController r = center.GetComponent<DaoHengBodyItemRendererController>();
        List<DaoHengImprovement> temp = new List<DaoHengImprovement>();

        if (r != null)
        {
            mLblExp.gameObject.SetActive(true);
            mLblDesc.gameObject.SetActive(true);
            DaoHengHeroValue O = r.Data as DaoHengHeroValue;
            mCenterRender = r;
            mDaoHengModel.Game = O.hero_id;
            mDaoHengModel.HeroTid = mGlobalModel.GetHeroByID(O.hero_id).htid;
            // O is the centred value: after a feeding it is the reply, which GlobalModel only takes after
            // the screen is told, so the exp comes from O.
            mLblExp.text = O.now_exp + "/" + O.need_exp;
            mLblExp.MakePixelPerfect();
            if (O.need_exp != 0)
            {
                // Multiplying before dividing keeps integer precision: a background of 400 and exp
                // 50 of 200 gives 400 * 50 / 200 = 100. A need_exp of zero leaves the width as it
                // was.
                mProgress.width = mProgressBg.width * O.now_exp / O.need_exp;
            }
            mLblDesc.text = "[ffffff]好感度越高，贈禮時直接升級的機率越大，當前機率：" + ColorConfig.GreenString + O.baoji;
            mLblDesc.MakePixelPerfect();
            mLblNatureDesc.text = XmlModel.Get<XmlHero>(O.hero_id).name + "的屬性加成";
            mLblNatureDesc.MakePixelPerfect();

            string key = XmlModel.Get<XmlHero>(O.hero_id).improvement.ToString();
            // These rows are the shared objects held in mArrList, so index and is_on are written
            // into them in place.
            List<DaoHengImprovement> data = (List<DaoHengImprovement>)mArrList[key];

            for (int i = 0; i < data.Count; ++i)
            {
                data[i].index = i;
                if (O.daoheng_lv >= data[i].level)
                {
                    data[i].is_on = true;
                }
                else
                {
                    data[i].is_on = false;
                }
                temp.Add(data[i]);
            }
            mNature.DataProvider = new ListCollection(temp);

            // Scrolls so the first locked row is third from the top (index i - 2), with the last
            // two unlocked rows above it; when all rows are unlocked it aims at the last row minus
            // two. For rows at levels 1 to 6 and hero level 3, index 3 is the first locked row and
            // the call is SetListPos(6, 1).
            for (int i = 0; i < temp.Count; ++i)
            {
                if (!temp[i].is_on)
                {
                    SetListPos(temp.Count, i - 2);
                    return;
                }
                else if (i == temp.Count - 1)
                {
                    SetListPos(temp.Count, i - 2);
                }
            }
        }
        OnClickTween();
    }

    /// <summary>
    /// Springs the bonus panel so row index (40 units per row, clamped to 0) is at the top, unless
    /// the rows from there down are no taller than the panel; then it aims at the list's bottom.
    /// With 10 rows (400) in a panel 200 high, index 3 leaves 280 &gt; 200 and gives an offset of
    /// 120, while index 8 leaves 80 and gives 400 - 200 = 200.
    /// </summary>
    protected void SetListPos(int count, int index)
    {
        index = index < 0 ? 0 : index;
        int trueY = 40 * count;
        int index1 = (trueY - index * 40) > mNaturePnl.height ? index * 40 : (trueY - (int)mNaturePnl.height);
        // NGUI shifts a scrolled panel's position and clip offset by opposite amounts, so adding
        // clipOffset.y makes the offset count from the unscrolled top; 8 is the spring strength.
        SpringPanel.Begin(mNaturePnl.gameObject, new Vector3(mNaturePnl.transform.localPosition.x
            , mNaturePnl.transform.localPosition.y + index1 + mNaturePnl.clipOffset.y - 5, 0f), 8f);
    }

    /// <summary>
    /// Handles the checkDaoHengHero notification: shows the chosen hero and closes the hero panel.
    /// </summary>
    private void OnCreatHero(object data)
    {
        OnMoveToBody(data);
        mHeroPanel.gameObject.SetActive(false);
    }

    private void OnOpenDaohengListResult(object data)
    {
        CreatFoodList();
    }

    /// <summary>
    /// Destroys the old food items, then creates one item per DaoHengFood in the model and sends
    /// each item's clicks to OnClickFood. With no food, the shop and arena buttons appear and
    /// eat-all is disabled; otherwise the reverse.
    /// </summary>
    private void CreatFoodList()
    {
        for (int i = 0; i < mFoodGame.Count; ++i)
        {
            GameObject.Destroy(mFoodGame[i].gameObject);
        }
        mFoodGame.Clear();

        for (int i = 0; i < mDaoHengModel.DaoHengFood.Count; ++i)
        {
			GameObject obj= AssetManager.LoadAtModule("DaoHengFoodItemRenderer", "DaoHeng");
            GameObject go = GameObject.Instantiate(obj) as GameObject;
            go.transform.parent = mFood.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            DaoHengFoodItemRendererController r = go.GetComponent<DaoHengFoodItemRendererController>();
            r.Data = mDaoHengModel.DaoHengFood[i];
            r.eventHandler = OnClickFood;
            mFoodGame.Add(go);
        }

        mFood.repositionNow = true;

        if (mFoodGame.Count == 0)
        {
            mButton.gameObject.SetActive(true);
            mBtnEatAllFood.isEnabled = false;
        }
        else
        {
            mButton.gameObject.SetActive(false);
            mBtnEatAllFood.isEnabled = true;
        }
    }

    // RendererController 回调后要执行的方法.
    private void OnClickFood(string type, object data)
    {
        // The request names the centred hero, the food and HeroTid; mFoodId remembers the food so
        // the reply can find its item. OnEffectFinish stops an effect still playing from an
        // earlier reply before a new one can start.
        if (type == "ClickFood")
        {
            GameObject center = mCenter.centeredObject;
            DaoHengBodyItemRendererController r = center.GetComponent<DaoHengBodyItemRendererController>();
            DaoHengHeroValue hero = (DaoHengHeroValue)r.Data;
            DaoHengFood food = (DaoHengFood)data;

            ASObject param = new ASObject();
            param["hero_id"] = hero.hero_id;
            param["food_id"] = food.id;
            param["tid"] = mDaoHengModel.HeroTid;
            mFoodId = food.id;
            mDaoHengModel.DoEatFoodRequest(param);
            OnEffectFinish();
        }
    }

    /// <summary>
    /// Uses up one of the eaten food: a stack above 1 is decremented and given back to its
    /// renderer, while the last one is removed from the model and the whole list is rebuilt. data
    /// is the hero value after feeding and is passed on to ClearHero.
    /// </summary>
    private void OnEetFoodResult(object data)
    {
        for (int i = 0; i < mFoodGame.Count; ++i)
        {
            DaoHengFoodItemRendererController r = mFoodGame[i].GetComponent<DaoHengFoodItemRendererController>();
            DaoHengFood food = (DaoHengFood)r.Data;
            if (food.id == mFoodId)
            {
                if (food.num > 1)
                {
                    food.num -= 1;
                    r.Data = food;
                }
                else
                {
                    mDaoHengModel.RemoveDaoHengFood(food.id);
                    CreatFoodList();
                }
            }
        }
        mFoodId = 0;
        ClearHero(data);
    }

    // 一鍵贈送.
    private void OnClickEatAllFood()
    {
        AudioManager.PlayButtonSound();
        Alert.Show("系統將自動贈送最多50個食物，是否確定一鍵贈送？", string.Empty, 3, null, OnEatAllFood);
    }

    private void OnEatAllFood(uint buttonId)
    {
        // Only button id 1 sends the request; any other id does nothing.
        if (buttonId == 1)
        {
            GameObject center = mCenter.centeredObject;
            DaoHengBodyItemRendererController r = center.GetComponent<DaoHengBodyItemRendererController>();
            DaoHengHeroValue hero = (DaoHengHeroValue)r.Data;

            ASObject param = new ASObject();
            param["hero_id"] = hero.hero_id;
            param["tid"] = mDaoHengModel.HeroTid;
            mDaoHengModel.DoEatAllFoodRequest(param);
            OnEffectFinish();
        }
    }

    private void OnEatAllFoodResult(object data)
    {
        // Unlike a single feeding, the food list is not edited here; it is requested again and
        // rebuilt when OnOpenDaohengListResult arrives.
        mDaoHengModel.DoOpenDaohengListRequest();
        ClearHero(data);
    }

    // 播放特效.
    private void ClearHero(object data)
    {
        mEffects.gameObject.SetActive(true);
        mEffect.Play();
        // The timer interval is a tenth of framesPerSecond; 30 frames per second gives 3.
        float blinkTime = mEffect.framesPerSecond * 0.1f;
        UpdateManager.GetInstance().AddTimerHandler(OnEffectFinish, blinkTime, -1);

        GameObject center = mCenter.centeredObject;
        DaoHengBodyItemRendererController r = center.GetComponent<DaoHengBodyItemRendererController>();
        DaoHengHeroValue hero = (DaoHengHeroValue)r.Data;
        XmlImprovement cell = XmlModel.Get<XmlImprovement>(XmlModel.Get<XmlHero>(hero.hero_id).improvement);
        string[] need = cell.spend_exp.Split('|');
        // Adds up spend_exp for the levels passed over completely, which are those strictly
        // between the old and the new level.
        int preConExp = 0;
        for (int i = 0; i < need.Length; ++i)
        {
            if ((i > hero.daoheng_lv) && (i < ((DaoHengHeroValue)data).daoheng_lv))
            {
                string[] temp = need[i].Split(',');
                preConExp += int.Parse(temp[1]);
            }
        }

        int awardExp = 0;
        int lv = ((DaoHengHeroValue)data).daoheng_lv - hero.daoheng_lv;
        if (lv > 0)
        {
            // The gain is the rest of the old level, plus the new level's exp, plus the levels in
            // between. Old level 2 at 50/200, new level 4 at 30 and a spend_exp entry 3 of 300
            // give 200 - 50 + 30 + 300 = 480.
            awardExp = hero.need_exp + ((DaoHengHeroValue)data).now_exp - hero.now_exp + preConExp;
        }
        else
        {
            awardExp = ((DaoHengHeroValue)data).now_exp - hero.now_exp;
        }

        // A critical result shows only the image, with no exp alert.
        if (((DaoHengHeroValue)data).is_bj == 1)
        {
            mImgBaoji.gameObject.SetActive(true);
            TweenScale temp = TweenScale.Begin(mImgBaoji.gameObject, 0.2f, Vector3.one);
            EventDelegate.Add(temp.onFinished, TweenPosFinish);
        }
        else
        {
            if (lv > 0)
            {
                LabelAlert.Show("獲得" + awardExp + "點好感度，好感等級+" + lv, null);
            }
            else
            {
                LabelAlert.Show("獲得" + awardExp + "點好感度", null);
            }
        }

        if (((DaoHengHeroValue)data).daoheng_lv > hero.daoheng_lv)
        {
            string key = XmlModel.Get<XmlHero>(hero.hero_id).improvement.ToString();
            List<DaoHengImprovement> arrList = (List<DaoHengImprovement>)mArrList[key];
            int count = ((DaoHengHeroValue)data).daoheng_lv - hero.daoheng_lv;
            string showText = string.Empty;
            // Picks one row per gained level, in order. Going from old level 2 to new level 4,
            // count starts at 2, so the wanted row is level 3 and then level 4, after which count
            // is 0 and the loop stops. Any later row at a level already matched is passed over,
            // because the wanted level has moved on.
            foreach (DaoHengImprovement item in arrList)
            {
                if (item.level == ((DaoHengHeroValue)data).daoheng_lv - count + 1)
                {
                    showText += item.name + "+" + item.value + "\n";
                    --count;
                    if (count <= 0)
                    {
                        break;
                    }
                }
            }
            FloatText.show(showText, 40, ColorConfig.GreenString, 0, 0, 0, 100, 0.6f, 888, false, "normal", null);
        }
        // Recenter fires onCenter, which is OnMoveFinish, so the labels and bonus list redraw from
        // the reply just stored.
        r.Data = data;
        mCenter.Recenter();
    }

    /// <summary>
    /// Runs once the critical image has scaled to 1. It fades the image out over a second, then
    /// hides it and restores scale 2 and alpha 1, so the next critical result scales down from 2
    /// again.
    /// </summary>
    private void TweenPosFinish()
    {
        TweenAlpha temp = TweenAlpha.Begin(mImgBaoji.gameObject, 1.0f, 0.0f);
        EventDelegate.Add(temp.onFinished, delegate()
        {
            mImgBaoji.gameObject.SetActive(false);
            mImgBaoji.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
            mImgBaoji.alpha = 1f;
        });
    }

    /// <summary>
    /// Acts only while the effect is playing: it hides it, rewinds it and drops the timer; with
    /// nothing playing the call does nothing.
    /// </summary>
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
    /// Hides the exp and chance labels; OnMoveFinish shows them again when a hero is centred.
    /// </summary>
    private void CommitData()
    {
        mLblExp.gameObject.SetActive(false);
        mLblDesc.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds mArrList from each XmlImprovement row with a non-empty get_attribute. It then loads
    /// the owned heroes into mData and makes sure HeroTid points to a hero GlobalModel knows,
    /// falling back to the first owned one.
    /// </summary>
    private void CreeteData()
    {
        //拓展属性.
        mArrList = new ASObject();
        List<XmlImprovement> list = XmlModel.GetAll<XmlImprovement>();
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].get_attribute != string.Empty)
            {
                List<DaoHengImprovement> temp = new List<DaoHengImprovement>();
                // get_attribute has the form "level,attr;attr|level,...", each attr is
                // "numericId_value", and each attr becomes one DaoHengImprovement; "3,5_120;6_40"
                // makes two rows at level 3.
                string[] arr = list[i].get_attribute.Split('|');
                for (int j = 0; j < arr.Length; ++j)
                {
                    string[] tempStr = arr[j].Split(',');
                    string[] obj = tempStr[1].Split(';');
                    for (int s = 0; s < obj.Length; ++s)
                    {
                        DaoHengImprovement t = new DaoHengImprovement();
                        t.level = int.Parse(tempStr[0]);
                        string[] o = obj[s].Split('_');
                        XmlNumericBaseCell cell = XmlModel.Get<XmlNumericBaseCell>(int.Parse(o[0]));
                        t.name = cell.display;
                        // num_type 1 shows the value as a whole number; 2 and 3 show it in tenths
                        // as a percent, so 120 becomes "12%". Any other num_type leaves value
                        // unset.
                        if (cell.num_type == 1)
                        {
                            t.value = int.Parse(o[1]).ToString();
                        }
                        else if (cell.num_type == 2 || cell.num_type == 3)
                        {
                            t.value = int.Parse(o[1]) / 10.0f + "%";
                        }
                        t.is_on = false;
                        temp.Add(t);
                    }
                }
                mArrList[list[i].id.ToString()] = temp;
            }
        }

        //拥有英雄
        mData = mDaoHengModel.GetHaveHero();
        // The hero shown first: the one chosen before (HeroTid), else the first owned one.
        List<DaoHengHeroValue> heroes = mData as List<DaoHengHeroValue>;
        // If there are no owned heroes, HeroTid is left as it was.
        if (mGlobalModel.GetHeroByTID(mDaoHengModel.HeroTid) == null && heroes.Count > 0)
        {
            mDaoHengModel.HeroTid = mGlobalModel.GetHeroByID(heroes[0].hero_id).htid;
        }
    }
}
