/*
 * A short-lived popup previews one linkage skill at level 1 in a given slot and closes itself 5
 * seconds after each refresh. Show returns early in three cases: when the id is 0, when a
 * HandUpModel exists and is not in battle, or when the user's level is below the "Linkage" open
 * condition, which also shows an alert. It creates the popup once and stores the id and slot.
 * CommitData then builds the render's cell from them. Start hides the render's Replace and
 * Strengthen buttons so the preview is display-only.
 */
using UnityEngine;
public class LinkageHandUpSettingPopup : UIAutoCommitBehaviour 
{
    private static LinkageHandUpSettingPopup mInstance = null;
    private UILinkageSettingRender mItem;
    private UIButton mBtnClose;
    private int mId;
    private int mPos;
    
    protected override void Start()
    {
        GameObject prefab = AssetManager.LoadAtModule("LinkageSettingRender", "Linkage");
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(0, 90, 0);
        go.transform.localScale = Vector3.one;
        // AddScript attaches the render component, which GetComponent then fetches as its concrete
        // type.
        UIScriptBehaviour su = ScriptManager.AddScript(go, "UILinkageSettingRender");
        mItem = go.GetComponent<UILinkageSettingRender>();

        UnityHelper.GetObject(mItem.gameObject, "Replace").SetActive(false);
        UnityHelper.GetObject(mItem.gameObject, "Strengthen").SetActive(false);

        mBtnClose = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);
        base.Start();
    }

    protected override void CommitData()
    {
        LinkageCellValue v = new LinkageCellValue();
        v.pos = mPos;
        v.item = new LinkageValue();
        v.item.id = mId;
        v.item.lv = 1;
        v.item.pos = mPos;
        mItem.Data = v;
		// Each commit schedules its own 5-second close.
		UIDelayCall.Begin (gameObject, 5f, OnClickClose);
        base.CommitData();
    }

    private void OnClickClose()
    {
        PopupManager.RemovePopup(gameObject, true);
    }
    
    public static void Show(int id, int pos)
    {
        if (id == 0)
        {
            return;
        }
        HandUpModel h = ModelManager.GetModel<HandUpModel>();
        if(h != null && !h.IsInBattle)
        {
            return;
        }
        XmlOpenConditions open = XmlModel.Get<XmlOpenConditions>("Linkage");
        // For example, with open_point 20 and a user level of 15, the popup is not shown and the
        // alert appears.
        if(open != null && open.open_point > GlobalModel.GetUser().level)
        {
			LabelAlert.Show(open.name + open.point_out, null);
            return ;
        }
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("LinkageHandUpSettingPopup", "Linkage");
            GameObject go = Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(go, true, true, null);
            mInstance = go.GetComponent<LinkageHandUpSettingPopup>();
        }
        mInstance.mId = id;
        mInstance.mPos = pos;
        mInstance.InvalidNow();
    }
}
