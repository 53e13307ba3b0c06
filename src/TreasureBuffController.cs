/*
 * Shows the treasure collection grid and the total buff from activated treasures, built on
 * HeroBuffController. Start subscribes to activation results from TreasureBuffModel and to upgrade
 * results from EquipBuffModel. Each result rebuilds the data through OnCreateItemData. Clicks on
 * grid items open the activation alert, the drop search or the upgrade panel, and they record the
 * selected CollectInfoVO that later callbacks use.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
public class TreasureBuffController : HeroBuffController
{
	private CollectInfoVO mCollectInfoVO;
	//buff信息
	private TreasureBuffModel mTreasureBuffModel;
	/// <summary>
	/// buff升级控制器
	/// </summary>
	private EquipBuffUpController mEquipBuffUp;
	/// <summary>
	/// buff升级model
	/// </summary>
	private EquipBuffModel mEquipBuffModel;
	protected override void Start ()
	{
		mTreasureBuffModel=ModelManager.GetModel<TreasureBuffModel>();
		mTreasureBuffModel.AddObserver("GetActivationTreasureResule",new NotificationObserver(OnActivateHeroResult));
		mEquipBuffModel=ModelManager.GetModel<EquipBuffModel>();
		mEquipBuffModel.AddObserver("GetUpItem",new NotificationObserver(OnGetUpItemResule));

		mEquipBuffUp = UnityHelper.Get<EquipBuffUpController> (transform, "EquipBuffUp");
		mEquipBuffUp.gameObject.SetActive (false);
		Init ();
		// Start disables the component right after setup, then calls Validate.
		mIsStart = true;
		this.enabled = false;
		Validate ();
	}
	void OnGetUpItemResule(object data)
	{
		OnCreateItemData();
	}
	//激活物品回調
	void OnActivateHeroResult (object data)
	{
		mHeroBuffAlert.gameObject.SetActive (false);
		GlobalModel gMode=ModelManager.GetModel<GlobalModel>();
		gMode.GetTreasuresCollectByID(mCollectInfoVO.id).activate=2;
		gMode.GetTreasuresCollectByID(mCollectInfoVO.id).level=1;
		HeroHelper.InvalidateLineupHeroAttrbuteCache();
		OnCreateItemData();
	}
	//刷新界面
	void OnCreateItemData()
	{
		CreateData ();
		CreatSumBuff ();
		for (int i = 0; i < mListCollection.Count; i++) {
			CollectInfoVO collect = (CollectInfoVO)mListCollection [i];
			if (collect.id == mCollectInfoVO.id) {
				collect=mCollectInfoVO;
				mGrid.DataProvider.UpdateItem(collect);
			}
		}
	}

	void OnDestroy ()
	{
		if (mTreasureBuffModel != null) {
			mTreasureBuffModel.RemoveObserver("GetActivationTreasureResule",new NotificationObserver(OnActivateHeroResult));
			mTreasureBuffModel=null;		
			mEquipBuffModel.RemoveObserver("GetUpItem",new NotificationObserver(OnGetUpItemResule));
			mEquipBuffModel=null;
		}
	}

	protected override void OnClickActive (string type,object data)
	{
		if(type == HeroBuffItemRenderer.CLICK_HERO)
		{ 
			// The selection is kept so the activation callback knows which treasure to mark as
			// activated.
			mCollectInfoVO=(CollectInfoVO)data;
			mHeroBuffAlert.gameObject.SetActive (true);
			mHeroBuffAlert.Data=mCollectInfoVO;
		}

		if(type == "DropSearch")
		{
			mChartDropSearchController.gameObject.SetActive(true);
		}
		if(type == HeroBuffItemRenderer.BUFF_UP)
		{
			mCollectInfoVO=(CollectInfoVO)data;
			mEquipBuffUp.gameObject.SetActive (true);
			mEquipBuffUp.Data=data;
		}
	}

	#region 數據處理
	/// <summary>
	/// Rebuilds every treasure's display fields and the six summed stats in one pass. The list is a
	/// new List, but because the items are class instances, field writes also change the objects
	/// held by GlobalModel.
	/// </summary>
	protected override void CreateData ()
	{
		GlobalModel gMode = ModelManager.GetModel<GlobalModel> ();
		List<CollectInfoVO> cl = new List<CollectInfoVO> (gMode.TreasuresCollect);
		mArrStr = new string[6];
		mArrStrNum = new string[6];
		mSumNum = cl.Count;
		mValNum = 0;
		HP = 0;
		AT = 0;
		DF = 0;
		MDF = 0;
		FAT = 0;
		FDF = 0;
		// Five items per row, each row 220 high; for example, 12 treasures give ceil(2.4) = 3 rows
		// and a height of 660, and the center y is -330 so the box grows downward.
		mBox.size = new Vector2 (640, Mathf.CeilToInt (mSumNum / 5f) * 220);
		mBox.center = new Vector2 (0, -mBox.size.y / 2);
		mWidget.height = (int)(mBox.size.y);
		for (int i = 0; i < cl.Count; i++) {
			CollectInfoVO collectInfoVO;
			collectInfoVO = cl [i];
			// list_attribute2 holds '|'-separated entries of comma fields. Only the first two
			// entries are read, and only when their second field matches the given item id.
			string[] strs = XmlModel.Get<XmlItemTreasure> (collectInfoVO.id).list_attribute2.Split (new char[]{'|'});
			if (strs.Length > 1) {
				string[] strs1 = strs [0].Split (new char[]{','});
				if (int.Parse (strs1 [1]) == 12093) {
					int num1 = int.Parse (strs1 [2]);
					cl [i].need_num = num1;
				}
				string[] strs2 = strs [1].Split (new char[]{','});
				if (int.Parse (strs2 [1]) == 99901) {
					int num2 = int.Parse (strs2 [2]);
					cl [i].sliver = num2;
				}
			}
			// list_attribute1 is read as "attribute id,base value", and the attribute id selects
			// the XmlNumericBaseCell.
			string[] strs3 = XmlModel.Get<XmlItemTreasure> (collectInfoVO.id).list_attribute1.Split (new char[]{','});
			XmlNumericBaseCell cell = XmlModel.Get<XmlNumericBaseCell> (int.Parse (strs3 [0]));
			string str = string.Empty;
			if (cell.num_type == 1) {
				str = int.Parse (strs3 [1]).ToString ();
			} else if (cell.num_type == 2 || cell.num_type == 3) {
				// Types 2 and 3 are stored in tenths, so 25 shows as "2.5%".
				str = int.Parse (strs3 [1]) / 10f + "%";
			}
			// The second field of add_attribute is the amount added per level above 1.
			string[] strs4 = XmlModel.Get<XmlItemTreasure> (collectInfoVO.id).add_attribute.Split (new char[]{','});

			// Each of the six supported attribute ids fills a fixed label slot that matches the
			// HP, AT, DF, MDF, FAT, FDF totals.
			if (cell.id == 1) {
				mArrStr [0] = cell.display_st + ": ";
			}
			if (cell.id == 2) {
				mArrStr [1] = cell.display_st + ": ";
			}
			if (cell.id == 6) {
				mArrStr [2] = cell.display_st + ": ";
			}
			if (cell.id == 7) {
				mArrStr [3] = cell.display_st + ": ";
			}
			if (cell.id == 32) {
				mArrStr [4] = cell.display_st + ": ";
			}
			if (cell.id == 34) {
				mArrStr [5] = cell.display_st + ": ";
			}
			// Level 1 or below adds nothing; for example, base 100, step 20 and level 3 give 100 +
			// 2 * 20 = 140.
			int level = Math.Max (collectInfoVO.level - 1, 0);

			// Only activated treasures count toward the totals and mValNum. The buff text below is
			// still built for every treasure.
			if (collectInfoVO.activate == 2) {
				mValNum++;
				if (cell.id == 1) {
					HP += int.Parse (strs3 [1]) + level * int.Parse (strs4 [1]);
					
				}
				if (cell.id == 2) {
					AT += int.Parse (strs3 [1]) + level * int.Parse (strs4 [1]);

				}
				if (cell.id == 6) {
					DF += int.Parse (strs3 [1]) + level * int.Parse (strs4 [1]);

				}
				if (cell.id == 7) {
					MDF += int.Parse (strs3 [1]) + level * int.Parse (strs4 [1]);

				}
				if (cell.id == 32) {
					FAT += int.Parse (strs3 [1]) + level * int.Parse (strs4 [1]);

				}
				if (cell.id == 34) {
					FDF += int.Parse (strs3 [1]) + level * int.Parse (strs4 [1]);

				}
			}
				int total = int.Parse (strs3 [1]) + level * int.Parse (strs4 [1]);
				cl [i].buff = cell.display + "+" + ((cell.num_type == 2 || cell.num_type == 3) ? total / 10f + "%" : total.ToString ());

			cl [i].type = "treasure";

		}
		// The bracketed hex prefix is NGUI color markup for the label.
		mArrStrNum [0] = "[00ff00]+" + HP;
		mArrStrNum [1] = "[00ff00]+" + AT;
		mArrStrNum [2] = "[00ff00]+" + DF;
		mArrStrNum [3] = "[00ff00]+" + MDF;
		mArrStrNum [4] = "[00ff00]+" + FAT;
		mArrStrNum [5] = "[00ff00]+" + FDF;
		mData = cl;
		int havenum = 0;
		// The number owned is read from the same item id that sets need_num, and it shows 0 when
		// the user has none.
		DirectValue dv = gMode.GetDirectByID (12093);
		if (dv != null) {
			havenum = dv.num;
		}
		mLblHaveNum.text = "[01fd30]" + havenum;
		mLblHaveNum.MakePixelPerfect ();
	}
	#endregion
}
