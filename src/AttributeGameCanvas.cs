/*
 * Shows the attribute game route map inside a scroll view. Start sizes the clip region to
 * Config.RealHeight. CommitData merges the XML route rows with the player's progress from
 * AttributeGameViewVO, marks the routes that follow finished ones, and rebuilds one renderer per
 * route at its configured position. It then scrolls toward the last progressed route, skipping
 * this once when natureFlag is 1 and clearing that flag. Clicks are forwarded through onTrigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttributeGameCanvas : UIScriptBehaviour 
{
	private UIPanel 		mPanel;
	private UITexture		mBackground;
	
	private List<GameObject>	mGame;

	protected override void Start()
	{
		mPanel 							= UnityHelper.Get<UIPanel>(transform,"ScrollView");
		Vector4 clipRegion				= mPanel.baseClipRegion;
		clipRegion.w					= Config.RealHeight;
		// Sets the clip height to the screen height and its center y to minus half of it, so the
		// view starts at the map's top.
		clipRegion.y					= -Config.RealHeight / 2;
		mPanel.baseClipRegion			= clipRegion;
		mBackground						= UnityHelper.Get<UITexture>(mPanel,"Background");
		mGame							= new List<GameObject>();
		base.Start();
	}

	protected void SetListPos(int index)
	{
		XmlAttributegameRoute route		= XmlModel.Get<XmlAttributegameRoute>(index);
		if(route != null)
		{
			// 获取坐标
			string[] pos 		= route.position.Split(new char[]{',',});
			// clip is -y minus half the screen height, floored at 0; with RealHeight 960 and
			// position y -1500 that is 1500 - 480 = 1020.
			int clip			= (-int.Parse(pos[1]) - (int)Config.RealHeight / 2) < 0 ? 0 : (-int.Parse(pos[1]) - (int)Config.RealHeight / 2);

			int bottom			= -(int)Config.RealHeight + mBackground.height;
			// posY is capped by bottom, the background height minus the screen height; a 2000-high
			// background gives bottom 1040, so posY stays 1020.
			int posY			= clip > bottom ? bottom : clip;

			SpringPanel.Begin(mPanel.gameObject,new Vector3(0,posY),30f);
		}
		else
		{
			// An unknown route id scrolls to the bottom limit instead.
			SpringPanel.Begin(mPanel.gameObject,new Vector3(0, -Config.RealHeight + mBackground.height),30f);
		}
	}

	protected override void CommitData()
	{
		if(mData != null)
		{	
			AttributeGameViewVO view 				= (AttributeGameViewVO)mData;
			List<XmlAttributegameRoute> routes 		= XmlModel.GetAll<XmlAttributegameRoute>();
			List<AttributeRouteVO> attributeList 	= new List<AttributeRouteVO>();

			for(int i = 0; i < routes.Count; i++)
			{
				AttributeRouteVO data 				= new AttributeRouteVO();
				data.id 							= routes[i].id;
				// Routes without progress get type 3 when level_style is 3, otherwise -1, and next
				// 1; a matching progress entry overrides type and sets next to 0.
				data.type							= routes[i].level_style == 3 ? 3 : -1;
				data.pos							= routes[i].position;
				data.next							= 1;
				for(int y = 0; y < view.info.route.Count; y++)
				{
					if(view.info.route[y].id == data.id)
					{
						data.type 					= view.info.route[y].type;
						data.next 					= 0;
					}
				}
				attributeList.Add(data);
			}
			// 获取最后一个flag进度
			int index								= 0;
			for(int i = 0; i < view.info.route.Count; i++)
			{
				XmlAttributegameRoute models		= XmlModel.Get<XmlAttributegameRoute>(view.info.route[i].id);
				if(models != null)
				{
					if(models.level_next_levelid == string.Empty) continue;
					string[] strs 					= models.level_next_levelid.Split(new char[]{'|',});
					// Entries are indexed by id minus one, so this relies on the route rows being
					// listed by id starting at 1; "4|5" flags entries 3 and 4 with 4 and 5.
					attributeList[int.Parse(strs[0])-1].flag = int.Parse(strs[0]);

					if(strs.Length > 1)
					{
						attributeList[int.Parse(strs[1])-1].flag 	= int.Parse(strs[1]);
					}
					// index ends up as the first next id, minus one, of the last progress entry
					// that has a non-empty next list; it stays 0 if there is none.
					index 							= int.Parse(strs[0])-1;
				}
			}
			// The first route is always flagged, whatever the progress.
			attributeList[0].flag = 1;

			// 销毁
			for(int i = 0; i < mGame.Count; i++)
			{
				Destroy(mGame[i].gameObject);
			}
			mGame.Clear();

			GameObject original 					= AssetManager.LoadAtModule("AtrributeGameItemRenderer","AttributeGame");
			for(int i = 0; i < attributeList.Count; i++)
			{
				AttributeRouteVO vo 				= attributeList[i];
				string[] pos 						= vo.pos.Split(new char[]{',',});
				GameObject go						= Instantiate(original) as GameObject;
				go.transform.parent					= mBackground.transform;
				go.transform.localScale				= Vector3.one;
				go.transform.localPosition			= new Vector3(int.Parse(pos[0]),int.Parse(pos[1]));

				AttributeGameItemRenderer ig		= go.GetComponent<AttributeGameItemRenderer>();
				ig.Data 							= vo;
				ig.eventHandler						= OnClickItem;
				mGame.Add(go);
			}
			if(view.natureFlag == 1)
			{
				view.natureFlag						= 0;
			}
			else
			{
				SetListPos(index);
			}
		}
	}

	private void OnClickItem(string type, object data)
	{
		if(type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_ITEM)
		{
			onTrigger(AttributeGameEventType.ON_CLICK_ATTRIBUTE_ITEM,data);
		}
	}
}
