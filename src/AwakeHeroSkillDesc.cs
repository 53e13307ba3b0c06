/*
 * Shows the hero's awaken skills as a titled list. CommitData takes the List of AwakenSkillVO held
 * as data, creates one AwakeHeroSkillDescItemRenderer per entry under the Form layout box, and
 * then asks the box to lay them out.
 */
using System.Collections.Generic;
using UnityEngine;

public class AwakeHeroSkillDesc : UIScriptBehaviour 
{
	private UILayoutBox mLayout;
    private UILabel mLbLTittle;

	protected override void Start()
    {
        mLayout = UnityHelper.Get<UILayoutBox>(transform, "Form");
        mLbLTittle = UnityHelper.GetLabel(transform, "Head/Label");
        mLbLTittle.text = "突破技";
        mLbLTittle.MakePixelPerfect();
        base.Start();
    }


	protected override void CommitData()
    {
        if(mData!=null)
        {
            List<AwakenSkillVO> list = (List<AwakenSkillVO>)mData;
            for (int i = 0; i < list.Count; i++)
            {
                GameObject go = AssetManager.LoadAtModule("AwakeHeroSkillDescItemRenderer", "Awake");
                GameObject item = GameObject.Instantiate(go) as GameObject;
                item.transform.parent = mLayout.transform;
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.one;
                AwakeHeroSkillDescItemRenderer itemR = item.GetComponent<AwakeHeroSkillDescItemRenderer>();
                itemR.Data = list[i];
            }
            // Requested once after all rows are added, so the box arranges them in a single pass.
            mLayout.layoutNow = true;
        }
    }
}
