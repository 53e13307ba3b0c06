/*
 * Plays a scripted guide sequence on a UI object and reports its end through onFinished. Start
 * caches the named child objects. CommitData fills the monster textures from the hero data and
 * fades the whole object in, which starts StartAnimate. StartAnimate's intro chains into
 * NextAnimate, which destroys the object and calls onFinished at the end. Each step is a tween
 * whose onFinished callback starts the next, so the nesting fixes the order, and the nested
 * closures share the captured position and alpha variables.
 */
using UnityEngine;
using System;

public class GuideAction1 : UIScriptBehaviour
{
    /// <summary>
    /// Multiplier for most durations and delays: 0.30f * TimeScale is 0.21 seconds. The literal
    /// 0.7f used in NextAnimate gives the same result.
    /// </summary>
    private const float TimeScale = 0.7f;

    private BattleSceneShaker mShaker;
    private GameObject mContainer;
    private UISprite mLight;
    private UISprite mImage1;
    private UISprite[] mNames;
    private UITexture mImage2;
    private GameObject mTracker;
    private GameObject mMonster;
    private GameObject mExploder;
    private GameObject mInjurer;
    /// <summary>
    /// Every UITexture under the monster, inactive ones included, in hierarchy order. CommitData
    /// pairs them by index with the action data.
    /// </summary>
    private UITexture[] mTextures;

    /// <summary>
    /// Invoked after the closing fade, once the object has been destroyed. It must be assigned
    /// before the sequence reaches its end.
    /// </summary>
    public EventDelegate.Callback onFinished;

    protected override void Start()
    {
        mShaker = GetComponent<BattleSceneShaker>();
        // Lookups are by child name, so the prefab must provide Container, its Light, Image1 and
        // Names, plus Image2, Tracker, Monster, Exploder and Monster/Injurer.
        mContainer = UnityHelper.GetObject(transform, "Container");
        mLight = UnityHelper.GetSprite(mContainer, "Light");
        mImage1 = UnityHelper.GetSprite(mContainer, "Image1");
        GameObject names = UnityHelper.GetObject(mContainer, "Names");
        // Inactive children are not included, so only names active at this point can be animated
        // later.
        mNames = names.GetComponentsInChildren<UISprite>();
        mImage2 = UnityHelper.Get<UITexture>(transform, "Image2");
        mTracker = UnityHelper.GetObject(transform, "Tracker");
        mMonster = UnityHelper.GetObject(transform, "Monster");
        mExploder = UnityHelper.GetObject(transform, "Exploder");
        mInjurer = UnityHelper.GetObject(mMonster, "Injurer");
        // The true flag includes inactive textures, so slots hidden in the prefab can still be
        // filled by CommitData.
        mTextures = mMonster.GetComponentsInChildren<UITexture>(true);

        base.Start();
    }

