/*
 * Shows a full-screen popup loaded from the Formation module's prefab. Show parents it under the
 * first UIRoot, scales it to 0.9 on wide aspects and enlarges the shadow to compensate. Back runs
 * the close handler with 1 and then destroys the popup.
 */
using UnityEngine;

public class FormationDesignPopup : MonoBehaviour
{
	public UIButton buttonBack;
	public UISprite shadow;
	private CloseEventHandler mCloseHandler;
	/// <summary>
	/// Holds the most recently shown popup.
	/// </summary>
	private static FormationDesignPopup mInstance = null;

	// Use this for initialization
	void Start()
	{
		// Start runs after Show has returned, so Show relies on the prefab's own shadow reference.
		buttonBack = UnityHelper.GetButton(transform, "Back");
		shadow = UnityHelper.GetSprite(transform, "Shadow");
		AddEvent();
	}

	// Update is called once per frame
	void Update()
	{

	}

	private void AddEvent()
	{
		EventDelegate.Add(buttonBack.onClick, OnClickClose);
	}

	public CloseEventHandler CloseHandler
	{
		set { this.mCloseHandler = value; }
	}

	public static void Show(CloseEventHandler closeHandler =null)
	{
		GameObject prefab = AssetManager.LoadAtModule("FormationDesignPopup", "Formation");
		if (prefab == null)
		{
			return;
		}

		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = UIRoot.list[0].transform;
		go.transform.localPosition = new Vector3(0.0f, 0f, 0);
		go.transform.localRotation = Quaternion.identity;

		if (Config.Aspect > 0.7f)
		{
			go.transform.localScale = Vector3.one * 0.9f;
		}
		else
		{        
			go.transform.localScale = Vector3.one;
		}

		mInstance = go.GetComponent<FormationDesignPopup>();
        mInstance.CloseHandler = closeHandler;

		if (Config.Aspect > 0.7f)
		{
			// Dividing by 0.9 cancels the 0.9 scale: a height of 1280 becomes about 1422 locally,
			// which still covers 1280 on screen.
			mInstance.shadow.height = (int)(Config.RealHeight / 0.9f);
			mInstance.shadow.width = (int)(Config.RealWidth / 0.9f);
		}
		else
		{
			mInstance.shadow.height = (int)Config.RealHeight;
			mInstance.shadow.width = (int)Config.RealWidth;
		}
	}


    private void OnClickClose()
    {
        if (mCloseHandler != null)
            mCloseHandler(1u);
		GameObject.Destroy(this.gameObject);
    }
}
