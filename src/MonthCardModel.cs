/*
 * Talks to the server about month cards on module 25: command 12 loads the state, 13 claims a
 * reward and 14 buys a card. Each Do method pushes a request, and the registered callback checks
 * the ActionResult before notifying observers by name. A successful load sends the parsed
 * MonthCardValue with Open_month_pay. A successful claim sends Get_month_pay_reward_succ with no
 * data. A buy reloads the state whether it succeeds or fails.
 */
using UnityEngine;

public class MonthCardModel : Model
{
    private SocketManager mSocketManager;

    public MonthCardModel()
    {
        mSocketManager = SocketManager.GetInstance();

        mSocketManager.RegisterCallback(25, 12, OpenMonthPayCallback, true);
        mSocketManager.RegisterCallback(25, 13, GetMonthPayRewardCallback, true);
        mSocketManager.RegisterCallback(25, 14, BuyMonthPayCallback, true);
    }

    #region DoOpenMonthPay
    private void OpenMonthPayCallback(ASObject response, ASObject request) {
        // The load reply keeps its ActionResult under actionResult, while the claim and buy
        // replies are read as a whole.
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, false, true)) {
            MonthCardValue value = ObjectHelper.Get<MonthCardValue>(response);
            NotifyAnObserver("Open_month_pay", value);
        } else if (result.status == 0) {
            LabelAlert.Show(result.msg);
        }
    }

    public void DoOpenMonthPay() {
        ASObject request = new ASObject();
        mSocketManager.PushMessage(25, 12, request);
    }
    #endregion

    #region DoGetMonthPayReward
    private void GetMonthPayRewardCallback(ASObject response, ASObject request) {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(result, false, true)) {
            NotifyAnObserver("Get_month_pay_reward_succ", null);
        } else if (result.status == 0) {
            LabelAlert.Show(result.msg);
        }
    }

    public void DoGetMonthPayReward(int type) {
        ASObject request = new ASObject();
        request["type"] = type;
        mSocketManager.PushMessage(25, 13, request);
    }
    #endregion

    #region DoBuyMonthPay
    private void BuyMonthPayCallback(ASObject response, ASObject request) {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        // Unlike the other two callbacks, this check passes only two arguments.
        if (ActionResult.Check(result, false)) {
            LabelAlert.Show("購買成功");
            DoOpenMonthPay();
        } else {
            // The state is reloaded on failure as well, so the screen is redrawn from the server's
            // current values either way.
            DoOpenMonthPay();
            // Any failure except status 99902 tells observers to open the recharge prompt.
            if (result.status != 99902) {
                NotifyAnObserver("To_recharge", null);
            }
        }
    }

    public void DoBuyMonthPay(int type) {
        ASObject request = new ASObject();
        request["type"] = type;
        mSocketManager.PushMessage(25, 14, request);
    }
    #endregion
}
