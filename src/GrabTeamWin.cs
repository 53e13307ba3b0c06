/*
 * Builds the three-member team for a dragon-ball raid from the player's crew. CommitData sorts the
 * crew by battle_num, highest first, and clears the three team slots. It then auto-fills up to two
 * members not yet called and puts GrabPearlModel.mine in the first slot. Toggle events from member
 * rows arrive in EventHandler, which fills or clears slots and adjusts mDataNum. OnPlay joins the
 * slot user ids and raises Go_play, and OnSetBuyData makes a member selectable again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class GrabTeamWin : UIItemRenderer {

	private UILabel mInfoLabel;//龍珠个数
	private UIListContent mMemberList;//成员列表
	private UIGrid mTeamList;//上阵成员列表
	private UILabel mPlayInfoLabel;//说明
	private UIButton mPlayBtn;//按钮
	private List<UIPlayCanvasItemRenderer> mDataList;
	private UIButton mReturnBtn;

	/// <summary>
	/// Number of filled team slots, the player included; new selections are refused once it reaches
	/// 3.
	/// </summary>
	private int mDataNum =0;
	protected override void Start () {
		UITexture bg = UnityHelper.Get<UITexture>(this.transform, "Background");
		bg.transform.localPosition = new Vector3(0,-Config.RealHeight/2f);
		this.mInfoLabel = UnityHelper.GetLabel(this.transform, "Top/InfoLabel");
		this.mInfoLabel.text = "進行龍珠搶奪必須組成3人隊伍前往.\n請從你的幫派成員中選擇本次搶奪的隊員：";
		this.mMemberList = UnityHelper.Get<UIListContent>(this.transform, "Top/TopCanvas/ScrollView/ListContent");
		this.mMemberList.ItemRenderer = AssetManager.LoadAtModule("GtMemberItemRenderer","GrabPearl");
		this.mMemberList.eventHandler = this.EventHandler;
		this.mTeamList = UnityHelper.Get<UIGrid>(this.transform,"Bom/BomCanvas/ScrollView/PlayCanvas");


		this.mPlayInfoLabel = UnityHelper.GetLabel(this.transform , "Bom/PlayInfoLabel");
		this.mPlayInfoLabel.text ="玩家每天可對同一幫派成員免費召集1次.";

		this.mPlayBtn = UnityHelper.GetButton(this.transform , "Bom/PlayBtn");
		this.mReturnBtn = UnityHelper.GetButton(this.transform , "Top/ReturnBtn");

		UIPanel panel = UnityHelper.Get<UIPanel>(this.transform, "Top/TopCanvas/ScrollView");
		Vector4 rage = panel.baseClipRegion;
		// The scroll view's clip height is the screen height minus 460, centred below its top
		// edge. With RealHeight 960 it is 500 high with y at -250, and the frame sprite below
		// becomes 500 + 30 + 4 = 534 high.
		rage.w = Config.RealHeight - (310 + 90 + 60);
		rage.y = -rage.w/2;
		panel.baseClipRegion = rage;


		UISprite sprite = UnityHelper.GetSprite(this.transform , "Top/TopCanvas");
		sprite.height = (int)rage.w + (15 * 2) + 4;

		this.mDataList = new List<UIPlayCanvasItemRenderer>();
		List<Transform> list = this.mTeamList.GetChildList();
		for(int i = 0 ; i < list.Count ; i++)
		{
			this.mDataList.Add(list[i].GetComponent<UIPlayCanvasItemRenderer>());
		}


		base.Start ();
		EventDelegate.Add(this.mPlayBtn.onClick, OnPlay);
		EventDelegate.Add(this.mReturnBtn.onClick, OnReturn);
	}

	protected override void CommitData()
	{
		if(this.mData != null)
		{
			List<MyCrewInfoValue> list = this.mData as List<MyCrewInfoValue>;


			ListCollection lc = new ListCollection(list);
			lc.Sort(new MyMemberReverserClass());
			this.mMemberList.DataProvider = lc;
			for(int i = 0 ; i < this.mDataList.Count ; i++)
			{
				this.mDataList[i].Data = null;
			}
			this.mDataNum =0;
			this.OnSetInitData();
			// Slot 0 is set after the auto-fill, which writes to slots 1 and 2, and the count
			// grows by one for the player: two auto-picked members leave mDataNum at 3.
			this.mDataList[0].Data = GrabPearlModel.mine;
			this.mDataNum++;
		}
	}

	/// <summary>
	/// 设置初始数据
	/// </summary>
	private void OnSetInitData(){
		int tmpNum = 0;
		// Walks members in sorted order, so the first two with have_call false, the strongest, are
		// picked. Each is marked selected and written back with UpdateItem.
		for(int i = 0;i<mMemberList.DataProvider.Count;i++){
			MyCrewInfoValue tmpValue = (MyCrewInfoValue)(this.mMemberList.DataProvider[i]);
			if(tmpValue.have_call == false && tmpNum < 2)
			{
				tmpValue.selected = 1;
				mMemberList.DataProvider.UpdateItem(tmpValue);
				tmpNum++;
				mDataNum = tmpNum;
				mDataList[tmpNum].Data = tmpValue;
			}
		}
	}

	private void EventHandler(string type , object data)
	{
		switch(type)
		{
		case "Selected_teammate":

			MyCrewInfoValue value = data as MyCrewInfoValue;

			for(int i = 0 ; i < this.mDataList.Count ; i++)
			{
				// A member already sitting in a slot and still selected changes nothing, so a
				// repeated selection event can't fill a second slot.
				if(this.mDataList[i].Data == value && value.selected == 1)
				{
					return;
				}
			}

			if(value.selected == 1)
			{
				// The player takes one slot, so 3 means two teammates are already chosen. The
				// row's selected flag is turned back off and the row refreshed.
				if(this.mDataNum >= 3)//最多只能召唤两名队员
				{
					LabelAlert.Show("最多隻能召集兩位隊員");
					value.selected = 0;
					this.mMemberList.DataProvider.UpdateItem(value);
				}
				else
				{
					mDataList = new List<UIPlayCanvasItemRenderer>();
					List<Transform> list = this.mTeamList.GetChildList();
					for(int i = 0 ; i < list.Count ; i++)
					{
						this.mDataList.Add(list[i].GetComponent<UIPlayCanvasItemRenderer>());
					}
					for(int j = 0 ; j < mDataList.Count ; j++)
					{
						if(mDataList[j].Data == null)
						{
							mDataList[j].Data = value;
							break;
						}
					}
					this.mDataNum += 1;
				}
			}
			else
			{
				// Deselection matches by user_id and frees the first matching slot, leaving a gap
				// that the first-empty-slot search above fills next.
				for(int i = 0 ; i < this.mDataList.Count ; i++)
				{
					MyCrewInfoValue listInfo =this.mDataList[i].Data as MyCrewInfoValue;
					if(listInfo != null && listInfo.user_id == value.user_id)
					{
						this.mDataList[i].Data = null;
						this.mDataNum -= 1;
						break;
					}
				}
			}
			break;
		}
	}

	private void OnPlay()
	{
		ASObject data = new ASObject();
		string fight_id = string.Empty;
		// Every slot must hold a member. Ids are joined with '|' in slot order, so members 10, 22
		// and 35 give 10|22|35.
		List<Transform> list = this.mTeamList.GetChildList();
		for(int i = 0 ; i < list.Count ; i++)
		{
			MyCrewInfoValue ido = list[i].GetComponent<UIPlayCanvasItemRenderer>().Data as MyCrewInfoValue;
			if(ido == null)
			{
				LabelAlert.Show("請組織好一個3人隊伍再開戰");
				return;
			}
			if(fight_id != string.Empty)
			{
				fight_id += "|";
			}
			fight_id += ido.user_id.ToString();
		}
		data["fight_ids"] = fight_id;

		this.eventHandler("Go_play", data);
	}

	private void OnReturn()
	{
		List<MyCrewInfoValue> list = this.mData as List<MyCrewInfoValue>;
		// Clears selected on every member in the data list before hiding, so no member stays
		// marked.
		for(int i = 0 ; i < list.Count ; i++)
		{
			list[i].selected = 0;
		}
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// 进度购买返回数据
	/// </summary>
	/// <param name="data">Data.</param>
	public void OnSetBuyData(System.Object data){
		// Expects an ASObject whose cuser_id is an int. Each listed member with that user_id gets
		// have_call cleared and is passed to UpdateItem, so its row can offer the selection toggle
		// again.
		ASObject tmpObj = (ASObject)data;
		int tmpUserId = (int)tmpObj["cuser_id"];
		for(int i = 0;i<mMemberList.DataProvider.Count;i++){
			MyCrewInfoValue tmpValue = (MyCrewInfoValue)(this.mMemberList.DataProvider[i]);
			if(tmpUserId == tmpValue.user_id)
			{
				tmpValue.have_call = false;
				mMemberList.DataProvider.UpdateItem(tmpValue);
			}
		}
	}

	class MyMemberReverserClass : IComparer
	{
		/// <summary>
		/// Orders by battle_num descending: a member with 800 comes before one with 500, and equal
		/// values give 0.
		/// </summary>
		public int Compare(object x, object y)
		{
			if( (y as MyCrewInfoValue).battle_num > (x as MyCrewInfoValue).battle_num)
			{
				return 1;//反转
			}
			else if((y as MyCrewInfoValue).battle_num < (x as MyCrewInfoValue).battle_num)
			{
				return -1;
			}
			else
			{
				return 0;
			}
		}
	}
}
