/*
 * Holds the guide's current step, the open-condition record that started it, a seen flag for each
 * story id, and a save-point counter sent through SocketManager as message (1, 4).
 */
using UnityEngine;
using System.Collections.Generic;

public class GuideModel : Model
{
	private int mStep;
	/// <summary>
	/// Save points are numbered from 1000. DoSavePoint sends the current value and then increments
	/// it, so two calls send 1000 and then 1001.
	/// </summary>
	private int mPoint = 1000;
	
	private Dictionary<int, bool> mStoryMap;
	private XmlOpenConditions mOpen; 

	private SocketManager mSocketManager;
	
	public GuideModel() : base()
	{
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterCallback(1, 4, SavePointCallback, false);		
		mStoryMap = new Dictionary<int, bool>();
	}

	private void SavePointCallback(ASObject response, ASObject request)
	{
	}

	public int Step
	{
		get { return mStep; }
		set { mStep = value; }
	}

	public XmlOpenConditions Open
	{
		get { return mOpen; }
		set { mOpen = value; }
	}

	public void Execute(int step)
	{
		// While an ExecuteAction observer exists, the request is dropped and mStep keeps its old
		// value. Execute(xml) has already replaced mOpen by this point.
		if (HasObserver("ExecuteAction")) {
			return;
		}

		mStep = step;
		ModuleManager.Show("Guide");
	}

	public void Execute(XmlOpenConditions xml)
	{
		mOpen = xml;
		Execute(xml.guide_step);
	}

	public void SetStory(int id, bool value)
	{
		if (mStoryMap.ContainsKey(id)) {
			mStoryMap[id] = value;
		} else {
			mStoryMap.Add(id, value);
		}
	}

	public bool GetStory(int id)
	{
		if (mStoryMap.ContainsKey(id)) {
			return mStoryMap[id];
		}
		return false;
	}

	// 储存引导进度
	public void DoSavePoint()
	{
		ASObject msg = new ASObject();
		msg["user_id"] = GlobalModel.GetUser().id;
		msg["step_id"] = mPoint;
		mPoint++;

		mSocketManager.PushMessage(1, 4, msg);
	}

	public void DoSavePoint(int point)
	{
		mPoint = point;
		DoSavePoint();
	}
}
