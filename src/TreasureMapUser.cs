/*
 * Shows one team member slot. CommitData takes a TreasureMapUserValue, looks up the hero's body
 * image through XmlHero, and sets the name label, portrait texture and formatted ability number.
 */
using UnityEngine;

public class TreasureMapUser : UIScriptBehaviour 
{   
    private UILabel    mNickname;
    private UITexture mImage;
    private UILabel    mAbility;
    
    // Use this for initialization
    protected override void Start () 
    {
        mNickname            = UnityHelper.GetLabel(transform, "Nickname");
        mImage                = UnityHelper.Get<UITexture>(transform, "Image");
        mAbility            = UnityHelper.GetLabel(transform, "Ability/Number");
        
        base.Start ();
    }
    
    protected override void CommitData ()
    {
        TreasureMapUserValue value = mData as TreasureMapUserValue;
        // Data of any other type leaves the labels and texture unchanged.
        if(value != null)
        {
            XmlHero xmlHero = XmlModel.Get<XmlHero>(value.hero_id);
            string path = AssetURI.GetHeroPath(xmlHero.body_img);


            string str = string.Empty;
            // A non-empty fname adds a first line wrapped in the [ff7100]…[-] colour tags, e.g.
            // fname "Guild" and nickname "Hero" give "[ff7100][Guild][-]\nHero".
            if(value.fname != string.Empty)
            {
                str += "[ff7100][" + value.fname + "][-]\n";
            }
            str += value.nickname;

            mNickname.text = str;
            mImage.mainTexture = AssetManager.Load<Texture>(path);
            mAbility.text    = StringHelper.FormatNumber(value.battle_num);
        }
    }
}
