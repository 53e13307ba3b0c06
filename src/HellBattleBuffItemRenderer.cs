/*
 * Renders one bonus option: its attribute name, looked up by option type, and its percentage. A
 * press of its button is passed to the handler with the option itself.
 */
using UnityEngine;

public class HellBattleBuffItemRenderer : UIItemRenderer
{
    /// <summary>
    /// This is the event name sent with a button press. HellBattleBuffController checks for it
    /// before it reads the payload.
    /// </summary>
    public static string ClickBuff = "onClickBuff";

    private UILabel mLbl;
    private UIButton mBtn;

    protected override void Start()
    {
        mLbl = UnityHelper.GetLabel(transform, "Label");
        mLbl.text = string.Empty;

        mBtn = UnityHelper.GetButton(transform, "Btn");
        EventDelegate.Add(mBtn.onClick, OnClickBtn);

        base.Start();
    }

    private void OnClickBtn()
    {
        if (eventHandler != null)
        {
            // It passes mData, so the handler gets the HellBattleProperty that was assigned to
            // this item.
            eventHandler(ClickBuff, mData);
        }
    }

    protected override void CommitData()
    {
        HellBattleProperty pro = (HellBattleProperty)mData;
        // The type is mapped to a numeric cell id: 0→11, 1→12, 2→16, 3→17. Any other type leaves
        // the id at 0.
        int id = 0;
        if (pro.type == 0)
        {
            id = 11;
        }

        if (pro.type == 1)
        {
            id = 12;
        }

        if (pro.type == 2)
        {
            id = 16;
        }

        if (pro.type == 3)
        {
            id = 17;
        }
        XmlNumericBaseCell itemCell = XmlModel.Get<XmlNumericBaseCell>(id);
        mLbl.text = "[f8e406]" + itemCell.display_st + "\n[01fd30]+" + pro.value + "%";
        mLbl.MakePixelPerfect();

    }
}
