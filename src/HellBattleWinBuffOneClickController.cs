/*
 * A popup that lets the player spend stars on temporary buffs, with one option per row, and sends
 * the choices to the model. Show creates a single instance and hands it data. CommitData then
 * builds four property labels, fills the list from quick_view, and preselects every 9-star option,
 * charging each one to the model's UseStar. Row clicks come back as ClickBuffSelect into Handler,
 * which swaps a row's old charge for the new one in both mChooseList and UseStar. OnConfirm turns
 * mChooseList into an id:star string for DoChooseConsume.
 */
using UnityEngine;
using System.Collections.Generic;

public class HellBattleWinBuffOneClickController : UIScriptBehaviour
{
	public TypeEventHandler	eventHandler;
	private	UILabel				mLblCopy;
	private	UILabel				mLblSum;
	private	UILabel				mLblLeft;
	private	UILabel				mLblDesc;
	
	private	UIPanel				scrollView;
	private	UIButton			mConfirm;
	private	UIGrid				mGridLbl;
	private	List<GameObject>	mGameLbl;
	/// <summary>
	/// Only Show assigns this field, so at most one popup is created while it is non-null.
	/// </summary>
	private	static HellBattleWinBuffOneClickController mInstance = null;
	/// <summary>
	/// Holds one entry per quick_view id, with the star cost currently charged against
	/// mModel.UseStar for that id.
	/// </summary>
	private	List<HellChooseValue> mChooseList;		//选中的加成
	private	UIListContent	mListContent;
	private	ListCollection	mListCollection;
	private	HellBattleModel	mModel;
	protected override void Start ()
	{
		mModel = ModelManager.GetModel<HellBattleModel>();
		
		UITexture mTextture = UnityHelper.Get<UITexture>(transform,"Background");
		// The height is at least 960, so a real height of 800 still gives 960.
		mTextture.height = Mathf.Max((int)Config.RealHeight,960);
		mTextture.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f, 0f);
		scrollView=UnityHelper.Get<UIPanel>(transform, "ScrollView");
		//主要是滚动区域的显示
		Vector4 regin = new Vector4();
		Vector4 tmpregin = scrollView.baseClipRegion;
		regin.x = tmpregin.x;
		regin.z = tmpregin.z;
		// The clip height is the screen height less 545. On a 1136-high screen the region is 591
		// tall and centred at y = -295.5.
		regin.w = Config.RealHeight - 550f + 5f;
		regin.y = -regin.w / 2f;

		scrollView.baseClipRegion = regin;
		
		mListContent=scrollView.GetComponentInChildren<UIListContent>();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("HellBattleWinBuffOneClickGrid", "HellBattle");
		// Events raised by the grid rows come back through Handler.
		mListContent.eventHandler = new TypeEventHandler(Handler);
		
		UISprite mBuffBg = UnityHelper.GetSprite(transform, "BuffBg");
		mBuffBg.height = (int)Config.RealHeight - 430;
		
		UILabel mLblTittle = UnityHelper.GetLabel(transform, "Canvas/LabelTittle");
		mLblTittle.text = "[f8e406]闖關狀態";
		mLblTittle.MakePixelPerfect();
		
		mLblCopy = UnityHelper.GetLabel(transform, "Canvas/LabelCopy");
		mLblCopy.text = string.Empty;
		
		UILabel mLblSumT = UnityHelper.GetLabel(transform, "Canvas/LabelSum");
		mLblSumT.text = "[f8e406]共得";
		mLblSumT.MakePixelPerfect();
		
		mLblSum = UnityHelper.GetLabel(transform, "Canvas/LabelSum/Sprite/Label");
		mLblSum.text = string.Empty;
		
		UILabel mLblLeftT = UnityHelper.GetLabel(transform, "Canvas/LabelLeft");
		mLblLeftT.text = "[f8e406]剩餘";
		mLblLeftT.MakePixelPerfect();
		
