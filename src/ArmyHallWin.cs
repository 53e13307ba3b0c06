using UnityEngine;

namespace Phantom
{
    /// <summary>
    /// Guild hall: the daily donations. Data is a FamilyHallValue; each buildInfo entry fills the
    /// node "Donate&lt;i&gt;" (cost, building exp and contribution it gives) and its button sends the
    /// donation. status 1 means today's donation is done, which disables the buttons.
    /// </summary>
    public class ArmyHallWin : UIItemRenderer
    {
        private EventHandler mCloseHandler;
        private ArmyGroupModel mModel;

        protected override void Start()
        {
            mModel = ModelManager.GetModel<ArmyGroupModel>();
            EventDelegate.Add(UnityHelper.GetButton(transform, "Close").onClick, OnClose);
            base.Start();
        }

        public EventHandler CloseHandler
        {
            set { mCloseHandler = value; }
        }

        protected override void CommitData()
        {
            FamilyHallValue value = mData as FamilyHallValue;
            if (value == null)
            {
                return;
            }
            for (int i = 0; i < value.buildInfo.Count; i++)
            {
                Transform node = transform.Find("Donate" + (i + 1));
                if (node == null)
                {
                    continue;
                }
                BuildInfoValue info = value.buildInfo[i];
                // A silver donation costs s_cost, a gold one g_cost.
                UnityHelper.GetLabel(node, "Cost").text = (info.s_cost > 0 ? info.s_cost : info.g_cost).ToString();
                UnityHelper.GetLabel(node, "Exp").text = "+" + info.build_exp;
                UnityHelper.GetLabel(node, "Offer").text = "+" + info.per_offer;
                UIButton btn = UnityHelper.GetButton(node, "Button");
                btn.isEnabled = value.status != 1;
                btn.onClick.Clear();
                EventDelegate.Add(btn.onClick, delegate() { OnDonate(info); });
            }
        }

        private void OnDonate(BuildInfoValue info)
        {
            AudioManager.PlayButtonSound();
            // need is checked against the player's silver only when the donation fails.
            mModel.OnFamilyDayDevote(info.id, info.s_cost);
        }

        private void OnClose()
        {
            AudioManager.PlayButtonSound();
            gameObject.SetActive(false);
            if (mCloseHandler != null)
            {
                mCloseHandler(mData);
            }
        }
    }
}
