/*
 * Builds the festival reward list from the model's list reply and keeps each row's claim state in
 * step with claim replies. Start wires up the list and subscribes to both model events before it
 * sends the list request, so the first reply is not missed. Clicking a row's reward claims its
 * templeId, and the claim reply sets that row's flag to 2 and redraws it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Festival activity screen: one FestivalAcitvityItemRenderer row per reward of the list reply,
/// each with a claim button that follows the row's flag.
/// </summary>
public class FestivalActivityController : Controller
{
    private FestivalActivityModel mModel;
    private UIListContent mListContent;
    /// <summary>
    /// Holds one ASObject per reward row; the claim reply searches it for the row to update, so it
    /// has to be the list's DataProvider.
    /// </summary>
    private ListCollection mCollection = new ListCollection();

    protected override void Start()
    {
        mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mListContent.ItemRenderer = Load("FestivalAcitvityItemRenderer");
        mListContent.eventHandler = OnClickReward;
        mListContent.itemSize = 200;

        mModel = ModelManager.GetModel<FestivalActivityModel>();
        mModel.AddObserver("GetFestivalActivityListResult", OnGetListResult);
        mModel.AddObserver("GetFestivalActivityRewardResult", OnGetRewardResult);
        mModel.DoGetFestivalActivityListRequest();
        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetFestivalActivityListResult", OnGetListResult);
            mModel.RemoveObserver("GetFestivalActivityRewardResult", OnGetRewardResult);
        }
        base.OnDestroy();
    }

    private void OnClickReward(string type, object data)
    {
        if (type == "clickReward")
        {
            // The row data is the ASObject built in OnGetListResult, and its templeId names the
            // reward to claim.
            mModel.DoGetFestivalActivityRewardRequest((string)(data as ASObject)["templeId"]);
        }
    }

    private void OnGetListResult(object data)
    {
        mCollection.Clear();
        foreach (FestivalActivityItemVO vo in (data as FestivalActivityVO).list)
        {
            ArrayList rewards = new ArrayList();
            foreach (ResourceValue value in vo.reward)
            {
                rewards.Add(value.ToValue());
            }
            ASObject item = new ASObject();
            item["templeId"] = vo.templeId;
            item["round"] = vo.round;
            item["rewardList"] = rewards;
            item["flag"] = vo.flag;
            mCollection.Add(item);
        }
        mListContent.DataProvider = mCollection;
    }

    private void OnGetRewardResult(object data)
    {
        for (int i = 0; i < mCollection.Count; i++)
        {
            ASObject item = mCollection[i] as ASObject;
            // data is the templeId that the model read back from the claim request; every row with
            // that id is set to 2 and redrawn, so duplicate ids all update.
            if ((string)item["templeId"] == (string)data)
            {
                item["flag"] = 2;
                mListContent.DataProvider.UpdateItem(item);
            }
        }
    }
}
