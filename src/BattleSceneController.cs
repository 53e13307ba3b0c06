/*
 * Drives the two-part battle background. Change and ChangeScene swap its atlas, and Move scrolls
 * the whole transform in steps along a strip BackgroundHeight tall. Setting Data places the strip
 * at the start position for its action and then commits, which loads the scene art and music. Move
 * takes a target from GetMovePosition; Update advances toward it at MoveSpeed scaled by
 * mTimeScale, then snaps, disables itself and fires the move's callback once. The card helpers
 * turn 1-based slots of a three-column grid into local positions.
 */
using UnityEngine;

public class BattleSceneController : UIAutoCommitBehaviour
{
	private const float HorizontalGap = 180;
    private const float VerticalGap = 180;
    
    private const float BackgroundHeight = 2400;

    private const float MoveSpeed = 300;

    /// <summary>
    /// Position of slot 1; the other slots step 180 units right per column and down per row.
    /// </summary>
    private static Vector3 mBottomCardPosition = new Vector3(-180, 180);
    private static Vector3 mTopCardPosition = new Vector3(-180, 263);

    private GameObject mBackground;
    private UISprite mPart1;
    private UISprite mPart2;

    private EventDelegate.Callback onMoveFinished;

    private float mTimeScale = 1.0f;
    private float mMoveTime;
    private Vector3 mMoveSpeed;
    private Vector3 mMoveTarget;
    /// <summary>
    /// 1-based step counter, incremented by every Move call except MOVE_NONE, including the
    /// MOVE_GUIDE steps that do not move.
    /// </summary>
    private int mMoveIndex = 1;

    private BattleSceneValue mData;

    protected override void Start()
    {
        mBackground = UnityHelper.GetObject(transform, "Background");
        mPart1 = UnityHelper.GetSprite(mBackground, "Part1");
        mPart2 = UnityHelper.GetSprite(mBackground, "Part2");

        base.Start();
        
        // If a move is already pending when Start runs, Update is enabled here to carry it out.
        if (mMoveTime > 0)
            enabled = true;
    }

    protected override void CommitData()
    {
        if (mData != null) {
            this.Change(mData.name);
            AudioManager.GetInstance().PlayMusic(mData.music, false);
        }
    }

    private void OnDestroy()
    {
        AudioManager.GetInstance().PlayMusicBack();
    }

    private void InitPosition()
    {
        Vector3 pos = new Vector3();
        if (mData.action == BattleSceneValue.Action.MOVE_NONE)
        {
            // MOVE_NONE starts at the end of the strip, e.g. -1200 when RealHeight is 1200;
            // actions not listed here, such as MOVE_FOUR, keep y at 0.
            pos.y = Config.RealHeight - BackgroundHeight;
        }
        else if (mData.action == BattleSceneValue.Action.MOVE_THREE)
        {
            // Starts at the beginning of the scroll, so the first step moves forward to one third.
            pos.y = 0;
        }
        else if (mData.action == BattleSceneValue.Action.MOVE_GUIDE)
        {
            // MOVE_GUIDE starts at two thirds of the full scroll, e.g. -800 when RealHeight is
            // 1200.
            pos.y = (Config.RealHeight - BackgroundHeight) /3 * 2;
        }

        transform.localPosition = pos;
    }

    private void Update()
    {
        float delta = Time.deltaTime * mTimeScale;

        mMoveTime -= delta;
        if (mMoveTime > 0)
        {
            // mMoveTime counts down by the same scaled delta that drives the distance, so time and
            // distance run out together.
            Vector3 move = mMoveSpeed * delta;
            transform.localPosition += move;
        }
        else
        {
            enabled = false;
            // Snapping to the target removes any overshoot from the last frame.
            transform.localPosition = mMoveTarget;
            if (onMoveFinished != null)
            {
                EventDelegate.Callback callback = onMoveFinished;
                // Cleared before the call so the callback runs once per move.
                onMoveFinished = null;
                callback();
            }
        }
    }

    private Vector3 GetMovePosition(int index)
    {
        // Full scroll is RealHeight - 2400. MOVE_THREE uses thirds for index 1 to 3, MOVE_FOUR
        // quarters for 1 to 4, MOVE_GUIDE two thirds at index 1; other cases return the full
        // scroll. E.g. RealHeight 1200, MOVE_FOUR, index 3 gives -900.
        Vector3 pos = new Vector3(0, Config.RealHeight - BackgroundHeight, 0);
        if (mData.action == BattleSceneValue.Action.MOVE_THREE && index < 4)
        {
            pos.y = pos.y / 3 * index;
        }
        else if (mData.action == BattleSceneValue.Action.MOVE_FOUR && index < 5)
        {
            pos.y = pos.y / 4 * index;
        }
        else if (mData.action == BattleSceneValue.Action.MOVE_GUIDE && index == 1)
        {
            pos.y = pos.y / 3 * 2;
        }
        return pos;
    }

