/*
 * Shows one tactic's name in its quality color, its type, its level and its level-gated bonus
 * list, in a panel that grows open vertically each time data is committed. The Back button shrinks
 * the panel back to zero height and only then deactivates the object. The strengthen screen
 * reactivates it with new Data.
 */
using System;
using UnityEngine;

/// <summary>
/// UITacticsAttributePopup.cs
/// UI陣法属性系统牌 
/// </summary>
public class UITacticsAttributePopup : UIScriptBehaviour
{
    GameObject mPanel;
    GameObject mTop;
    UILabel mName;
    UILabel mLevel;
    UILabel mType;
    UILabel mAttribute;
    UISprite mBackground;
    UIButton mBack;

    protected override void Start()
    {
        mPanel = UnityHelper.GetObject(transform, "Panel");
        mTop = UnityHelper.GetObject(mPanel, "Top");
        mName = UnityHelper.GetLabel(mTop, "Name");
        mLevel = UnityHelper.GetLabel(mTop, "Level");
        mType = UnityHelper.GetLabel(mTop, "Type");
        mAttribute = UnityHelper.GetLabel(mPanel, "ScrollView/Attribute");
        mBackground = UnityHelper.GetSprite(mPanel, "Background");

        mBack = UnityHelper.GetButton(transform, "Back");
        EventDelegate.Add(mBack.onClick, OnBack);

        base.Start();
    }


    protected override void CommitData()
    {
        // Data that is not a TacticsValue, or a tactic without formation config, leaves the popup
        // unchanged.
        TacticsValue tactics = mData as TacticsValue;
        if (tactics != null)
        {
            XmlFormation formation = XmlModel.Get<XmlFormation>(tactics.fid);
            if (formation == null)
            {
                return;
            }

            mName.text = formation.name;
            mName.color = ColorConfig.GetColor(formation.quality);
            mType.text = formation.formation_type;
            mLevel.text = "+" + tactics.level;

            string str = string.Empty;
            // Builds the same bonus text as the strengthen screen from "level:bonusId" pairs,
            // yellow once reached and grey otherwise.
            string[] formgroup = formation.formation_att.Split(',');
            for (int i = 0; i < formgroup.Length; i++)
            {
                string[] attgroup = formgroup[i].Split(':');
                if (attgroup.Length < 2) continue;

                XmlFormationAdd xmlFormationAdd = XmlModel.Get<XmlFormationAdd>(attgroup[1]);
                if (xmlFormationAdd == null) continue;

                if (str != string.Empty)
                {
                    str += "\n";
                }

                string mColor = "[aaaaaa]";
                if (tactics.level >= int.Parse(attgroup[0]))
                {
                    mColor = "[ffff00]";
                }

                str += ColorConfig.FormatText("(" + attgroup[0] + "級) " + xmlFormationAdd.info, mColor);
            }
            mAttribute.text = str;

            int height = mAttribute.height + 100;

            // Y scale is set to 0 first, so each commit replays the 0.15 s ease-out opening from a
            // flat panel.
            mPanel.transform.localScale = new Vector3(1, 0, 1);
            TweenScale tweenPanelScale = TweenScale.Begin(mPanel, 0.15f, Vector3.one);
            tweenPanelScale.method = UITweener.Method.EaseOut;

            Vector3 dPos = mLevel.transform.localPosition;
            dPos.x = mName.width / 2f + 3f;
            mLevel.transform.localPosition = dPos;
        }
    }

    void OnBack()
    {
        OnClick();
    }

    void OnClick()
    {
        TweenScale tweenPanelScale = TweenScale.Begin(mPanel, 0.15f, 
            new Vector3(1, 0, 1));
        tweenPanelScale.method = UITweener.Method.EaseOut;
        // The last argument true makes this a one-shot handler: the object is deactivated when
        // this closing tween ends, and the handler does not fire on later tweens.
        EventDelegate.Add(tweenPanelScale.onFinished, delegate()
        {
            gameObject.SetActive(false);
        }, true);
    }
}
