/*
 * One buff offer row. CommitData shows the buff's name from the numeric table, its percentage
 * bonus and its star value. The button is enabled only when cc is non-zero. Pressing it raises
 * ClickBuff with the row's data to the parent's handler.
 */
using UnityEngine;

public class HellBattleWinBuffItemRenderer : UIItemRenderer {

    private UILabel mLbl;

    private UIButton mBtn;

    private UILabel mStar;

    /// <summary>
    /// Event name the parent controller compares against to recognise a buff click.
    /// </summary>
    public static string ClickBuff = "onClickBuff";

    protected override void Start() {
        mLbl = UnityHelper.GetLabel(transform,"Label");
        mLbl.text = string.Empty;
        mBtn = UnityHelper.GetButton(transform,"Btn");
        EventDelegate.Add(mBtn.onClick,OnClickBtn);

        mStar = UnityHelper.GetLabel(transform,"LabelStar/Sprite/Label");
        mStar.text = string.Empty;
        base.Start();
    }
    private void OnClickBtn() {
        if(eventHandler != null) {
            eventHandler(ClickBuff,mData);
        }
    }
    protected override void CommitData() {
        if(mData != null) {
            var buff = (HellBattleWinBuffVO)mData;
            var cell = XmlModel.Get<XmlNumericBaseCell>(buff.type);

            // The name goes on the first line and the bonus on the second: a value of 5 shows
            // "+5%".
            mLbl.text = "[f8e406]" + cell.display_st + "\n[01fd30]+" + buff.value + "%";
            mLbl.MakePixelPerfect();

            mStar.text = buff.star.ToString();
            mStar.MakePixelPerfect();

            // A cc of 0 disables the button. Any other value, including a negative one, enables
            // it.
            if(buff.cc == 0) {
                mBtn.isEnabled = false;
            } else {
                mBtn.isEnabled = true;
            }
        }
    }
    }
