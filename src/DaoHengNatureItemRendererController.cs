/*
 * Fills one row of the dao heng bonus list from a DaoHengImprovement, showing name, "+value" and
 * level. Even-indexed rows get a background strip. Active bonuses are drawn in orange and inactive
 * ones are greyed out.
 */
using UnityEngine;

public class DaoHengNatureItemRendererController : UIItemRenderer
{
    private UISprite mBg;
    private UILabel mLblName;
    private UILabel mLblValue;
    private UILabel mLblLevel;
    private UISprite mIcon;

    protected override void Start()
    {
        mBg = UnityHelper.GetSprite(base.transform, "Bg");
        mLblName = UnityHelper.GetLabel(base.transform, "LabelName");
        mLblValue = UnityHelper.GetLabel(base.transform, "LabelValue");
        mLblLevel = UnityHelper.GetLabel(base.transform, "Label");
        mIcon = UnityHelper.GetSprite(base.transform, "Icon");
        base.Start();
    }

    protected override void CommitData()
    {
        base.CommitData();
        DaoHengImprovement _img = (DaoHengImprovement)mData;
        // Even indexes show Bg and odd ones hide it, giving alternating stripes: rows 0 and 2 are
        // striped, rows 1 and 3 are not.
        if ((int)(_img.index % 2) == 0)
        {
            mBg.gameObject.SetActive(true);
        }
        else
        {
            mBg.gameObject.SetActive(false);
        }
        if (_img.is_on)
        {
            mLblName.color = ColorConfig.Orange;
            mLblName.effectStyle = UILabel.Effect.Outline;
            mLblValue.color = ColorConfig.Orange;
            mLblValue.effectStyle = UILabel.Effect.Outline;
            mLblLevel.color = ColorConfig.Orange;
            mLblLevel.effectStyle = UILabel.Effect.Outline;
            // Active bonuses keep the icon at full colour. Inactive ones below tint the icon and
            // all three labels to half grey (0.5).
            mIcon.color = new Color(1f, 1f, 1f);
        }
        else
        {
            mLblName.color = new Color(0.5f, 0.5f, 0.5f);
            mLblName.effectStyle = UILabel.Effect.Outline;
            mLblValue.color = new Color(0.5f, 0.5f, 0.5f);
            mLblValue.effectStyle = UILabel.Effect.Outline;
            mLblLevel.color = new Color(0.5f, 0.5f, 0.5f);
            mLblLevel.effectStyle = UILabel.Effect.Outline;
            mIcon.color = new Color(0.5f, 0.5f, 0.5f);
        }
        mLblName.text = _img.name;
        mLblName.MakePixelPerfect();
        // A value of 30 shows as "+30"; the plus sign is added here, not taken from the data.
        mLblValue.text ="+"+ _img.value;
        mLblValue.MakePixelPerfect();
        mLblLevel.text = _img.level.ToString();
        mLblLevel.MakePixelPerfect();

    }

}
