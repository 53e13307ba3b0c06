/*
 * Shows the player's level, nickname, silver and gold in a small header. Start records this object
 * in the static mInstance, subscribes to GlobalModel's "UpdateUserAfter" notification and calls
 * InvalidNow; the notification handler calls InvalidNow again. CommitData copies the fields from
 * GlobalModel.User. The static Show and Hide toggle whichever instance started last, and do
 * nothing before any instance has started.
 */
using UnityEngine;

public class SubUserController : UIAutoCommitBehaviour {
    public UILabel level;
    public UILabel nickname;
    public UILabel silverCoin;
    public UILabel goldCoin;
    private GlobalModel mGlobalModel;
    static GameObject mInstance = null;
    protected override void Start() {
        mInstance = gameObject;

        mGlobalModel = ModelManager.GetModel<GlobalModel> ();		
		mGlobalModel.AddObserver("UpdateUserAfter" , new NotificationObserver(OnUpdateUser));
		
		base.Start ();
        InvalidNow();
	}
	
	void OnDestroy() {
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateUserAfter", new NotificationObserver(OnUpdateUser));
        }
	}
	
	private void OnUpdateUser (object data) {
		InvalidNow ();
	}
	
	protected override void CommitData() {
        UserValue user = mGlobalModel.User;
        XmlHero hero = XmlModel.Get<XmlHero>(user.hero_id);

        // The labels stay unchanged when the user's hero_id has no XmlHero entry.
        if (hero != null)
        {
            nickname.text = user.nickname;
            level.text = user.level.ToString();
            silverCoin.text = user.silver.ToString();
            goldCoin.text = user.gold.ToString();
        }
	}

    public static void Show()
    {
        if (mInstance != null)
        {
            mInstance.SetActive(true);
        }
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.SetActive(false);
        }
    }
}
