/*
 * Shows a guild's members or its applications in one grid. A tab button stores the tab in mTab and
 * asks ArmyGroupModel for that list. The reply arrives later through the observers added in Awake,
 * and a reply for a tab that is no longer current is dropped. Each accepted reply destroys the old
 * rows and builds new ones from the row prefab. Member rows hand their member to eventHandler;
 * application rows send the applicant's user_id to the model to agree or refuse.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Phantom
{
    /// <summary>
    /// Guild members window with two tabs: 1 lists the members (a row click asks the controller for
    /// the member's actions), 2 lists the applications with agree and refuse buttons. Rows are copies
    /// of the "ArmyMemberItem" view of the ArmyGroup module placed under "ScrollView/Grid".
    /// </summary>
    public class ArmyMemberWin : MonoBehaviour
    {
        /// <summary>
        /// Receives "Click_military_affairs" with the clicked row's FamilyMemberInfoValue; while it
        /// is null a row click does nothing.
        /// </summary>
        public TypeEventHandler eventHandler;

        private EventHandler mCloseHandler;
        private ArmyGroupModel mModel;
        private UIGrid mGrid;
        private GameObject mTabFlag;
        private GameObject mRowPrefab;
        /// <summary>
        /// Rows of the tab now shown, kept so the next reply can destroy them.
        /// </summary>
        private List<GameObject> mRows = new List<GameObject>();
        /// <summary>
        /// Tab whose reply is wanted; starts at 1, the member list.
        /// </summary>
        private int mTab = 1;

        void Awake()
        {
            mGrid = UnityHelper.Get<UIGrid>(transform, "ScrollView/Grid");
            mTabFlag = UnityHelper.GetObject(transform, "Tab/Audit/Flag");
            mRowPrefab = AssetManager.LoadAtModule("ArmyMemberItem", "ArmyGroup");
            UIButton close = UnityHelper.GetButton(transform, "Close");
            // The view may lack a Close button; then no close listener is added.
            if (close != null)
            {
                EventDelegate.Add(close.onClick, OnClose);
            }
            UIButton members = UnityHelper.GetButton(transform, "Tab/Member");
            EventDelegate.Add(members.onClick, delegate() { ShowTab(1); });
            UIButton audit = UnityHelper.GetButton(transform, "Tab/Audit");
            EventDelegate.Add(audit.onClick, delegate() { ShowTab(2); });

            mModel = ModelManager.GetModel<ArmyGroupModel>();
            // The lists come back through these notifications, not as results of the requests made
            // in ShowTab.
            mModel.AddObserver("Open_family_member_succ", OnMemberList);
            mModel.AddObserver("Open_family_audit_succ", OnAuditList);
        }

        void OnDestroy()
        {
            // Removing the observers stops the model from calling into a destroyed window; the
            // check covers a window whose Awake never set mModel.
            if (mModel != null)
            {
                mModel.RemoveObserver("Open_family_member_succ", OnMemberList);
                mModel.RemoveObserver("Open_family_audit_succ", OnAuditList);
                mModel = null;
            }
        }

        public EventHandler CloseHandler
        {
            set { mCloseHandler = value; }
        }

        /// <summary>
        /// Asks the server for the list of the tab: 1 members, 2 applications.
        /// </summary>
        public void ShowTab(int tab)
        {
            // mTab is set before the request, so a late reply for the previous tab is dropped by
            // the observers.
            mTab = tab;
            if (tab == 2)
            {
                mModel.OnGetApplyList();
            }
            else
            {
                mModel.OnOpenFamilyMember();
            }
        }

        /// <summary>
        /// The applications tab shows a flag while applications are waiting (state 1).
        /// </summary>
        public void ShowTabFlag(int state)
        {
            if (mTabFlag != null)
            {
                mTabFlag.SetActive(state == 1);
            }
        }

        private void OnMemberList(object data)
        {
            // A member list that arrives while the applications tab is chosen is ignored.
            if (mTab != 1)
            {
                return;
            }
            ClearRows();
            foreach (FamilyMemberInfoValue member in (ListCollection)data)
            {
                GameObject row = AddRow(member.nickname, member.level, member.contribute);
                // Each click handler keeps its own row's member and passes it to the controller.
                FamilyMemberInfoValue value = member;
                UIEventListener.Get(row).onClick = delegate(GameObject go)
                {
                    if (eventHandler != null)
                    {
                        eventHandler("Click_military_affairs", value);
                    }
                };
            }
            mGrid.repositionNow = true;
        }

        private void OnAuditList(object data)
        {
            if (mTab != 2)
            {
                return;
            }
            ClearRows();
            foreach (FamilyAuditValue apply in (ListCollection)data)
            {
                // An application row shows btscore where a member row shows contribute.
                GameObject row = AddRow(apply.nickname, apply.level, apply.btscore);
                int userId = apply.user_id;
                // Both buttons send only the applicant's user_id, wrapped by UserArgs in a new
                // ASObject on each click.
                EventDelegate.Add(UnityHelper.GetButton(row, "Agree").onClick, delegate() { mModel.OnAgreeApply(UserArgs(userId)); });
                EventDelegate.Add(UnityHelper.GetButton(row, "Refuse").onClick, delegate() { mModel.OnRefuseApply(UserArgs(userId)); });
            }
            mGrid.repositionNow = true;
        }

        private ASObject UserArgs(int userId)
        {
            ASObject args = new ASObject();
            args["user_id"] = userId;
            return args;
        }

        private GameObject AddRow(string name, int level, int score)
        {
            // Each row is a new child of the grid, made from the prefab loaded in Awake.
            GameObject row = NGUITools.AddChild(mGrid.gameObject, mRowPrefab);
            UnityHelper.GetLabel(row, "Name").text = name;
            UnityHelper.GetLabel(row, "Level").text = "Lv." + level;
            UnityHelper.GetLabel(row, "Score").text = score.ToString();
            mRows.Add(row);
            return row;
        }

        private void ClearRows()
        {
            for (int i = 0; i < mRows.Count; i++)
            {
                // All old rows are destroyed and forgotten first, so rows of the other tab never
                // mix with the new ones.
                Destroy(mRows[i]);
            }
            mRows.Clear();
        }

        private void OnClose()
        {
            AudioManager.PlayButtonSound();
            if (mCloseHandler != null)
            {
                // The handler gets null and runs before the window is hidden.
                mCloseHandler(null);
            }
            gameObject.SetActive(false);
        }
    }
}
