/*
 * Popup that lists the heroes configured for a map. The XmlWealth passed in as Data has its
 * army_show field split on commas, and each entry is parsed as a hero id into one renderer slot;
 * Close destroys the popup.
 */
using UnityEngine;

public class TreasureMapDescription : UIScriptBehaviour 
{
    private UIGoodsItemRenderer[]    mHeroes;
        
    // Use this for initialization
    protected override void Start () 
    {
        GameObject heroes            = UnityHelper.GetObject (transform, "Panel/Heroes");
        mHeroes                        = heroes.GetComponentsInChildren<UIGoodsItemRenderer>(true);
        UIButton close                = UnityHelper.GetButton            (transform, "Close");
        EventDelegate.Add (close.onClick, new EventDelegate.Callback(this.OnClickClose));
        
        base.Start ();
    }
    
    protected override void CommitData ()
    {
        // Data of any other type leaves the slots as they are.
        XmlWealth xmlWealth = mData as XmlWealth;
        if(xmlWealth != null)
        {
            // For example, "101,102" with four slots shows two heroes and hides the other two;
            // entries beyond the slot count are dropped, and a non-numeric entry makes int.Parse
            // throw.
            string[] strs = xmlWealth.army_show.Split(',');
            
            for(int i=0; i<mHeroes.Length; ++i)
            {
                mHeroes[i].gameObject.SetActive(i < strs.Length);
                if(i < strs.Length)
                {
                    HeroValue value = new HeroValue();
                    value.hero_id = int.Parse(strs[i]);
                    mHeroes[i].Data = value;
                }
            }
        }
    }
    
    private void OnClickClose()
    {
        Destroy(gameObject);
    }
}
