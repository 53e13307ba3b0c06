/*
 * Runs a ten-slot lucky wheel panel backed by ArmyGroupTurntableModel. Start builds the hidden
 * slot items, then subscribes to the model and asks it for the draw list. The open response fills
 * the slots, counters and winners text. A click checks the coin count, asks for confirmation,
 * pulses the plate and then asks the model to roll. The roll response spins the pointer to the
 * chosen slot, shows the reward and refreshes the panel through the same UpdateReward path the
 * open response uses.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ArmyGroupTurntableController : Controller
{
	private ArmyGroupTurntableModel		mModel;

	private GameObject 					mDescription;

	private GameObject 					mLuckPlate;
	private BoxCollider 				mBoxColloder;

	private UILabel						mDesc;
	private UISprite 					mRollPlate;
	private UISprite 					mPointer;
	private UISprite 					mLuckPlateBackground;
	private UILabel 					mTimes;
	private UILabel 					mCoinNum;
	private UILabel 					mBegin;
	private TweenScale 					mTweenScale;
	private TweenRotation 				mTweenRotation;
	private TweenScale 					tweenScale1;
	private TweenScale 					tweenScale2;
	private List<UIGoodsItemRenderer>	mGoodItemRenderers;
	private List<GameObject>			mGoods;

	/// <summary>
	/// Local x,y offsets of the ten slots, read in order by InitView; drawlist entry i is later
	/// shown in the slot built from entry i here.
	/// </summary>
	private string[]					positions 			= new string[]{ "-5,170", "85,135", "150,50", "155,-50", "90,-125", "-5,-150", "-105,-125", "-165,-50", "-165,50", "-100,135", };

	protected override void Start()
	{
		// InitView runs first because the model notifications end in UpdateReward, which needs the
		// slot renderers and labels created there.
		InitView();

		InitEvent();

		base.Start();
	}

	private void InitView()
	{
		mGoodItemRenderers = new List<UIGoodsItemRenderer>();
		mGoods = new List<GameObject>();

		mLuckPlate				= UnityHelper.GetObject(transform,"LuckPlate");
		mBoxColloder 			= UnityHelper.Get<BoxCollider>(transform,"BoxColider");

		mDesc					= UnityHelper.GetLabel(transform,"Description/Background/ScrollView/Desc");
		mRollPlate				= UnityHelper.GetSprite(mLuckPlate,"RollPlate"	);
		mPointer				= UnityHelper.GetSprite(mLuckPlate,"Pointer"	);
		mLuckPlateBackground	= UnityHelper.GetSprite(mLuckPlate,"Background"	);
		mTimes					= UnityHelper.GetLabel(mRollPlate, "Times"		);
		mBegin					= UnityHelper.GetLabel(mRollPlate, "Begin"		);
		mCoinNum				= UnityHelper.GetLabel(transform,"Description/CoinNum");
		// Pulse tween on the Begin label; UpdateReward sets its target, style and duration and
		// starts it.
		mTweenScale 			= mBegin.GetComponentInChildren<TweenScale>();

		GameObject original		= AssetManager.LoadAtModule("GoodsItemRenderer","Controls");
		// Builds exactly ten slot items, one per positions entry, all hidden until UpdateReward
		// gives them draw data.
		for(int i = 0; i < 10; i++)
		{
			GameObject go 		= Instantiate(original) as GameObject;
			string[] pos 		= positions[i].Split(new char[]{',',});
			go.transform.parent = mLuckPlateBackground.transform;
			go.transform.localScale = Vector3.one;
			// Each x is shifted by 5, so "-5,170" gives (0, 170, 0); z is left at 0.
			go.transform.localPosition = new Vector3(int.Parse(pos[0]) + 5,int.Parse(pos[1]));

			// The item ends at scale 0.8, replacing the scale set just above.
			go.transform.localScale = new Vector3(0.8f,0.8f,1);
			go.SetActive(false);
			mGoods.Add(go);
			mGoodItemRenderers.Add(go.GetComponent<UIGoodsItemRenderer>());
		}

		Layout();
	}

	private void InitEvent()
	{
		mModel = ModelManager.GetModel<ArmyGroupTurntableModel>();
		// Observers are added before OpenBpDraw sends its request, so the response notification
		// has a handler.
		mModel.AddObserver("OpenBpDrawSuccess", new NotificationObserver(OnOpenBpDrawSuccess));
		mModel.AddObserver("ProcBpDrawSuccess", new NotificationObserver(OnProcBpDrawSuccess));

		mModel.OpenBpDraw();

		UIEventListener.Get(mRollPlate.gameObject).onClick = OnClickRollPlate;
	}

	protected override void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("OpenBpDrawSuccess", new NotificationObserver(OnOpenBpDrawSuccess));
			mModel.RemoveObserver("ProcBpDrawSuccess", new NotificationObserver(OnProcBpDrawSuccess));
			mModel 	= null;
		}
	}

	private void Layout()
	{
		// Config.Aspect above 0.7 shrinks the plate to 70 percent; at 0.7 or below the prefab
		// scale is kept.
		if (Config.Aspect > 0.7f)
		{
			mLuckPlate.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
		}
	}

	private void OnClickRollPlate(GameObject go)
	{
		// A roll needs the value with ID 12137 to have num of at least 1; a missing entry counts
		// as none and only an alert is shown.
		DirectValue coin = ModelManager.GetModel<GlobalModel>().GetDirectByID(12137);
		if (coin == null || coin.num <= 0)
		{
			LabelAlert.Show("搖獎需要幫派幣", null);
			return;
		}
		// Only answer 1 from the confirmation dialog starts the roll; any other answer does
		// nothing.
		Alert.Show("是否使用1個幫派幣抽獎一次？", string.Empty, 3u, null, delegate(uint detail)
		{
			if (detail == 1u)
			{
				// First half of the press pulse, scaling the plate to 1.2 over 0.1 s. The true
				// flag makes the finish callback one-shot, so a later tween on the same object
				// does not run it again.
				tweenScale1 = TweenScale.Begin(mRollPlate.gameObject,0.1f,new Vector3(1.2f,1.2f,1.2f));
				tweenScale1.method = UITweener.Method.EaseOut;
				EventDelegate.Add(tweenScale1.onFinished,delegate()
                {
					// The box collider object stays active from here until the spin finishes in
					// OnProcBpDrawSuccess.
					mBoxColloder.gameObject.SetActive(true);
					UpdateManager.GetInstance().DelayCall(OnFinishTweenDelay, 0.1f);
                },true);
			}
		});
	}

	private void OnFinishTweenDelay()
	{
		// Second half of the pulse, back to scale 1 over 0.05 s; the roll request is sent only
		// after it finishes, so it always follows the full animation.
		tweenScale2 = TweenScale.Begin(mRollPlate.gameObject,0.05f,new Vector3(1f,1f,1f));
		tweenScale2.method = UITweener.Method.EaseIn;
		EventDelegate.Add(tweenScale2.onFinished,delegate()
        {
			mModel.DoRollLuckyPlate();
        },true);
	}

	private void OnOpenBpDrawSuccess(object data)
	{
		UpdateReward();
	}

	/// <summary>
	/// Shared refresh for both the open and the roll response; it reads the model's current Data.
	/// </summary>
	private void UpdateReward()
	{
		// drawlist entry i goes to slot i; slots beyond the list length keep whatever state they
		// had.
		for(int i = 0; i < mModel.Data.drawlist.Length; i++)
		{
			if(mGoodItemRenderers[i] != null)
			{
				mGoodItemRenderers[i].Data				= mModel.Data.drawlist[i].gift.ToValueByBID();
				mGoodItemRenderers[i].eventHandler 		= OnClickItem;
				mGoods[i].SetActive(true);
			}
		}
		// Makes the Begin label pulse between its start scale and 1.2, with a 0.5 s duration.
		mTweenScale.to			= new Vector3(1.2f,1.2f,1.2f);
		mTweenScale.style		= UITweener.Style.PingPong;
		mTweenScale.duration 	= 0.5f;
		mTweenScale.PlayForward();
		DirectValue coin 		= ModelManager.GetModel<GlobalModel>().GetDirectByID(12137);
		// Both labels show the same num of the value with ID 12137, or "0" when it is missing.
		mTimes.text				= "次數:" + (coin != null ? coin.num.ToString() : "0");
		mCoinNum.text			= "擁有幫派幣：" + (coin != null ? coin.num.ToString() : "0");
		mDesc.text				= FormatLuckyBp();

		// The identity rotation; it puts the pointer back to its start before
		// the next spin.
		mPointer.transform.localRotation	= Quaternion.identity;
	}

	private void OnProcBpDrawSuccess(object data)
	{
		// The notification carries the chosen drawlist entry's id, not a slot index; the loop
		// below maps the id to its position.
		int chooseId				= (int)data;

		List<ResourceValue> getList	= new List<ResourceValue>();

		// If no entry matches, index stays 0 and getList stays empty, so the pointer stops at slot
		// 0 and the popup gets no items.
		int index 					= 0;
		for(int i = 0; i < mModel.Data.drawlist.Length; i++)
		{
			if(mModel.Data.drawlist[i].id == chooseId)
			{
				getList.Add(mModel.Data.drawlist[i].gift);
				index				= i;
				break;
			}
		}

		int dir						= -1;
		mTweenRotation 				= UITweener.Begin<TweenRotation>(mPointer.gameObject,5f);
		// Starting from 0 matches the identity rotation UpdateReward sets after each spin.
		mTweenRotation.from			= new Vector3(0, 0, 0);
		// Two full turns plus 36 degrees per slot, made negative by dir; for index 3 the target is
		// (720 + 108) * -1 = -828 degrees, over 5 s.
		mTweenRotation.to			= new Vector3(0, 0, (720 + index * 36) * dir);
		mTweenRotation.method 		= UITweener.Method.EaseOut;
		EventDelegate.Add(mTweenRotation.onFinished, delegate()
        {
			// Runs once when the spin ends: shows the reward, deactivates the box collider object
			// and refreshes slots, counters and pointer.
			RewardPopup.Show(getList, null, string.Empty, 95, 0, "確 定");
			mBoxColloder.gameObject.SetActive(false);
			UpdateReward();
        },true);
	}

	private void OnClickItem(string type, object data)
	{
		// Only the "clickGoodsItem" event with non-null data opens the item detail.
		if (type == "clickGoodsItem")
		{
			if (data != null)
			{
				UIGoodsItemRenderer.ShowItem(data);
			}
		}
	}

	/// <summary>
	/// Builds the winners text, one line per listvo entry, walking the array from its last element
	/// to its first.
	/// </summary>
	private string FormatLuckyBp()
	{
		string sb 			= string.Empty;

		for (int i = mModel.Data.listvo.Length - 1;i >= 0; i--)
		{
			FamilyBpDrawEdListVO list 	= mModel.Data.listvo[i];
			string name 				= string.Empty;

			// gift.bid picks the XML table for the item's name and quality color; any bid not
			// listed here leaves name empty.
			switch (list.gift.bid)
			{
				case 1:
	                XmlItemArm arm      = XmlModel.Get<XmlItemArm>(list.gift.id);
	                name                += ColorConfig.FormatText(arm.name + " *" + list.gift.num, ColorConfig.GetColorStr(arm.quality));
	                break;
	            case 2:
	                XmlItemFragment fragment    = XmlModel.Get<XmlItemFragment>(list.gift.id);
	                name                        += ColorConfig.FormatText(fragment.name + " *" + list.gift.num, ColorConfig.GetColorStr(fragment.quality));
	                break;
	            case 3:
	                XmlItemTreasure treasure    = XmlModel.Get<XmlItemTreasure>(list.gift.id);
	                name                        += ColorConfig.FormatText(treasure.name + " *" + list.gift.num, ColorConfig.GetColorStr(treasure.quality));
	                break;
	            case 4:
	                XmlItemTreasureFragment tf  = XmlModel.Get<XmlItemTreasureFragment>(list.gift.id);
	                name                        += ColorConfig.FormatText(tf.name + " *" + list.gift.num, ColorConfig.GetColorStr(tf.quality));
	                break;
	            case 6:
	                XmlItemDirect direct        = XmlModel.Get<XmlItemDirect>(list.gift.id);
	                name                        += ColorConfig.FormatText(direct.name + " *" + list.gift.num, ColorConfig.GetColorStr(direct.quality));
	                break;
	            case 7:
	                XmlHero hero                = XmlModel.Get<XmlHero>(list.gift.id);
	                name                        += ColorConfig.FormatText(hero.name + " *" + list.gift.num, ColorConfig.GetColorStr(hero.quality));
	                break;
	            case 8:
	                XmlHerosDebris hd           = XmlModel.Get<XmlHerosDebris>(list.gift.id);
	                // Hero fragments are colored by the quality of the hero they compose into, not
	                // by a quality of their own.
	                XmlHero ch                  = XmlModel.Get<XmlHero>(hd.compose_hero_id);
	                name                        += ColorConfig.FormatText(hd.name + " *" + list.gift.num, ColorConfig.GetColorStr(ch.quality));
	                break;
	            case 9:
	                XmlResourceBaseCell cell    = XmlModel.Get<XmlResourceBaseCell>(list.gift.id);
	                name                        += ColorConfig.FormatText(cell.name + " *" + list.gift.num, ColorConfig.GetColorStr(cell.quality));
	                break;
			}

            // Each line is the player's nick followed by the colored "name *num" text.
            sb = sb + string.Format("{0} 手氣正佳獲得 {1}", list.nick, name) + "\n";
		}

		return sb;
	}
}