		mLblLeft = UnityHelper.GetLabel(transform, "Canvas/LabelLeft/Sprite/Label");
		mLblLeft.text = string.Empty;
		
		mGridLbl = UnityHelper.Get<UIGrid>(transform, "Canvas/Grid");
		mGameLbl = new List<GameObject>();
		
		mLblDesc=UnityHelper.GetLabel(transform,"Canvas/LabelDesc");
		mLblDesc.text="消耗星星，使上陣英雄獲得臨時屬性加成";
		mLblDesc.MakePixelPerfect();
		
		mConfirm = UnityHelper.GetButton(transform, "Confirm");
		EventDelegate.Add(mConfirm.onClick, OnConfirm);
		
		// Both lists are created before base.Start is called, and CommitData adds to both.
		mChooseList=new List<HellChooseValue>();	//选择加成集合初始化
		mListCollection=new ListCollection();		//列表集合初始化
		
		base.Start ();
	}
	
	protected override void CommitData()
	{
		HellBattleVO mTmp = (HellBattleVO)mData;
		// Labels from an earlier commit are removed first, so repeated commits don't stack extra
		// labels.
		DestroyLbl();
		
		// Builds one label for each of the fixed property types 11, 12, 16 and 17, in that order.
		for (int i = 0; i < 4; i++)
		{
			GameObject mTmpPrefab = AssetManager.LoadAtModule("HellBattleLabel", "HellBattle") as GameObject;
			GameObject mTmpLabel = Instantiate(mTmpPrefab) as GameObject;
			
			mTmpLabel.transform.parent = this.mGridLbl.transform;
			mTmpLabel.transform.localScale = Vector3.one;
			mTmpLabel.transform.localPosition = Vector3.zero;
			
			HellBattleLabel mHellBattleLbl = mTmpLabel.GetComponent<HellBattleLabel>();
			
			HellBattleProperty mProperty = new HellBattleProperty();
			if(i==0)mProperty.type=11;
			if(i==1)mProperty.type=12;
			if(i==2)mProperty.type=16;
			if(i==3)mProperty.type=17;
			
			// The label takes its value from the last matching entry in mTmp.property. If property
			// is null or nothing matches, it keeps the default value of a new HellBattleProperty.
			for(int j=0;mTmp.property != null && j<mTmp.property.Count;j++)
			{
				if(mTmp.property[j].type==mProperty.type)
				{
					mProperty.value=mTmp.property[j].value;
				}
			}
			mHellBattleLbl.Data = mProperty;
			this.mGameLbl.Add(mTmpLabel);
		}
		mGridLbl.repositionNow = true;
		
		// An empty quick_view leaves the previous data provider and choices untouched.
		if(mTmp.quick_view.Count>0)			//新数据集合
		{
			if(mListCollection.Count>0)mListCollection.Clear();
			
			for(int i=0;i<mTmp.quick_view.Count;i++)
			{
				mListCollection.Add(mTmp.quick_view[i]);
									//初始化选中的
				for(int j=0;j<mTmp.quick_view[i].tmp_property.Count;j++)
				{
					// The first option in each entry that costs exactly 9 stars is marked,
					// recorded and charged. The break keeps a second option of the same entry from
					// also being chosen, and an entry with no such option starts with no choice.
					if(mTmp.quick_view[i].tmp_property[j].star==9)
					{
						mTmp.quick_view[i].tmp_property[j].isSelect=true;
						
						HellChooseValue value=new HellChooseValue();
						value.id=mTmp.quick_view[i].id;
						value.star=mTmp.quick_view[i].tmp_property[j].star;
						
						mChooseList.Add(value);
						mModel.UseStar-=mTmp.quick_view[i].tmp_property[j].star;
						break;
					}
				}
			}
			mListContent.DataProvider=mListCollection;
			
		}
		// The floor is shown one-based, so floor 0 displays as 第1關.
		mLblCopy.text = "[0cedde]第" + (mTmp.floor+1) + "關";
		mLblCopy.MakePixelPerfect();
		mLblSum.text = "[f8e406]"+ mTmp.total_star;
		mLblSum.MakePixelPerfect();
		// The preselection charges can push UseStar below zero, so the display is clamped to 0.
		mLblLeft.text = "[f8e406]" + (mModel.UseStar < 0 ? 0 : mModel.UseStar);
		mLblLeft.MakePixelPerfect();
	}
	
	//销毁Lbl
	private	void	DestroyLbl()
	{
		for (int i = 0; i < this.mGameLbl.Count; i++)
		{
			Destroy(this.mGameLbl[i].gameObject);
		}
		
		mGameLbl.Clear();
	}
	
	private void Handler(string type, object data)
	{
		//选中buff
		if(type=="ClickBuffSelect")
		{
			QuickViewProVO vo1=(QuickViewProVO)data;
			// When GetSelectBuff returns null, nothing is charged, but the remaining-stars label
			// is still redrawn.
			HellBattleWinBuffVO vo=vo1.GetSelectBuff();
			if(vo!=null)
			{
				if(mChooseList.Count>0)
				{
					// If a choice with the same row id exists, its old cost is refunded and the
					// new one charged; swapping a 9-star choice for a 6-star one raises UseStar by
					// 3. If the last entry is reached without a match, a new choice is appended
					// and charged.
					for(int i=0;i<mChooseList.Count;i++)
					{
						if(mChooseList[i].id==vo1.id)
						{
							mModel.UseStar+=mChooseList[i].star;
							
							mChooseList[i].star=vo.star;
							mModel.UseStar-=vo.star;
							break;
						}else
						{
							if(i==mChooseList.Count-1)
							{
								HellChooseValue value1=new HellChooseValue();
								value1.id=vo1.id;
								value1.star=vo.star;
								
								mChooseList.Add(value1);
								mModel.UseStar-=vo.star;
							}
						}
					}
				}else
				{
					// This is the first choice, so there is nothing to refund and only the new
					// cost is charged.
					HellChooseValue value1=new HellChooseValue();
					value1.id=vo1.id;
					value1.star=vo.star;
						
					mChooseList.Add(value1);
					mModel.UseStar-=vo.star;
				}
			}
			
			mLblLeft.text = "[f8e406]" + (mModel.UseStar < 0 ? 0 : mModel.UseStar);
			mLblLeft.MakePixelPerfect();
		}
	}

	private void OnConfirm()
	{
		// At least one choice is needed; otherwise an alert is shown and nothing is sent.
		if(mChooseList.Count <= 0)
		{
			LabelAlert.Show("請選擇屬性加成");
			return;
		}
		string tmpstr= string.Empty;
		for(int i=0;i<mChooseList.Count;i++)
		{
			// Joins id:star pairs with a bar, so ids 5 and 8 at 9 and 6 stars become 5:9|8:6 once
			// the trailing bar is cut.
			tmpstr+=mChooseList[i].id+":"+mChooseList[i].star+"|";
		}
		tmpstr=tmpstr.Substring(0,tmpstr.Length-1);
		mModel.DoChooseConsume(tmpstr);
	}
	
	public static void Hide()
	{
		// Does nothing when no instance exists.
		if(mInstance != null)PopupManager.RemovePopup(mInstance.gameObject, true);
	}

	public static void Show(object data, Transform parent = null, TypeEventHandler eventHandler=null)
	{
		// While an instance exists, a call is ignored, along with its data and handler.
		if (mInstance == null)
		{	
			GameObject prefab = AssetManager.LoadAtModule("HellBattleOneClickWinBuff", "HellBattle") as GameObject;
			GameObject go = Instantiate(prefab) as GameObject;
			go.transform.parent = parent;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			
			mInstance = go.GetComponent<HellBattleWinBuffOneClickController>();
			mInstance.eventHandler=eventHandler;
			mInstance.Data = data;
		}
	}
}
