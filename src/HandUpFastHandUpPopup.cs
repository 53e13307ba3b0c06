/*
 * Shows a popup that asks the player to confirm a fast idle run, with its ingot cost from the VIP
 * table and the remaining uses. Show creates one shared instance on its first call, then stores
 * the battle data and callback on it and calls InvalidNow. CommitData builds the description from
 * the current VIP row. Confirm compares fast_time with qjump. When no uses remain it shows an
 * alert, which offers recharge below VIP 25, and does not call back. Otherwise it sends
 * "OnClickFastHandUp" to the handler and removes the popup.
 */
using UnityEngine;

public class HandUpFastHandUpPopup : UIAutoCommitBehaviour
{
	#region Function
	private static HandUpFastHandUpPopup mInstance = null;
	private TypeEventHandler mHandler;
	private UILabel mLblVipTips;
	private HandUpBattleListValue mData;
	protected override void Start()
	{
		UnityHelper.GetLabel(transform, "Background/Title").text = "快速掛機";
		UnityHelper.GetLabel(transform, "Bottom/Confirm/Label").text = "確定";
		UnityHelper.GetLabel(transform, "Bottom/Cancel/Label").text = "取消";
		mLblVipTips = UnityHelper.GetLabel(transform, "Tips");
		
		EventDelegate.Add(UnityHelper.GetButton(transform, "Bottom/Confirm").onClick, OnClickConfirm);
		EventDelegate.Add(UnityHelper.GetButton(transform, "Bottom/Cancel").onClick, OnClickCancel);
		EventDelegate.Add(UnityHelper.GetButton(transform, "Background/Close").onClick, OnClickCancel);
		
		base.Start();
	}
	
	#endregion
	
	private void OnClickConfirm()
	{
		XmlVip xmlData = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);
		// Remaining uses are fast_time minus qjump. For example, fast_time 5 and qjump 5 give 0,
		// so the handler is not called and the popup stays open.
		if (xmlData.fast_time - mData.qjump <= 0)
		{
			if (GlobalModel.GetUser().vip_lv < 25)
			{
				Alert.Show("快速掛機次數已達上限，提升VIP等級可以獲得更多的使用次數", "提示", 1, null, (id)=>{
			        if (id == 1)
			        {
			        	RechargePopup.Show(1);
			        }
		        });				
			}
			else
			{
				LabelAlert.Show("快速掛機次數已用完");
			}
			return;
		}
		
		if (mHandler != null)
		{
			mHandler("OnClickFastHandUp", null);
		}
		
		PopupManager.RemovePopup(gameObject);
	}
	
	private void OnClickCancel()
	{
		PopupManager.RemovePopup(gameObject);
	}
	
	protected override void CommitData()
	{				
		XmlVip xmlData = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);	
		// fast_cost is a '|'-separated list indexed by qjump, and each entry holds the cost in its
		// second comma field. With "a,10|b,20" and qjump 1, the text shows 20.
		string[] arrCost = xmlData.fast_cost.Split('|');
		
		// The next-level row is loaded only below VIP 25. The extra-count text below is added
		// under the same condition, so it only reads the row when it exists.
		XmlVip nextXmlData = GlobalModel.GetUser().vip_lv < 25 ? XmlModel.Get<XmlVip>(xmlData.vip_level + 1) : null;
		UnityHelper.GetLabel(transform, "Desc").text = "是否消耗" + ColorConfig.YellowString + arrCost[mData.qjump].Split(',')[1] + "元寶[-]掛機加速" +
			"2小時?"+ "\n(當前VIP" +
			GlobalModel.GetUser().vip_lv + "，掛機加速剩餘" + ColorConfig.GreenString + (xmlData.fast_time - mData.qjump) + "/" + xmlData.fast_time + "[-]次" +
			(GlobalModel.GetUser().vip_lv < 25 ? string.Format("，\n下級可額外購買數量[00ff00]{0}[-]次", nextXmlData.fast_time - xmlData.fast_time) : string.Empty) + ")";
		
		mLblVipTips.text = "掛機加速能恢復18點體力";
	}
	
	//================================================================static function================================================================
	public static void Show(HandUpBattleListValue data, TypeEventHandler handler)
	{		
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("HandUpFastHangUpPopup", "HandUp");
			GameObject instance = GameObject.Instantiate(prefab) as GameObject;
			PopupManager.AddPopup(instance, true, true);
			mInstance = instance.GetComponent<HandUpFastHandUpPopup>();
		}
		// These are set on every call, so calling Show again while the popup is open reuses the
		// instance with new data and a new handler.
		mInstance.mData = data;
		mInstance.mHandler = handler;
		mInstance.InvalidNow();
	}
}
