/*
 * Drives the genuine-draw screen. Start lays out the panels from Config.RealHeight, builds five
 * ball views and subscribes to three GenuineModel events, and OnDestroy removes those
 * subscriptions. A button click checks the cost, sends a request through GenuineModel and disables
 * all three buttons. A failure event re-enables them; a success appends the drawn items to the
 * shared ListCollection, moves the balls for the new star and plays the effect, new-item and girl
 * animations. The girl timer then calls SetPos, and the end of its tween re-enables the buttons,
 * so they stay locked for the whole sequence.
 */
using System;
using UnityEngine;

public class GenuineGetController : UIAutoCommitBehaviour
{
		public UIWidget container; 
	
		public UIPanel pnlGernuine;
	
		public UIButton btnSatrt;
	
		public UIButton btnCall;
	        
	    private GameObject mGenuineBall;
	
		private GenuineBallController[] mGenuineBalls;
	
		public UILabel lblGenuinePrice; 
	
		public UILabel lblCallPrice; 
	
		public Transform gernuineCrl; 
	
		private UIButton mBtn10;
	
		private UISprite mLine;
	
		private UIListLayoutTiled mGernuineContent;
	
		private ListCollection mGenuineCollection;
	
		private GenuineModel mGenuineModel;
	
		private UISprite mEffects;
	
		private UISpriteAnimation mEffect;
    
		private UISprite mNewGen;
	
		private UISpriteAnimation mNewGenEf;
	
		private UISprite mGirl;
	
		private UISpriteAnimation mGirlEf;
	
		private UILabel mLblCall;
	
		/// <summary>
		/// Count shown on the call label; read from the global direct entry in Start and lowered by
		/// one per successful call result, never below zero.
		/// </summary>
		private int mCallNum;
	
 		/// <summary>
 		/// Vertical distance from the list content to the new-item sprite, computed once in Start
 		/// and used by SetPos as the tween's reference point.
 		/// </summary>
 		private int mPos;
	
		/// <summary>
		/// Ball offset by distance from the selected ball: row 0 is the selected ball and row 4 the
		/// farthest. CreateBall mirrors x to the left for balls before the selection.
		/// </summary>
		private int[][] mBallPos = new int[][]{
	    new int[]{0, 0},
	    new int[]{125, 10}, 
	    new int[]{180, 25},
	    new int[]{225, 50},
	    new int[]{255, 80}
	  };
	
		/// <summary>
		/// Scale per distance, paired row by row with mBallPos.
		/// </summary>
		private float[] mBallScal = new float[] { 1f, 0.8f, 0.7f, 0.6f, 0.5f };
	
		private GenuineVO mData;
	