    public float TimeScale
    {
        set
        {
            mTimeScale = value;
        }
    }

    public void Change(string name)
    {
        string path = AssetURI.GetBattleScenePath(name);
        UIAtlas atlas = AssetManager.Load<UIAtlas>(path);

        mPart1.atlas = atlas;
        mPart1.spriteName = name + "_1";
        mPart2.atlas = atlas;
        mPart2.spriteName = name + "_2";
    }

    public void ChangeScene(string name, float scale, float speed, EventDelegate.Callback onFinish = null)
    {
        // Both halves fade out over 0.25/speed seconds; speed 2 gives 0.125 s out and 0.125 s back
        // in.
        TweenAlpha.Begin(mPart1.gameObject, 0.25f / speed, 0);
        TweenAlpha trans2 = TweenAlpha.Begin(mPart2.gameObject, 0.25f / speed, 0);

        // The atlas swap waits for part 2's fade-out; this handler and the onFinish hook on the
        // fade-in are both one-shot.
        EventDelegate.Add(trans2.onFinished, () =>
        {
            string path = AssetURI.GetBattleScenePath(name);
            UIAtlas atlas = AssetManager.Load<UIAtlas>(path);

            mPart1.atlas = atlas;
            mPart1.spriteName = name + "_1";
            mPart2.atlas = atlas;
            mPart2.spriteName = name + "_2";
            // Scale is applied while both halves are fully transparent, so the size change is not
            // seen.
            mBackground.transform.localScale = new Vector3(scale, scale, 1f);
            TweenAlpha.Begin(mPart1.gameObject, 0.25f / speed, 1f);
            trans2 = TweenAlpha.Begin(mPart2.gameObject, 0.25f / speed, 1f);

            if (onFinish != null)
            {
                EventDelegate.Add(trans2.onFinished, onFinish, true);
            }
        }, true);
    }

    public void Move(float timeScale, EventDelegate.Callback onFinished)
    {
        // MOVE_NONE never scrolls and invokes the callback synchronously.
        if (mData.action == BattleSceneValue.Action.MOVE_NONE)
        {
            onFinished();
            return;
        }

        if (mData.action == BattleSceneValue.Action.MOVE_GUIDE)
        {
            // In MOVE_GUIDE, steps 1 and 3 do not move; they only advance the index and call back
            // at once, and steps 2 and 4 go to the full scroll.
            if (mMoveIndex == 1 || mMoveIndex == 3)
            {
                ++mMoveIndex;
                onFinished();
                return;
            }
        }

        Vector3 target = GetMovePosition(mMoveIndex);
        Vector3 delta = target - transform.localPosition;

        mTimeScale = timeScale;
        mMoveTarget = target;
        // Duration is distance divided by 300 per second, e.g. 400 units take about 1.33 s at time
        // scale 1; a zero distance gives zero time, so the next Update finishes at once.
        mMoveTime = (float)delta.magnitude / MoveSpeed;
        mMoveSpeed = delta.normalized * MoveSpeed;
        // A Move during an unfinished move replaces its target and callback.
        onMoveFinished = onFinished;

        mMoveIndex++;
        enabled = true;
    }

    public Vector3 GetBottomCardPosition(int pos)
    {
        // Slot to grid cell: e.g. pos 5 gives row 1, col 1, so the position is (0, 0).
        int row = (pos - 1) / 3;
        int col = (pos - 1) % 3;

        return new Vector3() { 
            x = mBottomCardPosition.x + col * HorizontalGap, 
            y = mBottomCardPosition.y - row * VerticalGap 
        };
    }

    public Vector3 GetTopCardPosition(int pos, int index)
    {
        int row = (pos - 1) / 3;
        int col = (pos - 1) % 3;

        Vector3 position = new Vector3();

        Vector3 offset = GetMovePosition(index);
        position.x = mTopCardPosition.x + col * 180f;
        // Rows count upward from RealHeight/2 - 263, and subtracting the scroll offset for step
        // index aligns the card with the background after that step; e.g. pos 1 gets x -180.
        position.y = Config.RealHeight / 2f - mTopCardPosition.y + row * 180f;
        return position - offset;
    }

    public Vector3 GetBottomCenerPosition()
    {
        return new Vector3()
        {
            y = -Config.RealHeight/2 + 203,
        };
    }

    public Vector3 GetTopCenterPosition()
    {
        return new Vector3()
        {
            y = Config.RealHeight/2 - 233,
        };
    }

    public BattleSceneValue Data
    {
        set
        {
            mData = value;
            InitPosition();
            InvalidNow();
        }
    }
}
