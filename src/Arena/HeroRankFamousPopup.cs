/*
 * Shows the famous-hall list in one popup instance held in a static field. Show loads and
 * instantiates the prefab only when no instance is held, then stores the list on the instance and
 * calls InvalidNow, after which CommitData passes the list to the controller under "FamousView".
 * Closing removes the popup through PopupManager, and destruction clears the model's famous-hall
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Arena
{
    /// <summary>
    /// 英雄排位 获取英雄排名弹出框
    /// </summary>
    public class HeroRankFamousPopup : UIAutoCommitBehaviour
    {

        private HeroRankFamousContrller mHeroRankFamousContrller;
        private List<HeroRankFamousItemValue> mList;

        /// <summary>
        /// 弹出窗口实例
        /// </summary>
        private static HeroRankFamousPopup mInstance = null;

        protected override void Start()
        {

            mHeroRankFamousContrller = UnityHelper.Get<HeroRankFamousContrller>(transform, "FamousView");
            EventDelegate.Add(UnityHelper.GetButton(transform, "Close").onClick, OnClose);
            base.Start();
        }

        protected override void CommitData()
        {
            // The list reaches the child controller only here, so an entry is shown only after
            // Show has triggered a commit.
            mHeroRankFamousContrller.Data = mList;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void OnClose()
        {
            PopupManager.RemovePopup(gameObject, true);
        }

        void OnDestroy()
        {
            ModelManager.GetModel<HeroRankModel>().ListHeroRankFamous = null;
        }

        /// <summary>
        /// 显示名人堂内容
        /// </summary>
        /// <param name="list">名人堂列表</param>
        /// <param name="parent">父节点</param>
        public static void Show(List<HeroRankFamousItemValue> list, Transform parent)
        {
            if (mInstance == null)
            {
                GameObject prefab = AssetManager.LoadAtModule("HeroRankFamousPopup", "HeroRank");
                GameObject go = GameObject.Instantiate(prefab) as GameObject;

                PopupManager.AddPopup(go, true, false, parent);
                // Shifts the popup down by half of Config.RealHeight from its parent's origin.
                go.transform.localPosition = new Vector3(0, -Config.RealHeight / 2);

                mInstance = go.GetComponent<HeroRankFamousPopup>();
            }

            // When an instance is already held, a second Show only replaces the list and
            // refreshes; no new popup is created.
            mInstance.mList = list;

            mInstance.InvalidNow();
        }
    }
}
