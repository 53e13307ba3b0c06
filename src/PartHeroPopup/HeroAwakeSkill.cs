/*
 * Lists a hero's awake skills using the fixed set of UIHeroAwakeSkillRender children under Form.
 * Assigning DataProvider requests a refresh. CommitData gives the first entries to the renderers
 * in order, hides the rest, shows the tips object only for an empty list, and tells the layout box
 * to rearrange.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroAwakeSkill : UIAutoCommitBehaviour
	{
		private GameObject mForm;
		private GameObject mTips;
		private UILayoutBox mLayout;
		private UIHeroAwakeSkillRender[] mRenders;
		private List<AwakeSkillValue> mDataProvider;
		
		protected override void Start()
		{
			mForm = UnityHelper.GetObject(transform, "Form");
			mTips = UnityHelper.GetObject(transform, "Form/Tips");
			
			mLayout = mForm.GetComponent<UILayoutBox>();
			mRenders = mForm.GetComponentsInChildren<UIHeroAwakeSkillRender>();
			
			base.Start();
		}
		
		protected override void CommitData()
		{
			// A null list leaves the view as it was.
			if (mDataProvider == null)
			{
				return;
			}
			
			// When there are more entries than renderers, the extra entries are not shown.
			for (int i = 0; i < mRenders.Length; i++)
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
		
		public List<AwakeSkillValue> DataProvider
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
