/*
 * Sends the two hero exchange requests over the socket and, on a successful reply, stores the
 * parsed HeroExchangeListValue and notifies observers with null data, so listeners read the
 * HeroExchangeListValue property instead. Both replies overwrite the same stored value.
 */
using UnityEngine;


public class HeroExchangeModel : Model {
    private SocketManager mSocketManager;
    private HeroExchangeListValue mHeroExchangeListValue;

    public HeroExchangeModel() {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(2, 25,
                                         new SocketCallback(OnPutHeroIntoExchangeCallback));
        mSocketManager.RegisterCallback(2, 26,
                                         new SocketCallback(OnPutHeroExchangeCallback));
    }

    public HeroExchangeListValue HeroExchangeListValue { get { return mHeroExchangeListValue; } set { mHeroExchangeListValue = value; } }

    /// <summary>
    /// Sends message 2/25; the callback reads proc from the request it is handed, and a value of 1
    /// adds a refresh notice after observers are notified.
    /// </summary>
    public void DoPutHeroIntoExchange(int htid, int dir = 0, int proc = 0) {
        ASObject param = new ASObject();
        param["htid"] = htid;
        param["dir"] = dir;
        param["proc"] = proc;
        mSocketManager.PushMessage(2, 25, param);
    }
    private void OnPutHeroIntoExchangeCallback(ASObject response, ASObject request) {
        if (ActionResult.Check(response["actionResult"])) {
            HeroExchangeListValue = ObjectHelper.Get<HeroExchangeListValue>(response);
            NotifyAnObserver(HeroExchangeType.ON_PUT_HERO_INTO_EXCHANGE_SUCCEED, null);

            if ((int)request["proc"] == 1) {
                LabelAlert.Show("重新整理成功");
            }
        }
    }

    public void DoPutHeroExchange(int htid, int heroId) {
        ASObject param = new ASObject();
        param["htid"] = htid;
        // The hero id travels under the dir key of message 2/26.
        param["dir"] = heroId;
        mSocketManager.PushMessage(2, 26, param);
    }
    private void OnPutHeroExchangeCallback(ASObject response, ASObject request) {
        if (ActionResult.Check(response["actionResult"])) {
            HeroExchangeListValue = ObjectHelper.Get<HeroExchangeListValue>(response);
            NotifyAnObserver(HeroExchangeType.ON_PUT_HERO_EXCHANGE_SUCCEED, null);
        }
    }

}
