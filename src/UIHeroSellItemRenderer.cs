/*
 * Renders a HeroCheckValue row in a sell list: head, name, qualification, relive level and stars
 * come from the hero table, and the silver and soul prices are parsed from sell_num. The checkbox
 * writes its value to isSelected and then sends "Change" through eventHandler. CommitData copies
 * isSelected back into the checkbox, so rebinding the row restores its selection. Clicking the
 * head opens HeroPopup for the wrapped hero as an owner view.
 */
using System;
using UnityEngine;

public class UIHeroSellItemRenderer : UIItemRenderer
{
    private UISprite mHeadColor;

    private UISprite mHeadFrame;

    private UISprite mHeadIcon;

    private UILabel mReliveLevel;

    private UISprite mRace;

    private UILabel mName;

    private UILabel mQualification;

	private UILabel mSellPrice;

	private UILabel mSellSoul;
	    
    private UIToggle mCheckBox;

    private UISprite[] mStars;

    protected override void Start()
    {
        mHeadColor = UnityHelper.GetSprite(transform, "Head/Color");
        mHeadFrame = UnityHelper.Get<UISprite>(transform, "Head/Border");
        mHeadIcon = UnityHelper.Get<UISprite>(transform, "Head/Icon");
        mReliveLevel = UnityHelper.Get<UILabel>(transform, "Head/ReliveLevel");
        mRace = UnityHelper.GetSprite(transform, "Race");
        mName = UnityHelper.Get<UILabel>(transform, "Name");
        mQualification = UnityHelper.Get<UILabel>(transform, "Qualification/Label");
        mSellPrice = UnityHelper.Get<UILabel>(transform, "SilverCoin/Label");
        mSellSoul = UnityHelper.Get<UILabel>(transform, "Soul/Label");
        mCheckBox = UnityHelper.Get<UIToggle>(transform, "CheckBox");

        GameObject go = UnityHelper.GetObject(transform, "Quality");
        mStars = go.GetComponentsInChildren<UISprite>();

        EventDelegate.Add(mCheckBox.onChange, this.OnChange);
        UIEventListener.Get(mHeadIcon.gameObject).onClick = OnClickHero;

        base.Start();
    }

    private void OnClickHero(GameObject go)
    {
        HeroCheckValue data = mData as HeroCheckValue;
        HeroPopup.Show(data.hero,"Back",null,HeroPopup.Type.Owner);
    }

    private void OnChange()
    {
        // When mData is null the assignment is skipped, but the handler still receives "Change".
        HeroCheckValue _heroValue = (HeroCheckValue)mData;
        if (_heroValue != null)
        {
            _heroValue.isSelected = mCheckBox.value;
        }
        if (eventHandler != null)
        {
            eventHandler("Change", mData);
        }
    }

    protected override void CommitData()
    {
        HeroCheckValue _heroValue = mData as HeroCheckValue;
        if (_heroValue != null)
        {
            XmlHero _hero = XmlModel.Get<XmlHero>(_heroValue.hero.hero_id);
            GameObject _headIconPrefab = AssetManager.LoadAtCommon("HeadIcon");
            UIAtlas _headIconAltas = _headIconPrefab.GetComponent<UIAtlas>();
            
            string _name = _hero.name;
            if (_heroValue.hero.hero_name != null && _heroValue.hero.hero_name != string.Empty) _name = _heroValue.hero.hero_name;
            _name = ColorConfig.FormatText(_name, ColorConfig.GetColorStr(_hero.quality));

            mHeadColor.spriteName = "frame_color_" + _hero.quality;
            mHeadFrame.spriteName = "hero_frame_" + _hero.quality;
            mHeadIcon.atlas = _headIconAltas;

            if (!Config.IsShowVip && Config.TextureType > 0)
            {
                mHeadIcon.spriteName = _hero.head_icon + "_" + Config.TextureType;
            }
            else
            {
                mHeadIcon.spriteName = _hero.head_icon;
            }

                     
            mRace.spriteName = "race_" + _hero.race;
            mName.text = "[ffff00]Lv." + _heroValue.hero.hero_level + "[-] " + _name;
            mQualification.text = "資質: " + _hero.qualifications;
            mReliveLevel.text = "+" + _heroValue.hero.relive_level;
            // The relive label shows only for a relive level above 0.
            mReliveLevel.gameObject.SetActive(_heroValue.hero.relive_level > 0);
            // sell_num holds two '|'-separated groups, silver then soul, each a comma list whose
            // third field is shown; for example, "a,b,100|c,d,20" shows 100 and 20.
            if (_hero.sell_num != string.Empty && _hero.sell_num != string.Empty)
            {
                string[] sell = _hero.sell_num.Split('|');
                string[] silver = sell[0].Split(',');
                string[] soul = sell[1].Split(',');
                mSellPrice.text = silver[2];
                mSellSoul.text = soul[2];
                mSellPrice.gameObject.SetActive(true);
                mSellSoul.gameObject.SetActive(true);
            }
            else
            {
                mSellPrice.gameObject.SetActive(false);
                mSellSoul.gameObject.SetActive(false);
            }
            // Restores the stored selection into the checkbox on every data commit.
            mCheckBox.value = _heroValue.isSelected;
            for (int i = 0; i < mStars.Length; i++)
            {
                mStars[i].gameObject.SetActive(i < _hero.quality);
            }
        }
    }
}
