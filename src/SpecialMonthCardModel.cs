/// <summary>
/// 高级月卡
/// 
/// 与后端交互数据封装类
/// </summary>
public class SpecialMonthCardModel : Model
{
	/// <summary>
	/// 消息管理器
	/// </summary>
	private SocketManager mSocketManager;
	
	/// <summary>
	/// 打开高级月卡返回数据
	/// </summary>
	private SpecialMonthCardOpenInfoValue mInfo;
	
	/// <summary>
	/// 构造
	/// </summary>
	public SpecialMonthCardModel()
	{
		// The callbacks are registered once per model instance, so ModelManager is expected to
		// hand out a single shared model.
		mSocketManager = SocketManager.GetInstance ();
		// 打开高级月卡
		mSocketManager.RegisterCallback ((int)CommandGroup.SPECIAL_MOUNT_CARD, (int)SpecialMonthCardCommand.OPEN_SPECIAL_MOUNT_CARD, OnOpenSpecailMonthCardCallback, true);
		// 领取高级月卡
		mSocketManager.RegisterCallback ((int)CommandGroup.SPECIAL_MOUNT_CARD, (int)SpecialMonthCardCommand.GET_SPECIAL_MOUNT_CARD, OnGetSpecailMonthCardCallback, true);
		// 购买高级月卡
		mSocketManager.RegisterCallback ((int)CommandGroup.SPECIAL_MOUNT_CARD, (int)SpecialMonthCardCommand.BUY_SPECIAL_MOUNT_CARD, OnBuySpecailMonthCardCallback, true);
	}

	/// <summary>
	/// 打开高级月卡
	/// </summary>
	public void DoOpenSpecialMonthCard()
	{
		mSocketManager.PushMessage ((int)CommandGroup.SPECIAL_MOUNT_CARD, (int)SpecialMonthCardCommand.OPEN_SPECIAL_MOUNT_CARD, null);
	}

	/// <summary>
	/// 打开高级月卡回调
	/// </summary>
	/// <param name="response">消息内容</param>
	/// <param name="request">请求内容</param>
	private void OnOpenSpecailMonthCardCallback(ASObject response, ASObject request)
	{
		// This callback passes response["actionResult"] to the check, while the other two pass the
		// whole response.
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			mInfo = ObjectHelper.Get<SpecialMonthCardOpenInfoValue> (response);
			// Info is replaced only on success; on failure the old Info stays and no observer is
			// told.
			NotifyAnObserver (SpecialMonthCardType.ON_OPEN_SPECIAL_MONTH_CARD_SUCCEED, null);
		}
	}

	/// <summary>
	/// 领取高级月卡
	/// 
	/// @param type	领取奖励的类型 1:升级福利 2:累计福利
	/// @param id	领取奖励的ID 升级福利对应等级编号 累计福利对应天数编号
	/// </summary>
	public void DoGetSpecialMonthCard(int type, int id)
	{
		ASObject obj = new ASObject ();
		obj ["type"] = type;
		obj ["id"] = id;
		mSocketManager.PushMessage ((int)CommandGroup.SPECIAL_MOUNT_CARD, (int)SpecialMonthCardCommand.GET_SPECIAL_MOUNT_CARD, obj);
	}

	/// <summary>
	/// 领取高级月卡回调
	/// </summary>
	/// <param name="response">消息内容</param>
	/// <param name="request">请求内容</param>
	private void OnGetSpecailMonthCardCallback(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response,ActionResult.Type.LABEL))
		{
			// The request is forwarded so the controller knows which type and id were claimed.
			NotifyAnObserver (SpecialMonthCardType.ON_GET_SPECIAL_MONTH_CARD_SUCCEED, request);
		}
	}

	/// <summary>
	/// 购买高级月卡
	/// </summary>
	public void DoBuySpecialMonthCard()
	{
		mSocketManager.PushMessage ((int)CommandGroup.SPECIAL_MOUNT_CARD, (int)SpecialMonthCardCommand.BUY_SPECIAL_MOUNT_CARD, null);
	}

	/// <summary>
	/// 购买高级月卡回调
	/// </summary>
	/// <param name="response">消息内容</param>
	/// <param name="request">请求内容</param>
	private void OnBuySpecailMonthCardCallback(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response,ActionResult.Type.LABEL))
		{
			NotifyAnObserver (SpecialMonthCardType.ON_BUY_SPECIAL_MONTH_CARD_SUCCEED, null);
		}
	}
	
	/// <summary>
	/// 打开界面信息
	/// </summary>
	public SpecialMonthCardOpenInfoValue Info {
		get { return mInfo; }
		set { mInfo = value; }
	}
}