		protected override void Start ()
		{
		// Height left for the list after fixed margins; e.g. a RealHeight of 960 gives 660.
		int height = (int)Config.RealHeight - 50 - 120 - 50 - 80;
	
	    gernuineCrl.localPosition = new Vector3(0, -Config.RealHeight + 136f - 30f, 0);
		
		Vector4 region = pnlGernuine.baseClipRegion;
		// The clip area gets half that height minus 45 and is centred below the panel origin: with
		// height 660, w is 285 and y is -142.5.
		region.w = height / 2 - 45;
		region.y = -region.w / 2f;
		pnlGernuine.baseClipRegion = region;
		
		pnlGernuine.transform.localPosition = new Vector3(0f, -165f, 0);
	
	    container.height = (int)Config.RealHeight;
		container.transform.localPosition = pnlGernuine.transform.localPosition;
	
		mGenuineModel = ModelManager.GetModel<GenuineModel>();
		// Each AddObserver here has a matching RemoveObserver in OnDestroy; without it the model
		// would keep calling into a destroyed view.
		mGenuineModel.AddObserver(GenuineModel.EVENT_GENUINE_RESULT,OnStartGenuineResult);
		mGenuineModel.AddObserver(GenuineModel.EVENT_GENUINE_UPRESULT,OnBtnResult);
		mGenuineModel.AddObserver(GenuineModel.EVENT_CALL_GENUINE,OnCallGenuineResult);
		
		
		Transform genuineCtrl = UnityHelper.Get<Transform>(transform,"GenuineCtrl");
		mBtn10 = UnityHelper.Get<UIButton>(genuineCtrl,"BtnGenuine10");
	
		mGernuineContent = pnlGernuine.GetComponentInChildren<UIListLayoutTiled>();
		mGernuineContent.ItemRenderer = AssetManager.LoadAtModule ("GenuinesItemRenderer","Genuine");
		
		EventDelegate.Add(btnSatrt.onClick, OnClickStart);

		EventDelegate.Add(btnCall.onClick, OnClickCall);
		
		EventDelegate.Add(mBtn10.onClick, OnClickStart10);
	
		mLine = UnityHelper.GetSprite(transform,"Line");
		mLine.transform.localPosition = new Vector3(0,-height / 2 - 40 - 50 - 33f,0);
	
		mGenuineBall = UnityHelper.GetObject(transform, "GenuineCtrl/Genuines");
		
		// Five balls are built because mBallPos and mBallScal have five rows; each gets a quality
		// sprite name numbered 1 to 5.
		for (int i=0;i<5;i++)
		{
		GameObject t = AssetManager.LoadAtModule("GenuineBall","Genuine");
	
		GameObject k = Instantiate(t) as GameObject;
	
		k.transform.parent = mGenuineBall.transform;
		k.transform.localScale = Vector3.one;
		k.transform.localPosition = Vector3.zero;
	
		GenuineBallController g = k.GetComponent<GenuineBallController>();
		string s = "zhenqi_quality_"+(i+1).ToString();
		g.Data = s;
		}
		
		mGenuineBalls = mGenuineBall.GetComponentsInChildren<GenuineBallController>();
	
		mEffects = UnityHelper.GetSprite(mGenuineBall,"Sprite");
		mEffect = mEffects.GetComponent<UISpriteAnimation>();
	
		mNewGen = UnityHelper.GetSprite(mGenuineBall,"New");
		mNewGenEf = mNewGen.GetComponent<UISpriteAnimation>();
		
		mNewGenEf.framesPerSecond = 9;
	
		mGirl = UnityHelper.GetSprite(genuineCtrl,"Bg/Bg");
		mGirlEf = mGirl.GetComponent<UISpriteAnimation>();
	
		mGirlEf.framesPerSecond = 4;
		mGirlEf.loop = false;
		mGirlEf.Pause();
		
		int newY =  (int)(mNewGen.transform.localPosition.y + mGenuineBall.transform.localPosition.y + genuineCtrl.localPosition.y);
		int pnlY = (int)(pnlGernuine.transform.localPosition.y + mGernuineContent.transform.localPosition.y);
	
		// Both values sum local y offsets up their parent chains; e.g. a new-item y of -200 and a
		// list y of -300 give 100.
		mPos = newY - pnlY;
	
		GlobalModel gm = ModelManager.GetModel<GlobalModel>();
		DirectValue direct = gm.GetDirectByID(12085);
		mCallNum = direct == null ? 0 : direct.num;
		mLblCall = UnityHelper.GetLabel(lblCallPrice, "Label/Sprite/Label");
		mLblCall.text = "[ffff00]1[00ff00](擁有" + mCallNum + ")";
		mLblCall.MakePixelPerfect();
	
		mGenuineCollection = new ListCollection();
		
		UISprite bg = UnityHelper.GetSprite(transform,"Bg");
		bg.transform.localPosition = pnlGernuine.transform.localPosition;
		bg.height = (int)pnlGernuine.height + 10;
		UISprite callRmb = UnityHelper.GetSprite(lblCallPrice,"Label/Sprite");
		callRmb.spriteName = XmlModel.Get<XmlItemDirect>(12085).head_icon;
		
		base.Start();
		}
		
