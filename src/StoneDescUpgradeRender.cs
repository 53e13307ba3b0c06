/*
 * Shows the stone being upgraded: icon, coloured name, level, experience bar, and main and
 * secondary attributes drawn by the same rules as the plain detail panel. CommitData draws the
 * stored state; SetExp previews the experience the chosen material would add, possibly showing a
 * higher level and starting blink tweens; PlayEffect plays the success animation. The upgrade
 * button only raises "OnUpgrade" to eventHandler, so the request itself is made by whoever
 * listens.
 */
using UnityEngine;

/// <summary>
/// 符石升级描述界面
/// </summary>
public class StoneDescUpgradeRender : UIScriptBehaviour
{
    /// <summary>
    /// Receives only "OnUpgrade", with null data.
    /// </summary>
    public TypeEventHandler eventHandler;
    private UILabel mName;
    private UILabel mAttribute;     //主属性
    private UILabel mAttribute2;        //副属性
    private UIStoneIconRender mRender;  //符石渲染器
    private UIProgressBar mProgress;
    private UILabel mProgressLabel;
    private UISprite mForeground;
    private UILabel mLevel;
    private UIButton mBtnUpgrade;
    private UILabel mSilverNum;

    private StoneModel mModel;
    protected override void Start()
    {
        mName = UnityHelper.GetLabel(this.transform, "Name");
        mAttribute = UnityHelper.GetLabel(this.transform, "Attribute");
        mAttribute2 = UnityHelper.GetLabel(this.transform, "Attribute2");
        mRender = UnityHelper.Get<UIStoneIconRender>(this.transform, "IconRender");

        mProgress = UnityHelper.Get<UIProgressBar>(this.transform, "Progress");
        mProgressLabel = UnityHelper.GetLabel(mProgress, "Label");
        mForeground = UnityHelper.GetSprite(mProgress, "Foreground");
        mLevel = UnityHelper.GetLabel(mProgress, "Level");
        mBtnUpgrade = UnityHelper.GetButton(this.transform, "Upgrade");
        mSilverNum = UnityHelper.GetLabel(mBtnUpgrade, "SilverNum");
        EventDelegate.Add(mBtnUpgrade.onClick, OnBtnUpgrade);
        mModel = ModelManager.GetModel<StoneModel>();
        base.Start();
    }

    protected override void CommitData()
    {
        StoneValue value = mData as StoneValue;
        if (value != null)
        {
            XmlFushi _xmlFuShi = XmlModel.Get<XmlFushi>(value.item_id);
            if (_xmlFuShi == null)
            {
                return;
            }
            // The level row is looked up by level and quality; its need_exp is the size of the bar
            // at that level.
            XmlFushiLv _xmlFuShiLv = mModel.GetXmlStoneLv(value.level, _xmlFuShi.quality);
            mRender.Data = value;
            mName.text = ColorConfig.GetColorStr(_xmlFuShi.quality) + _xmlFuShi.name;
            mLevel.text = value.level.ToString();
            // Level 30 is treated as the cap: the bar is full and reads "max". Below it the bar is
            // exp / need_exp, so 40 of 160 fills a quarter and reads "40/160".
            if(value.level >= 30)
            {
                mProgress.value = 1;
                mProgressLabel.text = "max";
            }else
            {
                mProgress.value = (float)value.exp / (float)_xmlFuShiLv.need_exp;
                mProgressLabel.text = string.Format("{0}/{1}", value.exp, _xmlFuShiLv.need_exp);
            }

            string _strTemp = string.Empty;
            XmlNumericBaseCell _xmlNumericBaseCell = XmlModel.Get<XmlNumericBaseCell>(value.wash_add[0].type);
            if (_xmlNumericBaseCell != null)
            {
                if (_strTemp != string.Empty)
                {
                    _strTemp += "\n";
                }
                // Same rules as the detail panel: entry 0 is the main attribute, num_type 2 is
                // shown times 100 and 3 divided by 10, both with %, and the colour comes from the
                // value against stat_max.
                string maxStr = GetMaxString(value.wash_add[0].type, _xmlFuShi.stat_max);
                _strTemp += GetColorString(value.wash_add[0].value, maxStr.Replace("%", string.Empty));
                _strTemp += _xmlNumericBaseCell.display_st + "+"
                    + (_xmlNumericBaseCell.num_type == 2f ? value.wash_add[0].value * 100f : _xmlNumericBaseCell.num_type == 3f ? value.wash_add[0].value / 10f : value.wash_add[0].value);
                if (_xmlNumericBaseCell.num_type == 2f || _xmlNumericBaseCell.num_type == 3f)
                {
                    _strTemp += "%";
                }
                mAttribute.text = _strTemp;
            }

            _strTemp = string.Empty;
            for (int i = 1; i < value.wash_add.Length; i++)
            {
                int type = value.wash_add[i].type;
                XmlNumericBaseCell _xmlNumericBaseCell2 = XmlModel.Get<XmlNumericBaseCell>(type);
                if (_xmlNumericBaseCell2 == null)
                {
                    continue;
                }
                if (_strTemp != string.Empty)
                {
                    _strTemp += "\n";
                }
                string maxStr = GetMaxString(type, _xmlFuShi.stat_max);
                _strTemp += GetColorString(value.wash_add[i].value, maxStr.Replace("%", string.Empty));
                _strTemp += _xmlNumericBaseCell2.display_st + "+"
                    + (_xmlNumericBaseCell2.num_type == 2f ? value.wash_add[i].value * 100f : _xmlNumericBaseCell2.num_type == 3f ? value.wash_add[i].value / 10f : value.wash_add[i].value);
                if (_xmlNumericBaseCell2.num_type == 2f || _xmlNumericBaseCell2.num_type == 3f)
                {
                    _strTemp += "%";
                }
            }
            mAttribute2.text = _strTemp;
        }
    }

