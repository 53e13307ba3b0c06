/*
 * Drives the partner panel. Two toggles switch between the union view and the attribute-bonus
 * view, the back button and attribute list items report through onTrigger, and up/down arrows
 * follow whichever partner group the scroll has centred. Start runs InitView before InitEvent,
 * because InitEvent hooks handlers onto the toggles, button and centring component that InitView
 * finds. The attribute list is wired on first opening and refilled from FormationModel every time
 * it opens.
 */
using UnityEngine;

public class UIFormationPartnerController : UIScriptBehaviour {

	public GameObject partnerUnion;
	
	public GameObject partnerHero;

    public GameObject background;

    private UISprite mOverlay; 

    public UISprite upArrow;

    public UISprite downArrow;

	private UICenterOnChild mCenterOnChild;

	private UIGrid mPartnerGrid;
	
	private UIFormationParnerGroupItemRenderer[] mPartnerGroups;

    private UIToggle mToControl;//(Buttons/ToControl)

    private UIToggle mToAttribute;//(Buttons/ToAttribute)

    private GameObject mPartnerControl; //(PartnerControl)

    private GameObject mPartnerAttribute;//(PartnerAttribute)

    private GameObject mButtons;        //(Buttons)

    private UIButton mClose;

	private FormationModel mFormationModel;

    private UIListContent mAttributeListContent;

    private UIPanel mPanel;
    
    private UILabel mTips;

    private UILabel mDescription;

    private int mOpenType;

	protected override void Start () {

        InitView();
		
		InitEvent();
		
        base.Start ();
	}

    private void InitView() {
        mPartnerControl = UnityHelper.GetObject(transform, "PartnerControl");
        mPartnerAttribute = UnityHelper.GetObject(transform, "PartnerAttribute");
        mButtons = UnityHelper.GetObject(transform, "Buttons");
        mToControl = UnityHelper.Get<UIToggle>(transform, "Buttons/ToControl");
        mToAttribute = UnityHelper.Get<UIToggle>(transform, "Buttons/ToAttribute");
        mToControl.gameObject.SetActive(true);
        mToAttribute.gameObject.SetActive(true);
        mClose = UnityHelper.GetButton(transform, "Buttons/BackPanel/Back");
        mOverlay = UnityHelper.GetSprite(transform, "Overlay");
        // The overlay is stretched to the real screen height.
        mOverlay.height = (int)Config.RealHeight;
        // Buttons sit 270 above the union view and the attribute view 259 below the buttons, so a
        // union y of -100 puts the buttons at 170 and the attributes at -89.
        mButtons.transform.localPosition = new Vector3(0f, partnerUnion.transform.localPosition.y + 270f, 0f);
        mPartnerAttribute.transform.localPosition = new Vector3(0f, mButtons.transform.localPosition.y - 259f, 0f);
        // Centring and the grid come from the union view, and OnCenterFinished reads its groups
        // from this grid.
        mCenterOnChild = partnerUnion.GetComponentInChildren<UICenterOnChild>();
        mPartnerGrid = partnerUnion.GetComponentInChildren<UIGrid>();
        mPanel = UnityHelper.Get<UIPanel>(mPartnerAttribute, "ScrollView");
        mTips = UnityHelper.GetLabel(mPartnerAttribute, "Tips");
        mDescription = UnityHelper.GetLabel(mPartnerAttribute, "Description");
        mTips.text = ColorConfig.YellowString + "裝配10資質或以上英雄能開啟屬性加成";
        mDescription.text = "[e301fe]全體上陣英雄享受以下助威加成";
    }
	private void InitEvent() {
        mFormationModel = ModelManager.GetModel<FormationModel>();
        mCenterOnChild.onCenter = OnCenterFinished;
        EventDelegate.Add(mToControl.onChange, OnClickToControl);
        EventDelegate.Add(mToAttribute.onChange, OnClickToAttribute);
        EventDelegate.Add(mClose.onClick, OnClickClose);
	}

    /// <summary>
    /// Closing only fires ON_CLOSE_PARTNER with no data; with no listener nothing happens.
    /// </summary>
    private void OnClickClose() {
        if (onTrigger != null) {
            onTrigger("ON_CLOSE_PARTNER", null);
        }
    }

    public void OnClickToControl() {
        // onChange also fires when a toggle turns off, so only the switched-on state swaps the
        // views.
        if (mToControl.value) {
            mPartnerControl.SetActive(true);
            mPartnerAttribute.SetActive(false);
        }
    }

    public void OnClickToAttribute() {
        if (mToAttribute.value) {
            XmlOpenConditions opencondition = XmlModel.Get<XmlOpenConditions>("PartnerAttribute");
            // A user below the PartnerAttribute open level gets an alert and both views stay as
            // they were. A missing condition row lets the view open.
            if (opencondition != null && opencondition.open_point > GlobalModel.GetUser().level) {
                LabelAlert.Show(opencondition.name + opencondition.point_out);
                return;
            }
            mPartnerControl.SetActive(false);
            mPartnerAttribute.SetActive(true);
            // The list content is found and wired once, and later openings only replace its data.
            if (mAttributeListContent == null) {
                mAttributeListContent = mPanel.GetComponentInChildren<UIListContent>();
                mAttributeListContent.ItemRenderer = AssetManager.LoadAtModule("PartnerAttributeRenderer", "Formation");
                mAttributeListContent.eventHandler = OnTypeEventHandler;
            }
            mAttributeListContent.DataProvider = new ListCollection(mFormationModel.GetPartnerAttribute());
            // The tips label shows only when no attribute entries come back.
            mTips.gameObject.SetActive(mAttributeListContent.DataProvider.Count == 0);
        }
    }
	
	private void OnCenterFinished(GameObject go) {
		// Groups are re-read at each centring so that newly added groups are counted.
		mPartnerGroups = mPartnerGrid.GetComponentsInChildren<UIFormationParnerGroupItemRenderer>();
		GameObject centeredObject = mCenterOnChild.centeredObject;
		UIFormationParnerGroupItemRenderer centered = centeredObject.GetComponent<UIFormationParnerGroupItemRenderer>();
		// Arrows follow the centred group's position, compared by Data. The first group shows only
		// down, a middle group shows both and the last shows only up, so with three groups the
		// second shows both. With one group or none, both arrows hide.
		if (mPartnerGroups.Length > 1 && centered.Data == mPartnerGroups[0].Data) {
            upArrow.gameObject.SetActive(false);
            downArrow.gameObject.SetActive(true);
		} else if (mPartnerGroups.Length > 1 && centered.Data != mPartnerGroups[0].Data && centered.Data != mPartnerGroups[mPartnerGroups.Length-1].Data) {
            upArrow.gameObject.SetActive(true);
            downArrow.gameObject.SetActive(true);
        } else if (mPartnerGroups.Length > 1 && centered.Data == mPartnerGroups[mPartnerGroups.Length - 1].Data) {
            upArrow.gameObject.SetActive(true);
            downArrow.gameObject.SetActive(false);
        } else {
            upArrow.gameObject.SetActive(false);
            downArrow.gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Every list event, whatever its type, is forwarded as SHOW_HERO_FROM_PARTNER with the item's
    /// data.
    /// </summary>
    public void OnTypeEventHandler(string type, object data) {
        if (onTrigger != null) {
            onTrigger("SHOW_HERO_FROM_PARTNER", data);
        }
    }

    public int OpenType {
        get { return mOpenType; }
        set { mOpenType = value; }
    }
}
