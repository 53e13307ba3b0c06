/*
 * Renders the guild temple for the temple building's level: level text, worship cost, the worship
 * button's state and the reward icons parsed from the table row. Worship only raises an event;
 * whoever handles it sends the request and later calls OverTemple to refresh the button from the
 * user's counter. Close hides the window and passes the current data to the handler given through
 * CloseHandler.
 */
using UnityEngine;

namespace Phantom
{
    /// <summary>
    /// Guild temple. Data is the temple building's FamilyTeachInfoValue; its level picks the XmlBpTemple
    /// row whose reward is shown. Worship raises "Call_on_temple" with the level; OverTemple marks the
    /// worship as done.
    /// </summary>
    public class ArmyYasukuniWin : UIItemRenderer
    {
        /// <summary>
        /// Set by the owner through CloseHandler. OnClose calls it with mData after hiding the
        /// window.
        /// </summary>
        private EventHandler mCloseHandler;
        private UIButton mWorship;
        private UILabel mLevel;
        private UILabel mCost;
        private UIGrid mRewardGrid;

        protected override void Start()
        {
            mLevel = UnityHelper.GetLabel(transform, "Level");
            mCost = UnityHelper.GetLabel(transform, "Cost");
            mRewardGrid = UnityHelper.Get<UIGrid>(transform, "Reward");
            mWorship = UnityHelper.GetButton(transform, "Worship");
            EventDelegate.Add(mWorship.onClick, OnWorship);
            EventDelegate.Add(UnityHelper.GetButton(transform, "Close").onClick, OnClose);
            base.Start();
        }

        public EventHandler CloseHandler
        {
            set { mCloseHandler = value; }
        }

        protected override void CommitData()
        {
            FamilyTeachInfoValue info = mData as FamilyTeachInfoValue;
            if (info == null)
            {
                return;
            }
            XmlBpTemple temple = XmlModel.Get<XmlBpTemple>(info.lv);
            mLevel.text = "Lv." + info.lv;
            // ext_icon[17] holds the worships left today.
            mWorship.isEnabled = GlobalModel.GetUser().ext_icon[17] > 0;
            // When no row exists for this level, the level label and button still update, but the
            // cost and reward icons keep whatever they showed before.
            if (temple == null)
            {
                return;
            }
            mCost.text = temple.gx_cost.ToString();
            // Destroys every child under the reward grid, including any not created by this
            // method, before the new icons are added.
            for (int i = mRewardGrid.transform.childCount - 1; i >= 0; i--)
            {
                Destroy(mRewardGrid.transform.GetChild(i).gameObject);
            }
            // temple_reward is "bid,id,num" groups joined by '|'.
            GameObject asset = AssetManager.LoadAtControls("GoodsItemRenderer");
            // A group such as "1,2,3" gives bid 1, id 2 and num 3. A group with fewer than three
            // fields, or with non-numeric text, throws from the index or from int.Parse.
            foreach (string item in temple.temple_reward.Split('|'))
            {
                string[] fields = item.Split(',');
                ResourceValue reward = new ResourceValue();
                reward.bid = int.Parse(fields[0]);
                reward.id = int.Parse(fields[1]);
                reward.num = int.Parse(fields[2]);
                GameObject go = NGUITools.AddChild(mRewardGrid.gameObject, asset);
                go.GetComponent<UIGoodsItemRenderer>().Data = reward.ToValueByBID();
            }
            mRewardGrid.repositionNow = true;
        }

        private void OnWorship()
        {
            AudioManager.PlayButtonSound();
            FamilyTeachInfoValue info = mData as FamilyTeachInfoValue;
            // Nothing is raised before data is set or while no handler is attached. The temple
            // level is the event's payload.
            if (info != null && eventHandler != null)
            {
                eventHandler("Call_on_temple", info.lv);
            }
        }

        /// <summary>
        /// Called after a worship succeeded: the button stays off until worships are left again.
        /// </summary>
        public void OverTemple()
        {
            // OverTemple may be called before Start has found the button; the null check skips the
            // refresh in that case.
            if (mWorship != null)
            {
                mWorship.isEnabled = GlobalModel.GetUser().ext_icon[17] > 0;
            }
        }

        private void OnClose()
        {
            AudioManager.PlayButtonSound();
            // The window is hidden, not destroyed, so its button wiring survives and it can be
            // shown again with new data.
            gameObject.SetActive(false);
            if (mCloseHandler != null)
            {
                mCloseHandler(mData);
            }
        }
    }
}
