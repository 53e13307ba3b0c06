/*
 * A full-screen list for choosing which equipment to forge. Show creates a single popup holding
 * the list data and the close handler, and CommitData binds that data to a list of forge equipment
 * rows. A row's "ChooseForgeEquip" event passes the chosen item to the handler before the popup is
 * destroyed.
 */
using UnityEngine;

public class ForgeEquipListPopup : UIAutoCommitBehaviour
{
    #region 成员变量
    private UIButton mBack;
    private UIPanel mListPanel;
    private UIListContent mListContent;
    protected EventHandler CloseHandler;

    private ListCollection mData;
    #endregion

    #region 成员变量
    private static ForgeEquipListPopup mInstance = null;
    #endregion
    protected override void Start()
    {
        InitView();
        InitEvent();

        base.Start();
    }

    private void InitView()
    {
        mListPanel = UnityHelper.Get<UIPanel>(transform,"ScrollPanel");
        mListContent = mListPanel.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ForgeEquipListItemRenderer","ForgeEquip");
        mListContent.eventHandler = OnChooseForgeEquipEventHandler;
        mBack = UnityHelper.GetButton(transform, "Top/Back");

        Vector4 v4 = mListPanel.baseClipRegion;
        // The clip height is the real screen height minus 231, and the centre moves down by half
        // of that. The visible area therefore starts at the panel origin and extends downward:
        // with RealHeight 960 the height is 729 and the centre y is -364.5.
        v4.w = Config.RealHeight - 120 - 105 - 36 + 30;
        v4.y = -v4.w / 2;
        mListPanel.baseClipRegion = v4;
    }

    private void InitEvent()
    {
        EventDelegate.Add(mBack.onClick, OnClickBack);
    }
    /// <summary>
    /// An existing popup keeps its first data and handler; later calls only reach InvalidNow.
    /// </summary>
    public static void Show(ListCollection data, EventHandler closeHandler = null, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("ForgeEquipListPopup","ForgeEquip");
            GameObject popup = Instantiate(prefab) as GameObject;
            popup.name = "ForgeEquipListPopup";
            popup.transform.parent        = parent;
            popup.transform.localScale    = Vector3.one;
            popup.transform.localPosition = Vector3.zero;

            mInstance = popup.GetComponent<ForgeEquipListPopup>();
            mInstance.mData = data;
            mInstance.CloseHandler = closeHandler;
        }

        mInstance.InvalidNow();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mListContent.DataProvider = mData;
        }
    }

    private void OnClickBack()
    {
        Close();
    }    

    /// <summary>
    /// Backing out clears the handler without calling it, so the caller is told nothing.
    /// </summary>
    private void Close()
    {
        CloseHandler = null;
        Destroy(gameObject);
    }

    private void OnChooseForgeEquipEventHandler(string type, object data)
    {
        if (type == "ChooseForgeEquip")
        {
            if (CloseHandler != null)
            {
                CloseHandler(data);
            }
            Close();
        }
    }

}
