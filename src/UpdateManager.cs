using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Game-time timers, delayed calls and per-frame handlers. GameMain ticks it once a frame with Update(deltaTime).
/// Handlers run on the main thread; DelayCallNextFrame is the one entry that other threads may use.
/// GameManager.RetrunLogin disposes the instance, which drops everything still pending.
/// </summary>
public class UpdateManager
{
    private class TimerItem
    {
        public Delegate handler;
        public object arg;
        public float interval;
        // Game time of the next call.
        public float time;
        // Calls left; -1 repeats until removed.
        public int repeat;
        public bool removed;
    }

    private static UpdateManager mInstance = null;

    private float mTime = 0;
    private List<TimerItem> mTimers = new List<TimerItem>();
    private List<TimerItem> mDelayCalls = new List<TimerItem>();
    private List<UpdateHandler> mUpdateHandlers = new List<UpdateHandler>();
    private List<KeyValuePair<Action<object>, object>> mNextFrameCalls = new List<KeyValuePair<Action<object>, object>>();

    public static UpdateManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new UpdateManager();
        }
        return mInstance;
    }

    public static void DisposeInstance()
    {
        mInstance = null;
    }

    /// <summary>
    /// Calls handler every `seconds`, `repeat` times (-1: until RemoveTimerHandler). Adding a handler that is already
    /// registered restarts it with the new interval and count.
    /// </summary>
    public void AddTimerHandler(VoidEventHandler handler, float seconds, int repeat = -1)
    {
        RemoveTimerHandler(handler);
        mTimers.Add(new TimerItem { handler = handler, interval = seconds, time = mTime + seconds, repeat = repeat });
    }

    public void RemoveTimerHandler(VoidEventHandler handler)
    {
        Remove(mTimers, handler);
    }

    /// <summary>
    /// Calls handler once after `seconds`. Each call adds a new delayed call, even for the same handler.
    /// </summary>
    public void DelayCall(VoidEventHandler handler, float seconds)
    {
        mDelayCalls.Add(new TimerItem { handler = handler, time = mTime + seconds });
    }

    /// <summary>
    /// Calls handler(arg) once after `seconds`.
    /// </summary>
    public void DelayCall(EventHandler handler, float seconds, object arg)
    {
        mDelayCalls.Add(new TimerItem { handler = handler, arg = arg, time = mTime + seconds });
    }

    /// <summary>
    /// Cancels every pending delayed call of handler.
    /// </summary>
    public void RemoveDelayCall(VoidEventHandler handler)
    {
        Remove(mDelayCalls, handler);
    }

    public void RemoveDelayCall(EventHandler handler)
    {
        Remove(mDelayCalls, handler);
    }

    public void AddUpdateHandler(UpdateHandler handler)
    {
        mUpdateHandlers.Add(handler);
    }

    public void RemoveUpdateHandler(UpdateHandler handler)
    {
        mUpdateHandlers.Remove(handler);
    }

    /// <summary>
    /// Calls handler(arg) on the main thread at the next tick. Safe to call from any thread.
    /// </summary>
    public void DelayCallNextFrame(Action<object> handler, object arg)
    {
        lock (mNextFrameCalls)
        {
            mNextFrameCalls.Add(new KeyValuePair<Action<object>, object>(handler, arg));
        }
    }

    /// <summary>
    /// One frame: the calls queued for this frame, the update handlers, the timers that are due, then the delayed
    /// calls that are due, earliest first. A handler removed by an earlier one in the same frame is not called.
    /// </summary>
    public void Update(float deltaTime)
    {
        mTime += deltaTime;

        KeyValuePair<Action<object>, object>[] calls;
        lock (mNextFrameCalls)
        {
            calls = mNextFrameCalls.ToArray();
            mNextFrameCalls.Clear();
        }
        foreach (var call in calls)
        {
            call.Key(call.Value);
        }

        foreach (UpdateHandler handler in mUpdateHandlers.ToArray())
        {
            if (mUpdateHandlers.Contains(handler))
            {
                handler(deltaTime);
            }
        }

        foreach (TimerItem timer in mTimers.ToArray())
        {
            if (timer.removed || timer.time > mTime)
            {
                continue;
            }
            // One call per frame; a timer shorter than the frame catches up over the next frames.
            timer.time += timer.interval;
            if (timer.repeat > 0 && --timer.repeat == 0)
            {
                timer.removed = true;
                mTimers.Remove(timer);
            }
            ((VoidEventHandler)timer.handler)();
        }

        // OrderBy is stable, so calls due at the same time keep the order they were added in.
        foreach (TimerItem call in mDelayCalls.Where(item => item.time <= mTime).OrderBy(item => item.time).ToList())
        {
            if (call.removed)
            {
                continue;
            }
            call.removed = true;
            mDelayCalls.Remove(call);
            if (call.handler is EventHandler)
            {
                ((EventHandler)call.handler)(call.arg);
            }
            else
            {
                ((VoidEventHandler)call.handler)();
            }
        }
    }

    private static void Remove(List<TimerItem> list, Delegate handler)
    {
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (Equals(list[i].handler, handler))
            {
                list[i].removed = true;
                list.RemoveAt(i);
            }
        }
    }
}
