/*
 * Requests the presents data over the socket, keeps the parsed reply in heroPresentsValue,
 * notifies observers with null data, and builds the reward list for the view on request.
 */
using UnityEngine;
/// <summary>
/// 英雄转生抽将系统
/// </summary>
public class HeroPresentsModel : Model {
    private SocketManager mSocketManager;
    public PresentsValue heroPresentsValue;
    public ListCollection presentsRewardCollection;

    public HeroPresentsModel() {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(24, 19,
                                         new SocketCallback(GetHeroPresentsDataCallback));
    }

    /// <summary>
    /// 获得抽将数据
    /// </summary>
    private void GetHeroPresentsDataCallback(ASObject response, ASObject request) {
        if (ActionResult.Check(response["actionResult"])) {
            heroPresentsValue = ObjectHelper.Get<PresentsValue>(response);
            NotifyAnObserver(HeroPresentsType.GET_HERO_PRESNETS_VALUE_SUCCEED, null);
        }
    }

    /// <summary>
    /// Needs a reply to have been parsed first. Each call clears the previous collection, so any
    /// list still bound to it is emptied, then builds a new one from can_get_reward.
    /// </summary>
    public ListCollection GetPresentsRewardCollection() {
        if (presentsRewardCollection != null) {
            presentsRewardCollection.Clear();
            presentsRewardCollection = null;
        }

        presentsRewardCollection = new ListCollection();
        ResourceValue[] canGet = heroPresentsValue.can_get_reward.ToArray();
        foreach (ResourceValue resource in canGet) {
            presentsRewardCollection.Add(resource);
        }
        return presentsRewardCollection;
    }

    public void DoGetHeroPresents() {
        // Sends message 24/19 with no parameters; the reply arrives in
        // GetHeroPresentsDataCallback.
        mSocketManager.PushMessage(24, 19, null);
    }
}
