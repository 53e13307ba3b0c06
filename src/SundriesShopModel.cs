/*
 * Talks to the socket for two shop messages: 24/30 loads the shop and 24/31 buys a good. The
 * constructor registers the reply callbacks, which act only when ActionResult.Check passes. An
 * init reply is parsed into SundriesShopValue, rebuilt into a sorted ListCollection and announced
 * as INIT_SUCCEED. A buy reply shows the rewards, lowers the remaining count of the good recorded
 * by DoBuyShopGoods and, once that count reaches zero, requests init again for the selected
 * activity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;
public class SundriesShopModel : Model, IModel, ISundriesShopModel
{
	private SocketManager mSocket;
	private SundriesShopValue mData;
	private ListCollection mSundriessShopGoodsListCollection;
	/// <summary>
	/// Set by DoBuyShopGoods and read when the buy reply arrives, so it identifies the most
	/// recently sent purchase.
	/// </summary>
	private int buyId;
	public SundriesShopModel()
	{
		mSocket = SocketManager.GetInstance();
		mSocket.RegisterCallback(24, 30, InitCallback, true);
		mSocket.RegisterCallback(24, 31, BuyShopGoodsCallback, true);
	}

	private void InitCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			mData = ObjectHelper.Get<SundriesShopValue>(response);
			UpdateSundriessShopListCollection();
			NotifyAnObserver(SundriesShopType.INIT_SUCCEED, mData);
		}
	}

	private void BuyShopGoodsCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
            // The quantity comes from the original request, not from the response.
            int num = (int)request["num"];
			List<ResourceValue> rewardinfo = ObjectHelper.Get<List<ResourceValue>>(response["rewardinfo"]);
			RewardPopup.Show(rewardinfo);
			UpdateShopGoodsState(num);
		}
	}

    /// <summary>
    /// Finds the bought good by buyId. For example, hnum 3 minus num 1 gives 2 and the row is
    /// refreshed. When hnum 1 minus 1 reaches 0, a fresh init is requested, which rebuilds the list
    /// and sends INIT_SUCCEED again.
    /// </summary>
    private void UpdateShopGoodsState(int num)
    {
        for (int i = 0; i < mSundriessShopGoodsListCollection.Count ; i++)
        {
            SundriesShopItemValue value = mSundriessShopGoodsListCollection[i] as SundriesShopItemValue;
            
            if (value.id == buyId)
            {
                value.hnum -= num;
                mSundriessShopGoodsListCollection.UpdateItem(value);
                if (value.hnum <= 0)
                {
                    MoreActivityModel moreActivityModel = ModelManager.GetModel<MoreActivityModel>();
                    ASObject request1 = new ASObject();
                    request1["activity_id"] = moreActivityModel.selectID;
                    DoInitialize(request1);
                }
            }
        }
    }

	private void UpdateSundriessShopListCollection()
	{
		if (mSundriessShopGoodsListCollection != null)
		{
			// The old collection is emptied and replaced with a new instance, so any view holding
			// the old one must rebind to the property.
			mSundriessShopGoodsListCollection.Clear();
			mSundriessShopGoodsListCollection = null;
		}
		mSundriessShopGoodsListCollection = new ListCollection();
		for (int i = 0; i < mData.listInfo.Count; i++)
		{
            mSundriessShopGoodsListCollection.Add(mData.listInfo[i]);
		}
		// Ordered by SundriesShopItemValueComparer before anyone reads the collection.
		mSundriessShopGoodsListCollection.Sort(SundriesShopItemValueComparer.Instance);
	}

	public void DoInitialize(ASObject obj)
	{
		mSocket.PushMessage(24, 30, obj);
	}

	public void DoBuyShopGoods(ASObject obj)
	{
        buyId = (int)obj["id"];
		mSocket.PushMessage(24, 31, obj);
	}

	public ListCollection SundriessShopGoodsListCollection
	{
		get
		{
			return mSundriessShopGoodsListCollection;
		}
	}
    
    public SundriesShopValue Data {
        get {
            return mData;
        }
    }   
}
