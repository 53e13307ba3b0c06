/*
 * Shows one reward box cell. CommitData sets sprite "box_" plus the row id, and the name and point
 * cost. Clicking the cell parses the row's reward string and opens a popup; both the popup's
 * answer 1 and the cell's button raise ON_CLICK_ATTRIBUTE_BOX with the row as data.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttributeGameBoxItemRenderer : UIItemRenderer 
{
	private UISprite				mIcon;
	private UIButton 				mBtn;
	private UILabel					mLbl;

	protected override void Start()
	{
		mIcon						= UnityHelper.GetSprite(transform,"Box");

		mBtn						= UnityHelper.GetButton(transform, "Btn");
		EventDelegate.Add(mBtn.onClick, OnClickBtn);
		UILabel btnLbl				= UnityHelper.GetLabel(mBtn, "Label");
		btnLbl.text					= "[ffff00]"+"兌換";
		btnLbl.MakePixelPerfect();

		mLbl						= UnityHelper.GetLabel(transform, "Label");
		mLbl.text					= string.Empty;
		mLbl.MakePixelPerfect();

		UIEventListener.Get(gameObject).onClick = OnClickItem;
		base.Start();
	}

	private void OnClickItem(GameObject go)
	{
		XmlAttributeGameReward xml = (XmlAttributeGameReward)mData;
		// reward holds "bid,id" pairs joined by '|'; "1,100|2,5" gives two values, (bid 1, id 100)
		// and (bid 2, id 5), with num left unset.
		string[] str				= xml.reward.Split(new char[]{'|',});
		List<ResourceValue> list 	= new List<ResourceValue>();
		for(int i = 0; i < str.Length; i++)
		{
			string[] strs			= str[i].Split(new char[]{',',});
			ResourceValue value 		= new ResourceValue();
			value.bid = int.Parse(strs[0]);
			value.id				= int.Parse(strs[1]);
			list.Add(value);
		}
		RewardPopup.Show(list,new EventHandler(CloseHand), "\n使用積分兌換[00ff00]" + xml.name + "[-]有機率獲得", 95,1,"兌換");
	}
	private void CloseHand(object detail)
	{
		// Popup answer 1 counts as the exchange button; other answers only close the popup.
		if((int)detail == 1) OnClickBtn();
	}

	private void OnClickBtn()
	{
		// Nothing happens when no parent has set eventHandler.
		if(eventHandler != null)
		{
			eventHandler(AttributeGameEventType.ON_CLICK_ATTRIBUTE_BOX,mData);
		}	
	}

	protected override void CommitData()
	{
		if(mData != null)
		{
			XmlAttributeGameReward model 	= (XmlAttributeGameReward)mData;
			mIcon.spriteName				= "box_" + model.id;
			mIcon.MakePixelPerfect();
			mLbl.text						= model.name + "\n"+"[00ff00]"+"積分：" + model.exchang_num;
			mLbl.MakePixelPerfect();
		}
	}
}
