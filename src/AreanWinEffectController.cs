using System;
using LitJson;
using UnityEngine;
/// <summary>
/// Plays the arena victory animation from an AreanEffectValue. Both heroes' body images and names
/// are filled in. After half a second, the player's figure dashes at the enemy, a hit effect plays,
/// and the enemy spins off while the rank label pulses. The chain runs CommitData, PlayEffect,
/// EffectB, EffectC and EffectFinish in that order, each step started by a tween finish, an
/// animation finish or a delayed call. At the end the object destroys itself and raises
/// win_effect_finish through onTrigger.
/// </summary>
public class AreanWinEffectController : UIScriptBehaviour
{

    private GameObject mAnimation;

    private UISprite mBackground;
    private UITexture mEnemyBody;
    private UITexture mMyBody;
    private UILabel mLevel;
    private UILabel mEnemyName;
    private UILabel mMyName;
    private UISprite mEffect;
    private UIAnimation mEffectAnimation;
    private ArenaShaker mShake;



    protected override void Start()
    {
        InitView();
        base.Start();
    }

    void InitView()
    {
        mAnimation = UnityHelper.GetObject(transform, "Animation");

        mBackground = UnityHelper.GetSprite(transform, "Background");
        mEnemyBody = UnityHelper.Get<UITexture>(mAnimation, "EnemyBody");
        mMyBody = UnityHelper.Get<UITexture>(mAnimation, "MyBody");
        mLevel = UnityHelper.GetLabel(mAnimation, "Level");
        mEffect = UnityHelper.GetSprite(mAnimation, "Effect");
        mEffectAnimation = UnityHelper.Get<UIAnimation>(mAnimation, "Effect");
        // The shaker sits on the same EnemyBody node, so shaking moves the enemy image.
        mShake = UnityHelper.Get<ArenaShaker>(mAnimation, "EnemyBody");

        mEnemyName = UnityHelper.GetLabel(mEnemyBody, "Label");
        mMyName = UnityHelper.GetLabel(mMyBody, "Label");
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    protected override void CommitData()
    {
        AreanEffectValue value = (AreanEffectValue)mData;
        // Only the first comma-separated hero id picks each body image.
        string[] strHero = value.enemyValue.hero.Split(',');
        XmlHero xmlHero = XmlModel.Get<XmlHero>(strHero[0]);
        mEnemyBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlHero.body_img));

        string[] myStrHero = value.myValue.hero.Split(',');
        XmlHero myXmlHero = XmlModel.Get<XmlHero>(myStrHero[0]);
        mMyBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(myXmlHero.body_img)); ;

        mLevel.text = "[ffff00]排名:[-][00ff00]" + value.enemyValue.order_num + "[-]";
		// The background is stretched to the real screen height and the animation root is moved to
		// its bottom edge. For example, a height of 960 with the background centered at y 0 puts
		// the root at y -480.
		mBackground.height = (int)Config.RealHeight;
		mAnimation.transform.localPosition = new Vector3(0,mBackground.transform.localPosition.y - mBackground.height / 2,0);

        mEnemyName.text = value.enemyValue.nickname;
        mMyName.text = value.myValue.nickname;

        UpdateManager.GetInstance().DelayCall(PlayEffect, 0.5f);
    }

    void PlayEffect()
    {
        // The player's figure moves in 0.15 s to a point 154 units right of the enemy, where the
        // hit lands.
        TweenPosition tweenA = TweenPosition.Begin(mMyBody.gameObject, 0.15f, new Vector3(
            mEnemyBody.transform.localPosition.x + 154, mEnemyBody.transform.localPosition.y, mEnemyBody.transform.localPosition.z));
        tweenA.method = UITweener.Method.EaseIn;
        // The handler is added as one-shot, so it is removed after it fires once.
        EventDelegate.Add(tweenA.onFinished, () =>
        {
            if (mShake)
            {
                mShake.Shake(0, 0.15f);
            }
            EffectB();
        }, true);
    }

    void EffectB()
    {

        mEffect.gameObject.SetActive(true);
        mEffectAnimation.Play();
        // The hit animation is destroyed when it ends, and its onFinished callback moves the chain
        // on to EffectC.
        mEffectAnimation.destroyOnFinish = true;

        mEffectAnimation.onFinished = () =>
        {
            EffectC();
        };

    }
    void EffectC()
    {
        mEffect.gameObject.SetActive(false);
        mEffectAnimation.isPlay = false;
        // A dir of -1 turns the enemy two full turns (-720 degrees) over one second.
        int dir = -1;
        TweenRotation tweenA = UITweener.Begin<TweenRotation>(mEnemyBody.gameObject, 1);
        tweenA.to = new Vector3(0, 0, 720 * dir);
        // The player's figure steps back 154 units while the enemy is thrown to x -540.
        TweenPosition.Begin(mMyBody.gameObject, 0.5f, new Vector3(
            mMyBody.transform.localPosition.x - 154, mMyBody.transform.localPosition.y, mMyBody.transform.localPosition.z));

        TweenPosition.Begin(mEnemyBody.gameObject, 0.5f, new Vector3(
            -540, mEnemyBody.transform.localPosition.y, mEnemyBody.transform.localPosition.z));
        // The rank label grows to twice its size in 0.2 s, then shrinks back over 0.5 s.
        TweenScale tweenS = TweenScale.Begin(mLevel.gameObject, 0.2f, new Vector3(2, 2, 2));

        EventDelegate.Add(tweenS.onFinished, () =>
        {
            TweenScale.Begin(mLevel.gameObject, 0.5f, new Vector3(1, 1, 1));
        }, true);

        // The 2 s delay leaves time for the 1 s spin and the 0.5 s moves to finish before
        // teardown.
        UpdateManager.GetInstance().DelayCall(EffectFinish, 2f);
    }


    void EffectFinish()
    {
        if (gameObject != null)
        {
            UnityEngine.Object.DestroyObject(gameObject);
        }

        // Destroy takes effect at the end of the frame, so the owner is still notified from this
        // object.
        onTrigger("win_effect_finish", null);
    }
}
