using UnityEngine;
using System.Collections.Generic;

namespace Phantom
{
    /// <summary>
    /// Guild shop with two tabs, "Tab/Common" and "Tab/Fine"; a tab asks the controller for its list
    /// ("Open_store_common" / "Open_store_fine"). Data is a FamilyShopValue: the player's
    /// contribution, the seconds to the next refresh and the goods, each a GoodsItemRenderer whose
    /// click asks to buy it for its price.
    /// </summary>
    public class ArmyShopWin : UIItemRenderer
    {
        private EventHandler mCloseHandler;
        private ArmyGroupModel mModel;
        private UILabel mDevote;
        private UILabel mTime;
        private UIGrid mGrid;
        private UIToggle mTabCommon;
        private UIToggle mTabFine;
        private List<GameObject> mItems = new List<GameObject>();

        protected override void Start()
        {
            mModel = ModelManager.GetModel<ArmyGroupModel>();
            mDevote = UnityHelper.GetLabel(transform, "Devote");
            mTime = UnityHelper.GetLabel(transform, "Time");
            mGrid = UnityHelper.Get<UIGrid>(transform, "ScrollView/Grid");
            mTabCommon = UnityHelper.Get<UIToggle>(transform, "Tab/Common");
            mTabFine = UnityHelper.Get<UIToggle>(transform, "Tab/Fine");
            EventDelegate.Add(mTabCommon.onChange, OnChangeTab);
            EventDelegate.Add(mTabFine.onChange, OnChangeTab);
            EventDelegate.Add(UnityHelper.GetButton(transform, "Close").onClick, OnClose);
            base.Start();
        }

        void OnEnable()
        {
            // The controller only shows the window; the goods of the current tab are asked for here
            // (the first time by the checked tab's own start).
            if (mTabCommon != null)
            {
                OnChangeTab();
            }
        }

        void OnDestroy()
        {
            CloseTimer();
        }

        public EventHandler CloseHandler
        {
            set { mCloseHandler = value; }
        }

        private void OnChangeTab()
        {
            // A tab that is being unchecked asks for nothing; the checked one asks.
            if (eventHandler == null || !gameObject.activeInHierarchy || (UIToggle.current != null && !UIToggle.current.value))
            {
                return;
            }
            if (mTabFine.value)
            {
                eventHandler("Open_store_fine", null);
            }
            else
            {
                eventHandler("Open_store_common", null);
            }
        }

        protected override void CommitData()
        {
            FamilyShopValue value = mData as FamilyShopValue;
            if (value == null)
            {
                return;
            }
            mDevote.text = value.devote.ToString();
            for (int i = 0; i < mItems.Count; i++)
            {
                Destroy(mItems[i]);
            }
            mItems.Clear();
            GameObject asset = AssetManager.LoadAtControls("GoodsItemRenderer");
            foreach (ResourceValue item in value.shopListVO)
            {
                GameObject go = NGUITools.AddChild(mGrid.gameObject, asset);
                UIGoodsItemRenderer renderer = go.GetComponent<UIGoodsItemRenderer>();
                renderer.Data = item.ToValue();
                ResourceValue goods = item;
                renderer.eventHandler = delegate(string type, object data) { OnBuy(goods); };
                mItems.Add(go);
            }
            mGrid.repositionNow = true;
            CloseTimer();
            UpdateManager.GetInstance().AddTimerHandler(OnTimer, 1f, -1);
            OnTimer();
        }

        private void OnBuy(ResourceValue goods)
        {
            FamilyShopListValue fine = goods as FamilyShopListValue;
            FamilyShopListCommonValue common = goods as FamilyShopListCommonValue;
            int price = fine != null ? fine.price : common.price;
            Alert.Show("是否花費" + price + "貢獻購買？", string.Empty, 15u, null, delegate(uint detail)
            {
                if (detail != 1u)
                {
                    return;
                }
                ASObject args = new ASObject();
                args["item_id"] = goods.id;
                args["num"] = 1;
                args["reward"] = goods.ToValue();
                if (fine != null)
                {
                    mModel.OnBuyFamilyFine(args);
                }
                else
                {
                    args["nlevel"] = common.need_level;
                    mModel.OnBuyFamilyCommon(args);
                }
            });
        }

        /// <summary>
        /// Counts the refresh time down; at zero the shown list is asked for again.
        /// </summary>
        private void OnTimer()
        {
            FamilyShopValue value = mData as FamilyShopValue;
            if (value == null)
            {
                return;
            }
            mTime.text = TimeHelper.GetStringToChinese(value.ctime);
            if (value.ctime-- <= 0)
            {
                CloseTimer();
                OnChangeTab();
            }
        }

        public void CloseTimer()
        {
            UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
        }

        private void OnClose()
        {
            AudioManager.PlayButtonSound();
            CloseTimer();
            gameObject.SetActive(false);
            if (mCloseHandler != null)
            {
                mCloseHandler(mData);
            }
        }
    }
}
