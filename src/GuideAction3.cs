/*
 * Plays a scripted battle guide sequence. First it shows the chosen heroes on a monster panel and
 * fades the object in. Then it slides in a title card and staggered name sprites, followed by a
 * second image, an arrow and an animated skill effect. It ends with looping explosions, red
 * shaking hero textures and a horizontal scene shake. Start caches child objects by name, and
 * CommitData fills the textures and starts the chain. Each later stage is hooked to the previous
 * tween's onFinished, so the stages run strictly in order, and the object destroys itself before
 * calling onFinished.
 */
using UnityEngine;

using System;

public class GuideAction3 : UIScriptBehaviour
{
    /// <summary>
    /// Used as a duration in seconds: it sets the linear drift of Image1 and the delay before the
    /// looping tracker fades out.
    /// </summary>
    const float TimeScale = 0.7f;

    private BattleSceneShaker mShaker;
    private GameObject mContainer;
    private UISprite mLight;
    private UISprite mImage1;
    private UISprite[] mNames;
    private UITexture mImage2;
    private GameObject mTracker;
    private GameObject mMonster;
    private GameObject mInjurer;
    /// <summary>
    /// Inactive textures under Monster are included, so the number of hero slots comes from the
    /// prefab. CommitData fills or hides these slots by index.
    /// </summary>
    private UITexture[] mTextures;

    public EventDelegate.Callback onFinished;
    
    protected override void Start()
    {
        mShaker = GetComponent<BattleSceneShaker>();
        mContainer = UnityHelper.GetObject(transform, "Container");
        mLight = UnityHelper.GetSprite(mContainer, "Light");
        mImage1 = UnityHelper.GetSprite(mContainer, "Image1");
        var names = UnityHelper.GetObject(mContainer, "Names");
        mNames = names.GetComponentsInChildren<UISprite>();
        mImage2 = UnityHelper.Get<UITexture>(transform, "Image2");
        mTracker = UnityHelper.GetObject(transform, "Tracker");
        mMonster = UnityHelper.GetObject(transform, "Monster");
        mInjurer = UnityHelper.GetObject(mMonster, "Injurer");
        mTextures = mMonster.GetComponentsInChildren<UITexture>(true);
        base.Start();
    }

