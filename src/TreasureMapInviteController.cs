/*
 * Popup that lists invite candidates under two toggles: friends from TreasureMapModel and family
 * crew from GrabPearlModel. Start subscribes to both models. A toggle change requests a list the
 * first time it is viewed and reuses the cached list afterwards. Each reply replaces the layout's
 * DataProvider and shows a label when the list is empty. Row invite clicks send DoInvite for
 * friends or DoJoin for crew, and later replies update the matching rows in place; OnDestroy
 * removes all four observers.
 */
using UnityEngine;

public class TreasureMapInviteController : UIScriptBehaviour
{   
    private UIListLayout    mLayout;
    private UILabel            mLabel;
    
    private UIToggle        mToggleFriend;
    private UIToggle        mToggleFamily;

    private TreasureMapModel mModel;
    private GrabPearlModel  mGrabPearlModel;
    /// <summary>
    /// The friend list is requested only once per popup; the family list uses a null check on
    /// mListFamily for the same purpose.
    /// </summary>
    private bool mIsInit = false;
    
    private System.Collections.Generic.List<MyFriendValue> mListFriend;
    private System.Collections.Generic.List<MyCrewInfoValue> mListFamily;
    
    // Use this for initialization
    protected override void Start () 
    {
         mLabel = UnityHelper.GetLabel (transform, "Center/Label");
        mLayout = UnityHelper.Get<UIListLayout>(transform, "Center/ScrollView/Layout");
        
        mLayout.EventHandler = OnInviteFriend;
        
        mToggleFriend = UnityHelper.Get<UIToggle>(transform, "Center/ToggleFriend");
        mToggleFamily = UnityHelper.Get<UIToggle>(transform, "Center/ToggleFamily");
        
        EventDelegate.Add (mToggleFriend.onChange, new EventDelegate.Callback(this.OnChangeToggle));
        EventDelegate.Add (mToggleFamily.onChange, new EventDelegate.Callback(this.OnChangeToggle));
        
        mModel = ModelManager.GetModel<TreasureMapModel>();
        mModel.AddObserver("GetFriendSucceed", OnGetFriendSucceed);
        mModel.AddObserver ("InviteSucceed", OnInviteSucceed);
        mGrabPearlModel = ModelManager.GetModel<GrabPearlModel> ();
        mGrabPearlModel.AddObserver ("Get_grab_gradon_info", OnGetGrabPearlSucceed);
        mGrabPearlModel.AddObserver ("GrabTeam_Buy_Result", OnGrabtearBuyResult);
        
        UIButton close = UnityHelper.GetButton (transform, "Center/Close");
        EventDelegate.Add(close.onClick, new EventDelegate.Callback(this.OnClickClose));
        
        base.Start ();
    }
    
    /// <summary>
    /// Both models outlive this popup, so each subscription made in Start is removed here, guarded
    /// by null in case Start never ran.
    /// </summary>
    protected void OnDestroy()
    {
        if(mModel != null)
        {
            mModel.RemoveObserver("GetFriendSucceed", OnGetFriendSucceed);
            mModel.RemoveObserver("InviteSucceed", OnInviteSucceed);
            mModel = null;
        }
        if (mGrabPearlModel != null) {
            mGrabPearlModel.RemoveObserver ("Get_grab_gradon_info", OnGetGrabPearlSucceed);
            mGrabPearlModel.RemoveObserver ("GrabTeam_Buy_Result", OnGrabtearBuyResult);
            mGrabPearlModel = null;
        }
    }
    
