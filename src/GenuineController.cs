/*
 * Hosts three tabbed sections: get, shop and bag. Start asks GenuineModel for the genuine list and
 * the exchange list, registers observers for both results, and builds the three toggle tabs. The
 * list result goes to the get section. The exchange result fills the shared shop collection and
 * shows the player's pieces. Each tab handler shows its section, hides the other two and pushes
 * current data into it. OpenType selects the starting tab from the model.
 */
using UnityEngine;

public class GenuineController : UIAutoCommitBehaviour
{
	public UITexture background;
	private UIToggle mTabGenuineGet;
	private UIToggle mTabGenuineShop;
	private UIToggle mTabGenuineBag;
	private GenuineGetController mGenuineGet;
	private GenuineShopController mGenuineShop;
	private GenuineBagController mGenuineBag;
	
	ListCollection mShopCollection;

	GlobalModel mGlobalModel;
	GenuineModel mGenuineModel;
	
	protected override void Start ()
	{
		// Keeps the background at least 960 high and anchors it to the top half of the screen.
		background.height = System.Math.Max((int)Config.RealHeight, 960);
		background.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);
		
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mShopCollection = new ListCollection();
		
		Transform tabTransform = UnityHelper.Get<Transform>(transform, "Border");
		mGenuineGet = UnityHelper.Get<GenuineGetController>(transform, "GenuineGet");
		mGenuineShop = UnityHelper.Get<GenuineShopController>(transform, "GenuineShop");
		mGenuineBag = UnityHelper.Get<GenuineBagController>(transform, "GenuineBag");
			
		mGenuineModel = ModelManager.GetModel<GenuineModel>();
		mGenuineModel.DoGetGenuineListRequest();
		mGenuineModel.DoOpenChangeEnergyRequest();

		mGenuineModel.AddObserver("openChangeEnergyResult", OnOpenChangeEnergyResult);
		mGenuineModel.AddObserver("getGenuineListResult", OnGetGenuineListResult);

		
		mGenuineGet.gameObject.SetActive(true);
		mGenuineShop.gameObject.SetActive(false);
		mGenuineBag.gameObject.SetActive(false);

		
		UIGrid tabGrid = UnityHelper.Get<UIGrid>(tabTransform, "Tab");

		mTabGenuineGet = ToggleTabController.Show(tabGrid.transform, "練氣", 1, 156, 66);
		mTabGenuineShop = ToggleTabController.Show(tabGrid.transform, "兌換", 1, 156, 66);
		mTabGenuineBag = ToggleTabController.Show(tabGrid.transform, "真氣倉庫", 1, 156, 66);


		//布置新的标签界面
		tabGrid.repositionNow = true;

		// Tabs start off and OpenType turns one on, which fires that tab's onChange handler and
		// shows its section.
		EventDelegate.Add(mTabGenuineGet.onChange, OnGenuineGet);
		mTabGenuineGet.value = false;
		EventDelegate.Add(mTabGenuineShop.onChange, OnGenuineShop);
		mTabGenuineShop.value = false;
		EventDelegate.Add(mTabGenuineBag.onChange, OnGenuineBag);
		mTabGenuineBag.value = false;
		
		OpenType ();
	
		base.Start();
	}

	/// <summary>
	/// Removes both observers so the model no longer calls this destroyed controller.
	/// </summary>
	void OnDestroy()
	{
		if (mGenuineModel != null) {
				mGenuineModel.RemoveObserver("getGenuineListResult", OnGetGenuineListResult);			
				mGenuineModel.RemoveObserver("openChangeEnergyResult", OnOpenChangeEnergyResult);
				mGenuineModel = null;
		}
	

	}

	void OpenType(){

		switch (mGenuineModel.OpenType) {
				case 0:
						mTabGenuineGet.value = true;
						break;
				case 1:
						mTabGenuineShop.value = true;
						break;
				case 2:
						mTabGenuineBag.value = true;
						break;
				default:
						break;
				}

		// Resets the model's start tab, so the next open starts on the get tab unless it is set
		// again.
		mGenuineModel.OpenType = 0;
	}




	void OnOpenChangeEnergyResult(object data)
	{
		GenuineVO myData = (GenuineVO)data;
		foreach(GenuineValue tmp in myData.listvo)
		{
			// Marks each item with item_type 0 before adding it to the shop collection, which the
			// shop tab later receives.
			tmp.item_type = 0;
			mShopCollection.Add(tmp);
		}
	
		SubUserInfoController.Show (gameObject.transform, 60, -32, SubUserInfoType.Level, 9, 99912, mGenuineModel.Piece);
	}		  
	
	private void OnGetGenuineListResult(object data)
	{
	
		mGenuineGet.Data = mGenuineModel.GenuineVO;
		mGenuineGet.InvalidNow ();


	}



	private void OnGenuineGet()
	{
		// onChange fires when a tab turns on and when it turns off, so each handler acts only
		// while its own tab is on.
		if(mTabGenuineGet.value)
		{
			mGenuineGet.gameObject.SetActive(true);
			mGenuineShop.gameObject.SetActive(false);
			mGenuineBag.gameObject.SetActive(false);
			// The get section is refreshed only when the model reports Invalidate; otherwise it
			// keeps its last data.
			if(mGenuineModel.Invalidate){
				mGenuineGet.Data = mGenuineModel.GenuineVO;
				mGenuineGet.InvalidNow ();
			}
		}
	}
	
	private void OnGenuineShop()
	{
		if(mTabGenuineShop.value)
		{
			mGenuineGet.gameObject.SetActive(false);
			mGenuineShop.gameObject.SetActive(true);
			mGenuineBag.gameObject.SetActive(false);
			mGenuineShop.Data = mShopCollection;
		}
	}

	private void OnGenuineBag()
	{
		if(mTabGenuineBag.value)
		{
			mGenuineGet.gameObject.SetActive(false);
			mGenuineShop.gameObject.SetActive(false);
			mGenuineBag.gameObject.SetActive(true);
			// Sends the global genuine list, which the bag controller copies and sorts before
			// showing it.
			mGenuineBag.Data = mGlobalModel.Genuines; 
			mGenuineBag.InvalidNow();
		}
	}
}
