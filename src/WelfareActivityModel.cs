using System;
using System.Collections.Generic;

public class WelfareActivityEventType
{
	/// <summary>
	/// 通知 初始化成功 
	/// </summary>
	public const string INIT_SUCCEED = "InitSucceed";
}

public class WelfareActivityModel : Model
{
	/// <summary>
	/// 活动信息
	/// </summary>
	private Dictionary<int, WelfareActivityValue> mMap;

	private SocketManager mSocketManager;

	public WelfareActivityModel()
	{
		mMap = new Dictionary<int, WelfareActivityValue>();
		mSocketManager = SocketManager.GetInstance();
		// The handler is registered once when the model is built and answers every reply of this
		// instruction.
		mSocketManager.RegisterCallback((int)Instruction.ACTIVITY_MODULE, 
		(int)ActivityInstruction.MODULE_PAGEINITINFO, InitCallback, true);
	}

	/// <summary>
	/// 初始化回调
	/// </summary>
	/// <param name='response'>
	/// Response.
	/// </param>
	/// <param name='request'>
	/// Request.
	/// </param>
	private void InitCallback(ASObject response, ASObject request)
	{
		// Failed replies send no notice, so observers keep their last data.
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			// The event id is read from the request, because the reply is matched to it through
			// the request.
			int id = (int)request["active_id"];
			WelfareActivityValue value = ObjectHelper.Get<WelfareActivityValue>(response);
			if (mMap.ContainsKey(id))
			{
				mMap[id] = value;
			}
			NotifyAnObserver(WelfareActivityEventType.INIT_SUCCEED, value);
		}
	}

	/// <summary>
	/// 获取指定活动信息
	/// </summary>
	/// <returns>
	/// The activity data.
	/// </returns>
	/// <param name='id'>
	/// Id.
	/// </param>
	public WelfareActivityValue GetActivityData(int id)
	{
		if (mMap.ContainsKey(id))
		{
			return mMap[id];
		}
		return null;
	}

	/// <summary>
	/// 指定活动信息接口
	/// </summary>
	/// <param name='id'>
	/// Id.
	/// </param>
	public void DoInitialize(int id)
	{
		ASObject request = new ASObject();
		request["active_id"] = id;
		mSocketManager.PushMessage(
			(int)Instruction.ACTIVITY_MODULE, 
			(int)ActivityInstruction.MODULE_PAGEINITINFO, 
			request);
	}
}
