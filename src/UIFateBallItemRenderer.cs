/*
 * Renders one fate ball. CommitData sizes it for its slot and shows the lit or unlit icon of the
 * fate level in ball_id, or nothing if that level has no usable entry. FateBallTranform and
 * OnFinish carry out this ball's part of a ring rotation: resize to the next slot's size, then
 * move ball_pos down one slot, wrapping 0 to 6 and unlighting the ball, and commit the data again.
 * FateController reads XmlFate to decide whether a click can level up.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFateBallItemRenderer : UIItemRenderer {

	private int mFateBallPos;

	private XmlFate mXmlFate;
	
	private UIWidget mWidgetDisable;
	
	private UIWidget mWidgetNormal;

	private TweenWidth mTweenWidth1;

	private TweenWidth mTweenWidth2;

	private TweenHeight mTweenHeight1;

	private TweenHeight mTweenHeight2;

	public UILabel fateName;

	public UISprite fateDisable;

	public UISprite fateNormal;

	protected override void Start () {

		mWidgetDisable = fateDisable.GetComponent<UIWidget>();

		mWidgetNormal = fateNormal.GetComponent<UIWidget>();

		base.Start ();
	}

	protected override void CommitData()
	{

		FateBallValue ballVal = (FateBallValue)mData;

		mFateBallPos = ballVal.ball_pos;

		List<XmlFate> xmlList = XmlModel.GetAll<XmlFate>();

		mXmlFate = XmlModel.Get<XmlFate>(ballVal.ball_id);

		fateDisable.height = (int)GetFateBallSize(ballVal.ball_pos);

		fateDisable.width= (int)GetFateBallSize (ballVal.ball_pos);

		fateNormal.height = (int)GetFateBallSize(ballVal.ball_pos);

		fateNormal.width= (int)GetFateBallSize (ballVal.ball_pos);

		// A ball is blank when its id has no entry, lies below the first table entry's level, or
		// maps to level 0.
		if(mXmlFate == null || ballVal.ball_id < xmlList[0].fate_level || mXmlFate.fate_level == 0){

			fateDisable.gameObject.SetActive(false);
			
			fateNormal.gameObject.SetActive(false);

			fateName.text = null;
		}
		else if(mXmlFate != null){

			fateNormal.spriteName = mXmlFate.fate_icon;

			fateDisable.spriteName = mXmlFate.fate_icon + "_disable";

			// Levels below the user's fate_lv count as lit even if ball_status was false.
			if(ballVal.ball_id < GlobalModel.GetUser().fate_lv){

				ballVal.ball_status = true;

			}

			if(ballVal.ball_status){

				fateName.text = mXmlFate.name;

				fateDisable.gameObject.SetActive(false);
				
				fateNormal.gameObject.SetActive(true);

			}else{

				fateName.text = mXmlFate.name;

				fateDisable.gameObject.SetActive(true);
				
				fateNormal.gameObject.SetActive(false);

			}

		}
	}

	/// <summary>
	/// Sizes run 80, 80, 110, 130, 110, 80, 80 across slots 0 to 6, largest at the centre; any
	/// other slot gives 0.
	/// </summary>
	private float GetFateBallSize(int pos){

		float width = 0F;

		switch(pos){
			
		case 0 :
			
			width = 80;
			
			break;
			
		case 1:
			
			width = 80;
			
			break;
			
		case 2:
			
			width = 110;
			
			break;
			
		case 3:
			
			width = 130;
			
			break;
			
		case 4:
			
			width = 110;

			break;
			
		case 5 :
			
			width = 80;

			break;
			
		case 6:
			
			width = 80;
			
			break;
		}

		return width;

	}
	

	public void FateBallTranform(){



		// Targets the size of the slot one to the left; the ball wrapping out of slot 0 asks for
		// slot -1 and so gets 0.
		int size = (int)GetFateBallSize(mFateBallPos - 1);


		if(fateDisable.gameObject.activeSelf){

			mTweenWidth1 = TweenWidth.Begin(mWidgetDisable,0.3f,size);
			
			mTweenHeight1 = TweenHeight.Begin(mWidgetDisable,0.3f,size);
		}


		if(fateNormal.gameObject.activeSelf){
			
			mTweenWidth2 = TweenWidth.Begin(mWidgetNormal,0.3f,size);
			
			mTweenHeight2 = TweenHeight.Begin(mWidgetNormal,0.3f,size);
		}

		// Only one tween gets the OnFinish callback, the normal sprite's in preference; with
		// neither sprite active, OnFinish runs at once.
		if(mTweenHeight2){

			mTweenHeight2.AddOnFinished(OnFinish);

		}else if(mTweenHeight1){

			mTweenHeight1.AddOnFinished(OnFinish);

		}else{

			OnFinish();
		}





	}

	public void OnFinish(){


		FateBallValue ballVal = (FateBallValue)mData;

		Destroy(mTweenHeight2);

		Destroy(mTweenHeight1);

		Destroy(mTweenWidth1);

		Destroy(mTweenWidth2);

		// Slot 0 wraps to slot 6 and is marked unlit; every other slot drops by one.
		if(mFateBallPos == 0){

			mFateBallPos = 6;

			ballVal.ball_status = false;

		}else{

			mFateBallPos --;

		}
		
		ballVal.ball_pos = mFateBallPos;
		
		mData = ballVal;
		
		Data = mData;

		
	}

	public XmlFate XmlFate{
		
		get{ 
			
			return mXmlFate;
			
		}
	}
}
