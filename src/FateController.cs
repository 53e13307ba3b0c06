/*
 * Drives the fate screen: a ring of seven ball widgets, each showing one fate level, with the
 * current level in the centre slot, plus cost, attribute and evolution texts. Start builds the
 * view, subscribes to FateModel notifications, requests the fate list and then creates the balls.
 * The list reply gives each ball its level id and refreshes the texts. Clicking the current ball
 * checks stars and silver, raises the overlay and asks the server to level up. On success the star
 * effect chains into MoveFateBall, which slides every ball one slot left, and OnFinishMoveBall,
 * which refills the wrapping ball and unlocks input again; mIsCanClick and mOverlay gate input
 * across this round trip.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FateController : Controller {

	private GameObject mFatePanel;

	private GameObject mFateBall;

	private GameObject mFateAttribute;

	private GameObject mFateMain;

	private UILabel mAddAttribute;

	private UILabel mNowStarsValue;

	private UILabel mCostStarsValue;

	private UILabel mCostSliverValue;

	private UILabel mEvolution2;

	private UILabel mEvolution2Equip;

	private UILabel mLabelAddAttributeFloat;

	private UITexture mBackground;

	private UITexture mHeroBody;

	private UIAnimation mFateBallMC;

	private UIAnimation mFateStarMC;

	private TweenPosition mTweenBody;

	private GameObject mShadow;

	private GameObject mEquipTips;

	private GameObject mMoveBall;

	/// <summary>
	/// Renderers in creation order, parallel to mBalls; index i is the i-th created ball, not the
	/// slot it currently sits in.
	/// </summary>
	private List<UIFateBallItemRenderer> mFateBalls;

	private List<UIGhostChooseItemRenderer> mGhostChoose;

	private List<GameObject> mBalls;

	private FateAttributeController mFateAttributeController;

	private FateModel mFateModel;

	/// <summary>
	/// Number of completed ring rotations; mMoveTime % 7 is the index of the ball that now sits in
	/// slot 0.
	/// </summary>
	private int mMoveTime;

	/// <summary>
	/// fate_level from the latest server reply; the ball whose ball_id equals it is the one a click
	/// levels up, and UpdateAddAttribute shows this level's costs.
	/// </summary>
	private int mFateLevel;

	/// <summary>
	/// Set by UpdateAddAttribute when the level's fate_supply_c is "79"; OnFinishMoveBall then runs
	/// the hero evolution steps.
	/// </summary>
	private bool mEvolution;

	/// <summary>
	/// Cleared by MoveFateBall for the length of a rotation and set again in OnFinishMoveBall.
	/// </summary>
	private bool mIsCanClick = true;

	private GlobalModel mGlobalModel;

	/// <summary>
	/// Star count from the fate list reply, compared with star_cost to decide whether the ball
	/// animation plays.
	/// </summary>
	private int mNowStars;

    /// <summary>
    /// Shared target for the floating label tweens; only y is changed.
    /// </summary>
    private Vector3 mVecAttribute;

    private TweenPosition mTweenPositionA;

    private TweenPosition mTweenPositionB;

    private TweenAlpha mTweenAlpha;

	private BoxCollider mOverlay;

	private FateValue mFateValue;

	/// <summary>
	/// Silver cost of mFateLevel, written by UpdateAddAttribute and checked on click.
	/// </summary>
	private int mNeedSilver;

	/// <summary>
	/// InitView runs first because every later step uses the objects it finds; InitEvent sends the
	/// list request before CreateFateMain has built the balls.
	/// </summary>
	protected override void Start () {

		InitView();

		InitEvent();
		
		Layout();

		CreateFateMain();
		
		base.Start();
	}
	
	/// <summary>
	/// Paths are resolved under mFatePanel, mFateMain or mFateAttribute, so each parent is fetched
	/// before its children.
	/// </summary>
	private void InitView(){

       
		mFatePanel = UnityHelper.GetObject(transform,"FatePanel");
		
		mFateBall = UnityHelper.GetObject(mFatePanel,"FateMain/FateBall");

		mFateAttribute = UnityHelper.GetObject(transform,"Attribute");

		mFateMain = UnityHelper.GetObject(mFatePanel,"FateMain");

        mShadow = UnityHelper.GetObject(mFateAttribute,"Shadow");

        mEquipTips = UnityHelper.GetObject(mFateAttribute, "EquipTips");

		mAddAttribute = UnityHelper.GetLabel(mFateMain,"AttributeBackground/AddAttribute");

		mNowStarsValue = UnityHelper.GetLabel(transform,"Costs/Stars/StarsValue");

		mCostStarsValue = UnityHelper.GetLabel(mFateMain,"AttributeBackground/Cost/Star/StarValue");

		mCostSliverValue = UnityHelper.GetLabel(mFateMain,"AttributeBackground/Cost/Sliver/SliverValue");

		mEvolution2 = UnityHelper.GetLabel(mFateAttribute,"Shadow/Evolution2");

        mEvolution2Equip = UnityHelper.GetLabel(mFateAttribute, "EquipTips/Evolution2");

		mLabelAddAttributeFloat = UnityHelper.GetLabel(mFateMain,"AddAttributeFloat");

		mBackground = UnityHelper.Get<UITexture>(transform,"Background");

		mHeroBody = UnityHelper.Get<UITexture>(mFateMain,"Player");

		mFateBallMC = UnityHelper.Get<UIAnimation>(mFateMain,"FateBallMC");

		mFateStarMC = UnityHelper.Get<UIAnimation>(mFateMain,"FateStarEffect");

		mTweenBody = UnityHelper.Get<TweenPosition>(mFateMain,"Player");

		mOverlay = UnityHelper.Get<BoxCollider>(transform,"Overlay/Overlay");

	}
	
	private void InitEvent(){

		mFateBalls = new List<UIFateBallItemRenderer>();

		mBalls = new List<GameObject>();
		
		mGlobalModel = ModelManager.GetModel<GlobalModel>();

		mFateModel = ModelManager.GetModel<FateModel>();

		mFateAttributeController = mFateAttribute.GetComponent<FateAttributeController>();

		// With isAfterBattle false, the model forwards the list reply here as
		// "get_fate_list_succeed" instead of only updating the city flag.
		mFateModel.isAfterBattle = false;

		mFateModel.DoGetFateList();

		mVecAttribute = new Vector3();

		AddEventHandler();


	}
	
	
	private void Update () {
		
	}
	
	protected override void OnDestroy () {

		if(mFateModel != null){

			mFateModel.RemoveObserver("get_fate_list_succeed",OnGetFateListSucceed);

			mFateModel.RemoveObserver("up_fate_level_succeed",OnUpFateLevelSucceed);

			mFateModel.RemoveObserver("up_fate_level_defail",OnUpFateLevelDefail);

			// Expects the seven objects that CreateFateMain adds to mBalls.
			for (int i = 0; i < 7; i++) {
				
				Destroy(mBalls[i]);
			}
		}
		
		base.OnDestroy();
		
	}
	
	/// <summary>
	/// Example with RealHeight 1136: background 1136 tall, attribute panel at y -936, overlay 1136
	/// tall centred at -568. With RealHeight 800 the background still gets 960.
	/// </summary>
	private void Layout(){

		mBackground.height = Mathf.Max((int)Config.RealHeight,960);

		mFatePanel.transform.localPosition = new Vector3(0,-620,0f);

		mFateAttribute.transform.localPosition = new Vector3(0,-Config.RealHeight + 200,0);



		mOverlay.size = new Vector3(Config.RealWidth,Config.RealHeight,1);

		mOverlay.center = new Vector3(0,-Config.RealHeight / 2,0);

		SubUserInfoController.Show (gameObject.transform,60,-32,SubUserInfoType.Normal,0,0,0);



		// Wider screens (aspect above 0.6) shrink the hero to 70%; both branches place it 300
		// units above the lower half's midpoint.
		if(Config.Aspect > 0.6f){
			
			mHeroBody.transform.localScale = new Vector3(0.7f,0.7f);
			
			mHeroBody.transform.localPosition = new Vector3(0,-Config.RealHeight / 2 + 300);


		}
		else{
			
			mHeroBody.transform.localScale = Vector3.one;
			
			mHeroBody.transform.localPosition = new Vector3 (0, -Config.RealHeight / 2 + 300);
		}

		// The body tween bobs the hero 20 units up from the position just set, so it must follow
		// the placement.
		mTweenBody.from = new Vector3(0,mHeroBody.transform.localPosition.y,0);

		mTweenBody.to = new Vector3(0,mHeroBody.transform.localPosition.y + 20,0);




	}
	
	private void AddEventHandler(){

		mFateModel.AddObserver("get_fate_list_succeed",OnGetFateListSucceed);

		mFateModel.AddObserver("up_fate_level_succeed",OnUpFateLevelSucceed);

		mFateModel.AddObserver("up_fate_level_defail",OnUpFateLevelDefail);


	}

	/// <summary>
	/// Example with fate_level L = 10: ball index 0 gets 14 and indices 1 to 6 get 8 to 13, so the
	/// ball in slot 3 holds the current level. The loop covers only balls that CreateFateMain has
	/// already created.
	/// </summary>
	private void OnGetFateListSucceed(object data){

		mFateValue = (FateValue)data;

		for (int i = 0; i < mFateBalls.Count; i++) {

			FateBallValue ballVal = (FateBallValue)mFateBalls[i].Data;

			List<XmlFate> xmlFate = XmlModel.GetAll<XmlFate>();

			mFateLevel = mFateValue.fate_level;

			// Past the final table level the ids shift down by one, so slot 3 shows the last level
			// (L - 1).
			if(mFateValue.fate_level <= xmlFate[xmlFate.Count - 1].fate_level){

			if( i == 0){

                // Ball index 0 starts in slot 0 and is preloaded with L + 4, the id it needs once
                // its first rotation wraps it to slot 6.
                ballVal.ball_id = mFateValue.fate_level + 4;
			}
			else{

                ballVal.ball_id = mFateValue.fate_level - 3 + i;
				}
			}
			else{

				if(i == 0){
					
					ballVal.ball_id = mFateValue.fate_level + 5;
				}
				else{
					
					ballVal.ball_id = mFateValue.fate_level - 4 + i;
				}
			}
			
			mFateBalls[i].Data = ballVal;
			
		}

		mFateLevel = mFateValue.fate_level;
		
		mFateAttributeController.UpdateAttribute();

		mNowStars = mFateValue.star;

		mNowStarsValue.text = "X" + mFateValue.star.ToString();

		UpdateAddAttribute();
	}

	private void finishLevelUp(){
		mFateStarMC.gameObject.SetActive(false);

		mFateStarMC.isPlay = false;

		MoveFateBall();
	}

	private void OnUpFateLevelSucceed(object data){

		mFateValue = (FateValue)data;

        // The float label starts at y -250 with the gain text of the level just lit, copied before
        // UpdateAddAttribute overwrites mAddAttribute for the next level.
        mVecAttribute.y = -250f;

        mLabelAddAttributeFloat.transform.localPosition = mVecAttribute;

        mLabelAddAttributeFloat.text = mAddAttribute.text;

        mLabelAddAttributeFloat.MakePixelPerfect();

        ShowAddAttributeFloat();

        FateValue vFateValue = (FateValue)data;

		mFateLevel = vFateValue.fate_level;

        GlobalModel.GetUser().fate_lv = vFateValue.fate_level;

        List<XmlFate> xmlFate = XmlModel.GetAll<XmlFate>();

		// Past the last table entry, the text reports that every fate is lit and the ball
		// animation stops.
		if(vFateValue.fate_level > xmlFate[xmlFate.Count - 1].fate_level){

			mAddAttribute.text = "已點亮全部天命";

			mFateBallMC.isPlay = false;

			mFateBallMC.gameObject.SetActive(false);

		}
		

		// mMoveBall is the ball last clicked in OnClickFateBall.
		UIFateBallItemRenderer itemRenderer = mMoveBall.GetComponent<UIFateBallItemRenderer>();

		FateBallValue bVal = itemRenderer.Data as FateBallValue;

		bVal.ball_status = true;

		// The lit state is re-committed after 0.7 s, and only if the renderer and its fateDisable
		// sprite still exist by then.
		UpdateManager.GetInstance().DelayCall(()=>{

			if(itemRenderer != null && itemRenderer.fateDisable != null)
			{
				itemRenderer.Data = bVal;
			}

		},0.7f);



		// Only a selected (centre) ball runs the star effect, whose end calls finishLevelUp and so
		// MoveFateBall.
		if(bVal.isSelected){
			mFateBallMC.gameObject.SetActive(false);
			mFateStarMC.gameObject.SetActive(true);
			mFateStarMC.isPlay = true;

			mFateStarMC.onFinished = finishLevelUp;
		}

       
		mFateAttributeController.UpdateAttribute();

		mNowStarsValue.text = "X" + vFateValue.star.ToString();

	}

	private void OnUpFateLevelDefail(object data){

		// Failure clears only the overlay; mIsCanClick was never cleared on this path, so the ball
		// can be clicked again.
		mOverlay.gameObject.SetActive(false);


	}

    /// <summary>
    /// First of three float stages: rise from -250 to -100 in 0.5 s, then OnFinishTweenAttribute
    /// fades and rises to -50, then OnFinishTweenAlpha cleans up.
    /// </summary>
    private void ShowAddAttributeFloat() {

        mVecAttribute.y = -100;

        mLabelAddAttributeFloat.alpha = 1f;

        mTweenPositionA = TweenPosition.Begin (mLabelAddAttributeFloat.gameObject,0.5f,mVecAttribute);

        mTweenPositionA.AddOnFinished (OnFinishTweenAttribute);

    }



    private void OnFinishTweenAttribute() {

        mVecAttribute.y = -50;

        mTweenAlpha = TweenAlpha.Begin (mLabelAddAttributeFloat.gameObject,0.5f,0);

        mTweenPositionB = TweenPosition.Begin (mLabelAddAttributeFloat.gameObject,0.5f,mVecAttribute);

        mTweenPositionB.AddOnFinished (OnFinishTweenAlpha);
    }

    private void OnFinishTweenAlpha() {
        
        // Removes the three tweener components and parks the now transparent label at y -200.
        Destroy(mTweenPositionA);

        Destroy(mTweenPositionB);

        Destroy(mTweenAlpha);

        mVecAttribute.y = -200;

        mLabelAddAttributeFloat.transform.localPosition = mVecAttribute;


    }

	/// <summary>
	/// Ball i starts in slot i with slot 3 selected; ball_id keeps its default until the fate list
	/// reply assigns it.
	/// </summary>
	private void CreateFateMain(){
		
		XmlHero xmlHero = XmlModel.Get<XmlHero>(GlobalModel.GetUser().hero_id);

		mHeroBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlHero.body_img));

		GameObject ballGO = AssetManager.LoadAtModule("FateBallItemRenderer","Fate");

		for (int i = 0; i < 7; i++) {
			
			GameObject go = Instantiate(ballGO) as GameObject;
			
			go.transform.parent = mFateBall.transform;
			
			go.transform.localScale = Vector3.one;
			
			go.transform.localPosition = BallPosition(i);

            mBalls.Add(go);

			FateBallValue ball = new FateBallValue();
			
			ball.ball_pos = i;
			
			ball.ball_status = false;

			if(i == 3){
				
				ball.isSelected = true;

			}
			else{
				ball.isSelected = false;
			}
			
			UIEventListener.Get(go).onClick = OnClickFateBall;
			
			UIFateBallItemRenderer fateBallItem = go.GetComponent<UIFateBallItemRenderer>();
			
			fateBallItem.Data = ball;
			
			mFateBalls.Add(fateBallItem);
	
		}

	}

	/// <summary>
	/// Ignored while a rotation runs. Any other click records mMoveBall, but only the ball whose
	/// ball_id equals mFateLevel and has a table entry starts a level-up.
	/// </summary>
	private void OnClickFateBall(GameObject go){

		if (!mIsCanClick) {

			return;
		}

		mMoveBall = go;

		UIFateBallItemRenderer fateRenderer = mMoveBall.GetComponent<UIFateBallItemRenderer>();

		FateBallValue ball = fateRenderer.Data as FateBallValue;

		if(ball.ball_id == mFateLevel && fateRenderer.XmlFate != null){

			XmlFate xmlfate = XmlModel.Get<XmlFate>(mFateLevel);

			// Uses the star count from the latest reply; pressing alert button 1 notifies
			// CityModel and HandUpModel.
			if(mFateValue.star < xmlfate.star_cost){

				Alert.Show("您當前副本星數不足，請馬上挑戰首領獲得更多星數！","提示",3,null,(i)=>{

					 if(i == 1){

                        ModelManager.GetModel<CityModel>().NotifyAnObserver("ShowHandUp", "HangUp");

						ModelManager.GetModel<HandUpModel>().NotifyAnObserver("On_Show_Guide_HandUp_Fight",null);

					}

				});

				return;

			}

			// mNeedSilver comes from the last UpdateAddAttribute call for mFateLevel.
			if(mNeedSilver > GlobalModel.GetUser().silver){

				ItemAlert.Show(ItemAlert.SILVER, 0);

				return;

			}

			// The overlay blocks clicks until the server replies; the success path removes it in
			// OnFinishMoveBall (in MoveFateBall past the final level), the failure path in
			// OnUpFateLevelDefail.
			mOverlay.gameObject.SetActive(true);

			mFateModel.DoFateLevelUp();

			AudioManager.GetInstance().PlaySound("xilian");



		}



	}

	private void MoveFateBall(){
		
//	      动画开始 之前先显示背景ball
		if(mFateBallMC.isPlaying){
			
			mFateBallMC.gameObject.SetActive(false);
		
		}
		
//		判断是否可点击
		if(!mIsCanClick){
			
			return;
		}
		
		mIsCanClick = false;

		List<XmlFate> xmlFate = XmlModel.GetAll<XmlFate>();

		// At the final level the method returns while mIsCanClick is still false, so the ring
		// stays still and stops taking clicks; the overlay is removed so the screen takes them.
		if(mFateLevel > xmlFate[xmlFate.Count - 1].fate_level){

			mOverlay.gameObject.SetActive(false);

			return;

		}

		// Each ball moves one slot left: slot k tweens to k - 1 in 0.4 s, and slot 0 jumps to slot
		// 6 without a tween. Example after levelling 10 to 11: the ball in slot 4 with id 11
		// slides into slot 3, becomes selected, and only its tween calls OnFinishMoveBall.
		for (int i = 0; i < 7; i++) {
			
			GameObject from = mBalls[i];
			
			UIFateBallItemRenderer ballItemRederer = from.GetComponent<UIFateBallItemRenderer>();
			
			FateBallValue ballVal = ballItemRederer.Data as FateBallValue;

			ballVal.isSelected = false;
			
			if(ballVal.ball_pos == 0){
				
				from.transform.localPosition = BallPosition(6);
				
			}else{
				
				TweenPosition tweenBall = TweenPosition.Begin(from,0.4f,BallPosition(ballVal.ball_pos -1));
				
				tweenBall.method = UITweener.Method.EaseOut;

				if(ballVal.ball_id == mFateLevel){

					ballVal.isSelected = true;

					mFateBalls[i].Data = ballVal;

					tweenBall.AddOnFinished(OnFinishMoveBall);

				}
			}
			
			// Starts the size change; the renderer's own OnFinish later lowers its ball_pos, so
			// ball_pos read above is still the pre-move slot.
			ballItemRederer.FateBallTranform();
			
			// Counted once per rotation, at the last ball.
			if(i == 6){
				
				mMoveTime++;
				
			}
		}
		
	}

	private void OnFinishMoveBall(){



		if(mFateBallMC.isPlaying){
			
			mFateBallMC.gameObject.SetActive(true);

			mFateBallMC.ResetToBeginning();

		}


		// mEvolution still describes the level just lit, because UpdateAddAttribute runs only
		// further down this method. Quality 4 is raised to 5 on the local hero value and the body
		// texture is reloaded.
		if(mEvolution && !mIsCanClick){
			
			HeroValue mainHero = mGlobalModel.GetMainHero();

			if(mainHero.qua == 4){
				
				mainHero.qua = 5;
				
			}
			
			XmlHero xmlHero = XmlModel.Get<XmlHero>(GlobalModel.GetUser().hero_id);
			
			HeroReliveSuccPopup.Show(mainHero,"MainHero");
			
			//更新卡图
			
			mHeroBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlHero.body_img));
			
			HandUpModel hm = ModelManager.GetModel<HandUpModel>();
			
			if(hm!=null) hm.NotifyAnObserver("UpdateHandUpOwnerHero",null);
			
		}
		
		
		// Example: after the first rotation mMoveTime is 1. Ball index 0 has wrapped to slot 6
		// showing old L + 4 (new L + 3), and ball index 1, now in slot 0, gets new L + 4 for its
		// own wrap.
		FateBallValue lastBallVal = (FateBallValue)mFateBalls[mMoveTime % 7].Data;

        lastBallVal.ball_id = mFateLevel + 4;
		
		mFateBalls[mMoveTime % 7].Data = lastBallVal;

		UpdateAddAttribute();

		// Costs and texts are refreshed for the new level before input is unlocked.
		mOverlay.gameObject.SetActive(false);
		
		mIsCanClick = true;
	}
	
	private void UpdateAddAttribute(){

		XmlFate xmlFate = XmlModel.Get<XmlFate>(mFateLevel);

		if(xmlFate != null){

			mCostStarsValue.text = "X" + xmlFate.star_cost.ToString();

			mCostSliverValue.text = xmlFate.coins_cost.ToString();

			mNeedSilver = xmlFate.coins_cost;

			// The ball animation plays only when both silver and mNowStars cover this level's
			// costs.
			if(GlobalModel.GetUser().silver >= xmlFate.coins_cost && mNowStars >= xmlFate.star_cost){

				mFateBallMC.isPlay = true;

				mFateBallMC.gameObject.SetActive(true);

			}
			else{

				mFateBallMC.isPlay = false;

				mFateBallMC.gameObject.SetActive(false);
			}
		}

        // If the current level comes before the "79" entry, the shadow shows how many levels
        // remain (current 12, entry 15 gives 3); at that entry it shows the same-turn text. Past
        // it, the "80" entry drives the equipment tip the same way.
        XmlFate xmlEvoltuionFate = mFateModel.GetEvolutionPosition();

        if (xmlFate != null && xmlEvoltuionFate != null) {
            if (xmlFate.fate_level < xmlEvoltuionFate.fate_level) {
                mShadow.SetActive(true);
                mEvolution2.text = "[00EEEE]" + (xmlEvoltuionFate.fate_level - xmlFate.fate_level) + "[-]";
            } else if (xmlFate.fate_level == xmlEvoltuionFate.fate_level) {
                mShadow.SetActive(true);
                mEvolution2.text = "[00EEEE]本次[-]";
            } else {
                mShadow.SetActive(false);
				if(mShadow == null || mShadow.activeSelf)
				{
					mShadow.SetActive(false);
				}

                XmlFate xmlUnionFateLv = mFateModel.GetUnionEvolutionPosition();

                if (xmlUnionFateLv != null) {
                    if (xmlFate.fate_level < xmlUnionFateLv.fate_level) {

                        mEquipTips.SetActive(true);

                        mEvolution2Equip.text = "[00EEEE]" + (xmlUnionFateLv.fate_level - xmlFate.fate_level) + "[-]"; 

                    } else if (xmlFate.fate_level == xmlUnionFateLv.fate_level) {


                        mEquipTips.SetActive(true);

                        mEvolution2Equip.text = "[00EEEE]下個[-]";


                    } else {
                        mEquipTips.SetActive(false);
                    }

                } else {

                    mEquipTips.SetActive(false);
                }
                
            }
        } else {

            mShadow.SetActive(false);

			if(mShadow == null || mShadow.activeSelf)
			{
            mShadow.SetActive(false);
			}
        }


		if(xmlFate != null ){

			// fate_supply_c holds "id,amount" pairs separated by '|'. Four attribute ids get a
			// caption and a green amount, and other ids add nothing; captions are joined without
			// separators, and a non-numeric field makes int.Parse throw.
			if(xmlFate.fate_supply_c != "79"){

				string[] attributes = xmlFate.fate_supply_c.Split('|');

				string s = string.Empty;

				for (int i = 0; i < attributes.Length; i++) {

					string[] attribute = attributes[i].Split(',');

					switch(int.Parse(attribute[0])){

					case (int)BattleAttribute.Health:

						s += "生命[00FF00]+" + int.Parse(attribute[1]) + "[-]";

						break;

					case (int)BattleAttribute.Attack:

						s += "攻擊[00FF00]+" + int.Parse(attribute[1]) + "[-]";

						break;

					case (int)BattleAttribute.Melee:

						s += "物防[00FF00]+" + int.Parse(attribute[1]) + "[-]";

						break;

					case (int)BattleAttribute.Ranged:

						s += "法防[00FF00]+" + int.Parse(attribute[1]) + "[-]";

						break;

					}

				}

				mAddAttribute.text = s;

				mEvolution = false;

			}
			else{

				// The "79" entry carries no gains; the text announces hero evolution and sets
				// mEvolution for OnFinishMoveBall.
				mAddAttribute.text = "本次主角將進化";

				mEvolution = true;
			}



		}else{

			// No table entry for mFateLevel means every fate has been lit.
			mAddAttribute.text = "已點亮全部天命";

		}
	}

	/// <summary>
	/// Slot 3 is the top centre at (4, 60) and slots fan out to x ±400; any slot outside 0 to 6
	/// returns the origin.
	/// </summary>
	private Vector3 BallPosition(int pos){
		
		Vector3 posVec;
		
		posVec = new Vector3();
		
		posVec.z = 0;
		
		if(pos == 0){
			
			posVec.x = -400;
			
			posVec.y = -80;
			
		}else if(pos == 1){
			
			posVec.x = -261;
			
			posVec.y = -36F;
			
		}else if(pos == 2){
			
			posVec.x = -156;
			
			posVec.y = 30;
			
		}else if(pos == 3){
			
			posVec.x = 4;
			
			posVec.y = 60;
			
		}else if(pos == 4){
			
			posVec.x = 156;
			
			posVec.y = 30;
			
		}else if(pos == 5){
			
			posVec.x = 261;
			
			posVec.y = -36;
			
		}else if(pos == 6){
			
			posVec.x = 400;
			
			posVec.y = -120;
			
		}
		
		return posVec;
	}

}
