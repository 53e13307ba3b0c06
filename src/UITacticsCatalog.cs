/*
 * Shows a tiled catalog of tactic icons in a popup that scales in and out. Its list comes from a
 * ListCollection passed as Data. Clicking an icon closes the catalog and notifies TacticsModel
 * observers of "MoveToBody" with that item's data. Clicking the modal backdrop only closes it.
 */
using System;
using UnityEngine;

public class UITacticsCatalog : UIScriptBehaviour
{
    GameObject mContent;
    UIListLayoutTiled mLayout;

    TacticsModel mModel;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<TacticsModel>();

        mContent = UnityHelper.GetObject(transform, "Content");
        mLayout = UnityHelper.Get<UIListLayoutTiled>(mContent, "ScrollView/Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("TacticsCatalogIconRender", "Tactics");
        mLayout.EventHandler = OnClickRender;

        GameObject go = UnityHelper.GetObject(transform, "Modal");
        UIEventListener.Get(go).onClick = OnClickClose;

        base.Start();
    }

    protected override void CommitData()
    {
        // Data that is not a ListCollection leaves the current list in place.
        ListCollection cols = mData as ListCollection;
        if (cols != null)
        {
            mLayout.DataProvider = cols;
        }
    }

    void OnClickClose(GameObject go)
    {
        Toggle();
    }

    void OnClickRender(string type, object data)
    {
        Toggle();
        mModel.NotifyAnObserver("MoveToBody", data);
    }

    #region Public

    public void Toggle()
    {
        // Looks up mContent here as well, so Toggle works even when called before Start.
        if (mContent == null)
        {
            mContent = UnityHelper.GetObject(transform, "Content");
        }

        // When visible, the content shrinks to zero over 0.2 s and the object is deactivated once
        // that one-shot handler fires. When hidden, the object is activated and the content grows
        // from zero to full size.
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(true);

            TweenScale tweenPanelScale = TweenScale.Begin(mContent, 0.2f, 
                Vector3.zero);
            tweenPanelScale.method = UITweener.Method.EaseOut;
            EventDelegate.Add(tweenPanelScale.onFinished, delegate()
            {
                gameObject.SetActive(false);
            }, true);
        }
        else
        {
            gameObject.SetActive(true);

            mContent.transform.localScale = Vector3.zero;
            TweenScale tweenPanelScale = TweenScale.Begin(mContent, 0.2f, 
                Vector3.one);
            tweenPanelScale.method = UITweener.Method.EaseOut;
        }
    }
    #endregion
}
