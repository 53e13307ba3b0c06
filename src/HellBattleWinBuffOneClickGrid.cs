/*
 * Renders one quick_view entry as a row with a level-range title and a grid of option tiles,
 * keeping one selected star cost per row. Tiles are built on the first commit and only rebound on
 * later commits. A click on an unselected tile deselects tiles with a different star cost, redraws
 * them all, and forwards the whole entry to the controller's handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class HellBattleWinBuffOneClickGrid : UIItemRenderer
{
	private	UILabel				mLblTittle;
	private UIGrid				mGrid;
	private	List<GameObject>	mGameObj;
	
	private	HellBattleModel		mModel;
	protected override void Start()
	{
		mModel = ModelManager.GetModel<HellBattleModel>();
		mLblTittle = UnityHelper.GetLabel(transform, "Title");
		
		mGrid=UnityHelper.Get<UIGrid>(transform,"Grid");
		mGameObj=new List<GameObject>();
		
		base.Start();
	}

	protected override void CommitData()
	{
		QuickViewProVO mTmp = (QuickViewProVO)mData;
		
		// Later commits rebind by index, so the new entry must have at least as many options as
		// there are existing tiles.
		if(mGameObj.Count<=0)
		{
			for(int i=0;i<mTmp.tmp_property.Count;i++)
			{
				GameObject mTmpPrefab = AssetManager.LoadAtModule("HellBattleWinBuffOneClickItemRenderer", "HellBattle") as GameObject;
				GameObject result = Instantiate(mTmpPrefab) as GameObject;
				
				result.transform.parent = mGrid.transform;
				result.transform.localScale = Vector3.one;
				result.transform.localPosition = Vector3.zero;
				
				HellBattleWinBuffOneClickItemRenderer itemRenderer1 = result.GetComponent<HellBattleWinBuffOneClickItemRenderer>();
				itemRenderer1.Data = mTmp.tmp_property[i];
				itemRenderer1.eventHandler=new TypeEventHandler(OnClickBuff);
				
				mGameObj.Add(result);
			}
			mGrid.repositionNow=true;
		}else
		{
			for(int i=0;i<mGameObj.Count;i++)
			{
				HellBattleWinBuffOneClickItemRenderer itemRenderer1 = mGameObj[i].GetComponent<HellBattleWinBuffOneClickItemRenderer>();
				itemRenderer1.Data = mTmp.tmp_property[i];
				itemRenderer1.eventHandler=new TypeEventHandler(OnClickBuff);
			}
		}
		
		// The title spans three levels, from hell_id minus 252502 to hell_id minus 252500; hell_id
		// 252530 gives 第28-30關.
		mLblTittle.text = string.Format("[0cedde]第{0}-{1}關[-]", mTmp.hell_id-252500-2, mTmp.hell_id-252500);
		mLblTittle.MakePixelPerfect();
	}
	
	
	
	private void OnClickBuff(string type,object data)
	{
		if(type=="ClickBuffSelect")
		{
			QuickViewProVO mTmp=(QuickViewProVO)mData;
			HellBattleWinBuffVO mTmpPro=data as HellBattleWinBuffVO;
			// A click on a tile that is already selected does nothing.
			if(!mTmpPro.isSelect)
			{
				mTmpPro.isSelect=true;
				for(int i=0;i<mGameObj.Count;i++)
				{
					HellBattleWinBuffOneClickItemRenderer itemRenderer1 = mGameObj[i].GetComponent<HellBattleWinBuffOneClickItemRenderer>();
					HellBattleWinBuffVO vo=itemRenderer1.Data as HellBattleWinBuffVO;
					// Tiles with the same star cost as the clicked one keep their selection state.
					if(vo.star!=mTmpPro.star)vo.isSelect=false;
					
					itemRenderer1.InvalidNow();
				}
				// The row's QuickViewProVO is forwarded rather than the tile data, because Handler
				// casts to that type.
				eventHandler.Invoke(type,mData);
			}
		}
	}
	
}
