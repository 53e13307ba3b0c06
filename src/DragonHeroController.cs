/*
 * Hero selection cell. Start instantiates a UIHeroSellItemRenderer inside it and hides its
 * silver-coin and soul sprites, and CommitData hands the bound data straight to that renderer.
 * Every event the inner renderer raises is forwarded to the owner as "Change", carrying the inner
 * renderer's sender whatever its type.
 */
using UnityEngine;

public class DragonHeroController : UIItemRenderer
{

    private UISprite mSilverCoin;
    private UISprite mSellSoul;
    private UILabel mSellPrice;
    private UIHeroSellItemRenderer mItemRender;
    protected override void Start()
    {
        GameObject go = AssetManager.LoadAtModule("HeroSellItemRenderer", "Hero");
        GameObject obj = Instantiate(go) as GameObject;
        obj.transform.parent = this.gameObject.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        mItemRender = obj.GetComponent<UIHeroSellItemRenderer>();
        mItemRender.eventHandler = OnClick;
        mSilverCoin = UnityHelper.Get<UISprite>(mItemRender, "SilverCoin");
        mSilverCoin.gameObject.SetActive(false);
        mSellSoul = UnityHelper.Get<UISprite>(mItemRender , "Soul");
        mSellSoul.gameObject.SetActive(false);
        base.Start();
    }
    void OnClick(string type, object sender)
    {
        if (eventHandler != null)
        {
            eventHandler("Change", sender);
        }
    }
    //设置数据 
    protected override void CommitData()
    {
        // The base runs first, then the same object is passed on unchanged.
        base.CommitData();
        mItemRender.Data = mData;
    }

}
