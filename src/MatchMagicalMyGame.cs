/*
 * Shows the player's own tournament match results in a scrolling list. Start sizes the background
 * and clip region from the screen height and sets up a UIListContent that uses the
 * MatchMyGameItemRenderer prefab for rows. Data takes a list of MatchMagicalMyGameVO, and
 * CommitData copies it into the ListCollection that drives the rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchMagicalMyGame : UIAutoCommitBehaviour
{
    private UIPanel mLstMyGame;
    private UIListContent mMyGameContent;
    private ListCollection mMyGameListCollection;
    private List<MatchMagicalMyGameVO> mData;

    protected override void Start()
    {             
        // A total of 343 units is reserved out of the screen height. For example, a RealHeight of
        // 1136 gives 793, so the background and clip region become 843 tall.
        int height = (int)Config.RealHeight - 50 - 100 - 43 -150;
        //背景
        UISprite Background=UnityHelper.GetSprite(transform,"Background");
        Background.height=height+50;
        Background.transform.localPosition=new Vector3(0,-Config.RealHeight/2-50+100+76-150);
        //比賽結果
        mLstMyGame = UnityHelper.Get<UIPanel>(transform, "LstMyGame");
        UnityEngine.Vector4 rect=mLstMyGame.baseClipRegion;
        rect.w=height+50;
        // Moving the clip centre down by half its height keeps the region's top edge at the
        // panel's origin; for a height of 843, y becomes -421.5.
        rect.y=-rect.w/2;
        mLstMyGame.baseClipRegion=rect;
        mLstMyGame.transform.localPosition=new Vector3(0, -170);
        mMyGameContent = mLstMyGame.GetComponentInChildren<UIListContent>();
        mMyGameContent.itemSize = 158;
        mMyGameContent.ItemRenderer = AssetManager.LoadAtModule("MatchMyGameItemRenderer", "MatchMagical");
        mMyGameListCollection = new ListCollection();
        base.Start();
    }

    public object Data
    {
        // Any value that is not a List<MatchMagicalMyGameVO> becomes null here.
        set { mData = value as List<MatchMagicalMyGameVO>; }
    }

    protected override void CommitData()
    { 
        // Clearing first stops rows from an earlier commit from staying in the collection.
        mMyGameListCollection.Clear();
        foreach(MatchMagicalMyGameVO obj in mData)
        { 
            mMyGameListCollection.Add(obj);
        }
        mMyGameContent.DataProvider = mMyGameListCollection;
    }
}
