/*
 * List cell for a hero-recruit shop entry. It shows the free-recruit countdown and the gold or
 * item cost, and a click raises "Good_hero_tear" for gold-priced entries or "Item_hero_tear"
 * otherwise. While downtime is above zero, CommitData registers a timer whose handler decrements
 * downtime on the ShopValue held in mData and rewrites the label. Start runs Initialize before
 * wiring the click, and OnDestroy zeroes downtime and unregisters the timer.
 */
using UnityEngine;

public class UIPackageHeroItemRenderer : UIItemRenderer
{
	/// <summary>
	/// Selects the purple sprites when 0 and the orange sprites for any other value. Initialize
	/// reads it, so it must be set before Start runs.
	/// </summary>
	public int Type = 0;
	private UIButton mImageBtn;
	private UILabel mTopLabel;
	private UIAddSpriteAtLabel mAddSpriteTopLabel;
	private UILabel mBottomLabel;
	private UILabel mTimeLabel;

	private UISprite mGold;
	private UILabel mGoldNum;

	private UISprite mNumberFlag;
	private UILabel mNewTips;

	protected override void Start ()
	{
		Initialize ();

		EventDelegate.Add (mImageBtn.onClick, OnImageClick);

		base.Start ();
	}

	/// <summary>
	/// Virtual so that a subclass can look up other widgets; Start calls it once, before the image
	/// button's listener is added.
	/// </summary>
	protected virtual void Initialize ()
	{
		mImageBtn = UnityHelper.GetButton (transform, "Image");
		if(!Config.IsShowVip && Config.TextureType>0){//三国版特殊处理
			if(Type == 0){
				mImageBtn.normalSprite = "Buy_Hero_Purple1_"+Config.TextureType;
				mImageBtn.pressedSprite = "Buy_Hero_Purple2_"+Config.TextureType;
			}else{
				mImageBtn.normalSprite = "Buy_Hero_Orange1_"+Config.TextureType;
				mImageBtn.pressedSprite = "Buy_Hero_Orange2_"+Config.TextureType;
				mImageBtn.GetComponent<UISprite>().height = 420;
				mImageBtn.transform.localPosition = new Vector3(0f,5f,0f);
			}
		}

		mNewTips = UnityHelper.GetLabel(transform,"NewTips");
		mTopLabel = UnityHelper.GetLabel (transform, "TopLabel");
		mAddSpriteTopLabel = mTopLabel.GetComponentInChildren<UIAddSpriteAtLabel>();
		mBottomLabel = UnityHelper.GetLabel (transform, "BottomLabel");
		mTimeLabel = UnityHelper.GetLabel (transform, "TimeCanvas/Label");

		mGold = UnityHelper.GetSprite (transform, "GoldIcon");
		mGoldNum = UnityHelper.GetLabel (mGold, "GoldNum");

		mNumberFlag = UnityHelper.GetSprite (transform, "NumberFlag");
	}

	void OnDestroy ()
	{
		// downtime is reset on the ShopValue itself, so a renderer that later commits the same
		// object shows it as free.
		if (mData != null) {
			(mData as ShopValue).downtime = 0;
		}
		UpdateManager.GetInstance ().RemoveTimerHandler (TimerHander);
	}

	protected override void CommitData ()
	{
		if (mData != null) {
			ShopValue item = mData as ShopValue;

			// The old handler is removed first, so a previous countdown stops even when the new
			// entry is already free.
			UpdateManager.GetInstance ().RemoveTimerHandler (TimerHander);
			if (item.downtime == 0) {
				mTimeLabel.text = "本次招募免費";
				mNumberFlag.gameObject.SetActive (true);
			} else {
				mTimeLabel.text = GetString (item.downtime) + "後免費";
				UpdateManager.GetInstance ().AddTimerHandler (TimerHander, 1, -1);
				mNumberFlag.gameObject.SetActive (false);
			}

			// Either price above zero makes this a gold entry. With both prices at zero, the else
			// branch shows item 12082 and the entry's cur_num instead.
			if (item.gold_cost > 0 || item.gold_cost_ten > 0) {
				mNewTips.gameObject.SetActive(Config.NewHeroShop);
				mGold.gameObject.SetActive (true);
				mBottomLabel.gameObject.SetActive (true);

				mGoldNum.text = item.gold_cost.ToString ();

				//处理背包是否有转换卷
				GlobalModel gm=ModelManager.GetModel<GlobalModel>();
				DirectValue dv=gm.GetDirectByID(12130);
				// Owning item 12130 replaces the gold icon with that item's cost line and owned
				// count, and the top label font drops from 30 to 24.
				if(dv!=null && dv.num>0){
					mTopLabel.gameObject.SetActive(true);
					XmlItemDirect xd=XmlModel.Get<XmlItemDirect>(12130);
					mTopLabel.text="消耗: {"+xd.head_icon+"} [00ff00]"+xd.name+"x1[-]";
					mBottomLabel.text="[00ff00]當前擁有："+dv.num+"[-]";
					mAddSpriteTopLabel.Refresh();
					mGold.gameObject.SetActive(false);
					mTopLabel.fontSize=24;
				}else{
					mTopLabel.gameObject.SetActive(false);
					if(!Config.NewHeroShop)
						mBottomLabel.text = "招募10次必得橙卡";
					else
						mBottomLabel.text = "購買10次必得橙卡";

                    if (!Config.NewHeroShop)
                        mTimeLabel.text = "本次招募免費";
					else
						mTimeLabel.text = "本次購買免費";
					mGold.gameObject.SetActive (true);
					mTopLabel.fontSize=30;
				}
			} else {
				mGold.gameObject.SetActive (false);
				mBottomLabel.gameObject.SetActive (true);
				mTopLabel.gameObject.SetActive (true);
				mBottomLabel.text="[00ff00]當前擁有："+item.cur_num+"[-]";
				XmlItemDirect xd=XmlModel.Get<XmlItemDirect>(12082);
				if(xd!=null){
					mTopLabel.text = "消耗: {"+xd.head_icon+"} [00ff00]"+xd.name+"x1[-]";
				mAddSpriteTopLabel.Refresh();
				}
                mTimeLabel.text = "本次招募免費";
			}
		}
	}

	/// <summary>
	/// 每秒减少时间
	/// </summary>
	private void TimerHander ()
	{
		ShopValue item = mData as ShopValue;

		// The decrement is applied to the ShopValue in mData. At zero or below the handler removes
		// itself, so the last label written reads 0:00:00.
		item.downtime--;
		if (item.downtime <= 0)
			UpdateManager.GetInstance ().RemoveTimerHandler (TimerHander);
		if (mTimeLabel != null) {
			mTimeLabel.text = GetString (item.downtime) + "後免費";
		}
	}

	/// <summary>
	/// 点击招募
	/// </summary>
	private void OnImageClick ()
	{
		AudioManager.PlayButtonSound ();
		ShopValue item = mData as ShopValue;


		if (item.gold_cost > 0 || item.gold_cost_ten > 0) {
			eventHandler ("Good_hero_tear", item);
		} else {
			eventHandler ("Item_hero_tear", item);
		}
	}

	/// <summary>
	/// 时间字符
	/// </summary>
	private string GetString (int second)
	{
		// Hours are not capped; for example, 3725 seconds gives 1:02:05.
		return string.Format ("{0:0}:{1:00}:{2:00}", second / 3600, second % 3600 / 60, second % 3600 % 60);
	}
}
