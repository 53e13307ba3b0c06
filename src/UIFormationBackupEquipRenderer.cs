/*
 * Shows one spare equipment item in a formation list. Start instantiates the shared equip item
 * prefab as a child and hides its strengthen and refine buttons. It also wires the Setup button. A
 * click on the child is forwarded through eventHandler as "Show_equip_item", and Setup forwards
 * mData as "SetupEquip". CommitData gives the child a CopyEquipValue built from mData and shows
 * how many unions the item can activate.
 */
using UnityEngine;

public class UIFormationBackupEquipRenderer : UIItemRenderer {
    private UIButton mBtnSetup;
    private UILabel mLblUnion;
    private UIEquipItemRenderer mItemRender;

    protected override void Start () {
        mLblUnion = UnityHelper.GetLabel(transform, "Union");
        GameObject go = AssetManager.LoadAtModule("EquipItemRenderer", "Equip"); 
        // After parenting, position and scale are reset so the child sits at this cell's origin at
        // unit scale.
        GameObject obj = GameObject.Instantiate(go) as GameObject;
        obj.transform.parent = this.gameObject.transform;
        obj.transform.localPosition=Vector3.zero;
        obj.transform.localScale = Vector3.one;
        mItemRender = obj.GetComponent<UIEquipItemRenderer>();
        // Child clicks are routed here so the owning list receives them through this renderer's
        // eventHandler.
        mItemRender.eventHandler = new TypeEventHandler( OnClickHead);

        UnityHelper.Get<UISprite>(mItemRender, "ButtonStrengthen").gameObject.SetActive(false);
        UnityHelper.Get<UISprite>(mItemRender, "ButtonRefine").gameObject.SetActive(false);
        
        mBtnSetup = UnityHelper.GetButton(transform, "Setup");
        EventDelegate.Add(mBtnSetup.onClick, OnClickSetup);
		
        base.Start ();
    }
	

    private void OnClickHead(string type, object data)
    {
            if (eventHandler != null)
            {
                // Forwards the child's Data, which is the CopyEquipValue set in CommitData, not
                // mData.
                eventHandler.Invoke("Show_equip_item", mItemRender.Data);
            }
    }

    private void OnClickSetup()
    {
        if( eventHandler != null )
        {
            AudioManager.PlayButtonSound();
            eventHandler.Invoke( "SetupEquip", mData );
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
			EquipValue vv=(EquipValue)mData;
			// The child is given a CopyEquipValue filled by copy(vv), not the EquipValue itself.
			CopyEquipValue value=new CopyEquipValue();
			value.copy(vv);
			mItemRender.Data=value;
            int num = HeroHelper.GetEquipActiveUnionNum(mData as EquipValue);
            // The label is empty when the union count is 0 or less. Otherwise the helper is called
            // again to build the text.
            mLblUnion.text = (num > 0) ? "可啟用緣分 +" + HeroHelper.GetEquipActiveUnionNum(mData as EquipValue) : string.Empty;
        }
    }
}
