/*
 * Plays a second scripted guide sequence with the same shape as GuideAction1 and reports its end
 * through onFinished. Start caches the named children, and CommitData fills the monster textures
 * and fades the object in to start StartAnimate, whose intro chains into NextAnimate. NextAnimate
 * adds a growing shadow of Image2 and a screen shake held between StartShake and EndShake. It ends
 * with a burst of sprite animations that restart at random spots until a shared stop flag is set.
 * Every step waits in a nested tween callback, so the nesting fixes the order.
 */
using UnityEngine;
using System;

public class GuideAction2 : UIScriptBehaviour
{
    /// <summary>
    /// Scales most durations and delays: 0.30f * TimeScale is 0.21 s.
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
    /// All UITextures under the monster, inactive ones included, matched by index to the action
    /// data.
    /// </summary>
    private UITexture[] mTextures;

    /// <summary>
    /// Called after the final fade, once the object is destroyed. It must be assigned before then.
    /// </summary>
    public EventDelegate.Callback onFinished;

    protected override void Start()
    {
        mShaker = GetComponent<BattleSceneShaker>();
        // Children are found by name, so the prefab must provide them, including Monster/Injurer
        // and, later, Monster/Exploder.
        mContainer = UnityHelper.GetObject(transform, "Container");
        mLight = UnityHelper.GetSprite(mContainer, "Light");
        mImage1 = UnityHelper.GetSprite(mContainer, "Image1");
        GameObject names = UnityHelper.GetObject(mContainer, "Names");
        mNames = names.GetComponentsInChildren<UISprite>();
        mImage2 = UnityHelper.Get<UITexture>(transform, "Image2");
        mTracker = UnityHelper.GetObject(transform, "Tracker");
        mMonster = UnityHelper.GetObject(transform, "Monster");
        mExploder = UnityHelper.GetObject(transform, "Exploder");
        mInjurer = UnityHelper.GetObject(mMonster, "Injurer");
        // The true flag keeps inactive texture slots, so CommitData can fill or hide each of them.
        mTextures = mMonster.GetComponentsInChildren<UITexture>(true);

        base.Start();
    }

    protected override void CommitData()
    {
        BattleActionValue[] datas = (BattleActionValue[])mData;
        // Textures pair with data by index. With 4 textures and 1 entry, textures 1 to 3 are
        // hidden; extra entries are ignored.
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
        
        // Fade-in of the whole object over 0.35 s. The one-shot callback starts the intro once.
        TweenAlpha alpha = TweenAlpha.Begin(gameObject, 0.35f, 1.0f);
        alpha.from = 0.0f;
        EventDelegate.Add(alpha.onFinished, StartAnimate, true);
    }

