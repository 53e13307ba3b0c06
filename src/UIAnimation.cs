using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Frame animation on the UISprite beside it: shows, framerate times a second, the atlas sprites
/// whose names start with prefix, in name order. It plays on its own unless isPlay is cleared.
/// At the end it starts again when loop is set; otherwise it stops, runs onFinished and, with
/// destroyOnFinish, destroys its object. AddEvent runs a callback each time a frame is reached;
/// an event on a frame past the last one runs when the animation ends, so none is lost.
/// </summary>
public class UIAnimation : MonoBehaviour
{
    public int framerate = 30;
    public bool loop = true;
    public bool destroyOnFinish;
    public bool pixelSnap;
    public EventDelegate.Callback onFinished;

    private string mPrefix = string.Empty;
    private UISprite mSprite;
    private List<string> mSpriteNames = new List<string>();
    private List<KeyValuePair<int, EventDelegate.Callback>> mEvents = new List<KeyValuePair<int, EventDelegate.Callback>>();
    private bool mBuilt;
    private bool mPlay = true;
    private int mIndex;
    private float mDelta;

    public string prefix
    {
        get { return mPrefix; }
        set
        {
            if (mPrefix != value)
            {
                mPrefix = value;
                RebuildSpriteList();
            }
        }
    }

    /// <summary>
    /// The frames, in order; a caller may drop some.
    /// </summary>
    public List<string> SpriteNames
    {
        get { return mSpriteNames; }
    }

    /// <summary>
    /// Playing (set) or paused (cleared).
    /// </summary>
    public bool isPlay
    {
        get { return mPlay; }
        set { mPlay = value; }
    }

    public bool isPlaying
    {
        get { return mPlay; }
    }

    public int CurrentFrame
    {
        get { return mIndex; }
        set
        {
            mIndex = value;
            ShowFrame();
        }
    }

    public int depth
    {
        get { return Sprite.depth; }
        set { Sprite.depth = value; }
    }

    public int width
    {
        get { return Sprite.width; }
        set { Sprite.width = value; }
    }

    public int height
    {
        get { return Sprite.height; }
        set { Sprite.height = value; }
    }

    private UISprite Sprite
    {
        get
        {
            if (mSprite == null)
            {
                mSprite = GetComponent<UISprite>();
            }
            return mSprite;
        }
    }

    protected virtual void Start()
    {
        if (!mBuilt)
        {
            RebuildSpriteList();
        }
        ShowFrame();
    }

    protected virtual void Update()
    {
        if (!mPlay || framerate <= 0)
        {
            return;
        }

        mDelta += RealTime.deltaTime;
        float rate = 1f / framerate;
        if (mDelta < rate)
        {
            return;
        }
        mDelta -= rate;

        if (mIndex + 1 < mSpriteNames.Count)
        {
            mIndex++;
        }
        else if (loop)
        {
            mIndex = 0;
        }
        else
        {
            Finish();
            return;
        }
        ShowFrame();
        RunEvents(mIndex, mIndex);
    }

    /// <summary>
    /// Collects the frame names from the sprite's atlas.
    /// </summary>
    public void RebuildSpriteList()
    {
        mSpriteNames.Clear();
        if (Sprite == null || Sprite.atlas == null)
        {
            return;
        }
        mBuilt = true;
        foreach (string name in Sprite.atlas.spriteList)
        {
            if (string.IsNullOrEmpty(mPrefix) || name.StartsWith(mPrefix))
            {
                mSpriteNames.Add(name);
            }
        }
        mSpriteNames.Sort(System.StringComparer.Ordinal);
    }

    /// <summary>
    /// Drops count frames from index on (those that exist), e.g. to start on a later frame.
    /// </summary>
    public void RemoveFreames(int index, int count)
    {
        if (!mBuilt)
        {
            RebuildSpriteList();
        }
        index = Mathf.Clamp(index, 0, mSpriteNames.Count);
        mSpriteNames.RemoveRange(index, Mathf.Min(count, mSpriteNames.Count - index));
    }

    /// <summary>
    /// Plays on from the current frame; a finished animation plays again from the start.
    /// </summary>
    public void Play()
    {
        mPlay = true;
    }

    public void ResetToBeginning()
    {
        mPlay = true;
        mIndex = 0;
        mDelta = 0f;
        ShowFrame();
    }

    public void AddEvent(int frame, EventDelegate.Callback callback)
    {
        mEvents.Add(new KeyValuePair<int, EventDelegate.Callback>(frame, callback));
    }

    public void ClearFrameEvent()
    {
        mEvents.Clear();
    }

    /// <summary>
    /// Stops at the end: runs the events of frames never shown, then onFinished.
    /// </summary>
    protected void Finish()
    {
        mPlay = false;
        mIndex = 0;
        RunEvents(mSpriteNames.Count, int.MaxValue);
        if (onFinished != null)
        {
            onFinished();
        }
        if (destroyOnFinish)
        {
            Destroy(gameObject);
        }
    }

    private void RunEvents(int from, int to)
    {
        foreach (KeyValuePair<int, EventDelegate.Callback> e in mEvents.ToArray())
        {
            if (e.Key >= from && e.Key <= to && mEvents.Contains(e))
            {
                e.Value();
            }
        }
    }

    private void ShowFrame()
    {
        if (Sprite == null || mIndex < 0 || mIndex >= mSpriteNames.Count)
        {
            return;
        }
        Sprite.spriteName = mSpriteNames[mIndex];
        if (pixelSnap)
        {
            Sprite.MakePixelPerfect();
        }
    }
}
