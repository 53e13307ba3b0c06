/*
 * Draws one exchange tier: a goods child for its reward, markers for its status, and a cost label
 * from config. InitView creates the goods child in Start; a CommitData before Start skips the
 * reward but still sets the markers and cost.
 */
using UnityEngine;

public class UIGhostExchangeItemRenderer : UIItemRenderer {

	public UISprite taken;
	public UISprite highlight;
	public UILabel exchangeCost;
	private GameObject atlas;
	private GameObject atlasBg;
	private object dataObject;
	private UIGoodsItemRenderer itemRenderer;

	protected override void Start () {
		InitView();
		base.Start();
	}

	private void InitView() {
		GameObject prefab = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		itemRenderer = go.GetComponent<UIGoodsItemRenderer>();
	}

	private void OnClickItem(string type, object data) {
		if (type == "clickGoodsItem" && data != null) {
			UIGoodsItemRenderer.ShowItem(data);
		}
	}

	protected override void CommitData() {
		base.CommitData();
		GhostExchangeDataValue vo = (GhostExchangeDataValue)mData;
		if (vo != null && itemRenderer != null) {
			itemRenderer.Data = vo.reward.ToValue();
			// Clicks on the goods child open its item details through OnClickItem.
			itemRenderer.eventHandler = new TypeEventHandler(OnClickItem);
		}

		// 設置顯示
		string path = AssetURI.GetUIEffectsPath("GhostEffects");
		UIAtlas ghostAtlas = AssetManager.Load<UIAtlas>(path);
		highlight.atlas = ghostAtlas;
		// Status 0 shows neither marker, 1 shows the highlight (the same value CheckHasCanExchange
		// treats as claimable), and 2 shows taken. Any other value leaves the markers as they
		// were.
		if (vo.status == 0) {
			taken.gameObject.SetActive(false);
			highlight.gameObject.SetActive(false);
		} else if (vo.status == 1) {
			taken.gameObject.SetActive(false);
			highlight.gameObject.SetActive(true);
		} else if (vo.status == 2) {
			taken.gameObject.SetActive(true);
			highlight.gameObject.SetActive(false);
		}
		XmlGhostExchange ghostExchange = XmlModel.Get<XmlGhostExchange>(vo.exid);
		// The cost comes from the config's ghost_need for this exid, not from the server entry.
		exchangeCost.text = ghostExchange.ghost_need.ToString() + "賞金";
	}
}
