/*
 * Renders one row of a one-key snatch result. Start puts a goods renderer under the reward object.
 * CommitData writes the fragment line, with a quality colour and name or a no-fragment message. It
 * also writes the attempt index, a fixed endurance cost of -2, the gained exp and silver, and the
 * first reward entry in the goods renderer.
 */
using UnityEngine;

public class UISnatchTreasureOneKeyRewardItemRenderer : UIItemRenderer
{

	public UILabel labelIndex;
	public UILabel labelFrag;
	public UILabel labelSilver;
	public UILabel labelExp;
	public UILabel labelEndurance;
	public GameObject reward;

	UIGoodsItemRenderer mGoods;
	protected override void Start ()
	{
		InitView ();
		base.Start ();
	}

	void InitView()
	{
		GameObject prefab = AssetManager.LoadAtModule ("GoodsItemRenderer", "Controls");
		GameObject go = Instantiate (prefab) as GameObject;
		go.transform.parent = reward.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.one;
		mGoods = go.GetComponentInChildren<UIGoodsItemRenderer> ();
			
	}

	protected override void CommitData ()
	{
		SnatchTreasureOneKeyRewardItemValue val = (SnatchTreasureOneKeyRewardItemValue)mData;

		if (val.fragmentid > 0) {
			XmlItemTreasureFragment xmlTreausureFrag = XmlModel.Get<XmlItemTreasureFragment> (val.fragmentid);
			labelFrag.alignment = NGUIText.Alignment.Center;
			// QulityStr is indexed by the fragment's quality, so the quality must be a valid index
			// into that table.
			labelFrag.text = ColorConfig.QulityStr[xmlTreausureFrag.quality] + "獲得碎片： " + xmlTreausureFrag.name + "[-]";
		}
		else {
			labelFrag.alignment = NGUIText.Alignment.Center;
			labelFrag.text = "很遺憾，沒有獲得碎片";
		}

		labelIndex.text = "第 " + val.index + " 次";
		labelEndurance.text = "-2";
		labelExp.text = "+"+val.getexp;
		labelSilver.text = "+" + val.silver;

		if (val.reward_info != null) {
			// Only the first reward entry is displayed. A null reward_info leaves the goods
			// renderer with its earlier data.
			mGoods.Data = val.reward_info[0].ToValue ();
		}
	}

	string GetRewardString(ResourceValue reward)
	{
		string fString = string.Empty;
		fString = mGoods.GoodName.text + "x" + reward.num;

		return fString;
	}
}
