/*
 * Counts a UILabel's integer from `from` to `to` over delayTime seconds, putting text before or
 * after it and formatting with stringFormat when set. Begin finds the start value, parsed from the
 * label or given, gets or adds this component on the label's object, fills its fields and enables
 * it. Each Update adds a share of the change in proportion to the frame time until delayTime has
 * passed. It then shows `to` exactly, disables the component and invokes onFinished.
 */
using System;
using System.Text.RegularExpressions;

using UnityEngine;

[RequireComponent( typeof( UILabel ))]
public class UITweenNumber : MonoBehaviour
{
    /// <summary>
    /// Runs of non-digits; any match means the label is not a bare integer.
    /// </summary>
    private const string regex = @"\D+";

    public EventDelegate.Callback onFinished;

    public int from;
    public int to;

    public string text;
    public float delayTime = 1f;

    public bool isFore;
    public string stringFormat;

    [HideInInspector]
    public UILabel label;

    /// <summary>
    /// currentTime counts elapsed seconds; currentValue is a float so fractional progress builds up
    /// between frames before it is truncated for display.
    /// </summary>
    private float currentTime = 0f;
    private float currentValue = 0f;
    private float deltaValue = 0;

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
        // Reaching delayTime shows `to` itself, so rounding in the running value cannot leave the
        // final label short.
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
        currentValue += ( Time.deltaTime * deltaValue / delayTime );
        // The cast truncates toward zero: counting 0 to 10 over 1 second, a 0.016 second frame
        // reaches 0.16 and still shows 0.
        label.text = isFore ? ( text + GetStringFormat((int)currentValue)) : ( GetStringFormat((int)currentValue) + text );
    }

    private string GetStringFormat( int num )
    {
        if ( string.IsNullOrEmpty(stringFormat))
        {
            return num.ToString();
        }

        return num.ToString(stringFormat);
    }

    public static void Begin( UILabel label, int to, float time = 1f,string text = "", bool isFore = true, EventDelegate.Callback onFinish = null)
    {
        int from = 0;

        MatchCollection m = Regex.Matches( label.text, regex );
        if ( m.Count <= 0 && label.text != string.Empty)
        {
            // int.Parse throws OverflowException for digit strings beyond the Int32 range, such as
            // 3000000000.
            from = int.Parse(label.text);
        }

        Begin(label, from, to, time, text, isFore, onFinish);
    }

    public static void Begin( UILabel label, int from, int to, float time = 1f,string text = "", bool isFore = true, EventDelegate.Callback onFinish = null)
    {
        // Returns before any component is touched, so equal start and end never fire onFinish.
        if ( from == to )
        {
            return;
        }
        UITweenNumber component = label.gameObject.GetComponent<UITweenNumber>();
        if ( component == null )
        {
            component = label.gameObject.AddComponent<UITweenNumber>();
        }
        component.delayTime = time;
        component.currentTime = 0;
        component.to = to;
        component.from = from;
        component.text = text;
        component.isFore = isFore;
        component.label = label;
        component.enabled = true;
        // SetEnable must follow the from and to assignments, since it derives the starting value
        // and total change from them.
        component.SetEnable();
        component.onFinished = onFinish;
    }

    public static void Begin( UILabel label, int to, string format, float time = 1f,string text = "", bool isFore = true, EventDelegate.Callback onFinish = null)
    {
        int from = 0;

        MatchCollection m = Regex.Matches( label.text, regex );
        if ( m.Count <= 0 && label.text != string.Empty)
        {
            from = int.Parse(label.text.Replace(",", string.Empty));
        }
        else
        {
            string fromStr = label.text;
            foreach ( Match match in m )
            {
                // Each non-digit run is removed in turn: "Lv.25" becomes "25", and "Lv." becomes
                // empty, which starts at 0.
                fromStr = fromStr.Replace(match.Value, string.Empty);
            }
            from = fromStr == string.Empty ? 0 : int.Parse(fromStr);
        }
        if ( from == to )
        {
            return;
        }
        UITweenNumber component = label.gameObject.GetComponent<UITweenNumber>();
        if ( component == null )
        {
            component = label.gameObject.AddComponent<UITweenNumber>();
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
