/*
 * Shows a grid of filter buttons, marks the current choice and reports the clicked one. mData is
 * the current filter index, and CommitData shows the flag sprite at that position in the button
 * array. A click reports the button's label text and the number in its name, then hides the popup.
 */
using UnityEngine;

public class UIStoneFilterPopup : UIScriptBehaviour
{
	private UIButton[] mButtons;
	
	private GameObject[] mFlags;
	protected override void Start()
	{
		GameObject gridGO = UnityHelper.GetObject(transform, "Grid");
		mButtons = gridGO.GetComponentsInChildren<UIButton>();
		mFlags = new GameObject[mButtons.Length];
		
		for(int i = 0;i < mButtons.Length;i++)
		{
			mFlags[i] = UnityHelper.GetObject(mButtons[i], "Sprite");
			mFlags[i].SetActive(false);
			EventDelegate.Add(mButtons[i].onClick, OnClickButton);
		}
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		int type = (int)mData;
		for(int i = 0;i < mFlags.Length;i++)
		{
			mFlags[i].SetActive( i == type ); 
		}
	}
	
	private void OnClickButton()
	{
		UIButton button = UIButton.current;
		// The index comes from the button name, so "Button3" gives 3. It matches the flags only
		// when the names follow child order.
		int index = int.Parse(button.name.Replace("Button",string.Empty));
		UILabel label = button.GetComponentInChildren<UILabel>();
		if(onTrigger != null)
		{
			onTrigger(label.text, index);
		}
		gameObject.SetActive(false);
	}
}
