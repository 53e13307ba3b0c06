using UnityEngine;

/// <summary>
/// Edits a guild text (notice or manifesto): shows value.title and value.text in an input; confirm
/// writes the input back into value.text and hands value to the handler.
/// </summary>
public class ModifyManifestoPopup : MonoBehaviour
{
    private ModifyMainifestoValue mValue;
    private EventHandler mHandler;
    private UIInput mInput;

    void Start()
    {
        UnityHelper.GetLabel(transform, "Popup/Title").text = mValue.title;
        mInput = UnityHelper.Get<UIInput>(transform, "Popup/Input");
        mInput.value = mValue.text;
        EventDelegate.Add(UnityHelper.GetButton(transform, "Popup/Confirm").onClick, OnConfirm);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Popup/Close").onClick, Close);
    }

    private void OnConfirm()
    {
        AudioManager.PlayButtonSound();
        mValue.text = mInput.value;
        Close();
        if (mHandler != null)
        {
            mHandler(mValue);
        }
    }

    private void Close()
    {
        PopupManager.RemovePopup(gameObject);
    }

    public static void Show(ModifyMainifestoValue value, EventHandler handler)
    {
        GameObject asset = AssetManager.LoadAtModule("ModifyManifestoPopup", "ArmyGroup");
        if (asset == null)
        {
            return;
        }
        GameObject go = Instantiate(asset) as GameObject;
        ModifyManifestoPopup popup = go.GetComponent<ModifyManifestoPopup>();
        popup.mValue = value;
        popup.mHandler = handler;
        PopupManager.AddPopup(go, true, true);
    }
}
