/*
 * Fixed-text notice whose single button hides it and sends DoChooseYesterdayAttRequest with a
 * type_id of 5 through HellBattleModel.
 */
using UnityEngine;

public class HellBattleStartController : UIScriptBehaviour {

    private UILabel mLbl;

    private UIButton mBtn;

    protected override void Start() {
        mLbl = UnityHelper.GetLabel(transform,"Canvas/Label");
        mLbl.text = "您昨天勇闖監獄成功進入排行榜\n前20名，因此沒有初始屬性加成";
        mLbl.MakePixelPerfect();

        mBtn = UnityHelper.GetButton(transform,"Canvas/Btn");
        EventDelegate.Add(mBtn.onClick,OnClickBtn);

        base.Start();
    }
    private void OnClickBtn() {
        // Hidden before the request is sent, so the notice closes whatever the response.
        gameObject.SetActive(false);
        var model = ModelManager.GetModel<HellBattleModel>();

        ASObject args = new ASObject();
        args["type_id"] = 5;

        model.DoChooseYesterdayAttRequest(args);
    }
    }
