/*
 * Wraps a hero sell-item renderer, built at Start inside this item, and adds an experience label.
 * CommitData passes the data to the inner renderer and shows the experience the hero yields. Any
 * click on the inner renderer is re-sent to this item's own handler as a "Change" event that
 * carries this item's data, not the inner one's.
 */
using UnityEngine;

namespace PartHeroPopup
{
    public class UIHeroMaterialItemRenderer : UIItemRenderer
    {
        UILabel mExp;
        UIHeroSellItemRenderer mItemRender;

        protected override void Start()
        {
            mExp = UnityHelper.GetLabel(transform, "Exp/Label");

            GameObject partHeroSellItemRenderer = AssetManager.LoadAtModule("HeroSellItemRenderer", "Hero");
            GameObject itemRenderer = Instantiate(partHeroSellItemRenderer) as GameObject;
            itemRenderer.transform.parent = gameObject.transform;
            itemRenderer.transform.localPosition = Vector3.zero;
            itemRenderer.transform.localScale = Vector3.one;
            mItemRender = itemRenderer.GetComponent<UIHeroSellItemRenderer>();
            mItemRender.eventHandler = OnClick;

            // The inner renderer's silver-coin sprite is hidden, so the experience label is the
            // only figure shown.
            UISprite coin = UnityHelper.Get<UISprite>( mItemRender, "SilverCoin" );
            coin.gameObject.SetActive( false );

            base.Start();
        }

        void OnClick( string type, object data )
        {
            if( eventHandler != null )
            {
                eventHandler( "Change", mData );
            }
        }

        protected override void CommitData()
        {
            if( mData != null )
            {
                // Data must be a HeroCheckValue; data of another type makes the cast on the next
                // line throw.
                mItemRender.Data = mData;
    			HeroCheckValue checkValue = (HeroCheckValue)mData;
                int experience = HeroHelper.CalculateExperience(checkValue.hero); 
                mExp.text = experience.ToString();
                mExp.MakePixelPerfect();
            }
        }
    }
}
