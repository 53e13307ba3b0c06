/*
 * Lists every floor's special rewards using SpecialRewardItemRenderer rows. It forwards each row's
 * TowerGetFloorRewards event to its own eventHandler, and asks the owner to close it through an
 * OnDestroy event. Setting Data pushes the collection into the list.
 */
using UnityEngine;

public class TowerAllSpecialReward : MonoBehaviour
{
	public UIButton close;
	public UIPanel scrollView;
	public TypeEventHandler eventHandler;
	public UIListContent listContent;
	private ListCollection mData = null;

	void Awake()
	{
	
	}

	void Start()
	{
		listContent.ItemRenderer = AssetManager.LoadAtModule("SpecialRewardItemRenderer","LockDemonTower");
		listContent.eventHandler = new TypeEventHandler(OnTriggerEvent);
		EventDelegate.Add(close.onClick,OnClose);
	}
	//数据
	public void CommitData()
	{
		if(mData != null)
		{
			// A null collection is ignored, and the previous DataProvider is kept.
			listContent.DataProvider = mData;
		}
	}

	/// <summary>
	/// 点击--关闭按钮
	/// </summary>
	void OnClose()
	{
		// Closing is left to the owner, which receives the OnDestroy event.
		this.eventHandler("OnDestroy",null);
	}

	/// <summary>
	/// 回调处理
	/// </summary>
	void OnTriggerEvent(string type, object data)
	{
		if(type == "TowerGetFloorRewards"){
			if (eventHandler != null)
			{
				this.eventHandler("TowerGetFloorRewards", data);
			}
		}
	}

	/// <summary>
	/// 更新值
	/// </summary>
	/// <param name="data">Data.</param>
	public void UpdateItem(TowerSpecialRewardData data)
	{
		// Refreshes one entry in the collection already given to the list.
		listContent.DataProvider.UpdateItem(data);
	}
	
	/// <summary>
	/// 数据
	/// </summary>
	/// <value>The data.</value>
	public ListCollection Data
	{
		get{
			return mData; 
		}
		set{
			mData = value;
			CommitData();
		}
	}
}
