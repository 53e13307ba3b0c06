/*
 * Draws one card of the dress level-up preview: a goods icon, the collection level and the
 * attribute bonuses at that level. Start builds the icon child and finds the labels, and
 * CommitData reads the CollectInfoVO in mData and rewrites all of them.
 */
using UnityEngine;

public class DressBuffUpItemRenderer : UIItemRenderer
{
    private UIGoodsItemRenderer mItemRender;

    private UILabel mLblBuff;
    /// <summary>
    /// 等級
    /// </summary>
    private UILabel mLblLevel;

    protected override void Start()
    {
        GameObject obj = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;
        go.transform.parent = gameObject.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        // Removing the collider stops the icon from receiving NGUI clicks, so it only displays the
        // item.
        UnityEngine.Object.Destroy(go.GetComponent<BoxCollider>());
        mItemRender = go.GetComponent<UIGoodsItemRenderer>();
        UnityHelper.GetLabel(mItemRender, "Name").gameObject.SetActive(false);
        mLblBuff = UnityHelper.GetLabel(transform, "LabelBuff");
        mLblLevel = UnityHelper.GetLabel(transform, "LabelLevel");
        base.Start();
    }

    protected override void CommitData()
    {
        base.CommitData();
        CollectInfoVO info = (CollectInfoVO)mData;
        mLblLevel.text = "收集等級: [00ff00]" + info.level + "級";
        mLblLevel.MakePixelPerfect();
        mLblBuff.text = string.Empty;
        string[] list = new string[0];
        if (info.type == "dress")
        {
            // list_attribute3 holds '|'-separated 'attributeId,perLevel' pairs, and each bonus is
            // perLevel times the level. For example, perLevel 15 at level 4 shows +60. The first
            // line gets the current-attributes header, and later lines only start with a newline.
            string[] buffs = XmlModel.Get<XmlDress>(info.id).list_attribute3.Split('|');
            for (int i = 0; i < buffs.Length; i++)
            {
                list = buffs[i].Split(',');
                XmlNumericBaseCell baseCell = XmlModel.Get<XmlNumericBaseCell>(int.Parse(list[0]));
                int num = 0;
                num = int.Parse(list[1]);
                mLblBuff.text += mLblBuff.text == string.Empty ? "當前屬性: \n[00ff00]" + baseCell.display_st + "+" + (num * info.level).ToString() : "\n[00ff00]" + baseCell.display_st + "+" + (num * info.level).ToString();
                mLblBuff.MakePixelPerfect();
            }
        }

        // The icon receives a ResourceValue with count 1 whose ctype is the data's type.
        ResourceValue rv = new ResourceValue();
        rv.id = info.id;
        rv.num = 1;
        rv.ctype = info.type;
        mItemRender.Data = rv.ToValue();
    }
}
