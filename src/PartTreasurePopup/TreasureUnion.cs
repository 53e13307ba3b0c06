/*
 * Builds the list of heroes tied to a treasure's union ids and shows one union renderer per hero
 * in a grid. SetUnions matches each comma-separated id against every hero's union group, and four
 * ids stand for the player's own hero. The pooled renderers are then grown or shrunk to the hero
 * count. Heroes are ordered by HeroQualityComparer with the player's entries first. Each renderer
 * gets the head, name and union text, plus a flag for whether the hero is in the formation, only
 * owned, or neither.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PartTreasurePopup
{
    /// <summary>
    /// Orders heroes by quality, highest first, then by ascending id; for example ids 20 and 12 at
    /// quality 5 and one hero at quality 3 sort as 12, 20, then the quality-3 hero.
    /// </summary>
    public class HeroQualityComparer : IComparer<XmlHero> 
    {
        public int Compare(XmlHero valueA, XmlHero valueB)
        {
            int result = valueB.quality.CompareTo(valueA.quality);
            if (result == 0)
              result = valueA.id.CompareTo(valueB.id);
            
            return result;
        }
    }

    public class TreasureUnion : MonoBehaviour
    {
        public UIGrid grid;

        /// <summary>
        /// Renderers are kept between calls and reused, so each call creates or destroys only the
        /// difference in count.
        /// </summary>
        List<UITreasureUnionRenderer> mRenderers = new List<UITreasureUnionRenderer>();

        public void SetUnions(string value)
        {
            string[] ids = value.Split(',');
            // An empty string splits into one empty entry, and in that case the current renderers
            // are left as they are.
            if( ids.Length == 1 && ids[0] == string.Empty )
                return;
            List<XmlHero> xmlHeros = XmlModel.GetAll<XmlHero>();
            Dictionary<XmlHero, XmlUnion> unions = new Dictionary<XmlHero, XmlUnion>();
            Dictionary<XmlHero, XmlUnion> prior = new Dictionary<XmlHero, XmlUnion>();
            for( int i = 0; i < ids.Length; ++i )
            {
                if (ids[i] == "808" || ids[i] == "809" || ids[i]== "803" || ids[i]== "804")// 特殊处理主角的共鸣ID
                {
                    // For these ids a new XmlHero is built from the player's hero entry, named
                    // with the player's nickname. If the player's hero id has no XML entry, the id
                    // is skipped.
                    UserValue xmlUser = GlobalModel.GetUser();
					XmlHero userinfo = XmlModel.Get<XmlHero>(xmlUser.hero_id);
                    if (userinfo != null)
                    {
                        XmlHero xmlHero = new XmlHero();
                        xmlHero.id = xmlUser.hero_id;
                        xmlHero.quality = userinfo.quality;
                        xmlHero.head_icon = userinfo.head_icon;
                        xmlHero.name = xmlUser.nickname;
                        prior.Add(xmlHero,XmlModel.Get<XmlUnion>(ids[i]));
                    }
                }
                else
                {
                    for( int j = 0; j < xmlHeros.Count; ++j )
                    {
                        // The id must match a whole entry of union_id_group, so id "80" does not
                        // match a group holding "808".
                        if( Array.IndexOf(xmlHeros[j].union_id_group.Split(','), ids[i]) != -1 )
                        {
                            // Each hero can appear only once as a key, so the first listed id
                            // it matches is kept.
                            if( !unions.ContainsKey(xmlHeros[j]) )
                                unions.Add(xmlHeros[j], XmlModel.Get<XmlUnion>(ids[i]));
                        }
                    }
                }
            }
            // When nothing matched, the renderers are also left unchanged.
            if( unions.Count == 0 && prior.Count == 0 )
                return;

            int count = unions.Count + prior.Count;
            int originCount = mRenderers.Count;
            // Extra renderers are destroyed from the end of the list. When more are needed, they
            // are instantiated under the grid and appended.
            if( originCount > count )
            {
                for( int k = originCount - 1; k >= count; --k )
                {
                    Destroy( mRenderers[k].gameObject );
                    mRenderers.RemoveAt(k);
                }
            }
            else
            {
                GameObject rendererAsset = AssetManager.LoadAtControls( "TreasureUnionRenderer" );
                for( int k = originCount; k < count; ++k )
                {
                    GameObject rendererObj = Instantiate( rendererAsset ) as GameObject;
                    rendererObj.transform.parent = grid.transform;
                    rendererObj.transform.localScale = Vector3.one;
                    UITreasureUnionRenderer renderer = rendererObj.GetComponent<UITreasureUnionRenderer>();
                    mRenderers.Add( renderer );
                }
            }

            List<XmlHero> xmlHeroToken = new List<XmlHero>();
            foreach( KeyValuePair<XmlHero, XmlUnion> itr in unions )
            {
                xmlHeroToken.Add(itr.Key);
            }

            // Only the matched heroes are sorted. The player's entries are then each inserted at
            // index 0, so a later one lands ahead of an earlier one.
            xmlHeroToken.Sort( new HeroQualityComparer() );

            foreach( KeyValuePair<XmlHero, XmlUnion> itr in prior )
            {
                xmlHeroToken.Insert(0, itr.Key );
                // The player's entries are merged into unions so that the lookup below finds every
                // hero in the list.
                unions.Add( itr.Key, itr.Value );
            }

            for( int i = 0; i < xmlHeroToken.Count; ++i )
            {
                XmlUnion union = unions[xmlHeroToken[i]];
                UITreasureUnionRenderer renderer = mRenderers[i];
                renderer.SetHeadQuality(xmlHeroToken[i].quality);
                renderer.SetHeadIcon(xmlHeroToken[i].head_icon);
                renderer.SetHeroName(xmlHeroToken[i].name);
                renderer.SetUnionName(union.name);
                renderer.SetUnionDescription(union.info); 

                GlobalModel model = ModelManager.GetModel<GlobalModel>();
                // Formation is checked first, so a hero that is both fielded and owned shows
                // being_fronted. A hero in neither gets its flag hidden.
                HeroValue heroValue = model.GetFormationHeroByID(xmlHeroToken[i].id);
                if (heroValue != null)
                {
                    renderer.SetFlag(true, "being_fronted");
                }
                else
                {
                    heroValue = model.GetHeroByID(xmlHeroToken[i].id);
                    if (heroValue != null)
                    {
                        renderer.SetFlag(true, "being_have");
                    }
                    else
                    {
                        renderer.SetFlag(false, string.Empty);
                    }
                }
            }
			
			// The grid is laid out at once, so renderers added in this call are placed
			// immediately.
			grid.Reposition();
        }
    }
}
