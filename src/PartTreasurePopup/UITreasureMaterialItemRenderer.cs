/*
 * Wraps a bag treasure sell renderer, created at Start, and adds an experience label. CommitData
 * hands the data to the inner renderer and shows the experience the treasure gives. Any event from
 * the inner renderer is passed to this item's handler as "Change" with this item's data.
 */
using UnityEngine;

namespace PartTreasurePopup
{
    public class UITreasureMaterialItemRenderer : UIItemRenderer
    {
        UILabel mExp;
        UIBagTreasureSellRenderer mItemRender;

        protected override void Start()
        {
            mExp = UnityHelper.GetLabel(transform, "Exp/Label");

            GameObject partBagTreasureSellRenderer = AssetManager.LoadAtModule("BagTreasureSellRenderer", "Bag");
            GameObject itemRenderer = Instantiate(partBagTreasureSellRenderer) as GameObject;
            itemRenderer.transform.parent = gameObject.transform;
            itemRenderer.transform.localPosition = Vector3.zero;
            itemRenderer.transform.localScale = Vector3.one;
            mItemRender = itemRenderer.GetComponent<UIBagTreasureSellRenderer>();
            mItemRender.eventHandler = OnChange;

            // The inner renderer's silver-coin sprite is hidden, so experience is the figure
            // shown.
            UISprite coin = UnityHelper.Get<UISprite>(mItemRender, "SilverCoin");
            coin.gameObject.SetActive( false );

            base.Start();
        }

        void OnChange( string type, object data )
        {
            if( eventHandler != null )
            {
                eventHandler( "Change", mData );
            }
        }

        protected override void CommitData()
        {
            TreasureCheckValue checkValue = (TreasureCheckValue)mData;
            // Data must be a TreasureCheckValue. Null data, or a value without a treasure, leaves
            // the item as it was.
            if( checkValue != null && checkValue.treasure != null )
            {
                int experience = TreasureHelper.CalculateExperience( checkValue.treasure ); 
                mExp.text = experience.ToString();
                mItemRender.Data = checkValue;
            }
        }
    }
}
