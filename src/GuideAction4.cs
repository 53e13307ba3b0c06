/*
 * Plays a scripted battle guide sequence in which a hero image dashes across the screen, trailed
 * by two fainter copies, and hits a monster panel showing the selected heroes. Start, CommitData
 * and StartAnimate fill the panel, fade the object in and run the title card and staggered name
 * reveal. NextAnimate then chains the dash, the monster's entrance, four shadows flying outward,
 * two rounds of red shaking textures with scene shakes, and the injurer effect. Each stage is
 * started from a tween's onFinished or a UIDelayCall, and the closing fade destroys the object
 * before calling onFinished.
 */
using UnityEngine;

using System;

public class GuideAction4 : UIScriptBehaviour
{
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
    /// These include inactive textures, giving one slot per hero texture in the prefab.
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
        // Slot i gets the body image of hero i. Slots without a hero are hidden, and extra heroes
        // are ignored.
        var heroes = mData as BattleActionValue[];
        for (int i = 0; i < mTextures.Length; ++i) {
            if (i < heroes.Length) {
                var hero = XmlModel.Get<XmlHero>(heroes[i].hero_id);
                mTextures[i].mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));
            } else {
                mTextures[i].gameObject.SetActive(false);
            }
        }

        var fade = TweenAlpha.Begin(gameObject, 0.35F, 1F);
        fade.from = 0F;
        // StartAnimate runs once, after the 0.35 s fade-in.
        EventDelegate.Add(fade.onFinished, StartAnimate, true);
    }

    void StartAnimate()
    {
        var pos = TweenPosition.Begin(mLight.gameObject, 0.14F * 3F / 2F, Vector3.zero);
        pos.from = new Vector3(-640F, 0, 0);
        pos.method = UITweener.Method.EaseOut;
        EventDelegate.Add(pos.onFinished, delegate {
            pos = TweenPosition.Begin(mImage1.gameObject, 0.14F * 3F / 2F, Vector3.zero);
            pos.from = new Vector3(-640F, 0, 0);
            pos.method = UITweener.Method.EaseOut;
            EventDelegate.Add(pos.onFinished, delegate {
                // The 0.21 s slide-in is followed by a 0.7 s linear drift to x = -80; the
                // container then fades and is destroyed before NextAnimate.
                pos = TweenPosition.Begin(mImage1.gameObject, TimeScale, new Vector3(-80, 0, 0));
                pos.method = UITweener.Method.Linear;
                EventDelegate.Add(pos.onFinished, delegate {
                    var fade2 = TweenAlpha.Begin(mContainer, 0.35F, 0);
                    fade2.delay = 0.14F * 3F / 2F;
                    EventDelegate.Add(fade2.onFinished, delegate {
                        Destroy(mContainer);
                        NextAnimate();
                    }, true);
                }, true);

                // Names appear 0.14 s apart, each shrinking from 4× over 0.21 s. The loop halts at
                // the first inactive sprite.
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
        // Image2 starts at x = -140 and fades in over 0.35 s; the dash is chained from that fade.
        mImage2.transform.localPosition = new Vector3(-140, 0, 0);
        var fade = TweenAlpha.Begin(mImage2.gameObject, 0.35F, 1F);
        fade.from = 0F;
        
        EventDelegate.Add(fade.onFinished, delegate {
            AudioManager.GetInstance().PlaySound("Battle", "230037");
            // dash
            var pos = TweenPosition.Begin(mImage2.gameObject, 0.14F, new Vector3(-180, 0, 0));
            pos.method = UITweener.Method.EaseIn;
            EventDelegate.Add(pos.onFinished, delegate {
                // Reparenting through transform.parent keeps the world scale, so localScale is
                // reset to one. Each copy starts where Image2 now stands.
                var dash = Instantiate(mImage2.gameObject) as GameObject;
                dash.transform.parent = transform;
                dash.transform.localScale = Vector3.one;
                dash.transform.localPosition = mImage2.transform.localPosition;
                var dashTexture = dash.GetComponent<UITexture>();
                dashTexture.alpha = 0.6F;
                dashTexture.depth = 14;
                // The first copy (alpha 0.6, depth 14) follows 0.105 s behind Image2. Image2
                // itself leaves at once, and all three reach x = 550 in 0.42 s.
                pos = TweenPosition.Begin(dash, 0.14F * 3F, new Vector3(550F, 0, 0));
                pos.delay = 0.14F * 3F / 4F;

                dash = Instantiate(mImage2.gameObject) as GameObject;
                dash.transform.parent = transform;
                dash.transform.localScale = Vector3.one;
                dash.transform.localPosition = mImage2.transform.localPosition;
                pos = TweenPosition.Begin(mImage2.gameObject, 0.14F * 3F, new Vector3(550F, 0, 0));
                dashTexture = dash.GetComponent<UITexture>();
                // The second copy is fainter and drawn below the first, trailing by 0.21 s.
                dashTexture.alpha = 0.3F;
                dashTexture.depth = 13;
                pos = TweenPosition.Begin(dash, 0.14F * 3F, new Vector3(550F, 0, 0));
                pos.delay = 0.14F * 3F / 2F;
                // pos now holds the second copy's tween, so the monster enters only after the last
                // copy arrives, 0.63 s after the dash starts.
                EventDelegate.Add(pos.onFinished, delegate {
                    mMonster.SetActive(true);
                    pos = TweenPosition.Begin(mMonster, 0.14F * 3F / 2F, Vector3.zero);
                    pos.from = new Vector3(640F, 0, 0);
                    pos.method = UITweener.Method.EaseOut;

                    EventDelegate.Add(pos.onFinished, delegate {
                        AudioManager.GetInstance().PlaySound("Battle", "240011");

                        var shadow1 = UnityHelper.GetObject(transform, "Shadow1");
                        var shadow2 = UnityHelper.GetObject(transform, "Shadow2");
                        var shadow3 = UnityHelper.GetObject(transform, "Shadow3");
                        var shadow4 = UnityHelper.GetObject(transform, "Shadow4");
                        // Each shadow flies to a corner beyond the screen edge. For example, with
                        // RealHeight 640, p is 820, so shadow1 moves to (800, 820).
                        var p = Config.RealHeight / 2F + 500F;
                        pos = TweenPosition.Begin(shadow1, 0.35F, new Vector3(400 * 2, p, 0));
                        pos = TweenPosition.Begin(shadow2, 0.35F, new Vector3(-400 * 2, p, 0));
                        pos = TweenPosition.Begin(shadow3, 0.35F, new Vector3(400 * 2, -p, 0));
                        pos = TweenPosition.Begin(shadow4, 0.35F, new Vector3(-400 * 2, -p, 0));

                        UIDelayCall.Begin(gameObject, 0.14F, delegate {
                            AudioManager.GetInstance().PlaySound("Battle", "230035");

                            // Only active textures are found, so slots hidden in CommitData stay
                            // untouched. The first hit tilts them 35°, tints them red and shakes
                            // them for 0.14 s.
                            var textures = mMonster.GetComponentsInChildren<UITexture>();
                            for (int i = 0; i < textures.Length; ++i) {
                                textures[i].transform.localRotation = Quaternion.Euler(0F, 0F, 35F);
                                textures[i].color = Color.red;
                                var shaker = textures[i].GetComponent<GuideShaker>();
                                shaker.Shake(0F, 0.14F);
                            }
                            // 0.35 s later the monster rises to y = 100 over 0.49 s (TimeScale
                            // squared). The textures and the scene shake for the same 0.49 s.
                            UIDelayCall.Begin(gameObject, 0.35F, delegate {
                                mTracker.SetActive(true);
                                pos = TweenPosition.Begin(mMonster, TimeScale * TimeScale, new Vector3(0F, 100F, 0F));
                                for (int i = 0; i < textures.Length; ++i) {
                                    textures[i].transform.localRotation = Quaternion.Euler(0F, 0F, 35F);
                                    textures[i].color = Color.red;
                                    var shaker = textures[i].GetComponent<GuideShaker>();
                                    shaker.Shake(0F, TimeScale * TimeScale);
                                }
                                mShaker.Shake(TimeScale * TimeScale, BattleSceneShaker.Type.Horizontal);

                                // After 0.56 s the injurer effect appears with a 0.7 s scene
                                // shake, and the closing 0.35 s fade starts once that shake ends.
                                UIDelayCall.Begin(gameObject, 0.14F * 4F, delegate {
                                    mInjurer.SetActive(true);

                                    mShaker.Shake(TimeScale, BattleSceneShaker.Type.Horizontal);
                                    UIDelayCall.Begin(gameObject, TimeScale, delegate {
                                        fade = TweenAlpha.Begin(gameObject, 0.35F, 0F);
                                        EventDelegate.Add(fade.onFinished, delegate {
                                            // Destroying the object also removes the dash copies,
                                            // which were parented under it.
                                            Destroy(gameObject);
                                            onFinished();
                                        });
                                    });
                                });
                            });
                        });
                    }, true);
                }, true);
            }, true);
        }, true);
    }
}