		/// <summary>
		/// A successful call uses up one owned call item, then reuses the draw-result path for the
		/// list, the balls and the animations.
		/// </summary>
		void OnCallGenuineResult(object data)
		{
		if (mCallNum > 0 ) 
			{
			mCallNum--;
			}
		mLblCall.text = "[ffff00]1[00ff00](擁有" + mCallNum + ")";
		mLblCall.MakePixelPerfect();
			
		OnStartGenuineResult(data);
		SubUserInfoController.Show(gameObject.transform, 60, -32, 
                                  SubUserInfoType.Level,9,99912,mGenuineModel.Piece);
		}
		
		
		/// <summary>
		/// Raised by the model when a draw or call fails, so only the buttons need unlocking.
		/// </summary>
		void OnBtnResult(object data)
		{
		SetBtn(true);
		}
		
		/// <summary>
		/// Timer callback; it hides and rewinds the burst effect and unregisters itself only if the
		/// animation is still playing when it fires.
		/// </summary>
		void OnEffectFinish()
		{
		if (mEffect.isPlaying)
			{
			mEffects.gameObject.SetActive(false);
			mEffect.ResetToBeginning();
			UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
			}
		}
		
		/// <summary>
		/// The model check means nothing is removed if Start never ran; both timers are cleared so
		/// neither can fire after destruction.
		/// </summary>
		void OnDestroy()
		{
		if(mGenuineModel != null)
			{
			mGenuineModel.RemoveObserver(GenuineModel.EVENT_GENUINE_RESULT, OnStartGenuineResult);
			mGenuineModel.RemoveObserver(GenuineModel.EVENT_GENUINE_UPRESULT,OnBtnResult);
			mGenuineModel.RemoveObserver(GenuineModel.EVENT_CALL_GENUINE,OnCallGenuineResult);
	    	UpdateManager.GetInstance().RemoveTimerHandler(OnEffectFinish);
	    	UpdateManager.GetInstance().RemoveTimerHandler(OnGirlEffectFinish);
			}
		}
		
		void OnGetGenuineListResult(object data)
		{
		Data = mGenuineModel.GenuineVO;
		InvalidNow();
			
		}
	
		public GenuineVO Data
		{
		set {mData = value;}
		}
		#region ball
		/// <summary>
		/// Moves every ball by its distance from index. With index 2, ball 0 goes to (-180, 25) at
		/// 0.7 scale, ball 2 to (0, 0) at full scale and ball 4 to (180, 25). Every distance must
		/// stay within 0 to 4, so quality must be 1 to 5.
		/// </summary>
		private void CreateBall(int index)
		{
		for (int i =0; i<mGenuineBalls.Length;i++)
			{
			int a = i-index > 0 ? 1 : -1;
			int b = Math.Abs(i-index);
			TweenPosition.Begin(mGenuineBalls[i].transform.gameObject, 0.3f, new Vector3(a*mBallPos[b][0], mBallPos[b][1], 0));
			TweenScale.Begin(mGenuineBalls[i].transform.gameObject, 0.3f, new Vector3(mBallScal[b], mBallScal[b], 0));
			}
	  	}
	
		/// <summary>
		/// Number of items in the list, used by SetPos to find the row and column of the newest
		/// item.
		/// </summary>
		private int mGenuineCout;
		#endregion
	
	    /// <summary>
	    /// Rebuilds the list from the model's full VO. Each item's item_type, check and shop are
	    /// reset to 0 or false, which GenuineItemRenderer reads as an owned item with the upgrade
	    /// dialog.
	    /// </summary>
	    protected override void CommitData()
		{
		if (mData!=null)
			{
			mGenuineCollection.Clear();
			foreach (GenuineValue g in mData.listvo)
				{
				g.item_type = 0;
				g.check = false;
				g.shop = 0;
				mGenuineCollection.Add(g);
				}
			mGernuineContent.DataProvider = mGenuineCollection;
			mGenuineCout = 0;
			mGenuineCout = mData.listvo.Count;
			
			XmlZhenqiChoose xmlVo = XmlModel.Get<XmlZhenqiChoose>(mData.cur_star);
			CreateBall(xmlVo.quality - 1);
			lblGenuinePrice.text = xmlVo.zhenqi_cost;
			lblGenuinePrice.MakePixelPerfect();
			lblCallPrice.text = mData.gold.ToString();
			lblCallPrice.MakePixelPerfect();
			}
		}
		
