/*
 * Plays a scripted guide sequence as a chain of NGUI tweens and delayed calls, then destroys
 * itself and calls onFinished. Start caches the child objects once. CommitData, run with mData
 * holding a BattleActionValue array, loads hero body textures into the monster and fades the whole
 * object in. The end of that fade triggers StartAnimate, whose banner and name intro ends by
 * destroying the container and calling NextAnimate. NextAnimate then drives Image2, the Tracker
 * sweeps, the monster hit and a randomised particle burst, each stage starting from the previous
 * stage's finish callback or a fixed delay.
 */
using UnityEngine;

/// <summary>
/// 战神帮帮忙
/// </summary>
public class GuideAction5 : UIScriptBehaviour
{
    /// <summary>
    /// Shared timing factor: the Image1 drift lasts 0.7 s, the Image2 echo lasts 0.7 × 0.7 = 0.49
    /// s, and particle respawn waits are scaled by it.
    /// </summary>
    private const float TimeScale = 0.7f;

    private GameObject mContainer;

    private UISprite mLight;
    private UISprite mImage1;
    private UISprite[] mNames;
    private UITexture mImage2;

    private GameObject mTracker;
    private GameObject mMonster;
    private GameObject mExploder;
    private GameObject mInjurer;

    private UITexture[] mTextures;

    /// <summary>
    /// This is called directly once the closing fade ends, so it must be assigned before the
    /// sequence reaches that point.
    /// </summary>
    public EventDelegate.Callback onFinished;
    
    protected override void Start()
    {
        mContainer = UnityHelper.GetObject(transform, "Container");

        mLight = UnityHelper.GetSprite(mContainer, "Light");
        mImage1 = UnityHelper.GetSprite(mContainer, "Image1");
        
        var names = UnityHelper.GetObject(mContainer, "Names");
        mNames = names.GetComponentsInChildren<UISprite>();

        mImage2 = UnityHelper.Get<UITexture>(transform, "Image2");

        mTracker = UnityHelper.GetObject(transform, "Tracker");
        mMonster = UnityHelper.GetObject(transform, "Monster");
        mExploder = UnityHelper.GetObject(transform, "Exploder");
        mInjurer = UnityHelper.GetObject(mMonster, "Injurer");

        // Passing true includes textures on inactive objects, so CommitData's index mapping covers
        // every texture under Monster.
        mTextures = mMonster.GetComponentsInChildren<UITexture>(true);

        base.Start();
    }