    protected override void CommitData()
    {
        // mData must hold a BattleActionValue array, or the cast throws.
        BattleActionValue[] datas = (BattleActionValue[])mData;
        // Textures and data are paired by index. With 3 textures and 2 entries, textures 0 and 1
        // get hero bodies and texture 2 is hidden; any entries beyond the texture count are
        // ignored.
        for (int i = 0; i < mTextures.Length; ++i)
        {
            if (i < datas.Length)
            {
                XmlHero xml = XmlModel.Get<XmlHero>(datas[i].hero_id);
                mTextures[i].mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xml.body_img));
            }
            else
            {
                mTextures[i].gameObject.SetActive(false);
            }
        }
        
        // Fades the whole object from 0 to 1 over 0.35 s. The true argument makes the callback
        // one-shot, so StartAnimate runs once.
        TweenAlpha alpha = TweenAlpha.Begin(gameObject, 0.35f, 1.0f);
        alpha.from = 0.0f;
        EventDelegate.Add(alpha.onFinished, StartAnimate, true);
    }

    private void StartAnimate()
    {
        // Slides the light in from x = -640 to the centre over 0.21 s. Each later step starts only
        // in the previous tween's onFinished.
        TweenPosition position = TweenPosition.Begin(mLight.gameObject, 0.30f * TimeScale, Vector3.zero);
        position.from = new Vector3(-640, 0, 0);
        position.method = UITweener.Method.EaseOut;
        EventDelegate.Add(position.onFinished, delegate() 
        {
            position = TweenPosition.Begin(mImage1.gameObject, 0.30f * TimeScale, Vector3.zero);
            position.from = new Vector3(-640, 0, 0);
            position.method = UITweener.Method.EaseOut;
            EventDelegate.Add(position.onFinished, delegate()
            {
                // TweenPosition.Begin on the same object reuses its existing tween, so the earlier
                // callback must be one-shot or it would fire again when this tween ends. Here
                // Image1 drifts from 0 to -80 over 0.7 s.
                position = TweenPosition.Begin(mImage1.gameObject, TimeScale, new Vector3(-80, 0, 0));
                position.method = UITweener.Method.Linear;
                EventDelegate.Add(position.onFinished, delegate() 
                {
                    // Fades the container out over 0.35 s after a 0.21 s pause, then destroys it
                    // before NextAnimate starts.
                    TweenAlpha alpha = TweenAlpha.Begin(mContainer, 0.35f, 0.0f);
                    alpha.delay = 0.30f * TimeScale;
                    EventDelegate.Add(alpha.onFinished, delegate()
                    {
                        Destroy(mContainer);

                        NextAnimate();

                    }, true);
                }, true);

                // Runs in the same callback that starts the drift, so the names pop in while
                // Image1 moves. Each name scales from 4x to 1x over 0.21 s, and its delay grows by
                // 0.14 s per index, so name 2 starts at 0.28 s. The loop stops at the first
                // inactive name and leaves any later ones untouched.
                for (int i = 0; i < mNames.Length; ++i)
                {
                    if (!mNames[i].gameObject.activeSelf)
                    {
                        break;
                    }
                    TweenScale scale = TweenScale.Begin(mNames[i].gameObject, 0.30f * TimeScale, Vector3.one);
                    scale.from = new Vector3(4, 4, 1);
                    scale.delay = 0.20f * TimeScale * i;
                    scale.method = UITweener.Method.EaseInOut;

                    // The 0.035 s alpha tween makes each name appear almost at once, in step with
                    // the start of its scale.
                    TweenAlpha alpha = TweenAlpha.Begin(mNames[i].gameObject, 0.05f * TimeScale, 1.0f);
                    alpha.delay = 0.20f * TimeScale * i;
                } 
            }, true);
        }, true);
    }

    private void NextAnimate()
    {
        // Image2 is reset to x = -140 before fading in, so the hop and the tracker launch start
        // from a known spot.
        mImage2.gameObject.SetActive(true);
        mImage2.transform.localPosition = new Vector3(-140, 0, 0);

        TweenAlpha alpha = TweenAlpha.Begin(mImage2.gameObject, 0.35f, 1.0f);
        alpha.from = 0.0f;

        EventDelegate.Add(alpha.onFinished, delegate()
        {
            // Spins Image2 once around z over 0.35 s while it hops up to y = 200 and back down, in
            // two 0.175 s halves.
            TweenRotation rotation = UITweener.Begin<TweenRotation>(mImage2.gameObject, 0.35f);
            rotation.to = new Vector3(0, 0, 360);
            rotation.method = UITweener.Method.EaseInOut;

            TweenPosition position;
            position = TweenPosition.Begin(mImage2.gameObject, 0.25f * 0.7f, new Vector3(-140, 200, 0));
            position.method = UITweener.Method.EaseOut;
            EventDelegate.Add(position.onFinished, delegate()
            {
                AudioManager.GetInstance().PlaySound(AudioCategory.Battle, "230016");

                position = TweenPosition.Begin(mImage2.gameObject, 0.25f * 0.7f, new Vector3(-140, 0, 0));
                position.method = UITweener.Method.EaseIn;
                
                // The tracker fades in within 0.035 s and shoots from the centre to x = 920 over
                // 0.49 s.
                mTracker.SetActive(true);
                alpha = TweenAlpha.Begin(mTracker, 0.05f * TimeScale, 1.0f);
                alpha.from = 0.0f;

                position = TweenPosition.Begin(mTracker, 0.7f * TimeScale, new Vector3(920, 0, 0));
                position.from = Vector3.zero;
                EventDelegate.Add(position.onFinished, delegate()
                {
                    // Hides Image2 over 0.035 s and moves it to (0, -60) while it is invisible, so
                    // it reappears there after the monster's first hit.
                    alpha = TweenAlpha.Begin(mImage2.gameObject, 0.05f * TimeScale, 0.0f);
                    EventDelegate.Add(alpha.onFinished, delegate()
                    {
                        mImage2.transform.localPosition = new Vector3(0, -60, 0);
                        // Second sweep of the tracker, from -400 to 920 over 0.7 s.
                        position = TweenPosition.Begin(mTracker, TimeScale, new Vector3(920, 0, 0));
                        position.from = new Vector3(-400, 0, 0);
                        EventDelegate.Add(position.onFinished, delegate()
                        {
                            // The monster slides in from x = 640 over 0.21 s. After the same 0.21
                            // s delay the tracker travels from -400 to 300, reaching the monster
                            // as it stops.
                            mMonster.SetActive(true);
                            position = TweenPosition.Begin(mMonster, 0.30f * TimeScale, Vector3.zero);
                            position.from = new Vector3(640, 0, 0);
                            position.method = UITweener.Method.EaseOut;

                            position = TweenPosition.Begin(mTracker, 0.30f * TimeScale, new Vector3(300, 0, 0));
                            position.from = new Vector3(-400, 0, 0);
                            position.delay = 0.30f * TimeScale;
                            EventDelegate.Add(position.onFinished, delegate()
                            {
                                // The tracker is no longer needed. The explosion shows at once,
                                // fades over 0.035 s after a 0.7 s hold, and is then destroyed.
                                Destroy(mTracker);
                                AudioManager.GetInstance().PlaySound(AudioCategory.Battle, "240011");

                                mExploder.gameObject.SetActive(true);
                                alpha = TweenAlpha.Begin(mExploder, 0.05f * TimeScale, 0f);
                                alpha.delay = TimeScale;
                                EventDelegate.Add(alpha.onFinished, delegate()
                                {
                                    Destroy(mExploder);
                                }, true);

                                mShaker.Shake(TimeScale, BattleSceneShaker.Type.Horizontal);

                                // Without the inactive flag this skips textures hidden by
                                // CommitData, so only filled slots are tilted, tinted and shaken.
                                // The array is captured and reused by the reset and by the second
                                // hit below.
                                UITexture[] textures = mMonster.GetComponentsInChildren<UITexture>();
                                for (int i = 0; i < textures.Length; ++i)
                                {
                                    textures[i].transform.localRotation = Quaternion.Euler(0, 0, 35);
                                    textures[i].color = Color.red;

                                    // Each active monster texture needs a GuideShaker component,
                                    // or this call throws.
                                    GuideShaker shaker = textures[i].GetComponent<GuideShaker>();
                                    shaker.Shake(0f, TimeScale);
                                }

                                // The monster rises to y = 50 over 0.7 s, then drops back to 0
                                // over 0.14 s before its textures are reset to white and upright.
                                position = TweenPosition.Begin(mMonster, TimeScale, Vector3.up * 50);
                                EventDelegate.Add(position.onFinished, delegate() 
                                {
                                    position = TweenPosition.Begin(mMonster, 0.20f * TimeScale, new Vector3(0, 0, 0));
                                    EventDelegate.Add(position.onFinished, delegate() 
                                    {
                                        for (int i = 0; i < textures.Length; ++i)
                                        {
                                            textures[i].color = Color.white;
                                            textures[i].transform.localRotation = Quaternion.identity;
                                        }

                                        // Fading Image2 back in at its new spot over 0.07 s leads
                                        // into the second hit. It plays a sound, turns on the
                                        // child named 130054 and the injurer, shakes the screen,
                                        // and tilts and tints the textures again.
                                        alpha = TweenAlpha.Begin(mImage2.gameObject, 0.10f * TimeScale, 1.0f);
                                        EventDelegate.Add(alpha.onFinished, delegate() 
                                        {
                                            AudioManager.GetInstance().PlaySound(AudioCategory.Battle, "240005");

                                            UnityHelper.GetObject(mImage2, "130054").SetActive(true);
                                            mInjurer.SetActive(true);

                                            mShaker.Shake(TimeScale, BattleSceneShaker.Type.Horizontal);

                                            for (int i = 0; i < textures.Length; ++i)
                                            {
                                                textures[i].transform.localRotation = Quaternion.Euler(0, 0, 35);
                                                textures[i].color = Color.red;

                                                GuideShaker shaker = textures[i].GetComponent<GuideShaker>();
                                                shaker.Shake(0f, TimeScale);
                                            }

                                            // The monster rises again but is not brought back
                                            // down. The injurer fades over 0.035 s after a 0.7 s
                                            // hold.
                                            position = TweenPosition.Begin(mMonster, TimeScale, Vector3.up * 50);
                                            alpha = TweenAlpha.Begin(mInjurer, 0.05f * TimeScale, 0f);
                                            alpha.delay = TimeScale;
                                            EventDelegate.Add(alpha.onFinished, delegate()
                                            {
                                                // Closing fade of the whole object over 0.35 s. When
                                                // it ends the object is destroyed and onFinished is
                                                // called.
                                                alpha = TweenAlpha.Begin(gameObject, 0.35f, 0.0f);
                                                EventDelegate.Add(alpha.onFinished, delegate()
                                                {
                                                    Destroy(gameObject);
                                                    onFinished();
                                                });
                                            }, true);
                                        }, true);
                                    }, true);
                                }, true);
                            }, true);     
                        }, true);

                    }, true);
                }, true);
            }, true);
        }, true);
    }
}
