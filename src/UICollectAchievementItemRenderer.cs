/*
 * Draws one achievement milestone in the detail canvas's right list. CommitData parses
 * couple_group for the threshold and nextCouple_group for the next one. From these it sets the
 * label, one of three dot sprites, a progress bar with an effect sliding along the line, and
 * hidden tip text. Pressing the row shows the tip and releasing hides it. ShowAchievementEffect
 * plays a one-shot animation when the detail canvas lands its fly effect here.
 */
using System;
using UnityEngine;

public class UICollectAchievementItemRenderer : UIItemRenderer
{
    //线
    private GameObject mLine;
    //名字
    private UILabel mName;
    //圆点
    private UISprite mDot;
    //提示
    private UISprite mTips;
    private UILabel mTipsLabel;
    //特效
    private UISprite mEffect;
    //进度条
    private UIProgressBar mProgressBar;
    private UIAnimation mAchievementEffect;
    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }

    private void InitView()
    {
        mLine = UnityHelper.GetObject(transform, "Line");
        mName = UnityHelper.GetLabel(transform, "Name");
        mDot = UnityHelper.GetSprite(transform, "Dot");
        mTips = UnityHelper.GetSprite(transform, "Tips/Background");
        mTipsLabel = UnityHelper.GetLabel(mTips, "Label");
        mProgressBar = UnityHelper.Get<UIProgressBar>(transform,"Line");
        mEffect = UnityHelper.GetSprite(transform,"Line/Effect");
        mAchievementEffect = UnityHelper.Get<UIAnimation>(transform, "Effect");
    }

    private void InitEvent()
    {
        // onPress fires on both press and release, so the tip stays visible only while the row is
        // held.
        UIEventListener.Get(gameObject).onPress = OnShow;
    }

    protected override void CommitData()
    {
        CollectAchievementItemValue value = mData as CollectAchievementItemValue;
        if (value != null)
        {
            // The connecting line is hidden on the last row, where there is no next milestone.
            mLine.gameObject.SetActive(!value.isLast);
            string[] nextGroup = value.couple_group.Split(':');
            mName.text = "完成" + nextGroup[0] + "項";
            // A zero threshold gets its own dot, and OnShow checks that sprite name to suppress
            // the tip.
            if (int.Parse(nextGroup[0]) == 0)
            {
                mDot.spriteName = "wancheng_0";
            }
            else if (value.activityNum >= int.Parse(nextGroup[0]))
            {
                mDot.spriteName = "wancheng";
            }
            else
            {
                mDot.spriteName = "weiwancheng";
            }

            //设置线条和特效
            string[] curGroup = value.couple_group.Split(':');
            string[] nextGroup1 = value.nextCouple_group.Split(':');
            // The fraction of the way from this threshold to the next. For example, with
            // thresholds 3 and 6 and activityNum 4, the value is 1/3 and the effect sits at y =
            // -30 + 28 = -2.
            mProgressBar.value = (float)(value.activityNum - int.Parse(curGroup[0])) / (float)(int.Parse(nextGroup1[0]) - int.Parse(curGroup[0]));
            mEffect.transform.localPosition = new Vector3(0, -30 + mProgressBar.value * 84, 0);
            string color = (value.activityNum >= int.Parse(curGroup[0])) ? ColorConfig.GreenString : ColorConfig.WhiteString;
            string str = string.Empty;
            if (int.Parse(nextGroup[0]) == 0)
            {
                str = "暫無加成";
            }
            else
            {
                str = "全體武將";
            }
            // Parses the same "id,amount;id,amount" part of couple_group as the detail canvas.
            // Because str already starts with a heading, every bonus goes on its own line.
            string[] addGroup = curGroup[1].Split(';');
            for (int i = 0; i < addGroup.Length; i++)
            {
                string[] group = addGroup[i].Split(',');
                XmlNumericBaseCell xmlNumeric = XmlModel.Get<XmlNumericBaseCell>(group[0]);
                if (xmlNumeric == null)
                {
                    continue;
                }
                if (str != string.Empty)
                {
                    str += "\n";
                }
                str += color + xmlNumeric.display + ": +" + group[1];
                if (xmlNumeric.num_type == 2 || xmlNumeric.num_type == 3)
                {
                    str += "%";
                }
            }
            mTipsLabel.text = str;
        }

    }

    private void OnShow(GameObject go, bool state)
    {
        // No tip appears for a zero-threshold row, even while pressed.
        if (state && mDot.spriteName != "wancheng_0")
        {
            mTips.alpha = 1;
        }
        else
        {
            mTips.alpha = 0;
        }
    }

    /// <summary>
    /// 显示成就特效
    /// </summary>
    public void ShowAchievementEffect()
    {
        mAchievementEffect.framerate = 12;
        mAchievementEffect.gameObject.SetActive(true);
        mAchievementEffect.isPlay = true;
        // Switching the effect off at the end lets the next activation play it again from the
        // start.
        mAchievementEffect.onFinished = () =>
        {
            mAchievementEffect.isPlay = false;
            mAchievementEffect.gameObject.SetActive(false);
        };
    }
}
