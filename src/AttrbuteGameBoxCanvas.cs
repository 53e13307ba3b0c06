/*
 * Shows the reward box list. Start finds the grid, score label and close button; CommitData, given
 * an AttributeGameViewVO, writes the score text and rebuilds one box renderer per
 * XmlAttributeGameReward row. Box click events from the renderers are passed up through onTrigger,
 * and the close button only deactivates this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttrbuteGameBoxCanvas : UIScriptBehaviour 
{
	private UIGrid							mGrid;

	private List<GameObject>				mGame;

	private UILabel							mLblScore;

	private UIButton						mBtnClose;

	protected override void Start()
	{
		mGrid								= UnityHelper.Get<UIGrid>(transform,"Background/Grid");
		mGame								= new List<GameObject>();

		mLblScore							= UnityHelper.GetLabel(transform,"Background/Label");
		mLblScore.text						= string.Empty;
		mLblScore.MakePixelPerfect();

		mBtnClose							= UnityHelper.GetButton(transform,"Background/BtnClose");
		EventDelegate.Add(mBtnClose.onClick,OnClickClose);
		base.Start();
	}

	private void OnClickClose()
	{
		gameObject.SetActive(false);
	}

	protected override void CommitData()
	{
		if(mData != null)
		{
			AttributeGameViewVO model 			= (AttributeGameViewVO)mData;
			mLblScore.text						= "個人積分：" + model.info.score + "\n"+"[00ff00]"+"1.積分可以通過戰鬥關卡獲得\n2.寶箱可獲得結晶等資源，可點選寶箱檢視獎品";
			mLblScore.MakePixelPerfect();

			// Earlier boxes are destroyed first so repeated commits do not stack duplicate items
			// in the grid.
			for(int i = 0; i < mGame.Count; i++)
			{
				Destroy(mGame[i].gameObject);
			}
			mGame.Clear();			

			List<XmlAttributeGameReward>	list	= XmlModel.GetAll<XmlAttributeGameReward>();

			GameObject original 				= AssetManager.LoadAtModule("AttributeGameBoxItemRenderer","AttributeGame");
			for(int i = 0; i < list.Count; i++)
			{
				GameObject go					= Instantiate(original) as GameObject;
				go.transform.parent				= mGrid.transform;
				go.transform.localScale			= Vector3.one;

				AttributeGameBoxItemRenderer ig	= go.GetComponent<AttributeGameBoxItemRenderer>();
				ig.Data						    = list[i];
				ig.eventHandler					= OnClickBox;
				mGame.Add(go);
			}
			// Asks the NGUI grid to lay out the new children on its next update.
			mGrid.repositionNow					= true;
		}
	}

	private void OnClickBox(string type, object data)
	{
		if(type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_BOX)
		{
			onTrigger(AttributeGameEventType.ON_CLICK_ATTRIBUTE_BOX, data);
		}
	}
}
