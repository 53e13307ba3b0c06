/*
 * Shows one festival reward row by hosting an AccPayGiftItemRenderer and reskinning its background
 * and button from the SevenDay atlas according to the row's templeId. Clicks on the inner row are
 * raised again through this renderer's own eventHandler as "clickReward".
 */
using UnityEngine;

public class FestivalAcitvityItemRenderer : UIItemRenderer {

	AccPayGiftItemRenderer mItemRender;

	private UISprite mBg;

	private UIButton mBtn;

	protected override void Start () {

        GameObject item = AssetManager.LoadAtModule("AccPayGiftItemRenderer", "AccPay");

        GameObject go = Instantiate(item) as GameObject;

        go.transform.parent = gameObject.transform;

		go.transform.localPosition = Vector3.zero;

		go.transform.localScale = Vector3.one;
		
		mItemRender = go.GetComponent<AccPayGiftItemRenderer>();

		mItemRender.eventHandler = OnClickItem;
		
		mBg = UnityHelper.GetSprite(go,"Background");
		
		mBtn = UnityHelper.GetButton(go,"BtnReward");

		// base.Start runs last, after mItemRender, mBg and mBtn exist, since CommitData uses all
		// three.
		base.Start ();
	}

	private void OnClickItem(string type,object data){

		if(eventHandler != null){

			eventHandler("clickReward",data);

		}


	}
	
	protected override void CommitData()
	{

		if(mData != null){

			// mData must be an ASObject with a string "templeId".
			ASObject asObj = (ASObject)mData;

			string templeId = (string)asObj["templeId"];

			string res = string.Empty;
			
            // Each match picks a sprite-name suffix. A1 and any unknown templeId leave it empty,
            // so both use the base sprites.
            if(templeId == FestivalActivityEventType.XY_SEVEN_A1){

				res = string.Empty;
			
			}

			if(templeId == FestivalActivityEventType.XY_SEVEN_A2){
				
				res = "_ny";
				
			}

			if(templeId == FestivalActivityEventType.XY_SEVEN_A3){
				
				res = "_mc";

			}

			GameObject baseRes = AssetManager.LoadAtModule("SevenDay","FestivalActivity");
			
			UIAtlas temp = baseRes.GetComponent<UIAtlas>();

			mBg.atlas = temp;
			
			mBg.spriteName = "canvas" + res;
			
			mBtn.GetComponent<UISprite>().atlas = temp;
			
			mBtn.normalSprite = "btn_normal" + res;
			
			mBtn.hoverSprite = "btn_normal" + res;
			
			mBtn.pressedSprite = "btn_select" + res;
			
			mBtn.disabledSprite = "btn_disable" + res;

			// The unchanged data object goes to the inner row, which shows the reward itself.
			mItemRender.Data = mData;

		}

	}

}
