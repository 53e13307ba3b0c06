/*
 * List cell for one shop item. CommitData combines the ShopGoodsValue with its XmlItemShop row to
 * show the description, the current price, the goods icon and the remaining daily purchases. OnBuy
 * repeats the lookup and shows an alert instead of buying when a daily limit exists and bproc has
 * reached zero; otherwise it raises "Buy_goods" with the entry.
 */
using UnityEngine;

public class UIShopGoodsItemRenderer : UIItemRenderer
{
	private UIButton mBuyBtn;
	private UIGoodsItemRenderer mGoods;
	private UILabel mAlsoLabel;
	private UILabel mGoodsInfoLabel;
	private UILabel mGoldNum;

	protected override void Start ()
	{
		mBuyBtn = UnityHelper.GetButton (transform, "BuyBtn");
		mGoods = UnityHelper.Get<UIGoodsItemRenderer> (transform, "GoodsItemRenderer");
		mAlsoLabel = UnityHelper.GetLabel (transform, "Canvas/AlsoLabel");
		mGoodsInfoLabel = UnityHelper.GetLabel (transform, "Canvas/GoodsInfoLabel");
		UILabel jiaGeLabel = UnityHelper.GetLabel (transform, "JiaGeLabel");
		jiaGeLabel.text = "價格:";
		mGoldNum = UnityHelper.GetLabel(jiaGeLabel,"GoldNum");
		EventDelegate.Add (mBuyBtn.onClick, OnBuy);

		base.Start ();
	}

	protected override void CommitData ()
	{
		if (mData != null) {
			ShopGoodsValue item = mData as ShopGoodsValue;
			XmlItemShop shop = XmlModel.Get<XmlItemShop> (item.shopid);

			mGoodsInfoLabel.text = "[4A190A]" + shop.desc + "[-]";

			// need_cost_change is flag, step and cap. With flag 1 the price rises by step for each
			// proc_count and the shown value stops at cap; for example, gold_cost 20, proc_count 3
			// and "1,10,40" give 50, so 40 is shown.
			string[] arr_need_cost_change = shop.need_cost_change.Split (',');
			if (int.Parse(arr_need_cost_change [0]) == 1) {int add = shop.gold_cost + item.proc_count * int.Parse(arr_need_cost_change [1]);
				mGoldNum.text = add > int.Parse(arr_need_cost_change [2]) ? arr_need_cost_change[2] : add.ToString();//价格大于最大值 就显示最大值
			} else {
				mGoldNum.text = shop.gold_cost.ToString();
			}

			ResourceValue value = new ResourceValue ();
			string[] goodsShow = shop.goods_show.Split (',');
			value.id = int.Parse (goodsShow [1]);
			// A count of one or less is passed on as 0.
			if (int.Parse (goodsShow [2]) > 1) {
				value.num = int.Parse (goodsShow [2]);
			} else {
				value.num = 0;
			}

			// Kinds outside 1 to 9 leave ctype unset.
			switch (int.Parse (goodsShow [0])) {
				case 1:
					value.ctype = "item";
					break;
				case 2:
					value.ctype = "item_freagment";
					break;
				case 3:
					value.ctype = "treasure";
					break;
				case 4:
					value.ctype = "treasure_freagment";
					break;
				case 5:
					value.ctype = "dress";
					break;
				case 6:
					value.ctype = "item_consume";
					break;
				case 7:
					value.ctype = "hero";
					break;
				case 8:
					value.ctype = "hero_fragment";
					break;
				case 9:
					value.ctype = "resource";
					break;
				}

			mGoods.ShowAllName = true;
			mGoods.Data = value.ToValue ();
			
			// The remaining count is shown only for items that have a daily limit.
			if(shop.times_limit_every > 0){
				mAlsoLabel.text="今天可買數量"+item.bproc+"次";
			}else{
				mAlsoLabel.text= string.Empty;
			}
		}
	}

	private void OnBuy ()
	{
		AudioManager.PlayButtonSound ();

		ShopGoodsValue item = mData as ShopGoodsValue;
		XmlItemShop shop = XmlModel.Get<XmlItemShop> (item.shopid);

		if (shop.times_limit_every > 0 && item.bproc <= 0) {
			LabelAlert.Show ("購買次數已經用完", null);
			return;
			
		}

		eventHandler ("Buy_goods", item);
	}
}
