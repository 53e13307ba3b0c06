/*
 * Drives a screen where the player collects a food reward. On Start it finds its view objects,
 * subscribes to the model's "Open_fruit" and "Eat_fruit" notifications and asks the model for the
 * current status. A button press goes to the model, and the server's reply comes back as one of
 * those notifications, which switches which objects are visible. Status 1 shows the food and
 * button and hides the table; status 0 or 2, and a finished eat, hide both and show the table.
 */
using UnityEngine;

public class EatFruitController : Controller 
{
	private GameObject mFruit;
	private UIButton mEatBtn;
	private UILabel mInfoLabel;
	private UILabel mTalkLabel;
	private GameObject mMoveCanvas;

	private Transform mTable;
	private EatFruitModel mModel;

	#region Controller implementation
	protected override void Start ()
	{
		InitializeView();
		mModel = ModelManager.GetModel<EatFruitModel>();

		EventDelegate.Add(mEatBtn.onClick, OnEat);
		// Observers are registered before the status request is sent, so the reply always finds
		// its handler attached.
		mModel.AddObserver("Open_fruit", OnOpenFruit);
		mModel.AddObserver("Eat_fruit", OnEatFruit);
		mModel.DoOpenFruit();
	}

	protected override void OnDestroy ()
	{
		if (mModel != null) {
			mModel.RemoveObserver("Open_fruit", OnOpenFruit);
			mModel.RemoveObserver("Eat_fruit", OnEatFruit);
		}
		base.OnDestroy ();
	}
	#endregion

	private void InitializeView()
	{
		UITexture bg = UnityHelper.Get<UITexture>(transform, "Background");
		bg.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f, 0);

		mMoveCanvas = UnityHelper.GetObject(transform, "MoveCanvas");
		mFruit = UnityHelper.GetObject(transform, "MoveCanvas/Fruit");
		mEatBtn = UnityHelper.GetButton(transform, "MoveCanvas/EatBtn");
		mInfoLabel = UnityHelper.GetLabel(transform, "InfoCanvas/InfoLabel");
		mInfoLabel.text = "每日[ff0066]11-14點[-]、[ff0066]17-20點[-]、[ff0066]21-24點[-]\n都可以來店裡吃壽司，體力補得飛起哦！";
		mTalkLabel = UnityHelper.GetLabel(transform, "MoveCanvas/Human/TalkCanvas/Label");
		mMoveCanvas.transform.localPosition = new Vector3(0f, bg.transform.localPosition.y - 218);
		mTable = UnityHelper.Get<Transform>(mMoveCanvas, "Table");
	}

	private void OnEat()
	{
		mModel.DoEatFruit();
	}

	private void OnEatFruit(object data)
	{
		mTalkLabel.text = "[5E1F00]記得按時\n再來哦！[-]";
		mEatBtn.gameObject.SetActive(false);
		mFruit.gameObject.SetActive(false);

		mTable.gameObject.SetActive(true);
	}

	private void OnOpenFruit(object data)
	{
        mTalkLabel.fontSize = 26;
		// The cast assumes the notification carries a boxed int. Any status other than 0, 1 or 2
		// matches no case and leaves the view unchanged, apart from the font size set above.
		switch ((int)data) {
		case 0:
		case 2:
			mTalkLabel.text = "[5E1F00]再等一會，\n壽司馬上就\n捏好了！[-]";
			mEatBtn.gameObject.SetActive(false);
			mFruit.gameObject.SetActive(false);
			mTable.gameObject.SetActive(true);
			break;
		case 1:
			mTalkLabel.text = "[5E1F00]壽司已經\n準備好了，\n快嚐嚐吧！[-]";
			mEatBtn.gameObject.SetActive(true);
			mFruit.gameObject.SetActive(true);
			mTable.gameObject.SetActive(false);
			break;
		}
	}
}
