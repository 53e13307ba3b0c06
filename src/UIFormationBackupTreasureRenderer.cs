/*
 * Shows one spare treasure in a formation list. Start instantiates the bag treasure prefab as a
 * child. It hides the child's refine label and its strengthen and refine buttons, then wires the
 * Setup button. A click on the head forwards mData as "ClickTreasure", and Setup forwards it as
 * "SetupTreasure". CommitData passes mData to the child and shows the activatable union count when
 * it is positive.
 */
using UnityEngine;

public class UIFormationBackupTreasureRenderer : UIItemRenderer
{
    private UIButton mBtnSetup;
    private UILabel mLblUnion;
    private UIBagTreasureRenderer mItemRender;

    protected override void Start()
    {
        mLblUnion = UnityHelper.GetLabel(transform, "Union");
        GameObject go = AssetManager.LoadAtModule("BagTreasureRenderer", "Bag");
        GameObject obj = GameObject.Instantiate(go) as GameObject;
        obj.transform.parent = this.gameObject.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        mItemRender = obj.GetComponent<UIBagTreasureRenderer>();
        mItemRender.eventHandler = new TypeEventHandler(OnClickHead);
		
        // The refine label is looked up on the child's GameObject at the path "Attribute/Refine".
        UnityHelper.GetLabel(mItemRender.gameObject, "Attribute/Refine").gameObject.SetActive(false);
        UnityHelper.Get<UISprite>(mItemRender, "ButtonStrengthen").gameObject.SetActive(false);
        UnityHelper.Get<UISprite>(mItemRender, "ButtonRefine").gameObject.SetActive(false);

        mBtnSetup = UnityHelper.GetButton(transform, "Setup");
        EventDelegate.Add(mBtnSetup.onClick, OnClickSetup);
        
        base.Start();
    }

    private void OnClickHead(string type,object data)
    {
        //点击头像
        if (eventHandler != null)
        {
            eventHandler.Invoke( "ClickTreasure", mData );
        }
    }

    private void OnClickSetup()
    {
        if( eventHandler != null )
        {
            AudioManager.PlayButtonSound();
            eventHandler.Invoke( "SetupTreasure", mData );
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mItemRender.Data = mData;
            int num = HeroHelper.GetTreasureActiveUnionNum(mData as TreasureValue);
            // The label is empty when the count is 0 or less.
            mLblUnion.text = (num > 0) ? "可啟用緣分 +" + HeroHelper.GetTreasureActiveUnionNum(mData as TreasureValue) : string.Empty;
        }
    }
}
