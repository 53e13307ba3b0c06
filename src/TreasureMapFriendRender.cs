/*
 * One row of the invite list. It draws either a MyFriendValue or a MyCrewInfoValue into level,
 * name and ability labels plus two buttons laid out by a grid. Invite clicks raise
 * "ClickInviteFriend" through eventHandler with the row's data for the list owner to handle, while
 * Refresh opens GrabTeamBuyPopup with that data directly.
 */
using UnityEngine;

public class TreasureMapFriendRender : UIItemRenderer
{   
    private UILabel    mLevel;
    private UILabel    mNickname;
    private UILabel    mAbility;
    private UIButton    mInvite;
    private UIButton    mRefresh;
    private UILabel     mLblStatus;
    private UIGrid mGrid;

    // Use this for initialization
    protected override void Start () 
    {
        mLevel                = UnityHelper.GetLabel(transform, "Level");
        mNickname            = UnityHelper.GetLabel(transform, "Nickname");
        mAbility            = UnityHelper.GetLabel(transform, "Ability");
        mLblStatus = UnityHelper.GetLabel(transform, "Label");
        mInvite                = UnityHelper.GetButton(transform, "Grid/Invite");
        mRefresh = UnityHelper.GetButton (transform, "Grid/Refresh");
        mGrid = UnityHelper.Get<UIGrid> (transform, "Grid");
        EventDelegate.Add(mInvite.onClick, new EventDelegate.Callback(this.OnClickInvite));
        EventDelegate.Add(mRefresh.onClick, new EventDelegate.Callback(this.OnClickRefresh));
        
        base.Start ();
    }
    
    protected override void CommitData ()
    {
        // Friend rows disable Invite when status is -1, which the model and the invite popup set
        // once a friend has been invited. The status label is shown and Refresh stays hidden.
        if (mData is MyFriendValue) {
            MyFriendValue value = mData as MyFriendValue;
            if (value != null) {
                mLevel.text = value.level.ToString ();
                mNickname.text = value.nickname;
                mAbility.text = value.btscore.ToString ();
                mInvite.isEnabled = !(value.status == -1);
                mLblStatus.gameObject.SetActive (true);
                mRefresh.gameObject.SetActive (false);
            }
        } else if (mData is MyCrewInfoValue) {
            // Crew rows disable Invite while have_call is set, and Refresh is shown exactly when
            // Invite is disabled; the status label is hidden.
            MyCrewInfoValue value = mData as MyCrewInfoValue;
            if (value != null) {
                mLevel.text = value.level.ToString ();
                mNickname.text = value.nick_name;
                mAbility.text = value.battle_num.ToString ();
                mInvite.isEnabled = !(value.have_call);
                mRefresh.gameObject.SetActive (!mInvite.isEnabled);
                mLblStatus.gameObject.SetActive(false);
            }
        }
        // Refresh may have just been shown or hidden, so the grid is told to lay out its children
        // again.
        mGrid.repositionNow = true;
    }
    
    private void OnClickInvite()
    {
        // Rows with no handler attached ignore invite clicks.
        if(eventHandler != null)
        {
            eventHandler.Invoke("ClickInviteFriend", mData);
        }
    }
    
    private void OnClickRefresh()
    {
       GrabTeamBuyPopup.Show(mData);
    }
}
