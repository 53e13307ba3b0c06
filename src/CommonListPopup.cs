using UnityEngine;

/// <summary>
/// A titled list to choose from (prefab Modules/Controls/CommonListPopup), e.g. the crystals or treasures to insert.
/// Its rows are the given module's item renderer over the given data. The first event a row raises closes the popup
/// and is handed to the handler with the row's data; the close button closes it without a choice.
/// </summary>
public class CommonListPopup : MonoBehaviour
{
    private TypeEventHandler mHandler;

    /// <summary>
    /// Opens the list under parent. renderer is the item renderer prefab in Modules/module.
    /// </summary>
    public static void Show(ListCollection data, TypeEventHandler handler, Transform parent, string renderer, string module, string title)
    {
        GameObject asset = AssetManager.LoadAtControls("CommonListPopup");
        if (asset == null)
        {
            return;
        }

        GameObject go = Instantiate(asset) as GameObject;
        go.name = "CommonListPopup";
        CommonListPopup popup = go.GetComponent<CommonListPopup>();
        popup.mHandler = handler;

        UnityHelper.GetLabel(go, "Popup/Title").text = title;
        EventDelegate.Add(UnityHelper.GetButton(go, "Popup/Close").onClick, popup.Close);

        UIListContent list = UnityHelper.Get<UIListContent>(go, "Popup/ScrollView/List");
        list.ItemRenderer = AssetManager.LoadAtModule(renderer, module);
        list.eventHandler = popup.OnItemEvent;
        list.DataProvider = data;

        PopupManager.AddPopup(go, true, true, parent);
    }

    private void OnItemEvent(string type, object data)
    {
        TypeEventHandler handler = mHandler;
        Close();
        if (handler != null)
        {
            handler(type, data);
        }
    }

    private void Close()
    {
        mHandler = null;
        PopupManager.RemovePopup(gameObject, true);
    }
}
