/*
 * Adds numbered guide steps to GuideController, one method per step, grouped by leading digits
 * into short series. A step does one of these: hands an open-condition record to mPopup and sets
 * its onClose to NextAction, so the next step runs when GuidePopup.OnClose fires; waits with
 * DelayCallNext; highlights an interface object; opens or hides the talker; or destroys the
 * controller's game object. Steps 250006 and 280003 scroll the activity list before highlighting
 * an entry.
 */
using UnityEngine;

public partial class GuideController : Controller
{
	public void Action230012()
	{
		// If the back button is not found, the step calls BackAction and returns without touching
		// the model or adding a click handler.
		GameObject obj = GetModuleObject("Formation/FormationOthersViewPopup(Clone)/HeroStone/StoneModule(Clone)/ExploreShop(Clone)/Back");
		
		if (obj == null) {
			BackAction();
			return;
		}

		ExploreModel model = ModelManager.GetModel<ExploreModel>();
		model.RemoveOnceObserver("EXCHANGE_FAILED");

		// 播放引导
		ShowGuideObject(obj, HELPER);
		UIEventListener.Get(obj).onClick += ClickRender;
	}

	public void Action230013()
	{
		mArrow.Hide();
		mOverlay.Hide();
		CreateTalker(161);
	}

	public void Action230014()
	{
		HideTalker();
		Destroy(gameObject);
	}

	public void Action240000()
	{
		mPopup.Data = mModel.Open;
		mPopup.onClose = NextAction;
	}

	public void Action240001()
	{
		DelayCallNext(0.1f);
	}

	public void Action240002()
	{
		XmlOpenConditions open = XmlModel.Get<XmlOpenConditions>("HeroRank");
		// Unlike step 240000, this step passes a fixed HeroRank record from XmlModel instead of
		// mModel.Open.
		mPopup.Data = open;
		mPopup.onClose = NextAction;
	}

	public void Action240003()
	{
		Destroy(gameObject);
	}

	// 讨桑迪平原
	public void Action250000()
	{
		mPopup.Data = mModel.Open;
		mPopup.onClose = NextAction;
	}

	public void Action250001()
	{
		DelayCallNext(0.1f);
	}
	
	public void Action250002()
	{
		JumpAction(250004);
	}
	
	public void Action250003()
	{
		DelayCallNext(0.1f);
	}
	
	public void Action250004()
	{
		ShowNavigation("AnchorBottom/Navigations/Activity");
	}

	public void Action250005()
	{
		DelayCallNext(1f);
	}

	// 滚动到参加一次精彩幻魔对决排行榜
	public void Action250006()
	{
		// With num 15, cell is 242 + 15 * 132 = 2222. On a 640-high screen the list moves by 2222
		// - 640 = 1582 along y, and screens at least 2222 high are not scrolled.
		int num = 15;
		int cell = 242 + num * 132;
		
		if (Config.RealHeight < cell) {
			float offset = cell - Config.RealHeight;
			GameObject obj = GetModuleObject("Activity/ScrollView");
			UIScrollView scrollView = obj.GetComponent<UIScrollView>();
			UIListContent content = obj.GetComponentInChildren<UIListContent>();
			content.ClearAnimate();
			scrollView.MoveRelative(new Vector3(0f, offset, 0f));
		}
		
		ShowActivityRender("AttributeGame");

	}

	public void Action250007()
	{
		mArrow.Hide();
		mOverlay.Hide();
		CreateTalker(311);
	}

	// 寻宝提示
	public void Action250008()
	{
		// Hides the talker opened by step 250007 before the TreasureStone record is shown.
		HideTalker();
		XmlOpenConditions open = XmlModel.Get<XmlOpenConditions>("TreasureStone");
		mPopup.Data = open;
		mPopup.onClose = NextAction;
	}
	
	public void Action250009()
	{
		DelayCallNext(0.1f);
	}

	public void Action250010()
	{
		JumpAction(79001);	// 跳到卡片寻宝
	}

	// 世界BOSS提示
	public void Action260000()
	{
		mPopup.Data = mModel.Open;
		mPopup.onClose = NextAction;
	}
	
	public void Action260001()
	{
		Destroy(gameObject);
	}

	// 宿命之战提示
	public void Action270000()
	{
		mPopup.Data = mModel.Open;
		mPopup.onClose = NextAction;
	}
	
	public void Action270001()
	{
		Destroy(gameObject);
	}

	// 永恒火炎之都
	public void Action280000()
	{
		mPopup.Data = mModel.Open;
		mPopup.onClose = NextAction;
	}
	
	public void Action280001()
	{
		ShowNavigation("AnchorBottom/Navigations/Activity");
	}

	public void Action280002()
	{
		DelayCallNext(0.5f);
	}

	public void Action280003()
	{
		// This is the same scroll as step 250006 but with num 14, so cell = 242 + 14 * 132 = 2090.
		int num = 14;
		int cell = 242 + num * 132;
		
		if (Config.RealHeight < cell) {
			float offset = cell - Config.RealHeight;
			GameObject obj = GetModuleObject("Activity/ScrollView");
			UIScrollView scrollView = obj.GetComponent<UIScrollView>();
			UIListContent content = obj.GetComponentInChildren<UIListContent>();
			content.ClearAnimate();
			scrollView.MoveRelative(new Vector3(0f, offset, 0f));
		}
		
		ShowActivityRender("WarFamily");

	}

	// 结束
	public void Action280004()
	{
		mOverlay.Hide();
		mOverlay.Hide();
		Destroy(gameObject);
	}
}