    private void StartAnimate()
    {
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
                // Begin reuses the tween already on Image1, so the one-shot flag on the earlier
                // callback keeps it from firing again here. Image1 drifts from 0 to -80 over 0.7
                // s.
                position = TweenPosition.Begin(mImage1.gameObject, TimeScale, new Vector3(-80, 0, 0));
                position.method = UITweener.Method.Linear;
                EventDelegate.Add(position.onFinished, delegate() 
                {
                    // The container fades over 0.35 s after 0.21 s, is destroyed, and then
                    // NextAnimate starts.
                    TweenAlpha alpha = TweenAlpha.Begin(mContainer, 0.35f, 0.0f);
                    alpha.delay = 0.30f * TimeScale;
                    EventDelegate.Add(alpha.onFinished, delegate()
                    {
                        Destroy(mContainer);

                        NextAnimate();

                    }, true);
                }, true);

                // Name pops start alongside the drift. Each name scales from 4x to 1x over 0.21 s
                // with a delay of 0.14 s per index, and the loop stops at the first inactive name.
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

                    TweenAlpha alpha = TweenAlpha.Begin(mNames[i].gameObject, 0.05f * TimeScale, 1.0f);
                    alpha.delay = 0.20f * TimeScale * i;
                } 
            }, true);
        }, true);
    }

    private void NextAnimate()
    {
        mImage2.gameObject.SetActive(true);
        mImage2.transform.localPosition = new Vector3(-140, 0, 0);

        TweenAlpha alpha = TweenAlpha.Begin(mImage2.gameObject, 0.35f, 1.0f);
        alpha.from = 0.0f;

        EventDelegate.Add(alpha.onFinished, delegate()
        {
            // The shadow is a copy of Image2 placed under the same parent at its scale and
            // position. After 0.07 s it fades from 0.8 to 0 and doubles in size over 0.49 s, and
            // it is destroyed when the scale ends.
            GameObject shadow = GameObject.Instantiate(mImage2.gameObject) as GameObject;
            shadow.transform.parent = mImage2.transform.parent;
            shadow.transform.localScale = mImage2.transform.localScale;
            shadow.transform.localPosition = mImage2.transform.localPosition;
            alpha = TweenAlpha.Begin(shadow, 0.35f * 1.4f, 0f);
            alpha.delay = 0.1f * 0.7f;
            alpha.from = 0.8f;

            TweenScale scale = TweenScale.Begin(shadow, 0.35f * 1.4f, new Vector3(2.0f, 2.0f, 1.0f));
            scale.delay = 0.1f * 0.7f;
            scale.method = UITweener.Method.EaseOut;
            EventDelegate.Add(scale.onFinished, delegate() 
            {
                Destroy(shadow);
            }, true);

            // Runs 0.21 s after Image2 has faded in, overlapping the shadow. It starts a shake
            // that lasts until EndShake below and launches the tracker, which fades in within
            // 0.035 s and flies from the centre to x = 1060 over 0.49 s.
            UIDelayCall.Begin(mImage2.gameObject, 0.30f * TimeScale, delegate()
            {
                AudioManager.GetInstance().PlaySound(AudioCategory.Battle, "240014");

                mShaker.StartShake(BattleSceneShaker.Type.Horizontal, 1, 4);
                
                mTracker.SetActive(true);
                alpha = TweenAlpha.Begin(mTracker, 0.05f * TimeScale, 1.0f);
                alpha.from = 0.0f;

                TweenPosition position = TweenPosition.Begin(mTracker, 0.7f * TimeScale, new Vector3(1060, 0, 0));
                position.from = Vector3.zero;
                EventDelegate.Add(position.onFinished, delegate()
                {
                    // Image2 vanishes over 0.035 s before the tracker's second pass, from -350 to
                    // 1060 over 0.7 s after a 0.14 s delay.
                    alpha = TweenAlpha.Begin(mImage2.gameObject, 0.05f * TimeScale, 0.0f);
                    EventDelegate.Add(alpha.onFinished, delegate()
                    {
                        position = TweenPosition.Begin(mTracker, TimeScale, new Vector3(1060, 0, 0));
                        position.delay = 0.2f * TimeScale;
                        position.from = new Vector3(-350, 0, 0);
                        EventDelegate.Add(position.onFinished, delegate()
                        {
                            // The monster slides in from x = 640 over 0.21 s. The tracker waits
                            // 0.21 s and moves from -400 to 360 to reach the monster as it stops.
                            mMonster.SetActive(true);
                            position = TweenPosition.Begin(mMonster, 0.30f * TimeScale, Vector3.zero);
                            position.from = new Vector3(640, 0, 0);
                            position.method = UITweener.Method.EaseOut;

                            position = TweenPosition.Begin(mTracker, 0.30f * TimeScale, new Vector3(360, 0, 0));
                            position.from = new Vector3(-400, 0, 0);
                            position.delay = 0.30f * TimeScale;
                            EventDelegate.Add(position.onFinished, delegate()
                            {
                                AudioManager.GetInstance().PlaySound(AudioCategory.Battle, "240013");

                                // First hit: the injurer appears, and every active monster texture
                                // is tilted 35 degrees, tinted red and shaken. Textures hidden by
                                // CommitData are left out because the inactive flag is not passed,
                                // and each remaining texture needs a GuideShaker or the call
                                // throws.
                                mInjurer.SetActive(true);

                                UITexture[] textures = mMonster.GetComponentsInChildren<UITexture>();
                                for (int i = 0; i < textures.Length; ++i)
                                {
                                    textures[i].transform.localRotation = Quaternion.Euler(0, 0, 35);
                                    textures[i].color = Color.red;

                                    GuideShaker shaker = textures[i].GetComponent<GuideShaker>();
                                    shaker.Shake(0f, TimeScale);
                                }

                                // The monster rises to y = 50 over 0.7 s, while the injurer holds
                                // for 0.7 s and then fades over 0.035 s.
                                position = TweenPosition.Begin(mMonster, TimeScale, Vector3.up * 50);
                                alpha = TweenAlpha.Begin(mInjurer, 0.05f * TimeScale, 0f);
                                alpha.delay = TimeScale;
                                EventDelegate.Add(alpha.onFinished, delegate()
                                {
                                    // Only the tint is reset here; the 35 degree tilt stays
                                    // through the explosion phase.
                                    for (int i = 0; i < textures.Length; ++i)
                                    {
                                        textures[i].color = Color.white;
                                    }

                                    // Ends the shake begun when the tracker launched, fades the
                                    // tracker over 0.14 s and drops the monster back to 0 over
                                    // 0.14 s.
                                    mShaker.EndShake();
                                    alpha = TweenAlpha.Begin(mTracker, 0.2f * TimeScale, 0f);
                                    position = TweenPosition.Begin(mMonster, 0.2f * TimeScale, new Vector3(0, 0, 0));
                                    EventDelegate.Add(position.onFinished, delegate()
                                    {
                                        AudioManager.GetInstance().PlaySound(AudioCategory.Battle, "240009");

                                        mExploder.SetActive(true);

                                        mShaker.StartShake(BattleSceneShaker.Type.Horizontal, 1, 4);
                                        GameObject exploder = UnityHelper.GetObject(mMonster, "Exploder");
                                        exploder.SetActive(true);
                                        bool stop = false;
                                        // explode is declared as null first so the lambda can call
                                        // itself from inside part.onFinished. Each call schedules
                                        // one part to restart.
                                        EventHandler explode = null;
                                        explode = (object arg) =>
                                        {
                                            // The random delay, 10 to 50 hundredths, is scaled by
                                            // 0.7, so 30 gives 30 / 100 * 0.7 = 0.21 s. Dividing
                                            // by 100f keeps the int division from truncating to 0.
                                            int delay = NGUITools.RandomRange(10, 50);
                                            UpdateManager.GetInstance().DelayCall(new VoidEventHandler(delegate()
                                            {
                                                // Every pending call captures stop, so once it is
                                                // set no part restarts, including calls already
                                                // queued.
                                                if (!stop)
                                                {
                                                    UIMovableSpriteAnimation part = (arg as UIMovableSpriteAnimation);
                                                    Vector3 point = new Vector3();
                                                    // Each restart puts the part at a random spot within
                                                    // x -220..220 and y -150..150 and rewinds it. It
                                                    // also replaces the part's onFinished, so the part
                                                    // hides and loops back through explode.
                                                    point.x = NGUITools.RandomRange(-220, 220);
                                                    point.y = NGUITools.RandomRange(-150, 150);
                                                    part.ResetToBeginning();
                                                    part.transform.localPosition = point;
                                                    part.onFinished = delegate()
                                                    {
                                                        part.gameObject.SetActive(false);
                                                        explode(part);
                                                    };
                                                    part.gameObject.SetActive(true);
                                                }
                                            }), delay / 100f * 0.70f);
                                        };

                                        // The true flag picks up parts that start inactive. Every
                                        // part enters the loop with its own random delay.
                                        UIMovableSpriteAnimation[] parts = exploder.GetComponentsInChildren<UIMovableSpriteAnimation>(true);
                                        for (int i = 0; i < parts.Length; ++i)
                                        {
                                            explode(parts[i]);
                                        }

                                        // Tints the textures red again and shakes them for 1.05 s,
                                        // while the monster rises to y = 100 over the same 1.05 s.
                                        for (int i = 0; i < textures.Length; ++i)
                                        {
                                            textures[i].color = Color.red;

                                            GuideShaker shaker = textures[i].GetComponent<GuideShaker>();
                                            shaker.Shake(0f, TimeScale * 1.5f);
                                        }

                                        position = TweenPosition.Begin(mMonster, TimeScale * 1.5f, Vector3.up * 100);
                                        EventDelegate.Add(position.onFinished, delegate()
                                        {
                                            // Stops further part restarts before the closing 0.35
                                            // s fade. When the fade ends the object is destroyed
                                            // and onFinished is called.
                                            stop = true;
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
            });
        }, true);
    }
}
