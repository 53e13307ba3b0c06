/// <summary>
/// Partner head in another player's formation. Data is a FormationItemValue; an empty or locked
/// slot shows no head.
/// </summary>
public class UICheckFormationHeadItemRenderer : UIItemRenderer
{
    private UISprite mHead;
    private UILabel mLevel;
    private UnityEngine.GameObject mLock;

    protected override void Start()
    {
        mHead = UnityHelper.GetSprite(transform, "Head");
        mLevel = UnityHelper.GetLabel(transform, "Level");
        mLock = UnityHelper.GetObject(transform, "Lock");
        base.Start();
    }

    private void OnClick()
    {
        if (eventHandler != null)
        {
            eventHandler("ClickHead", mData);
        }
    }

    protected override void CommitData()
    {
        FormationItemValue value = mData as FormationItemValue;
        // Null or foreign data returns early, so the row keeps whatever it drew last.
        if (value == null)
        {
            return;
        }
        // The hero is null both for an empty slot and for a hero_id with no XmlHero row; either
        // way the head is hidden and the level is blank.
        XmlHero hero = value.hero != null ? XmlModel.Get<XmlHero>(value.hero.hero_id) : null;
        mHead.gameObject.SetActive(hero != null);
        mHead.spriteName = hero != null ? hero.head_icon : string.Empty;
        mLevel.text = hero != null ? "Lv." + value.hero.hero_level : string.Empty;
        // The lock mark follows isLock alone, independent of whether a hero was found above.
        mLock.SetActive(value.isLock);
    }
}
