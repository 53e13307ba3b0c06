/*
 * A floating combat number that rises and fades, with a static pool for reuse. Get takes the last
 * pooled object or creates one, places it and activates it. StartTween scales the number up and
 * back, then lifts it by 50 while it fades. At the end it deactivates the object and returns it to
 * the pool through Add. A static counter of live instances sets the panel depths.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHandUpBattleNumberRenderer : MonoBehaviour
{
    public UIPanel panel;
    public NumberSprite numberSprite;
    public UISprite critical;
    /// <summary>
    /// This is the pool of inactive number objects. It is shared by all instances and created on
    /// first use by Get or Add.
    /// </summary>
    private static List<GameObject> list;
    /// <summary>
    /// This counts the instances that are alive. It goes up in Start and down in OnDestroy, so each
    /// new number draws at a depth above the ones still on screen.
    /// </summary>
    private static int count = 0;

    void Start()
    {
        panel.depth = 30 + count;
        count += 1;
    }

    void OnDestroy()
    {
        count -= 1;
    }

    public void SetPrefix(string value)
    {
        this.numberSprite.prefix = value;
    }

    public void SetNumber(string value)
    {
        this.numberSprite.Number = value;
    }

    /// <summary>
    /// Every duration is divided by timeScale. At timeScale 2 the pop takes 0.015s up and 0.025s
    /// down, and the fade waits 0.25s and then lasts 0.15s. The callbacks are added as one-shot, so
    /// they do not stack up when a pooled object is tweened again.
    /// </summary>
    public void StartTween(float timeScale)
    {
        this.panel.alpha = 1;

        // The pop starts from scale 2, grows to 2.5 and then shrinks to 1 before the rise begins.
        this.transform.localScale = new Vector3(2, 2, 1);

        TweenScale ts = TweenScale.Begin(this.gameObject, 0.03f / timeScale, new Vector3(2.5f, 2.5f, 1));
        ts.delay = 0.01f;
        ts.method = UITweener.Method.EaseIn;
        EventDelegate.Add(ts.onFinished, delegate()
        {
            ts = TweenScale.Begin(this.gameObject, 0.05f / timeScale, new Vector3(1, 1, 1));
            ts.method = UITweener.Method.EaseOut;
            EventDelegate.Add(ts.onFinished, delegate()
            {
                this.transform.localScale = Vector3.one;
                Vector3 pos = this.transform.localPosition + new Vector3(0, 50, 0);
                // The rise and the fade are both divided by timeScale, so they finish together at
                // any speed.
                TweenPosition tp = TweenPosition.Begin(this.gameObject, 0.3f / timeScale, pos);

                TweenAlpha ta = TweenAlpha.Begin(this.gameObject, 0.3f / timeScale, 0);

                tp.delay = 0.5f / timeScale;
                ta.delay = 0.5f / timeScale;

                EventDelegate.Add(ta.onFinished, delegate()
                {
                    this.gameObject.SetActive(false);
                    UIHandUpBattleNumberRenderer.Add(this.gameObject);
                }, true);
            }, true);
        }, true);
    }

    /// <summary>
    /// It takes the last pooled object. When the pool is empty it instantiates one and parents it
    /// to the given transform. A pooled object keeps its earlier parent, because only new objects
    /// are reparented here.
    /// </summary>
    public static GameObject Get(Transform parent, Vector3 position)
    {
        if (list == null)
        {
            list = new List<GameObject>();
        }

        if (list.Count == 0)
        {
            GameObject go = AssetManager.LoadAtModule("HandUpBattleNumberRenderer", "HandUp");
            var o = Instantiate(go);

            var bullet = o as GameObject;
            bullet.transform.parent = parent;
            bullet.name = "DamageNumber";
            list.Add(bullet);
        }

        int lastIndex = list.Count - 1;
        var go2 = list[lastIndex];
        list.RemoveAt(lastIndex);

        // A pooled object may have been destroyed, for example together with its parent. Unity's
        // null check then catches it, and the call retries with the next entry or a new object.
        if (go2 == null)
        {
            return Get(parent, position);
        }

        go2.transform.localScale = Vector3.one;
        go2.transform.localPosition = position;
        go2.SetActive(true);

        return go2;
    }

    public static void Add(GameObject go)
    {
        if (list == null)
        {
            list = new List<GameObject>();
        }
        list.Add(go);
    }

    /// <summary>
    /// This only empties the pool list. The objects themselves are not destroyed.
    /// </summary>
    public static void Clear()
    {
        if (list != null)
        {
            list.Clear();
        }
    }
}
