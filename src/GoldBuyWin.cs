/*
 * Shows a confirmation window that offers to buy one more daily attempt of an activity for gold,
 * chosen by the data's type. Show loads the prefab, parents it, sets its depth, and assigns the
 * close handler and the data. Assigning the data calls InvalidNow. CommitData then fills the text
 * and count labels and shows or hides the VIP line. Each of the three buttons goes through Close,
 * which reports YES or NO to the handler and then destroys the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoldBuyWin : UIAutoCommitBehaviour
{
	/// <summary>
	/// Bit values passed to the close handler. Close sends YES from the confirm button and NO from
	/// both cancel and close.
	/// </summary>
	public const uint YES = 0x1;//确认
	public const uint NO = 0x1 << 1;//取消
	
	//desc_label
	private UILabel descLabel;
	//payGoldDescLabel
	private UILabel payGoldDescLabel;
	//gold
	private UILabel goldLabel;
	//buycount
	private UILabel buyCountLabel;
	//vipdesc
	private UILabel vipDescLabel;
	//viplabel
	private UILabel vipLabel;
	//vipicon
	private UISprite vipIcon;
	//comfirm_card_btn
	private UIButton comfirm;
	//cancel_btn
	private UIButton cancel;
	//close
	private UIButton close;
	//close事件
	private CloseEventHandler mCloseHandler;
	//数据
	private VipPreBuyData mData;

	/// <summary>
	/// 初始化
	/// </summary>
	protected override void Start()
	{
		//绑定控件
		//DescBackground/DescLabel
		this.descLabel = UnityHelper.GetLabel(transform,"DescBackground/DescLabel");
		this.payGoldDescLabel = UnityHelper.GetLabel(transform,"DescBackground/PayGoldDescLabel");
		// goldLabel sits under the GoldIcon inside the second-line label, so the amount is written
		// separately from the payLabel text.
		this.goldLabel = UnityHelper.GetLabel(transform,"DescBackground/PayGoldDescLabel/GoldIcon/Label");
		this.buyCountLabel = UnityHelper.GetLabel(transform,"DescBackground/BuyCountLabel");
		this.vipDescLabel = UnityHelper.GetLabel(transform,"DescBackground/VipDescLabel");
		this.vipIcon = UnityHelper.GetSprite(transform,"DescBackground/VipDescLabel/VipIcon");
		this.vipLabel = UnityHelper.GetLabel(transform,"DescBackground/VipDescLabel/VipIcon/Label");
		//Cofirm
		this.comfirm = UnityHelper.GetButton(transform,"Cofirm");
		//Cancel
		this.cancel = UnityHelper.GetButton(transform,"Cancel");
		//Close
		this.close = UnityHelper.GetButton(transform,"Close");
		//事件绑定
		EventDelegate.Add(comfirm.onClick,OnClickComfirm);
		EventDelegate.Add(cancel.onClick,OnClickCancel);
		EventDelegate.Add(close.onClick,OnClickClose);
		base.Start();
	}

	/// <summary>
	/// 销毁
	/// </summary>
	void OnDestroy()
	{
		// Each check covers a window destroyed before Start ran, when the button fields are still
		// null.
		if(comfirm != null)EventDelegate.Remove(comfirm.onClick,OnClickComfirm);
		if(cancel != null)EventDelegate.Remove(cancel.onClick,OnClickCancel);
		if(close != null)EventDelegate.Remove(close.onClick,OnClickClose);
	}

	/// <summary>
	/// 提交更新
	/// </summary>
	protected override void CommitData()
	{
		if(mData != null)
		{
			// Both strings stay empty when type is not 1 to 5. The two lines then render blank
			// while the counts below are still filled in.
			string label = string.Empty;//第一行前半
			string payLabel = string.Empty;//第二行后半
			if(mData.type == 1)
			{
				label = string.Format("今天的約嗎？招財貓貓副本約會次數已用完，");
				// The run of spaces in each payLabel is left blank. The gold amount itself goes to
				// goldLabel further down.
				payLabel = string.Format("是否花費            購買一次約會次數？");
			}else if(mData.type == 2)
			{
				label = string.Format("今天的經驗寶物副本挑戰次數已用完，");
				payLabel = string.Format("是否花費              購買一次挑戰次數？");
			}else if(mData.type == 3)
			{
				label = string.Format("今天的寶物精煉石副本挑戰次數已用完，");
				payLabel = string.Format("是否花費              購買一次挑戰次數？");
			}else if(mData.type == 4)
			{
				label = string.Format("今天的陣法經驗副本挑戰次數已用完，");
				payLabel = string.Format("是否花費              購買一次挑戰次數？");
			}else if(mData.type == 5)
			{
				label = string.Format("今天的鎖妖塔重置次數已用完，");
				payLabel = string.Format("是否花費              購買一次重置次數？");
			}
			//第二行 前半
			payGoldDescLabel.text = payLabel;
			//第一行
			descLabel.text = label;
			//钻石
			goldLabel.text = mData.gold.ToString();
			//您今日已经购买：0次
			buyCountLabel.text = "您今日已經購買：" + mData.has_buy + "次";
			//第二行前半部分
			vipDescLabel.text = "您是              的玩家，今日共可購買[00ff00]" + mData.max_buy +"次";
			vipLabel.text = mData.vip_lv.ToString();
			// vipLabel is a child of vipIcon, so deactivating the icon also hides the level
			// number.
			if(Config.IsShowVip)
			{
				vipDescLabel.gameObject.SetActive(true);
				vipIcon.gameObject.SetActive(true);
			}else
			{
				vipDescLabel.gameObject.SetActive(false);
				vipIcon.gameObject.SetActive(false);
			}
		}
	}

	#region properties
	/// <summary>
	/// This property is write-only, and the handler is read only by Close.
	/// </summary>
	public CloseEventHandler CloseHandler
	{
		set
		{
			mCloseHandler = value;
		}
	}
	#endregion
	
	/// <summary>
	/// 数据
	/// </summary>
	public VipPreBuyData vipBuyData
	{
		set{
			// Storing the data and calling InvalidNow is how a redraw is requested. CommitData
			// does the label writing.
			mData = value;
			InvalidNow();
		}
	}

	/// <summary>
	/// 点击--确认
	/// </summary>
	protected void OnClickComfirm()
	{
		Close(YES);
	}
	
	/// <summary>
	/// 点击--取消
	/// </summary>
	protected void OnClickCancel()
	{
		Close(NO);
	}
	
	/// <summary>
	/// 点击--关闭
	/// </summary>
	protected void OnClickClose()
	{
		Close(NO);
	}
	
	/// <summary>
	/// The handler runs before Destroy. Unity destroys the object at the end of the frame, so the
	/// callback can still reach this window.
	/// </summary>
	private void Close(uint detail)
	{
		if (mCloseHandler != null)
		{
			mCloseHandler.Invoke(detail);
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// 展示购买界面
	/// </summary>
	/// <param name="data">数据源</param>
	/// <param name="flags">标志</param>
	/// <param name="parent">父节点</param>
	/// <param name="closeHandler">关闭事件</param>
	/// <returns></returns>
	public static GoldBuyWin Show(VipPreBuyData data, uint flags = 1, 
	                               Transform parent = null, CloseEventHandler closeHandler = null)
	{
		// Returns null when the prefab can't be loaded, so callers must check the result.
		GameObject prefab = AssetManager.LoadAtModule("GoldBuyWin","LockDemonTower");
		
		if (prefab == null)
		{
			return null;
		}
		
		// With no parent given, the window goes under the first UIRoot. If no UIRoot exists, it
		// stays at the scene root.
		if (parent == null && UIRoot.list.Count > 0)
		{
			parent = UIRoot.list[0].transform;
		}
		
		GameObject obj = Instantiate(prefab) as GameObject;
		// Position, rotation and scale are reset after parenting, so the prefab sits at the
		// parent's origin at unit scale.
		obj.transform.parent = parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;
		
		UIPanel panel = obj.GetComponent<UIPanel>();
		// The fixed depth of 888 draws this panel above panels with a lower depth.
		panel.depth = 888;
		GoldBuyWin alert = obj.GetComponent<GoldBuyWin>();
		alert.CloseHandler = closeHandler;
		alert.vipBuyData = data;
		
		// Bit 0x8000 in flags suppresses the 640×1280 BoxCollider. With the default flags of 1, 1
		// & 0x8000 is 0, so the collider is added.
		if ((flags & 0x8000u) == 0)
		{
			BoxCollider collider = obj.AddComponent<BoxCollider>();
			collider.size = new Vector3(640, 1280, 0);
		}
		
		return alert;
	}
}
