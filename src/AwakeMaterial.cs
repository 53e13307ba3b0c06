/*
 * A material slot for the awakening screen, built on DragonMaterial's effect, item renderer, add
 * sign and background. SetData shows an item with a count of 1, or for null an empty slot with a
 * pulsing add sign. The Data setter instead shows the item's icon texture and colored name from
 * XmlHeroAwakenDirect.
 */
using UnityEngine;


public class AwakeMaterial : DragonMaterial
{
    private object mData;
    private UITexture mIcon;
    private UILabel   mLblName;
    private TweenAlpha mTween;
    protected override void Start()
    {
        mIcon = UnityHelper.Get<UITexture>(transform, "itemnone");
        mIcon.gameObject.SetActive(false);
        mLblName = UnityHelper.GetLabel(transform, "Label");
        mLblName.text = string.Empty;
        mLblName.MakePixelPerfect();
       
       
        base.Start();
    }

    public override void SetData(object data = null)
    {
        mEffect.gameObject.SetActive(false);
        mItemRender.gameObject.SetActive(data != null);
        mAdd.gameObject.SetActive(true);
        mBg.gameObject.SetActive(true);
        mAdd.alpha = 1;
        // Restarts a one-second ping-pong fade of the add sign between alpha 1 and 0 on each call.
        mTween = TweenAlpha.Begin(mAdd.gameObject, 1, 0);
        mTween.style = UITweener.Style.PingPong;
        
       
        if(data!=null)
        {
            AwakeBagValue value = (AwakeBagValue)data;
            // A fresh AwakeBagValue with num 1 leaves the caller's value unchanged while the slot
            // shows a single unit, whatever the bag count is.
            AwakeBagValue item = new AwakeBagValue();
            item.item_id = value.item_id;
            item.num = 1;
            mItemRender.Data = item;
            mAdd.gameObject.SetActive(false);
            mBg.gameObject.SetActive(false);
            mData = data;
            mIcon.gameObject.SetActive(false);
            mLblName.text = string.Empty;
        }
        else
        {
            mData = null;
            mIcon.gameObject.SetActive(false);
            mLblName.text = string.Empty;
        }
    }


    public virtual object Data
    {
        get
        {
            return mData;
        }
        set
        {
            mData = value;
            mIcon.gameObject.SetActive(true);
            AwakeBagValue asv = (AwakeBagValue)mData;
            XmlHeroAwakenDirect xml = XmlModel.Get<XmlHeroAwakenDirect>(asv.item_id);
            mIcon.mainTexture = AssetManager.Load<Texture>(AssetURI.GetSpritePath("AwakenEquipIcon", xml.icon));
            mLblName.text = "[cecece]" + xml.name;
            mLblName.MakePixelPerfect();
        }
    }
}
