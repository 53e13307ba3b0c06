/*
 * Builds a formation of hero cards under the Owner object, one per lineup hero, placed on a
 * three-column grid by form_id. Start caches the models and subscribes one rebuild callback to
 * lineup, dress, awaken and owner-hero events. It then counter-scales Owner against the city
 * module before building the cards. Each of those events destroys all cards and their renders and
 * rebuilds them from the current lineup, and OnDestroy unsubscribes. StartWalk and StopWalk pass
 * the call to every render.
 */
using UnityEngine;
using System.Collections.Generic;

public class HandUpHeroJumpController : Controller
{
	#region Function
	
	private GameObject mGoOwner;
	private HandUpModel mHandUpModel;
	private GlobalModel mGlobalModel;
	private FormationModel mFormationModel;
	private DressModel mDressModel;
	private IAwakeModel mAwakeModel;
	
	private List<UIHandUpHeroJumpBodyRender> mRenders;
	private List<GameObject> mGos;
	
	protected override void Start()
	{		
		mGoOwner = UnityHelper.GetObject(transform, "Owner");
		
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mFormationModel = ModelManager.GetModel<FormationModel>();
		mDressModel = ModelManager.GetModel<DressModel>();
		mAwakeModel = ModelManager.GetModel("AwakeModel") as IAwakeModel;
		mHandUpModel = ModelManager.GetModel<HandUpModel>();
		
		mFormationModel.AddObserver("LineupHeroSucceed", OnLineUpHeroSucceed);
		mDressModel.AddObserver("SetupSucceed", OnLineUpHeroSucceed);
		mDressModel.AddObserver("SetdownSucceed", OnLineUpHeroSucceed);	
		mAwakeModel.AddObserver(AwakeEventType.HERO_AWAKEN_RESULT, OnLineUpHeroSucceed);
		mHandUpModel.AddObserver("UpdateHandUpOwnerHero", OnLineUpHeroSucceed);
						
		//卡牌
		mGos = new List<GameObject>();
		mRenders = new List<UIHandUpHeroJumpBodyRender>();		
		
		// Only the x scale is read, and it is applied to all three axes. For example, a city scale
		// of 2 gives Owner 0.5, so the cards keep their on-screen size.
		float scale = 1f / ModuleManager.CityHangUp.transform.localScale.x;
		mGoOwner.transform.localScale = new Vector3(scale, scale, scale);
		
		InitCards();
		
		base.Start();
	}
	
	void OnDestroy()
	{
		// The null checks cover the case where Start never ran, so the models were never cached or
		// subscribed.
		if (mFormationModel != null)
		{
			mFormationModel.RemoveObserver("LineupHeroSucceed", OnLineUpHeroSucceed);
		}
		if (mDressModel != null)
		{
			mDressModel.RemoveObserver("SetupSucceed", OnLineUpHeroSucceed);	
			mDressModel.RemoveObserver("SetdownSucceed", OnLineUpHeroSucceed);	
		}
		if (mAwakeModel != null)
		{
			mAwakeModel.RemoveObserver(AwakeEventType.HERO_AWAKEN_RESULT, OnLineUpHeroSucceed);
		}
		if (mHandUpModel != null)
		{
			mHandUpModel.RemoveObserver("UpdateHandUpOwnerHero", OnLineUpHeroSucceed);
		}
	}
	
	private void OnLineUpHeroSucceed(object data)
	{		
		// mGos and mRenders hold each card's object and render at the same index. Both lists are
		// emptied before InitCards, so they stay aligned after the rebuild.
		for (int i = 0; i < mGos.Count; i ++)
		{
			Destroy(mGos[i]);
		}
		
		mGos.Clear();
		
		for (int i = 0; i < mRenders.Count; i ++)
		{
			Destroy(mRenders[i]);
		}
		
		mRenders.Clear();
		
		InitCards();
	}
	
	/// <summary>
	/// 创建牌阵
	/// </summary>
	private void InitCards()
	{
		List<HeroValue> lstHeroData = mGlobalModel.GetLineupHeroes();
		// A null or empty lineup leaves no cards, so StartWalk and StopWalk then do nothing.
		if(lstHeroData != null && lstHeroData.Count > 0)
		{
			GameObject prefab = AssetManager.LoadAtModule("HandUpHeroJumpBodyRender", "HandUp");
			for (int i = 0; i < lstHeroData.Count; i++)
			{							
				Vector3 vecPos = GetBottomCardPosition(lstHeroData[i].form_id);
							
				GameObject go = GameObject.Instantiate(prefab) as GameObject;
				go.transform.parent = mGoOwner.transform;
				// The Vector2 converts to a Vector3 with z set to 0.
				go.transform.localScale = new Vector2(0.7f, 0.7f); //缩小放大后的卡牌
				go.transform.localPosition = vecPos;
				
				UIHandUpHeroJumpBodyRender render = go.GetComponent<UIHandUpHeroJumpBodyRender>();
				render.Data = lstHeroData[i];
				
				mGos.Add(go);
				mRenders.Add(render);					
			}				
		}	
	}
	
	private void CreateCard()
	{
		GameObject prefab = AssetManager.LoadAtModule("HandUpBattleHeroBodyRender", "HandUp");
		Transform tfParent = this.gameObject.transform;
		
		GameObject goHero = null;
		UIBattleHalfBodyRender render = null;
	}		
	
	/// <summary>
	/// 布阵
	/// </summary>
	public Vector3 GetBottomCardPosition(int pos)
	{
		// form_id is 1-based. For example, pos 5 gives row 1 and col 1, so x is the base plus one
		// HorizontalGap, y is the base minus one VerticalGap, and z is 0.
		int row = (pos - 1) / 3;
		int col = (pos - 1) % 3;
		
		return new Vector3()
		{
			x = HandUpBattleSceneController.BottomCardPosition.x + col * HandUpBattleSceneController.HorizontalGap,
			y = HandUpBattleSceneController.BottomCardPosition.y - row * HandUpBattleSceneController.VerticalGap
		};
	}
	
	public void StopWalk()
	{
		if (mRenders != null && mRenders.Count > 0)
		{
			for (int i = 0; i < mRenders.Count; i ++)
			{
				mRenders[i].EndWalk();
			}
		}
	}
	
	public void StartWalk()
	{
		if (mRenders != null && mRenders.Count > 0)
		{
			for (int i = 0; i < mRenders.Count; i ++)
			{
				mRenders[i].StartWalk(0.5f);
			}
		}		
	}
	
	#endregion
}
