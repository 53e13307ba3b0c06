/*
 * Shows a full-body hero card for a HeroValue: body texture, quality-keyed frame, race icon, god
 * badge, star row and awakening level. Setting Data calls InvalidNow, and CommitData redraws from
 * the XmlHero record, choosing an awakening-skill effect from the record's awaken_eff thresholds.
 */
using UnityEngine;

public class UIHeroBodyRender : UIAutoCommitBehaviour
{
    private UITexture mFrame;
    private UITexture mBody;
    private UISprite mRace;
    private UISprite mGod;
    private UISprite[] mStars;
    private UILabel mLblAwakeLv;
    private UISprite mAwakeSkillEffect;

    private HeroValue mData;
    public HeroValue Data
    {
        get
        {
            return this.mData;
        }
        set
        {
            this.mData = value;
            this.InvalidNow();
        }
    }

    protected override void Start()
    {
        this.mFrame = UnityHelper.Get<UITexture>(transform, "Frame");
        this.mBody = UnityHelper.Get<UITexture>(transform, "Body");
        this.mRace = UnityHelper.GetSprite(transform, "Race");
        this.mGod = UnityHelper.GetSprite(transform, "God");
        GameObject starsParent = UnityHelper.GetObject(transform, "Stars");
        this.mStars = starsParent.GetComponentsInChildren<UISprite>();
        this.mLblAwakeLv = UnityHelper.GetLabel(transform, "LabelAwakeLv");
        mAwakeSkillEffect = UnityHelper.GetSprite(base.transform, "AwakeSkill/AwakeSkillEffect");
        // The effect starts hidden and is turned on in CommitData only when an awaken_eff
        // threshold is reached.
        mAwakeSkillEffect.gameObject.SetActive(false);   
        base.Start();
    }

    protected override void CommitData()
    {
        if (this.mData != null)
        {
            // Hidden again on every refresh so a hero below all thresholds does not keep the
            // previous hero's effect.
            mAwakeSkillEffect.gameObject.SetActive(false);
            XmlHero heroConfig = XmlModel.Get<XmlHero>(this.mData.hero_id);
            if (heroConfig == null)
            {
                return;
            }
            this.mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(heroConfig.body_img));
            this.mFrame.mainTexture = AssetManager.Load<Texture>(AssetURI.GetCardFramePath("hero_" + heroConfig.quality));
            this.mRace.spriteName = "body_race_" + heroConfig.race;
            this.mGod.gameObject.SetActive(heroConfig.if_god == 1);

            // Shows the first quality stars, e.g. quality 3 with five star sprites shows stars
            // 0–2.
            for (int i = 0; i < this.mStars.Length; i++)
            {
                this.mStars[i].gameObject.SetActive(i < heroConfig.quality);
            }
            this.mLblAwakeLv.text = "[ff0000]突破 [00ff00]+" + this.mData.awaken_lv;
            this.mLblAwakeLv.MakePixelPerfect();
            this.mLblAwakeLv.gameObject.SetActive(this.mData.awaken_lv > 0);

            if (!string.IsNullOrEmpty(heroConfig.awaken_eff))
            {
                // awaken_eff holds "threshold,suffix" pairs separated by '|'. Each pair with
                // threshold ≤ awaken_lv loads its atlas, so the last matching pair wins: "3,a|6,b"
                // at awaken_lv 7 ends on AwakeSkill_b.
                string[] awakenEffArr = heroConfig.awaken_eff.Split(new char[] { '|' });
                for (int key = 0; key < awakenEffArr.Length; key++)
                {
                    string[] awakenEffBuffArr = awakenEffArr[key].Split(new char[] { ',' });
                    if (mData.awaken_lv >= int.Parse(awakenEffBuffArr[0]))
                    {
                        mAwakeSkillEffect.gameObject.SetActive(true);
                        string path = AssetURI.GetUIEffectsPath("AwakeSkill_" + awakenEffBuffArr[1]);
                        UIAtlas heroAwakeSkill = AssetManager.Load<UIAtlas>(path);
                        mAwakeSkillEffect.atlas = heroAwakeSkill;
                        mAwakeSkillEffect.MakePixelPerfect();
                    }
                }
            }
        }
    }
}
