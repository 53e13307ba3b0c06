/*
 * Popup for buying a hero recruit with gold. Assigning a shop entry through Data makes the next
 * Update fill in the guarantee text and the one-pull and ten-pull prices. Each button then raises
 * a "Hero_tear" event that carries the shop id and the pull count. Start must have run before the
 * first CommitData, because it looks up every widget that CommitData writes to. When the player
 * owns at least one of item 12130, the one-pull button shows that item's cost and owned count in
 * place of the gold price.
 */
using UnityEngine;

public class GoldHeroTearWin : MonoBehaviour
{
	public TypeEventHandler eventHandler;

	private UIButton mCloseBtn;
	private UILabel mInfoLabel;
	private UIButton mOneBtn;
	private UIButton mTenBtn;
	private UILabel mOneGoldNum;
	private UISprite mOneGoldIcon;
	private UILabel mTenGoldNum;
	private GameObject mGoItemUse;
	private UILabel mLblItemUseTitle ;
	private UILabel mLblItemUseNowNum;
	private UIAddSpriteAtLabel mAddSpriteItemNum;

	void Start ()
	{
		mCloseBtn = UnityHelper.GetButton (transform, "CloseBtn");
		mInfoLabel = UnityHelper.GetLabel (transform, "InfoLabel");
		mOneBtn = UnityHelper.GetButton (transform, "OneBtn");
		mOneGoldIcon = UnityHelper.GetSprite (mOneBtn, "GoldIcon");
		mOneGoldNum = UnityHelper.GetLabel (mOneBtn, "OneNum");
		mTenBtn = UnityHelper.GetButton (transform, "TenBtn");
		mTenGoldNum = UnityHelper.GetLabel (mTenBtn, "TemNum");

		mGoItemUse = UnityHelper.GetObject (mOneBtn, "ItemUse");
		mLblItemUseTitle= UnityHelper.GetLabel (mGoItemUse, "Title");
		mLblItemUseNowNum= UnityHelper.GetLabel (mGoItemUse, "NowNum");
		mAddSpriteItemNum = mLblItemUseTitle.GetComponent<UIAddSpriteAtLabel>();
		//三国VIP屏蔽部分背景
		if(!Config.IsShowVip && Config.TextureType>0){
			mOneBtn.GetComponent<UISprite>().spriteName="Buy_One1_1";
			mTenBtn.GetComponent<UISprite>().spriteName="Buy_Ten1_1";
		}

		EventDelegate.Add (mCloseBtn.onClick, OnClose);
		EventDelegate.Add (mOneBtn.onClick, OnOne);
		EventDelegate.Add (mTenBtn.onClick, OnTen);
	}


	/// <summary>
	/// Set by the Data setter and cleared by Update, so several assignments within one frame lead
	/// to a single CommitData that uses the last value.
	/// </summary>
	private bool mInvalidData = false;
	private void Update ()
	{
		if (mInvalidData) {
			mInvalidData = false;
			CommitData ();
		}
	}

	private object mData;

	public object Data {
		set {
			// The value is kept as a plain object, and CommitData and both click handlers cast it
			// to ShopValue.
			mData = value;
			mInvalidData = true;
		}
	}

	private void CommitData ()
	{
		if (mData != null) {
			ShopValue item = mData as ShopValue;
			

			// next_count is the number of purchases still needed before the guaranteed five-star
			// hero, and zero means this purchase is the guaranteed one; for example, next_count 3
			// puts 3 into the "buy again" text.
			if(item.next_count != 0){
				mInfoLabel.text = "[54ffff]再購買[-][00ff00]" + item.next_count + "[-][54ffff]次後，下次招募必得[-][FF9900]五星英雄[-][54ffff]![-]";
			}else{
				mInfoLabel.text = "[54ffff]本次招募必得[-][FF9900]五星英雄[-]";
			}

			mOneGoldNum.text = item.gold_cost.ToString();
			mTenGoldNum.text = item.gold_cost_ten.ToString();

			//处理背包是否有转换卷
			GlobalModel gm=ModelManager.GetModel<GlobalModel>();
			DirectValue dv=gm.GetDirectByID(12130);
			// A missing entry and a count of zero both fall through to the gold display.
			if(dv!=null && dv.num>0){
				mGoItemUse.gameObject.SetActive(true);
				XmlItemDirect xd=XmlModel.Get<XmlItemDirect>(12130);
				mLblItemUseTitle.text="消耗: {"+xd.head_icon+"}[00ff00]"+xd.name+"x1[-]";
				mLblItemUseNowNum.text="當前擁有: "+dv.num;
				mAddSpriteItemNum.Refresh();
				mOneGoldIcon.gameObject.SetActive(false);
				mOneGoldNum.gameObject.SetActive(false);
				mGoItemUse.SetActive(true);
			
			}else{
				mOneGoldIcon.gameObject.SetActive(true);
				mOneGoldNum.gameObject.SetActive(true);
				mGoItemUse.SetActive(false);
			}
		}
	}

	private void OnClose ()
	{
		gameObject.SetActive (false);
	}

	private void OnOne ()
	{
		ShopValue item = mData as ShopValue;

		ASObject aso = new ASObject ();
		aso ["shopid"] = item.shopid;
		// The two buttons send buy_proc 1 and 10 under the same event name, so the receiver tells
		// the single pull from the ten pull by this value alone.
		aso ["buy_proc"] = 1;

		eventHandler ("Hero_tear", aso);
	}

	private void OnTen ()
	{
		ShopValue item = mData as ShopValue;

		ASObject aso = new ASObject ();
		aso ["shopid"] = item.shopid;
		aso ["buy_proc"] = 10;
		
		eventHandler ("Hero_tear", aso);
	}

}
