/*
 * Lets the guild choose one pattern entry for each of four parts and save the choice. The entries
 * and their isSelected flags live in the model's four part lists, and the window only draws the
 * list of the current part, mPart. Checking a tab switches mPart and redraws. Clicking a row moves
 * the selection within that part, reports it to the model and redraws. Save reads all four lists,
 * including parts never shown.
 */
using UnityEngine;
using System.Collections.Generic;
using AssetBundles;

namespace Phantom
{
    /// <summary>
    /// Guild formation design: four part tabs ("Tab/Part1".."Tab/Part4"), each listing the
    /// XmlPattern entries of that part from the model; one entry per part is selected. Data is the
    /// list of part 1 and arrives after each "Init_Army_Pattern_success". Save sends the four
    /// selected ids.
    /// </summary>
    public class ArmyPatternDesignWin : UIItemRenderer
    {
        private ArmyGroupModel mModel;
        /// <summary>
        /// One toggle per part at index part - 1; every slot is null until Start runs.
        /// </summary>
        private UIToggle[] mTabs = new UIToggle[4];
        private UIGrid mGrid;
        private GameObject mRowPrefab;
        private List<GameObject> mRows = new List<GameObject>();
        private int mPart = 1;

        protected override void Start()
        {
            mModel = ModelManager.GetModel<ArmyGroupModel>();
            mGrid = UnityHelper.Get<UIGrid>(transform, "ScrollView/Grid");
            mRowPrefab = AssetManager.LoadAtModule("ArmyPatternItem", "ArmyGroup");
            for (int i = 0; i < mTabs.Length; i++)
            {
                // part is a new local on each pass, so each handler keeps its own part number.
                int part = i + 1;
                mTabs[i] = UnityHelper.Get<UIToggle>(transform, "Tab/Part" + part);
                EventDelegate.Add(mTabs[i].onChange, delegate()
                {
                    // onChange also fires for the tab being unchecked; only the newly checked one
                    // switches the part and redraws.
                    if (mTabs[part - 1].value)
                    {
                        mPart = part;
                        ShowPart();
                    }
                });
            }
            EventDelegate.Add(UnityHelper.GetButton(transform, "Save").onClick, OnSave);
            base.Start();
        }

        protected override void CommitData()
        {
            // The data's content is never read; its arrival only redraws the current part from the
            // model's lists.
            if (mData != null)
            {
                ShowPart();
            }
        }

        private ListCollection GetPartList(int part)
        {
            switch (part)
            {
                case 2: return mModel.armyPatternPartTypeListCollection2;
                case 3: return mModel.armyPatternPartTypeListCollection3;
                case 4: return mModel.armyPatternPartTypeListCollection4;
            }
            // Any part other than 2, 3 or 4 gets the part 1 list.
            return mModel.armyPatternPartTypeListCollection1;
        }

        private void ShowPart()
        {
            for (int i = 0; i < mRows.Count; i++)
            {
                Destroy(mRows[i]);
            }
            mRows.Clear();
            ListCollection list = GetPartList(mPart);
            foreach (ArmyPatternPartItemValue item in list)
            {
                GameObject row = NGUITools.AddChild(mGrid.gameObject, mRowPrefab);
                UnityHelper.GetLabel(row, "Name").text = item.pattern.name;
                UnityHelper.GetSprite(row, "Icon").spriteName = item.pattern.pic;
                // The mark comes from the model's isSelected flag, so a selection shows again when
                // its part is revisited.
                UnityHelper.GetObject(row, "Select").SetActive(item.isSelected);
                ArmyPatternPartItemValue value = item;
                UIEventListener.Get(row).onClick = delegate(GameObject go) { OnSelect(list, value); };
                mRows.Add(row);
            }
            mGrid.repositionNow = true;
        }

        private void OnSelect(ListCollection list, ArmyPatternPartItemValue value)
        {
            foreach (ArmyPatternPartItemValue item in list)
            {
                // Compared by reference: only the clicked entry stays selected, and every other
                // entry of this part is cleared.
                item.isSelected = item == value;
            }
            mModel.RecordPatternPartChange(value.pattern.part_id, value.pattern.id);
            ShowPart();
        }

        private void OnSave()
        {
            AudioManager.PlayButtonSound();
            string[] ids = new string[4];
            for (int part = 1; part <= 4; part++)
            {
                // A part with no selected entry sends 0; if several are selected, the last one in
                // the list wins. Selections 3, none, 7 and 12 send "3,0,7,12".
                ids[part - 1] = "0";
                foreach (ArmyPatternPartItemValue item in GetPartList(part))
                {
                    if (item.isSelected)
                    {
                        ids[part - 1] = item.pattern.id.ToString();
                    }
                }
            }
            mModel.DoArmyPatternBuild(string.Join(",", ids));
        }

        /// <summary>
        /// Back to the first part, so the window opens on it next time.
        /// </summary>
        public void resetToggle()
        {
            mPart = 1;
            // Before Start the mTabs slots are null, so only mPart is reset then.
            if (mTabs[0] != null)
            {
                mTabs[0].value = true;
            }
        }
    }
}
