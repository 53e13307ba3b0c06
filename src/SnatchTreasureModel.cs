using System.Collections.Generic;

/// <summary>
/// Treasure snatch (module "SnatchTreasure"). 16,1 lists the treasure fragments the player can
/// snatch; 16,2 the players to snatch one fragment from; 16,4 composes a treasure of its fragments;
/// 16,6 is the reply of a one-key (auto) snatch run, one entry per attempt.
/// </summary>
public class SnatchTreasureModel : Model
{
    /// <summary>
    /// The last fragment list; null until it has been loaded.
    /// </summary>
    public SnatchTreasureValue snatchTreasureValue;

    private SocketManager mSocketManager;
    private ListCollection mOneKeyRewardList = new ListCollection();

    public SnatchTreasureModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(16, 1, OnGetFragmentList, true);
        mSocketManager.RegisterCallback(16, 2, OnGetIndianaList, true);
        mSocketManager.RegisterCallback(16, 4, OnFragmentSynthesis, true);
        mSocketManager.RegisterCallback(16, 6, OnOneKeySnatch, true);
    }

    private void OnGetFragmentList(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            snatchTreasureValue = ObjectHelper.Get<SnatchTreasureValue>(response);
            NotifyAnObserver("get_fragment_list_succeed", snatchTreasureValue);
        }
    }

    private void OnGetIndianaList(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            NotifyAnObserver("get_indiana_list_succeed", ObjectHelper.Get<SnatchTreasureIndianaListValue>(response));
        }
    }

    private void OnFragmentSynthesis(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            NotifyAnObserver("fragment_synthesis_succeed", request["treaid"]);
        }
    }

    private void OnOneKeySnatch(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            List<SnatchTreasureOneKeyRewardItemValue> list = ObjectHelper.Get<List<SnatchTreasureOneKeyRewardItemValue>>(response["listvo"]);
            mOneKeyRewardList = new ListCollection(list);
        }
    }

    /// <summary>
    /// type: the treasure kind to list (1 = the first, the one the city and guide use);
    /// treaid: one treasure only, 0 for all.
    /// </summary>
    public void DoGetFragmentList(int type, int treaid)
    {
        ASObject request = new ASObject();
        request["type"] = type;
        request["treaid"] = treaid;
        mSocketManager.PushMessage(16, 1, request);
    }

    /// <summary>
    /// The players who hold the fragment (get_indiana_list_succeed).
    /// </summary>
    public void DoGetIndianaList(int fragmentid)
    {
        ASObject request = new ASObject();
        request["fragmentid"] = fragmentid;
        mSocketManager.PushMessage(16, 2, request);
    }

    /// <summary>
    /// Composes the treasure of its fragments (fragment_synthesis_succeed with the treasure id).
    /// </summary>
    public void DoFragmentSynthesis(int treaid)
    {
        ASObject request = new ASObject();
        request["treaid"] = treaid;
        mSocketManager.PushMessage(16, 4, request);
    }

    /// <summary>
    /// The attempts of the last one-key snatch (SnatchTreasureOneKeyRewardItemValue).
    /// </summary>
    public ListCollection GetOneKeyRewardList()
    {
        return mOneKeyRewardList;
    }
}
