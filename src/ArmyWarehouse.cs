/*
 * Shows the guild warehouse's held count and one GoodsItemRenderer per item, rebuilding all of
 * them each time data is committed. Start wires the Close and Log buttons and subscribes to the
 * ArmyGroupModel "Get_give_data" notice, and OnDestroy removes that observer again. Log only asks
 * the model for the data. When the notice arrives, the log window is opened with whatever payload
 * it carries.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Phantom
{
    /// <summary>
    /// Guild warehouse. Data is a FamilyWarehouseValue: how many items the guild holds and the items
    /// themselves, shown as GoodsItemRenderers. Closing raises "Return", which takes the controller
    /// back to the guild main window. "Log" asks for the allocation log (9,51) and shows it in the
    /// AllocationLogWin beside the list.
    /// </summary>
    public class ArmyWarehouse : UIItemRenderer
    {
        private UILabel mHave;
        private UIGrid mGrid;
        /// <summary>
        /// Renderers made by the last CommitData. They are kept so the next commit can destroy them
        /// first; without this, every commit would add a second set to the grid.
        /// </summary>
        private List<GameObject> mItems = new List<GameObject>();
        private ArmyGroupModel mModel;
        private AllocationLogWin mLogWin;

        protected override void Start()
        {
            mHave = UnityHelper.GetLabel(transform, "Have");
            mGrid = UnityHelper.Get<UIGrid>(transform, "ScrollView/Grid");
            EventDelegate.Add(UnityHelper.GetButton(transform, "Close").onClick, OnClose);
            mLogWin = UnityHelper.Get<AllocationLogWin>(transform, "AllocationLogWin");
            EventDelegate.Add(UnityHelper.GetButton(transform, "Log").onClick, OnLog);
            mModel = ModelManager.GetModel<ArmyGroupModel>();
            // The model is cached in mModel so that OnDestroy removes the observer from the same
            // instance it was added to.
            mModel.AddObserver("Get_give_data", OnGetGiveData);
            base.Start();
        }

        void OnDestroy()
        {
            // Skips the removal when Start never ran and mModel is still null.
            if (mModel != null)
            {
                mModel.RemoveObserver("Get_give_data", OnGetGiveData);
            }
        }

        private void OnLog()
        {
            AudioManager.PlayButtonSound();
            // This only sends the request. The window opens later, when the model notifies
            // Get_give_data and OnGetGiveData runs.
            mModel.OnGetGiveData();
        }

        private void OnGetGiveData(object data)
        {
            mLogWin.gameObject.SetActive(true);
            mLogWin.Data = data;
        }

        protected override void CommitData()
        {
            FamilyWarehouseValue value = mData as FamilyWarehouseValue;
            if (value == null)
            {
                return;
            }
            mHave.text = value.have.ToString();
            for (int i = 0; i < mItems.Count; i++)
            {
                Destroy(mItems[i]);
            }
            mItems.Clear();
            GameObject asset = AssetManager.LoadAtControls("GoodsItemRenderer");
            // With a null item list the grid stays empty, while the count label above still shows
            // value.have.
            for (int i = 0; value.itemListVO != null && i < value.itemListVO.Count; i++)
            {
                GameObject go = NGUITools.AddChild(mGrid.gameObject, asset);
                go.GetComponent<UIGoodsItemRenderer>().Data = value.itemListVO[i].ToValue();
                mItems.Add(go);
            }
            // Makes the grid lay out the newly added children on its next update.
            mGrid.repositionNow = true;
        }

        private void OnClose()
        {
            AudioManager.PlayButtonSound();
            if (eventHandler != null)
            {
                eventHandler("Return", null);
            }
        }
    }
}