    /// <summary>
    /// Finds every row whose user_id equals the reply's cuser_id, with no early exit, then clears
    /// have_call and calls UpdateItem. Each matching row then re-renders with Invite enabled and
    /// Refresh hidden.
    /// </summary>
    private void OnGrabtearBuyResult(object data)
    {
        ASObject value = (ASObject)data;
        int user_id = (int)value ["cuser_id"];
        for (int i = 0; i < mLayout.DataProvider.Count; i ++) {
            MyCrewInfoValue cv = (MyCrewInfoValue)mLayout.DataProvider [i];
            if (user_id == cv.user_id) {
                cv.have_call = false;
                mLayout.DataProvider.UpdateItem (cv);
            }
        }
    }
    private void OnGetFriendSucceed(object data)
    {
        mListFriend = data as System.Collections.Generic.List<MyFriendValue>;
        
        // The row prefab is loaded once on first use and shared by the friend and family lists.
        if(mLayout.ItemRenderer == null)
        {
            mLayout.ItemRenderer = AssetManager.LoadAtModule("TreasureMapFriendRender", "TreasureMap");
        }
        
        mLayout.DataProvider = new ListCollection(mListFriend);
        mLabel.gameObject.SetActive (mListFriend.Count == 0);

    }
    
    /// <summary>
    /// The model sends the invited id as the payload. The first matching friend gets status -1 and
    /// is redrawn with its Invite button disabled.
    /// </summary>
    private void OnInviteSucceed(object data)
    {
        int userid = (int)data;
        ListCollection source = mLayout.DataProvider;
        
        for(int i=0; i<source.Count; ++i)
        {
            MyFriendValue friend = source[i] as MyFriendValue;
            if(friend != null && friend.user_id == userid)
            {
                friend.status = -1;
                source.UpdateItem(friend);
                break;
            }
        }

    }
    
    private void OnGetGrabPearlSucceed(object data){
        GrabPearlValue value = data as GrabPearlValue;
        mListFamily = value.crew_list;
        if (mLayout.ItemRenderer == null) {
            mLayout.ItemRenderer = AssetManager.LoadAtModule ("TreasureMapFriendRender", "TreasureMap");
        }
        
        mLayout.DataProvider = new ListCollection (mListFamily);
        mLabel.gameObject.SetActive (mListFamily.Count == 0);
    }
    
    private void OnInviteFriend(string type, object data)
    {
        if(type == "ClickInviteFriend")
        {
            // Any data that is not a MyFriendValue is treated as a crew row and sent as DoJoin
            // with the model's fuben and team ids and the crew user_id as the invite id. A nonzero
            // invite id makes the model's JoinCallback skip its own team check.
            if (data is MyFriendValue) {
                MyFriendValue friend = data as MyFriendValue;
                mModel.DoInvite (friend.user_id);
            } else {
                MyCrewInfoValue mci = data as MyCrewInfoValue;
                mModel.DoJoin (mModel.FubenID, mModel.TeamID, mci.user_id);
            } 
            
        } else if (type == "ClickRefreshFriend") {
            GrabPearlModel gpm = ModelManager.GetModel<GrabPearlModel> ();
            // The request carries only cuser_id, taken from whichever row type was clicked.
            ASObject asb = new ASObject ();
            if (data is MyFriendValue) {
                MyFriendValue friend = data as MyFriendValue;
                asb ["cuser_id"] = friend.user_id;
            } else {
                MyCrewInfoValue mci = data as MyCrewInfoValue;
                asb ["cuser_id"] = mci.user_id;
            }
            gpm.DoGrabTeamBuyRequest (asb);
        }
    }

    private void OnClickClose()
    {
        Destroy(gameObject);
    }
    /// <summary>
    /// Both toggles share this handler, and the branch follows whichever one is on. When neither is
    /// on, nothing changes.
    /// </summary>
    private void OnChangeToggle(){
        if (mToggleFriend.value) {
            if(!mIsInit)
            {
                mModel.DoGetFriend();
                mIsInit = true;
            }
            else if (mListFriend != null)
            {
                mLayout.DataProvider = new ListCollection(mListFriend);
                mLabel.gameObject.SetActive (mListFriend.Count == 0);
            }
        }else if (mToggleFamily.value) {
            if (mListFamily == null) {
                // The family list is fetched only until a reply has filled mListFamily; after that
                // the cached list is shown again.
                mGrabPearlModel.DoGetGrabGradonInfo(0);
            } else {
                mLayout.DataProvider = new ListCollection(mListFamily);
                mLabel.gameObject.SetActive (mListFamily.Count == 0);
            }
            
        }
    }
}
