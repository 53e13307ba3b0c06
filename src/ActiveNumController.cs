/*
 * Gift code redemption popup: it clears the input, sends the typed code to ActiveNumModel when the
 * button is pressed, and destroys itself when closed. Replies are shown by the model, not here.
 */
using UnityEngine;
using ProtoBuf;

public class ActiveNumController : Controller {
    private UILabel mTittle;
    private UILabel mLblDesc;
    private UIInput mInput;

    private UIButton mBtnClose;
    private UIButton mBtnActiveNum;

    protected override void Start() {
        mTittle = UnityHelper.GetLabel(transform, "Popup/Tittle/Label");
        mTittle.text = "禮包兌換";
        mTittle.MakePixelPerfect();
        mLblDesc = UnityHelper.GetLabel(transform, "Popup/LabelDesc");
        mLblDesc.text = "[FF9900]請輸入您的禮包兌換碼";
        mLblDesc.MakePixelPerfect();
        mInput = UnityHelper.Get<UIInput>(transform, "Popup/Input");
        mInput.value = string.Empty;

        mBtnClose = UnityHelper.Get<UIButton>(transform, "Popup/BtnPanel/CloseBtn");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mBtnActiveNum = UnityHelper.GetButton(transform, "Popup/Btn");
        EventDelegate.Add(mBtnActiveNum.onClick, OnCickBtn);

        base.Start();
    }

    private void OnClickClose() {
        Destroy(gameObject);
    }

    private void OnCickBtn() {
        AudioManager.PlayButtonSound();
        ASObject obj = new ASObject();
        // The input is sent as typed under activeNum, including an empty string if nothing was
        // entered.
        obj["activeNum"] = mInput.value;
        ActiveNumModel model = ModelManager.GetModel<ActiveNumModel>();
        model.DoGetActiveNumRequest(obj);
    }
}
