/*
 * Renaming popup for the player. Start looks up its widgets, shows how many of one item the player
 * holds (via GlobalModel.GetDirectByID), subscribes to LoginModel's "ChangeNameSucceed"
 * notification and wires the four buttons. Confirm sends the typed name through
 * LoginModel.DoChangeName. The success notification shows an alert and then closes the popup the
 * same way Cancel and Close do: the observer is removed, then the object is destroyed.
 */
using UnityEngine;

public class ChangeNamePopup : MonoBehaviour {
	private UIInput mInput;
	private UILabel mHaveItem;
	private LoginModel mModel;

	void Start() {
		mInput = UnityHelper.Get<UIInput>(transform, "Input");
		mHaveItem = UnityHelper.GetLabel(transform, "Have");
		
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
		DirectValue d = model.GetDirectByID(12092);
		// When there is no record for the item, the held count shows as 0.
		int num = d == null?0:d.num;
		
		mHaveItem.text = string.Format("[{0}]當前擁有([{1}]{2}[-])張改名牌[-]","000000","008800",num);

		mModel = ModelManager.GetModel<LoginModel>();
		mModel.AddObserver("ChangeNameSucceed", OnChangeSucceed);

		UIButton btnRandom = UnityHelper.GetButton(transform, "Random");
		UIButton btnCancel = UnityHelper.GetButton(transform, "Cancel");
		UIButton btnConfirm = UnityHelper.GetButton(transform, "Confirm");
		UIButton btnClose = UnityHelper.GetButton(transform, "Close");
		
		EventDelegate.Add(btnRandom.onClick, OnClickRandom);
		EventDelegate.Add(btnCancel.onClick, OnClickCancel);
		EventDelegate.Add(btnConfirm.onClick, OnClickConfirm);
		EventDelegate.Add(btnClose.onClick, OnClickCancel);
	}

	void OnChangeSucceed(object data) {
		Alert.Show("修改名字成功","",1);
		OnClickCancel();
	}

	void OnClickRandom () {
		UserValue user = GlobalModel.GetUser();
		// A sex value of 1 picks a male random name; any other value picks a female one.
		if(user.sex == 1) {
			mInput.value = RandomName.GetMaleName();
		}
		else {
			mInput.value = RandomName.GetFemaleName();
		}
	}

	void OnClickCancel () {
		// Cancel, Close and the success handler all end here, so this is the one place that undoes
		// the subscription made in Start.
		mModel.RemoveObserver("ChangeNameSucceed", OnChangeSucceed);
		Destroy(gameObject);
	}

	void OnClickConfirm () {
		string str = mInput.value;
		// Only a null or empty name is rejected, with a hint label; anything else goes straight to
		// the model.
		if(str == null || str == string.Empty) {
			LabelAlert.Show("請主人輸入新暱稱");
			return;
		}
		LoginModel lm = ModelManager.GetModel<LoginModel>();
		lm.DoChangeName(str);
	}

	public static void Show() {
		GameObject obj = AssetManager.LoadAtControls("ChangeNamePopup");
		GameObject go = Instantiate(obj) as GameObject;
		PopupManager.AddPopup(go, true, true);
	}
}
