/*
 * Renders one button in a popup's button row from an ASObject held in mData, whose "type" entry
 * picks the label text. For "Replace", an optional "change" entry also shows or hides a corner
 * number flag. Start finds the label and button, hooks the click, and builds that flag hidden
 * under this object; CommitData then sets the text and flag. A click plays the button sound and
 * passes the same mData back through eventHandler as "ClickPopupBtn", so the owner learns which
 * type was pressed.
 */
using UnityEngine;
public class PopupBtnItemRendererController : UIItemRenderer
{
    private UILabel mLblBtn;
    private UIButton mBtn;
    private GameObject mFlag;//新装备数量extra，右上角数字 new

    #region implement of MonoBehaviour
    protected override void Start()
    {
        mLblBtn = UnityHelper.GetLabel(transform, "Label");
        mBtn = UnityHelper.GetButton(transform, "Button");
        EventDelegate.Add(mBtn.onClick, new EventDelegate.Callback(OnClickBtn));

        //增加按钮右上角角标
        UISprite widget = mBtn.GetComponent<UISprite>();
        GameObject go = AssetManager.LoadAtModule("NumberFlag", "City");
        GameObject newGo = Instantiate(go) as GameObject;
        newGo.name = "NumberFlag";
        newGo.transform.parent = transform;
        newGo.transform.localScale = Vector3.one;
        // Places the flag near the top right of the button sprite: for a 200×80 sprite it lands at
        // (94, 70).
        newGo.transform.localPosition = new Vector3(widget.width / 2 - 6, widget.height - 10, 0);
        mFlag = newGo;
        mFlag.gameObject.SetActive(false);

        base.Start();
    }
    #endregion

    #region event handler
    private void OnClickBtn()
    {
        AudioManager.PlayButtonSound();
        eventHandler("ClickPopupBtn", mData);
    }
    #endregion

    protected override void CommitData()
    {
        base.CommitData();

        ASObject aso = (ASObject)mData;
        string btnType = (string)aso["type"];

        // Types are checked one after another; a type not listed here leaves the label text as it
        // already was.
        if (btnType == "Back")
        {
            mLblBtn.text = "返回";
        }
        if (btnType == "Confirm")
        {
            mLblBtn.text = "確定";
        }
        if (btnType == "DropSearch")
        {
            mLblBtn.text = "檢視掉落";
        }
        if (btnType == "Forge")
        {
            mLblBtn.text = "精煉";
        }
        if (btnType == "Refine")
        {
            mLblBtn.text = "精煉";
        }
        if (btnType == "Relive")
        {
            mLblBtn.text = "進階";
        }
        if (btnType == "Replace")
        {
            mLblBtn.text = "更換";

            // Without a "change" key, the flag keeps whatever state it already had.
            if (aso.ContainsKey("change"))
            {
                bool flag = (bool)aso["change"];
                if (flag)
                {
                    mFlag.gameObject.SetActive(true);
                }
                else
                {
                    mFlag.gameObject.SetActive(false);
                }
            }
        }
        if (btnType == "Strengthen")
        {
            mLblBtn.text = "強化";
        }
        if (btnType == "Setdown")
        {
            mLblBtn.text = "卸下";
        }
    }
}
