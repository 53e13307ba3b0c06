/*
 * Builds and lays out the challenge panel for one dungeon node from the DungeonNpcArmyInfoVO
 * assigned to Data. Awake creates a drop-list child, places the panel and subscribes to the
 * model's "DungeonGoldBuyFightResult" notice. CommitData reads the node's XmlGuaji record to fill
 * the head, name, energy cost and drops, then sizes and shifts the widgets by how many drops there
 * are. A difficulty card's fight or sweep goes through OnFightOrMopUp to the model. A price notice
 * opens DungeonGoldBuyFightNum, and a YES answer sends the purchase for the current dungeon and
 * node.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonFightController : MonoBehaviour {
	
	public UISprite background;
	public UIButton close;		
	public UISprite nodeHead;
	public UISprite head;		
	public UILabel nodeName;
	public UILabel strength;
	public UILabel todayFightCount;
	public UIGrid star;
	public UISprite[] stars;
	public UISprite nodeSelectBg;

	public VoidEventHandler eventHandler;

	public UISprite BackgroundOverlay;
	public UIButton buttonDesign;

	private UIButton mStart;
	private GameObject itemListSpriteGO = null;
	private GameObject[]  nodeDifficultyGO = null;
	public UILabel recommendNumber;
	
	
	private DungeonModel mModel;

	private DungeonNpcArmyInfoVO mData;
	private bool mInvalidate;
	
	void Awake()
	{
		// The drop list is created once per panel and reused by every CommitData.
		if(itemListSpriteGO == null)
		{
			GameObject go = AssetManager.LoadAtModule("ItemListSprite", "Dungeon");
			itemListSpriteGO = Instantiate(go) as GameObject;
			itemListSpriteGO.transform.parent = transform;
			itemListSpriteGO.transform.localScale = Vector3.one;
			ItemListSprite ils = itemListSpriteGO.GetComponent<ItemListSprite>();
			ils.background.spriteName = "viewbg3";
		}
		// The panel starts half the real screen height below centre. CommitData later lowers it by
		// a further half of the computed layout height.
		transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);

		mModel = ModelManager.GetModel<DungeonModel>();
		// This subscription is removed in OnDestroy. The handler opens the purchase dialog when
		// the model reports.
		mModel.AddObserver("DungeonGoldBuyFightResult", OnDungeonGoldBuyFightResult);
	}

	// Use this for initialization
	void Start () {
		// Scaling applies only when is_newer is non-zero. For example, Aspect 0.75 gives 0.8,
		// Aspect 0.65 gives 0.9, and Aspect 0.6 or less leaves the scale unchanged. Both scaled
		// branches set the collider to 960x1136.
		if (Config.Aspect > 0.7f && GlobalModel.GetUser().is_newer != 0)
		{
			transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
			gameObject.GetComponent<BoxCollider>().size = new Vector3(960, 1136, 0);
		}
		else if(Config.Aspect > 0.6f && GlobalModel.GetUser().is_newer != 0)
		{
			transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
			gameObject.GetComponent<BoxCollider>().size = new Vector3(960, 1136, 0);
		}
		mStart = UnityHelper.GetButton(transform,"Start");
		UnityHelper.GetLabel(transform, "Start/Label").text = "戰鬥";

		EventDelegate.Add(close.onClick, OnClose);
		EventDelegate.Add(buttonDesign.onClick, OnClickDesign);
		EventDelegate.Add(mStart.onClick, OnClickStart);
	}

	void Update() {
		if (mInvalidate){
			mInvalidate = false;
		}
	}

	void OnDestroy()
	{
		if (close != null)
		{
			EventDelegate.Remove(close.onClick, OnClose);
		}
		if (buttonDesign != null)
		{
			EventDelegate.Remove(buttonDesign.onClick, OnClickDesign);
		}
		if(mModel != null)
		{
			mModel.RemoveObserver("DungeonGoldBuyFightResult", OnDungeonGoldBuyFightResult);
		}
	}
	
	public DungeonNpcArmyInfoVO Data
	{
		get {
			return mData;
		}	
		set {
			mData = value;
			mInvalidate = true;
		}
	}
	
	public void CommitData()
	{
		if(mData != null)
		{
			int height ,interval;
			
			// vo is the node's record keyed by npc_id, and every field shown on the panel comes
			// from it.
			XmlGuaji vo = XmlModel.Get<XmlGuaji>(mData.npc_id);
			XmlGuaji voxml = XmlModel.Get<XmlGuaji>(vo.next_stronghold);
			
//========================节点头像================
			nodeHead.spriteName = "difficulty"+vo.difficulty;
			nodeHead.MakePixelPerfect();

			head.atlas = AssetManager.LoadAtCommon("HeadIcon").GetComponent<UIAtlas>();
			// The TextureType suffix is added only when VIP display is off and TextureType is
			// positive. For example, TextureType 2 selects head_icon + "_2".
			if (!Config.IsShowVip && Config.TextureType > 0) {
				head.spriteName = vo.head_icon + "_" + Config.TextureType;
			} else {
				head.spriteName = vo.head_icon;
			}
			
			nodeName.text = vo.name;
			strength.text = "體力："+vo.cost_energy;
			
			todayFightCount.text = string.Empty; 
			
			
//========================节点掉落================			
			string[] moGift = vo.pass_gift.Split('|');
			if (vo.pass_gift != string.Empty)
			{
				// height is 0 for more than four drops, which fill two rows. It is 155 for up to
				// four drops and 310 when no drop list is shown.
				height = moGift.Length > 4 ? 0 :155;
				itemListSpriteGO.SetActive(true);
				ItemValue[] itemvalues = getItemValues(vo.pass_gift);
				ItemListSprite itemListSprite = itemListSpriteGO.GetComponent<ItemListSprite>();
				itemListSprite.displayRow = 2;
				itemListSprite.displayNum = 4;
				itemListSprite.title = "勝利概率掉落";
				itemListSprite.Data = itemvalues;
				itemListSpriteGO.transform.localPosition = new Vector3(0, 220, 0);
			}
			else
			{
				height = 310;
				itemListSpriteGO.SetActive(false);
			}
			
			
			interval = 270;
			
			// With interval 270, height 155 gives a node background 135 high at y 55 and an outer
			// background 595 high. The overlay and collider centre sit at y 212, from integer
			// division of 425 by 2. The panel then moves down by that same 212.
			nodeSelectBg.height = 405 - interval;
			nodeSelectBg.transform.localPosition = new Vector3(0, -30+height-70, 0);
			background.height = 960-height-interval+60;
			BackgroundOverlay.transform.localPosition = new Vector3(0, (height + interval) / 2, 0);
	
			gameObject.transform.localPosition = new Vector3(0, -Config.RealHeight / 2 - (height + interval) / 2, 0);
			gameObject.GetComponent<BoxCollider>().center = new Vector3(0, (height + interval) / 2, 0);

			if(mStart == null)
			{
				mStart = UnityHelper.GetButton(transform,"Start");
			}
			// The button moves to -176 for more than four drops, below the second row, and to -16
			// otherwise.
			mStart.transform.localPosition = new Vector3(0, moGift.Length > 4 ? -176 :-16, 0);
			recommendNumber.text = StringHelper.FormatNumber(vo.recommend);
		}
	}
	
	private ItemValue[] getItemValues(string itemStr)
	{
		// Each '|' entry must read "type,id,count". For example, "1,2001,5|2,3,10" gives two
		// ItemValues. A missing field or a non-numeric one makes int.Parse or the indexing throw.
		string[] itemArray = itemStr.Split('|');
		int itemNum = itemArray.Length;
		ItemValue[] itemvalues = new ItemValue[itemNum];
		for (int i = 0; i < itemNum; i ++)
		{
			string[] item = itemArray[i].Split(',');
			ItemValue newiv = new ItemValue();
			newiv.type = int.Parse(item[0]);
			newiv.id = int.Parse(item[1]);
			newiv.count = int.Parse(item[2]);
			itemvalues[i] = newiv;
		}
		return itemvalues;
	}
	
	private int setDifficultyReward(string reward)
	{
		string[] rewards = reward.Split(',');
		// Returns the third comma-separated field as an int. For example, "1,2001,5" gives 5.
		return int.Parse(rewards[2]);
	}
	
	void NodeFightSelect(NodeDifficultyData[] difficultyDatas)
	{
		if(nodeDifficultyGO == null)
		{
			// The array is created only on the first call. Later calls refresh existing cards in
			// place instead of instantiating new ones.
			nodeDifficultyGO = new GameObject[difficultyDatas.Length];
		}
		GameObject prefab = AssetManager.LoadAtModule("DungeonNodeDifficulty","Dungeon");
		UIGrid mGrid = nodeSelectBg.gameObject.GetComponent<UIGrid>();
		int num = difficultyDatas.Length;
		for(int i = 0; i < num; i++)
		{
			if(nodeDifficultyGO[i] != null)
			{
				DungeonNodeDifficulty difficulty = nodeDifficultyGO[i].GetComponent<DungeonNodeDifficulty>();
				difficulty.Data = difficultyDatas[i];
				difficulty.CommitData();
			}
			else
			{
				nodeDifficultyGO[i] = Instantiate(prefab) as GameObject;
				nodeDifficultyGO[i].transform.parent = mGrid.transform;
				nodeDifficultyGO[i].transform.localScale = Vector3.one;
				nodeDifficultyGO[i].name = i.ToString();
				
				DungeonNodeDifficulty difficulty = nodeDifficultyGO[i].GetComponent<DungeonNodeDifficulty>();
				difficulty.transform.localPosition = new Vector3(0,0,0);
				difficulty.Data = difficultyDatas[i];
				difficulty.CommitData();
				// The fight/sweep handler is attached only when a card is first created, and
				// refreshed cards keep it.
				difficulty.eventHandler = OnFightOrMopUp;
			}
		}
		// Repositioning is requested once, after every card has been added or updated.
		mGrid.repositionNow = true;
	}
	

	
	/// <summary>
	/// A card's Fight ("Common_Fight") challenges the stage at its difficulty, or, with no attempts left
	/// (the card reads "強攻"), asks the price of new ones (answered by OnDungeonGoldBuyFightResult);
	/// "MopUp" sweeps it.
	/// </summary>
	void OnFightOrMopUp(string type, object data)
	{
		// data must be a boxed int holding the chosen difficulty.
		int difficulty = (int)data;
		if (type == "MopUp")
		{
			mModel.DoQuickBattle(difficulty, mData.npc_id);
		}
		else if (mData.fight >= XmlModel.Get<XmlStronghold>(mData.npc_id).fight_times)
		{
			mModel.DoDungeonGetChallengeProc();
		}
		else
		{
			mModel.DoChallengeNpc(difficulty, mData.npc_id);
		}
	}	


	void OnClose()
	{
		// Closing is left to the owner's handler, since this panel does not destroy itself.
		eventHandler();
	}

	void OnClickDesign()
	{
		FormationDesignPopup.Show (null);
	}

	void OnDungeonGoldBuyFightResult(object data)
	{
		// The cast throws if the notice carries any other type. A null payload opens no dialog.
		DungeonGoldBuyFightData buyFightData = (DungeonGoldBuyFightData)data;
		if (buyFightData != null)
		{
			// Flags 3 leaves bit 0x8000 clear, so the dialog gets its 640x1280 collider.
			DungeonGoldBuyFightNum.Show(buyFightData, 3, null, onCloseBuyFightHandler);
		}
	}
	
	private void onCloseBuyFightHandler(uint detail)
	{
		switch (detail)
		{
			case DungeonGoldBuyFightNum.YES:
				// The purchase uses the model's current dungeon id together with this node's
				// npc_id. A NO answer, or any other value, sends nothing.
				mModel.DoDungeonBuyChallengeProc((int)mModel.mCurDungeonVO.dungeon_id, mData.npc_id);
				Logger.Log("確定購買副本節點次數！");
				break;
			case DungeonGoldBuyFightNum.NO:
				break;
		}
	}
		
	void OnClickStart()
	{
		HandUpModel handUpModel = ModelManager.GetModel<HandUpModel>();
		// Start launches the hand-up boss battle and then closes the panel through the owner's
		// handler.
		handUpModel.DoHandUpBossBattle();
		
		OnClose();
	}
}
