/*
 * Renders one selectable hero row in the exchange selection list from a HeroCheckValue: head,
 * race, name, aptitude, relive level, star count and a checkbox. Ticking the checkbox writes
 * isSelected back into the shared data item and, only when it becomes selected, raises "Change" to
 * the list's handler; tapping the head opens the hero's details.
 */
using UnityEngine;


public class UIHeroExchangeSelectItemRenderer : UIItemRenderer {
    private UISprite mHeadColor;
    private UISprite mHeadFrame;
    private UISprite mHeadIcon;
    private UILabel mReliveLevel;
    private UISprite mRace;
    private UILabel mName;
    private UILabel mQualification;
    private UIToggle mCheckBox;
    private UISprite[] mStars;

    protected override void Start() {
        mHeadColor = UnityHelper.GetSprite(transform, "Head/Color");
        mHeadFrame = UnityHelper.Get<UISprite>(transform, "Head/Border");
        mHeadIcon = UnityHelper.Get<UISprite>(transform, "Head/Icon");
        mReliveLevel = UnityHelper.Get<UILabel>(transform, "Head/ReliveLevel");
        mRace = UnityHelper.GetSprite(transform, "Race");
        mName = UnityHelper.Get<UILabel>(transform, "Name");
        mQualification = UnityHelper.Get<UILabel>(transform, "Qualification/Label");
        mCheckBox = UnityHelper.Get<UIToggle>(transform, "CheckBox");

        GameObject star = UnityHelper.GetObject(transform, "Quality");
        // Every sprite under Quality counts as a star, in hierarchy order; CommitData shows the
        // first quality of them.
        mStars = star.GetComponentsInChildren<UISprite>();

        EventDelegate.Add(mCheckBox.onChange, OnChange);
        UIEventListener.Get(mHeadIcon.gameObject).onClick = OnClickHero;

        base.Start();
    }

    private void OnClickHero(GameObject go) {
        HeroCheckValue heroCheckValue = mData as HeroCheckValue;
        // Opens details with the owner view for the hero in this row.
        HeroPopup.Show(heroCheckValue.hero, "Back", null, HeroPopup.Type.Owner, null, null);
    }

    private void OnChange() {
        HeroCheckValue data = (HeroCheckValue)mData;
        if (data != null) {
            data.isSelected = mCheckBox.value;
        }
        // Unticking only clears isSelected on the data item; no event is raised.
        if (eventHandler != null && data != null && data.isSelected) {
            eventHandler("Change", mData);
        }
    }

    protected override void CommitData() {
        HeroCheckValue data = mData as HeroCheckValue;
        if (data != null) {
            XmlHero xmlHero = XmlModel.Get<XmlHero>(data.hero.hero_id);
            GameObject obj = AssetManager.LoadAtCommon("HeadIcon");
            UIAtlas atlas = obj.GetComponent<UIAtlas>();

            string name = xmlHero.name;
            // A custom hero name, when set and non-empty, replaces the table name; either is then
            // colored by quality.
            if (data.hero.hero_name != null && data.hero.hero_name != string.Empty) {
                name = data.hero.hero_name;
            }
            name = ColorConfig.FormatText(name, ColorConfig.GetColorStr(xmlHero.quality));

            mHeadColor.spriteName = "frame_color_" + xmlHero.quality;
            mHeadFrame.spriteName = "hero_frame_" + xmlHero.quality;
            mHeadIcon.atlas = atlas;
            mHeadIcon.spriteName = xmlHero.head_icon;
            mRace.spriteName = "race_" + xmlHero.race;
            mName.text = "[ffff00]Lv." + data.hero.hero_level + "[-] " + name;
            mQualification.text = "資質: " + xmlHero.qualifications;
            mReliveLevel.text = "+" + data.hero.relive_level;
            mReliveLevel.gameObject.SetActive(data.hero.relive_level > 0);
            // Assigning the toggle can raise onChange, so OnChange may run with the value just
            // copied from the data.
            mCheckBox.value = data.isSelected;

            // Quality 3 shows stars 0 to 2 and hides the rest.
            for (int i = 0; i < mStars.Length; i++) {
                mStars[i].gameObject.SetActive(i < xmlHero.quality);
            }
        }
    }
}
