/*
 * A list item renderer for a hero fragment entry. CommitData looks up the fragment row by the
 * HeroDebrisValue id and the hero it composes, then fills the head, race, name and stars. It
 * switches between combine and uncombine states by comparing the owned count with compose_num. The
 * combine button sends "ClickCombine" with the fragment data, and the head sends "ClickDebris"
 * with a new level-1 HeroValue, both through eventHandler. The drop-out button opens a drop search
 * directly.
 */
using UnityEngine;

public class UIHeroDebrisItemRenderer : UIItemRenderer
{
    private UISprite mHeadColor;

    private UISprite mHeadFrame;

    private UISprite mHeadIcon;

    private GameObject mHeadGod;

    private UISprite mRace;

    private UILabel mName;

    private UILabel mNumber;

    private GameObject mUncombine;

    private GameObject mCombine;

    private GameObject mCheckDropOut;

    private UISprite[] mStars;

    protected override void Start()
    {
        mHeadColor = UnityHelper.GetSprite(transform, "Head/Color");
        mHeadFrame = UnityHelper.GetSprite(transform, "Head/Border");
        mHeadIcon = UnityHelper.GetSprite(transform, "Head/Icon");
        mHeadGod = UnityHelper.GetObject(transform, "Head/God");
        mRace = UnityHelper.GetSprite(transform, "Race");
        mName = UnityHelper.Get<UILabel>(transform, "Name");
        mNumber = UnityHelper.Get<UILabel>(transform, "Number");
        mUncombine = UnityHelper.GetObject(transform, "Uncombine");
        mCombine = UnityHelper.GetObject(transform, "Combine");
        mCheckDropOut = UnityHelper.GetObject(transform, "CheckDropOut");


        GameObject go = UnityHelper.GetObject(transform, "Quality");
        mStars = go.GetComponentsInChildren<UISprite>();

        // The combine button's UIButton sits on the mCombine object itself, so hiding mCombine
        // also hides the button.
        UIButton btn = mCombine.GetComponent<UIButton>();
        EventDelegate.Add(btn.onClick, this.OnClickCombine);

        // Assigning onClick through UIEventListener replaces any earlier click callback on the
        // icon object.
        UIEventListener.Get(mHeadIcon.gameObject).onClick = OnClickHero;

        UIButton btnCheckDropOut = mCheckDropOut.GetComponent<UIButton>();
        EventDelegate.Add(btnCheckDropOut.onClick, this.OnClickCheckDropOut);

        base.Start();
    }

    private void OnClickCombine()
    {
        if (eventHandler != null)
        {
            eventHandler("ClickCombine", mData);
        }
    }

    private void OnClickCheckDropOut()
    {
        HeroDebrisValue _heroDebrisValue = mData as HeroDebrisValue;
        XmlHerosDebris heroDeris = XmlModel.Get<XmlHerosDebris>(_heroDebrisValue.id);
        // Searches by compose_hero_id, the composed hero, not by the fragment id.
        ChartDropSearchController.Show(heroDeris.compose_hero_id);
    }

    private void OnClickHero(GameObject go)
    {
        if (eventHandler != null)
        {
            HeroDebrisValue _heroDebrisValue = mData as HeroDebrisValue;
            XmlHerosDebris heroDeris = XmlModel.Get<XmlHerosDebris>(_heroDebrisValue.id);
            // A new HeroValue that carries only the composed hero id and level 1, so the handler
            // can show the hero the fragments make.
            HeroValue _heroValue = new HeroValue();
            _heroValue.hero_id = heroDeris.compose_hero_id;
            _heroValue.hero_level = 1;
            eventHandler("ClickDebris", _heroValue);
        }
    }

    protected override void CommitData()
    {
        // Data that is not a HeroDebrisValue leaves the item's display unchanged.
        HeroDebrisValue _heroDebrisValue = mData as HeroDebrisValue;
        if (_heroDebrisValue != null)
        {
            XmlHerosDebris heroDeris = XmlModel.Get<XmlHerosDebris>(_heroDebrisValue.id);
            XmlHero _hero = XmlModel.Get<XmlHero>(heroDeris.compose_hero_id);

            UIAtlas _headIconAltas = AssetManager.LoadAtCommon("HeadIcon").GetComponent<UIAtlas>();
            mHeadColor.spriteName = "frame_color_" + _hero.quality;
            mHeadFrame.spriteName = "hero_frame_" + _hero.quality;
            mHeadIcon.atlas = _headIconAltas;
            // Alternate head textures add a suffix when VIP display is off and TextureType is
            // positive; for example, head_icon "h01" with TextureType 2 becomes "h01_2".
            if (!Config.IsShowVip && Config.TextureType > 0)
            {
                mHeadIcon.spriteName = _hero.head_icon + "_" + Config.TextureType;
            }
            else
            {
                mHeadIcon.spriteName = _hero.head_icon;
            }
            mHeadGod.SetActive( _hero.if_god == 1);
            mRace.spriteName = "race_" + _hero.race;
            mName.text =  _hero.name;
            mName.color = ColorConfig.GetColor(_hero.quality);
            for (int i = 0; i < mStars.Length; i++)
            {
                // Star i is visible while i < quality; quality 4 shows indexes 0 to 3.
                mStars[i].gameObject.SetActive(i < _hero.quality);
            }
            // Below compose_num, for example 7 of 10, the uncombine state and the drop-out button
            // show and the count is in red markup. At 10 of 10 or more, only the combine button
            // shows.
            if (_heroDebrisValue.num < heroDeris.compose_num)
            {
                mUncombine.SetActive(true);
                mCombine.SetActive(false);
                mCheckDropOut.SetActive(true);
                mNumber.text = ColorConfig.MiniumString + "進度: [dd0000]" + _heroDebrisValue.num + ColorConfig.MiniumString + "/" + heroDeris.compose_num;
            }
            else
            {
                mUncombine.SetActive(false);
                mCombine.SetActive(true);
                mCheckDropOut.SetActive(false);
                mNumber.text = ColorConfig.MiniumString + "進度: " + _heroDebrisValue.num + "/" + heroDeris.compose_num;

            }

        }
    }
}
