/*
 * Shows one required material for hero relive as a goods icon with a "have/need" count. The count
 * is green when enough is held and red otherwise.
 */
using UnityEngine;

public class UIHeroReliveMaterialItemRenderer : UIItemRenderer {
	private UIGoodsItemRenderer mItem;
	private UILabel mLblNum;
	
	protected override void Start() {	
		GameObject go = AssetManager.LoadAtControls("GoodsItemRenderer");
		GameObject obj = UnityEngine.Object.Instantiate(go) as GameObject;
		obj.transform.parent = this.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		
		mItem=obj.GetComponent<UIGoodsItemRenderer>();
		// Copies the eventHandler reference at Start, so the child keeps the handler set at that
		// moment.
		mItem.eventHandler = eventHandler;	
		
		UILabel lblItemName=UnityHelper.GetLabel(mItem,"Name");
		lblItemName.gameObject.SetActive(true);
		lblItemName.pivot=UIWidget.Pivot.Left;
		// The child's name label is forced visible, left-pivoted and moved to (50, 14) beside the
		// icon.
		lblItemName.gameObject.transform.localPosition=new Vector3(50f,14f,0f);
		
		UILabel lblItemNum=UnityHelper.GetLabel(mItem,"Number");
		// The child's own count is hidden by alpha, because this row shows its own "have/need"
		// count.
		lblItemNum.alpha=0f;
		
		mLblNum=UnityHelper.GetLabel(this.transform,"Number");
		
		base.Start ();	
	}
	
	protected override void CommitData () {
		ResourceNumValue data= mData as ResourceNumValue;
		mItem.Data=data.info.ToValue();
		// Green when num ≥ info.num. For example, 5/3 is green and 2/3 is red.
		mLblNum.text=data.num>=data.info.num?ColorConfig.GreenString+data.num+"/"+data.info.num:ColorConfig.RedString+data.num+"/"+data.info.num;
		base.CommitData ();
	}
}
