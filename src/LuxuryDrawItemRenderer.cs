using UnityEngine;

/// <summary>
/// One slot of a draw wheel. Data is a ResourceValue: an awaken skill (ctype "awaken_skill", its
/// XmlAwakeSkill name) or an item drawn by the GoodsItemRenderer child. tid 0 lights the slot (the
/// wheel's moving highlight or the result), any other value dims it.
/// </summary>
public class LuxuryDrawItemRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer mGoods;
    private UILabel mName;
    private GameObject mLight;

    protected override void Start()
    {
        mGoods = UnityHelper.Get<UIGoodsItemRenderer>(transform, "GoodsItemRenderer");
        mName = UnityHelper.GetLabel(transform, "Name");
        mLight = UnityHelper.GetObject(transform, "Light");
        base.Start();
    }

    protected override void CommitData()
    {
        ResourceValue res = mData as ResourceValue;
        if (res == null)
        {
            return;
        }
        if (res.ctype == "awaken_skill")
        {
            XmlAwakeSkill skill = XmlModel.Get<XmlAwakeSkill>(res.id);
            mGoods.gameObject.SetActive(false);
            mName.text = skill != null ? skill.name : string.Empty;
        }
        else
        {
            mGoods.gameObject.SetActive(true);
            mGoods.Data = res.ToValue();
            mName.text = string.Empty;
        }
        mLight.SetActive(res.tid == 0);
    }
}
