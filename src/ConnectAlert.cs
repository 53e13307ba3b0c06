using UnityEngine;

/// <summary>
/// The blocking "connecting" box (prefab Modules/Common/ConnectAlert) shown while the game waits for the server. One
/// at most: Show while it is open only brings its text forward, Hide closes it.
/// </summary>
public class ConnectAlert
{
    private static GameObject mInstance = null;

    /// <summary>
    /// Blocks touches at once. The text shows at once, or with delay only if the wait lasts longer than a second, so
    /// a quick reply does not flash it.
    /// </summary>
    public static void Show(bool delay = false)
    {
        if (mInstance == null)
        {
            GameObject asset = AssetManager.LoadAtCommon("ConnectAlert");
            if (asset == null)
            {
                return;
            }
            mInstance = Object.Instantiate(asset) as GameObject;
            mInstance.name = "ConnectAlert";
            mInstance.GetComponent<UIPanel>().depth = DepthConfig.Alert + 1;
            PopupManager.AddPopup(mInstance, true, false, null);
        }

        if (delay)
        {
            UpdateManager.GetInstance().RemoveDelayCall(ShowContent);
            UpdateManager.GetInstance().DelayCall(ShowContent, 1f);
        }
        else
        {
            ShowContent();
        }
    }

    public static void Hide()
    {
        UpdateManager.GetInstance().RemoveDelayCall(ShowContent);
        if (mInstance != null)
        {
            PopupManager.RemovePopup(mInstance, true);
            mInstance = null;
        }
    }

    private static void ShowContent()
    {
        if (mInstance != null)
        {
            UnityHelper.GetObject(mInstance, "Content").SetActive(true);
        }
    }
}
