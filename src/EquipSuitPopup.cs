/*
 * Shows a popup for one piece of equipment: its name, description, level and attributes, the set
 * bonus tiers of its suit with worn parts highlighted, its forge bonus and a row of action
 * buttons. Show keeps one static instance, stores the equipment, flags, handler and viewer type on
 * it, then calls InvalidNow; CommitData reads those fields to fill the widgets that InitView
 * looked up and rebuilds the buttons. A button click is mapped to an event name and passed with
 * the equipment to the handler, after which the popup closes itself and clears the instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipSuitPopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// Button types: CommitData splits the flags string on '|' and makes one button per part, so
    /// All yields four buttons and None yields a single Back button that only closes the popup.
    /// </summary>
    public const string Replace = "Replace";
    public const string Setdown = "Setdown";
    public const string Strengthen = "Strengthen";
    public const string Forge = "Forge";
    public const string All = "Replace|Setdown|Strengthen|Forge";
    public const string None = "Back";

    /// <summary>
    /// OnClickButton handles this type, but it is not part of All, so callers must list it in the
    /// flags to get that button.
    /// </summary>
    public const string DropSearch = "DropSearch";

    private UIEquipBodyRender mBodyRender;

    private UILabel mName;
    private UILabel mDescription;
    private UILabel mAttribute;
    private UILabel mAttributeGrow;

    private GameObject mSuitInfo;
    private UILabel mSuitName;
    private UILabel mPart1Title;
    private UILabel mPart1Attribute1;
    private UILabel mPart1Attribute2;
    private UILabel mPart2Title;
    private UILabel mPart2Attribute1;
    private UILabel mPart2Attribute2;
    private UILabel mPart3Title;
    private UILabel mPart3Attribute1;
    private UILabel mPart3Attribute2;
    /// <summary>
    /// Found by GetComponentsInChildren under Parts; its length caps how many suit pieces can be
    /// shown.
    /// </summary>
    private UIEquipSuitItemRender[] mSuitParts;

    private GameObject mForgeInfo;
    private UILabel mForgeAttribute1;
    private UILabel mForgeAttribute2;
    private UISprite mForgeQuality;
    private UISprite mForgeLine;
    private UIButton mForgeButton;
    private UIAnimation mShine;

    private UIGrid mButtonGrid;
    /// <summary>
    /// Holds the buttons made by the previous CommitData; each refresh destroys and clears them so
    /// repeated Show calls do not stack buttons.
    /// </summary>
    private List<GameObject> mButtons;


    private GameObject mOpenFlag;
    private NumberSprite mNumber;
    
    private EquipPopup.Type mType;
    /// <summary>
    /// Button types joined by '|', in the same form as All.
    /// </summary>
    private string mFlags;
    private EquipValue mData;
    private TypeEventHandler mHandler;

    /// <summary>
    /// The single open popup; Close sets it back to null so the next Show instantiates a new one.
    /// </summary>
    private static EquipSuitPopup mInstance = null;
    
    protected override void Start()
    {
        // InitView must run first, because InitEvent reads mForgeButton, mOpenFlag, mShine and
        // mNumber, which InitView sets.
        InitView();
        InitEvent();

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData == null)
        {
            return;
        }

        GlobalModel model = ModelManager.GetModel<GlobalModel>();

        XmlItemArm item = XmlModel.Get<XmlItemArm>(mData.item_id);
        if (item != null)
        {
            mBodyRender.Data = mData;

            mName.color = ColorConfig.GetColor(item.quality);
            mName.text = item.name;
            mDescription.text = "[4a190a]" + item.info;
            mAttributeGrow.text = "[4a190a]" + EquipHelper.GetGrowAttributeString(item);

            string attribute = string.Empty;
            
            // Other viewers see the level alone; otherwise the cap of twice the user's level is
            // appended, so level 12 with user level 30 reads "12/60".
            if (mType == EquipPopup.Type.Other)
            {
                attribute = "[4a190a]等級: " + mData.level + "\n";
            }
            else
            {
                attribute = "[4a190a]等級: " + mData.level + "/" + model.User.level * 2 + "\n";
            }

            attribute += EquipHelper.GetBaseAttributeString(EquipHelper.CalculateCurrentAttribute(mData));
            attribute += "[1e64c8]\n";
            attribute += EquipHelper.GetForgeAttributeString(mData);

            mAttribute.text = attribute;
        }

        XmlSuit suit = XmlModel.Get<XmlSuit>(item.suit);
        if (suit != null)
        {
            mSuitName.text = suit.name;

            // suit_items is a comma-separated list of item ids, one per part slot; slots past the
            // end of that list are hidden.
            string[] items = suit.suit_items.Split(',');

            int counter = 0;

            for (int i = 0; i < mSuitParts.Length; i++)
            {
                mSuitParts[i].gameObject.SetActive(i < items.Length);

                if (i < items.Length)
                {
                    // A part counts as worn when the model finds equipment with that item id at
                    // the same hpos, and only the Owner view highlights it.
                    EquipValue value = model.GetEquipsByHPos(mData.hpos, int.Parse(items[i]));

                    // The renderer gets a bare value holding just the item id, so it shows the
                    // suit piece itself rather than the worn copy.
                    EquipValue temp = new EquipValue()
                    {
                        item_id = int.Parse(items[i])
                    };

                    bool highLight = value != null && mType == EquipPopup.Type.Owner;

                    mSuitParts[i].Data = temp;
                    mSuitParts[i].HighLight = highLight;

                    if (highLight)
                    {
                        counter++;
                    }
                }
            }
            
            SetAttributeText(mPart1Attribute1, mPart1Attribute2, suit.ast_attr1);
            SetAttributeText(mPart2Attribute1, mPart2Attribute2, suit.ast_attr2);
            SetAttributeText(mPart3Attribute1, mPart3Attribute2, suit.ast_attr3);

            // Tiers unlock at 2, 3 and 4 worn pieces; with 3 worn, the first two tiers turn green
            // and the third stays gray.
            SetAttributeColor(mPart1Title, mPart1Attribute1, mPart1Attribute2, counter >= 2);
            SetAttributeColor(mPart2Title, mPart2Attribute1, mPart2Attribute2, counter >= 3);
            SetAttributeColor(mPart3Title, mPart3Attribute1, mPart3Attribute2, counter >= 4);
        }

        foreach (GameObject button in mButtons)
        {
            Destroy(button.gameObject);
        }

        mButtons.Clear();

        // Without forging, the forge block is hidden and the suit block moves up to its origin.
        if (mData.evolve_lv <= 0)
        {
            mSuitInfo.transform.localPosition = Vector3.zero;
            mForgeInfo.SetActive(false);
        }
        else
        {
            mForgeInfo.SetActive(true);

            XmlItemEvolve evolve = XmlModel.Get<XmlItemEvolve>(item.evolve_id);

            // add_attribute holds one '|' separated entry per forge level, so evolve_lv 2 reads
            // the second entry; within it, the part after the first '_' is "id,amount".
            string[] levels = evolve.add_attribute.Split('|');
            string[] values = levels[mData.evolve_lv - 1].Split('_');
            
            XmlNumericBaseCell number = XmlModel.Get<XmlNumericBaseCell>(values[1].Split(',')[0]);

            // num_type 1 shows the raw amount; any other type divides by 10 and adds a percent
            // sign, so "55" reads "+5.5%".
            mForgeAttribute1.text = number.display + ": +" + (number.num_type == 1 ? values[1].Split(',')[1] : float.Parse(values[1].Split(',')[1]) / 10f + "%");
            mForgeQuality.spriteName = "evolve_" + mData.evolve_lv;

            // Both blocks follow the label's height: a 40-pixel label puts the line at -63 and the
            // suit block at -154.
            mForgeLine.transform.localPosition = new Vector3(0f, -mForgeAttribute1.height - 23f, 0);
            mSuitInfo.transform.localPosition = new Vector3(0f, -mForgeAttribute1.height - 114f, 0);
        }

        // Equipment not on a hero gets only the Back button, whatever flags were passed.
        if (mData.hero_id == 0)
        {
            mFlags = None;
        }

        string[] temps = mFlags.Split('|');

        for (int i = 0; i < temps.Length; i++)
        {
            ASObject value = new ASObject();
            value["type"] = temps[i];

            // The red dot and change hints are set only for equipment with a nonzero etid; the
            // change flag comes from GetHigherQuality for the same minor type.
            if (mData.etid != 0)
            {
                EquipValue eqValue = model.GetEquipByTID(mData.etid);

                if (eqValue != null)
                {
                    value["reddot"] = eqValue.isWash;
                }

                bool isChange = model.GetHigherQuality(mData.item_id, item.minor_type);
                value["change"] = isChange;
            }

            GameObject asset = AssetManager.LoadAtControls("PopupBtnItemRenderer");
            GameObject button = Instantiate(asset) as GameObject;

            button.transform.parent = mButtonGrid.transform;
            button.transform.localScale = Vector3.one;
            button.transform.localPosition = Vector3.zero;

            PopupBtnItemRendererController buttonCtr = button.GetComponent<PopupBtnItemRendererController>();
            buttonCtr.Data = value;
            // Clicks come back through OnClickButton with this ASObject as the data.
            buttonCtr.eventHandler = OnClickButton;

            mButtons.Add(button);
        }

        // IndexOf matches a substring of the flags, so the forge button appears when Strengthen is
        // offered and the item has an evolve id.
        bool forging = mFlags.IndexOf(Strengthen) != -1 && item.evolve_id > 0;
        mForgeButton.gameObject.SetActive(forging);

        // Three or fewer buttons get 200-wide cells; four or more get 150.
        if (temps.Length <= 3)
        {
            mButtonGrid.cellWidth = 200;
        }
        else
        {
            mButtonGrid.cellWidth = 150;
        }

        mButtonGrid.repositionNow = true;
    }

    private void InitView()
    {
        UIPanel clipPanel = UnityHelper.Get<UIPanel>(transform, "Content");

        Vector4 clipRegion = clipPanel.baseClipRegion;
        // The clip height is the screen height less 143, and y is half of what remains of 993. For
        // example, RealHeight 1000 gives w 857, y 68 and a panel y of -52.
        clipRegion.w = Config.RealHeight - 143f;
        clipRegion.y = (993f - clipRegion.w) / 2f;
        clipPanel.baseClipRegion = clipRegion;

        clipPanel.transform.localPosition = new Vector3(0f, -clipRegion.y + 16f, 0f);

        UIWidget outline = UnityHelper.Get<UIWidget>(transform, "Outline");
        outline.height = (int)clipRegion.w;

        UISprite background = UnityHelper.GetSprite(transform, "Background");
        background.height = (int)Config.RealHeight;

        GameObject equipInfo = UnityHelper.GetObject(clipPanel, "EquipInfo");

        mName = UnityHelper.GetLabel(equipInfo, "Name");
        mDescription = UnityHelper.GetLabel(equipInfo, "Description/Label");

        mAttribute = UnityHelper.GetLabel(equipInfo, "Attribute/Label");
        mAttributeGrow = UnityHelper.GetLabel(equipInfo, "AttributeGrow/Label");

        mForgeButton = UnityHelper.GetButton(equipInfo, Forge);
        mShine = UnityHelper.Get<UIAnimation>(mForgeButton, "Shine");

        GameObject bodyAsset = AssetManager.LoadAtControls("EquipBodyRender");
        GameObject bodyContainer = Instantiate(bodyAsset) as GameObject;

        bodyContainer.transform.parent = clipPanel.transform;
        bodyContainer.transform.localScale = Vector3.one;
        // Parented to the clip panel beside the equipment info, at a fixed offset.
        bodyContainer.transform.localPosition = new Vector3(-135f, 260f, 0f);

        mBodyRender = bodyContainer.GetComponent<UIEquipBodyRender>();

        mSuitInfo = UnityHelper.GetObject(clipPanel, "SuitInfo");

        mSuitName = UnityHelper.GetLabel(mSuitInfo, "Name");

        mPart1Title = UnityHelper.GetLabel(mSuitInfo, "Attribute1/Title");
        mPart1Attribute1 = UnityHelper.GetLabel(mSuitInfo, "Attribute1/Value1");
        mPart1Attribute2 = UnityHelper.GetLabel(mSuitInfo, "Attribute1/Value2");

        mPart2Title = UnityHelper.GetLabel(mSuitInfo, "Attribute2/Title");
        mPart2Attribute1 = UnityHelper.GetLabel(mSuitInfo, "Attribute2/Value1");
        mPart2Attribute2 = UnityHelper.GetLabel(mSuitInfo, "Attribute2/Value2");

        mPart3Title = UnityHelper.GetLabel(mSuitInfo, "Attribute3/Title");
        mPart3Attribute1 = UnityHelper.GetLabel(mSuitInfo, "Attribute3/Value1");
        mPart3Attribute2 = UnityHelper.GetLabel(mSuitInfo, "Attribute3/Value2");

        mForgeInfo = UnityHelper.GetObject(clipPanel, "ForgeInfo");

        mForgeAttribute1 = UnityHelper.GetLabel(mForgeInfo, "Attribute/Value1");
        mForgeAttribute2 = UnityHelper.GetLabel(mForgeInfo, "Attribute/Value2");
        mForgeQuality = UnityHelper.GetSprite(mForgeInfo, "Attribute/Quality");
        mForgeLine = UnityHelper.GetSprite(mForgeInfo, "Attribute/Line");

        GameObject suitObject = UnityHelper.GetObject(mSuitInfo, "Parts");
        mSuitParts = suitObject.GetComponentsInChildren<UIEquipSuitItemRender>();

        mOpenFlag = UnityHelper.GetObject(mForgeButton, "OpenFlag");
        mNumber = UnityHelper.Get<NumberSprite>(mForgeButton, "Number");
        mNumber.autoMakePixelPerfect = false;
    }

    private void InitEvent()
    {
        mButtons = new List<GameObject>();

        // The grid at Border/Bottom lays out the action buttons.
        mButtonGrid = UnityHelper.Get<UIGrid>(transform, "Border/Bottom");
        UIButton closeButton = UnityHelper.GetButton(transform, "Border/Top/Close");
        EventDelegate.Add(closeButton.onClick, Close);

        EventDelegate.Add(mForgeButton.onClick, OnClickForge);

        UIButton questionButton = UnityHelper.GetButton(transform, "Border/Top/Question");
        EventDelegate.Add(questionButton.onClick, Question);

        // Uses the same level gate as OnClickForge: below the ForgeEquip open point, the button
        // shows the disabled sprite, the lock flag and the required level. A missing condition row
        // leaves forging open.
        XmlOpenConditions openConditions = XmlModel.Get<XmlOpenConditions>("ForgeEquip");
        if (openConditions != null && GlobalModel.GetUser().level < openConditions.open_point)
        {
            mForgeButton.normalSprite = "forge_icon_disable";
            mOpenFlag.SetActive(true);
            mShine.gameObject.SetActive(false);
            mNumber.gameObject.SetActive(true);
            mNumber.Number = openConditions.open_point.ToString();
        }
        else
        {
            mForgeButton.normalSprite = "forge_icon_normal";
            mOpenFlag.SetActive(false);
            mShine.gameObject.SetActive(true);
            mNumber.gameObject.SetActive(false);
        }
    }

    private void SetAttributeText(UILabel attribute1, UILabel attribute2, string value)
    {
        // value is a '|' list of "id,amount" entries; entries at even positions go to the first
        // label and odd ones to the second, so "a,10|b,25|c,5" puts a and c left and b right.
        string[] attributes = value.Split('|');
        string text1 = string.Empty;
        string text2 = string.Empty;

        for (int i = 0; i < attributes.Length; i++)
        {
            string[] attribute = attributes[i].Split(',');

            // Entries without a comma and ids with no numeric cell are skipped, but their
            // positions still count toward the even/odd split.
            if (attribute.Length > 1)
            {
                XmlNumericBaseCell number = XmlModel.Get<XmlNumericBaseCell>(attribute[0]);
                if (number==null){
                    continue;
                }

                if (i % 2 == 0)
                {
                    // Types 2 and 3 both show tenths as a percent, so 25 becomes 2.5%; any other
                    // type adds no line.
                    if (number.num_type == 1.0f)
                    {
                        text1 += number.display + ": +" + attribute[1] + "\n";
                    }
                    else if (number.num_type == 2.0f)
                    {
                        text1 += number.display + ": +" + float.Parse(attribute[1]) / 10.0f + "%\n";
                    }
                    else if (number.num_type == 3.0f)
                    {
                        text1 += number.display + ": +" + float.Parse(attribute[1]) / 10.0f + "%\n";
                    }
                }
                else
                {
                    if (number.num_type == 1.0f)
                    {
                        text2 += number.display + ": +" + attribute[1] + "\n";
                    }
                    else if (number.num_type == 2.0f)
                    {
                        text2 += number.display + ": +" + float.Parse(attribute[1]) / 10.0f + "%\n";
                    }
                    else if (number.num_type == 3.0f)
                    {
                        text2 += number.display + ": +" + float.Parse(attribute[1]) / 10.0f + "%\n";
                    }
                }
            }
        }

        attribute1.text = text1;
        attribute2.text = text2;
    }

    private void SetAttributeColor(UILabel title, UILabel attribute1, UILabel attribute2, bool open)
    {
        // Open tiers are green with an outlined title; locked tiers are gray with no effect.
        if (open)
        {
            title.effectStyle = UILabel.Effect.Outline;
            title.color = ColorConfig.Green;

            attribute1.color = ColorConfig.Green;
            attribute2.color = ColorConfig.Green;
        }
        else
        {
            title.effectStyle = UILabel.Effect.None;
            title.color = ColorConfig.Gray;

            attribute1.color = ColorConfig.Gray;
            attribute2.color = ColorConfig.Gray;
        }
    }

    private void HandlerClick(string type)
    {
        // Does nothing once Close has cleared the handler.
        if (mHandler != null)
        {
            mHandler(type, mData);
        }
    }
    private void OnClickForge()
    {
        XmlOpenConditions openConditions = XmlModel.Get<XmlOpenConditions>("ForgeEquip");
        // Below the open level, only an alert is shown; otherwise the promote popup opens in Forge
        // mode with this equipment and this popup closes.
        if (openConditions != null && GlobalModel.GetUser().level < openConditions.open_point)
        {
            LabelAlert.Show(openConditions.name + openConditions.point_out);
        }
        else
        {
            EquipPromotePopup.Show(EquipPromoteType.Forge, mData);
            Close();
        }
    }

    public void OnClickButton(string type, object data)
    {
        // Only ClickPopupBtn events are handled. Each known button type is sent to the handler
        // under its event name, and then the popup closes for any type, including Back.
        if (type == "ClickPopupBtn")
        {
            ASObject temp = (ASObject)data;

            string btnType = (string)temp["type"];

            if (btnType == Replace)
            {
                HandlerClick("EquipReplace");
            }
            else if (btnType == Setdown)
            {
                HandlerClick("EquipSetdown");
            }
            else if (btnType == Strengthen)
            {
                HandlerClick("EquipStrengthen");
            }
            else if (btnType == Forge)
            {
                // The Forge button type is reported as EquipForce.
                HandlerClick("EquipForce");
            }
            else if (btnType == DropSearch)
            {
                HandlerClick(DropSearch);
            }

            // Close runs after the handler call because it clears mHandler and mData.
            Close();
        }
    }

    private void Open()
    {
        PopupManager.AddPopup(gameObject);
    }

    public void Close()
    {
        // Clearing the static reference keeps a later Show from reusing this destroyed object.
        mHandler = null;
        mData = null;
        mInstance = null;
        Destroy(gameObject);
    }

    private void Question()
    {
        List<XmlDropDec> tmp = XmlModel.GetAll<XmlDropDec>();

        for (int i = 0; i < tmp.Count; i++)
        {
            // Every drop description with main_type 1 gets its own alert, so several may open.
            if (tmp[i].main_type == 1)
            {
                Alert.Show(tmp[i].explain, string.Empty);
            }
        }
    }

    public static void Show(EquipValue value, string flags, TypeEventHandler handler, EquipPopup.Type type)
    {
        // A second Show while the popup is open reuses the instance and only replaces its handler,
        // flags, type and data.
        if (mInstance == null)
        {
            GameObject asset = AssetManager.LoadAtControls("EquipSuitPopup");
            GameObject obj = Instantiate(asset) as GameObject;

            mInstance = obj.GetComponent<EquipSuitPopup>();
            mInstance.Open();
        }

        mInstance.mHandler = handler;
        mInstance.mFlags = flags;
        mInstance.mType = type;

        mInstance.mData = value;
        // Called after all four fields are assigned, since CommitData reads them.
        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }
}
