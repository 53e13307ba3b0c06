/*
 * Runs another scripted guide sequence built from the same intro and tween chaining. Start caches
 * the child objects and this object's BattleSceneShaker. CommitData loads hero body textures into
 * the monster and fades in, and StartAnimate's banner and name intro ends by destroying the
 * container and calling NextAnimate. NextAnimate shows Image2 with screen shakes, then slides in a
 * monster that shrinks, squashes and shakes. It then plays two UIAnimation children in turn before
 * fading out, destroying the object and calling onFinished.
 */
using UnityEngine;

/// <summary>
/// 战神危机
/// </summary>
public class GuideAction6 : UIScriptBehaviour
{
    private const float TimeScale = 0.7f;

    /// <summary>
    /// Started around Image2's reveal and again on the monster's entry; each StartShake is followed
    /// by an EndShake.
    /// </summary>
    private BattleSceneShaker mShaker;
    
    private GameObject mContainer;

    private UISprite mLight;
    private UISprite mImage1;
    private UISprite[] mNames;
    private UITexture mImage2;

    private GameObject mMonster;
    
    private GameObject mExploder;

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
        
        mMonster = UnityHelper.GetObject(transform, "Monster");
        mExploder = UnityHelper.GetObject(transform, "Exploder");

        mTextures = mMonster.GetComponentsInChildren<UITexture>(true);

        base.Start();
    }

    protected override void CommitData()
    {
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

        var tweenAlpha = TweenAlpha.Begin(gameObject, 0.35f, 1.0f);
        tweenAlpha.from = 0;
        // One-shot, because the closing fade reuses this object's TweenAlpha and would otherwise
        // rerun StartAnimate.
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
                // This reuses Image1's TweenPosition; the slide-in handler being one-shot keeps it
                // from firing again after this 0.7 s drift.
                tweenPosition = TweenPosition.Begin(mImage1.gameObject, TimeScale, new Vector3(-80, 0, 0));
                tweenPosition.method = UITweener.Method.Linear;

                EventDelegate.Add(tweenPosition.onFinished, () =>
                {
                    var tweenAlpha = TweenAlpha.Begin(mContainer, 0.35f, 0.0f);
                    tweenAlpha.delay = 0.21f;
                    EventDelegate.Add(tweenAlpha.onFinished, () =>
                    {
                        GameObject.Destroy(mContainer);
                        NextAnimate();
                    }, true);
                }, true);

                // Staggered 0.14 s per index; the loop stops at the first inactive name.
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
        
        mImage2.transform.localPosition = Vector3.zero;
        var tweenAlpha = TweenAlpha.Begin(mImage2.gameObject, 0.35f, 1.0f);
        tweenAlpha.from = 0;
        EventDelegate.Add(tweenAlpha.onFinished, () =>
        {
            // The shake runs for 0.56 + 0.14 = 0.7 s. Partway through, the sound plays and the
            // 130048 animation appears after RemoveFreames(0, 3). When the shake ends, Image2
            // flies up to y = 790.
            mShaker.StartShake(BattleSceneShaker.Type.Vertical, 1, 4);

            UIDelayCall.Begin(gameObject, 0.56f, () =>
            {
                AudioManager.GetInstance().PlaySound("Battle", "240016", 1.0f);

                var animation = UnityHelper.Get<UIAnimation>(transform, "130048");
                animation.RemoveFreames(0, 3);
                animation.gameObject.SetActive(true);
 
                UIDelayCall.Begin(gameObject, 0.14f, () =>
                {
                     mShaker.EndShake();

                     var tweenPosition = TweenPosition.Begin(mImage2.gameObject, 0.21f, new Vector3(0, 790, 0));
                     tweenPosition.method = UITweener.Method.EaseOut;

                    UIDelayCall.Begin(gameObject, 0.42f, () =>
                    {
                        mMonster.SetActive(true);
                        tweenPosition = TweenPosition.Begin(mMonster, 0.21f, Vector3.zero);
                        tweenPosition.from = new Vector3(640, 0, 0);
                        tweenPosition.method = UITweener.Method.EaseOut;

                        // The shrink to 0.7 × 0.7 starts after a 0.7 s delay and ends at 0.84 s,
                        // before the next Begin at 0.91 s reuses the same TweenScale.
                        mShaker.StartShake(BattleSceneShaker.Type.Vertical, 1, 4);
                        var tweenScale = TweenScale.Begin(mMonster, 0.14f, new Vector3(TimeScale, TimeScale, 1));
                        tweenScale.delay = TimeScale;

                        UIDelayCall.Begin(gameObject, 0.91f, () =>
                        {
                            AudioManager.GetInstance().PlaySound("Battle", "230061", 1.0f);

                            // The reused TweenScale waits 0.28 s, then squashes the monster's
                            // height from 0.7 to 0.35.
                            tweenScale = TweenScale.Begin(mMonster, 0.14f, new Vector3(TimeScale, 0.35f, 1));
                            tweenScale.delay = 0.28f;

                            mShaker.EndShake();
                            // Only active textures are found, so those hidden in CommitData are
                            // skipped. Each one is shaken for 0.7 × 0.07 × 2 × 15 = 1.47 s and
                            // needs a GuideShaker.
                            var textures = mMonster.GetComponentsInChildren<UITexture>();
                            for (int i = 0; i < textures.Length; i++)
                            {
                                textures[i].transform.localRotation = Quaternion.Euler(0, 0, 35);
                                textures[i].color = Color.red;
                                var shaker = textures[i].GetComponent<GuideShaker>();
                                shaker.Shake(0, 0.7f*0.07f*2*15);
                            }

                            mExploder.SetActive(true);
                            animation = UnityHelper.Get<UIAnimation>(mExploder, "130021");
                            // When 130021 finishes, 130033 is shown, and its finish starts the
                            // closing fade. Both handlers are assigned rather than added, so each
                            // replaces any earlier one; onFinished is called directly and must be
                            // set by then.
                            animation.onFinished = () =>
                            {
                                animation = UnityHelper.Get<UIAnimation>(transform, "130033");
                                animation.gameObject.SetActive(true);

                                animation.onFinished = () =>
                                {
                                    tweenAlpha = TweenAlpha.Begin(gameObject, 0.35f, 0);
                                    EventDelegate.Add(tweenAlpha.onFinished, () =>
                                    {
                                        Destroy(gameObject);

                                        onFinished();
                                    });
                                };
                            };
                        });
                    });
                });
            });
        }, true);
    }
}