    protected override void CommitData()
    {
        // Texture i gets the body image of action i's hero. With 2 actions and 3 textures,
        // textures 0 and 1 are loaded and texture 2 is hidden; actions beyond the texture count
        // are ignored.
        var actions = (BattleActionValue[])mData;

        for (int i = 0; i < mTextures.Length; i++)
        {
            if (i < actions.Length)
            {
                var hero = XmlModel.Get<XmlHero>(actions[i].hero_id);
                mTextures[i].mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));
            }
            else
            {
                mTextures[i].gameObject.SetActive(false);
            }
        }

        // The closing fade reuses this object's TweenAlpha, so the true (one-shot) flag keeps
        // StartAnimate from running a second time when that fade ends.
        var tweenAlpha = TweenAlpha.Begin(gameObject, 0.35f, 1.0f);
        tweenAlpha.from = 0;
        EventDelegate.Add(tweenAlpha.onFinished, StartAnimate, true);
    }

    private void StartAnimate()
    {
        var tweenPosition = TweenPosition.Begin(mLight.gameObject, 0.21f, Vector3.zero);
        tweenPosition.from = new Vector3(-640, 0, 0);
        tweenPosition.method = UITweener.Method.EaseOut;

        EventDelegate.Add(tweenPosition.onFinished, () =>
        {
            tweenPosition = TweenPosition.Begin(mImage1.gameObject, 0.21f, Vector3.zero);
            tweenPosition.from = new Vector3(-640, 0, 0);
            tweenPosition.method = UITweener.Method.EaseOut;

            EventDelegate.Add(tweenPosition.onFinished, () =>
            {
                // This second Begin on Image1 reuses the same TweenPosition component, so the
                // slide-in handler had to be one-shot to avoid firing again after this linear 0.7
                // s drift to x = -80.
                tweenPosition = TweenPosition.Begin(mImage1.gameObject, TimeScale, new Vector3(-80, 0, 0));
                tweenPosition.method = UITweener.Method.Linear;

                EventDelegate.Add(tweenPosition.onFinished, () =>
                {
                    // The container is destroyed before NextAnimate runs, so mLight, mImage1 and
                    // mNames point at destroyed objects from then on.
                    var tweenAlpha = TweenAlpha.Begin(mContainer, 0.35f, 0.0f);
                    tweenAlpha.delay = 0.21f;
                    EventDelegate.Add(tweenAlpha.onFinished, () =>
                    {
                        GameObject.Destroy(mContainer);
                        NextAnimate();
                    }, true);
                }, true);

                // Names pop in during the drift: each scales from 4× to 1× in 0.21 s and its alpha
                // snaps to 1, staggered 0.14 s per index (0, 0.14, 0.28 s for three). The loop
                // stops at the first inactive name, so any active names after it are not animated.
                for (int i = 0; i < mNames.Length; i++)
                {
                    if (!mNames[i].gameObject.activeSelf) break;
                    var tweenScale = TweenScale.Begin(mNames[i].gameObject, 0.21f, Vector3.one);
                    tweenScale.from = new Vector3(4, 4, 1);
                    tweenScale.delay = 0.14f * i;
                    tweenScale.method = UITweener.Method.EaseInOut;

                    var tweenAlpha = TweenAlpha.Begin(mNames[i].gameObject, 0.035f, 1.0f);
                    tweenAlpha.delay = 0.14f * i;
                }
            }, true);
        }, true);
    }

    private void NextAnimate()
    {
        mImage2.gameObject.SetActive(true);
        
        mImage2.transform.localPosition = new Vector3(-140, 0, 0);
        var tweenAlpha = TweenAlpha.Begin(mImage2.gameObject, 0.35f, 1.0f);
        tweenAlpha.from = 0;

        EventDelegate.Add(tweenAlpha.onFinished, () =>
        {
            // The copy sits under the same parent at the same scale and position as an echo. After
            // 0.07 s it fades from 0.8 to 0 and grows to 2× over 0.49 s, and it destroys itself
            // when the scale tween ends.
            var shadow = Instantiate(mImage2.gameObject) as GameObject;
            shadow.transform.parent = mImage2.transform.parent;
            shadow.transform.localScale = mImage2.transform.localScale;
            shadow.transform.localPosition = mImage2.transform.localPosition;

            tweenAlpha = TweenAlpha.Begin(shadow, TimeScale * TimeScale, 0);
            tweenAlpha.delay = 0.07f;
            tweenAlpha.from = 0.8f;

            var tweenScale = TweenScale.Begin(shadow, TimeScale * TimeScale, new Vector3(2, 2, 1));
            tweenScale.delay = 0.07f;
            tweenScale.method = UITweener.Method.EaseOut;
            EventDelegate.Add(tweenScale.onFinished, () => { Destroy(shadow); }, true);

            UIDelayCall.Begin(mImage2.gameObject, 0.21f, () =>
            {
                var light = UnityHelper.GetObject(mImage2, "130006");
                light.SetActive(true);

                UIDelayCall.Begin(gameObject, 0.07f, () =>
                {
                    AudioManager.GetInstance().PlaySound("Battle", "240016", 1.0f);

                    // The Tracker makes three passes. It moves to x = 490 in 0.21 s. With Image2
                    // faded out, it jumps to -565 and, after 0.14 s, moves to -45. After another
                    // 0.21 s it returns to 490.
                    mTracker.SetActive(true);
                    tweenAlpha = TweenAlpha.Begin(mTracker, 0.035f, 1);
                    tweenAlpha.from = 0;

                    var tweenPosition = TweenPosition.Begin(mTracker, 0.21f, new Vector3(490, 0, 0));

                    EventDelegate.Add(tweenPosition.onFinished, () =>
                    {
                        tweenAlpha = TweenAlpha.Begin(mImage2.gameObject, 0.035f, 0);
                        tweenPosition = TweenPosition.Begin(mTracker, 0.245f, new Vector3(-45, 0, 0));
                        tweenPosition.from = new Vector3(-565, 0, 0);
                        tweenPosition.delay = 0.14f;

                        EventDelegate.Add(tweenPosition.onFinished, () =>
                        {
                            tweenPosition = TweenPosition.Begin(mTracker, 0.245f, new Vector3(490, 0, 0));
                            tweenPosition.delay = 0.21f;

                            EventDelegate.Add(tweenPosition.onFinished, () =>
                            {
                                mMonster.SetActive(true);
                                tweenPosition = TweenPosition.Begin(mMonster, 0.21f, Vector3.zero);
                                tweenPosition.from = new Vector3(640, 0, 0);
                                tweenPosition.method = UITweener.Method.EaseOut;

                                // The Tracker's last pass overlaps the monster's slide-in and
                                // removes the Tracker for good when it ends.
                                tweenPosition = TweenPosition.Begin(mTracker, 0.49f, new Vector3(490, 0, 0));
                                tweenPosition.from = new Vector3(-565, 0, 0);
                                tweenPosition.delay = 0.21f;
                                EventDelegate.Add(tweenPosition.onFinished, () => { Destroy(mTracker); }, true);

                                UIDelayCall.Begin(gameObject, 0.42f, () =>
                                {
                                    AudioManager.GetInstance().PlaySound("Battle", "230058", 1.0f);

                                    mInjurer.SetActive(true);
                                    tweenPosition = TweenPosition.Begin(mMonster, 0.56f, new Vector3(0, 100, 0));

                                    // Without the includeInactive flag, only active textures are
                                    // found, so those hidden in CommitData are skipped. Each
                                    // texture found needs a GuideShaker.
                                    var textures = mMonster.GetComponentsInChildren<UITexture>();
                                    for (int i = 0; i < textures.Length; i++)
                                    {
                                        textures[i].transform.localRotation = Quaternion.Euler(0, 0, 35);
                                        textures[i].color = Color.red;
                                        var shaker = textures[i].GetComponent<GuideShaker>();
                                        shaker.Shake(0, 1.68f);
                                    }

                                    UIDelayCall.Begin(gameObject, 0.56f, () =>
                                    {
                                        Destroy(mInjurer);

                                        mExploder.SetActive(true);
                                        var explode = UnityHelper.GetObject(mMonster, "Exploder");
                                        explode.SetActive(true);

                                        // Every scheduled respawn captures stop. Once the closing
                                        // timer sets it, pending calls return without showing
                                        // their part, and the cycle ends.
                                        var stop = false;
                                        EventHandler func = null;
                                        // func is declared before it is assigned so the lambda can
                                        // call itself. Each call waits a random 10 to 50
                                        // hundredths scaled by 0.7 (30 gives 0.21 s), then
                                        // restarts the part within x ±180, y ±230. The part's
                                        // finish hides it and calls func again.
                                        func = delegate(object arg)
                                        {
                                            var duration = NGUITools.RandomRange(10, 50);
                                            UpdateManager.GetInstance().DelayCall(() =>
                                            {
                                                if (stop) return;
                                                var part = arg as UIMovableSpriteAnimation;
                                                var pos = new Vector3();
                                                pos.x = NGUITools.RandomRange(-180, 180);
                                                pos.y = NGUITools.RandomRange(-230, 230);
                                                part.ResetToBeginning();
                                                part.transform.localPosition = pos;
                                                // Assignment replaces the previous finish handler,
                                                // so each part has at most one pending respawn.
                                                part.onFinished = () =>
                                                {
                                                    part.gameObject.SetActive(false);
                                                    func(part);
                                                };
                                                part.gameObject.SetActive(true);
                                            }, duration / 100f * TimeScale);
                                        };

                                        var parts = explode.GetComponentsInChildren<UIMovableSpriteAnimation>(true);
                                        for (int i = 0; i < parts.Length; i++)
                                        {
                                            func(parts[i]);
                                        }

                                        // After 1.12 s the respawns stop, the object fades out
                                        // over 0.35 s, and then it is destroyed and onFinished is
                                        // called.
                                        UIDelayCall.Begin(gameObject, 1.12f,
                                            () =>
                                            {
                                                stop = true; tweenAlpha = TweenAlpha.Begin(gameObject, 0.35f, 0);
                                                EventDelegate.Add(tweenAlpha.onFinished, () =>
                                                {
                                                    Destroy(gameObject);
                                                    onFinished();
                                                });
                                            });
                                    });
                                });
                            }, true);
                        }, true);
                    }, true);
                });
            });
        }, true);
    }
}
