using UnityEngine;

/// <summary>
/// Modal message box (prefab Modules/Common/Alert) with a title, a message and one or two buttons. Clicking a button
/// closes it and calls the close handler with the button's value: 1 for the confirm button (OK / YES), 2 for the
/// other one (NO). Every Show opens a new box above all popups.
/// </summary>
public class Alert : MonoBehaviour
{
    /// <summary>
    /// Button sets (flags) of Show; a set's flag is also the detail its button reports.
    /// </summary>
    public const uint OK = 1;
    public const uint YES = 1;
    public const uint NO = 2;
    public const uint OK_CANCEL = OK | NO;
    public const uint YESNO = YES | NO;

    private UILabel mYesLabel;
    private UILabel mNoLabel;
    private CloseEventHandler mHandler;

    /// <summary>
    /// Text of the confirm button.
    /// </summary>
    public string LabelYes
    {
        set { mYesLabel.text = value; }
    }

    /// <summary>
    /// Text of the second button.
    /// </summary>
    public string LabelNo
    {
        set { mNoLabel.text = value; }
    }

    /// <summary>
    /// Opens a box. buttons is OK (one button) or OK_CANCEL / YESNO (two). data is not used. Returns null if the
    /// prefab does not load.
    /// </summary>
    public static Alert Show(string message, string title = "", uint buttons = OK, object data = null, CloseEventHandler handler = null)
    {
        GameObject asset = AssetManager.LoadAtCommon("Alert");
        if (asset == null)
        {
            return null;
        }

        GameObject go = Instantiate(asset) as GameObject;
        go.name = "Alert";
        Alert alert = go.GetComponent<Alert>();
        alert.Open(message, title, buttons, handler);
        return alert;
    }

    private void Open(string message, string title, uint buttons, CloseEventHandler handler)
    {
        mHandler = handler;
        UnityHelper.GetLabel(transform, "Title").text = title;
        UnityHelper.GetLabel(transform, "Message").text = message;

        UIButton yes = UnityHelper.GetButton(transform, "YesButton");
        UIButton no = UnityHelper.GetButton(transform, "NoButton");
        mYesLabel = UnityHelper.GetLabel(yes, "Label");
        mNoLabel = UnityHelper.GetLabel(no, "Label");
        yes.gameObject.SetActive((buttons & YES) != 0);
        no.gameObject.SetActive((buttons & NO) != 0);
        EventDelegate.Add(yes.onClick, delegate() { Close(YES); });
        EventDelegate.Add(no.onClick, delegate() { Close(NO); });

        GetComponent<UIPanel>().depth = DepthConfig.Alert;
        PopupManager.AddPopup(gameObject, true, true, null);
    }

    private void Close(uint detail)
    {
        // The handler is taken first, so a second click in the same frame does not call it again.
        CloseEventHandler handler = mHandler;
        mHandler = null;
        PopupManager.RemovePopup(gameObject, true);
        if (handler != null)
        {
            handler(detail);
        }
    }
}
