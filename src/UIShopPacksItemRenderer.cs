/*
 * List cell for a VIP pack. CommitData shows the pack name and description, either the original
 * and sale prices or a free tag, the pack icon and the buy state. The buy button raises
 * "Buy_packs" with a VIP level computed from the pack id. Clicking the goods icon raises
 * "Open_packs_show" with the pack config, using the UIButton found on the goods renderer's own
 * object.
 */
using System;
using UnityEngine;

public class UIShopPacksItemRenderer : UIItemRenderer
{
	private UIButton mBuyBtn;
	private UIButton mHeroBtn;
	private UILabel mBuyBtnLabel;
	private UIGoodsItemRenderer mGoods;
	private UILabel mGoodsInfoLabel;
	private UILabel mVipLabel;
	private UISprite mYuanLabel;
	private UILabel mYuanGoldNum;
	private UISprite mLine;
	private UISprite mXianLabel;
	private UILabel mXianGoldNum;
	private UILabel mFreeLabel;
	private UISprite mSprRedDot;

	protected override void Start ()
	{
		mBuyBtn = UnityHelper.GetButton (transform, "BuyBtn");
		mBuyBtnLabel=UnityHelper.GetLabel(mBuyBtn,"Label");
		mBuyBtnLabel.text="購買";
		mGoods = UnityHelper.Get<UIGoodsItemRenderer> (transform, "GoodsItemRenderer");
		mHeroBtn = mGoods.transform.GetComponent<UIButton>();
		mGoodsInfoLabel = UnityHelper.GetLabel (transform, "Canvas/GoodsInfoLabel");
		mVipLabel = UnityHelper.GetLabel (transform, "Title/Label");
		mYuanLabel = UnityHelper.GetSprite (transform, "YuanJiaLabel");
		mYuanGoldNum = UnityHelper.GetLabel (transform, "YuanJiaLabel/GoldNum");

		mLine = UnityHelper.GetSprite (transform, "YuanJiaLabel/Line");

		mXianLabel = UnityHelper.GetSprite (transform, "XianJiaLabel");
		mXianGoldNum = UnityHelper.GetLabel (transform, "XianJiaLabel/GoldNum");

		mFreeLabel = UnityHelper.GetLabel (transform, "FreeLabel");
		mFreeLabel.text = "免費";
	    mSprRedDot = UnityHelper.GetSprite(mBuyBtn, "RedDot");

		EventDelegate.Add (mBuyBtn.onClick, OnBuy);
		EventDelegate.Add (mHeroBtn.onClick, OnHero);

		base.Start ();
	}

	protected override void CommitData ()
	{
		if (mData != null) {
			ShopPacksValue item = mData as ShopPacksValue;
			mVipLabel.text = item.item.name;
			mGoodsInfoLabel.text = "[ffffff]" + item.item.desc + "[-]";

			// gold_cost is the sale price and gold_cost_ex the original price; a gold_cost of zero
			// or less hides both and shows the free label.
			if (item.item.gold_cost > 0) {
				mYuanLabel.gameObject.SetActive (true);
				mXianLabel.gameObject.SetActive (true);
				mFreeLabel.gameObject.SetActive (false);
				mYuanGoldNum.text = item.item.gold_cost_ex.ToString ();
				mXianGoldNum.text = item.item.gold_cost.ToString ();
				// The strike line is widened to the right edge of the original-price label; for
				// example, a label at x 40 with width 60 gives a width of 100.
				mLine.width = (int)mYuanGoldNum.transform.localPosition.x + mYuanGoldNum.width;
			} else {
				mYuanLabel.gameObject.SetActive (false);
				mXianLabel.gameObject.SetActive (false);
				mFreeLabel.gameObject.SetActive (true);
			}

			ResourceValue value = new ResourceValue ();
			// Only the id field of goods_show is read, and the type is always item_consume.
			string[] goodsShow = item.item.goods_show.Split (',');
			value.id = int.Parse (goodsShow [1]);
			value.ctype = "item_consume";
			
			mGoods.Data = value.ToValue ();

			if (item.isBuy == 1) {
				mBuyBtn.isEnabled = false;
				mBuyBtnLabel.text="已購買";
                mSprRedDot.gameObject.SetActive(false);
			} else {
				mBuyBtn.isEnabled = true;
				mBuyBtnLabel.text="購買";
                // The red dot shows only on unbought packs whose open_lv the user's VIP level has
                // reached.
                mSprRedDot.gameObject.SetActive(GlobalModel.GetUser().vip_lv >= item.item.open_lv);
			}
		}
	}

	/// <summary>
	/// 点击购买
	/// </summary>
	void OnBuy ()
	{
		AudioManager.PlayButtonSound ();
		ShopPacksValue item = mData as ShopPacksValue;
		//VIP等级
		ASObject aso = new ASObject ();
		// The level is the pack id minus 3301; for example, id 3305 sends 4.
		aso ["buyVipLv"] = item.item.id - 3301;

		eventHandler ("Buy_packs", aso);
	}

	/// <summary>
	/// 点击查看
	/// </summary>
	void OnHero ()
	{
		ShopPacksValue item = mData as ShopPacksValue;

		eventHandler ("Open_packs_show", item.item);
	}
}
