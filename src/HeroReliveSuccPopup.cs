/*
 * Shows a single popup after a hero relives, comparing attributes at the previous and the new
 * relive level, naming the awake skill unlocked at that level and animating the card, title and
 * arrows. Start finds the child widgets and builds the card render. Show creates and opens the
 * instance on first use, then stores the hero and type and calls InvalidNow. CommitData reads
 * those fields and fills the widgets. Clicking the popup closes it and clears the static instance,
 * so the next Show builds a fresh one. ShowEffect is separate: it plays a full-screen effect under
 * a screen lock and calls back when that effect finishes.
 */
using System;
using UnityEngine;

public class HeroReliveSuccPopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// Single live popup; Show reuses it while it is non-null, and Close sets it back to null.
    /// </summary>
    private static HeroReliveSuccPopup mInstance = null;

    /// <summary>
    /// Arrow sprites that AnimateArrow cycles through, highlighting one at a time.
    /// </summary>
    private UISprite[] mArrows;
    private UIHeroBodyRender mBodyRender;
    private UILabel mUnlockSkill;
    private UISprite mRefineSuccess;
    private PartHeroPopup.HeroReliveSuccAttribute mSourceAttribute;
    private PartHeroPopup.HeroReliveSuccAttribute mTargetAttribute;
    private HeroValue mData;
    /// <summary>
    /// Compared with "MainHero" in CommitData to pick the title sprite and whether the skill line
    /// shows; Show defaults it to "Hero".
    /// </summary>
    private string mReliveType;
    /// <summary>
    /// Tick counter that AnimateArrow advances on every call; taken modulo the arrow count, it
    /// picks the highlighted arrow.
    /// </summary>
    private int mIndex;

    // Use this for initialization
    protected override void Start()
    {
        UISprite background = UnityHelper.GetSprite(this.transform, "Background");
        background.height = (int)Config.RealHeight + 1;

        GameObject light = UnityHelper.GetObject(this.transform, "Light");
        GameObject arrows = UnityHelper.GetObject(this.transform, "Attribute/Arrows");
        // GetComponentsInChildren also returns a UISprite on the Arrows object itself if it has
        // one, and by default it skips inactive children.
        mArrows = arrows.GetComponentsInChildren<UISprite>();
        mUnlockSkill = UnityHelper.GetLabel(this.transform, "Attribute/UnlockSkill");
        mSourceAttribute = UnityHelper.Get<PartHeroPopup.HeroReliveSuccAttribute>(transform, "Attribute/SourceAttribute");
        mTargetAttribute = UnityHelper.Get<PartHeroPopup.HeroReliveSuccAttribute>(transform, "Attribute/TargetAttribute");
        
        mRefineSuccess = UnityHelper.GetSprite(light, "RefineSuccess");
        
        // Create body render, parent to light.
        GameObject container = AssetManager.LoadAtControls("HeroBodyRender");
        GameObject card = Instantiate(container) as GameObject;
        // The card sits under Light with the title; its 0.8 scale is also the end scale of
        // AnimateCard's shrink tween.
        card.transform.parent = light.transform;
        card.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        card.transform.localPosition = Vector3.zero;
        mBodyRender = card.GetComponent<UIHeroBodyRender>();
        
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {

            XmlHero ht = XmlModel.Get<XmlHero>(mData.hero_id);
            // The source uses relive_level - 1 and the target uses relive_level, so the two panels
            // show before and after this relive; both keep the same hero level.
            AttributeValue sourceAttribute = HeroHelper.CalculateAwakeAttribute(mData, mData.relive_level - 1);
            AttributeValue targetAttribute = HeroHelper.CalculateAwakeAttribute(mData, mData.relive_level);
            mBodyRender.Data = mData;
            // The skill lookup uses the new relive level, so it shows the skill this relive
            // unlocked.
            mUnlockSkill.text = GetUnlockAwakeSkill(ht.awakeskill_id_group, mData.relive_level);
            mSourceAttribute.SetLevel(mData.hero_level);
            mSourceAttribute.SetAttribute(sourceAttribute);
            mTargetAttribute.SetLevel(mData.hero_level);
            mTargetAttribute.SetAttribute(targetAttribute);

            // Main-hero relives show the star_up title and hide the skill line; every other type
            // shows relive_succ with the skill line.
            if (mReliveType == "MainHero")
            {
                mRefineSuccess.spriteName = "star_up";
                // The two title sprites can differ in size, so the widget is resized to the new
                // sprite's native size after each swap.
                mRefineSuccess.MakePixelPerfect();
                mUnlockSkill.gameObject.SetActive(false);
            }
            else
            {
                mRefineSuccess.spriteName = "relive_succ";
                mRefineSuccess.MakePixelPerfect();
                mUnlockSkill.gameObject.SetActive(true);
            }

            AnimateCard();
            AnimateArrow();
            AnimateTitle();
        }
    }

    /// <summary>
    /// Drops the card from 100 units above its rest position over 0.25 s while shrinking it from 3x
    /// to 0.8x over 0.3 s. Both curves start flat and end with a steep in-tangent (2 and 2.5), so
    /// the motion speeds up into the final pose.
    /// </summary>
    private void AnimateCard()
    {
        Vector3 position = mBodyRender.transform.localPosition;
        mBodyRender.transform.localPosition = position + new Vector3(0, 100, 0);
        TweenPosition tweenPosition = TweenPosition.Begin(mBodyRender.gameObject, 0.25f, position);
        tweenPosition.animationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 0),
                                                          new Keyframe(1, 1, 2, 0));

        mBodyRender.transform.localScale = new Vector3(3, 3, 1);
        TweenScale tweenScale = TweenScale.Begin(mBodyRender.gameObject, 0.3f, new Vector3(0.8f, 0.8f, 1));
        tweenScale.animationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 0),
                                                       new Keyframe(1, 1, 2.5f, 0));
    }

    /// <summary>
    /// Shrinks the title from 3x to 0.8x in 0.3 s with ease-in, then settles it at 1x over 0.1 s.
    /// Begin on the same object reuses its TweenScale, so the finish handler is added as one-shot
    /// and does not fire again after the second tween.
    /// </summary>
    private void AnimateTitle()
    {
        mRefineSuccess.transform.localScale = new Vector3(3, 3, 1);
        TweenScale tween = TweenScale.Begin(mRefineSuccess.gameObject, 0.3f, new Vector3(0.8f, 0.8f, 1));
        tween.method = UITweener.Method.EaseIn;
        EventDelegate.Add(tween.onFinished, delegate()
        {
            tween = TweenScale.Begin(mRefineSuccess.gameObject, 0.1f, Vector3.one);
            tween.method = UITweener.Method.EaseOut;
        }, true);
    }

    private void AnimateArrow()
    {
        // With no arrows, the method returns before the modulo and does not schedule itself again.
        if (mArrows.Length == 0)
        {
            return;
        }

        // Post-increment: with 3 arrows, successive calls give index 0, 1, 2, 0 and so on; arrow
        // index gets arrow_0 and every other arrow gets arrow_1.
        int index = mIndex++ % mArrows.Length;
        for (int i = 0; i < mArrows.Length; i++)
        {
            if (i == index)
            {
                mArrows[i].spriteName = "arrow_0";
            }
            else
            {
                mArrows[i].spriteName = "arrow_1";
            }
        }

        // Schedules itself again 0.1 s later, so the cycle keeps running; nothing in this class
        // cancels it.
        UIDelayCall.Begin(this.gameObject, 0.1f, new EventDelegate.Callback(AnimateArrow));
    }

    /// <summary>
    /// A click anywhere on the popup's collider closes it.
    /// </summary>
    private void OnClick()
    {
        this.Close();
    }

    /// <summary>
    /// Parses '|'-separated "level,skillId" pairs, e.g. "1,501|3,502": for reliveLevel 3 it reaches
    /// "3,502" and looks up skill 502. Empty pieces and pieces with fewer than two fields are
    /// skipped, and int.Parse throws on a non-numeric field. If no level matches or the skill
    /// lookup returns null, the default name is kept and the fixed prefix is still added.
    /// </summary>
    private string GetUnlockAwakeSkill(string awakeSkill, int reliveLevel)
    {
        string[] reliveLevelSkills = awakeSkill.Split(new char[] { '|' });
        string skillName = "無";
        for (int i = 0; i < reliveLevelSkills.Length; i++)
        {
            if (reliveLevelSkills[i] != string.Empty)
            {
                string[] reliveLevelSkill = reliveLevelSkills[i].Split(new char[] { ',' });
                if (reliveLevelSkill.Length >= 2)
                {
                    int level = int.Parse(reliveLevelSkill[0]);
                    int skillId = int.Parse(reliveLevelSkill[1]);
                    // We found if matches needed relive level.
                    if (level == reliveLevel)
                    {
                        XmlAwakeSkill skill = XmlModel.Get<XmlAwakeSkill>(skillId);
                        if (skill != null)
                        {
                            skillName = skill.name;
                        }
                        // Stops at the first entry with a matching level, even when its skill was
                        // not found.
                        break;
                    }
                }
            }
        }
        return "天賦解鎖: " + skillName;
    }

    private HeroValue Data
    {
        get { return mData;  }
        set { mData = value; }
    }

    private string ReliveType
    {
        set { mReliveType = value;  }
    }

    private void Open()
    {
        PopupManager.AddPopup(this.gameObject, true, false);
    }

    private void Close()
    {
        // With mData null, a commit that is still pending fills nothing, and clearing the static
        // instance lets the next Show rebuild the popup.
        mData = null;
        mInstance = null;
        PopupManager.RemovePopup(this.gameObject, true);
    }

    public static void ShowEffect(EventDelegate.Callback onFinish, Transform pos = null)
    {
        // Scale is the real aspect divided by the 320:568 reference, plus 0.005. For 640x1136 that
        // is 1.0 + 0.005 = 1.005; for 768x1024 it is 0.75 / 0.5634 ≈ 1.331, giving ≈ 1.336.
        float realAspect = (float)Screen.width / (float)Screen.height;
        float wantedAspect = 320 / 568f;
        float scale = (realAspect / wantedAspect) + 0.005f;
        
        // Uses the first registered UIRoot as the parent of both the effect and the lock.
        Transform parent = UIRoot.list[0].transform;
        UIAnimation animation = EffectManager.Show("RefineSucceed", string.Empty, 99, parent);
        animation.width = (int)(Config.RealWidth * scale);
        // The fixed 957 height is multiplied by the same factor as the width, so both sides follow
        // the aspect correction.
        animation.height = (int)(957f * scale);
        animation.framerate = 12;
        animation.loop = false;
        animation.destroyOnFinish = true;
        if (pos == null) {
            animation.transform.localPosition = Vector3.zero;
        } else {
            animation.transform.localPosition = pos.localPosition;
        }
        animation.Play();

        // Play sound.
        AudioManager.GetInstance().PlaySound("upup");
        
        // The lock stays up until the animation's onFinished runs.
        GameObject locker = EffectManager.LockScreen(parent);
        animation.onFinished = delegate()
        {
            // Destroys the animation's parent object and the lock before calling back, so onFinish
            // runs with input unlocked.
            Destroy(animation.transform.parent.gameObject);
            Destroy(locker);

            onFinish();
        };
    }

    /// <summary>
    /// A second Show while the popup is open only replaces the hero and type and commits again.
    /// </summary>
    public static void Show(HeroValue value, string type = "Hero")
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtControls("HeroReliveSuccPopup");
            GameObject popup = Instantiate(prefab) as GameObject;
            mInstance = popup.GetComponent<HeroReliveSuccPopup>();
            mInstance.Open();
        }
        mInstance.Data = value;
        mInstance.ReliveType = type;
        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }
}
