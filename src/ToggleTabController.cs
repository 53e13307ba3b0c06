/*
 * Builds tab toggles from the ToggleTab prefab. Show instantiates one tab under a parent and puts
 * it in a toggle group. It sizes the tab's normal and selected sprites and passes the caption as
 * Data, and CommitData then writes that caption into both labels. Each tab also gets a hidden
 * number flag as a child.
 */
using UnityEngine;

public class ToggleTabController : UIScriptBehaviour 
{
	private UILabel mLblNormal;
	private UILabel mLblSelect;

	private int mLabelWidth;
	
    /// <summary>
    /// Holds the toggle from the most recent Show; each call overwrites it.
    /// </summary>
    private static UIToggle mInstance = null;
	
	protected override void Start()
	{
		mLblNormal = UnityHelper.GetLabel(transform, "LabelNormal");
		mLblNormal.text = string.Empty;
		mLblSelect = UnityHelper.GetLabel(transform, "LabelSelect");
		mLblSelect.text = string.Empty;
		base.Start();
	}
	
	protected override void CommitData()
	{
		if (mData != null)
		{
			string str = (string)mData;
			// Labels are 30 narrower than the tab, so a width of 156 gives 126.
			mLblNormal.width = mLabelWidth - 30;
			mLblSelect.width = mLblNormal.width;
			mLblNormal.text = str;
			mLblSelect.text = str;
		}
	}

	public int labelWidth
	{
		get { return mLabelWidth; }
		set { mLabelWidth = value; }
	}
	
	public static UIToggle Show(Transform tran, object data,
		int group = 1, int width = 156, int height = 66)
	{
		GameObject prefab = AssetManager.LoadAtControls("ToggleTab");
		
		GameObject goToggle = Object.Instantiate(prefab) as GameObject;
		goToggle.transform.parent = tran;
		goToggle.transform.localPosition = Vector3.zero;
		goToggle.transform.localScale = Vector3.one;
		mInstance = goToggle.GetComponent<UIToggle>();
		mInstance.group = group;

		ToggleTabController ctor = goToggle.GetComponent<ToggleTabController>();
		// The width must be in place before the caption is committed, because CommitData reads it.
		ctor.labelWidth = width;
		ctor.Data = data;

		UISprite spritez = UnityHelper.GetSprite(goToggle, "SpriteNormal");
		spritez.width = width;
		spritez.height = height;

		UISprite spritey = UnityHelper.GetSprite(goToggle, "SpriteSelect");
		spritey.width = width;
		spritey.height = height;

		GameObject flag = AssetManager.LoadAtModule("NumberFlag", "City");
		GameObject flagInstance = Object.Instantiate(flag) as GameObject;
		flagInstance.name = "Flag";
		flagInstance.transform.parent = mInstance.transform;
		flagInstance.transform.localScale = Vector3.one;
		// Integer division puts the flag near the top-right corner: a 156 by 66 tab places it at
		// (68, 13).
		flagInstance.transform.localPosition = new Vector3(width / 2 - 10, height / 2 - 20);
		flagInstance.gameObject.SetActive(false);
		
		return mInstance;
	}
}
