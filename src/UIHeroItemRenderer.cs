/*
 * Renders one owned hero in a list and turns its buttons into eventHandler events: "HeroRelive",
 * "HeroStrengthen" or "ClickDress", and "ClickHero". The operate button's meaning is carried by
 * its label text, which CommitData sets from is_on, so OnClickOperate relies on CommitData having
 * run. The lock button edits a per-user, per-server list of hero instance ids kept in PlayerPrefs
 * and mirrors the state on HeroValue.isLock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIHeroItemRenderer : UIItemRenderer
{
    private UISprite mHeadColor;

    private UISprite mHeadFrame;

    private UISprite mHeadIcon;

    private GameObject mHeadNew;

    private GameObject mHeadGod;

    private UILabel mReliveLevel;

    private UISprite mRace;

    private UILabel mHeroName;

    private UILabel mQualification;

    private UISprite[] mStars;

    private UILabel mOperate;

    private GameObject mFlag;
    
    private GameObject mFlag2;

    private UIButton mBtnRelive;

    private UIButton mBtnLock;


    private GameObject mLineupFlag;

    protected override void Start()
    {
        mHeadColor = UnityHelper.GetSprite(transform, "Head/Color");
        mHeadFrame = UnityHelper.GetSprite(transform, "Head/Border");
        mHeadIcon = UnityHelper.GetSprite(transform, "Head/Icon");
        mHeadNew = UnityHelper.GetObject(transform, "Head/New");
        mHeadGod = UnityHelper.GetObject(transform, "Head/God");
        mReliveLevel = UnityHelper.Get<UILabel>(transform, "Relive/Label");
        mRace = UnityHelper.GetSprite(transform, "Race");
        mHeroName = UnityHelper.Get<UILabel>(transform, "Name");
        mQualification = UnityHelper.Get<UILabel>(transform, "Qualification/Label");
        mLineupFlag = UnityHelper.GetObject(transform, "LineupFlag");
        mOperate = UnityHelper.GetLabel(transform, "ButtonOperate/Label");
        mFlag = UnityHelper.GetObject(transform, "Flag");
        mFlag2 = UnityHelper.GetObject(transform, "Flag2");
        mBtnLock = UnityHelper.GetButton(transform, "Lock");

        GameObject go = UnityHelper.GetObject(transform, "Quality");
        mStars = go.GetComponentsInChildren<UISprite>();
        mBtnRelive = UnityHelper.Get<UIButton>(transform, "ButtonRelive");
        UIButton _operate = UnityHelper.Get<UIButton>(transform, "ButtonOperate");

        EventDelegate.Add(mBtnRelive.onClick, this.OnClickRelive);
        EventDelegate.Add(_operate.onClick, this.OnClickOperate);
        EventDelegate.Add(mBtnLock.onClick, this.OnClickLock);
        UIEventListener.Get(mHeadIcon.gameObject).onClick = OnClickHero;
        
        base.Start();
    }

    private void OnClickRelive()
    {
        HeroValue _heroValue = mData as HeroValue;
        // isRevivable is cleared on the bound HeroValue itself, so the flag stays off on later
        // CommitData calls as well as now.
        _heroValue.isRevivable = false;
        mFlag.gameObject.SetActive(false);
        if (eventHandler != null)
        {
            eventHandler("HeroRelive", mData);
        }       
    }

    private void OnClickOperate()
    {
        if (eventHandler != null)
        {
            // The label text set in CommitData decides the event: the first text (is_on other than
            // 1) sends HeroStrengthen, and any other text hides mFlag2 and sends ClickDress.
            if (mOperate.text == "強化")
            {
                eventHandler("HeroStrengthen", mData);
            }
            else
            {
                mFlag2.gameObject.SetActive(false);
                eventHandler("ClickDress", mData);
            }
        }
    }
    
    private void OnClickHero(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler("ClickHero", mData);
        }
    }

    private void OnClickLock()
    {
        // The key combines user id and server id, for example "123_5"; the stored value is htids
        // joined by '|'.
        string key = GlobalModel.GetUser().id + "_" + Config.ServerId;
        string lockHeroId = PlayerPrefs.GetString(key, string.Empty);
        // The current sprite name decides between lock and unlock; CommitData sets it from isLock
        // so the two agree.
        if (mBtnLock.normalSprite == "unlock_h")
        {
            mBtnLock.normalSprite = "lock_h";
            if (lockHeroId == string.Empty)
            {
                // The first id goes in without a separator: "" becomes "42", and a later lock
                // makes it "42|57".
                lockHeroId += (mData as HeroValue).htid;
            }
            else
            {
                lockHeroId = lockHeroId + "|" + (mData as HeroValue).htid;
            }
            (mData as HeroValue).isLock = 1;

            LabelAlert.Show("鎖定成功");
        }
        else 
        {
            mBtnLock.normalSprite = "unlock_h";
            string gid = (mData as HeroValue).htid.ToString();
            // Removes every entry equal to this htid and rejoins the rest; unlocking 42 in
            // "42|57|42" leaves "57".
            List<string> lockedIds = new List<string>(lockHeroId.Split('|'));
            lockedIds.RemoveAll(id => id == gid);
            lockHeroId = string.Join("|", lockedIds.ToArray());
            (mData as HeroValue).isLock = 0;

            LabelAlert.Show("解鎖成功");
        }
        // Saved after both lock and unlock.
        PlayerPrefs.SetString(key, lockHeroId);        
    }

    protected override void CommitData()
    {
        HeroValue _heroValue = mData as HeroValue;
        if (_heroValue != null)
        {
            XmlHero _hero = XmlModel.Get<XmlHero>(_heroValue.hero_id);
            GameObject _headIconPrefab = AssetManager.LoadAtCommon("HeadIcon");
            UIAtlas _headIconAltas = _headIconPrefab.GetComponent<UIAtlas>();

            string _name = _hero.name;
            // A non-empty hero_name overrides the table name, and either one is coloured by
            // quality.
            if (_heroValue.hero_name != null && _heroValue.hero_name != string.Empty) _name = _heroValue.hero_name;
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
            
            mHeroName.text = "[ffff00]Lv." + _heroValue.hero_level + "[-] " + _name;
            mQualification.text = "資質: " + _hero.qualifications;
            mReliveLevel.text = "+" + _heroValue.relive_level;
            // is_on 1 gives the second label text, which also hides the lock button below; any
            // other value gives the strengthen text.
            mOperate.text = _heroValue.is_on != 1 ? "強化" : "時裝";
            // The lineup flag shows for is_on 1 or 2.
            mLineupFlag.SetActive(_heroValue.is_on == 1 || _heroValue.is_on == 2);
            mRace.spriteName = "race_" + _hero.race;
            mHeadNew.SetActive(_heroValue.isNew);
            mHeadGod.SetActive(_hero.if_god == 1);
            // The relive flag needs both isRevivable and a visible relive button.
            mFlag.SetActive(_heroValue.isRevivable && mBtnRelive.gameObject.activeSelf);
            // The second flag shows only for the user's own main hero while dress equipping is
            // allowed.
            mFlag2.gameObject.SetActive(_heroValue.hero_id == GlobalModel.GetUser().hero_id && ModelManager.GetModel<GlobalModel>().IsCanEquipDress);
            mBtnLock.normalSprite = _heroValue.isLock == 1 ? "lock_h" : "unlock_h";
            mBtnLock.gameObject.SetActive(_heroValue.is_on != 1);
            for (int i = 0; i < mStars.Length; i++)
            {
                mStars[i].gameObject.SetActive(i < _hero.quality);
            }
        }
    }
}
