/*
 * Single material slot for recasting. It shows either an empty placeholder (plus sign and
 * background) or a goods renderer with the chosen item. Start creates the renderer hidden, and
 * SetData switches between the two states, converting equipment copies first.
 */
using UnityEngine;

/// <summary>
/// 重鑄材料控制器。
/// </summary>
public class DragonMaterial : Controller
{
    /// <summary>
    /// 物品。
    /// </summary>
    protected GameObject mBg;

    protected UIGoodsItemRenderer mItemRender;

    /// <summary>
    /// 加號。
    /// </summary>
    protected UISprite mAdd;
    
    protected UISprite mEffect;
    
    protected override void Start()
    {
        mAdd = UnityHelper.GetSprite(transform, "Default/Add");
        mBg = UnityHelper.GetObject(transform, "Default/Bg");

        GameObject go = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject obj = Instantiate(go) as GameObject;
        obj.transform.parent = this.gameObject.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        // Removing the collider keeps the child renderer from taking taps, so clicks land on the
        // slot object.
        Destroy(obj.GetComponent<BoxCollider>());
        mItemRender = obj.GetComponent<UIGoodsItemRenderer>();

        mItemRender.gameObject.SetActive(false);

        mEffect = UnityHelper.GetSprite(transform, "Effect");
        mEffect.gameObject.SetActive(false);

        base.Start();
    }

    /// <summary>
    /// Called with no argument to empty the slot: the renderer is hidden and the plus sign and
    /// background stay visible.
    /// </summary>
    public virtual void SetData(object data = null)
    {
        // The effect sprite is hidden on every call; the renderer is shown only for non-null data.
        mEffect.gameObject.SetActive(false);
        mItemRender.gameObject.SetActive(data != null);
        mAdd.gameObject.SetActive(true);
        mBg.gameObject.SetActive(true);

        if (data != null)
        {
            // A CopyEquipValue is rebuilt as an EquipValue carrying item_id, level, num and etid
            // before it reaches the renderer. Other types are passed as they are.
            if (data is CopyEquipValue)
            {
                CopyEquipValue temp = (CopyEquipValue)data;
                data = new EquipValue()
                {
                    item_id = temp.item_id,
                    level = temp.level,
                    num = temp.num,
                    etid = temp.etid
                };
            }
            mItemRender.Data = data;
            mAdd.gameObject.SetActive(false);
            mBg.gameObject.SetActive(false);
        }
    }
}
