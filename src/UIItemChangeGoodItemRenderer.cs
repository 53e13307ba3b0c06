/*
 * Renders one exchange row: a reward item under the price background, a remaining-count label, a
 * grid of cells for the row's list entries and an exchange button. CommitData reads an
 * ItemChangeListValue, fills a pooled set of cell objects from its list and resets the grid's
 * scroll view shortly afterwards. Pressing exchange sends OnClickChange with the row's data to the
 * handler, where the controller requests one exchange.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIItemChangeGoodItemRenderer : UIItemRenderer
{
	private UISprite mPriceBg;
	private UILabel mTimes;
    private UIButton mChange;
    private UIGrid mItemGrid;
    private UIDragScrollView mDrag;
    private UILabel mOldPrice;
    private UIAddSpriteAtLabel mAddSprite;

    private ListCollection mGoodsListCollection;
    private UIGoodsItemRenderer mUIGoodsItemRenderer;
    private List<GameObject> mGame;
    private UIScrollView mScrollView;

	protected override void Start()
	{
        InitView();
        InitEvent();
        base.Start();
	}
	
	private void InitView()
	{
		mPriceBg = UnityHelper.GetSprite(transform, "PriceBg");
		mTimes = UnityHelper.GetLabel(transform, "Times");
		mChange = UnityHelper.GetButton(transform, "Change");

        GameObject go = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject gos = UnityEngine.Object.Instantiate(go) as GameObject;
        gos.transform.parent = mPriceBg.transform;
        gos.transform.localScale = Vector3.one;
        // The single reward item is created once here and reused for every data change; clicking
        // it opens the detail view of its current data.
        gos.transform.localPosition = new Vector3(0, 13, 0);
        
        mUIGoodsItemRenderer = gos.GetComponent<UIGoodsItemRenderer>();
        mUIGoodsItemRenderer.eventHandler = delegate(string a, object b)
        {
            if (a == UIGoodsItemRenderer.ITEM_CLICK)
            {
                UIGoodsItemRenderer.ShowItem(mUIGoodsItemRenderer.Data);
            }
        };
        mItemGrid = UnityHelper.Get<UIGrid>(transform, "GoodsBg/RewardList");
        // This row's drag component; new cells copy its scrollView, so dragging a cell scrolls the
        // same view as dragging the row.
        mDrag = transform.GetComponent<UIDragScrollView>();
        mGame = new List<GameObject>();

        mOldPrice = UnityHelper.GetLabel(transform, "OldPrice/Price");
        mAddSprite = mOldPrice.GetComponent<UIAddSpriteAtLabel>();

        mScrollView = UnityHelper.Get<UIScrollView>(transform, "GoodsBg/RewardList");
	}
	
	private void InitEvent()
	{
        EventDelegate.Add(mChange.onClick, OnClickChange);
	}


    private void OnClickChange()
    {
        AudioManager.PlayButtonSound();
        // The handler receives the row's ItemChangeListValue, and ItemChangeController.Handler
        // takes its id.
        eventHandler.Invoke("OnClickChange", mData);
    }

    private void OnChangeGoods(object obj)
    {
        eventHandler.Invoke("BuyShopGoods", obj);
    }

    private void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    private ListCollection GetGoodsListCollection(List<ResourceValue> listInfo)
    {
        if (mGoodsListCollection != null)
        {
            mGoodsListCollection.Clear();
            mGoodsListCollection = null;
        }

        mGoodsListCollection = new ListCollection();
        for (int i = 0; i < listInfo.Count; i++)
        {
            mGoodsListCollection.Add(listInfo[i].ToValue());
        }
        
        return mGoodsListCollection;
    }

	protected override void CommitData()
	{
        ItemChangeListValue obj = (ItemChangeListValue)mData;
        if (obj != null)
        {
            // A count of zero or less disables the button; the controller decrements hnum after
            // each confirmed exchange, so the redraw after the last use disables it.
            if (obj.hnum <= 0)
            {
                mChange.isEnabled = false;
            }
            else
            {
                mChange.isEnabled = true;

            }
            mUIGoodsItemRenderer.Data = obj.give.ToValue();
            // Shows the remaining count over pnum, for example 3/5.
            mTimes.text = "[00FF00]剩餘次數:[-]\n" + "[FFFFFF]" + obj.hnum + "/" + obj.pnum;

            GameObject source = AssetManager.LoadAtModule("ItemChangeGoodItemCellRenderer", "ItemChange");
            // Cells are created only for indices past the pool size, each with its own cell value
            // object, which the refresh loop below then updates.
            for (int i = mGame.Count; i < obj.list.Count; i++)
            {
                GameObject gos = UnityEngine.Object.Instantiate(source) as GameObject;
                gos.transform.parent = mItemGrid.transform;
                gos.transform.localScale = Vector3.one;

                UIDragScrollView uIDragScrollView = gos.AddComponent<UIDragScrollView>();
                uIDragScrollView.scrollView = mDrag.scrollView;

                ItemChangeGoodItemCellValue itemChangeGoodItemCellValue = new ItemChangeGoodItemCellValue();
                itemChangeGoodItemCellValue.data = obj.list[i].ToValueByBID();

                UIItemChangeGoodItemCellRenderer uIItemChangeGoodItemCellRenderer = gos.GetComponent<UIItemChangeGoodItemCellRenderer>();
                uIItemChangeGoodItemCellRenderer.Data = itemChangeGoodItemCellValue;
                uIItemChangeGoodItemCellRenderer.eventHandler = OnClickItem;

                mGame.Add(gos);
            }

            for (int i = 0; i < mGame.Count; i++)
            {
                // Cells past the list's length are hidden, not destroyed.
                mGame[i].gameObject.SetActive(i < obj.list.Count);

                if (i < obj.list.Count)
                {
                    // The existing cell value is updated in place and assigned back; isLast is
                    // true only for the final index, so with 3 entries it marks index 2.
                    ItemChangeGoodItemCellValue temp = mGame[i].GetComponent<UIItemChangeGoodItemCellRenderer>().Data as ItemChangeGoodItemCellValue;
                    temp.data = obj.list[i].ToValueByBID();
                    temp.isLast = (obj.list.Count > 0 && i == (obj.list.Count - 1));
                    mGame[i].GetComponent<UIItemChangeGoodItemCellRenderer>().Data = temp;
                }
            }

            mItemGrid.Reposition();
            // The scroll position is reset half a second later, after Reposition has laid out the
            // grid.
            UIDelayCall.Begin(transform.gameObject, 0.5f, () =>
                {
                    mScrollView.ResetPosition();
                });
        }

	}
}
