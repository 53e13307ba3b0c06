/*
 * Shows one text description in a popup. Show creates a single instance from the ExplainPopup
 * asset, adds a UIFullWidthAdjustor, registers it with PopupManager and passes the data, which
 * CommitData casts to a string and writes into the label.
 */
using UnityEngine;

public class ExplainPopup : UIScriptBehaviour
{
    private UIButton mBtnClose;
    private UILabel mLblDesc;

    protected override void Start()
    {
        mBtnClose = UnityHelper.Get<UIButton>(transform, "BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mLblDesc = UnityHelper.GetLabel(transform, "Desc/LabelDesc");
        mLblDesc.text = string.Empty;
        mLblDesc.MakePixelPerfect();

        base.Start();
    }

    private static ExplainPopup mInstance = null;

    private void OnClickClose()
    {
        Close();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // Data must be a string, or this cast throws.
            string desc = (string)mData;

            mLblDesc.text = desc;
            mLblDesc.MakePixelPerfect();
        }
    }

    public static ExplainPopup Show(object data)
    {
        if (mInstance == null)
        {
            GameObject asset = AssetManager.LoadAtControls("ExplainPopup");
            GameObject obj = Instantiate(asset) as GameObject;

            mInstance = obj.GetComponent<ExplainPopup>();
            obj.AddComponent<UIFullWidthAdjustor>();

            mInstance.Open();
        }

        // Repeat calls reuse the open instance and replace only its data.
        mInstance.Data = data;

        return mInstance;
    }

    public void Open()
    {
        PopupManager.AddPopup(gameObject, false, false);
    }

    public void Close()
    {
        PopupManager.RemovePopup(gameObject);
    }
}
