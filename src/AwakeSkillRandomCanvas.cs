/*
 * Runs the awakening-skill wash panel. CommitData builds one tile for each skill id in the pool
 * that XmlHeroAwakenSkillrandom gives for the skill's place, shows the current skill and the wash
 * cost, and enables confirming only when a tile matches the skill's wash id. The buttons only
 * raise AwakeEventType events carrying mData. Results come back through two methods:
 * OnOpenSkillResult fills the wash-value progress bar, and OnSkillResult starts a three-lap light
 * animation. The animation runs on UpdateManager timers that OnPlay keeps swapping out, until the
 * light stops on the tile whose id matches the result and OnCreateAward closes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AwakeSkillRandomCanvas : UIScriptBehaviour {


	private UIButton mBtnReturn;///关闭按钮
	private UIButton mBtnWash;///洗练按钮
	private UIButton mBtnSkill;///替换技能

	private UIButton mBtnAppoint;

	private UIGrid mGrid;///随机技能池
	/// <summary>
	/// Tiles in grid order. Each Data is a ResourceValue whose tid is 0 on the one marked tile and
	/// 1 on the rest, so any mark change rewrites Data.
	/// </summary>
	private List<LuxuryDrawItemRenderer> mGame;///当前技能池;
	private UIGoodsItemRenderer mItemRenderer;///当前技能
	
	private UILabel mLblDesc;///当前技能描述
	private UISprite mGold;///洗练1/洗练最大值 消耗金币
	private UILabel mLblGold;///洗练1/洗练最大值 消耗金币
	
	private UISprite mItemPrice;///洗练1/洗练最大值 消耗物品
	private UILabel mLblItemPrice;///洗练1/洗练最大值 消耗物品
	
	private UIProgressBar mProgressBar;///进度条
	private UILabel mLblProgress;///进度条值

	
	/// <summary>
	/// Shown on every animation step and hidden only by OnCreateAward, so it stays up for the whole
	/// spin.
	/// </summary>
	private Transform mBox;
	

	/// <summary>
	/// Steps left in the current lap; reset to mGame.Count at the start of each lap and counted
	/// down by OnPlay.
	/// </summary>
	private int mTime;///次数
	
	/// <summary>
	/// Laps still to run, counting the current one: 3, then 2, then 1. Only the lap run with value
	/// 1 can stop on the result.
	/// </summary>
	private int mPlayNum;///每次重置个数
	/// <summary>
	/// A lap step rather than a grid position: the step at which the result tile lights, after the
	/// same position mapping OnPlay uses.
	/// </summary>
	private int mAwardIndex;///最终中的奖品的index
	
	private bool mIsInit;
	
	/// <summary>
	/// Kept so that progress data passed to OnOpenSkillResult before Start can still be applied
	/// once the widgets exist.
	/// </summary>
	private AwakeVO mAwakeVO;
	protected override void Start ()
	{
		mBtnReturn = UnityHelper.GetButton(transform,"Background/Canvas/Close");
		EventDelegate.Add(mBtnReturn.onClick,new EventDelegate.Callback(OnClickReturn));

		mBtnAppoint = UnityHelper.GetButton(transform,"Background/Canvas/BtnReturn");
		EventDelegate.Add(mBtnAppoint.onClick,new EventDelegate.Callback(OnClickAppoint));
		UILabel lblAppoint=UnityHelper.GetLabel(mBtnAppoint.gameObject,"Label");
		lblAppoint.text="[ffff00]指定置換";
		lblAppoint.MakePixelPerfect();
		
		mBtnWash = UnityHelper.GetButton(transform,"Background/Canvas/BtnWash");
		EventDelegate.Add(mBtnWash.onClick,new EventDelegate.Callback(OnClickWash));
		UILabel lblWash=UnityHelper.GetLabel(mBtnWash.gameObject,"Label");
		lblWash.text="[ffff00]洗練";
		lblWash.MakePixelPerfect();
		
		mBtnSkill = UnityHelper.GetButton(transform,"Background/Canvas/BtnSkill");
		EventDelegate.Add(mBtnSkill.onClick,new EventDelegate.Callback(OnClickSkill));
		UILabel lblSkill=UnityHelper.GetLabel(mBtnSkill.gameObject,"Label");
		lblSkill.text="[ffff00]確認替換";
		lblSkill.MakePixelPerfect();
		
		mGrid = UnityHelper.Get<UIGrid>(transform,"Background/Canvas/SkillRandom/Random");
		mGame = new List<LuxuryDrawItemRenderer>();

		mBox=UnityHelper.Get<Transform>(transform,"Box");
		mBox.gameObject.SetActive(false);
		
		Transform mCenterSkill = UnityHelper.Get<Transform>(transform,"Background/Canvas/Skill/Bg");
		GameObject prefab = AssetManager.LoadAtControls("GoodsItemRenderer");
		GameObject obj = Instantiate(prefab) as GameObject;
		obj.transform.parent = mCenterSkill;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = new Vector3(-187,13.5f);
		mItemRenderer = obj.GetComponent<UIGoodsItemRenderer>();
		mLblDesc = UnityHelper.GetLabel(mCenterSkill,"Desc/Label");
		mLblDesc.text =string.Empty;
		mLblDesc.MakePixelPerfect();

		UILabel mLblTittle = UnityHelper.GetLabel(mCenterSkill,"Tittle/Label");
		mLblTittle.text= "[ffff00]當前突破技能";
		mLblTittle.MakePixelPerfect();
		
		mGold = UnityHelper.GetSprite(mBtnWash.gameObject,"Sprite/Gold");
		mLblGold = UnityHelper.GetLabel(mGold.gameObject,"Label");
		mLblGold.text = string.Empty;
		mLblGold.MakePixelPerfect();
		
		mItemPrice = UnityHelper.GetSprite(mBtnWash.gameObject,"Sprite/Item");
		mLblItemPrice = UnityHelper.GetLabel(mItemPrice.gameObject,"Label");
		mLblItemPrice.text = string.Empty;
		mLblItemPrice.MakePixelPerfect();
		
		mProgressBar = UnityHelper.Get<UIProgressBar>(transform,"Background/Canvas/Progress");
		
		mLblProgress = UnityHelper.GetLabel(transform,"Background/Canvas/Progress/Label");

		EventDelegate.Add(UnityHelper.GetButton(transform,"Background/Canvas/Progress/Question").onClick,OnClickQuestion);

		
		mIsInit = true;
		// OnOpenSkillResult skips the bar while mProgressBar is null, so data stored before Start
		// is replayed here.
		if(mAwakeVO != null)OnOpenSkillResult(mAwakeVO);
		base.Start();

	}

	private void OnClickQuestion()
	{

		LabelAlert.Show("每次洗練技能均會增加1點洗練值，" +
		                "洗練值滿了之後可以進行指定技能，獲得你想要的技能。",null);
	}
	
	private void OnClickReturn()
	{
		gameObject.SetActive(false);
	}
	
	private void OnClickAppoint()
	{
		((AwakenSkillVO)mData).skid=1;
		onTrigger(AwakeEventType.ON_CLICK_TO_CHOOSE_AWAKEN_SKILL,mData);
	}

	private void OnClickWash()
	{
		onTrigger(AwakeEventType.ON_CLICK_AWAKEN_SKILL_WASH,mData);
	}

	private void OnClickSkill()
	{
		onTrigger(AwakeEventType.ON_CLICK_CHANGE_AWAKEN_SKILL,mData);
	}

	public void OnOpenSkillResult(object data)
	{
		mAwakeVO = data as AwakeVO;
		if(mProgressBar != null)
		{
			// Shows val[0] out of val[1], clamped at full: {7,5} gives value 1 and label 5/5,
			// {3,10} gives 0.3 and 3/10.
			mProgressBar.value = mAwakeVO.val[0]>mAwakeVO.val[1]?1:(float)mAwakeVO.val[0]/mAwakeVO.val[1];
			mLblProgress.text = ((mAwakeVO.val[0]>mAwakeVO.val[1])?mAwakeVO.val[1]:mAwakeVO.val[0])+"/"+(mAwakeVO.val[1]);
		}

	}

	public void OnSkillResult (object data)
	{
		// One lap walks every tile once, so the lap length equals the tile count.
		mTime = mGame.Count;
		mPlayNum = 3;///要转动的次数
		
		AwakenSkillVO item = (AwakenSkillVO)data;

		// Clears every mark and records the grid position of the tile whose id equals the result
		// id.
		for (int i = 0; i < mGame.Count; i++)
		{
			ResourceValue res = (ResourceValue)mGame[i].Data;
			res.tid = 1;
			mGame[i].Data = res;
			if(res.id == item.id)
			{
				mAwardIndex = i;
			}
		}

		// Positions from 5 on are walked in reverse. The map n -> Count - n + 4 is its own inverse
		// on 5..Count-1, so it turns the grid position into a lap step: with 10 tiles, position 8
		// becomes step 6, and step 6 lights position 8.
		if(mAwardIndex>=5)
		{
			mAwardIndex = mGame.Count-mAwardIndex+4;
		}
		
		// Starts the first and fastest lap at a 0.04 interval; OnPlay swaps in slower handlers as
		// laps end.
		UpdateManager.GetInstance ().AddTimerHandler (OnPlay, 0.04f, -1);

	}
	
	private void OnPlay()
	{

		mBox.gameObject.SetActive(true);
		
		mTime--;
	
		// Clears all marks before marking one tile, so exactly one tile is lit per step.
		for (int i = 0; i < mGame.Count; i++)
		{
			ResourceValue res = (ResourceValue)mGame[i].Data;
			res.tid = 1;
			mGame[i].Data = res;
		}
		
		// Lap step from 0 to Count - 1, because mTime was already decremented; it is mapped to a
		// grid position the same way as mAwardIndex.
		int index = mGame.Count-mTime-1;
		
		if (index >= 5)
		{
			index = mGame.Count - index+ 4;
		}
		
		// Last lap only. Each tick removes the handler, then either re-adds it at 0.25 while the
		// result step is still ahead, or leaves it removed, marks the result tile and calls
		// OnCreateAward after 0.6. With mAwardIndex 6, steps 1 to 6 come at 0.25 and the light
		// stops on step 6.
		if(mPlayNum == 1)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(OnPlay);
			
			if(mAwardIndex > (mGame.Count-mTime-1))
			{
				UpdateManager.GetInstance().AddTimerHandler(OnPlay, 0.25f,-1);
			}
			else
			{

				ResourceValue res = (ResourceValue)mGame[index].Data;
				res.tid = 0;
				mGame[index].Data = res;

				UIDelayCall.Begin(gameObject,0.6f,OnCreateAward);
			}
		}


		ResourceValue item = (ResourceValue)mGame[index].Data;
		item.tid = 0;
		mGame[index].Data = item;

		// A lap ended. The first two laps restart with mTime reset and a slower interval, 0.06 and
		// then 0.20. The third lap is ended by the result check above.
		if(mTime <= 0)
		{

			mPlayNum--;

			UpdateManager.GetInstance().RemoveTimerHandler(OnPlay);
			if(mPlayNum == 2)
			{
				mTime = mGame.Count;
				UpdateManager.GetInstance().AddTimerHandler(OnPlay, 0.06f,-1);
			}
			
			
			if(mPlayNum == 1)
			{
				mTime = mGame.Count;
				UpdateManager.GetInstance().AddTimerHandler(OnPlay, 0.20f,-1);
			}
			
		}
	}
	
	private void OnCreateAward()
	{
		LabelAlert.Show("洗練完成",null);
		mBox.gameObject.SetActive(false);
		
		// Re-enables confirming, which CommitData turns off when no tile matches the wash id.
		mBtnSkill.isEnabled = true;

	}

	protected override void CommitData ()
	{

		// Old tiles are destroyed before the list is cleared, so none are left behind in the grid.
		if (mData != null)
		{
			AwakenSkillVO awake = (AwakenSkillVO)mData;
			
			for (int i = 0; i < mGame.Count; i++)
			{
				Destroy(mGame[i].gameObject);
			}
			
			mGame.Clear();
			
			XmlHeroAwakenSkillrandom xml = XmlModel.Get<XmlHeroAwakenSkillrandom>(awake.place);
			
			// Entries are separated by '|', and the first ','-separated field of each is a skill
			// id. Each entry gets a tile, marked with tid 0 when it equals awake.wash, and num
			// counts those matches.
			string[] goods = xml.awaken_spend.Split('|');
			

			int num = 0;
			for (int i = 0; i < goods.Length; i++)
			{
				string[] good=goods[i].Split(',');

				GameObject prefab = AssetManager.LoadAtModule("LuxuryDrawItemRenderer","LuxuryDraw");
				GameObject obj = Instantiate(prefab) as GameObject;
				obj.transform.parent = mGrid.transform;
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = Vector3.zero;
				LuxuryDrawItemRenderer item = obj.GetComponent<LuxuryDrawItemRenderer>();
				ResourceValue res = new ResourceValue();
				res.id = int.Parse(good[0]);
				res.ctype="awaken_skill";

				res.tid = awake.wash == res.id?0:1;
				num+= awake.wash == res.id?1:0;
				item.Data = res;
				mGame.Add(item);
			}
			
			mGrid.repositionNow = true;

			mItemRenderer.Data = awake;
			
			XmlHeroAwakenSkill awakenSkill = XmlModel.Get<XmlHeroAwakenSkill>(awake.id);
			mLblDesc.text = ColorConfig.GetColorStr(awakenSkill.quality)+awakenSkill.awaken_skill_info;
			mLblDesc.MakePixelPerfect();
			
			// Cost entries are separated by '|'; within each, ':' splits the cost id (field 1)
			// from the amount (field 2). Ids 99901 and 99902 go to the coin slot with the
			// coin_silver or gold sprite. Any other id shows its XmlItemDirect icon in the item
			// slot, and a later entry for the same slot overwrites an earlier one.
			string[] moneys = xml.clear_awaken_spend.Split('|');
			

			
			for (int i = 0; i < moneys.Length; i++)
			{
				string[] money=moneys[i].Split(':');

				int tid = int.Parse(money[1]);

				if(tid == 99901)
				{
					mGold.spriteName = "coin_silver";
					mLblGold.text = money[2];
				}
				else if(tid == 99902)
				{
					mGold.spriteName = "gold";
					mLblGold.text = money[2];
				}
				else
				{
					XmlItemDirect directitem=XmlModel.Get<XmlItemDirect>(tid);
					mItemPrice.spriteName =directitem.head_icon;
					mLblItemPrice.text = money[2];
				}
			}
			
			mLblGold.MakePixelPerfect();
			mLblItemPrice.MakePixelPerfect();

			// With more than one cost entry the coin icon sits further left, at -75; with a single
			// entry it sits at -25.
			if (moneys.Length > 1)
			{
				mGold.transform.localPosition = new Vector3(-75,0);
			}
			else
			{
				mGold.transform.localPosition = new Vector3(-25,0);
			}
			
			// Confirm stays disabled unless a pool tile matched awake.wash.
			mBtnSkill.isEnabled=false;
			if (num > 0)
			{
				mBtnSkill.isEnabled=true;
			}
		}
	}
}
