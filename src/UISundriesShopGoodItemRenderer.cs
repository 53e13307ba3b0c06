/*
 * Renders one shop good: a price icon, the remaining and total purchase count, a grid of reward
 * items and the old price. The Change button passes this row's data to its handler as
 * BUY_SHOP_GOODS. Reward item objects are pooled in mGame: the pool only grows, and surplus
 * entries are hidden rather than destroyed. A half-second delayed call resets the reward scroll
 * view after each data update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UISundriesShopGoodItemRenderer : UIItemRenderer
{
	private UISprite mPriceBg;
	private UILabel mTimes;
	private UIButton mChange;
	private UIGrid mItemGrid;
	private UIDragScrollView mDrag;
	private UILabel mOldPrice;
	private UIAddSpriteAtLabel mAddSprite;
    private ListCollection mGoodsListCollection;
    /// <summary>
    /// The price icon renderer, created once under PriceBg.
    /// </summary>
    private UIGoodsItemRenderer mUIGoodsItemRenderer;
	/// <summary>
	/// Reward item objects reused across CommitData calls.
	/// </summary>
	private List<GameObject> mGame;
    private UIScrollView mScrollView;

	protected override void Start()
	{
		// InitView must run before InitEvent, which wires mChange.
		InitView();
		InitEvent();
		base.Start();
	}
	
	private void InitView()
	{
		mPriceBg = UnityHelper.GetSprite(transform, "PriceBg");
		mTimes = UnityHelper.GetLabel(transform, "Times");
		mChange = UnityHelper.GetButton(transform, "Change");
        GameObject obj = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;
        go.transform.parent = mPriceBg.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(0, 13, 0);
        mUIGoodsItemRenderer = go.GetComponent<UIGoodsItemRenderer>();
		mItemGrid = UnityHelper.Get<UIGrid>(transform, "GoodsBg/RewardList");
		// The row's own drag component. Its scrollView is copied onto each reward item so that
		// dragging an item scrolls the outer list.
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
		eventHandler(SundriesShopType.BUY_SHOP_GOODS, mData);
	}

	private void OnChangeGoods(object obj)
	{
        
		eventHandler(SundriesShopType.BUY_SHOP_GOODS, obj);
	}
	
	private void OnClickItem(string type, object data)
	{
		// Only "clickGoodsItem" events that carry data open the item display.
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
		SundriesShopItemValue value = (SundriesShopItemValue)mData;
		if (value != null)
		{
            // Sold-out goods (hnum 0 or below) cannot be bought.
            if (value.hnum <= 0)
            {
                mChange.isEnabled = false;
            }
            else
            {
                mChange.isEnabled = true;
            }
            
            // A zero goldItemId or goldItemBid falls back to the fixed values 99902 and 9. gold
            // supplies the displayed amount.
            int itemid = value.goldItemId == 0 ? 99902 : value.goldItemId;
            int itemBid = value.goldItemBid == 0 ? 9 : value.goldItemBid;
            ResourceValue resource = new ResourceValue();
            resource.bid = itemBid;
            resource.id = itemid;
            resource.num = value.gold;
            mUIGoodsItemRenderer.Data = resource.ToValueByBID();
      		// With hnum 2 and pnum 5, this shows 2/5.
      		mTimes.text = "[00FF00]剩餘次數:[-]\n" + "[FFFFFF]" + value.hnum + "/" + value.pnum;
          GameObject obj=  AssetManager.LoadAtControls("GoodsItemRenderer");
            // Creates only the missing objects. With 2 pooled and 4 rewards, indices 2 and 3 are
            // created.
            for (int i = mGame.Count; i < value.list.Count; i++)
            {
                GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;
                go.transform.parent = mItemGrid.transform;
                go.transform.localScale = Vector3.one;
                UIDragScrollView UIDragScrollView=go.AddComponent<UIDragScrollView>();
                UIDragScrollView.scrollView = mDrag.scrollView;

                UIGoodsItemRenderer ItemRenderer = go.GetComponent<UIGoodsItemRenderer>();
                // Each new item gets a fixed 110 by 110 collider.
                go.GetComponent<BoxCollider>().size = new Vector2(110, 110);

                ItemRenderer.Data = value.list[i].ToValueByBID();
                ItemRenderer.eventHandler = OnClickItem;
                mGame.Add(go);
            }

            // Pooled items beyond the reward count are hidden. With 4 pooled and 3 rewards, index
            // 3 is hidden, and the visible ones get fresh data.
            for (int i = 0; i < mGame.Count; i++)
            {
                mGame[i].gameObject.SetActive(i < value.list.Count); 
                if (i < value.list.Count)
                {
                    mGame[i].GetComponent<UIGoodsItemRenderer>().Data = value.list[i].ToValueByBID();
                }
            }
			// The grid is laid out again after items were shown or hidden.
			mItemGrid.Reposition();
			mOldPrice.text = "{daoju_05}" + value.oldold;
			mAddSprite.Refresh();
            // ResetPosition runs after a 0.5-second delay rather than right after Reposition.
            UIDelayCall.Begin(gameObject, 0.5f, delegate { 
                mScrollView.ResetPosition(); 
            });
		}
	}
}
