/*
 * Runs the decompose panel: the player picks stones in a multi-select list, sees the combined
 * refine rewards, and sends the chosen ids to the stone model. Selection events from the list
 * render arrive in EventHandler, which keeps mSelectList in step with the list and calls
 * SetDecomReturnRes to rebuild the reward preview. OnDecom sends the request; the model's
 * DECOM_SUCCESS notice, subscribed in Start and removed in OnDestroy, empties the selection and
 * reloads the list. Closing destroys the panel and raises CLOSE_STONE_SELECT to the owner's
 * handler.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StoneDecomController : UIScriptBehaviour
{
    public TypeEventHandler eventHandler;

    private GameObject mDescRenderGO;
    private StoneDescRender mDescRender;

    private GameObject mListRenderGO;
    private StoneListMutiSelectRender mListRender;

    UIButton mGoBack;
    UIButton mBtnDecom;
    UIGrid mGrid;
    /// <summary>
    /// Stones currently chosen for decomposition, in the order they were picked; it drives both the
    /// request ids and the reward preview.
    /// </summary>
    private List<StoneValue> mSelectList;

    /// <summary>
    /// Reward totals keyed "bid,id", rebuilt from scratch on each preview.
    /// </summary>
    Dictionary<string, ResourceValue> mRefineRewardValueDict;
    private StoneModel mModel;
    protected override void Start()
    {
        mModel = ModelManager.GetModel<StoneModel>();
        // Paired with RemoveObserver in OnDestroy; the two must stay paired so the observer does
        // not outlive the panel.
        mModel.AddObserver(StoneEventType.DECOM_SUCCESS, OnDecomSuccess);

        mGoBack = UnityHelper.GetButton(this.transform, "GoBack");
        EventDelegate.Add(mGoBack.onClick, OnClose);

        mBtnDecom = UnityHelper.GetButton(this.transform, "StoneDecomDesc/Decom");
        EventDelegate.Add(mBtnDecom.onClick, OnDecom);

        mGrid = UnityHelper.Get<UIGrid>(this.transform, "StoneDecomDesc/Grid");

        AddDescRender();
        AddListRender();
        mSelectList = new List<StoneValue>();

        this.mRefineRewardValueDict = new Dictionary<string, ResourceValue>();
        base.Start();
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(StoneEventType.DECOM_SUCCESS, OnDecomSuccess);
            mModel = null;
        }

        mSelectList = null;
    }

    private void AddDescRender()
    {
        if (mDescRenderGO == null)
        {
            GameObject asset = AssetManager.LoadAtModule("StoneDescRender", "Stone");
            this.mDescRenderGO = GameObject.Instantiate(asset) as GameObject;
            this.mDescRenderGO.transform.parent = base.transform;
            this.mDescRenderGO.transform.localPosition = new Vector3(-150, -330, 0);
            this.mDescRenderGO.transform.localScale = Vector3.one;
        }

        this.mDescRender = this.mDescRenderGO.GetComponent<StoneDescRender>();
        // Starts hidden; only selecting a single item shows it.
        mDescRenderGO.SetActive(false);
    }

    private void AddListRender()
    {
        if (mListRenderGO == null)
        {
            GameObject asset = AssetManager.LoadAtModule("StoneListMutiSelectRender", "Stone");
            this.mListRenderGO = GameObject.Instantiate(asset) as GameObject;
            this.mListRenderGO.transform.parent = base.transform;
            this.mListRenderGO.transform.localPosition = new Vector3(0, 25, 0);
            this.mListRenderGO.transform.localScale = Vector3.one;
        }
        mListRender = this.mListRenderGO.GetComponent<StoneListMutiSelectRender>();
        mListRender.eventHandler = EventHandler;
    }

    protected override void CommitData()
    {
        mListRender.InvalidNow();
    }

    private void EventHandler(string type, object data)
    {
        if (type == StoneEventType.ON_SELECTED)
        {
            //记录选中的对象，显示selected的标识
            UIStoneItemMutiSelectRender render = data as UIStoneItemMutiSelectRender;
            // Toggle: an unselected item is marked, shown in the detail panel and appended; a
            // selected one is removed and the detail panel hidden.
            if (!render.IsSelect)
            {
                render.IsSelect = true;
                this.mDescRender.Data = render.Data;
                mDescRenderGO.SetActive(true);
                mSelectList.Add(render.Data as StoneValue);
            }
            else
            {
                mSelectList.Remove(render.Data as StoneValue);
                render.IsSelect = false;
                mDescRenderGO.SetActive(false);
            }
            SetDecomReturnRes();
        }
        else if (type == StoneEventType.ON_SELECTED_ALL)
        {
            //选中所有选项
            mSelectList.Clear();
            // The list was cleared just before, so stones picked one by one are not added a second
            // time and their rewards are not counted twice. Each item gets isSelect set and is
            // pushed back through UpdateItem so the list shows it selected.
            ListCollection LColl = data as ListCollection;
                int num = LColl.Count;
                for (int i = 0; i < num; i++)
                {
                    StoneValue item = LColl[i] as StoneValue;
                    item.isSelect = true;
                    LColl.UpdateItem(item);
                    mSelectList.Add(item);
                }
                mDescRenderGO.SetActive(false);
                SetDecomReturnRes();
        }
        else if (type == StoneEventType.ON_CANCEL_SELECTED_ALL)
        {
            mSelectList.Clear();
            mDescRenderGO.SetActive(false);
            SetDecomReturnRes();
        }
    }

    private void OnDecomSuccess(object data)
    {
        // Everything sent has been decomposed, so the selection and detail panel are reset and the
        // list reloads.
        mDescRenderGO.SetActive(false);
        mSelectList.Clear();
        mListRender.InvalidNow();
        SetDecomReturnRes();
    }
    private void OnDecom()
    {
        // An empty selection only shows a prompt and sends nothing.
        if (mSelectList.Count <= 0)
        {
            LabelAlert.Show("請選擇下方符石進行分解");
            return;
        }
        AudioManager.GetInstance().PlaySound("equip");
        string idsStr = string.Empty;
        int id = 0;
        // Several stones go as a comma string with id left 0; one stone goes as its id with an
        // empty string. Example: etids 5, 9 and 12 build "5,9,12," and the trailing comma is cut
        // to give "5,9,12".
        if (mSelectList.Count > 1)
        {
            for (int i = 0; i < mSelectList.Count; ++i)
            {
                idsStr = idsStr + mSelectList[i].etid + ",";
            }
            idsStr = idsStr.Substring(0, idsStr.Length - 1);
        }else
        {
            id = mSelectList[0].etid;
        }

        mModel.DoDecomStone(id,idsStr);
    }

    /// <summary>
    /// 设置分解返回资源
    /// </summary>
    private void SetDecomReturnRes()
    {
        if(mSelectList.Count > 0)
        {
            /// <summary>
            /// 共有几种资源
            /// </summary>
            mRefineRewardValueDict.Clear();

            //有选中的符石时隐藏提示语
            UnityHelper.GetLabel(this.transform, "StoneDecomDesc/Label1").gameObject.SetActive(true);
            UnityHelper.GetLabel(this.transform, "StoneDecomDesc/Label2").gameObject.SetActive(false);
            mGrid.gameObject.SetActive(true);
            //累计选中的符石可获得的资源
            for (int i = 0; i < mSelectList.Count; i++)
            {
                // Each stone's refine_coin comes from its level row, looked up by level and star;
                // it is a '|' list of "bid,id,num" entries, and entries with equal bid,id add up.
                // Example: "1,100,5|2,200,3" and "1,100,4" give 1,100 with 9 and 2,200 with 3.
                XmlFushi _xmlFuShi = XmlModel.Get<XmlFushi>(mSelectList[i].item_id);
                XmlFushiLv _fushiLv = mModel.GetXmlStoneLv(mSelectList[i].level, _xmlFuShi.star);
                string[] refineCoinArray = _fushiLv.refine_coin.Split('|');
                for (int j = 0; j < refineCoinArray.Length; j++)
                {
                    string[] cellArray = refineCoinArray[j].Split(',');
                    string key = cellArray[0] + "," + cellArray[1];
                    if (mRefineRewardValueDict.ContainsKey(key))
                    {
                        mRefineRewardValueDict[key].num += int.Parse(cellArray[2]);
                    }
                    else
                    {
                        ResourceValue _resourceValue = new ResourceValue();
                        _resourceValue.bid = int.Parse(cellArray[0]);
                        _resourceValue.id = int.Parse(cellArray[1]);
                        _resourceValue.num = int.Parse(cellArray[2]);
                        mRefineRewardValueDict.Add(key, _resourceValue);
                    }
                }
            }

            //设置可以通过分解符石获得的item
            int i_GoodsItem = 0;
            // Fills at most three slots, GoodsItemRenderer0 to GoodsItemRenderer2, in the
            // dictionary's enumeration order; reward kinds past the third are not shown.
            foreach (var _item in mRefineRewardValueDict)
            {
                if (i_GoodsItem > 2)
                {
                    break;
                }
                UIGoodsItemRenderer Item = UnityHelper.Get<UIGoodsItemRenderer>(mGrid, "GoodsItemRenderer" + i_GoodsItem.ToString());
                Item.Data = _item.Value.ToValueByBID();
                Item.gameObject.SetActive(true);
                ++i_GoodsItem;
            }
            // Slots with no reward in the current selection are hidden.
            for (; i_GoodsItem < 3; ++i_GoodsItem)
            {
                UnityHelper.Get<UIGoodsItemRenderer>(mGrid, "GoodsItemRenderer" + i_GoodsItem.ToString()).gameObject.SetActive(false);
            }
        }
        else
        {
            //没有选中的符石时显示提示语
            UnityHelper.GetLabel(this.transform, "StoneDecomDesc/Label1").gameObject.SetActive(false);
            UnityHelper.GetLabel(this.transform, "StoneDecomDesc/Label2").gameObject.SetActive(true);
            mGrid.gameObject.SetActive(false);
        }
    }
    private void OnClose()
    {
        if (this.gameObject != null)
        {

            // Unity destroys the object at the end of the frame, so the event below still runs;
            // the owner turns it into "HideStoneSelectRender".
            GameObject.Destroy(this.gameObject);
        }
        if (eventHandler != null)
        {
            eventHandler(StoneEventType.CLOSE_STONE_SELECT, null);
        }
    }
}
