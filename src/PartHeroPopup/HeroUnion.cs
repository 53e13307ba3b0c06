/*
 * Lists a hero's unions in UIHeroUnionRender rows under Form and grows the row pool when needed.
 * Start collects the rows already in the hierarchy. Each DataProvider assignment requests a
 * refresh. CommitData clones the first row until there is one row per entry, fills the rows in
 * order, hides leftovers, shows the tips only for an empty list, and re-lays out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroUnion : UIAutoCommitBehaviour
	{
		private GameObject mForm;
		private GameObject mTips;
		private UILayoutBox mLayout;
		private List<UIHeroUnionRender> mRenders;
		private List<UnionValue> mDataProvider;
		
		
		protected override void Start()
		{
			mForm = UnityHelper.GetObject(transform, "Form");
			mTips = UnityHelper.GetObject(transform, "Form/Tips");
			
			mLayout = mForm.GetComponent<UILayoutBox>();

			mRenders = new List<UIHeroUnionRender>();

			UIHeroUnionRender[] temp = mForm.GetComponentsInChildren<UIHeroUnionRender>();
			for(int i = 0; i < temp.Length; i++)
			{
				mRenders.Add(temp[i]);
			}
			
			base.Start();
		}
		
		protected override void CommitData()
		{
			if (mDataProvider == null)
			{
				return;
			}

			// Growing needs at least one row under Form to clone. Example: 2 rows and 5 unions add
			// 3 clones. The pool never shrinks.
			if (mRenders.Count<mDataProvider.Count)
			{
				for(int i = mRenders.Count; i < mDataProvider.Count; i++)
				{
					GameObject tempPrefab = Instantiate(mRenders[0].gameObject) as GameObject;
					tempPrefab.transform.parent = mRenders[0].transform.parent;
					tempPrefab.transform.localScale = Vector3.one;
					// Clones start at the origin, and the layout box below places them.
					tempPrefab.transform.localPosition = Vector3.zero;
					mRenders.Add(tempPrefab.GetComponent<UIHeroUnionRender>());
				}
			}
			
			for (int i = 0; i < mRenders.Count; i++)
			{
				if (i < mDataProvider.Count)
				{
					mRenders[i].gameObject.SetActive(true);
					mRenders[i].Data = mDataProvider[i];
				}
				else
				{
					// Extra renderers are hidden and shown again when a longer list comes later.
					mRenders[i].gameObject.SetActive(false);
				}
			}
			
			mTips.SetActive(mDataProvider.Count == 0);
			mLayout.layoutNow = true;
		}
		
		public List<UnionValue> DataProvider
		{
			get
			{
				return mDataProvider;
			}
			set
			{
				mDataProvider = value;
				InvalidNow();
			}
		}
	}
}