    private string GetMaxString(int type, string maxArgs)
    {
        // Returns the max text of the first "type,max" pair in stat_max that matches type, or an
        // empty string; short pairs are skipped.
        string[] maxArr = maxArgs.Split('|');
        for (int i = 0; i < maxArr.Length; i++)
        {
            string[] itemArr = maxArr[i].Split(',');
            if (itemArr.Length < 2)
            {
                continue;
            }
            int num = int.Parse(itemArr[0]);
            if (num == type)
            {
                return itemArr[1];
            }
        }
        return string.Empty;
    }

    private string GetColorString(float value, string maxStr)
    {
        float num = 0f;
        float.TryParse(maxStr, out num);
        // A zero or unparsable maximum gives colour level 2; otherwise value/max picks 2 to 6 in
        // quarter steps, with 1 or more giving 6.
        if (num == 0f)
        {
            return ColorConfig.GetColorStr(2);
        }
        float ratio = value / num;
        if (ratio < 0.25f)
        {
            return ColorConfig.GetColorStr(2);
        }
        if (ratio < 0.5f)
        {
            return ColorConfig.GetColorStr(3);
        }
        if (ratio < 0.75f)
        {
            return ColorConfig.GetColorStr(4);
        }
        if (ratio < 1f)
        {
            return ColorConfig.GetColorStr(5);
        }
        return ColorConfig.GetColorStr(6);
    }

    private void OnBtnUpgrade()
    {
        AudioManager.GetInstance().PlaySound("qianghua");
        StoneValue value = mData as StoneValue;
        // A maxed stone shows an alert and raises nothing.
        if (value.level >= 30)
        {
            LabelAlert.Show("該符石已滿級，無法進行強化");
            return;
        }

        if (eventHandler != null)
        {
            eventHandler("OnUpgrade", null);
        }
    }
    /// <summary>
    /// Preview only; the stone data is not changed. allCurrentExp adds expNum to the stone's
    /// running total, taken as the level row's exp_min plus exp, and the level row for that total
    /// decides whether a level-up is shown. Example: exp_min 100, exp 20 and expNum 50 give 170; if
    /// the row for 170 is above the current level, the new level is shown.
    /// </summary>
    public void SetExp(int expNum)
    {
        StoneValue value = mData as StoneValue;
        XmlFushi _xmlFuShi = XmlModel.Get<XmlFushi>(value.item_id);
        XmlFushiLv _xmlFuShiLv = mModel.GetXmlStoneLv(value.level, _xmlFuShi.quality);
        int allCurrentExp = _xmlFuShiLv.exp_min + value.exp + expNum;
        XmlFushiLv _finalXmlFuShiLv = mModel.GetXmlStoneLvFromExp(allCurrentExp, _xmlFuShi.quality);
        // On a level-up the level, bar and label tweens restart from the beginning, so they blink
        // again on every preview.
        if(_finalXmlFuShiLv.lv > value.level)
        {
            mLevel.text = _finalXmlFuShiLv.lv.ToString();
            mLevel.GetComponent<TweenAlpha>().enabled = true;
            mLevel.GetComponent<TweenAlpha>().ResetToBeginning();
            mProgress.value = (float)allCurrentExp / (float)_xmlFuShiLv.need_exp;
            mForeground.GetComponent<TweenAlpha>().enabled = true;
            mForeground.GetComponent<TweenAlpha>().ResetToBeginning();
            // The label still measures against the current level's need_exp, not the new level's.
            mProgressLabel.text = string.Format("{0}/{1}", value.exp + expNum, _xmlFuShiLv.need_exp);
            mProgressLabel.GetComponent<TweenAlpha>().enabled = true;
            mProgressLabel.GetComponent<TweenAlpha>().ResetToBeginning();
        }else
        {
            // Without a level-up the tweens are stopped and alpha forced to 1, so a blink left
            // from an earlier preview does not leave them faded.
            mLevel.text = value.level.ToString();
            mLevel.GetComponent<TweenAlpha>().enabled = false;
            mLevel.alpha = 1;
            mProgress.value = (float)(value.exp + expNum) / (float)_xmlFuShiLv.need_exp;
            mForeground.GetComponent<TweenAlpha>().enabled = false;
            mForeground.alpha = 1;
            mProgressLabel.text = string.Format("{0}/{1}", value.exp + expNum, _xmlFuShiLv.need_exp);
            mProgressLabel.GetComponent<TweenAlpha>().enabled = false;
            mProgressLabel.alpha = 1;
        }
    }
    public void PlayEffect()
    {
        // One-shot frame animation under this panel, destroyed when it ends; its onFinished then
        // shows the "strengthen_succ" effect.
        UIAnimation ui = EffectManager.Show("Strengthen", "hit_", base.transform);
        ui.depth = 45;
        ui.width = 300;
        ui.height = 370;
        ui.framerate = 18;
        ui.destroyOnFinish = true;
        ui.loop = false;
        ui.Play ();
        ui.onFinished = () => {
            EffectManager.ShowName("strengthen_succ", base.transform, 999);
        };
    }
}
