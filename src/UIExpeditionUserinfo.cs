/*
 * Popup for one expedition opponent. CommitData writes the level, name, alliance and power, sets
 * the fight button from the node state, fills up to six hero heads and opens the panel with a 0.15
 * s horizontal scale-in. Confirm sends "ClickFight" with the node to onTrigger. Cancel scales the
 * panel back to zero width and then deactivates it, while Close hides it at once.
 */
using UnityEngine;

public class UIExpeditionUserinfo : UIScriptBehaviour
{
    private GameObject mPanel;
    private UILabel mNickname;
    private UILabel mAbility;
    private UILabel mFightLabel;
    private UIButton mFightButton;

    private UIGrid mGrid;
    private UIScriptBehaviour[] mHeads;

    protected override void Start()
    {
        mPanel = UnityHelper.GetObject(transform, "Panel");
        mNickname = UnityHelper.GetLabel(mPanel, "Nickname");
        mAbility = UnityHelper.GetLabel(mPanel, "Ability/Label");
        mFightLabel = UnityHelper.GetLabel(mPanel, "Confirm/Label");

        mGrid = UnityHelper.Get<UIGrid>(mPanel, "Grid");

        mFightButton = UnityHelper.GetButton(mPanel, "Confirm");
        UIButton canceButton = UnityHelper.GetButton(mPanel, "Cancel");
        EventDelegate.Add(mFightButton.onClick, OnClickFight);
        EventDelegate.Add(canceButton.onClick, OnClickCancel);

        base.Start();
    }

    /// <summary>
    /// The six heads are built once, on the first CommitData, and reused afterwards. Heroes past
    /// the sixth are never shown.
    /// </summary>
    private void CreateHead()
    {
        GameObject prefab = AssetManager.LoadAtModule("ExpeditionHead", "Expedition");

        mHeads = new UIScriptBehaviour[6];
        for (int i = 0; i < 6; ++i)
        {
            GameObject go = NGUITools.AddChild(mGrid.gameObject, prefab);
            mHeads[i] = ScriptManager.AddScript(go, "UIExpeditionHead");
        }
    }

    protected override void CommitData()
    {
        ExpeditionNodeValue data = mData as ExpeditionNodeValue;
        if (data == null)
        {
            return;
        }

        string name = "Lv." + data.level;
        name += " [ffff00]" + data.nickname + "[-]";
        // The alliance tag is appended only when fname differs from the empty string.
        if (data.fname != string.Empty)
        {
            name += "[ff7100][" + data.fname + "][-]";
        }
        mNickname.text = name;
        mAbility.text = data.battle_num.ToString();

        mFightLabel.text = data.is_beat == 1 ? "已挑戰" : "挑戰";
        // Uses the same rule as the node's pulse: the floor is open and not beaten.
        mFightButton.isEnabled = data.open == 1 && data.is_beat == 0;

        if (mHeads == null)
        {
            CreateHead();
        }

        // Heads beyond the team size are deactivated, and repositionNow makes the grid lay out
        // only the active ones.
        for (int i = 0; i < mHeads.Length; ++i)
        {
            mHeads[i].gameObject.SetActive(i < data.maginfo.Length);
            if (i < data.maginfo.Length)
            {
                mHeads[i].Data = data.maginfo[i];
            }
        }
        mGrid.repositionNow = true;

        // The X scale starts at zero and the panel is activated before the tween, so every open
        // animates from nothing.
        mPanel.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
        gameObject.SetActive(true);
        TweenScale tws = TweenScale.Begin(mPanel, 0.15f, Vector3.one);
        tws.method = UITweener.Method.EaseOut;
    }

    private void OnClickFight()
    {
        if (onTrigger != null)
        {
            onTrigger.Invoke("ClickFight", mData);
        }
    }

    private void OnClickCancel()
    {
        TweenScale tws = TweenScale.Begin(mPanel, 0.15f, new Vector3(0.0f, 1.0f, 1.0f));
        tws.method = UITweener.Method.EaseOut;
        // The true flag makes the handler one-shot, so the deactivation runs only after this close
        // and not after the next open.
        EventDelegate.Add(tws.onFinished, () => { gameObject.SetActive(false); }, true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
