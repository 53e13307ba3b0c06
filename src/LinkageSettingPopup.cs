/*
 * Shows a short-lived, read-only preview of one linkage skill in a given slot. Show gates on the
 * feature's unlock level, creates the popup once and keeps it as a static singleton, then stores
 * the id and slot and requests a refresh. CommitData builds a level-1 cell for the shared setting
 * renderer and schedules the popup to close itself after five seconds.
 */
using UnityEngine;

public class LinkageSettingPopup : UIAutoCommitBehaviour
{
    private UILinkageSettingRender mItem;

    private UIButton mBtnClose;
    
    private int mId;

    private int mPos;

    /// <summary>
    /// Shared instance, so repeated Show calls reuse one popup instead of stacking new ones.
    /// </summary>
    private static LinkageSettingPopup mInstance = null;

    #region MonoBehaviour
    protected override void Start()
    {
        // The setting renderer is reused here. Its Replace and Strengthen buttons are hidden
        // because the preview takes no action.
        GameObject prefab = AssetManager.LoadAtModule("LinkageSettingRender", "Linkage");
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = base.transform;
        go.transform.localPosition = new Vector3(0, 90, 0);
        go.transform.localScale = Vector3.one;
        ScriptManager.AddScript(go, typeof(UILinkageSettingRender).Name);
        this.mItem = go.GetComponent<UILinkageSettingRender>();
        UnityHelper.GetObject(this.mItem.gameObject, "Replace").SetActive(false);
        UnityHelper.GetObject(this.mItem.gameObject, "Strengthen").SetActive(false);

        this.mBtnClose = UnityHelper.GetButton(this.transform, "Close");
        EventDelegate.Add(this.mBtnClose.onClick, this.OnClickClose);

        base.Start();
    }

    protected override void CommitData()
    {
        // The preview always shows the skill at level 1, whatever level the player has.
        LinkageCellValue data = new LinkageCellValue();
        data.pos = this.mPos;
        data.item = new LinkageValue();
        data.item.id = mId;
        data.item.lv = 1;
        data.item.pos = mPos;
        this.mItem.Data = data;

        // Auto-close timer. The close button dismisses the popup sooner.
        UIDelayCall.Begin(this.gameObject, 5f, new EventDelegate.Callback(() =>
        {
            this.OnClickClose();
        }));

        base.CommitData();
    }
    #endregion

    #region Event Handler
    private void OnClickClose()
    {
        PopupManager.RemovePopup(this.gameObject, true);
    }
    #endregion

    #region Public Function
    public static void Show(int id,int pos)
    {
        // An id of 0 means there is nothing to preview, so no popup is opened.
        if (id == 0)
        {
            return;
        }

        XmlOpenConditions xmlSystem = XmlModel.Get<XmlOpenConditions>("Linkage");
        // When the open condition exists and the user is below its required level, the unlock hint
        // is shown instead of the popup.
        if ((xmlSystem != null) && xmlSystem.open_point > GlobalModel.GetUser().level)
        {
            LabelAlert.Show(xmlSystem.name + xmlSystem.point_out, null); 
            return;
        }

        if (mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("LinkageSettingPopup", "Linkage");
            GameObject popup = Instantiate(go) as GameObject;
            PopupManager.AddPopup(popup, true, true, null);
            mInstance = popup.GetComponent<LinkageSettingPopup>();
        }

        mInstance.mId = id;
        mInstance.mPos = pos;
        // The new id and pos only reach the renderer through the refresh that InvalidNow starts.
        mInstance.InvalidNow();
    }
    #endregion
}
