/*
 * Copies the current user's level, name, silver, gold and VIP level from GlobalModel into the
 * header labels each time UpdateUserInfo is called.
 */
using UnityEngine;

public class FateUserInfoController : MonoBehaviour {

	public UILabel level;

	public UILabel userName;

	public UILabel silver;

	public UILabel gold;

	public UISprite vip;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void UpdateUserInfo(){

		level.text = GlobalModel.GetUser().level.ToString();

		userName.text = GlobalModel.GetUser().nickname.ToString();

		silver.text = GlobalModel.GetUser().silver.ToString();

		gold.text = GlobalModel.GetUser().gold.ToString();

		// The VIP sprite is named by the bare VIP level number.
		vip.spriteName = GlobalModel.GetUser().vip_lv.ToString();

	}
}
