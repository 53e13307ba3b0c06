/*
 * Lists pending invites and lets the player accept or drop them one at a time, or clear them all.
 * The list layout shows CityModel.Invites and reports row actions to OnTriggerEvent. Start
 * subscribes to join success on the treasure map model and to the invite count reply on the city
 * model, and OnDestroy unsubscribes from both. A successful join, Clear or Close destroys the
 * popup.
 */
using UnityEngine;

public class CityInvitePopup : UIScriptBehaviour
{
    private UIListLayout mLayout;
    private UILabel mTimes;

    private CityModel mCityModel;
    private TreasureMapModel mTreasureMapModel;

    private ListCollection mDataProvider;
    protected override void Start()
    {
        mTreasureMapModel = ModelManager.GetModel<TreasureMapModel>();
        mTreasureMapModel.AddObserver("JoinSucceed", OnJoinSucceed);
        mLayout = UnityHelper.Get<UIListLayout>(transform,"ScrollView/Layout");
        mLayout.EventHandler = OnTriggerEvent;
        mLayout.ItemRenderer = AssetManager.LoadAtModule("CityInviteRender","City");
        mTimes = UnityHelper.GetLabel(transform, "Label");

        mCityModel = ModelManager.GetModel<CityModel>();
        // The observer is added before the request, so a reply that arrives during the call still
        // updates the label.
        mCityModel.AddObserver("GetInviteTimesSucceed",OnGetTimesSucceed);
        mCityModel.DoGetInviteTimes();

        mDataProvider = mCityModel.Invites;
        mLayout.DataProvider = mDataProvider;

        var clearBtn = UnityHelper.GetButton(transform, "Clear");
        var closeBtn = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(clearBtn.onClick,new EventDelegate.Callback(OnClickClear));
        EventDelegate.Add(closeBtn.onClick, new EventDelegate.Callback(OnClickClose));
        base.Start();
    }

    void OnDestroy()
    {
        if (mTreasureMapModel != null)
        {
            mTreasureMapModel.RemoveObserver("JoinSucceed", OnJoinSucceed);
            mTreasureMapModel = null;
        }

        if (mCityModel != null)
        {
            mCityModel.RemoveObserver("GetInviteTimesSucceed", OnGetTimesSucceed);
            mCityModel = null;
        }
    }

    /// <summary>
    /// Every row event removes that invite from the list. Only "Confirm" also sends a join request,
    /// so any other event just drops the row.
    /// </summary>
    private void OnTriggerEvent(string type, object data)
    {
        var item = data as CityInviteValue;
        if (type == "Confirm")
        {
            mTreasureMapModel.DoJoin(item.wealth_id,item.team_id,0);
        }
        mDataProvider.Remove(data);
        // When the last invite is gone, the model is told to hide invites.
        if (mDataProvider.Count == 0)
        {
            mCityModel.NotifyAnObserver("HideInvite",null);
        }
        
    }

    /// <summary>
    /// A confirmation message is shown, every invite is removed, observers are told to hide invites
    /// and the popup closes.
    /// </summary>
    private void OnClickClear()
    {
        LabelAlert.Show("拒絕成功");
        mDataProvider.Clear();
        mCityModel.NotifyAnObserver("HideInvite", null);
        OnClickClose();
    }

    private void OnClickClose()
    {
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// A successful join closes the popup, whatever invites are left.
    /// </summary>
    private void OnJoinSucceed(object data)
    {
        DestroyImmediate(gameObject);
    }

    private void OnGetTimesSucceed(object data)
    {
        var obj = data as ASObject;
        int curNum = (int)obj["curnum"];
        int maxNum = (int)obj["maxnum"];
        // This shows the invites still allowed, so curnum 2 and maxnum 5 display as 3/5.
        mTimes.text = "受邀次數：" + (maxNum - curNum) + "/" + maxNum;
    }
}
