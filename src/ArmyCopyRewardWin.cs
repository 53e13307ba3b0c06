/*
 * Lists a guild dungeon's challenge rewards in a scroll list and reports close clicks upward as
 * "CopyRewardClose"; setting Data pushes the collection straight into the list.
 */
using UnityEngine;

public class ArmyCopyRewardWin : MonoBehaviour 
{
    public UIButton close;
    public UIPanel scrollView;
    public TypeEventHandler eventHandler;
    public UIListContent listContent;

    private ListCollection mData;
	/// <summary>
	/// 设置数据
	/// </summary>
	public ListCollection Data
	{
	    get
	    {
	        return mData;
	    }
	    set
	    {
	        mData = value;
	        CommitData();
	    }
	}

    void Awake()
    {
        
    }
    /// <summary>
    /// The item renderer is set only here, while Data may be set earlier, so the provider can
    /// arrive before the renderer.
    /// </summary>
    void Start()
    {
        listContent.ItemRenderer = AssetManager.LoadAtModule("ArmyCopyRewardItemRenderer", "ArmyGroup");
        EventDelegate.Add(close.onClick, OnClose);
    }
    /// <summary>
    /// 刷新界面
    /// </summary>
    public void CommitData()
    {
        if (mData != null)
        {
            listContent.DataProvider = mData;
        }
    }

    private void OnClose()
    {
        if (eventHandler != null)
        {
            eventHandler("CopyRewardClose", null);
        }
    }
}
