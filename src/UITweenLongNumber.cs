/*
 * Counts a UILabel's number from `from` to `to` over delayTime seconds, with optional text before
 * or after it and an optional .NET format string. The static Begin overloads read or take the
 * start value, reuse or add the component on the label's object, set its fields and enable it.
 * Update then advances the value each frame. When time runs out it writes the exact end value,
 * disables itself and calls onFinished.
 */
using System;
using System.Text.RegularExpressions;

using UnityEngine;

[RequireComponent( typeof( UILabel ))]
public class UITweenLongNumber : MonoBehaviour
{
    /// <summary>
    /// Matches each run of non-digit characters; used both to test for a bare number and to strip
    /// everything else.
    /// </summary>
    private const string regex = @"\D+";

    public EventDelegate.Callback onFinished;

    public long from;
    public long to;

    public string text;
    public float delayTime = 1f;

    public bool isFore;
    public string stringFormat;

    [HideInInspector]
    public UILabel label;

    private float currentTime = 0f;
    private float currentValue = 0f;
    private float deltaValue = 0;

    /// <summary>
    /// Resets the running value to from and stores the total change; Begin assigns from and to
    /// before calling it, so that order matters.
    /// </summary>
    public void SetEnable()
    {        
        currentValue = from;
        deltaValue = to - from;
    }

    void Start()
    {
        SetEnable();
    }

    void Update()
    {
        if ( label == null )
        {
            return;
        }

        if ( delayTime == 0f )
        {
            enabled = false;
            label.text = text + GetStringFormat(to);

            if ( onFinished != null )
            {
                onFinished();
            }
            return;
        }

        currentTime += Time.deltaTime;
        if ( currentTime >= delayTime )
        {
            enabled = false;

            currentTime = 0f;
            label.text = ( isFore ? ( text + GetStringFormat(to)) : ( GetStringFormat(to) + text ));

            if ( onFinished != null )
            {
                onFinished();
            }
            return;
        }
        // Linear step per frame: from 0 to 100 over 1 second, a 0.1 second frame adds 10.
        currentValue += ( Time.deltaTime * deltaValue / delayTime );
        label.text = isFore ? ( text + GetStringFormat((long)currentValue)) : ( GetStringFormat((long)currentValue) + text );
    }

    private string GetStringFormat( long num )
    {
        if ( string.IsNullOrEmpty(stringFormat))
        {
            return num.ToString();
        }

        // Example: format "N0" turns 1200 into "1,200" under a culture that groups digits with
        // commas.
        return num.ToString(stringFormat);
    }

    public static void Begin( UILabel label, long to, float time = 1f,string text = "", bool isFore = true, EventDelegate.Callback onFinish = null)
    {
        long from = 0;

        MatchCollection m = Regex.Matches( label.text, regex );
        // Only a non-empty text of digits alone is parsed: "1200" starts at 1200, while "x1200" or
        // "1,200" start at 0.
        if ( m.Count <= 0 && label.text != string.Empty)
        {
            from = long.Parse(label.text);
        }

        Begin(label, from, to, time, text, isFore, onFinish);
    }

    public static void Begin( UILabel label, long from, long to, float time = 1f,string text = "", bool isFore = true, EventDelegate.Callback onFinish = null)
    {
        // Equal values leave any tween already on the label untouched.
        if ( from == to )
        {
            return;
        }
        UITweenLongNumber component = label.gameObject.GetComponent<UITweenLongNumber>();
        if ( component == null )
        {
            component = label.gameObject.AddComponent<UITweenLongNumber>();
        }
        // stringFormat is not assigned in this overload, so a reused component keeps its earlier
        // format.
        component.delayTime = time;
        component.currentTime = 0;
        component.to = to;
        component.from = from;
        component.text = text;
        component.isFore = isFore;
        component.label = label;
        component.enabled = true;
        component.SetEnable();
        component.onFinished = onFinish;
    }

    public static void Begin( UILabel label, long to, string format, float time = 1f,string text = "", bool isFore = true, EventDelegate.Callback onFinish = null)
    {
        long from = 0;

        MatchCollection m = Regex.Matches( label.text, regex );
        if ( m.Count <= 0 && label.text != string.Empty)
        {
            from = long.Parse(label.text.Replace(",", string.Empty));
        }
        else
        {
            // Otherwise every non-digit run is removed, so "Gold: 1,200" starts at 1200 and text
            // without digits starts at 0.
            string fromStr = label.text;
            foreach ( Match match in m )
            {
                fromStr = fromStr.Replace(match.Value, string.Empty);
            }
            from = string.IsNullOrEmpty(fromStr) ? 0 : long.Parse(fromStr);
        }
        if ( from == to )
        {
            return;
        }
        UITweenLongNumber component = label.gameObject.GetComponent<UITweenLongNumber>();
        if ( component == null )
        {
            component = label.gameObject.AddComponent<UITweenLongNumber>();
        }
        component.delayTime = time;
        component.currentTime = 0;
        component.to = to;
        component.from = from;
        component.text = text;
        component.stringFormat = format;
        component.isFore = isFore;
        component.label = label;
        component.enabled = true;
        component.SetEnable();
        component.onFinished = onFinish;
    }
}
