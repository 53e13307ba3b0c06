/*
 * Popup that lists crew members who can be invited to a team. Show creates a single instance from
 * the ArmyGroup prefab; Start then subscribes to GrabPearlModel and ArmyGroupModel and requests
 * crew info, and the reply fills the list. Picking a row sends a team join request. A
 * TEAM_JOIN_SUCCEED notification, Hide or the close button removes both observers and destroys the
 * popup.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 邀请码弹框显示脚本
/// </summary>
public class ArmyGroupCopyInvitePopup : UIScriptBehaviour
{
    /// <summary>
    /// Set by Show so that repeated calls reuse the open popup instead of creating another.
    /// </summary>
    private static ArmyGroupCopyInvitePopup mInstance = null;
    private UIListLayout mLayout;
    private UILabel mLabel;

    private List<MyCrewInfoValue> mListFamily;

    private ListCollection mListCollection;
    private GrabPearlModel mGrabPearlModel;
    private ArmyGroupModel mArmyGroupModel;
    private string mTeamID;
    protected override void Start()
    {
        mLayout = UnityHelper.Get<UIListLayout>(transform, "ScrollView/Layout");
        mLayout.EventHandler = OnInviteFriend;
        mLabel = UnityHelper.GetLabel(transform, "Background/Label");
        mLabel.text = "當前沒有可邀請的幫派成員";
        EventDelegate.Add(UnityHelper.GetButton(transform, "Background/Close").onClick, OnClickClose);

        mGrabPearlModel = ModelManager.GetModel<GrabPearlModel>();
        mGrabPearlModel.AddObserver("Get_grab_gradon_info", OnGetGrabPearlSucceed);
        mGrabPearlModel.DoGetGrabGradonInfo(0);

        mArmyGroupModel = ModelManager.GetModel<ArmyGroupModel>();
        mArmyGroupModel.AddObserver("TEAM_JOIN_SUCCEED", OnTeamJoinSucceed);
        base.Start();
    }

    protected override void CommitData()
    {

    }

    /// <summary>
    /// 成功获取
    /// </summary>
    /// <param name="data"></param>
    private void OnGetGrabPearlSucceed(object data)
    {
        // The collection is reused and cleared on each reply. The current user is left out, so
        // three crew members including the user give two rows and hide the empty label, while a
        // list with only the user shows it.
        if (mListCollection == null)
        {
            mListCollection = new ListCollection();
        }
        mListCollection.Clear();
        GrabPearlValue inviteCode = data as GrabPearlValue;
        mListFamily = inviteCode.crew_list;

        if (mLayout.ItemRenderer == null)
        {
            // The row renderer is loaded from the TreasureMap module only once, on the first
            // reply.
            mLayout.ItemRenderer = AssetManager.LoadAtModule("TreasureMapFriendRender", "TreasureMap");
        }

        if (mListFamily != null && mListFamily.Count > 0)
        {
            for (int i = 0; i < mListFamily.Count; i++)
            {
                if (mListFamily[i].user_id != GlobalModel.GetUser().id)
                {
                    mListCollection.Add(mListFamily[i]);
                }
            }
        }
        mLayout.DataProvider = mListCollection;
        mLabel.gameObject.SetActive(mListCollection.Count <= 0);
    }

    private void OnTeamJoinSucceed(object data)
    {
        OnClickClose();
    }

    private void OnClickClose()
    {
        if (mGrabPearlModel != null)
        {
            mGrabPearlModel.RemoveObserver("Get_grab_gradon_info", OnGetGrabPearlSucceed);
        }

        if (mArmyGroupModel != null)
        {
            mArmyGroupModel.RemoveObserver("TEAM_JOIN_SUCCEED", OnTeamJoinSucceed);
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// 邀请玩家
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    private void OnInviteFriend(string type, object data)
    {
        MyCrewInfoValue value = data as MyCrewInfoValue;
        // The join request uses the model's TeamID together with the chosen row's user_id.
        mArmyGroupModel.OnTeamJoin(mArmyGroupModel.TeamID, value.user_id);
    }

    public static void Show(string teamID, Transform parent = null)
    {
        // The prefab is loaded only when there is no instance; each call stores the team id and
        // asks the existing popup to refresh.
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("ArmyGroupCopyInvitePopup", "ArmyGroup") as GameObject;
            GameObject game = Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(game, false, false, parent);
            mInstance = game.GetComponent<ArmyGroupCopyInvitePopup>();
        }
        mInstance.mTeamID = teamID;
        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.OnClickClose();
        }
    }
}
