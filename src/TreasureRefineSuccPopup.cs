/*
 * Plays a one-shot full-screen refine effect and then shows a result popup for a freshly refined
 * treasure. ShowEffect locks the screen while the "RefineSucceed" animation and sound play, then
 * destroys both and runs the caller's callback. The static Show keeps one shared instance, stores
 * the treasure and calls InvalidNow. CommitData writes the new refine level and the before/after
 * attribute text, then starts the card, title and arrow animations. Clicking the popup closes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreasureRefineSuccPopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// One sprite array per arrow group, "Arrow1" to "Arrow4", filled in Start.
    /// </summary>
    private List<UISprite[]> mArrows;
    private UISprite mRefineSuccess;
    private UITreasureBodyRender mBodyRender;
    private UILabel mRefine;
    private UILabel mSourceAttribute;
    private UILabel mTargetAttribute;
    private TreasureValue Data = null;
    /// <summary>
    /// Grows with every arrow step and is never reset, so the highlight keeps cycling across
    /// commits.
    /// </summary>
    private int mIndex = 0;

    protected override void Start()
    {
        UISprite background = UnityHelper.GetSprite(transform, "Background");
        background.height = (int)Config.RealHeight + 1;

        mArrows = new List<UISprite[]>();
        GameObject light = UnityHelper.GetObject(transform, "Light");
        GameObject goArrow = UnityHelper.GetObject(transform, "Attribute/Arrows");
        for (int i = 1; i <= 4; i++)
        {
            GameObject goArrow1 = UnityHelper.GetObject(goArrow, "Arrow" + i);
            mArrows.Add(goArrow1.GetComponentsInChildren<UISprite>());
        }
        mRefine = UnityHelper.GetLabel(transform, "Attribute/Refine");
        mSourceAttribute = UnityHelper.GetLabel(transform, "Attribute/Source");
        mTargetAttribute = UnityHelper.GetLabel(transform, "Attribute/Target");
        // The card render is placed under "Light", so it sits with the success title.
        mRefineSuccess = UnityHelper.GetSprite(light, "RefineSuccess");

        GameObject prefab = AssetManager.LoadAtControls("TreasureBodyRender");
        GameObject goBodyRender = Instantiate(prefab) as GameObject;
        goBodyRender.transform.parent = light.transform;
        goBodyRender.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        goBodyRender.transform.localPosition = Vector3.zero;
        mBodyRender = goBodyRender.GetComponent<UITreasureBodyRender>();

        base.Start();
    }

    protected override void CommitData()
    {
        if (Data == null)
        {
            return;
        }

        XmlItemTreasure xmlItem = XmlModel.Get<XmlItemTreasure>(Data.item_id);

        // body render
        mBodyRender.Data = Data;

        // refine level
        mRefine.text = "精煉等級: " + Data.refine;

        // attribute
        mSourceAttribute.text = GetRefineAttribute(xmlItem.refine_attr, Data.refine - 1, ColorConfig.OrangeString);
        mTargetAttribute.text = GetRefineAttribute(xmlItem.refine_attr, Data.refine, ColorConfig.GreenString);

        AnimateCard();
        AnimateTitle();
        AnimateArrow();
    }

    private void AnimateCard()
    {
		// position
        Vector3 pos = mBodyRender.transform.localPosition;
        // Starts the card 100 units above its resting spot and tweens it back over 0.25 s on a
        // custom curve.
        mBodyRender.transform.localPosition = pos + new Vector3(0.0f, 100.0f, 0.0f);

        TweenPosition tweenPosition = TweenPosition.Begin(mBodyRender.gameObject, 0.25f, pos);
        tweenPosition.animationCurve = new AnimationCurve(
            new Keyframe(0.0f, 0.0f, 0.0f, 0.0f),
            new Keyframe(1.0f, 1.0f, 2.0f, 0.0f)
        );

		// scale up
        mBodyRender.transform.localScale = new Vector3(3, 3, 1);

        // At the same time, the card shrinks from 3× to its resting 0.8× over 0.3 s.
        TweenScale tweenScale = TweenScale.Begin(mBodyRender.gameObject, 0.3f, new Vector3(0.8f, 0.8f, 1));
        tweenScale.animationCurve = new AnimationCurve(
            new Keyframe(0.0f, 0.0f, 0.0f, 0.0f),
            new Keyframe(1.0f, 1.0f, 2.5f, 0.0f)
        );
    }

    private void AnimateTitle()
    {
		mRefineSuccess.transform.localScale = new Vector3(3, 3, 1);

        // The title shrinks from 3× to 0.8× with ease-in, then the one-shot finish handler springs
        // it to 1× over 0.1 s, giving a small bounce.
        TweenScale tween = TweenScale.Begin(mRefineSuccess.gameObject, 0.3f, new Vector3(0.8f, 0.8f, 1));
        tween.method = UITweener.Method.EaseIn;

        EventDelegate.Add(tween.onFinished, delegate()
        {
            tween = TweenScale.Begin(mRefineSuccess.gameObject, 0.1f, Vector3.one);
            tween.method = UITweener.Method.EaseOut;
        }, true);
    }

    private void AnimateArrow()
    {
        if (mArrows.Count == 0)
        {
            return;
        }

        // All groups use the first group's sprite count as the cycle length. With 3 sprites,
        // successive calls highlight 0, 1, 2, 0 …, marking that sprite "arrow_0" and the rest
        // "arrow_1".
        int index = mIndex++ % mArrows[0].Length;
        for (int i = 0; i < mArrows.Count; i++)
        {
            for (int j = 0; j < mArrows[i].Length; j++)
            {
                if (j == index)
                {
                    mArrows[i][j].spriteName = "arrow_0";
                }
                else
                {
                    mArrows[i][j].spriteName = "arrow_1";
                }
            }
        }
        // Schedules itself again every 0.3 s, so the cycle repeats as long as the delayed call
        // keeps running.
        UIDelayCall.Begin(gameObject, 0.3f, AnimateArrow);
    }

    /// <summary>
    /// Closes the popup when it is clicked.
    /// </summary>
    private void OnClick()
    {
        Close();
    }

    /// <summary>
    /// Parses "type,value" pairs split by '|' and multiplies each value by level. For "5,20" at
    /// level 3, num is 60: num_type 1 shows 60, while types 2 and 3 show 60 / 10 = 6%. Empty
    /// entries and entries with fewer than two fields are skipped.
    /// </summary>
    private string GetRefineAttribute(string refineAtt, int level, string color)
    {
		// default
		string rst = string.Empty;

		// atts
        string[] values = refineAtt.Split('|');
        for (int i = 0; i < values.Length; i++)
        {
			// att
			if (values[i] == string.Empty) 
			{
				continue;
			}

			// split
            string[] value = values[i].Split(',');
            if (value.Length < 2)
            {
				continue;
            }
			
			// enter
			if (rst != string.Empty) {
				// A newline goes only between entries, so the first line has none.
				rst += "\n";
			}

			// parse
            int type = int.Parse(value[0]);
            float num = float.Parse(value[1]) * level;

			// settings
			XmlNumericBaseCell settings = XmlModel.Get<XmlNumericBaseCell> (type);

			// 基础数值
			if (settings.num_type == 1)
			{
                rst += "[00ffff]" + settings.display + ": " + color + num;
			}
			// 技能威力
			else if (settings.num_type == 2)
			{
                rst += "[00ffff]" + settings.display + ": " + color + num / 10 + "%";
			}
			// 闪避率
			else if (settings.num_type == 3)
			{
                rst += "[00ffff]" + settings.display + ": " + color + num / 10 + "%";
			}
        }
        return rst;
    }

    public void Open()
    {
		PopupManager.AddPopup(gameObject, true);
	}
	
	/// <summary>
	/// Clears Data and the static instance, so the next Show builds a new popup.
	/// </summary>
	public void Close()
    {
		// clear
		Data = null;

        mInstance = null;
        PopupManager.RemovePopup(gameObject, true);
	}
	
    public static void ShowEffect(EventDelegate.Callback onFinish)
    {
        // The effect and the screen lock are parented under the first UIRoot, not under this
        // popup, so ShowEffect works before any instance exists.
        Transform root = UIRoot.list[0].transform;

        // play effect
        UIAnimation animation = EffectManager.Show("RefineSucceed", string.Empty, 99, root);
        // Fixed 640×957 size, 12 fps, played once.
        animation.width = 640;
        animation.height = 957;
        animation.framerate = 12;
        animation.loop = false;
        animation.destroyOnFinish = true;
        animation.Play();

        // play sound
        AudioManager.GetInstance().PlaySound("upup");

        // lock screen
        GameObject locker = EffectManager.LockScreen(root);
        // On finish, the effect's parent object and the screen lock are destroyed before onFinish
        // runs; onFinish has no null check.
        animation.onFinished = delegate()
        {
            // destroy
            Destroy(animation.transform.parent.gameObject);
            Destroy(locker);

            // on finish
            onFinish();
        };
    }

    private static TreasureRefineSuccPopup mInstance = null;
	
	/// <summary>
	/// Creates and opens the popup only once; later calls replace Data and redraw through
	/// InvalidNow.
	/// </summary>
	public static void Show(TreasureValue value)
    {
		// prefab asset
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtControls("TreasureRefineSuccPopup");
			
			// instantiate
			GameObject go = Instantiate(prefab) as GameObject;
			mInstance = go.GetComponent<TreasureRefineSuccPopup>();
			mInstance.Open();
		}
		
		// text
		mInstance.Data = value;
		
		// invalid render data
		mInstance.InvalidNow();
	}
	
	/// <summary>
	/// Does nothing when no popup is open.
	/// </summary>
	public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }
}
