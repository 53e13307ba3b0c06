/*
 * Drives the treasure crystal socketing screen: it builds four socket renderers in a grid,
 * subscribes to the treasure stone model's notifications, and shows the selected treasure's image,
 * name, socketed crystals and attribute bonuses. Socket renderers, list popups and the two lazily
 * created sub-panels (gambling and store) all report back through one string-keyed handler,
 * OnEventTypeHandler, which turns clicks into model requests. The socket chosen on a socket click
 * is kept in mInsertPos and reused both when the insert request is sent and when its success
 * notification arrives. Start must run InitView before InitModel, because the model step touches
 * widgets the view step looks up.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureStoneController : Controller
{
    private GameObject mTop;
    private GameObject mCenter;
    private GameObject mBottom;
    private UILabel mDescription;

    private GameObject mTreasure;
    private UITexture mTreasureBody;
    private UILabel mTips;
    private GameObject mTreasureDesc;
    private UILabel mTreasureName;

    private GameObject mAttributeAdd;
    private UILabel[] mAttributes;

    private UIButton mGambleStone;
    private UIButton mBtnDescription;
    private UIGrid mGrid;
    private BoxCollider mBoxCollider;
    private UITreasureStoneInsertItemRenderer[] mStoneInsert;
    private ITreasureStoneModel mModel;
    private GlobalModel mGlobalModel;

    private TreasureStoneGamble mTreasureStoneGamble;
    private TreasureStoneStore mTreasureStoneStore;

    /// <summary>
    /// 1-based socket position for the pending insert; it is set from the clicked socket's pos and
    /// read back as mInsertPos - 1 to index mStoneInsert, so it must stay between 1 and the socket
    /// count.
    /// </summary>
    private int mInsertPos = 1;


    protected override void Start()
    {
        // View lookups come first because InitModel may immediately render a previously selected
        // treasure into these widgets.
        InitView();
        InitModel();

        base.Start();
    }

	//--------------初始化View--------------------------------------------------
    private void InitView()
    {
        mTop = UnityHelper.GetObject(transform, "Top");
        mCenter = UnityHelper.GetObject(transform, "Center");
        mBottom = UnityHelper.GetObject(transform, "Bottom");
        mDescription = UnityHelper.GetLabel(mBottom, "Description");
        mDescription.text = "最多隻能鑲嵌兩顆相同屬性的結晶";

        mTreasure = UnityHelper.GetObject(mCenter, "Treasure");
        mTreasureBody = UnityHelper.Get <UITexture>(mTreasure, "TreasureBody");
        mTips = UnityHelper.GetLabel(mTreasure, "Tips");
        mTips.text = "[00FF00]請點選 + 按鈕放入寶物";
        mTreasureDesc = UnityHelper.GetObject(mTreasure, "TreasureDesc");
        mTreasureName = UnityHelper.GetLabel(mTreasureDesc, "Name");
        mGrid = UnityHelper.Get<UIGrid>(mBottom, "Grid");
        mBoxCollider = UnityHelper.Get<BoxCollider>(mCenter, "Treasure");

        mAttributeAdd = UnityHelper.GetObject(mBottom, "AttributeAdd");
        mAttributes = mAttributeAdd.GetComponentsInChildren<UILabel>();
        // Every attribute label under AttributeAdd starts hidden; UpdateAttribute later reveals
        // only those whose socket position holds a crystal.
        for (int i = 0; i < mAttributes.Length; i++)
        {
            mAttributes[i].gameObject.SetActive(false);
        }

		

        mGambleStone = UnityHelper.GetButton(mTop, "GambleStone");
        mBtnDescription = UnityHelper.GetButton(mTop,"Description");
		GameObject res = AssetManager.LoadAtModule("TreasureStoneInsertItemRenderer","TreasureStone");
		// Four socket renderers are instantiated under the grid; resetting scale and position
		// leaves placement to the grid, and repositionNow asks it to lay them out.
		for (int i = 0; i < 4; i++)
        {
            GameObject go = Instantiate(res) as GameObject;
            go.transform.parent = mGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
        }
        mGrid.repositionNow = true;

        // Renderers are collected after instantiation, so mStoneInsert has one entry per created
        // socket in child order; OnUpdateSelectedTreasure and the insert handlers index it by
        // socket.
        mStoneInsert = mGrid.GetComponentsInChildren<UITreasureStoneInsertItemRenderer>();
        for (int i = 0; i < mStoneInsert.Length; i++)
        {
            mStoneInsert[i].eventHandler = OnEventTypeHandler;
        }
        // Small click area while no treasure is placed; it is enlarged to 260 once a treasure is
        // shown.
        mBoxCollider.size = new Vector3(100, 100, 0);
    }

    //---------初始化Model---------------------------------------------------------
    private void InitModel()
    {
        mModel = ModelManager.GetModel("TreasureStoneModel") as ITreasureStoneModel;
        mGlobalModel = ModelManager.GetModel<GlobalModel>();

        // Each observer added here has a matching RemoveObserver in OnDestroy, so adding a
        // notification means updating both places.
        mModel.AddObserver("UPDATE_SELECTED_TREASURE", OnUpdateSelectedTreasure);
        mModel.AddObserver("STONE_EXCHANGE_SUCCEED", OnStoneExchangeSucceed);
        mModel.AddObserver("DO_INSERT_STONE_SUCCEEED", OnDoInsertStoneSucceed);
        mModel.AddObserver("GET_GAMBLE_INIT_SUCCEED", OnGetGambleInitSucceed);

		// Clicking the treasure area opens the treasure picker, which reports back through
		// OnEventTypeHandler.
		UIEventListener.Get(mTreasure).onClick = OnClickTreasure;
        EventDelegate.Add(mGambleStone.onClick, OnClickGambleStone);
        EventDelegate.Add(mBtnDescription.onClick,OnClickDescription);
		
		
		// Issued after the observers are registered, so a reply notification cannot arrive before
		// they are listening.
		mModel.DoGambleInit();	

        // When the model still marks a treasure as selected, the selection is pushed through
        // UpdateSelectedTreasure again to refresh the socket renderers, and the treasure display
        // is rebuilt the same way as in the CHOOSE_TREASURE_TO_INSERT branch.
        if (mModel.IsSelectedTreasure)
        {
            mModel.UpdateSelectedTreasure(mModel.SelectedTreasure);
            XmlItemTreasure xmlItemTreasure = XmlModel.Get<XmlItemTreasure>(mModel.SelectedTreasure.item_id);
            mTreasureBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetTreasureBodyPath(xmlItemTreasure.body_img)); 
            mTreasureBody.MakePixelPerfect();    
            mTips.gameObject.SetActive(false);
            mTreasureDesc.gameObject.SetActive(true);
            // The name is wrapped in the quality colour tag and closed with [-], then followed by
            // the refine level in green.
            mTreasureName.text = ColorConfig.QulityStr[xmlItemTreasure.quality] + xmlItemTreasure.name + "[-] [00FF00]精煉+" + mModel.SelectedTreasure.refine;
            mBoxCollider.size = new Vector3(260,260,0);
        }
    }

    protected override void OnDestroy()
    {
        // Clears the selection and gambling flags on the model, so the next opening of this screen
        // starts with no treasure placed and gambling allowed.
        if (null != mModel)
        {
            mModel.RemoveObserver("UPDATE_SELECTED_TREASURE", OnUpdateSelectedTreasure);
            mModel.RemoveObserver("STONE_EXCHANGE_SUCCEED", OnStoneExchangeSucceed);
            mModel.RemoveObserver("DO_INSERT_STONE_SUCCEEED", OnDoInsertStoneSucceed);
            mModel.RemoveObserver("GET_GAMBLE_INIT_SUCCEED", OnGetGambleInitSucceed);
            mModel.IsSelectedTreasure = false;
            mModel.IsGambling = false;
            mModel = null;
        }

    }

    //-------------事件处理----------------------------------------
    private void OnClickGambleStone()
    {
        // The gamble panel is created from its prefab on first use and only reactivated
        // afterwards; either way its Data is refreshed from the model's current CuilianZhi.
        if (mTreasureStoneGamble == null)
        {
            GameObject src = Load("TreasureStoneGamble");
            GameObject go = NGUITools.AddChild(gameObject, src);
            mTreasureStoneGamble = go.GetComponent<TreasureStoneGamble>();
            mTreasureStoneGamble.onTrigger = OnEventTypeHandler;
        }
        else
        {
            mTreasureStoneGamble.gameObject.SetActive(true);
        }
        mTreasureStoneGamble.Data = mModel.CuilianZhi;

    }
	//-------------点击结晶查看说明---------------------------------------
	private void OnClickDescription(){
		string msg = "1.點選 + 號按鈕可以放置寶物，放置寶物後可以對該寶物品進行結晶鑲嵌。\n"+
					 "2.寶物可以鑲嵌的結晶數量是根據寶物精煉等級決定的，寶物精煉等級越高，可鑲嵌的結晶越多。一個寶物最多可鑲嵌四顆結晶，相同屬性的結晶只能鑲嵌兩顆。\n"+
					 "3.結晶可以通過“能礦冒險”或“賭石”獲得，賭石需要消耗結晶進行抽取。賭石中消耗的結晶等級越高，獲得獎勵也越豐富（賭石不能使用五級結晶來進行抽獎）。\n"+
						"4.結晶總共有三種類型，紅色代表傷害類，綠色代表生命類，藍色代表防禦類。";
		ExplainPopup.Show(msg);
	}
    private void OnUpdateSelectedTreasure(object data)
    {    
        // The list is copied index for index into the socket renderers, so it must hold no more
        // entries than mStoneInsert (four).
        List<TreasureStoneInsertValue> list = data as List<TreasureStoneInsertValue>;
        for (int i = 0; i < list.Count; i++)
        {
            mStoneInsert[i].Data = list[i];
        }
        UpdateAttribute();
    }
    private void OnStoneExchangeSucceed(object data)
    {
		mTreasureStoneStore.UpdateCuilian((int)data);
		mTreasureStoneGamble.UpdateCuilian((int)data);
        // Refreshes the user info strip with the model's current CuilianZhi after an exchange.
        SubUserInfoController.Show(gameObject.transform, 60, -32, SubUserInfoType.Level, 9, 99924, mModel.CuilianZhi);
    }
    //抽结晶（550）界面进入时获得的数据
    private void OnGetGambleInitSucceed(object data)
    {
        SubUserInfoController.Show(gameObject.transform, 60, -32, SubUserInfoType.Level, 9, 99924, mModel.CuilianZhi);

    }
    private void OnDoInsertStoneSucceed(object data)
    {
        // Takes the renderer's current data for the socket at mInsertPos, attaches the inserted
        // stone, and reassigns Data so the renderer redraws with it.
        TreasureStoneInsertValue val = mStoneInsert[mInsertPos - 1].Data as TreasureStoneInsertValue;
        val.treasureStone = data as TreasureStoneValue;
        mStoneInsert[mInsertPos - 1].Data = val;
        UpdateAttribute();

    }
    /// <summary>
    /// Rebuilds the bonus labels from scratch: all are hidden first, then one label per socketed
    /// crystal is filled and shown at index position - 1.
    /// </summary>
    private void UpdateAttribute()
    {
        for (int i = 0; i < mAttributes.Length; i++)
        {
            mAttributes[i].gameObject.SetActive(false);
        }
        TreasureValue val = mGlobalModel.GetTreasureByTID(mModel.SelectedTreasure.etid);
        for (int i = 0; i < val.listStone.Count; i++)
        {
            XmlItemTreasureGem gStone = XmlModel.Get<XmlItemTreasureGem>(mModel.SelectedTreasure.listStone[i].item_id);
            string attribute = string.Empty;
            // add_attribute is parsed as "type,value"; the type selects the numeric base row that
            // supplies the display name and number format.
            string[] att = gStone.add_attribute.Split(',');
            int attType = int.Parse(att[0]);
            float attValue = float.Parse(att[1]);
            XmlNumericBaseCell xmlNumericBaseCell = XmlModel.Get<XmlNumericBaseCell>(attType);
            // Crystals whose attribute type has no numeric row are skipped, and their label stays
            // hidden.
            if(xmlNumericBaseCell == null)
            {
                continue;
            }
            if(attribute != string.Empty)
            {
                attribute = attribute + " ";
            }
            // num_type 1 shows the value as is; other types show a tenth of it, and types 2 and 3
            // also add a percent sign, e.g. value 25 with num_type 2 shows +2.5%.
            attribute = attribute + ColorConfig.GetTresureStoneColorStr(gStone.type) 
                        + xmlNumericBaseCell.display + " +" + (xmlNumericBaseCell.num_type == 1?attValue:attValue/10f);
            if(xmlNumericBaseCell.num_type == 2 || xmlNumericBaseCell.num_type == 3)
            {
                attribute = attribute + "%";
            }
            mAttributes[val.listStone[i].position - 1].gameObject.SetActive(true);
            mAttributes[val.listStone[i].position - 1].text = attribute;
        }
    }

    /// <summary>
    /// Single dispatcher for string events from socket renderers, list popups and the gamble and
    /// store panels; types not matched below are ignored.
    /// </summary>
    private void OnEventTypeHandler(string type, object data)
    {
        if (type == "SHOW_LIST_POPUP")
        {
            TreasureStoneValue val = data as TreasureStoneValue;
            // Lists stones for the given stone's etid, with this same handler as the popup's
            // callback.
            CommonListPopup.Show(mModel.TreasureStoneListCollection(val.etid), OnEventTypeHandler, transform,"TreasureStoneDetailItemRender","TreasureStone", "選擇結晶");
        }
        else if (type == "CLICK_STONE")
        {
            // Socket click: no data means no treasure is placed, a locked socket needs a higher
            // refine level, an occupied socket opens the stone's details, and an empty one opens
            // the crystal list or, when that list is empty, the crystal source popup.
            TreasureStoneInsertValue val = data as TreasureStoneInsertValue;
            if (val == null)
            {
                LabelAlert.Show("未選擇寶物", null);
            }
            else if (val.isLock)
            {
                LabelAlert.Show("開啟孔位需要提升寶物的精煉等級", null);
            }
            else if(val.treasureStone != null)
            {
                // Remembered before any popup opens, so a later DO_INSERT_STONE targets this
                // socket.
                mInsertPos = val.pos;
                TreasureStonePopup.Show(val.treasureStone, false, OnEventTypeHandler);
            }
            else
            {
                mInsertPos = val.pos;
                if (val.treasureStone == null)
                {
                    // Called with 0 here, whereas the other list calls pass a stone's etid.
                    ListCollection listCollection = mModel.TreasureStoneListCollection(0);
                    if (listCollection.Count == 0)
                    {
                        DropForwardPopup.Show(DropForwardPopup.CRYSTAL);
                    }
                    else
                    {
                        CommonListPopup.Show(listCollection, OnEventTypeHandler, transform, "TreasureStoneDetailItemRender", "TreasureStone", "選擇結晶");
                    }
                }
                else
                {
                    ListCollection listCollection = mModel.TreasureStoneListCollection(val.treasureStone.etid);
                    if (listCollection.Count == 0)
                    {
                        DropForwardPopup.Show(DropForwardPopup.CRYSTAL);
                    }
                    else
                    {
                        CommonListPopup.Show(listCollection, OnEventTypeHandler, transform, "TreasureStoneDetailItemRender", "TreasureStone", "選擇結晶");
                    }
                }
                
            }

        }
        else if (type == "DO_INSERT_STONE")
        {
            TreasureStoneValue val = data as TreasureStoneValue;
            // The insert request carries the selected treasure's etid, the chosen stone's etid and
            // the remembered socket position.
            var data1 = new ASObject();
            data1["etid"] = mModel.SelectedTreasure.etid;
            data1["gtid"] = val.etid;
            data1["pos"] = mInsertPos;
            mModel.DoTreasureInsert(data1); 
        }
        else if (type == "CHOOSE_TREASURE_TO_INSERT")
        {
            // A null pick leaves the current treasure display unchanged.
            if (null != data)
            {
                mModel.UpdateSelectedTreasure((data as TreasureValue));
                XmlItemTreasure xmlItemTreasure = XmlModel.Get<XmlItemTreasure>(mModel.SelectedTreasure.item_id);
                mTreasureBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetTreasureBodyPath(xmlItemTreasure.body_img));
                mTreasureBody.MakePixelPerfect();
                mTips.gameObject.SetActive(false);
                mTreasureDesc.gameObject.SetActive(true);
                mTreasureName.text = ColorConfig.QulityStr[xmlItemTreasure.quality] + xmlItemTreasure.name + "[-] [00FF00]精煉+" + mModel.SelectedTreasure.refine;
                mBoxCollider.size = new Vector3(260, 260, 0);
            }      
        }
		else if (type == "CLOSE_SHOP")
        {
            // Closing the store brings back the gamble panel, which the store was opened from.
            mTreasureStoneGamble.gameObject.SetActive(true);
			mTreasureStoneStore.gameObject.SetActive(false);
        }
		else if (type == "CLICK_INSERT")
        {
            mTreasureStoneStore.gameObject.SetActive(false);
        }
        else if (type == "CLICK_EXCHAGE")
        {
            XmlGemExchange val = data as XmlGemExchange;
            // Forwards the exchange row's id to OnClickExchange, which sends the stone exchange
            // request.
            OnClickExchange(val.id);
        }
        else if (type == "CLOSE_STONE_GAMBLE")
        {
            mTreasureStoneGamble.gameObject.SetActive(false);

        }
        else if (type == "OPEN_TREASURE_STONE_STORE")
        {
            // The store replaces the gamble panel on screen; like the gamble panel it is created
            // once, then toggled, and gets the current CuilianZhi each time it opens.
            mTreasureStoneGamble.gameObject.SetActive(false);
            if (mTreasureStoneStore == null)
            {
                GameObject src = Load("TreasureStoneStore");
                GameObject go = NGUITools.AddChild(gameObject, src);
                mTreasureStoneStore = go.GetComponent<TreasureStoneStore>();
                mTreasureStoneStore.onTrigger = OnEventTypeHandler;
            }
            else
            {
                mTreasureStoneStore.gameObject.SetActive(true);

            }
            mTreasureStoneStore.Data = mModel.CuilianZhi;     
        }
    }
    private void OnClickTreasure(GameObject go)
    {
        // Opens the treasure picker over this screen; its selection comes back as an event through
        // OnEventTypeHandler.
        CommonListPopup.Show(mModel.TreasureListCollection, OnEventTypeHandler, transform, "TreasureListItemRenderer", "TreasureStone", "選擇寶物");
    }
    private void OnClickExchange(int id)
    {
        var data = new ASObject();
        data["id"] = id;
        mModel.DoStoneExchange(data);
    }
}
