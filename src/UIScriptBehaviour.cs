using System.Reflection;
using UnityEngine;

/// <summary>
/// A view with a data object (Data) and a trigger to its owner (onTrigger). Setting Data commits
/// it through InvalidNow. Call runs one of its methods by name, for views added by name through
/// ScriptManager.AddScript.
/// </summary>
public class UIScriptBehaviour : UIAutoCommitBehaviour
{
    protected object mData;

    /// <summary>
    /// Raised with an event name and a payload for the owner of the view.
    /// </summary>
    public TypeEventHandler onTrigger;

    public object Data
    {
        get { return mData; }
        set
        {
            mData = value;
            // A view given its data while another view draws starts now, so that view reads it drawn on its next
            // line; turned off, it gets no second Start from Unity.
            if (!mIsStart && isActiveAndEnabled && sCommitting > 0)
            {
                enabled = false;
                Start();
            }
            InvalidNow();
        }
    }

    /// <summary>
    /// Invokes the named method of this view (any access level) whose parameter count matches,
    /// and returns its result; a missing method is logged.
    /// </summary>
    public object Call(string method, params object[] args)
    {
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (MethodInfo m in GetType().GetMethods(flags))
        {
            if (m.Name == method && m.GetParameters().Length == args.Length)
            {
                return m.Invoke(this, args);
            }
        }
        Logger.Log("UIScriptBehaviour.Call: " + GetType().Name + " has no method " + method);
        return null;
    }
}
