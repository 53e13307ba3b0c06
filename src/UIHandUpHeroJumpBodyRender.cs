/*
 * Shows a hero's body image for a HeroValue. It loads the texture from the hero's level data,
 * turns on an awakening effect whose atlas depends on the awaken level, and plays the "CardMove"
 * walk animation. Start finds the effect sprite, hides it, and then calls CommitData directly.
 * StartWalk and EndWalk let callers start or stop the walk.
 */
using UnityEngine;

public class UIHandUpHeroJumpBodyRender : UIItemRenderer
{
    public UITexture image;

    public GameObject root;

    public Animation rootAnimation;

    public UISprite mAwakeSkillEffect;

    public UISpriteAnimation mAwakeSkillEffectAni;


    protected override void Start()
    {
        mAwakeSkillEffect = transform.GetSprite("Root/Body/Image/Effect/Sprite");
        mAwakeSkillEffect.gameObject.SetActive(false);
        mAwakeSkillEffectAni = transform.Get<UISpriteAnimation>("Root/Body/Image/Effect/Sprite");

        // CommitData is called here as well as through the base class. As a result, the image, the
        // effect and the walk are set up as soon as the object starts.
        CommitData();
        base.Start();
    }

    protected override void CommitData()
    {
        HeroValue heroData = mData as HeroValue;
        XmlHero xmlHero = XmlModel.Get<XmlHero>(heroData.hero_id);
        if (xmlHero == null)
            return;

        image.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlHero.body_img));

        SetAwakenLevel(heroData.hero_id, heroData.awaken_lv);

        StartWalk(0.5f);
    }

    public void StartWalk(float speed = 0.5f)
    {
        // The speed is set on the CardMove clip's state before it plays, so 0.5 plays at half the
        // authored rate.
        AnimationState state = rootAnimation["CardMove"];
        state.speed = speed;
        rootAnimation.enabled = true;
        rootAnimation.Play("CardMove");
    }

    public void EndWalk()
    {
        // The root scale is reset because the animation may have left the root scaled when it
        // stopped.
        root.transform.localScale = Vector3.one;
        rootAnimation.enabled = false;
        rootAnimation.Stop();
    }

    /// <summary>
    /// 设置觉醒等级特效
    /// </summary>
    public void SetAwakenLevel(int heroID, int level)
    {
        // Once the effect is active, later calls return here, so the first effect that was set
        // stays.
        if (mAwakeSkillEffect != null && mAwakeSkillEffect.gameObject.activeSelf)
        {
            return;
        }

        XmlHero xmlHero = XmlModel.Get<XmlHero>(heroID);
        if (!string.IsNullOrEmpty(xmlHero.awaken_eff))
        {
            // awaken_eff holds entries separated by '|', each a level threshold and an effect name
            // separated by ','. Every entry whose threshold is not above the level loads its
            // atlas, and later entries replace earlier ones. For example, "3,a|6,b" at level 7
            // ends on b, and at level 4 only a is loaded.
            string[] awakens = xmlHero.awaken_eff.Split('|');

            for (int i = 0; i < awakens.Length; i++)
            {
                string[] lvs = awakens[i].Split(',');

                if (level >= int.Parse(lvs[0]))
                {
                    if (mAwakeSkillEffect != null)
                    {
                        mAwakeSkillEffect.gameObject.SetActive(true);
                        mAwakeSkillEffect.spriteName = string.Empty;

                        string uri = AssetURI.GetUIEffectsPath("AwakeSkill_" + lvs[1]);
                        UIAtlas atlas = AssetManager.Load<UIAtlas>(uri);

                        mAwakeSkillEffect.atlas = atlas;
                        mAwakeSkillEffect.MakePixelPerfect();
                        mAwakeSkillEffectAni.RebuildSpriteList();
                    }
                }
            }
        }
    }
}