		/// <summary>
		/// Toggles all three buttons together so a second request cannot start while one is
		/// pending.
		/// </summary>
		private void SetBtn(bool bo)
		{
		btnCall.enabled = bo;
		btnSatrt.enabled = bo;
		mBtn10.enabled = bo;
		}
		
		private void OnClickStart()
		{
		AudioManager.GetInstance().PlaySound ("normal_button");
		// The price comes from the label text set by CommitData or a draw result, so the label
		// must hold integer text or int.Parse throws.
		if (GlobalModel.GetUser().silver < int.Parse(lblGenuinePrice.text))
			{
			ItemAlert.Show(ItemAlert.SILVER, 0);
			return;
			}
		ASObject a = new ASObject();
		a["num"] = 1;
		mGenuineModel.DoStartGenuineRequest(a);
		SetBtn(false);
		}
		
		private void OnClickStart10()
		{
      		AudioManager.GetInstance().PlaySound ("normal_button");
		// The ten-draw button uses a fixed silver threshold of 360000 and asks for num 30.
		if (GlobalModel.GetUser().silver < 360000)
			{
			ItemAlert.Show(ItemAlert.SILVER, 0);
			return;
			}
		ASObject a = new ASObject();
		a["num"] = 30;
		mGenuineModel.DoStartGenuineRequest(a);
		SetBtn(false);
		}
		
		/// <summary>
		/// Appends rather than clears, so the list grows with each draw. The last item of the
		/// result drives the new-item animation, so listvo must not be empty.
		/// </summary>
		private void OnStartGenuineResult(object data)
		{
		GenuineVO startVo = (GenuineVO)data;
		
		for (int i=0;i<startVo.listvo.Count;i++)
			{
			mGenuineCollection.Add(startVo.listvo[i]);
			}
		
		mGernuineContent.DataProvider = mGenuineCollection;
	
		
		mGenuineCout += startVo.listvo.Count;
		
		
		//round
		XmlZhenqiChoose xmlVo = XmlModel.Get<XmlZhenqiChoose>(startVo.cur_star);
		CreateBall(xmlVo.quality - 1);
		lblGenuinePrice.text = xmlVo.zhenqi_cost;
		lblGenuinePrice.MakePixelPerfect();
	
		//effect
		mEffects.gameObject.SetActive(true);
		mEffect.Play();
		// Effect time follows the frame rate: at 30 fps the timer is 30 × 0.1 − 0.8 = 2.2 seconds.
		float time = mEffect.framesPerSecond * 0.1f - 0.8f;
		UpdateManager.GetInstance().AddTimerHandler(OnEffectFinish,time,-1);
		mNewGenEf.Pause();
		
		GenuineValue tg = startVo.listvo[startVo.listvo.Count -1];
		XmlZhenqi tf = XmlModel.Get<XmlZhenqi>(tg.item_id);
		String path = AssetURI.GetUIEffectsPath(tf.head_icon);
		UIAtlas icon = AssetManager.Load<UIAtlas>(path);
		mNewGen.atlas = icon;
		mNewGen.MakePixelPerfect();
		mNewGen.gameObject.SetActive(true);
		mNewGen.transform.localPosition =Vector3.zero;
		mNewGenEf.namePrefix = tf.head_icon;
		mNewGenEf.Play();
			
		mGirlEf.Play();
		// With framesPerSecond set to 4 in Start, this gives 0.4 seconds before OnGirlEffectFinish
		// calls SetPos.
		float lTime = mGirlEf.framesPerSecond * 0.1f;
		UpdateManager.GetInstance().AddTimerHandler(OnGirlEffectFinish,lTime,-1);

		SubUserInfoController.Show(gameObject.transform, 60, -32, 
                                  SubUserInfoType.Level,9,99912,mGenuineModel.Piece);
		}
		
