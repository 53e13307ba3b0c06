/*
 * List cell for selecting a fashion item. Start instantiates a DressBackupItemRenderer inside the
 * cell, hides that renderer's Setup button and wires a checkbox. The checkbox writes selectFalg on
 * the bound EquipDressSaleValue and reports "Change" to the owner. CommitData pushes the value's
 * dress into the inner renderer and restores the checkbox state.
 */
using UnityEngine;

public class DragonDressItemRenderer : UIItemRenderer
{
    private UIToggle mToggle;
    private DressBackupItemRenderer mItemRender;
    protected override void Start()
    {
        GameObject go = AssetManager.LoadAtModule("DressBackupItemRenderer", "Dress");
        GameObject obj = Instantiate(go) as GameObject;
        obj.transform.parent = this.gameObject.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        mItemRender = obj.GetComponent<DressBackupItemRenderer>();
        mItemRender.eventHandler = OnShow;
        UIButton nSetupBtn = UnityHelper.Get<UIButton>(mItemRender, "Setup");
        nSetupBtn.gameObject.SetActive(false);
        mToggle = UnityHelper.Get<UIToggle>(transform, "CheckBox");
        EventDelegate.Add(mToggle.onChange, OnCheckChange);
        
        base.Start();
    }
    void OnCheckChange()
    {
        // This is a hard cast: null skips the write, but data of another type throws.
        EquipDressSaleValue equip = (EquipDressSaleValue)mData;
        if (equip != null)
        {
            equip.selectFalg = this.mToggle.value;
        }
        if (eventHandler != null)
        {
            // The owner receives the same value object whose flag was just updated.
            eventHandler("Change", mData);
        }
    }
    void OnShow(string type, object data)
    {
        EquipDressValue equip = data as EquipDressValue;
        if (type == "ShowDress")
        {
            // Only the "ShowDress" event is handled; other events from the inner renderer are
            // ignored.
            DressPopup.Show(equip, 8u, null);
        }
    }
    protected override void CommitData()
    {
        EquipDressSaleValue grid = (EquipDressSaleValue)mData;
        if (grid != null)
        {
            mItemRender.Data = grid.dress;
            mToggle.value = grid.selectFalg;
        }
    }
}
