/*
 * Shows a singleton detail popup for one treasure, with its model, its attributes and a row of
 * action buttons built from a flag string. Show sends treasures with a minor type below 7 to
 * TreasureUnionPopup and otherwise fills this popup. CommitData rebuilds the attribute panel and
 * the buttons on each refresh. A button click reports a named action with the treasure to the
 * caller's handler, and then the popup closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;
using WPFramework;

public class TreasureBasePopup : UIAutoCommitBehaviour 
{
    public const string Normal = "Strengthen|Refine";   // 弹框类型

	private UITreasureBodyRender mBodyRender;
	private PartTreasurePopup.TreasureAttribute mAttribute;
	private UIGrid mButtonGrid;
	private List<GameObject> mButtons;

	private TypeEventHandler Handler;

	// Template
	private string mFlags;
	private TreasureValue Data;

	#region Initialization

	// Instance
	private static TreasureBasePopup mInstance = null;

	protected override void Start()
	{
		GameObject content = UnityHelper.GetObject(transform, "Content");
		mAttribute = UnityHelper.Get<PartTreasurePopup.TreasureAttribute>(transform, "Content/AttributeInfo");
		mButtonGrid = UnityHelper.Get<UIGrid>(content, "ButtonGrid");
		mButtons = new List<GameObject>();
		GameObject go = AssetManager.LoadAtControls(AssetName.TREASURE_BODY_RENDER) as GameObject;
		GameObject bodyRender = Instantiate(go) as GameObject;
		bodyRender.transform.parent = content.transform;
		bodyRender.transform.localScale = Vector3.one;
		bodyRender.transform.localPosition = new Vector3(-138, 6, 0);
		mBodyRender = bodyRender.GetComponent<UITreasureBodyRender>();

        

		UIButton close = UnityHelper.GetButton(transform, "Border/Close");
		EventDelegate.Add(close.onClick, Close);

        // 问号
        UIButton question = UnityHelper.GetButton(transform, "Border/Question");
        EventDelegate.Add(question.onClick, Question);

		base.Start();
	}

	protected override void CommitData()
	{
		if(Data != null)
		{
			XmlItemTreasure xmlItem = XmlModel.Get<XmlItemTreasure>(Data.item_id);
			mBodyRender.Data = Data;
			mAttribute.SetName(xmlItem.name, xmlItem.quality);
			mAttribute.SetAddition(Data.refine);
			mAttribute.SetLevel(Data.level);
			mAttribute.SetDescription(xmlItem.info);
			mAttribute.SetNormalAttribute(TreasureHelper.GetBaseAttributeString(Data));
			mAttribute.SetUnlockAttribute(TreasureHelper.GetAwawkeAttributeString(Data));
		}
		// Buttons from the previous refresh are destroyed first, so repeated refreshes do not
		// stack up rows.
		for(int i = 0; i < mButtons.Count; i++)
		{
			Destroy(mButtons[i].gameObject);
		}
		mButtons.Clear();

        // An unequipped treasure, with hero_id 0, gets the single Confirm button, and mFlags
        // itself is overwritten with that value.
        if (Data != null && Data.hero_id == 0)
        {
            mFlags = TreasurePopup.Confirm;
        }

		string[] flagList = mFlags.Split(ConstDefine.SEPARATOR_SIGN_VERTICAL_BAR);
		for(int i = 0; i < flagList.Length; i++)
		{
			ASObject btnData = new ASObject();
			btnData["type"] = flagList[i];

			GameObject go = AssetManager.LoadAtControls(AssetName.POPUP_BTN_ITEM_RENDERER) as GameObject;
			GameObject item = Instantiate(go) as GameObject;
			item.transform.parent = mButtonGrid.transform;
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = Vector3.zero;
			PopupBtnItemRendererController pb = item.GetComponent<PopupBtnItemRendererController>();
			pb.Data = btnData;
			pb.eventHandler = OnClickButton;
			mButtons.Add(item);
		}
		// Short rows get wider cells: the four-flag ALL string gives four buttons at 150 each,
		// while Normal gives two at 200.
		if(flagList.Length <= 3)
		{
			mButtonGrid.cellWidth = 200;
		}
		else
		{
			mButtonGrid.cellWidth = 150;
		}
		mButtonGrid.repositionNow = true;
	}

	private void ClickHandler(string type)
	{
		if(Handler != null)
		{
			Handler(type, Data);
		}
	}

	private void OnClickButton(string type, object data)
	{
		if(type == TypeEvent.CLICK_POPUP_BTN)
		{
			ASObject click = (ASObject)data;
			string strType = (string)click["type"];
			// Replace, Setdown, Strengthen and DropSearch map to handler event names; any other
			// flag, such as Refine or Confirm, only closes the popup.
			if(strType == TreasurePopup.Replace)
			{
				ClickHandler("TreasureReplace");
			}
			else if(strType == TreasurePopup.Setdown)
			{
				ClickHandler("TreasureSetdown");
			}
			else if(strType == TreasurePopup.Strengthen)
			{
				ClickHandler("TreasureStrengthen");
			}
            else if (strType == TreasurePopup.DropSearch)
            {
                ClickHandler("DropSearch");
            }
			// The handler runs before Close, because Close clears both Handler and Data.
			Close();
		}
	}
	#endregion

	#region Public Methods
	
	public void Open()
	{
		PopupManager.AddPopup(gameObject, true, true, null);
	}
	
	public void Close()
	{
		Handler = null;
		Data = null;
		PopupManager.RemovePopup(gameObject, true);
	}

    // 显示掉落来源
    private void Question()
    {
        // Opens one alert for each drop description whose main_type is 3, so several matching
        // entries open several alerts.
        List<XmlDropDec> source = XmlModel.GetAll<XmlDropDec>();
        for (int i = 0; i < source.Count; i++)
        {
            if (source[i].main_type == 3)
            {
                Alert.Show(source[i].explain, string.Empty, ConstDefine.ALERT_BUTTON_ONE);
            }
        }
    }

	#endregion

	#region Static Methods
	
	public string Flags
	{
		set
		{
			mFlags = value;
		}
	}

	public static void Show(TreasureValue data, string flags, TypeEventHandler handler=null)
	{
        XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>(data.item_id);
        // Minor types below 7 are routed to TreasureUnionPopup, and this popup is not created for
        // them.
        if (xmlTreasure.minor_type < 7)
        {
            TreasureUnionPopup.Show(data, flags, handler);
        }
        else
        {
            if (mInstance == null)
            {
                GameObject go = AssetManager.LoadAtControls(AssetName.TREASURE_BASE_POPUP) as GameObject;
                GameObject popup = Instantiate(go) as GameObject;
                mInstance = popup.GetComponent<TreasureBasePopup>();
                mInstance.Open();
            }
            // CommitData reads Handler, mFlags and Data, so all three are set before InvalidNow; a
            // second Show reuses the open instance with the new values.
            mInstance.Handler = handler;
            mInstance.Flags = flags;
            mInstance.Data = data;
            mInstance.InvalidNow();
        }
	}

	public static void Hide()
	{
		if(mInstance != null)
		{
			mInstance.Close();
		}
	}
	
	#endregion
}
