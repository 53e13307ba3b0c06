/*
 * Displays one hero's full-body image in the explore scene and drives its motions. Walk bobs the
 * body with a ping-pong tween while the cloud shows, and Stand stops it. Move and the two fades
 * tween the whole object, and Shake lets Update jitter the position for a set time. Update only
 * runs while the component is enabled, so Shake enables it and Move disables it.
 */
using UnityEngine;

public class UIExploreHeroRender : UIScriptBehaviour
{
    private UITexture mBody;
    private GameObject mCloud;
    /// <summary>
    /// Set through Type before Data. A value of 1 together with hero gender 1 mirrors the body
    /// horizontally.
    /// </summary>
    private int mType;
    private UITweener mTween;

    /// <summary>
    /// Position saved by Shake and restored when the shake ends.
    /// </summary>
    private Vector3 mPosition;
    private float mShakeTime;
    private float mShakeDuration;
    /// <summary>
    /// Flips between 1 and -1 on each step, so consecutive shake offsets alternate left and right.
    /// </summary>
    private int mShakeDirection = 1;

    public int Type
    {
        set
        {
            mType = value;
        }
    }

    protected override void Start()
    {
        Initialize();
        base.Start();
    }

    protected override void CommitData()
    {
        XmlHero item = mData as XmlHero;
        if (item != null)
        {
            // 静态立绘
            string path = AssetURI.GetHeroPath(item.body_img);

            mBody.mainTexture = AssetManager.Load<Texture>(path);

            Vector3 scale = new Vector3(0.45f, 0.45f, 1);

            // 根据类型和性别进行翻转
            if (mType == 1 && item.gender == 1)
            {
                // A negative x scale mirrors the image, giving -0.45 instead of 0.45.
                scale.x = -scale.x;
            }

            mBody.transform.localScale = scale;
        }
    }

    /// <summary>
    /// The lookups run only while the fields are null, so Walk can be called before Start without
    /// fetching twice.
    /// </summary>
    private void Initialize()
    {
        if (mCloud == null)
        {
            mCloud = UnityHelper.GetObject(transform, "Cloud");
        }

        if (mBody == null)
        {
            mBody = UnityHelper.Get<UITexture>(transform, "Body");
        }
    }

    private void Update()
    {
        mShakeTime += Time.deltaTime;
        mShakeDuration -= Time.deltaTime;

        // A step is taken every 0.05 seconds of accumulated time, and leftover time carries over
        // through the subtraction below.
        if (mShakeTime >= 0.05f && mShakeDuration > 0)
        {
            mShakeTime -= 0.05f;

            Vector3 position = transform.localPosition;
            int shake = NGUITools.RandomRange(2, 5);
            shake *= mShakeDirection;
            mShakeDirection *= -1;
            position.x += shake;
            transform.localPosition = position;
        }
        else if (mShakeDuration < 0)
        {
            // The offsets differ in size and can drift, so the saved position is restored and the
            // component switches itself off.
            transform.localPosition = mPosition;
            enabled = false;
        }
    }

    public void Walk(float offset, float duration)
    {
        Initialize();

        // A walk already in progress is left alone rather than restarted.
        if (mTween != null && mTween.enabled)
        {
            return;
        }

        Vector3 position = mBody.transform.localPosition;
        // Each walk starts the body at height 0 and bobs it up by offset; with the values
        // UIExploreMap passes, it goes from 0 to 5 and back every 0.4 seconds.
        position.y = 0;

        mBody.transform.localPosition = position;
        position.y += offset;

        mCloud.SetActive(true);
        mTween = TweenPosition.Begin(mBody.gameObject, duration, position);
        mTween.method = UITweener.Method.EaseInOut;
        mTween.style = UITweener.Style.PingPong;
    }

    public void Stand()
    {
        mCloud.SetActive(false);
        // The body stays wherever the tween stopped; the next Walk puts it back at height 0.
        if (mTween != null)
        {
            mTween.enabled = false;
        }
    }

    public void FadeOut(float duration)
    {
        TweenAlpha tween = TweenAlpha.Begin(gameObject, duration, 0);
        tween.from = 1;
        // The handler is added as one-shot and hides the object once it is fully transparent.
        EventDelegate.Add(tween.onFinished, () =>
        {
            gameObject.SetActive(false);
        }, true);
    }

    public void FadeIn(float duration)
    {
        TweenAlpha tween = TweenAlpha.Begin(gameObject, duration, 1);
        tween.from = 0;

        gameObject.SetActive(true);
    }

    public void Move(Vector3 position, float duration, EventDelegate.Callback onFinish = null)
    {
        // Turning Update off stops any running shake so it cannot fight the position tween; the
        // shake's saved position is not restored here.
        if(enabled == true)
        {
            enabled = false;
        }

        TweenPosition tween = TweenPosition.Begin(gameObject, duration, position);
        tween.method = UITweener.Method.EaseOut;

        if(onFinish != null)
        {
            EventDelegate.Add(tween.onFinished, onFinish, true);
        }
    }

    public void Shake(float duration)
    {
        // Captures the current position so Update can return to it after the jitter.
        mPosition = transform.localPosition;

        mShakeDuration = duration;
        enabled = true;
    }
}
