/*
 * Lets the player tick pieces in an equipment list, totals their price and sells them in one
 * request. Rows report tick changes through OnListEvent, which keeps the ticked values keyed by
 * itid, and each change recomputes the price from that dictionary. CommitData resets the selection
 * whenever a new list arrives. Sell builds the request string from the dictionary, and both Sell
 * and Close end by hiding the window and calling the close handler.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Protocols
{
    /// <summary>
    /// Sell window of the equipment screen. Data is the ListCollection of CopyEquipValue shown in the
    /// equipment list; each row (EquipSellItemRenderer) reports its check box as a SellItemValue.
    /// The total price of the ticked pieces is shown; Sell sends them ("etid:num|" each), Close hands
    /// back to CloseHandler.
    /// </summary>
    public class SellItemWin : UIItemRenderer
    {
        private UIListContent mList;
        private UILabel mPrice;
        private EventHandler mCloseHandler;
        /// <summary>
        /// Keyed by itid: a second tick of the same id replaces the entry, and an untick removes
        /// it.
        /// </summary>
        private Dictionary<int, SellItemValue> mSelected = new Dictionary<int, SellItemValue>();

        protected override void Start()
        {
            mList = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
            mList.ItemRenderer = AssetManager.LoadAtModule("EquipSellItemRenderer", "Equip");
            mList.eventHandler = OnListEvent;
            mPrice = UnityHelper.GetLabel(transform, "Bottom/Price");
            EventDelegate.Add(UnityHelper.GetButton(transform, "Bottom/Sell").onClick, OnSell);
            EventDelegate.Add(UnityHelper.GetButton(transform, "Bottom/Close").onClick, OnClose);
            base.Start();
        }

        public EventHandler CloseHandler
        {
            set { mCloseHandler = value; }
        }

        protected override void CommitData()
        {
            // Cleared first so ticks from the previous list don't count towards the new one; the
            // shown price drops to 0.
            mSelected.Clear();
            mList.DataProvider = mData as ListCollection;
            UpdatePrice();
        }

        private void OnListEvent(string type, object data)
        {
            if (type != ClickEventString.Click_check)
            {
                return;
            }
            SellItemValue value = data as SellItemValue;
            if (value.value)
            {
                mSelected[value.itid] = value;
            }
            else
            {
                mSelected.Remove(value.itid);
            }
            UpdatePrice();
        }

        private void UpdatePrice()
        {
            // Sum of sellPrice times num over the ticked entries: 50×2 plus 30×1 shows 130.
            int price = 0;
            foreach (SellItemValue value in mSelected.Values)
            {
                price += value.sellPrice * value.num;
            }
            mPrice.text = price.ToString();
        }

        private void OnSell()
        {
            AudioManager.PlayButtonSound();
            // With nothing ticked only the alert shows, and no request is sent.
            if (mSelected.Count == 0)
            {
                LabelAlert.Show("還沒有選擇需要出售的物品");
                return;
            }
            string istr = string.Empty;
            int bid = 0;
            foreach (SellItemValue value in mSelected.Values)
            {
                // itid 12 with num 1 and itid 15 with num 3 give "12:1|15:3|", in the dictionary's
                // order, each pair ending in a bar.
                istr += value.itid + ":" + value.num + "|";
                // The whole request goes under one bid, the sellType of the last entry enumerated.
                bid = value.sellType;
            }
            ModelManager.GetModel<EquipModel>().DoSellItem(bid, istr);
            // The window closes as soon as the request is pushed, without waiting for the reply.
            OnClose();
        }

        private void OnClose()
        {
            gameObject.SetActive(false);
            if (mCloseHandler != null)
            {
                mCloseHandler(null);
            }
        }
    }
}
