using UnityEngine;

/// <summary>
/// One entry of a collection panel: a hero (DaoHengHeroValue) or a collected equipment or treasure
/// (CollectInfoVO) with the bonus it gives. A tap raises CLICK_HERO, the "BuffUp" button of an
/// activated entry raises BUFF_UP, and "DropSearch" asks where to find the item.
/// </summary>
public class HeroBuffItemRenderer : UIItemRenderer
{
    public const string CLICK_HERO = "ClickHero";
    public const string BUFF_UP = "BuffUp";

    private UISprite mIcon;
    private UILabel mName;
    private UILabel mBuff;
    private GameObject mBuffUp;
    private GameObject mRedDot;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mName = UnityHelper.GetLabel(transform, "Name");
        mBuff = UnityHelper.GetLabel(transform, "Buff");
        mBuffUp = UnityHelper.GetObject(transform, "BuffUp");
        mRedDot = UnityHelper.GetObject(transform, "RedDot");
        UIEventListener.Get(UnityHelper.GetObject(transform, "Icon")).onClick = delegate(GameObject go) { Raise(CLICK_HERO); };
        UIEventListener.Get(mBuffUp).onClick = delegate(GameObject go) { Raise(BUFF_UP); };
        UIEventListener.Get(UnityHelper.GetObject(transform, "DropSearch")).onClick = delegate(GameObject go) { Raise("DropSearch"); };
        base.Start();
    }

    protected override void CommitData()
    {
        DaoHengHeroValue hero = mData as DaoHengHeroValue;
        CollectInfoVO collect = mData as CollectInfoVO;
        if (hero != null)
        {
            XmlHero xml = XmlModel.Get<XmlHero>(hero.hero_id);
            mIcon.spriteName = xml.head_icon;
            mName.text = xml.name;
            mBuff.text = hero.buff;
            mBuffUp.SetActive(false);
            mRedDot.SetActive(hero.is_have == 1 && hero.activate != 1);
        }
        else if (collect != null)
        {
            if (collect.type == "treasure")
            {
                XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(collect.id);
                mIcon.spriteName = xml.head_icon;
                mName.text = xml.name;
            }
            else
            {
                XmlItemArm xml = XmlModel.Get<XmlItemArm>(collect.id);
                mIcon.spriteName = xml.head_icon;
                mName.text = xml.name;
            }
            mBuff.text = collect.buff;
            // Only an activated entry (2) can be raised further.
            mBuffUp.SetActive(collect.activate == 2);
            mRedDot.SetActive(collect.activate == 1 || collect.redDot == 1);
        }
    }

    private void Raise(string type)
    {
        AudioManager.PlayButtonSound();
        if (eventHandler != null)
        {
            eventHandler(type, mData);
        }
    }
}
