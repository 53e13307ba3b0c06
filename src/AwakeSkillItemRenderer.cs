/*
 * Shows one awaken skill slot: a scaled-up goods renderer for the skill, a wash button, and a lock
 * with the level that opens the slot. CommitData starts from the locked look and unlocks only when
 * the skill id is non-zero. The button click passes the slot's data to eventHandler as
 * ON_CLICK_AWAKEN_SKILL.
 */
using UnityEngine;

public class AwakeSkillItemRenderer : UIItemRenderer 
{
    private UIButton mBtnSkill;
    private UISprite mLock;
    private UILabel mLblLvOpen;
    private UIGoodsItemRenderer mItemRenderer;
   

	protected override void Start()
    {
        gameObject.transform.localScale = new Vector3(1.3f,1.3f,1.3f);
        GameObject item = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject go = GameObject.Instantiate(item) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(0, -7);
        mItemRenderer = go.GetComponent<UIGoodsItemRenderer>();
        // The skill's name label is hidden, and clicks on the icon open the item detail view only
        // when the click carries data.
        UnityHelper.GetLabel(mItemRenderer, "Name").gameObject.SetActive(false);
        mItemRenderer.eventHandler = OnClickSkillItem;

        mBtnSkill = UnityHelper.GetButton(transform, "BtnAwakeWash");
        EventDelegate.Add(mBtnSkill.onClick, OnClickSkill);
        mLock = UnityHelper.GetSprite(transform, "lock");
        mLock.gameObject.SetActive(false);
        mLblLvOpen = UnityHelper.GetLabel(mLock, "Label");
        mLblLvOpen.text = string.Empty;
        mLblLvOpen.MakePixelPerfect();
        base.Start();
    }

    private void OnClickSkillItem(string type, object data)
    {
        if (data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }


    private void OnClickSkill()
    {
        if (eventHandler != null)
        {
            eventHandler(AwakeEventType.ON_CLICK_AWAKEN_SKILL,mData);
        }
    }


    protected override void CommitData()
    {
        if(mData!=null)
        {
            AwakenSkillVO asv = (AwakenSkillVO)mData;
            mItemRenderer.gameObject.SetActive(false);
            mBtnSkill.isEnabled = false;
            mLock.gameObject.SetActive(true);
            // Example: id 0 with lvOpen 30 shows the lock with red "突破\n30級", and lvOpen 0 leaves
            // the lock without text. The button stays disabled in both cases.
            mLblLvOpen.text = asv.lvOpen > 0 ? "[ff0000]突破\n" + asv.lvOpen + "級" : string.Empty;
            mLblLvOpen.MakePixelPerfect();
            if(asv.id!=0)
            {
                mItemRenderer.gameObject.SetActive(true);
                mLock.gameObject.SetActive(false);
                mBtnSkill.isEnabled = true;
                mItemRenderer.Data = asv;
            }

        }
    }

}
