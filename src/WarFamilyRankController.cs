/*
 * Shows the server-wide dojo ranking. Start subscribes to WarFamilyModel's "GetWarFamilyRankDojo"
 * notification, sizes the scroll view and sets mIsInit, then sends the request. The notification
 * handler filters the entries, sorts them and binds them to the list, and it shows the empty
 * marker when none remain. Setting Data after Start sends the request again, and OnDestroy removes
 * the observer.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 全服道场排名界面
/// </summary>
public class WarFamilyRankController : Controller 
{
	private UIPanel mPanel;
	private UIListContent mListContent;
	private GameObject mGoNull;
	private ListCollection mListCollection;
	private object mData;

	private bool mIsInit;
	private WarFamilyModel mWarFamilyModel;

	protected override void Start() 
	{
		InitEvent();
		InitView();
		// Set before CommitData, because CommitData sends nothing while mIsInit is false.
		mIsInit = true;
		CommitData();

		base.Start();
	}

	private void InitEvent()
	{
		mWarFamilyModel = ModelManager.GetModel<WarFamilyModel>();
		mWarFamilyModel.AddObserver("GetWarFamilyRankDojo", OnGetWarFamilyRankDojoSucceed);
	}

	private void InitView() 
	{
		EventDelegate.Add(UnityHelper.GetButton(transform, "Top/Close").onClick, OnClickClose);
		mPanel = UnityHelper.Get<UIPanel>(transform, "Center/ScrollView");
		Vector4 clipRegion = mPanel.baseClipRegion;
		// Clip height is RealHeight - 289; for RealHeight 960 that is 671, and y becomes -335.5,
		// so the region hangs downward from the panel origin.
		clipRegion.w = Config.RealHeight - 380f + 91f;
		clipRegion.y = -clipRegion.w / 2f;
		mPanel.baseClipRegion = clipRegion;
		mListContent = UnityHelper.Get<UIListContent>(mPanel, "ListContent");
		mListContent.ItemRenderer = AssetManager.LoadAtModule("WarFamilyRankItemRender", "WarFamily");
		mGoNull = UnityHelper.GetObject(transform, "Center/Null");
	}

	private void OnDestroy()
	{
		if (mWarFamilyModel != null)
		{
			mWarFamilyModel.RemoveObserver("GetWarFamilyRankDojo", OnGetWarFamilyRankDojoSucceed);
		}
	}

	private void CommitData() 
	{
		if (mIsInit)
 	    {
			mWarFamilyModel.DoGetWarFamilyRankDojo();
		}
	}

	private void OnGetWarFamilyRankDojoSucceed(object data)
	{
		WarFamilyAllValue mVar = data as WarFamilyAllValue;
		if (mListCollection == null)
		{
			mListCollection = new ListCollection();
		}
		mListCollection.Clear();
		if (mVar != null && mVar.info != null && mVar.info.Count > 0)
		{
			for (int i = 0; i < mVar.info.Count; i++)
			{
				// isLast follows the position in the received list, before any entry is filtered
				// out below.
				mVar.info[i].isLast = (i == (mVar.info.Count - 1));
				XmlAllTeamFight xmlAllTeamFight = XmlModel.Get<XmlAllTeamFight>((int)mVar.info[i].dojo);
				// Keeps only entries with a positive dojo that also has an XmlAllTeamFight config
				// row.
				if (mVar.info[i].dojo > 0 && xmlAllTeamFight != null) 
				{
					mListCollection.Add(mVar.info[i]);
				}
			}
		}
		// The list is sorted after filtering, so the order shown comes from the comparer and not
		// from the server order.
		mListCollection.Sort(WarFamilyRankComparer.Instance);
		mListContent.DataProvider = mListCollection;
		mGoNull.gameObject.SetActive(mListCollection.Count == 0);
	}

	private void OnClickClose()
	{
		gameObject.SetActive(false);
	}

	public object Data 
	{
		set 
		{
			mData = value;
			if (mIsInit) 
			{
				CommitData();
			}
		}
		get 
		{ 
			return mData; 
		}
	}
}

public class WarFamilyRankComparer : IComparer
{
	private static WarFamilyRankComparer mInstance = null;

	public int Compare(object objA, object objB) 
	{
		RankFamilyAllValue valueA = objA as RankFamilyAllValue;
		RankFamilyAllValue valueB = objB as RankFamilyAllValue;
		// Ascending by dojo, so an entry with dojo 3 comes before one with dojo 5; the objects are
		// cast to RankFamilyAllValue.
		return valueA.dojo.CompareTo(valueB.dojo);
	}

	public static WarFamilyRankComparer Instance 
	{
		get 
		{
			// The shared comparer is created on first use and reused for every later sort.
			if (mInstance == null) 
			{
				mInstance = new WarFamilyRankComparer();
			}
			return mInstance;
		}
	}
}
