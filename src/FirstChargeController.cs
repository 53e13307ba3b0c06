/*
 * Builds the first-charge screen's reward list from XmlVipLevel entry 0. Each '|'-separated
 * "bid,id,num" in rewards_desc becomes a ResourceValue. Any item whose id matches the second field
 * of a first_show entry gets tid 1, which FirstChargeItemRenderer shows as an effect. The recharge
 * button opens RechargePopup, and clicking a goods item shows its details.
 */
using UnityEngine;

public class FirstChargeController : Controller
{
	private UIButton mRechargeBtn;
	private UIListContent mRewardList;
	private FirstChargeModel mModel;

	protected override void Start ()
	{
		InitializeView ();
		mModel = ModelManager.GetModel<FirstChargeModel> ();

		EventDelegate.Add (mRechargeBtn.onClick, OnRecharge);

		XmlVipLevel xml = XmlModel.Get<XmlVipLevel> (0);
		ListCollection listCol = new ListCollection();
		// For example, rewards_desc "1,101,5|2,202,1" gives two items, and first_show "0,202"
		// marks only the second.
		string[] strs = xml.rewards_desc.Split ('|');
		for (int i = 0; i < strs.Length; i++) {
			string[] strs1 = strs [i].Split (',');
			ResourceValue vo = new ResourceValue ();
			vo.bid = int.Parse (strs1 [0]);
			vo.id = int.Parse (strs1 [1]);
			vo.num = int.Parse (strs1 [2]);
			listCol.Add (vo);
		}

		string[] strs2 = xml.first_show.Split ('|');
		for (int i = 0; i < strs2.Length; i++) {
			string[] strs1 = strs2 [i].Split (',');
			for (int j = 0; j < listCol.Count; j++) {
				ResourceValue vo = (ResourceValue)listCol[j];
				// Every item with a matching id is marked, so duplicate ids all get tid 1.
				if (vo.id == int.Parse(strs1[1])) {
					vo.tid = 1;
				}
			}
		}

		mRewardList.DataProvider = listCol;
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
	}

	private void InitializeView ()
	{
		Transform center = UnityHelper.Get<Transform>(transform, "CenterCanvas");
		mRechargeBtn = UnityHelper.GetButton (center, "RechargeBtn");
		mRewardList = UnityHelper.Get<UIListContent> (transform, "Reward/ScrollView/ListContent");
		mRewardList.ItemRenderer = AssetManager.LoadAtModule ("FirstChargeItemRenderer", "FirstCharge");
		mRewardList.eventHandler = OnShowItem;

		UITexture bg = UnityHelper.Get<UITexture>(transform, "Background");
		// The background sits half of Config.RealHeight below its parent's origin.
		bg.transform.localPosition = new Vector3 (0, -Config.RealHeight / 2f, 0);
	}

	void OnRecharge ()
	{
		RechargePopup.Show (1, null);
	}

	void OnOpenFirstPay (object data)
	{
		mRewardList.DataProvider = data as ListCollection;
	}

	void OnShowItem (string type, object data)
	{
		if (type == "clickGoodsItem" && data != null)
		{
			UIGoodsItemRenderer.ShowItem (data);
		}
	}
}
