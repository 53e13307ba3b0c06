/*
 * Announces a newly obtained awaken skill. CommitData shows its icon through an embedded goods
 * renderer and its description, colored by quality, from XmlHeroAwakenSkill. OK only deactivates
 * the object, while AwakeHeroSkillPopup goes through PopupManager.
 */
using UnityEngine;

public class AwakeSkillPopup : UIScriptBehaviour 
{
	private UILabel mLblDesc;
    private UIGoodsItemRenderer mItemRenderer;
	private UIButton mBtnOK;

	protected override void Start()
    {
        GameObject go = UnityHelper.GetObject(transform, "Background/Canvas/Skill");
        GameObject item = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject Render = GameObject.Instantiate(item) as GameObject;
        Render.transform.parent = go.transform;
        Render.transform.localScale = Vector3.one;
        // The icon sits at x -210, y 10 inside Background/Canvas/Skill, the same offset
        // AwakeHeroSkillPopup uses.
        Render.transform.localPosition = new Vector3(-210, 10);
        mItemRenderer = Render.GetComponent<UIGoodsItemRenderer>();

        mLblDesc = UnityHelper.GetLabel(go,"Desc/Label");
        mLblDesc.text = string.Empty;
        mLblDesc.MakePixelPerfect();

        mBtnOK = UnityHelper.GetButton(transform, "Background/Canvas/BtnOK");
        EventDelegate.Add(mBtnOK.onClick, OnClickOK);

        UILabel lbl = UnityHelper.GetLabel(mBtnOK, "Label");
        lbl.text = "[ffff00]確定";
        lbl.MakePixelPerfect();

        UILabel lblskill = UnityHelper.GetLabel(transform, "Background/Canvas/LabelDesc");
        lblskill.text = "[ffff00]恭喜你獲得如下突破技";
        lblskill.MakePixelPerfect();
        base.Start();
    }

    private void OnClickOK()
    {
        gameObject.SetActive(false);
    }

    protected override void CommitData()
    {
        if(mData!=null)
        {
            AwakenSkillVO asv = (AwakenSkillVO)mData;
            // The AwakenSkillVO itself is the goods renderer's data; the description needs a
            // separate XmlHeroAwakenSkill lookup by id.
            mItemRenderer.Data = asv;
            XmlHeroAwakenSkill xml = XmlModel.Get<XmlHeroAwakenSkill>(asv.id);
            mLblDesc.text = ColorConfig.GetColorStr(xml.quality) + xml.awaken_skill_info;
            mLblDesc.MakePixelPerfect();
        }
    }
}