    protected override void CommitData()
    {
        // Texture slot i shows hero i. For example, with 3 slots and 2 heroes, slots 0 and 1 get
        // body images and slot 2 is hidden; heroes beyond the slot count are never shown.
        var heroes = mData as BattleActionValue[];
        for (int i = 0; i < mTextures.Length; ++i) {
            if (i < heroes.Length) {
                var hero = XmlModel.Get<XmlHero>(heroes[i].hero_id);
                mTextures[i].mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));
            } else {
                mTextures[i].gameObject.SetActive(false);
            }
        }

        // The whole object fades in over 0.35 s. The trailing true registers StartAnimate as a
        // one-shot listener.
        var fade = TweenAlpha.Begin(gameObject, 0.35F, 1F);
        fade.from = 0F;
        EventDelegate.Add(fade.onFinished, StartAnimate, true);
    }

    void StartAnimate()
    {
        // 0.14F * 3F / 2F is 0.21 s, the short step used throughout. The captured pos is
        // reassigned in each callback, so it always names the tween just started when the next
        // listener is attached.
        var pos = TweenPosition.Begin(mLight.gameObject, 0.14F * 3F / 2F, Vector3.zero);
        pos.from = new Vector3(-640F, 0, 0);
        pos.method = UITweener.Method.EaseOut;
        EventDelegate.Add(pos.onFinished, delegate {
            pos = TweenPosition.Begin(mImage1.gameObject, 0.14F * 3F / 2F, Vector3.zero);
            pos.from = new Vector3(-640F, 0, 0);
            pos.method = UITweener.Method.EaseOut;
            EventDelegate.Add(pos.onFinished, delegate {
                // After sliding in, Image1 keeps drifting linearly to x = -80 for 0.7 s while the
                // names appear.
                pos = TweenPosition.Begin(mImage1.gameObject, TimeScale, new Vector3(-80, 0, 0));
                pos.method = UITweener.Method.Linear;
                EventDelegate.Add(pos.onFinished, delegate {
                    // Once the drift ends, the container waits 0.21 s, fades out over 0.35 s, and
                    // is destroyed before NextAnimate runs.
                    var fade2 = TweenAlpha.Begin(mContainer, 0.35F, 0);
                    fade2.delay = 0.14F * 3F / 2F;
                    EventDelegate.Add(fade2.onFinished, delegate {
                        Destroy(mContainer);
                        NextAnimate();
                    }, true);
                }, true);

                // Sprite i starts 0.14·i s late, shrinking from 4× to normal size over 0.21 s
                // while its alpha snaps to 1 in 0.035 s. The loop stops at the first inactive
                // sprite, skipping every sprite after it.
                for (int i = 0; i < mNames.Length; ++i) {
                    if (!mNames[i].gameObject.activeSelf) break;
                    var s = TweenScale.Begin(mNames[i].gameObject, 0.14F * 3F / 2F, Vector3.one);
                    s.from = new Vector3(4, 4, 1);
                    s.delay = 0.14F * (float)i;
                    s.method = UITweener.Method.EaseInOut;
                    var f2 = TweenAlpha.Begin(mNames[i].gameObject, 0.035F, 1F);
                    f2.delay = 0.14F * (float)i;
                }
            }, true);
        }, true);
    }

    void NextAnimate()
    {
        mImage2.gameObject.SetActive(true);
        mImage2.transform.localPosition = new Vector3(-140, 0, 0);
        var fade = TweenAlpha.Begin(mImage2.gameObject, 0.35F, 1F);
        fade.from = 0F;

        EventDelegate.Add(fade.onFinished, delegate {
            AudioManager.GetInstance().PlaySound("Battle", "250003");
            // show arrow
            var arrow = UnityHelper.GetObject(transform, "Image3");
            arrow.SetActive(true);
            fade = TweenAlpha.Begin(arrow, 0.35F, 1F);
            fade.from = 0F;
            // Image2 grows to 1.3× while fading out and is destroyed when the scale tween ends.
            // The arrow's fade-in keeps running even though fade is reassigned.
            fade = TweenAlpha.Begin(mImage2.gameObject, 0.35F, 0F);
            EventDelegate.Add(TweenScale.Begin(mImage2.gameObject, 0.35F, new Vector3(1.3F, 1.3F, 1F)).onFinished, delegate {
                Destroy(mImage2.gameObject);
            }, true);
            // hero skill picture
            mTracker.SetActive(true);
            var pos = TweenPosition.Begin(mTracker, 0.14F * 3F / 2F, new Vector3(45F, 0F, 0F));
            pos.from = new Vector3(-400F, 0F, 0F);
            pos.method = UITweener.Method.EaseOut;

            // Frame event 9 fires once because it clears itself. It stops the first pass and
            // flashes the arrow and tracker out in 0.035 s.
            var anim = mTracker.GetComponentInChildren<UIAnimation>();
            anim.RebuildSpriteList();
            anim.AddEvent(9, delegate {
                anim.ClearFrameEvent();
                anim.enabled = false;
                fade = TweenAlpha.Begin(arrow, 0.035F, 0F);
                fade = TweenAlpha.Begin(mTracker, 0.035F, 0F);
                EventDelegate.Add(fade.onFinished, delegate {
                    // The tracker returns at 1.8× scale, sliding from x = -1185 to -460 in 0.14 s
                    // after a 0.14 s delay.
                    mTracker.transform.localScale = new Vector3(1.8F, 1.8F, 1F);
                    pos = TweenPosition.Begin(mTracker, 0.14F, new Vector3(-460F, 0F, 0F));
                    pos.from = new Vector3(-1185F, 0F, 0F);
                    pos.delay = 0.14F;
                    fade = TweenAlpha.Begin(mTracker, 0.035F, 1F);
                    fade.delay = 0.14F;
                    EventDelegate.Add(fade.onFinished, delegate {
                        // The second RemoveRange works on the already shortened list, so together
                        // the two calls drop original frames 0–4 and 10–12. With 16 frames, the
                        // loop plays originals 5–9 and 13–15. The list needs at least 13 names.
                        anim.SpriteNames.RemoveRange(0, 5);
                        anim.SpriteNames.RemoveRange(5, 3);
                        anim.loop = true;
                        anim.isPlay = true;
                        anim.enabled = true;
                        fade = TweenAlpha.Begin(mTracker, 0.035F, 0F);
                        fade.delay = TimeScale;
                        EventDelegate.Add(fade.onFinished, delegate {
                            mMonster.SetActive(true);
                            // The monster enters from the right while the tracker repeats its
                            // fade-in and slide after 0.21 s; the impact starts when that slide
                            // ends.
                            pos = TweenPosition.Begin(mMonster, 0.14F * 3F / 2F, Vector3.zero);
                            pos.from = new Vector3(640F, 0, 0);
                            pos.method = UITweener.Method.EaseOut;

                            fade = TweenAlpha.Begin(mTracker, 0.035F, 1F);
                            fade.delay = 0.14F * 3F / 2F;
                            pos = TweenPosition.Begin(mTracker, 0.14F, new Vector3(-460F, 0F, 0F));
                            pos.from = new Vector3(-1185F, 0F, 0F);
                            pos.delay = 0.14F * 3F / 2F;
                            EventDelegate.Add(pos.onFinished, delegate {
                                AudioManager.GetInstance().PlaySound("Battle", "230055");
                                bool stop = false;
                                // explode is declared as null first so the lambda can call itself
                                // through the variable.
                                var explode = null as EventHandler;
                                explode = new EventHandler((arg) => {
                                    // t/100×0.7 gives the wait before each burst, so t = 10 waits
                                    // 0.07 s and t = 50 waits 0.35 s. The burst restarts at a
                                    // random point within ±160 by ±120, then hides itself and
                                    // calls explode again.
                                    int t = NGUITools.RandomRange(10, 50);
                                    UpdateManager.GetInstance().DelayCall(delegate {
                                        // stop is shared by every burst. Once the final fade sets
                                        // it, pending calls do nothing and the loop ends.
                                        if (!stop) {
                                            var anim2 = arg as UIMovableSpriteAnimation;
                                            var p = new Vector3();
                                            p.x = NGUITools.RandomRange(-160, 160);
                                            p.y = NGUITools.RandomRange(-120, 120);
                                            anim2.ResetToBeginning();
                                            anim2.transform.localPosition = p;
                                            anim2.onFinished = delegate {
                                                anim2.gameObject.SetActive(false);
                                                explode(anim2);
                                            };
                                            anim2.gameObject.SetActive(true);
                                        }
                                    }, t / 100.0f * 0.7F);
                                });
                                // Each injurer animation, inactive ones included, drops its first
                                // 8 frame names and starts its own burst loop. Because every
                                // loop's first step is delayed, activating the parent afterwards
                                // still comes before any burst is shown.
                                var injurers = mInjurer.GetComponentsInChildren<UIAnimation>(true);
                                for (int i = 0; i < injurers.Length; ++i) {
                                    injurers[i].RebuildSpriteList();
                                    injurers[i].SpriteNames.RemoveRange(0, 8);
                                    explode(injurers[i]);
                                }
                                mInjurer.SetActive(true);

                                // Only active textures are found here, so slots hidden in
                                // CommitData are not rotated or shaken.
                                var textures = mMonster.GetComponentsInChildren<UITexture>();
                                for (int i = 0; i < textures.Length; ++i) {
                                    textures[i].transform.localRotation = Quaternion.Euler(0F, 0F, 35F);
                                    textures[i].color = Color.red;
                                    var shaker = textures[i].GetComponent<GuideShaker>();
                                    shaker.Shake(0F, 1.05F);
                                }
                                mShaker.Shake(1.05F, BattleSceneShaker.Type.Horizontal);
                                // This delay matches the 1.05 s shakes, so the closing fade begins
                                // as the shaking stops.
                                UIDelayCall.Begin(gameObject, 1.05F, delegate {
                                    fade = TweenAlpha.Begin(gameObject, 0.35F, 0F);
                                    EventDelegate.Add(fade.onFinished, delegate {
                                        stop = true;
                                        Destroy(gameObject);
                                        onFinished();
                                    });
                                });
                            }, true);
                        }, true);
                    }, true);
                }, true);
            });
        }, true);
    }
}
