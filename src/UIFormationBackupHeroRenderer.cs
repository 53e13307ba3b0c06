/*
 * Shows one spare hero in a formation list. Start instantiates the hero item prefab as a child,
 * hides its relive and operate buttons, and wires the Lineup button. A click on the head forwards
 * mData as "CheckHero", and Lineup forwards it as "LineupHero". CommitData passes mData to the
 * child and shows the hero's activatable union count, or nothing when it is 0 or less.
 */
using UnityEngine;

public class UIFormationBackupHeroRenderer : UIItemRenderer
{
    public UIButton lineup;
    private UILabel mLblUnion; 
    private UIHeroItemRenderer mItemRender;

    protected override void Start()
    {
        mLblUnion = UnityHelper.GetLabel(transform, "Union");
        GameObject go = AssetManager.LoadAtModule("HeroItemRenderer", "Hero");
        GameObject obj = GameObject.Instantiate(go) as GameObject;
        obj.transform.parent = this.gameObject.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        mItemRender = obj.GetComponent<UIHeroItemRenderer>();
        // Head clicks on the child are redirected here.
        mItemRender.eventHandler = new TypeEventHandler(OnClickHead);

        UnityHelper.Get<UISprite>(mItemRender, "ButtonRelive").gameObject.SetActive(false);
        UnityHelper.Get<UISprite>(mItemRender, "ButtonOperate").gameObject.SetActive(false);
       
		
        lineup = UnityHelper.GetButton(transform, "Lineup");
        EventDelegate.Add(lineup.onClick, OnClickLineup);
		
		base.Start();
    }

    private void OnClickLineup()
    {
        if( eventHandler != null )
        {
            AudioManager.PlayButtonSound();
            eventHandler.Invoke( "LineupHero", mData );
        }
    }

    private void OnClickHead(string type,object data)
    {//点击头像
       

        if (eventHandler != null)
        {
            // Forwards mData rather than the data argument received from the child.
            eventHandler.Invoke( "CheckHero", mData );
        }
       
        
    }

    protected override void CommitData()
    {//刷界面数据
        if (mData != null)
        {
            mItemRender.Data = mData;
            int num = HeroHelper.GetHeroActiveUnionNum(mData as HeroValue);
            // The helper is called again for the text only when the first result is above 0.
            mLblUnion.text = (num > 0) ? "可啟用緣分 +" + HeroHelper.GetHeroActiveUnionNum(mData as HeroValue) : string.Empty;
        }
    }
}
