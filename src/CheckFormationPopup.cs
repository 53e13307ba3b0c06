/*
 * Shows another player's lineup in a popup. The static Show stores the target user id and
 * instantiates the prefab. Start then builds the view, requests that user's formation from
 * CheckFormationModel and subscribes to its four result events. When the formation arrives, the
 * head list is filled, a body item is built per real hero, and the equip, treasure and attribute
 * panels are filled from the model's selected hero. Centering a body or clicking a head changes
 * that selection and refreshes the panels, while the tactics, stone and collection heads send
 * other requests whose results open separate popups or the collection panel. Partner and genuine
 * views are built only when first opened.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckFormationPopup : MonoBehaviour {
	
	
	/// <summary>
	/// Static so Show can set it before the instance exists; Start, the head clicks and the result
	/// handlers read it later, so the most recent Show call decides whose formation every open
	/// popup requests.
	/// </summary>
	private static int mUserId;
	
	//formation hero head renderer
	private UIListContent mListContent;

	//formation hero body item
	private UICenterOnChild mCenterOnChild;	
	
	//formation hero bodys
	private List<UICheckFormationBodyItemRenderer> mBodys;

	//formstion hero equip/treasure
	private UIFormationBaseCellRenderer[] mCells;

	/// <summary>
	/// Stays null until CreateHeroGenuines runs, which is why UpdateGenuineCellRender and
	/// ClearInfomation check for null before touching it.
	/// </summary>
	private UIFormationGenuineItemRenderer[] mGenuineCells;
	
	//hero formation attribute
	private FormationAttributeController mAttribute;
	
	//heros partner
	private List<GameObject> mPartnerHeroHeads;
	
	private List<GameObject> mPartnerUnions;
	
	//heros grid
	private UIGrid mPartnerHeroGrid;

	private UIGrid mExtraPartnerHeroGrid;
	
	//heros union grid
	private UIGrid mUnionGrid;
	
	//heros equip && heros genuine
	private UIGrid mGenuineGrid;

	private UISprite mStarsBg;
	
	/// <summary>
	/// Assigned in InitEvent, so OnDestroy only removes observers when Start got that far.
	/// </summary>
	private CheckFormationModel mCheckFormationModel;

	private GlobalModel mGlobalModel;

	/// <summary>
	/// Set once the genuine grid has been built, so later switches to the genuine view only replay
	/// the entry animation instead of creating the items again.
	/// </summary>
	private bool isCreateGenuine;

	#region  Object
	
	public UIScrollView heroHeadScrollView;
	
	//Hero panel
	public GameObject heroPanel;
	
	//Design panel
	public GameObject designPanel;

	//head view
	public GameObject headView;
	
	//attribute
	public GameObject heroAttribute;
	
	public GameObject heroBody;

	//equip/treasure
	public GameObject heroEquip;

	public GameObject heroGenuine;
	
	private GameObject mHeroPartner;
	
	public GameObject partnerUnion;

	public GameObject partnerHero;
	
	public GameObject heroStars;

	public UIButton enterPartner;

	public UIButton genuineOrEquip;
	
	public UIButton closeCheckFormation;

	public UISprite genuine;
	public UISprite bottom;

	#endregion

	/// <summary>
	/// Target local position handed to SpringPanel for the head scroll view; InitView sets it to
	/// (-21, -57, 0) and only x changes afterwards.
	/// </summary>
	private Vector3 mVecHeadScrollerView;
	
	#region collection

	private GameObject mCollection;
	private UIGrid mCollectionGrid;
	private UISprite mCollectionBottom;
	private UIButton mBackCollection;

	#endregion

	/// <summary>
	/// True while an equip or genuine entry animation is playing; the Show*EntryEffect methods
	/// return early while it is set, so the ±200 offsets are not stacked on cells that are still
	/// moving.
	/// </summary>
	private bool mIsShowingEntryEffect;
	
	/// <summary>
	/// start this instance.
	/// </summary>
	private void Start () {
		// The view must be wired before InitEvent starts the request, because the result handlers
		// use mListContent, mCells and mAttribute.
		InitView();
		InitEvent();
	}
	
	// Update is called once per frame
	private void Update () {
	
	}

	/// <summary>
	/// Holds the four collection detail items created in InitView, with types 1 to 4.
	/// </summary>
	private List<UICollectionDetailItemRenderer> mCollectionItems;
	
	/// <summary>
	/// Looked up on the first entry into the partner view and reused on later entries.
	/// </summary>
	private UICheckFormationPartnerController mFormationPartnerController;
	
	private void Awake() 
	{
		
	}
	
	private void OnDestroy()
	{
		// The model is null if InitEvent never ran, so the observers are removed only when they
		// could have been added.
		if (mCheckFormationModel != null) {
			mCheckFormationModel.RemoveObserver ("CheckOthersFormationSucceed", OnCheckOthersFormationSucceed);
			mCheckFormationModel.RemoveObserver ("CheckOthersFormationCollectionSucceed", OnCheckOthersFormationCollectionSucceed);
			mCheckFormationModel.RemoveObserver ("CheckOthersTacticsSucceed", OnCheckOthersTacticsSucceed);
			mCheckFormationModel.RemoveObserver ("CheckOthersStoneSucceed", OnCheckOthersStoneSucceed);
		}
	}
	
	#region Init////////
	
	private void InitView()
	{
		// Everything found here is used by AddEventHandler and the result handlers, so these
		// lookups must come before the AddEventHandler call at the end.
		mHeroPartner = UnityHelper.GetObject (transform, "Lineup/FormationPartner");
		
		mCenterOnChild = heroBody.GetComponentInChildren<UICenterOnChild> ();
		
		mCells = heroEquip.GetComponentsInChildren<UIFormationBaseCellRenderer>();
		
		mAttribute = heroAttribute.GetComponentInChildren<FormationAttributeController>();
		
		mPartnerHeroHeads = new List<GameObject>();

		mPartnerUnions = new List<GameObject>();
		// stars
		mStarsBg = UnityHelper.Get<UISprite> (heroStars, "HeroStarsBg");
		
		mListContent = headView.GetComponentInChildren<UIListContent> ();
		
		// Prefab that the list control uses to render each head entry of the DataProvider.
		mListContent.ItemRenderer = AssetManager.LoadAtModule("CheckFormationHeadItemRenderer", "CheckFormation");
		
		mListContent.eventHandler = OnClickHead;

		// Starting x of -21 is what ScrollerHeroHead compares against when a hero near the front
		// of the list is selected.
		mVecHeadScrollerView = new Vector3(-21, -57, 0);
		mBodys = new List<UICheckFormationBodyItemRenderer>();

		mCollectionItems = new List<UICollectionDetailItemRenderer>();

		mCollection = UnityHelper.GetObject(transform, "Collection");
		mCollectionGrid = UnityHelper.Get<UIGrid>(mCollection, "Grid");
		mCollectionBottom = UnityHelper.GetSprite (mCollection, "Bottom");
		mBackCollection = UnityHelper.GetButton(mCollection, "Bottom/Back");

		// Both positions follow the screen height; with a RealHeight of 1136 the grid sits at y
		// -518 and the bottom bar at y -1133.
		mCollectionGrid.transform.localPosition = new Vector3(0, -Config.RealHeight/2 + 50, 0);
		mCollectionBottom.transform.localPosition = new Vector3(0, -Config.RealHeight + 3, 0);

		GameObject renderer = AssetManager.LoadAtModule("CollectionDetailItemRenderer", "CheckFormation");
		// Exactly four items are built; OnCheckOthersFormationCollectionSucceed indexes 0 to 3, so
		// this count and that loop must change together.
		for (int i = 0; i < 4; i++) {
			GameObject itemObj = Instantiate(renderer) as GameObject;
			itemObj.transform.parent = mCollectionGrid.transform;
			itemObj.transform.localScale = Vector3.one;
			itemObj.transform.localPosition = Vector3.zero;
			UICollectionDetailItemRenderer itemRenderer = itemObj.GetComponent<UICollectionDetailItemRenderer>();
			itemRenderer.type = i + 1;
			mCollectionItems.Add(itemRenderer);
		}
		mCollectionGrid.repositionNow = true;
		
		mPartnerHeroGrid = UnityHelper.Get<UIGrid> (partnerHero, "ScrollView/Grid");
		mExtraPartnerHeroGrid = UnityHelper.Get<UIGrid> (partnerHero, "ExtraHeadScrollView/Grid");
		
		Layout();
		
		AddEventHandler();
		
		// Paired with SubUserInfoController.Reset in OnClickCloseCheckFormation.
		SubUserInfoController.Depth(0);		
	}
	
	private void InitEvent()
	{
		// Requests the formation for the stored user and then subscribes the four handlers;
		// OnDestroy removes the same four event names.
		mCheckFormationModel = ModelManager.GetModel<CheckFormationModel>();
		
		mCheckFormationModel.DoCheckOthersFormation(mUserId);
		
		mCheckFormationModel.AddObserver("CheckOthersFormationSucceed", OnCheckOthersFormationSucceed);
		mCheckFormationModel.AddObserver("CheckOthersFormationCollectionSucceed", OnCheckOthersFormationCollectionSucceed);
		mCheckFormationModel.AddObserver("CheckOthersTacticsSucceed", OnCheckOthersTacticsSucceed);
		mCheckFormationModel.AddObserver("CheckOthersStoneSucceed", OnCheckOthersStoneSucceed);
	}
	
	private void OnCheckOthersFormationSucceed(object data)
	{
		// The head list must be filled first, because CreateBody builds one body per entry of this
		// DataProvider. The three update calls read the model's selectHero directly, so the model
		// must have a selection when this event fires.
		mListContent.DataProvider = mCheckFormationModel.GetLineupHeroes();
		CreateBody();
		UpdateEquipCellRender();
		UpdateTreasureCellRender();
		UpdateAttribute();
	}
	
	private void OnCheckOthersFormationCollectionSucceed(object data) {
		CheckFormationCollectionValue cv = data as CheckFormationCollectionValue;
		// Takes the level from the first upform entry, so the formation result must already be
		// loaded and have at least one hero. Every one of the four items then receives the same
		// value object.
		cv.userLevel = mCheckFormationModel.checkFormationValue.upform[0].hero_level;
		
		for (int i = 0; i < 4; i++) {
			mCollectionItems[i].Data = cv;
		}
		
		mCollection.SetActive(true);
	}
	
	private void OnCheckOthersTacticsSucceed(object data) {
		// Hides this popup while the tactics popup is open; OnCloseCheck shows it again when that
		// popup closes.
		gameObject.SetActive (false);
		TacticsCheckOthersPopup.Show(data as TacticsValue, mUserId, OnCloseCheck);
	}
	
	private void OnCheckOthersStoneSucceed(object data) {
		// Same hide-and-return pattern as tactics, also passing the first lineup hero's level to
		// the stone popup.
		gameObject.SetActive(false);
		StoneCheckOthersPopup.Show(data as List<StoneValue>, mUserId, mCheckFormationModel.checkFormationValue.upform[0].hero_level, OnCloseCheck);
	}
	
	private void OnCloseCheck(string type, object data) {
		gameObject.SetActive (true);
	}
	
	private void Layout()
	{
		// Panels are placed relative to the screen height. With RealHeight 960, the attribute
		// panel is at y -656, the body at -480 and the equip grid at -477.
		heroAttribute.transform.localPosition = new Vector3(0, 210 - Config.RealHeight + 94, 0);
		heroBody.transform.localPosition = new Vector3(0, 0 - Config.RealHeight/2, 0);
		heroEquip.transform.localPosition = new Vector3(0, 3 - Config.RealHeight/2, 0);	
		heroGenuine.transform.localPosition = new Vector3(0, -Config.RealHeight/2f, 0);
		heroStars.transform.localPosition = new Vector3(0, -Config.RealHeight/2/2 - 20, 0);
		bottom.transform.localPosition = new Vector3(0, -Config.RealHeight, 0);
		
		UIGrid grid = heroEquip.GetComponent<UIGrid>();
		// Row height scales with the screen, for example 960 / 6.3 ≈ 152 per equip row. The
		// genuine grid's 960 / 8.3 ≈ 116 is applied when that grid repositions in
		// CreateHeroGenuines.
		grid.cellHeight = Config.RealHeight / 6.3f;
		grid.repositionNow = true;
		
		UIGrid genuineGrid = heroGenuine.GetComponent<UIGrid>();
		genuineGrid.cellHeight = Config.RealHeight / 8.3f;
	}

	/// <summary>
	/// add listener and event.
	/// </summary>
	private void AddEventHandler()
	{
		// The centering callback is the main way the selected hero changes; OnCenterFinished does
		// the refresh.
		mCenterOnChild.onCenter = OnCenterFinished;
		
		EventDelegate.Add(enterPartner.onClick, OnClickEnterPantner);
		
		EventDelegate.Add(genuineOrEquip.onClick, OnClickGenuineOrEquip);
		
		EventDelegate.Add(closeCheckFormation.onClick, OnClickCloseCheckFormation);
		
		EventDelegate.Add(mBackCollection.onClick, OnClickBackCollection);
		
		// Each equip and treasure cell is clickable. OnClickCell decides by renderer type which
		// popup to open and ignores empty cells.
		for (int i = 0; i < mCells.Length; i++) {
			UIEventListener.Get(mCells[i].gameObject).onClick = OnClickCell;
		}
	}
	
	private void OnClickBackCollection() 
	{
		mCollection.SetActive(false);
	}
	
	private void OnClickCloseCheckFormation()
	{
		// Destroying the object triggers OnDestroy, which unsubscribes the model events.
		Destroy(gameObject);
		SubUserInfoController.Reset();
	}
	
	#endregion
	
	#region Payload/////////////////
	
	
	/// <summary>
	/// heads the callback.
	/// </summary>
	private void OnClickHead(string type, object data) 
	{
		// The tactics, stone and collection heads each show a level alert when locked. Otherwise
		// they send a request and slide the head list toward its end. With 12 entries the targets
		// are -110·6-65 = -725 for tactics, -110·7-65 = -835 for stone and -110·8-10 = -890 for
		// collection.
		FormationItemValue value = data as FormationItemValue;
		if (value.isTactics) {
			if (value.isLockTactics) {
				LabelAlert.Show("需要" + 65 + "級開放");
				return;
			}
			mCheckFormationModel.DoCheckOthersTactics(mUserId);
			mVecHeadScrollerView.x = -110*(mListContent.DataProvider.Count-3+1-4)-65;
			SpringPanel.Begin(heroHeadScrollView.panel.cachedGameObject, mVecHeadScrollerView, 10);
		} 
		else if (value.isStone) {
			if (value.isLockStone) {
				LabelAlert.Show("需要" + 55 + "級開放");
				return;
			}
			mCheckFormationModel.DoCheckOthersStone(mUserId);
			mVecHeadScrollerView.x = -110*(mListContent.DataProvider.Count-3+2-4)-65;
			SpringPanel.Begin(heroHeadScrollView.panel.cachedGameObject, mVecHeadScrollerView, 10);
		}
		else if (value.isCollection) {
			if (value.isLockCollection) {
				LabelAlert.Show("需要" + 38 + "級開放");
				return;
			}
			mCheckFormationModel.DoCheckOthersCollection(mUserId);
			mVecHeadScrollerView.x = -110*(mListContent.DataProvider.Count-3+3-4)-10;
			SpringPanel.Begin(heroHeadScrollView.panel.cachedGameObject, mVecHeadScrollerView, 10);
		}
		else {
			// Only real lineup heroes have body items, so a head with no body gets null here and
			// the click does nothing.
			UICheckFormationBodyItemRenderer body = GetBodyRenderer(value);
			if (body != null)
				mCenterOnChild.CenterOn(body.transform);
		}
	}
	
	/// <summary>
	/// clicks the cell.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	/// 
	private void OnClickCell(GameObject go) 
	{
		// Equip and treasure cells share one array. An empty cell's Data is null, so no popup
		// opens for it.
		UIFormationBaseCellRenderer renderer = go.GetComponent<UIFormationBaseCellRenderer>();
		if (renderer is UIFormationEquipCellRenderer) {
			EquipValue equipValue = renderer.Data as EquipValue;
			if (equipValue != null) {
				EquipPopup.Show (equipValue, "Back", null, 
				                 EquipPopup.Type.Other
				                 );
			}
		}
		else if (renderer is UIFormationTreasureCellRenderer) {
			TreasureValue treasureValue = renderer.Data as TreasureValue;
			if (treasureValue != null) {
				TreasurePopup.Show(treasureValue, "Confirm", null);
			}
		}
	}
	
	private void PlaySound(int heroid)
	{
		// Stops any playing sound first so voices do not overlap. The clip comes from the hero's
		// classic_voice entry and plays only if it loads.
		AudioManager.GetInstance().StopSound();
		XmlHero xmlHero = XmlModel.Get<XmlHero> (heroid);
		string path = AssetURI.GetAudioPath ("Sound", xmlHero.classic_voice);
		AudioClip audioClip = AssetManager.Load<AudioClip> (path);
		if (audioClip != null)
			AudioManager.GetInstance ().PlaySound (audioClip, 1);
	}
	
	private void OnCenterFinished(GameObject go) 
	{
		// Reads centeredObject instead of the go argument. A selection change refreshes the panels
		// only when the centered body's data differs from the current selectHero, so re-centering
		// the same hero does nothing.
		GameObject nowGo = mCenterOnChild.centeredObject;
		UICheckFormationBodyItemRenderer nowUnit = nowGo.GetComponent<UICheckFormationBodyItemRenderer>();
		if (nowUnit != null && nowUnit.Data != mCheckFormationModel.selectHero) {
			FormationItemValue value = nowUnit.Data as FormationItemValue;
			mCheckFormationModel.UpdateSelected(value);
			
			ScrollerHeroHead(value.hpos);
			
			// Clears first because the Update* methods only fill cells for items the new hero has.
			// Without this, the previous hero's equipment would stay in the empty slots.
			ClearInfomation();
			UpdateEquipCellRender();
			UpdateTreasureCellRender();
			UpdateGenuineCellRender();
			UpdateAttribute();
			

			if (value.hero != null)
				PlaySound(value.hero.hero_id);
		}
		else if (nowUnit == null) {
			// When the centered child is not a body, the last head entry is selected and the equip
			// and attribute panels are hidden, then selectHero is set to null.
			mCheckFormationModel.UpdateSelected(mListContent.DataProvider[mListContent.DataProvider.Count-1] as FormationItemValue);
			heroEquip.SetActive(false);
			heroAttribute.SetActive(false);
			mCheckFormationModel.selectHero = null;
		}
	}
	
	private void ScrollerHeroHead(int pos)
	{
		// Scrolls by 110 units per head index. With 12 entries, pos 6 gives -110·2-10 = -230, and
		// pos 9 (Count-3) gives -110·5-65 = -615. For other positions the list only scrolls back:
		// with pos 2 the limit is -70, so an x of -230 becomes -70 and an x of -21 is left as it
		// is.
		if (pos >= 4 && pos < mListContent.DataProvider.Count-3) {
			mVecHeadScrollerView.x = -110*(pos-4)-10;
		}
		else if (pos >= 4 && pos == mListContent.DataProvider.Count-3) {
			mVecHeadScrollerView.x = -110*(pos-4)-65;
		}
		else if (mVecHeadScrollerView.x < -110*(pos-1)+40) {
			mVecHeadScrollerView.x = -110*(pos-1)+40;
		}
		SpringPanel.Begin(heroHeadScrollView.panel.cachedGameObject, mVecHeadScrollerView, 10);
	}
	
	public void UpdateAttribute()
	{
		// The stat values come from GetCheckHeroValue, while the name, relive, awake and level
		// come from the selected hero. The level text reads as selected level over main hero
		// level, for example "45/60".
		CheckFormationHeroValue checkHero = mCheckFormationModel.GetCheckHeroValue();
		FormationItemValue selectHero = mCheckFormationModel.selectHero;
		
		XmlHero xmlHero = XmlModel.Get<XmlHero> (checkHero.hero_id);
		
		
		
		if (selectHero.hero != null) {
			mAttribute.SetHeroName(selectHero.hero.hero_name, selectHero.hero.qua);
			mAttribute.SetReliveLevel(selectHero.hero.relive_level);
			mAttribute.SetAwakeLevel(selectHero.hero.awaken_lv);
			mAttribute.SetLevel(selectHero.hero.hero_level + "/" + mCheckFormationModel.MainHero().hero_level);
			mAttribute.SetQualifications(xmlHero.qualifications);
			mAttribute.SetHP(checkHero.hp);
			mAttribute.SetDamage(checkHero.attack);
			mAttribute.SetPhyDefend(checkHero.physical_defend);
			mAttribute.SetMagDefend(checkHero.magic_defend);
			mAttribute.SetUnion(mCheckFormationModel.GetHeroUnion());	
		}
	}
	
	public void UpdateEquipCellRender()
	{
		FormationItemValue selectHero = mCheckFormationModel.selectHero;
		if (selectHero.hero != null) {
			// Each equip goes to the cell named "Equip" plus its minor_type. Suit counts are
			// worked out afterwards because UpdateSuitEffect reads the cells just filled.
			List<EquipValue> equips = mCheckFormationModel.GetEquipsByHPos(selectHero.hero.hpos);
			for (int i = 0; i < equips.Count; i++) {
				XmlItemArm itemArmXml = XmlModel.Get<XmlItemArm> (equips [i].item_id);
				UIFormationBaseCellRenderer renderer = GetCellRenderer (itemArmXml.minor_type);
				renderer.Data = equips [i];
			}
			
			UpdateSuitEffect();
		}
	}
	
	public void UpdateTreasureCellRender()
	{
		FormationItemValue selectHero = mCheckFormationModel.selectHero;
		if (selectHero.hero != null) {
			// Treasures use the same cell lookup by minor_type, and a treasure whose type has no
			// matching cell is skipped.
			List<TreasureValue> treasures = mCheckFormationModel.GetTreasuresByHPos(selectHero.hero.hpos);
			for (int i = 0; i < treasures.Count; i++) {
				XmlItemTreasure itemTreasureXml = XmlModel.Get<XmlItemTreasure>(treasures[i].item_id);
				UIFormationBaseCellRenderer renderer = GetCellRenderer(itemTreasureXml.minor_type);
				if(renderer != null){
					renderer.Data = treasures[i];
				}
			}
		}
	}
	
	public void UpdateGenuineCellRender(){
		// Does nothing until the genuine grid has been created.
		if(mGenuineCells == null){
			return;
		}
		FormationItemValue selectHero = mCheckFormationModel.selectHero;
		if (selectHero.hero != null){
			List<GenuineValue> geniunes = mCheckFormationModel.GetGenuinesByHPos(selectHero.hero.hpos);
			for(int i = 0; i < geniunes.Count; i ++){
				// position is 1-based, so position 1 fills cell 0. The slot's existing value
				// object is updated and then written back through Data.
				UIFormationGenuineItemRenderer renderer = mGenuineCells[geniunes[i].position - 1];
				FormationGenuineItemValue itemValue = renderer.Data as FormationGenuineItemValue;
				itemValue.genuine = geniunes[i]; 
				renderer.Data = itemValue;
			}
		}
	}

	private UICheckFormationBodyItemRenderer GetBodyRenderer(FormationItemValue value) 
	{
		// Matches by reference on the data object that CreateBody assigned to each body.
		for (int i = 0; i < mBodys.Count; i++)
			if (mBodys [i].Data == value)
				return mBodys [i];
		
		return null;
	}
	
	private UIFormationBaseCellRenderer GetCellRenderer(int type)
	{
		// Searches by GameObject name; type 3 matches "Equip3". Returns null when no cell has that
		// name.
		for (int i = 0; i < mCells.Length; i++)
			if (mCells [i].name == "Equip" + type)
				return mCells [i];
		
		return null;
	}
	
	#endregion
	
	#region Create Partner Head
	
	private void CreateHeroGenuines()
	{
		// Prepares the model's genuine item data before it is read back as the current lineup
		// hero's collection.
		mCheckFormationModel.InitGenuineItemData();
		mGenuineGrid = heroGenuine.GetComponentInChildren<UIGrid>();
		GameObject itemRenderer = AssetManager.LoadAtModule("FormationGenuineItemRenderer", "Formation");
		ListCollection itemCollect = mCheckFormationModel.GetNowLineUpHeroGenuineData();
		for (int i = 0; i < itemCollect.Count; i++)
		{
			FormationGenuineItemValue value = (FormationGenuineItemValue)itemCollect[i];
			GameObject itemObj = Instantiate(itemRenderer) as GameObject;
			itemObj.transform.parent = mGenuineGrid.transform;
			itemObj.transform.localScale = Vector3.one;
			itemObj.transform.localPosition = Vector3.zero;
			UIFormationGenuineItemRenderer head = itemObj.GetComponent<UIFormationGenuineItemRenderer>();
			head.Data = value;
			
			UIEventListener.Get(itemObj).onClick = OnClickHeroGenuine;
		}
		// Collected after all items are parented, so array order follows child order. That order
		// is the one the position-1 indexing and the entry effect rely on.
		mGenuineCells = mGenuineGrid.GetComponentsInChildren<UIFormationGenuineItemRenderer>();
		mGenuineGrid.repositionNow = true;
		// The entry animation starts once the grid has laid the items out, so the ±200 offsets are
		// applied to final positions.
		mGenuineGrid.onReposition = ShowGeniuneEntryEffect;
		isCreateGenuine = true;
		UpdateGenuineCellRender();
	}
	
	private void OnClickHeroGenuine(GameObject go)
	{
		UIFormationGenuineItemRenderer renderer = go.GetComponent<UIFormationGenuineItemRenderer> ();
		FormationGenuineItemValue value = renderer.Data as FormationGenuineItemValue;
		// Locked and empty slots are ignored; only a slot holding a genuine opens the alert.
		if (value.isLock) {
			return;
		}
		if (value.genuine != null) {
			GenuineAlert.Show(value.genuine, null, "升級", "關閉", false,string.Empty);
		}
	}
	
	private void CreateBody()
	{
		GameObject itemRenderer = AssetManager.LoadAtModule("CheckFormationBodyItemRenderer", "CheckFormation");
		UIGrid bodyGrid = heroBody.GetComponentInChildren<UIGrid>();
		
		for (int i = 0; i < mListContent.DataProvider.Count; i++) {
			FormationItemValue value = (FormationItemValue)mListContent.DataProvider[i];
			// Locked, partner, stone, tactics and collection entries get no body. The name uses
			// the index in the full list, so skipped entries leave gaps such as Body0, Body1,
			// Body4.
			if (!value.isLock && !value.isPartner && !value.isStone && !value.isTactics && !value.isCollection) {
				GameObject itemObj = Instantiate(itemRenderer) as GameObject;
				itemObj.transform.parent = bodyGrid.transform;
				itemObj.transform.localScale = Vector3.one;
				itemObj.transform.localPosition = Vector3.zero;
				itemObj.name = "Body" + i;
				UICheckFormationBodyItemRenderer bodyRenderer = itemObj.GetComponent<UICheckFormationBodyItemRenderer>();
				bodyRenderer.Data = value;
				mBodys.Add(bodyRenderer);
				
				UIEventListener.Get(itemObj).onClick = onClickBody;
			}
		}
		bodyGrid.repositionNow = true;
	}
	
	private void CreatePartnerHero()
	{
		// Partner data is prepared in the model before both the main and extra partner collections
		// are read.
		mCheckFormationModel.InitPartnerHeroItemData();
		GameObject itemRenderer = AssetManager.LoadAtModule("CheckFormationHeadItemRenderer", "CheckFormation");
		ListCollection itemCollect = mCheckFormationModel.GetPartnerHerosData();
		ListCollection extraPartnerCollect = mCheckFormationModel.GetExtraPartnerHerosData();
		for (int i = 0; i < itemCollect.Count; i++)
		{
			FormationItemValue value = (FormationItemValue)itemCollect[i];
			GameObject itemObj = Instantiate(itemRenderer) as GameObject;
			itemObj.transform.parent = mPartnerHeroGrid.transform;
			itemObj.transform.localScale = Vector3.one;
			itemObj.transform.localPosition = Vector3.zero;
			mPartnerHeroHeads.Add(itemObj);
			UICheckFormationHeadItemRenderer head = itemObj.GetComponent<UICheckFormationHeadItemRenderer>();
			head.Data = value;
			
			UIEventListener.Get(itemObj).onClick = OnClickPartnerHead;
		}

		for (int i = 0; i < extraPartnerCollect.Count; i++) {
			FormationItemValue value = (FormationItemValue)extraPartnerCollect[i];
			GameObject itemObj = Instantiate(itemRenderer) as GameObject;
			itemObj.transform.parent = mExtraPartnerHeroGrid.transform;
			itemObj.transform.localScale = Vector3.one;
			itemObj.transform.localPosition = Vector3.zero;
			// Heads from both grids go into one list so that CleanPartner destroys them together.
			mPartnerHeroHeads.Add(itemObj);
			UICheckFormationHeadItemRenderer head = itemObj.GetComponent<UICheckFormationHeadItemRenderer>();
			head.Data = value;
			
			UIEventListener.Get(itemObj).onClick = OnClickPartnerHead;
		}
		mPartnerHeroGrid.repositionNow = true;
		mExtraPartnerHeroGrid.repositionNow = true;
	}
	
	private void OnClickPartnerHead(GameObject go)
	{
		UICheckFormationHeadItemRenderer renderer = go.GetComponent<UICheckFormationHeadItemRenderer> ();
		FormationItemValue value = renderer.Data as FormationItemValue;
		if (value.isLock) {
			return;
		}
		if (value.hero != null) {
			// The stats shown come from the model's GetCheckHeroValue, not from fields of the
			// clicked head's hero.
			CheckFormationHeroValue checkHero = mCheckFormationModel.GetCheckHeroValue();
			AttributeValue attribute = new AttributeValue();
			attribute.damage = checkHero.attack;
			attribute.hp = checkHero.hp;
			attribute.magDefend = checkHero.magic_defend;
			attribute.phyDefend = checkHero.physical_defend;
			string back = "Back";
			HeroPopup.Show (value.hero, back, null, HeroPopup.Type.Other, attribute, checkHero.union_info);
		}
	}
	
	private void CreatePartner()
	{
		mUnionGrid = partnerUnion.GetComponentInChildren<UIGrid>();
		GameObject itemRenderer = AssetManager.LoadAtModule("FormationParnerGroupItemRenderer", "Formation");
		// Each union group object is tracked in mPartnerUnions so it can be destroyed when the
		// partner view closes.
		ListCollection itemCollect = mCheckFormationModel.GetLineUpHerosPartnerData();
		for (int i = 0; i < itemCollect.Count; i++)
		{
			FormationPartnerItemValue value = (FormationPartnerItemValue)itemCollect[i];
			GameObject itemObj = Instantiate(itemRenderer) as GameObject;
			itemObj.transform.parent = mUnionGrid.transform;
			itemObj.transform.localScale = Vector3.one;
			itemObj.transform.localPosition = Vector3.zero;
			mPartnerUnions.Add(itemObj);
			UIFormationParnerGroupItemRenderer head = itemObj.GetComponent<UIFormationParnerGroupItemRenderer>();
			head.Data = value;
		}
		mUnionGrid.repositionNow = true;
	}
	
	private void onClickBody(GameObject go)
	{
		UICheckFormationBodyItemRenderer renderer = go.GetComponent<UICheckFormationBodyItemRenderer> ();
		// Clicking a body opens the hero popup using the same stat mapping as OnClickPartnerHead.
		FormationItemValue value = renderer.Data as FormationItemValue;
		if (value.hero != null) {
			CheckFormationHeroValue checkHero = mCheckFormationModel.GetCheckHeroValue();
			AttributeValue attribute = new AttributeValue();
			attribute.damage = checkHero.attack;
			attribute.hp = checkHero.hp;
			attribute.magDefend = checkHero.magic_defend;
			attribute.phyDefend = checkHero.physical_defend;
			HeroPopup.Show (value.hero, "Back", null, HeroPopup.Type.Other, attribute, checkHero.union_info);
		}
	}
	
	#endregion
	
	/// <summary>
	/// clears the infomation.
	/// </summary>
	private void ClearInfomation()
	{
		// Empties every equip and treasure cell. Genuine cells keep their value objects with only
		// the genuine cleared, so lock state survives for UpdateGenuineCellRender.
		for (int i = 0; i < mCells.Length; i++)
		{
			mCells[i].Data = null;
		}
		if (mGenuineCells != null) {
			for (int i = 0; i < mGenuineCells.Length; i++){
				FormationGenuineItemValue value = mGenuineCells[i].Data as FormationGenuineItemValue;
				value.genuine = null;
				mGenuineCells[i].Data = value;
			}
		}
		mAttribute.Clear();
	}
	
	private void OnClickEnterPantner()
	{
		mHeroPartner.SetActive(true);
		// The controller and its close trigger are wired only once. The partner items, though, are
		// rebuilt on every entry and destroyed by CleanPartner on exit.
		if (mFormationPartnerController == null) {
			mFormationPartnerController = mHeroPartner.GetComponentInChildren<UICheckFormationPartnerController>();
			mFormationPartnerController.onTrigger = TriggerEvent;
		}
		CreatePartner();
		CreatePartnerHero();
		heroBody.SetActive(false);
		heroAttribute.SetActive(false);
		heroEquip.SetActive(false);
		heroGenuine.SetActive(false);
		heroStars.SetActive(false);
	}
	private void OnClickOutPantner()
	{
		// Destroys the partner items before the main panels are shown again; the equip view is the
		// one restored.
		CleanPartner();
		mHeroPartner.SetActive(false);
		heroBody.SetActive(true);
		heroAttribute.SetActive(true);
		heroEquip.SetActive(true);
		heroStars.SetActive(true);
	}
	
	private void OnClickGenuineOrEquip(){
		// Toggles by whether the equip panel is active. The button and label show the icon of the
		// view it will switch to, and genuine items are built on the first switch only.
		if(heroEquip.activeSelf){
			heroEquip.SetActive(false);
			heroGenuine.SetActive(true);
			genuine.spriteName = "equip";
			genuine.MakePixelPerfect();
			genuineOrEquip.disabledSprite = "equip";
			genuineOrEquip.normalSprite = "equip";
			genuineOrEquip.hoverSprite = "equip";
			genuineOrEquip.pressedSprite = "equip";
			if(!isCreateGenuine){
				CreateHeroGenuines();
			} else {
				ShowGeniuneEntryEffect();
			}
		} else {
			heroEquip.SetActive(true);
			heroGenuine.SetActive(false);
			genuine.spriteName = "genuine";
			genuine.MakePixelPerfect();
			genuineOrEquip.disabledSprite = "genuine";
			genuineOrEquip.normalSprite = "genuine";
			genuineOrEquip.hoverSprite = "genuine";
			genuineOrEquip.pressedSprite = "genuine";
			ShowEquipEntryEffect();
		}
	}
	
	private void CleanPartner()
	{
		// Destroys every tracked partner object and then empties both lists, so the next entry
		// starts from nothing.
		for (int i = 0; i < mPartnerHeroHeads.Count; i++)
		{
			Destroy(mPartnerHeroHeads[i].gameObject);
		}
		for (int i = 0; i < mPartnerUnions.Count; i++)
		{
			Destroy(mPartnerUnions[i].gameObject);
		}
		mPartnerHeroHeads.Clear();
		mPartnerUnions.Clear();
	}
	
	
	public static void Show(int userId)
	{
		// Returns silently if the prefab cannot be loaded. The user id is stored before
		// instantiation so that Start on the new instance requests the right user.
		GameObject instance = AssetManager.LoadAtModule("CheckFormationPopup", "CheckFormation");
		if (instance == null) {
			return;
		}
		mUserId = userId;
		GameObject inst = Instantiate(instance) as GameObject;
		inst.transform.parent = UIRoot.list[0].transform;
		inst.transform.localPosition = new Vector3(0, 570, 0);
		inst.transform.localRotation = Quaternion.identity;
		inst.transform.localScale = Vector3.one;
	}

	private void ShowEquipEntryEffect() {
		if (mIsShowingEntryEffect) return;
		// The loop pairs cells (0,1), (2,3) and (4,5), so it needs at least six cells. The even
		// cell starts 200 to the left and the odd cell 200 to the right, and both tween back over
		// 0.3 seconds. The flag is cleared when the last odd cell's tween finishes.
		for (int i = 1; i < 4; i++) {
			mCells[i * 2 - 2].gameObject.transform.localPosition = new Vector3(mCells[i * 2 - 2].gameObject.transform.localPosition.x - 200, mCells[i * 2 - 2].gameObject.transform.localPosition.y, mCells[i * 2 - 2].gameObject.transform.localPosition.z);
			mCells[i * 2 - 1].gameObject.transform.localPosition = new Vector3(mCells[i * 2 - 1].gameObject.transform.localPosition.x + 200, mCells[i * 2 - 1].gameObject.transform.localPosition.y, mCells[i * 2 - 1].gameObject.transform.localPosition.z);
			mIsShowingEntryEffect = true;
			TweenPosition.Begin(mCells[i * 2 - 2].gameObject, 0.3f, new Vector3(mCells[i * 2 - 2].gameObject.transform.localPosition.x + 200, mCells[i * 2 - 2].gameObject.transform.localPosition.y, mCells[i * 2 - 2].gameObject.transform.localPosition.z));
			TweenPosition tweenPosition = TweenPosition.Begin(mCells[i*2 - 1].gameObject, 0.3f, new Vector3(mCells[i*2 - 1].gameObject.transform.localPosition.x - 200, mCells[i*2 - 1].gameObject.transform.localPosition.y, mCells[i*2 - 1].gameObject.transform.localPosition.z));
			if (i == 3) {
				tweenPosition.AddOnFinished(ResetShowingEntryEffectState);
			}
		}
	}
	private void ShowGeniuneEntryEffect() {
		if (mIsShowingEntryEffect) return;
		// Works like the equip effect but over four pairs, cells 0 to 7, so it needs eight genuine
		// cells. The reset callback is attached when i is 3, on cell 5's tween.
		for (int i = 1; i < 5; i++) {
			mGenuineCells[i * 2 - 2].gameObject.transform.localPosition = new Vector3(mGenuineCells[i * 2 - 2].gameObject.transform.localPosition.x - 200, mGenuineCells[i * 2 - 2].gameObject.transform.localPosition.y, mGenuineCells[i * 2 - 2].gameObject.transform.localPosition.z);
			mGenuineCells[i * 2 - 1].gameObject.transform.localPosition = new Vector3(mGenuineCells[i * 2 - 1].gameObject.transform.localPosition.x + 200, mGenuineCells[i * 2 - 1].gameObject.transform.localPosition.y, mGenuineCells[i * 2 - 1].gameObject.transform.localPosition.z);
			mIsShowingEntryEffect = true;
			TweenPosition.Begin(mGenuineCells[i * 2 - 2].gameObject, 0.3f, new Vector3(mGenuineCells[i * 2 - 2].gameObject.transform.localPosition.x + 200, mGenuineCells[i * 2 - 2].gameObject.transform.localPosition.y, mGenuineCells[i * 2 - 2].gameObject.transform.localPosition.z));
			TweenPosition tweenPosition = TweenPosition.Begin(mGenuineCells[i*2 - 1].gameObject, 0.3f, new Vector3(mGenuineCells[i*2 - 1].gameObject.transform.localPosition.x - 200, mGenuineCells[i*2 - 1].gameObject.transform.localPosition.y, mGenuineCells[i*2 - 1].gameObject.transform.localPosition.z));
			if (i == 3) {
				tweenPosition.AddOnFinished(ResetShowingEntryEffectState);
			}
		}
	}
	
	private void UpdateSuitEffect() {
		// Each equipped item's onSuit_Count starts at 1 and goes up for every other equipped item
		// whose id appears in its suit's comma-separated suit_items. If the suit lists
		// "101,102,103" and cells hold 101 and 102, both end up at 2. Items with the same id as
		// the one being counted are not compared.
		for (int i = 0; i < mCells.Length; i++) {
			if(mCells[i].Data is EquipValue) {
				EquipValue value = mCells[i].Data as EquipValue;
				value.onSuit_Count = 1;
				XmlItemArm equip = XmlModel.Get<XmlItemArm>(value.item_id);
				if(equip.suit > 0) {
					XmlSuit suit = XmlModel.Get<XmlSuit>(equip.suit);
					string[] suitItems = suit.suit_items.Split(',');
					for (int j = 0; j < mCells.Length; j++) {
						if(mCells[j].Data is EquipValue) {
							EquipValue itemValue = mCells[j].Data as EquipValue;
							XmlItemArm itemEquip = XmlModel.Get<XmlItemArm>(itemValue.item_id);
							if(equip.id != itemEquip.id){
								foreach (string items in suitItems) {
									if(items == itemEquip.id.ToString()){
										value.onSuit_Count ++;
									}
								}
							}
						}
					}
				}
				mCells[i].Data = value;
			}
		}
	}
	
	private void ResetShowingEntryEffectState() {
		mIsShowingEntryEffect = false;
	}
	
	private void TriggerEvent(string type, object data) {
		// Only the partner controller's "ON_CLOSE_PARTNER" trigger is handled, and it leaves the
		// partner view.
		if (type == "ON_CLOSE_PARTNER") {
			OnClickOutPantner();
		}
	}
}
