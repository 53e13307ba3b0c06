/*
 * Shows short floating text labels one after another in a shared on-screen container. A static
 * Show call builds the container, with its own UIPanel, on first use and then queues the message.
 * Enqueue starts Play when nothing is playing; Play dequeues one message, spawns a label, and
 * reschedules itself every 0.3 seconds until the queue is empty. Each label rises (or slides
 * right), fades and is destroyed. mCount tracks live labels, and when the last one goes the
 * container is destroyed and the static instance is cleared, so the next Show builds a fresh one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LabelPopup : MonoBehaviour
{
	private static LabelPopup mInstance = null;

	private Queue<string> mQueue;
	/// <summary>
	/// Number of labels spawned and not yet destroyed. It is also used as the next label's depth,
	/// so newer labels draw above older ones.
	/// </summary>
	private int mCount;
	/// <summary>
	/// True from the Enqueue that starts playback until Play finds the queue empty; it stops
	/// Enqueue from starting a second Play chain.
	/// </summary>
	private bool mPlaying;
	private bool mMoveRight;

	private void Enqueue(string msg)
	{
		if (mQueue == null)
		{
			mQueue = new Queue<string>();
		}

		// Null or empty messages are not queued, but the playback check below still runs.
		if (msg != null && msg != string.Empty)
		{
			mQueue.Enqueue(msg);
		}

		if (mQueue.Count > 0 && !mPlaying)
		{
			mPlaying = true;
			Play();
		}
	}

	private void Play()
	{
		if (mQueue == null || mQueue.Count == 0)
		{
			// Ends the chain; the next Enqueue restarts it.
			mPlaying = false;
			return;
		}

		GameObject label = AssetManager.LoadAtControls("LabelPopupRender");
		string mtext = mQueue.Dequeue();

		GameObject go = Instantiate(label) as GameObject;
		go.transform.parent = this.transform;
		go.transform.localScale = Vector3.one;
        if(mMoveRight == false)
		{
		    go.transform.localPosition = new Vector3(0f, 0f); 
        }
        else
        {
            go.transform.localPosition = new Vector3(-160f, 0f);
        }

        UILabel mlabel = go.GetComponent<UILabel>();
		mlabel.text = "[00e600]" + mtext + "[-]";
		// Example: with two labels alive, the new one gets depth 2 and mCount becomes 3.
		mlabel.depth = mCount++;
		//上升
        Vector3 finPos;

        if(mMoveRight == false)
        {
            finPos    = new Vector3(0, 180, 0);
         
        }
        else
        {
            finPos = new Vector3(160, 0, 0);
        }
		TweenPosition mtp = TweenPosition.Begin(go, 0.7f, finPos);
		
		mtp.method = UITweener.Method.EaseOut;
		// After the 0.7 s move, the label waits 0.3 s, fades over 0.05 s and is destroyed, so each
		// label lasts about 1.05 s.
		EventDelegate.Add(mtp.onFinished, delegate() {
			//淡出
			TweenAlpha ta = TweenAlpha.Begin(go, 0.05f, 0.0f);
			ta.delay = 0.3f;
			EventDelegate.Add(ta.onFinished, delegate(){
				Destroy(go);
				if (--mCount == 0)
				{
					Destroy(gameObject);
					mInstance = null;
				}
			});

		}, true);

		// Spawns the next queued message 0.3 s later, so labels overlap instead of waiting for the
		// previous one to finish.
		UIDelayCall.Begin(this.gameObject, 0.3f, new EventDelegate.Callback(Play));
	}

	public static void Show(string msg, Transform parent = null, bool isMoveRight = false)
	{
		if (mInstance == null)
		{
			if (parent == null)
			{
				parent = UIRoot.list[0].transform;
			}

			GameObject container = new GameObject();
			container.layer = parent.gameObject.layer;
			container.transform.parent = parent;
			container.transform.localScale = Vector3.one;
			container.transform.localPosition = Vector3.zero;
			container.name = "LabelPopup";

			UIPanel panel = container.AddComponent<UIPanel>();
			panel.depth = 88;

			mInstance = container.AddComponent<LabelPopup>();
			// The direction is fixed when the container is created; isMoveRight on later calls is
			// ignored while the container exists.
			mInstance.mMoveRight = isMoveRight;
		}

		mInstance.Enqueue(msg);
	}

	public static void Show(List<string> msgs, Transform parent = null)
	{
		if (msgs == null)
		{
			return;
		}

		for (int i = 0; i < msgs.Count; i++)
		{
			Show(msgs[i], parent);
		}
	}

	public static void Show(string msgs, char spliter, Transform parent = null, bool isMoveRight = false)
	{
		// msgs must not be null. Empty pieces are skipped, so "a||b" split on '|' shows "a" and
		// then "b".
		string[] arrays = msgs.Split(spliter);

		for (int i = 0; i < arrays.Length; i++)
		{
			if (arrays[i] != string.Empty)
			{
				Show(arrays[i], parent, isMoveRight);
			}
		}
	}

	public static void Show(AttributeValue value, Transform parent = null)
	{
		if (value == null)
		{
			return;
		}

		// Each nonzero stat adds one line: a gain as its label plus "+N", a loss in red with its
		// own minus sign. Zero stats are left out. Example: hp 50 and damage -3 give the hp line,
		// then a red damage line. If hp is zero the text starts with a newline, and if every stat
		// is zero the empty message is not queued.
		string msg = string.Empty;

		if (value.hp > 0)
		{
			msg += "生命+";
			msg += value.hp.ToString("0");
		}
		else if (value.hp < 0)
		{
			msg += ColorConfig.FormatText("生命" + value.hp.ToString("0"), ColorConfig.RedString);
		}

		if (value.damage > 0)
		{
			msg += "\n" + "攻擊+";
			msg += value.damage.ToString("0");
		}
		else if (value.damage < 0)
		{
			msg += "\n" + ColorConfig.FormatText("攻擊" + value.damage.ToString("0"), ColorConfig.RedString);
		}

		if (value.phyDefend > 0)
		{
			msg += "\n" + "物防+";
			msg += value.phyDefend.ToString("0");
		}
		else if (value.phyDefend < 0)
		{
			msg += "\n" + ColorConfig.FormatText("物防" + value.phyDefend.ToString("0"), ColorConfig.RedString);
		}

		if (value.magDefend > 0)
		{
			msg += "\n" + "法防+";
			msg += value.magDefend.ToString("0");
		}
		else if(value.magDefend < 0)
		{
			msg += "\n" + ColorConfig.FormatText("法防" + value.magDefend.ToString("0"), ColorConfig.RedString);
		}

		Show(msg, parent);
	}
}
