/// <summary>
/// One enemy troop in the guild dungeon explanation: the hero's head, name and troop number. Data
/// is an ExplainHeroValue.
/// </summary>
public class UIExplainHeroItemRenderer : UIItemRenderer
{
    private UISprite mHead;
    private UILabel mName;
    private UILabel mTroops;

    protected override void Start()
    {
        mHead = UnityHelper.GetSprite(transform, "Head");
        mName = UnityHelper.GetLabel(transform, "Name");
        mTroops = UnityHelper.GetLabel(transform, "Troops");
        base.Start();
    }

    protected override void CommitData()
    {
        ExplainHeroValue value = mData as ExplainHeroValue;
        XmlHero hero = value != null ? XmlModel.Get<XmlHero>(value.hero_id) : null;
        if (hero != null)
        {
            mHead.spriteName = hero.head_icon;
            mName.text = hero.name;
            mTroops.text = value.troops_num.ToString();
        }
    }
}
