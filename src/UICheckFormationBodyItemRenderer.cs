/// <summary>
/// Hero card in another player's lineup: the hero's body, name and level. Data is a
/// FormationItemValue; an empty slot hides the card.
/// </summary>
public class UICheckFormationBodyItemRenderer : UIItemRenderer
{
    private UISprite mBody;
    private UILabel mName;
    private UILabel mLevel;

    protected override void Start()
    {
        mBody = UnityHelper.GetSprite(transform, "Body");
        mName = UnityHelper.GetLabel(transform, "Name");
        mLevel = UnityHelper.GetLabel(transform, "Level");
        base.Start();
    }

    protected override void CommitData()
    {
        FormationItemValue value = mData as FormationItemValue;
        XmlHero hero = value != null && value.hero != null ? XmlModel.Get<XmlHero>(value.hero.hero_id) : null;
        mBody.gameObject.SetActive(hero != null);
        if (hero != null)
        {
            mBody.spriteName = hero.body_img;
            mName.color = ColorConfig.GetColor(hero.quality);
            mName.text = hero.name;
            mLevel.text = "Lv." + value.hero.hero_level;
        }
        else
        {
            mName.text = string.Empty;
            mLevel.text = string.Empty;
        }
    }
}
