/*
 * Equipment version of the selection cell. An inner UIEquipItemRenderer shows the item with its
 * strengthen and refine buttons hidden, and a checkbox mirrors selectFalg on the bound
 * EquipSaleValue. Checkbox changes update the flag and are reported as "Change" with the value.
 * Tapping the item opens the equipment popup.
 */
using UnityEngine;

public class DragonEquipController : UIItemRenderer
{

    private UIToggle mToggle;
    private UIEquipItemRenderer mItemRender;
    protected override void Start()
    {
        GameObject go = AssetManager.LoadAtModule("EquipItemRenderer", "Equip");
        GameObject obj = Instantiate(go) as GameObject;
        obj.transform.parent = this.gameObject.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        mItemRender = obj.GetComponent<UIEquipItemRenderer>();
        mItemRender.eventHandler = OnShow;
        UIButton nStrengthBtn = UnityHelper.Get<UIButton>(mItemRender, "ButtonStrengthen");
        nStrengthBtn.gameObject.SetActive(false);
        UIButton nRefineBtn = UnityHelper.Get<UIButton>(mItemRender, "ButtonRefine");
        nRefineBtn.gameObject.SetActive(false);
        mToggle = UnityHelper.Get<UIToggle>(transform, "CheckBox");
        EventDelegate.Add(mToggle.onChange, OnCheckChange);
        
        base.Start();
    }
    void OnShow(string type, object data)
    {
        // The inner renderer's data is expected to be a CopyEquipValue. It is converted with
        // GetEquipValue and shown in the popup in owner mode.
        if (type == "Show_equip_item")
        {
            //弹出装备详细界面
            EquipPopup.Show((data as CopyEquipValue).GetEquipValue(), "Back", null, EquipPopup.Type.Owner);
        }
    }

    void OnCheckChange()
    {
        // A null value skips the flag update, but the "Change" event still fires.
        EquipSaleValue equip = (EquipSaleValue)mData;
        if (equip != null)
        {
            equip.selectFalg = this.mToggle.value;
        }
        if (eventHandler != null)
        {
            eventHandler("Change", mData);
        }
    }
    protected override void CommitData()
    {
        EquipSaleValue equip = (EquipSaleValue)mData;
        if(equip != null)
        {
            // The inner renderer receives the wrapped equip, not the sale wrapper.
            mItemRender.Data = equip.equip;
            mToggle.value = equip.selectFalg;
        }
    }
}
