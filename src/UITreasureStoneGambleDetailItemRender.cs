/*
 * Shows one treasure stone as a list row. The row looks up the gem config by item_id, fills the
 * name, quality, icon and attribute text, and shows either an inserted marker or a use button.
 * Start caches the child widgets and wires the use button, which raises DO_INSERT_STONE with the
 * row's data. GetMaxString and GetColorString map a value against a maximum parsed from a
 * "type,max" list to a color tier string.
 */
using System;
using UnityEngine;

public class UITreasureStoneGambleDetailItemRender : UIItemRenderer
{
    private UILabel mName;
    private UILabel mQuality;
    private UILabel mAttribute1;
    private UITreasureStoneIconRenderer mRender;
    private UILabel mInserted;
    private UIButton mInsert;

    public UITreasureStoneGambleDetailItemRender():base()
    {

    }

    protected override void Start()
    {
        mName = UnityHelper.GetLabel(transform, "Name");
        mQuality = UnityHelper.GetLabel(transform,"Quality/Label");
        mInserted = UnityHelper.GetLabel(transform, "Inserted");
        mAttribute1 = UnityHelper.GetLabel(transform, "Attribute/Label1");
        mRender = UnityHelper.Get<UITreasureStoneIconRenderer>(transform, "Item");

        mInsert = UnityHelper.GetButton(transform, "Insert");
        UILabel label = UnityHelper.GetLabel(mInsert,"Label");
        label.text = "使用";

        EventDelegate.Add(mInsert.onClick, OnClickInsert);
        base.Start();
    }

    protected override void CommitData()
    {
        TreasureStoneValue value = mData as TreasureStoneValue;
        if (value != null)
        {
            XmlItemTreasureGem xml = XmlModel.Get<XmlItemTreasureGem>(value.item_id);
            // When the gem config is missing, the row keeps its previous contents.
            if (xml == null) { return; }
            mRender.Data = value;

            mName.text = xml.name;
            // The color index is quality plus one, e.g. quality 2 uses color 3.
            mName.color = ColorConfig.GetColor(xml.quality + 1);
            mQuality.text = xml.quality.ToString();
            //根据value.position是否有值判断是否已佩戴
            mInserted.gameObject.SetActive(value.position == 0 ? false : true);
            // The use button takes the opposite state of the marker set just above, so exactly one
            // of the two is visible.
            mInsert.gameObject.SetActive(!mInserted.gameObject.activeSelf);

            // Cleared first because attribute lines are appended below, and every line after the
            // first is preceded by a newline.
            mAttribute1.text = string.Empty;

            // add_attribute is a '|'-separated list of "numericId,value" pairs, e.g. "5,30|7,12"
            // yields two lines; a pair with one field or non-numeric text makes the parsing throw.
            string[] split = xml.add_attribute.Split(new char[] { '|' });
            for (int i = 0; i < split.Length; i++)
            {
                string[] info = split[i].Split(new char[]{','});
                int numericId = int.Parse(info[0]);
                float num = float.Parse(info[1]);
                XmlNumericBaseCell xmlNumeric = XmlModel.Get<XmlNumericBaseCell>(numericId);
                // Numeric ids with no config are skipped and add no line.
                if (xmlNumeric == null) { continue; }

                UILabel p = mAttribute1;
                if (p.text != string.Empty)
                {
                    p.text += "\n";
                }

                // num_type 1 shows the raw value, and every other type shows the value divided by
                // 10, e.g. 30 becomes 3.
                p.text += xmlNumeric.display +": +"+ (xmlNumeric.num_type == 1 ? num : num / 10f);
                // Types 2 and 3 also get a percent sign, so "7,12" with type 2 reads "+1.2%".
                if (xmlNumeric.num_type == 2 || xmlNumeric.num_type == 3)
                {
                    p.text += "%";
                }
            }
        }
    }

    /// <summary>
    /// Returns the second field of the first '|'-separated "type,max" pair whose type matches, or
    /// an empty string; pairs with fewer than two fields are skipped.
    /// </summary>
    private string GetMaxString(int type, string maxArgs) {
        string[] maxArray = maxArgs.Split(new char[] { '|' });
        for (int i = 0; i < maxArray.Length; ++i) {
            string[] maxs = maxArray[i].Split(new char[] { ',' });
            if( maxs.Length < 2 )continue;
            int maxType = int.Parse(maxs[0]);
            if (maxType == type) {
                return maxs[1];
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Maps value/max to tiers: below 0.25 gives 2, below 0.5 gives 3, below 0.75 gives 4, below 1
    /// gives 5, otherwise 6; e.g. 30 of 40 is 0.75 and gets tier 5.
    /// </summary>
    private string GetColorString(float value,string maxStr)
    {
        float maxValue = 0;
        float.TryParse(maxStr, out maxValue);
        // A zero or unparsable max falls back to the lowest tier, which also avoids dividing by
        // zero.
        if (maxValue == 0)
        {
            return ColorConfig.GetColorStr(2);
        }
        float percent = value / maxValue;
        if (percent < 0.25f)
        {
            return ColorConfig.GetColorStr(2);
        }
        else if (percent < 0.5f)
        {
            return ColorConfig.GetColorStr(3);
        }
        else if (percent < 0.75f)
        {
            return ColorConfig.GetColorStr(4);
        }
        else if (percent < 1)
        {
            return ColorConfig.GetColorStr(5);
        }
        else
        {
            return ColorConfig.GetColorStr(6);
        }
    }

    private void OnClickInsert()
    {
        // Without a handler the click does nothing.
        if (eventHandler != null)
        {
            eventHandler(TreasureStoneEventType.DO_INSERT_STONE, mData);
        }
    }
}
