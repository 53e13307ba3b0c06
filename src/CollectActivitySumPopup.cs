/*
 * A single shared popup that shows one panel for each inner list of CollectActivitySumValue
 * entries, laid out in a grid. Show builds the popup from its prefab on the first call, registers
 * it with PopupManager and then assigns Data. Later calls reuse the same instance and only replace
 * the data. CommitData reads mData, destroys the panels built last time and instantiates a fresh
 * set under the grid. Close removes the popup through PopupManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectActivitySumPopup : UIScriptBehaviour
{
    private UIGrid mGrid;
    private List<GameObject> mGame;
    private UIButton mBtnClose;

    // 全局引用
    private static CollectActivitySumPopup mInstance = null;

    protected override void Start()
    {
        mGrid = UnityHelper.Get<UIGrid>(transform, "Background/Canvas/Pnl/Grid");
        // Created here, so CommitData depends on Start having run before it loops over mGame.
        mGame = new List<GameObject>();
        mBtnClose = UnityHelper.GetButton(transform, "Background/Canvas/BtnClose");
        EventDelegate.Add(mBtnClose.onClick, new EventDelegate.Callback(OnClickClose));
        base.Start();
    }

    private void OnClickClose()
    {
        Close();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // Each inner list becomes one panel. For example, three inner lists give three
            // HeroBuffSumPanel instances, each holding one list.
            List<List<CollectActivitySumValue>> collectActivitySumValues = mData as List<List<CollectActivitySumValue>>;
            // Old panels are destroyed before the rebuild; without this, every data update would
            // stack a second set of panels in the grid.
            for (int i = 0; i < mGame.Count; i++)
            {
                Destroy(mGame[i].gameObject);
            }
            mGame.Clear();
            for (int i = 0; i < collectActivitySumValues.Count; i ++)
            {
                GameObject obj = AssetManager.LoadAtModule("HeroBuffSumPanel", "HeroBuff");
                GameObject ui = Instantiate(obj) as GameObject;
                // The panel is parented to the grid first, and then its scale and position are
                // reset so the grid controls where it sits.
                ui.transform.parent = mGrid.transform;
                ui.transform.localScale = Vector3.one;
                ui.transform.localPosition = Vector3.zero;
                CollectActivitySumCanvas collectActivitySumCanvas = ui.GetComponent<CollectActivitySumCanvas>();
                collectActivitySumCanvas.Data = collectActivitySumValues[i];
                mGame.Add(ui);
            }
            // The grid lays out its children again only after all new panels are attached.
            mGrid.repositionNow = true;
        }
    }

    public static CollectActivitySumPopup Show(object data)
    {
        // 如果没有, 则创建
        if (mInstance == null)
        {
            GameObject obj = AssetManager.LoadAtModule("CollectActivitySumCanvas", "CollectActivity");
            GameObject ui = Instantiate(obj) as GameObject;          

            mInstance = ui.GetComponent<CollectActivitySumPopup>();

            ui.AddComponent<UIFullWidthAdjustor>();
            // 打开窗口
            mInstance.Open();
        }

        // 赋值、更新
        mInstance.Data = data;

        return mInstance;
    }

    //打开窗口
    public void Open()
    {
        PopupManager.AddPopup(gameObject, false, false, null);
    }

    // 关闭窗口
    public void Close()
    {
        PopupManager.RemovePopup(gameObject, true);
    }
}
