/*
 * One page of the raid map. Nine mountain renderers are created once in Start, and CommitData
 * binds a list of guilds to them in order. Clicks on any mountain come back through Event and are
 * raised again as Open_snatch_win.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrabPageItemRenderer : UIItemRenderer {

	private UIGrid mGrid;
	private List<UIMountainsItemRenderer> mRenderList;

	protected override void Start ()
	{
		this.mGrid = UnityHelper.Get<UIGrid>(this.transform, "Grid");

		this.mRenderList = new List<UIMountainsItemRenderer>();
		GameObject go = AssetManager.LoadAtModule("MountainsItemRenderer","GrabPearl");
		for(int i = 0 ; i < 9 ; i++)
		{
			GameObject tmp = GameObject.Instantiate(go) as GameObject;
			tmp.transform.parent = this.mGrid.transform;
			tmp.transform.localScale = Vector3.one;
			tmp.transform.localPosition = Vector3.zero;
			UIMountainsItemRenderer render = tmp.GetComponent<UIMountainsItemRenderer>();
			render.eventHandler = Event;
			this.mRenderList.Add(render);
		}

		base.Start ();
	}

	protected override void CommitData()
	{
		if(this.mData != null)
		{
			List<FamilyDragonInfValue> list = this.mData as List<FamilyDragonInfValue>;

			for(int i = 0 ; i < this.mRenderList.Count ; i++)
			{
				// Slots past the list's end are hidden: four guilds fill slots 0 to 3 and hide 4
				// to 8, and guilds beyond the ninth get no slot.
				if(list.Count > i)
				{
					this.mRenderList[i].gameObject.SetActive(true);
					this.mRenderList[i].Data = list[i];
				}
				else
				{
					this.mRenderList[i].gameObject.SetActive(false);
				}
			}
			// The grid is laid out again after the set of shown slots changes.
			this.mGrid.repositionNow = true;
		}
	}

	private void Event(string type , System.Object data)
	{
		switch(type)
		{
		case "Open_snatch_win"://单击帮派图标查看详情
			this.eventHandler("Open_snatch_win" , data);
			break;
		}
	}
}
