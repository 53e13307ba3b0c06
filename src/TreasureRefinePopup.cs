/*
 * Shows a popup that compares a treasure's current refine level with the next one, alongside the
 * silver cost and the material list for the step. The static Show checks the treasure, makes one
 * shared instance on first use, stores the data and calls InvalidNow; Start runs InitView before
 * InitComponent, and CommitData fills both sides. The Refine button checks the level limit and
 * silver, then sends the request through BagModel. The "RefineSucceed" notice plays the success
 * effect, opens the success popup, redraws with the returned value and passes its etid to Handler.
 */
using System;
using UnityEngine;

public class TreasureRefinePopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// Two card renders built in InitComponent, left and right of the card panel; both show the
    /// same treasure.
    /// </summary>
    private UITreasureBodyRender mSourceBody;
    private UITreasureBodyRender mTargetBody;
    /// <summary>
    /// Left and right attribute panels: the current refine level and the next one.
    /// </summary>
    private PartTreasurePopup.TreasureRefineAttribute mSourceAttribute;
    private PartTreasurePopup.TreasureRefineAttribute mTargetAttribute;
    private UILabel mSilverCost;
    private TreasureValue Data = null;
    private EventHandler mCloseHandler = null;
    private UIListContent mListContent;
    private ListCollection mListCollection;
    /// <summary>
    /// Set at the end of InitComponent; until then, assigning TreasureValue stores the data without
    /// drawing it.
    /// </summary>
    private bool mIsInit = false;
    private BagModel mBagModel;
    /// <summary>
    /// Called with "UpdateEquipItemCell" and the etid after each successful refine, so the owner
    /// can redraw the item.
    /// </summary>
    private TypeEventHandler mHandler;
    protected override void Start()
    {
        InitView();
        InitComponent();
        base.Start();
    }

    public TypeEventHandler Handler
    {
        get { return mHandler; }
        set { mHandler = value; }
    }

    protected override void CommitData()
    {
        if (Data == null)
        {
            return;
        }

        XmlItemTreasure xmlItemTreasure = XmlModel.Get<XmlItemTreasure>(Data.item_id);
        mSourceBody.Data = Data;
        // Both renders show the unchanged treasure; only the attribute panels differ between the
        // two sides.
        mTargetBody.Data = Data;

        mSourceAttribute.SetName(xmlItemTreasure);
        mSourceAttribute.SetRefine(Data.refine);
        mSourceAttribute.SetRefineAttribute(TreasureHelper.GetRefineAttributeString(Data));

        mTargetAttribute.SetName(xmlItemTreasure);
        // The right side previews one level up: if Data.refine is 2, it shows 3 and the attribute
        // text for the next level.
        mTargetAttribute.SetRefine(Data.refine + 1);
        mTargetAttribute.SetRefineAttribute(TreasureHelper.GetNextRefineAttributeString(Data));

        mSilverCost.text = "消耗銀幣:    " + TreasureHelper.CalculateRefineSilverCost(Data);

        // Gets the list of items consumed by this refine step.
        var materials = TreasureHelper.CalculateRefineItemCost(Data);	//精煉消耗道具

        // The collection is made once and then reused, so it is cleared on every commit to avoid
        // keeping the last treasure's materials.
        if (mListCollection == null)
        {
            mListCollection = new ListCollection();
        }
        mListCollection.Clear();
        // The list view gets the collection as its data provider only when there is at least one
        // material.
        if (materials.Count > 0)
        {
            for (int i = 0; i < materials.Count; i++)
            {
                mListCollection.Add(materials[i]);
            }
            mListContent.DataProvider = mListCollection;
        }
    }

    #region Init view
    private void InitView()
    {
        UISprite background = UnityHelper.GetSprite(transform, "Background");
        background.height = (int)Config.RealHeight;

        Transform content = transform.Find("Content");
        Transform bottom = transform.Find("Border/Bottom");
        // The content and bottom bar shrink only on screens wider than this aspect. For Aspect
        // 0.75 the scale is 1.4 − 0.75 = 0.65, and the content y is −718 × 0.35 / 4 − 20 ≈ −82.8.
        if (Config.Aspect > 0.5633803f)
        {
            content.transform.localScale = new Vector3(1.4f - Config.Aspect, 1.4f - Config.Aspect, 1.4f - Config.Aspect);
            content.transform.localPosition = new Vector3(0, -718 * (1 - (1.4f - Config.Aspect)) / 4 - 20, 0);
            bottom.transform.localScale = new Vector3(1.4f - Config.Aspect, 1.4f - Config.Aspect, 1.4f - Config.Aspect);
        }

        mListContent = UnityHelper.Get<UIListContent>(transform, "Border/Bottom/Material/ScrollView/ListContent");
        // Each material row in the list is drawn with the GoodsNumItemRender prefab from the Equip
        // module.
        mListContent.ItemRenderer = AssetManager.LoadAtModule("GoodsNumItemRender", "Equip");
    }

    private void InitComponent()
    {
        GameObject content = UnityHelper.GetObject(transform, "Content");
        mSourceAttribute = UnityHelper.Get<PartTreasurePopup.TreasureRefineAttribute>(content, "Attribute/Source");
        mTargetAttribute = UnityHelper.Get<PartTreasurePopup.TreasureRefineAttribute>(content, "Attribute/Target");
        mSilverCost = UnityHelper.GetLabel(transform, "Border/Bottom/Text/SilverCost");

        Transform cardPanel = content.transform.Find("Card");
        // The two cards sit 170 units left and right of the panel centre.
        mSourceBody = CreateBodyRender(cardPanel.transform, new Vector3(-170.0f, 0.0f, 0.0f));
        mTargetBody = CreateBodyRender(cardPanel.transform, new Vector3(170.0f, 0.0f, 0.0f));

        UIButton refine = UnityHelper.GetButton(transform, "Border/Bottom/Refine");
        UIButton back = UnityHelper.GetButton(transform, "Border/Bottom/Back");
        EventDelegate.Add(refine.onClick, OnRefine);
        EventDelegate.Add(back.onClick, OnBack);

        mBagModel = ModelManager.GetModel<BagModel>();
		// The observer is removed in OnDestroy with the same name and method.
		mBagModel.AddObserver("RefineSucceed", OnRefineSucceed);

        mIsInit = true;
        // Covers a Show that set Data before Start ran; the TreasureValue setter alone would not
        // draw it then.
        if (Data != null)
        {
            CommitData();
        }
    }

    private UITreasureBodyRender CreateBodyRender(Transform parent, Vector3 pos)
    {
        GameObject prefab = AssetManager.LoadAtControls("TreasureBodyRender");
        GameObject goBodyRender = Instantiate(prefab) as GameObject;
        goBodyRender.transform.parent = parent;
        goBodyRender.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        goBodyRender.transform.localPosition = pos;

        return goBodyRender.GetComponent<UITreasureBodyRender>();
    }
    #endregion

    private void OnDestroy()
    {
        if (mBagModel != null)
        {
			mBagModel.RemoveObserver("RefineSucceed", OnRefineSucceed);
        }
    }

    private void OnRefineSucceed(object data)
    {
        // The popup, the redraw and the handler call wait until the full-screen effect has
        // finished. The data is the refined treasure returned by the model.
        TreasureRefineSuccPopup.ShowEffect(delegate
        {
            TreasureRefineSuccPopup.Show(data as TreasureValue);
            Reset(data as TreasureValue);

            if (mHandler != null)
            {
                mHandler("UpdateEquipItemCell", (data as TreasureValue).etid);
            }
        });
    }

    private void OnRefine()
    {
        AudioManager.PlayButtonSound();
        // A treasure refined up to its limit while the view is open is refined no further.
        if (Data.refine >= XmlModel.Get<XmlItemTreasure>(Data.item_id).refine_limitlv)
        {
            LabelAlert.Show("該寶物精煉已達上限");
            return;
        }
        // Not enough silver shows the silver alert and sends no request.
        if (TreasureHelper.CalculateRefineSilverCost(Data) > GlobalModel.GetUser().silver)
        {
            ItemAlert.Show(ItemAlert.SILVER, 0);
            return;
        }

        // The result arrives later through the "RefineSucceed" observer, not as a return value.
        mBagModel.DoRefine(Data.etid);
    }

    private void OnBack()
    {
        AudioManager.PlayButtonSound();
        Close();
    }

    public void Open()
    {
		// popup view
		PopupManager.AddPopup(gameObject, true);
	}
	
	/// <summary>
	/// The close handler is called with null. The static instance is cleared, so the next Show
	/// builds a new popup.
	/// </summary>
	public void Close()
    {
        if (mCloseHandler != null)
        {
            mCloseHandler(null);
        }

        Handler = null;
        Data = null;
        mInstance = null;

        PopupManager.RemovePopup(gameObject, true);
    }

    /// <summary>
    /// The single popup shared by the static Show and Hide; it is null while no popup is open.
    /// </summary>
    private static TreasureRefinePopup mInstance = null;
	
	/// <summary>
	/// Rejects, with an alert, treasures whose refine_attr is empty and treasures already at
	/// Config.TreasureRefine. For example, with a cap of 5 a treasure at refine 5 opens nothing.
	/// </summary>
	public static void Show(TreasureValue value, EventHandler closeHandler = null)
    {
        XmlItemTreasure xmlItem = XmlModel.Get<XmlItemTreasure>(value.item_id);
        if (xmlItem.refine_attr == string.Empty)
        {
            LabelAlert.Show("該寶物不能精煉");
            return;
        }
        if (value.refine >= Config.TreasureRefine)
        {
            LabelAlert.Show("寶物精煉等級已達到上限");
            return;
        }

		// prefab asset
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtControls("TreasureRefinePopup");
			
			// instantiate
			GameObject go = Instantiate(prefab) as GameObject;
			// Open runs only when the instance is created; later Show calls reuse the open popup
			// and only swap its data.
			mInstance = go.GetComponent<TreasureRefinePopup>();
			mInstance.Open();
		}
		
		// text
        mInstance.CloseHandler = closeHandler;
        // Writes the field directly, not the TreasureValue property, and leaves the redraw to
        // InvalidNow.
        mInstance.Data = value;
		
		// invalid render data
        mInstance.InvalidNow();
	}

    /// <summary>
    /// Swaps in the refined treasure and redraws at once, so the panels move on to the following
    /// level.
    /// </summary>
    private void Reset(TreasureValue value)
    {
        Data = value;
        CommitData();
    }
	
	/// <summary>
	/// Does nothing when no popup is open.
	/// </summary>
	public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    /// <summary>
    /// Write-only; Close reads it once and passes null.
    /// </summary>
    public EventHandler CloseHandler
    {
        set
        {
            mCloseHandler = value;
        }
    }

    /// <summary>
    /// The setter draws at once only after initialisation; before that, InitComponent commits the
    /// stored value.
    /// </summary>
    public TreasureValue TreasureValue
    {
        get
        {
            return Data;
        }

        set
        {
            Data = value;
            if (mIsInit)
            {
                CommitData();
            }
        }
    }
}
