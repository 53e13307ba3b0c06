/*
 * Shows a single-instance popup describing one treasure: its body render, name, level, attribute
 * texts, union info, socketed stone bonuses and a row of action buttons. Show creates the popup
 * once, then stores the handler, the '|'-separated button flags and the TreasureValue before
 * calling InvalidNow. CommitData reads those fields to redraw the info and rebuild the buttons.
 * Each button is a PopupBtnItemRendererController whose clicks return to OnClickButton, which maps
 * the type to an event name for the caller's handler and closes the popup. A separate stone button
 * opens the TreasureStone module once the player's level reaches its open condition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TreasureUnionPopup : UIAutoCommitBehaviour
{
    // Body
    private UITreasureBodyRender mBodyRender;

    // Info
    private PartTreasurePopup.TreasureAttribute mAttribute;
    private PartTreasurePopup.TreasureUnion mUnion;

    // Button
    private UIGrid mButtonGrid;
    /// <summary>
    /// Button instances made by the last commit; they are destroyed and the list cleared at the
    /// start of each rebuild.
    /// </summary>
    private List<GameObject> mButtons;

    private UIButton mStoneButton;
    private UIAnimation mShine;
    private GameObject mOpenFlag;
    private NumberSprite mNumber;
	private UISprite mRedDot;

    private TypeEventHandler Handler;

    /// <summary>
    /// Button types separated by '|', for example "Replace|Setdown". CommitData replaces this with
    /// "Confirm" when the treasure has no hero_id.
    /// </summary>
    private string mFlags;
    private TreasureValue Data;

    private GlobalModel mGlobalModel;

    private GameObject mUnionInfo;
    private GameObject mStoneInfo;
    private UIGrid mStoneAttributeGrid;
    private UILabel[] mStoneAttributes;
    private UISprite mStoneLine;

    /// <summary>
    /// Shared instance reused by Show; Close leaves it set.
    /// </summary>
    private static TreasureUnionPopup mInstance = null;

    #region implement of MonoBehaviour

    protected override void Start()
    {
        InitView();
        InitComponent();

        base.Start();
    }

    #endregion

    #region implement of UIAutoCommitBehaviour

    protected override void CommitData()
    {
        // quality marks treasures above quality 3. stoneLeisure becomes true only when such a
        // treasure also gets a Strengthen button, and it decides whether the stone button and its
        // red dot appear.
        bool quality = false;
        bool stoneLeisure = false;

        GlobalModel tmodelG = ModelManager.GetModel<GlobalModel>();

        // util method: 依資料更新顯示

        // info
        if (Data != null)
        {
            XmlItemTreasure xmlItemTreasure = XmlModel.Get<XmlItemTreasure>(Data.item_id);
            mBodyRender.Data = Data;
            mAttribute.SetName(xmlItemTreasure.name, xmlItemTreasure.quality);
            mAttribute.SetAddition(Data.refine);
            mAttribute.SetLevel(Data.level);
            mAttribute.SetDescription(xmlItemTreasure.info);
            mAttribute.SetNormalAttribute(TreasureHelper.GetBaseAttributeString(Data));
            mAttribute.SetRefineAttribute(TreasureHelper.GetRefineAttributeString(Data));
            mAttribute.SetUnlockAttribute(TreasureHelper.GetAwawkeAttributeString(Data));
            mUnion.SetUnions(xmlItemTreasure.union_id);
            quality = xmlItemTreasure.quality > 3;
        }

        // Without Data there is nothing more to draw.
        if (Data == null)
        {
            return;
        }
        // Three layouts: with no stones, the stone panel is hidden and the union info and stone
        // button move up. One or two stones use the middle offsets, and more than two push
        // everything further down for the extra row.
        if (Data.listStone.Count <= 0)
        {
            mUnionInfo.transform.localPosition = new Vector3(0, -94, 0);
            mStoneButton.transform.localPosition = new Vector3(-261, 497, 0);
            mStoneInfo.SetActive(false);
        }
        else
        {
            mStoneInfo.SetActive(true);

            // Hide every row first, so a row left over from a treasure with more stones does not
            // stay visible.
            for (int i = 0; i < mStoneAttributes.Length; i++)
            {
                mStoneAttributes[i].gameObject.SetActive(false);
            }

            int stonePosition;
            for (int i = 0; i < Data.listStone.Count; i++)
            {
                TreasureStoneValue tvS = Data.listStone[i];

                XmlItemTreasureGem xmlT = XmlModel.Get<XmlItemTreasureGem>(tvS.item_id);

                string str = string.Empty;
                stonePosition = tvS.position;
                // add_attribute holds "type,amount". For example, "5,120" with num_type 2 shows
                // "+12%", while num_type 1 shows 120 as it is. Other num_types divide by ten, and
                // only num_type 2 and 3 add a percent sign.
                string[] attributeStr = xmlT.add_attribute.Split(',');
                int attributeType = int.Parse(attributeStr[0]);
                float addNum = float.Parse(attributeStr[1]);
                XmlNumericBaseCell xmlNumericBaseCell = XmlModel.Get<XmlNumericBaseCell>(attributeType);
                // A stone whose attribute type has no numeric table entry is skipped, and its row
                // stays hidden.
                if (xmlNumericBaseCell == null) continue;
                if (str != string.Empty) str += " ";
                str += ColorConfig.GetTresureStoneColorStr(xmlT.type) + xmlNumericBaseCell.display + " +" + (xmlNumericBaseCell.num_type == 1 ? addNum : addNum / 10);
                if (xmlNumericBaseCell.num_type == 2 || xmlNumericBaseCell.num_type == 3) str += "%";
                // position is 1-based, so position 1 fills the first label found under the
                // attribute grid.
                mStoneAttributes[stonePosition - 1].gameObject.SetActive(true);
                mStoneAttributes[stonePosition - 1].text = str;
            }

            mStoneAttributeGrid.repositionNow = true;

            if (Data.listStone.Count > 2)
            {
                mStoneLine.transform.localPosition = new Vector3(0, -100, 0);
                mUnionInfo.transform.localPosition = new Vector3(0, -227, 0);
                mStoneButton.transform.localPosition = new Vector3(-261, 629, 0);
            }
            else
            {
                mStoneLine.transform.localPosition = new Vector3(0, -69, 0);
                mUnionInfo.transform.localPosition = new Vector3(0, -193.5f, 0);
                mStoneButton.transform.localPosition = new Vector3(-261, 600, 0);
            }
        }

        // button
        for (int i = 0; i < mButtons.Count; i++)
        {
            Destroy(mButtons[i].gameObject);
        }
        mButtons.Clear();

        // A treasure not on any hero gets only a Confirm button, whatever flags Show passed. The
        // overwrite lasts until Show sets new flags.
        if (Data.hero_id == 0)
        {
            mFlags = "Confirm";
        }

        string[] flags = mFlags.Split('|');
        for (int i = 0; i < flags.Length; i++)
        {
            ASObject aso = new ASObject();
            aso["type"] = flags[i];

            //是否已装备在其他英雄上，多出“更换”标签
            if (Data.etid != 0)
            {
                XmlItemTreasure xmlItemTreasure = XmlModel.Get<XmlItemTreasure>(Data.item_id);
                bool falg = tmodelG.GetTreasureHigherQuality(Data.item_id, xmlItemTreasure.minor_type);
                aso["change"] = falg;
            }

            GameObject go = AssetManager.LoadAtControls("PopupBtnItemRenderer");
            GameObject newGo = Instantiate(go) as GameObject;
            newGo.transform.parent = mButtonGrid.transform;
            newGo.transform.localScale = Vector3.one;
            newGo.transform.localPosition = Vector3.zero;

            PopupBtnItemRendererController popupBtn = newGo.GetComponent<PopupBtnItemRendererController>();
            popupBtn.Data = aso;
            // Clicks come back to OnClickButton with this same ASObject.
            popupBtn.eventHandler = OnClickButton;

            if (quality && flags[i] == "Strengthen") stoneLeisure = true;

            mButtons.Add(newGo);
        }
        // More than three buttons narrow the grid cells; for example, four buttons use 150 instead
        // of 200.
        mButtonGrid.cellWidth = flags.Length > 3 ? 150 : 200;
        mButtonGrid.repositionNow = true;
        mStoneButton.gameObject.SetActive(stoneLeisure);
        XmlOpenConditions tconditions = XmlModel.Get<XmlOpenConditions>("TreasureStone");
        // When the condition is missing or the level is too low, the red dot keeps its previous
        // state.
        if (tconditions != null && GlobalModel.GetUser().level >= tconditions.open_point)
        {
            // The red dot needs a spare stone in the global model, fewer stones than openCount
            // allows for this treasure, and a visible stone button.
            if (mGlobalModel.isHasLeisureTreasureStone() && Data.listStone.Count < TreasureStoneHelper.openCount(Data) && stoneLeisure)
            {
                mRedDot.gameObject.SetActive(true);
            }
            else
            {
                mRedDot.gameObject.SetActive(false);
            }
        }

    }

    #endregion

    #region attribute
    public string Flags
    {
        set { mFlags = value; }
    }
    #endregion


    #region private method
    private void InitView()
    {
        UIPanel panelContent = UnityHelper.Get<UIPanel>(transform, "Content");
        Vector4 clipRegion = panelContent.baseClipRegion;
        // The content clip follows the screen height. For example, Config.RealHeight 1280 gives w
        // = 1137 and y = (993 - 1137) / 2 = -72, and the panel moves to y = 88.
        clipRegion.w = Config.RealHeight - 143;
        clipRegion.y = (993 - clipRegion.w) / 2;
        panelContent.baseClipRegion = clipRegion;
        panelContent.transform.localPosition = new Vector3(0, -clipRegion.y + 16, 0);

        // ui addjust
        UIWidget widgetOutline = UnityHelper.Get<UIWidget>(base.transform, "Outline");
        widgetOutline.height = (int)clipRegion.w;
        UISprite spriteBackground = UnityHelper.GetSprite(base.transform, "Background");
        spriteBackground.height = (int)Config.RealHeight;
        mUnionInfo = UnityHelper.GetObject(transform, "Content/UnionInfo");
        mStoneInfo = UnityHelper.GetObject(transform, "Content/StoneInfo");
        mStoneAttributeGrid = UnityHelper.Get<UIGrid>(mStoneInfo, "Attribute");
        // Row labels are collected once, in child order; CommitData indexes them by stone
        // position.
        mStoneAttributes = mStoneAttributeGrid.GetComponentsInChildren<UILabel>();
        mStoneLine = UnityHelper.GetSprite(mStoneInfo, "Line");

        mStoneButton = UnityHelper.GetButton(mUnionInfo, "TreasureStone");
        mShine = UnityHelper.Get<UIAnimation>(mStoneButton, "Shine");
        mOpenFlag = UnityHelper.GetObject(mStoneButton, "OpenFlag");
        mNumber = UnityHelper.Get<NumberSprite>(mStoneButton, "Number");
        mNumber.autoMakePixelPerfect = false;
		mRedDot = UnityHelper.GetSprite(mStoneButton, "RedDot");
        for (int i = 0; i < mStoneAttributes.Length; i++)
        {
            mStoneAttributes[i].gameObject.SetActive(false);
        }
    }

    private void InitComponent()
    {
        // content
        GameObject goContent = UnityHelper.GetObject(transform, "Content");
        mAttribute = UnityHelper.Get<PartTreasurePopup.TreasureAttribute>(goContent, "AttributeInfo");
        mUnion = UnityHelper.Get<PartTreasurePopup.TreasureUnion>(goContent, "UnionInfo");

        // button
        mButtonGrid = UnityHelper.Get<UIGrid>(transform, "Border/Bottom");
        mButtons = new List<GameObject>();
        // body render.
        GameObject goBody = AssetManager.LoadAtControls("TreasureBodyRender");
        GameObject newBody = Instantiate(goBody) as GameObject;
        newBody.transform.parent = goContent.transform;
        newBody.transform.localScale = Vector3.one;
        newBody.transform.localPosition = new Vector3(-140f, 230, 0);
        mBodyRender = newBody.GetComponent<UITreasureBodyRender>();


        // events
        UIButton buttonExit = UnityHelper.GetButton(transform, "Border/Top/Close");
        EventDelegate.Add(buttonExit.onClick, new EventDelegate.Callback(Close));
        UIButton buttonQuestion = UnityHelper.GetButton(transform, "Border/Top/Question");
        EventDelegate.Add(buttonQuestion.onClick, new EventDelegate.Callback(Question));
        XmlOpenConditions conditions = XmlModel.Get<XmlOpenConditions>("TreasureStone");
        // Below the open level, the stone button shows a disabled sprite, a lock flag and the
        // required level. This state is set once, when the popup starts.
        if (conditions != null && GlobalModel.GetUser().level < conditions.open_point)
        {
            mStoneButton.normalSprite = "stone_icon_disable";
            mOpenFlag.SetActive(true);
            mShine.gameObject.SetActive(false);
            mNumber.gameObject.SetActive(true);
            mNumber.Number = conditions.open_point.ToString();
        }
        else
        {
            mStoneButton.normalSprite = "stone_icon_normal";
            mOpenFlag.SetActive(false);
            mShine.gameObject.SetActive(true);
            mNumber.gameObject.SetActive(false);
        }
        EventDelegate.Add(mStoneButton.onClick, new EventDelegate.Callback(OnClickTreasureStone));

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
    }

    /// <summary>
    /// Forwards an event name and the current Data to the handler given to Show, if there is one.
    /// </summary>
    private void ClickHandler(string type)
    {
        if (Handler != null)
        {
            Handler(type, Data);
        }
    }

    private void OnClickTreasureStone()
    {
        XmlOpenConditions conditions = XmlModel.Get<XmlOpenConditions>("TreasureStone");
        if (conditions == null || GlobalModel.GetUser().level >= conditions.open_point)
        {
            // The selection is stored before Close, because Close clears Data.
            TreasureStoneModel tmodel = ModelManager.GetModel<TreasureStoneModel>();
            tmodel.SelectedTreasure = Data;
            tmodel.IsSelectedTreasure = true;
            ModuleManager.Show("TreasureStone");
            Close();
        }
		else
		{
			// This branch runs only with non-null conditions, since a missing condition takes the
			// first branch.
			LabelAlert.Show(conditions.name + conditions.point_out, null);
		}
    }
    #endregion

    #region event handler
    private void OnClickButton(string type, object data)
    {
        if (type == "ClickPopupBtn")
        {
            ASObject aso = (ASObject)data;
            string btnType = (string)aso["type"];
            // Back, Confirm and any other type raise no handler event, but they still close the
            // popup.
            if (btnType == "Replace")
            {
                ClickHandler("TreasureReplace");
            }
            else if (btnType == "Setdown")
            {
                ClickHandler("TreasureSetdown");
            }
            else if (btnType == "Strengthen")
            {
                ClickHandler("TreasureStrengthen");
            }
            else if (btnType == "Refine")
            {
                ClickHandler("TreasureRefine");
            }
            else if (btnType == "DropSearch")
            {
                ClickHandler("DropSearch");
            }

            // Close comes after ClickHandler because it nulls Handler and Data.
            Close();
        }
    }
    #endregion

    #region public method

    public static void Show(TreasureValue data, string flags, TypeEventHandler handler = null)
    {
        if (mInstance == null)
        {
            GameObject go = AssetManager.LoadAtControls("TreasureUnionPopup");
            GameObject newGo = GameObject.Instantiate(go) as GameObject;

            mInstance = newGo.GetComponent<TreasureUnionPopup>();
            mInstance.Open();
        }
        // Handler, flags and data are set on every call, even when the instance already exists, so
        // a second Show replaces the treasure being shown.
        mInstance.Handler = handler;
        mInstance.Flags = flags;
        mInstance.Data = data;
        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
            mInstance.Close();
    }

    public void Open()
    {
        PopupManager.AddPopup(gameObject, true, false, null);
    }

    public void Close()
    {
        Handler = null;
        Data = null;
        PopupManager.RemovePopup(gameObject, true);
    }

    private void Question()
    {
        List<XmlDropDec> list = XmlModel.GetAll<XmlDropDec>();
        for (int i = 0; i < list.Count; i++)
        {
            // Each drop description with main_type 3 opens its own alert, so several matches show
            // several alerts.
            if (list[i].main_type == 3)
            {
                Alert.Show(list[i].explain, string.Empty, 1u, null, null);
            }
        }
    }
    #endregion
}
