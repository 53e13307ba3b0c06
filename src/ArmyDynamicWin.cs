/*
 * Shows the family activity list in a scroll view with a single selected tab. Setting Data stores
 * the value and marks it dirty. The next Update then hands it to the list as a ListCollection.
 * Start sizes the scroll view's clip region to the screen's aspect.
 */
using UnityEngine;
using ProtoBuf;
public class ArmyDynamicWin : MonoBehaviour {

    private UIPanel mPanel;
    private UIListContent mListContent;
    private bool mInvalidData = false;
    private object mData = null;

    private EventHandler mCloseHandler;

    void Start()
    {
        UIGrid tab = UnityHelper.Get<UIGrid>(transform, "Menu/Tab");
        UIToggle t1 = ToggleTabController.Show(tab.transform, "幫派動態", 1, 156, 66);
        t1.value = true;
        tab.repositionNow = true;

        mPanel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        mListContent = UnityHelper.Get<UIListContent>(mPanel, "ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("FamilyDynamicItemRenderer", "ArmyGroup");

        // Example: with a design width of 720 on a 1080×1920 screen, height is 1280 - 265 = 1015,
        // w becomes 1025, and y becomes -512.5 - 15 = -527.5.
        float height = (Config.DesignWidth * Screen.height / Screen.width) - 265;
        Vector4 mPanelClipRegion;
        
        mPanelClipRegion = mPanel.baseClipRegion;
        mPanelClipRegion.w = height + 10;
        mPanelClipRegion.y = -mPanelClipRegion.w / 2 - 15;
        mPanel.baseClipRegion = mPanelClipRegion;
        mPanel.transform.localPosition = new Vector3(0, -130);
    }

    void Update()
    {
        if (mInvalidData)
        {
            mInvalidData = false;
            CommitData();
        }
    }

    public object Data
    {
        set
        {
            mData = value;
            mInvalidData = true;
        }
    }

    private void CommitData()
    {
        if (mData != null)
        {
            // With the as cast, a non-null mData that is not a ListCollection sets the provider to
            // null.
            mListContent.DataProvider = mData as ListCollection;
        }
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        if (mCloseHandler != null)
        {
            // The close callback receives the last value given to Data.
            mCloseHandler(mData);
        }
        gameObject.SetActive(false);
    }

    public EventHandler CloseHandler
    {
        set
        {
            mCloseHandler = value;
        }
    }


}
