/*
 * List cell that shows one pack entry given as a comma-separated string of kind, id and count. It
 * sets the count label, reads the description from the config table that matches the kind, and
 * passes a ResourceValue with that id and type name to the embedded goods renderer.
 */
using UnityEngine;

public class UIPacksShowItemRenderer : UIItemRenderer
{
	private UIGoodsItemRenderer mGoods;
	private UILabel mGoodsInfoLabel;
	private UILabel mNumLabel;

	protected override void Start ()
	{
		mGoods = UnityHelper.Get<UIGoodsItemRenderer> (transform, "GoodsItemRenderer");
		mGoodsInfoLabel = UnityHelper.GetLabel (transform, "GoodsInfoLabel");
		mNumLabel = UnityHelper.GetLabel (transform, "NumLabel");

		base.Start ();
	}

	protected override void CommitData ()
	{
		if (mData != null) {
			string str = mData as string;
			// At least three fields are needed; for example, "6,501,3" gives the count text 3,
			// type item_consume and the info of XmlItemDirect 501.
			string[] values = str.Split (',');

			ResourceValue item = new ResourceValue ();
			item.id = int.Parse (values [1]);
			mNumLabel.text = "數量:" + int.Parse (values [2]);
			mGoodsInfoLabel.text = string.Empty;

			// Kinds 8 and 9 set only the type and leave the description empty, and a kind outside
			// 1 to 9 leaves ctype unset.
			switch (int.Parse (values [0])) {
				case 1:
					item.ctype = "item";
					mGoodsInfoLabel.text = "[883600]" + XmlModel.Get<XmlItemArm> (item.id).info + "[-]";
					break;
				case 2:
					item.ctype = "item_freagment";
					mGoodsInfoLabel.text = "[883600]" + XmlModel.Get<XmlItemFragment> (item.id).info + "[-]";
					break;
				case 3:
					item.ctype = "treasure";
					mGoodsInfoLabel.text = "[883600]" + XmlModel.Get<XmlItemTreasure> (item.id).info + "[-]";
					break;
				case 4:
					item.ctype = "treasure_freagment";
					mGoodsInfoLabel.text = "[883600]" + XmlModel.Get<XmlItemTreasureFragment> (item.id).info + "[-]";
					
					break;
				case 5:
					item.ctype = "dress";
					mGoodsInfoLabel.text = "[883600]" + XmlModel.Get<XmlDress> (item.id).info + "[-]";
					break;
				case 6:
					item.ctype = "item_consume";
					mGoodsInfoLabel.text = "[883600]" + XmlModel.Get<XmlItemDirect> (item.id).info + "[-]";
					break;
				case 7:
					item.ctype = "hero";
					mGoodsInfoLabel.text = "[883600]" + XmlModel.Get<XmlHero> (item.id).info + "[-]";
					break;
				case 8:
					item.ctype = "hero_fragment";
					
					break;
				case 9:
					item.ctype = "resource";
					
					break;
				}
			
			mGoods.Data = item.ToValue ();
		}
	}
}