		/// <summary>
		/// Scrolls the list so the newest item shows and flies the new-item sprite to its cell.
		/// Here row is childrenCount / columnLimit: 12 children in 3 columns give 4, and with 10
		/// items r is 2 and c is 2. With cellHeight 100 and a panel 250 high, 300 exceeds 250, so
		/// the panel moves by 300 + clipOffset.y − 250 + 16.
		/// </summary>
		private void SetPos()
		{
		int row = mGernuineContent.childrenCount / mGernuineContent.columnLimit;
		int r = mGenuineCout % row == 0 ? mGenuineCout / row -1 : mGenuineCout / row;
		
		int dh = (r +1 )* mGernuineContent.cellHeight > (int)pnlGernuine.height ? (r +1 )* mGernuineContent.cellHeight + (int)pnlGernuine.clipOffset.y - (int)pnlGernuine.height + 16 : 0;
			
		SpringPanel.Begin(pnlGernuine.gameObject, new Vector3(0,pnlGernuine.transform.localPosition.y + dh), 18f);

		int c = mGenuineCout % row == 0 ? row : mGenuineCout % row;
		// x is relative to the third column; c = 2 gives −cellWidth.
		int a = c * mGernuineContent.cellWidth - mGernuineContent.cellWidth * 3;
		int wh = (r + 1) * mGernuineContent.cellHeight > (int)pnlGernuine.height ? (int)pnlGernuine.height : (r +1)* mGernuineContent.cellHeight + 16;
		TweenPosition t = TweenPosition.Begin(mNewGen.gameObject, 0.4f, new Vector3(a,-mPos + mNewGen.height / 2 - wh + mNewGen.height - 16));
		// End of the draw sequence: the sprite hides, the girl shows frame "00001" and the buttons
		// unlock.
		EventDelegate.Add(t.onFinished, ()=>{
			mNewGen.gameObject.SetActive(false);
			mGirl.spriteName = "00001";
			SetBtn(true);
		});
		}
		
		private void OnClickCall()
		{
		AudioManager.GetInstance().PlaySound ("normal_button");
		// Asks for confirmation only when no call items are owned and the model status is 0; the
		// alert passes its result to OnCall.
		if (mCallNum <= 0 && mGenuineModel.GenuineVO.status == 0) 
			{
			Alert alert = Alert.Show("是否花費" + mData.gold + "元寶特殊召喚橙色真氣珠？",string.Empty,
	                                 (uint)AlertButtonType.OKCANCEL,null,OnCall);
			alert.LabelNo = "不再提示";
			}
		else
        	{
        	OnCall (1);
        	}
		}
		
		/// <summary>
		/// detail 1 sends the call request directly. detail 2 sends the quick request, which
		/// GenuineModel follows on success by setting status to 1 and sending a call request. Any
		/// other value does nothing and leaves the buttons enabled.
		/// </summary>
		private void OnCall(uint detail)
		{
    	if (detail == 1)
			{
			mGenuineModel.DoCallGenuineRequest();
			SetBtn(false);
			}
    	if (detail == 2)
			{
			mGenuineModel.DoQuickEnergyRequest();
			SetBtn(false);
			}
		}
		
		/// <summary>
		/// Uses the same self-removing timer pattern as OnEffectFinish; SetPos runs only if the
		/// girl animation is still playing.
		/// </summary>
		void OnGirlEffectFinish()
		{
		if (mGirlEf.isPlaying)
			{
			SetPos();
			UpdateManager.GetInstance().RemoveTimerHandler(OnGirlEffectFinish);
			}
		}
	}
