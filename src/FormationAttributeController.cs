/*
 * Drives a hero attribute panel. Its public setters write name, levels, stats, union text and
 * power into NGUI labels, and Clear blanks most of them. Start builds an easing curve and binds
 * the two intensify buttons to delegates that callers set beforehand. SetHeroName shows one star
 * per quality, then a delayed SetStars repositions the grid and raises the stars' depth.
 * ChangeAttribute floats a text upward with a position tween, fades it out when the tween ends,
 * and then puts it back at its start.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 属性面板视图
/// </summary>
public class FormationAttributeController : MonoBehaviour
{
    public UILabel heroName;
    public UILabel reliveLevel;
    public UILabel level;
    public UILabel qualifications;
    public UILabel damage;
    public UILabel hp;
    public UILabel phyDefend;
    public UILabel magDefend;
    public UILabel union;
    public UIGrid starGrid;
    public UILabel changeAttribute;
    public UISprite[] stars;
    public UISprite logoSprite;
    /// <summary>
    /// Star count saved by SetHeroName so that the delayed SetStars knows how many stars to
    /// refresh.
    /// </summary>
    private int mQuality = 0;
    public UILabel awakeLevel;
    public UILabel power;

    /// <summary>
    /// Position whose power was last written directly; when a call names a different position, the
    /// text is set at once instead of tweened.
    /// </summary>
    private int mNowPos;

    private UIButton mIntensifyMaster;  //强化大师
    private UIButton mOneKeyIntensify;  //一键强化

    private TweenPosition mTweenPosition;
    private TweenAlpha mTweenAlpha;
    private AnimationCurve mAnimationCurve;

    public UIEventListener.VoidDelegate onClickIntensifyMaster;
    public UIEventListener.VoidDelegate onClickOneKeyIntensify;

    void Start()
    {
        // The curve runs from value 0.5 at time 0 to 1.5 at time 1 and eases the rising text
        // tween.
        mAnimationCurve = AnimationCurve.EaseInOut(0, 0.5f, 1, 1.5f);
        mIntensifyMaster = UnityHelper.GetButton(transform, "Attribute/IntensifyMaster");
        mOneKeyIntensify = UnityHelper.GetButton(transform, "Attribute/OneKeyIntensify");
        // Both buttons must be found; if either one is missing, neither handler is bound.
        if (mIntensifyMaster != null && mOneKeyIntensify != null)
        {
            // The current delegate values are copied here, so assigning onClickIntensifyMaster or
            // onClickOneKeyIntensify after Start does not change what the buttons call.
            UIEventListener.Get(mIntensifyMaster.gameObject).onClick = onClickIntensifyMaster;
            UIEventListener.Get(mOneKeyIntensify.gameObject).onClick = onClickOneKeyIntensify;
        }
    }

    void OnClickDress()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Show("Dress");
    }

    public void StopTimer()
    {
        
    }
    void TimeHandler()
    {

    }

    public void SetHeroName(string value, int quality)
    {
        // The logo shows only when the name equals the user's nickname, the user's huid is not
        // empty and a logo sprite exists; otherwise its sprite name is cleared.
        if (value == GlobalModel.GetUser().nickname && GlobalModel.GetUser().huid != string.Empty && logoSprite != null) 
        {
            XmlGVGZuHui gvg = XmlModel.Get<XmlGVGZuHui>(GlobalModel.GetUser().huid);
            if (gvg != null)
            {
                logoSprite.spriteName = gvg.logo_pic;
                logoSprite.gameObject.SetActive(true);
            }
            else
            {
                logoSprite.spriteName = string.Empty;
            }
        }
        else if ( logoSprite != null )
        {
            logoSprite.spriteName = string.Empty;
        }

        mQuality = quality;
        heroName.color = ColorConfig.GetColor(quality);
        heroName.text = value;

        for (int i = 0; i < stars.Length; i++) 
        {
            stars[i].gameObject.SetActive(false);
        }
        // Shows the first quality stars at depth -1; for example, quality 3 shows stars 0 to 2.
        // Quality must not exceed stars.Length.
        for (int i = 0; i < quality; i++)
        {
            stars[i].depth = -1;
            stars[i].gameObject.SetActive(true);
        }
        // After 0.1 seconds, SetStars repositions the grid and gives the shown stars depth 1.
        UIDelayCall.Begin(gameObject, 0.1f, SetStars);
    }

    void SetStars()
    {
        starGrid.repositionNow = true;
        for (int i = 0; i < mQuality; i++)
        {
            stars[i].depth = 1;
            // Each star is turned off and on again so it refreshes after its depth changes.
            stars[i].gameObject.SetActive(false);
            stars[i].gameObject.SetActive(true);
        }
    }

    public void SetReliveLevel(int value)
    {
        reliveLevel.gameObject.SetActive(value > 0);
        // The text is written even when the label is hidden for a value of 0 or less.
        reliveLevel.text = "+" + value;
    }

    public void SetAwakeLevel(int value)
    {
        awakeLevel.gameObject.SetActive(value > 0);
		awakeLevel.text = "[FF0000]突破[-] [00FF00]+" + value;
        // With no awake label the name is centred at x 0; when the label shows, the name moves to
        // x -75 to make room. The y position is kept in both cases.
        if (!awakeLevel.gameObject.activeSelf)
        {
            heroName.transform.localPosition = new Vector3(0, heroName.transform.localPosition.y, 0);
        }
        else
        {
            heroName.transform.localPosition = new Vector3(-75, heroName.transform.localPosition.y, 0);
        }
    }

    public void SetLevel(string value)
    {
        level.text = value;
    }

    public void SetQualifications(int value)
    {
        qualifications.text = value.ToString();
    }

    public void SetDamage(float value)
    {
        // Format "0" rounds to a whole number, so 123.6 shows as 124, wrapped in NGUI colour tags.
        damage.text = "[00ff00]攻擊: [-][ffffff]" + value.ToString("0") + "[-]";
    }

    public void SetHP(float value)
    {
        hp.text = "[00ff00]生命: [-][ffffff]" + value.ToString("0") + "[-]";
    }

    public void SetPhyDefend(float value)
    {
        phyDefend.text = "[00ff00]物防: [-][ffffff]" + value.ToString("0") + "[-]";
    }

    public void SetMagDefend(float value)
    {
        magDefend.text = "[00ff00]法防: [-][ffffff]" + value.ToString("0") + "[-]";
    }

    public void SetUnion(string value)
    {
        // Only an empty string shows the fixed no-union message; null is not equal to
        // string.Empty, so null falls to the else branch.
        if (value == string.Empty)
        {
            union.text = "[FFFFFF]該英雄沒有緣分[-]";
        }
        else
        {
            union.text = value;
        }
    }

    public void SetPower(List<UserHeroPowerValue> powers, int pos)
    {
        // Power is hidden first and stays hidden if powers is null, empty or has no entry for pos.
        power.gameObject.SetActive(false);
        if (powers != null && powers.Count > 0)
        {
            for (int i = 0; i < powers.Count; i++)
            {
                if (powers[i].pos == pos)
                {
                    power.gameObject.SetActive(powers[i].power>0);
                    // Zero power or a new pos writes the text at once and records pos. A repeated
                    // pos with nonzero power tweens the number over 0.5 seconds.
                    if (powers[i].power == 0 || mNowPos != pos)
                    {
                        power.text = powers[i].power.ToString();
                        mNowPos = pos;
                    }
                    else
                    {
                        UITweenLongNumber.Begin(power, powers[i].power, 0.5f,string.Empty,true);
                    }
                    break;
                }
            }
            
        }
    }

    public void GetAttributeChange(AttributeByHtidValue valueA, AttributeByHtidValue valueB)
    {
        // Shows B minus A for each stat; for example, hp going from 1000 to 1200 gives an hp
        // change of 200.
        LabelPopup.Show(new AttributeValue()
        {
            hp = valueB.hp - valueA.hp,
            damage = valueB.damage - valueA.damage,
            phyDefend = valueB.phyDefend - valueA.phyDefend,
            magDefend = valueB.magDefend - valueA.magDefend
        });
    }

    public void ChangeAttribute(string value)
    {
        mTweenAlpha = null;
        mTweenPosition = null;

        changeAttribute.text = value;
        changeAttribute.MakePixelPerfect();
        // Each call restarts the text at y 90 with full alpha, then moves it to y 230 over 1.5
        // seconds along mAnimationCurve.
        changeAttribute.transform.localPosition = new Vector3(0, 90, 0);
        changeAttribute.alpha = 1;
        mTweenPosition = TweenPosition.Begin(changeAttribute.gameObject, 1.5f, new Vector3(0, 230, 0));
        mTweenPosition.animationCurve = mAnimationCurve;
        // When the rise ends, a 0.5 second fade to alpha 0 is chained.
        mTweenPosition.AddOnFinished(OnFinishTweenPosition);
    }

    void OnFinishTweenPosition()
    {
        mTweenAlpha = TweenAlpha.Begin(changeAttribute.gameObject, 0.5f, 0);
        mTweenAlpha.AddOnFinished(OnFinishTweenAlpha);
    }

    void OnFinishTweenAlpha()
    {
        // After the fade, the text goes back to y 90, the starting point of the next rise.
        changeAttribute.transform.localPosition = new Vector3(0, 90, 0);
    }

    /// <summary>
    /// Blanks the texts and hides every star; awake level, power and the logo are left unchanged.
    /// </summary>
    public void Clear()
    {
        heroName.text = string.Empty;
        level.text = string.Empty;
        qualifications.text = string.Empty;
        hp.text = string.Empty;
        damage.text = string.Empty;
        phyDefend.text = string.Empty;
        magDefend.text = string.Empty;
        union.text = string.Empty;
        reliveLevel.text = string.Empty;
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 强化大师
    /// </summary>
    public UIButton IntensifyMaster
    {
        get { return mIntensifyMaster; }
        set { mIntensifyMaster = value; }
    }
    /// <summary>
    /// 一键强化
    /// </summary>
    public UIButton OneKeyIntensify
    {
        get { return mOneKeyIntensify; }
        set { mOneKeyIntensify = value; }
    }
}
