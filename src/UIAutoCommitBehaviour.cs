using UnityEngine;

/// <summary>
/// Base of views that redraw from their data in CommitData. Changing the data calls InvalidNow,
/// which commits at once when the view has started; before that, Start does the first commit
/// (UIScriptBehaviour.Data starts a view given its data while another view draws).
/// A view can also set mInvalidate itself and call Validate.
/// </summary>
public class UIAutoCommitBehaviour : MonoBehaviour
{
    /// <summary>
    /// Set when the view must commit again.
    /// </summary>
    protected bool mInvalidate;

    /// <summary>
    /// Set once Start has run (or the view started itself by hand).
    /// </summary>
    protected bool mIsStart;

    /// <summary>
    /// Number of views drawing (in CommitData) right now.
    /// </summary>
    protected static int sCommitting;

    /// <summary>
    /// Runs after each commit.
    /// </summary>
    public EventDelegate.Callback onValidate;

    protected virtual void Start()
    {
        mIsStart = true;
        Validate();
    }

    /// <summary>
    /// Marks the view for a commit, done now when the view has started.
    /// </summary>
    public void InvalidNow()
    {
        mInvalidate = true;
        if (mIsStart)
        {
            Validate();
        }
    }

    /// <summary>
    /// Commits when the view is marked, then calls onValidate.
    /// </summary>
    public void Validate()
    {
        if (!mInvalidate)
        {
            return;
        }
        mInvalidate = false;
        sCommitting++;
        try
        {
            CommitData();
        }
        finally
        {
            sCommitting--;
        }
        if (onValidate != null)
        {
            onValidate();
        }
    }

    protected virtual void CommitData()
    {
    }
}
