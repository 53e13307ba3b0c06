/*
 * Holds the client state for genuines and talks to the server. The constructor registers a
 * callback for each command of message group 6, and each Do method pushes the matching request.
 * Callbacks check the action result, update GlobalModel, refresh mGenuineVO.listvo from its backup
 * list, adjust mPiece and notify observers. Draw and call results also show a delayed message with
 * each received name in its quality colour; when those two fail, EVENT_GENUINE_UPRESULT lets the
 * draw screen unlock.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public  class GenuineModel : Model
{
		#region 事件列表
		public const string EVENT_GENUINE_LIST = "getGenuineListResult";
		public const string EVENT_GENUINE_RESULT = "startGenuineResult";
		public const string EVENT_CALL_GENUINE = "CallGenuineResult";
		public const string EVENT_UP_GENUINE_ENERGY = "OnUpEnergyQulitySucceed";
		
		public const string EVENET_GENUINE_UP_GRADE = "openChangeEnergyResult";
		public const string EVENET_GENUINLE_CHANGE_ENERGY = "changeEnergyResult";
		
		public const string EVENT_GENUINE_UPRESULT = "BtnResult";
		
		public const string UP_GENUINE_LEVEL = "UpEnergyLevelResult";
		
		#endregion

		private GlobalModel mGlobalModel;
	
		
		//SocketManager
		private SocketManager mSocketManager;

		private GenuineVO mGenuineVO;

		/// <summary>
		/// Raised by one per result item with id 71086, set from the server when the exchange
		/// opens, and lowered by each exchange cost.
		/// </summary>
		private int mPiece;

		//是否為從背包面板直接打開商店
		private int mOpenType;

		/// <summary>
		/// Set after the list loads; read and written only through Invalidate.
		/// </summary>
		private bool mInvalidate;

		public  bool Invalidate
		{
		get { return mInvalidate;}
		set { mInvalidate = value;}
		}
        public GenuineModel()
        {
	    mGlobalModel = ModelManager.GetModel<GlobalModel>();

		mSocketManager = SocketManager.GetInstance();
		
		// Command numbers pair with the Do methods: 1 list, 2 draw, 3 call, 4 open exchange, 5
		// exchange, 7 level, 11 quick, 12 quality.
		mSocketManager.RegisterCallback( 6, 1, OnGetGenuineList, true);
		mSocketManager.RegisterCallback( 6, 2, OnStartGenuine, true);
		mSocketManager.RegisterCallback( 6, 3, OnCallGenuine, true);
		mSocketManager.RegisterCallback( 6, 4, OnOpenChangeEnergy, true);
		mSocketManager.RegisterCallback( 6, 5, OnChangeEnergy, true);
		mSocketManager.RegisterCallback( 6, 7, OnUpEnergyLevel, true);
		mSocketManager.RegisterCallback( 6, 11, OnQuickEnergy, true);
		mSocketManager.RegisterCallback( 6, 12, OnUpEnergyQualityCallback, true);
		
		mGenuineVO = new GenuineVO();
       }
	
		/// <summary>
		/// 真氣進階【請求】
		/// </summary>
		/// <param name="etid">Etid.</param>
		public void DoUpEnergyQuality(int etid)
		{
		ASObject obj = new ASObject();
		obj["etid"] = etid;
		mSocketManager.PushMessage(6, 12, obj);
		}
		
		/// <summary>
		/// 真氣進階返回【回調】
		/// </summary>
		/// <param name="response">Response.</param>
		/// <param name="request">Request.</param>
		private void OnUpEnergyQualityCallback(ASObject response, ASObject request)
		{
		if (ActionResult.Check(response["actionResult"], true))
			{
			NotifyAnObserver(EVENT_UP_GENUINE_ENERGY, ObjectHelper.Get<GenuineValue>(response["listvo"]));
			}
		}
		
		#region 快速
		private void OnQuickEnergy(ASObject response, ASObject request)
		{
		if (ActionResult.Check(response, true))
			{
			// On success status becomes 1 and a call request follows at once, so a quick request
			// always chains into a call.
			mGenuineVO.status = 1;
			DoCallGenuineRequest();
			}
		}
		
		
		/// <summary>
		/// 快速【請求】
		/// </summary>
		public void DoQuickEnergyRequest()
		{
		mSocketManager.PushMessage(6, 11, null);
		}
		#endregion
		

	#region 真氣列表
	private void OnGetGenuineList(ASObject response, ASObject request)
	{
		if (ActionResult.Check (response["actionResult"], true))
			{
			// The list comes from GlobalModel's backup, not from the response; the other fields
			// come from the response.
			mGenuineVO.listvo = mGlobalModel.GetBackupGenuines();
			mGenuineVO.max = (int)response["max"];
			mGenuineVO.cur_star = (int)response["cur_star"];
			mGenuineVO.gold = (int)response["gold"];
			mGenuineVO.status = (int)response["status"];

			mInvalidate = true;

			NotifyAnObserver(EVENT_GENUINE_LIST, null);
			}
	}
		
	/// <summary>
	/// 獲取真氣列表【請求】
	/// </summary>
	public void DoGetGenuineListRequest()
	{
		mSocketManager.PushMessage(6, 1, null);
	}
	#endregion


	#region 獲取
	private void OnStartGenuine(ASObject response, ASObject request)
		{
		if (ActionResult.Check (response["actionResult"], true))
			{
			GenuineVO startVO = new GenuineVO();

			startVO.listvo = ObjectHelper.Get<List<GenuineValue>>(response["listvo"]);
			//更新星星等級
			startVO.cur_star = (int)response["cur_star"];
			mGenuineVO.cur_star = startVO.cur_star;
			
			string getText = string.Empty;

			List<GenuineValue> temptList = new List<GenuineValue>();
			for (int i=0;i<startVO.listvo.Count;i++)
				{
				// Items with id 71086 are counted in mPiece and not added to GlobalModel, but they
				// still appear in the message and in startVO sent to observers.
				if (startVO.listvo[i].item_id != 71086)
					{
					temptList.Add(startVO.listvo[i]);
					}
				else
					{
					mPiece += 1;
					}
		
				getText += SetGenuineName(XmlModel.Get<XmlZhenqi>(startVO.listvo[i].item_id).quality) + 
				XmlModel.Get<XmlZhenqi>(startVO.listvo[i].item_id).name + "\n";
				}
			mGlobalModel.AddGenuine(temptList);
			mGenuineVO.listvo = mGlobalModel.GetBackupGenuines();
			NotifyAnObserver(EVENT_GENUINE_RESULT, startVO);
			// The message appears 1.5 seconds after the observers are notified.
			UpdateManager.GetInstance().DelayCall(delegate {
					LabelAlert.Show("恭喜獲得新的真氣:\n\n" + getText, null);
				}, 1.5f);
				
			}
		else
			{
			NotifyAnObserver(EVENT_GENUINE_UPRESULT, null);
			}
		}
	/// <summary>
	/// 開始獲取【請求】
	/// </summary>
	public void DoStartGenuineRequest(ASObject obj)
	{
		mSocketManager.PushMessage(6, 2,obj);
	}
		
	/// <summary>
	/// 設置真氣獲取顏色
	/// </summary>
	/// <returns>The genuine name.</returns>
	/// <param name="quality">Quality.</param>
	private string SetGenuineName(int quality)
		{
		// Indexed by quality, 0 to 6; any other quality throws.
		string [] s = {
			ColorConfig.BlackString,
			"[ffffff]",
			ColorConfig.GreenString,
			ColorConfig.BlueString,
			ColorConfig.PurpleString,
			ColorConfig.OrangeString,
			"[ff0000]"
		  };
		return s[quality];
		}
	#endregion

	private void OnCallGenuine(ASObject response, ASObject request)
		{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		// This check passes false, and a failure message is shown here only when the status is 0.
		if (ActionResult.Check(response["actionResult"],false))
			{
				GenuineVO GetVO = new GenuineVO();
				GetVO.listvo = ObjectHelper.Get<List<GenuineValue>>(response["listvo"]);
				GetVO.cur_star = (int)response["cur_star"];
				mGenuineVO.cur_star = GetVO.cur_star;

				string getText = string.Empty;
				
				List<GenuineValue> temptList = new List<GenuineValue>();


				for (int i=0;i<GetVO.listvo.Count;i++)
				{
					if (GetVO.listvo[i].item_id != 71086)
						{
						temptList.Add(GetVO.listvo[i]);
						}
					else
						{
						mPiece += 1;
						}
					getText += SetGenuineName(XmlModel.Get<XmlZhenqi>(GetVO.listvo[i].item_id).quality) + 
					XmlModel.Get<XmlZhenqi>(GetVO.listvo[i].item_id).name + "\n";
				}
				mGlobalModel.AddGenuine(temptList);
				mGenuineVO.listvo = mGlobalModel.GetBackupGenuines();

				NotifyAnObserver(EVENT_CALL_GENUINE, GetVO);
				UpdateManager.GetInstance().DelayCall(delegate {
					LabelAlert.Show("恭喜獲得新的真氣:\n\n" + getText, null);
				}, 1.5f);
			}
		else
			{
			if (actionResult.status == 0)
				LabelAlert.Show(actionResult.msg, null); 
			NotifyAnObserver(EVENT_GENUINE_UPRESULT, null);
			}
		}
		
	/// <summary>
	/// 特殊召喚【請求】
	/// </summary>
	public void DoCallGenuineRequest()
	{
		mSocketManager.PushMessage(6, 3, null);
	}
	
	#region 打開

	/// <summary>
	/// 打開兌換【返回】
	/// </summary>
	/// <param name="response">Response.</param>
	/// <param name="request">Request.</param>
	private void OnOpenChangeEnergy(ASObject response, ASObject request)
      {
      	ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
      	if (ActionResult.Check(response["actionResult"],false))
      		{
      		GenuineVO getVO = new GenuineVO();

      		// Builds the exchange list from config: each entry with exchange_able 1 becomes a
      		// level-1 shop item, which GenuineItemRenderer shows without upgrade buttons.
      		List<XmlZhenqi> listzq = XmlModel.GetAll<XmlZhenqi>();

			getVO.listvo = new List<GenuineValue>();
			foreach (XmlZhenqi t in listzq)
				{
				if (t.exchange_able == 1)
					{
					GenuineValue temp = new GenuineValue();
					temp.item_id = t.id;
					temp.shop = 1;
					temp.level = 1;
					getVO.listvo.Add(temp);
					}
				}
      		mPiece = (int)response["piece"];
      		NotifyAnObserver(EVENET_GENUINE_UP_GRADE,getVO);
      		}
      	else if (actionResult.status == 0)
			LabelAlert.Show(actionResult.msg, null);
      }

	/// <summary>
	/// 打開兌換【請求】
	/// </summary>
	public void DoOpenChangeEnergyRequest()
	{
		mSocketManager.PushMessage(6, 4, null);
	}
	#endregion


	#region 兌換
	private void OnChangeEnergy(ASObject response, ASObject request)
		{
		ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		
		if (ActionResult.Check(response["actionResult"],false))
      		{
      		GenuineVO getVO = new GenuineVO();
      		getVO.resultvo = ObjectHelper.Get<GenuineValue>(response["resultVO"]);
			mGlobalModel.AddGenuine(getVO.resultvo);
      		
			string Tgetx = string.Empty;

			Tgetx += SetGenuineName(XmlModel.Get<XmlZhenqi>(getVO.resultvo.item_id).quality) + 
					 XmlModel.Get<XmlZhenqi>(getVO.resultvo.item_id).name + "\n";
				
			LabelAlert.Show("恭喜獲得新的真氣:\n\n" + Tgetx, null);

      		// The cost comes from the request's item_id, not from the response.
      		int itemId = (int)request["item_id"];
      		XmlZhenqi x = XmlModel.Get<XmlZhenqi>(itemId);
      		mPiece -= x.exchange_cost;
			
      		NotifyAnObserver(EVENET_GENUINLE_CHANGE_ENERGY,null);
      		}
      	else if (actionResult.status == 0)
			LabelAlert.Show(actionResult.msg, null);
		}
	/// <summary>
	/// 兌換【請求】
	/// </summary>
	public void DoChangeEnergyRequest(ASObject obj)
	{
		mSocketManager.PushMessage(6, 5, obj);
	}
	#endregion

	#region 升階進階

	private void OnUpEnergyLevel(ASObject response, ASObject request)
		{
		if (ActionResult.Check(response["actionResult"], true))
			{
			GenuineVO getVO = new GenuineVO();
			getVO.resultvo = ObjectHelper.Get<GenuineValue>(response["listvo"]);

			int etid = (int)request["etid"];
			int preLevel = 0;
			//上个等级更低说明是升阶
			if (getVO.resultvo.level > mGlobalModel.GetGenuineByTID(etid).level)
				{
				preLevel = 1;
				}
			
			// hero_id is copied from the stored item so the updated item keeps it.
			getVO.resultvo.hero_id = mGlobalModel.GetGenuineByTID(etid).hero_id;

			ASObject add = new ASObject();
			add["result"] = getVO.resultvo;
			add["up"] = preLevel;
			mGlobalModel.UpdateGenuine(getVO.resultvo);
			RemoveGe((string)request["istr"]);
			mGenuineVO.listvo = mGlobalModel.GetBackupGenuines();
			NotifyAnObserver(UP_GENUINE_LEVEL,add);
			}
		}

	/// <summary>
	/// 升階進階【請求】
	/// </summary>
	public void DoUpEnergyLevelRequest(ASObject obj)
	{
		mSocketManager.PushMessage(6, 7,obj);
	}

	/// <summary>
	/// Parses a comma-separated id list and skips the last piece, so it expects a trailing comma:
	/// "3,5," removes 3 and 5, while "3,5" removes only 3.
	/// </summary>
	private void RemoveGe(string Str)
		{
		string [] strs = Str.Split(',');
		List<int> getId = new List<int>();
		for (int i=0;i<strs.Length - 1;i++)
			{
			getId.Add(int.Parse(strs[i]));
			};
		for (int i=0;i<getId.Count;i++)
			{
			mGlobalModel.RemoveGenuine(getId[i]);
			}
		}
	#endregion

		
	#region 本地字段
	public int Piece
		{
		get { return mPiece;}
		}

	public GenuineVO GenuineVO 
		{
		get { return mGenuineVO;}
		}

	public int OpenType
		{
		get { return mOpenType; }
		set { mOpenType = value; }
		}
	#endregion
  }
