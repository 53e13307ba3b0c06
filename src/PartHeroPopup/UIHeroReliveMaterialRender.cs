/*
 * Shows the materials one relive step needs, read from an ASObject holding level, cost, self and
 * own entries. Start collects the material slots under the Materials grid, so it must run before
 * any data is committed. CommitData hides every slot, fills slots from the cost list, may fill the
 * last slot from the self entry, and then asks the grid to lay out again.
 */
using UnityEngine;


namespace PartHeroPopup
{
    public class UIHeroReliveMaterialRender : UIItemRenderer
    {
        private UILabel mLevel;
        private UIGrid mGrid;
        private HeroReliveMaterial[] mMaterials;

        protected override void Start()
        {
            mLevel = UnityHelper.GetLabel(transform, "Level/Label");
            mGrid = UnityHelper.Get<UIGrid>( transform, "Materials" );
            mMaterials = mGrid.GetComponentsInChildren<HeroReliveMaterial>();
            base.Start();
        }

        protected override void CommitData()
        {
            // Data that is not an ASObject is ignored, and the slots keep their previous state.
            ASObject aso = mData as ASObject;
            if (aso != null)
            {
                mLevel.text = "+" + aso["level"].ToString();

                string cost = aso["cost"].ToString();
                string self = aso["self"].ToString();
                XmlHero own = aso["own"] as XmlHero; 

                // cost is a '|'-separated list whose entries have the form 'type,id,count'; for
                // example "3,1001,2|6,2001,5" fills slot 0 with treasure 1001 showing 2 and slot 1
                // with direct item 2001 showing 5.
                string[] items = cost.Split('|');
                // Every slot is hidden first, so slots that this data does not fill stay off.
                for (int i = 0; i < mMaterials.Length; i++)
                {
                    mMaterials[i].SetActive(false);
                }

                // position is the offset from an entry's index to its slot. An empty or short
                // entry, or one of an unhandled type, leaves its slot unused. A type "9" entry
                // lowers the offset, so the next entry takes its slot; for example "9,0,1|3,5,2"
                // puts treasure 5 in slot 0.
                int position = 0;
                for( int i = 0; i < items.Length; i++ )
                {
                    if( items[i] == string.Empty )
                        continue; 

                    string[] item = items[i].Split(',');
                    if( item.Length < 3 )
                        continue;

                    int itemId = int.Parse( item[1] );
                    string count = item[2];
                    if( item[0] == "9" )
                    {
                    	position --;
                    }
                    else if( item[0] == "3" )
                    {
    	                XmlItemTreasure treasure = XmlModel.Get<XmlItemTreasure>( itemId );
    	                mMaterials[i+position].SetIcon( treasure.head_icon, treasure.quality, treasure.major_type );
    	                mMaterials[i+position].SetNumber(count, Color.green );
    	                mMaterials[i+position].SetActive( true );
    	                mMaterials[i+position].SetItem( itemId, treasure.major_type );
                    }
                    else if( item[0] == "6" )
                    {
    	                XmlItemDirect material = XmlModel.Get<XmlItemDirect>( itemId );
    	                mMaterials[i+position].SetIcon( material.head_icon, material.quality, material.major_type );
    	                mMaterials[i+position].SetNumber(count, Color.green );
    	                mMaterials[i+position].SetActive( true );
    	                mMaterials[i+position].SetItem( itemId, material.major_type );
                    }
                }

                // 显示自己
                string[] tempSelf = self.Split(',');
                // self has the form 'flag,count'. When the flag is "1", the own hero fills the
                // last slot with that count; for example "1,2" shows it with 2. This is written
                // after the cost entries, so it replaces anything a cost entry put in that slot.
                if( tempSelf.Length > 1 && tempSelf[0] == "1" )
                {
                    mMaterials[mMaterials.Length-1].SetIcon( own.head_icon, own.quality, own.major_type );
                    mMaterials[mMaterials.Length-1].SetNumber(tempSelf[1], Color.green );
                    mMaterials[mMaterials.Length-1].SetActive( true );
                    mMaterials[mMaterials.Length-1].SetItem( own.id, own.major_type );
                }
                
                // The grid is flagged to lay out its children again now that slots have been shown
                // or hidden.
                mGrid.repositionNow = true;
            }
        }

    }
}
