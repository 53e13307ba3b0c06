/*
 * Shows one row of upgrade bonuses. CommitData builds a yellow title from the data's id and level.
 * It then adds up the "id,value" entries in the attributes string into mBaceCalls, one total per
 * id, and writes one display line per total into mAttribute. A level of -1 replaces the title with
 * a red Max and stops before any parsing. CommitData uses the two labels and the list that
 * InitView creates from Start.
 */
using System.Collections.Generic;

public class UIAttributeCellRenderer : UIItemRenderer
{
    
    private UILabel mTitle;
    private UILabel mAttribute;

    /// <summary>
    /// Running totals keyed by id. Here num_type holds the summed bonus value, not the configured
    /// display type.
    /// </summary>
    private List<XmlNumericBaseCell> mBaceCalls;

    protected override void Start()
    {
        // InitView runs before base.Start, so the labels and the list already exist when base
        // start-up runs.
        InitView();

        base.Start();
    }

    private void InitView()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title");
        mAttribute = UnityHelper.GetLabel(transform, "Attribute");

        mBaceCalls = new List<XmlNumericBaseCell>();
    }

    protected override void CommitData()
    {
        PartnerAttributeCellValue TData = (PartnerAttributeCellValue)mData;

        if (TData != null)
        {
            // Groups are split on '|', entries within a group on ';', and id and value on ','. For
            // example, "1,100;2,50|1,20" gives id 1 = 120 and id 2 = 50.
            string[] attributes = TData.attributes.Split('|');
            // The id picks the wording group: 5 and above, 3–4, or 2 and below. Its parity picks
            // "current" (odd) or "target" (even). For example, id 3 is above 2 and odd, so it
            // shows the current-advancement title.
            if (TData.id > 4)
            {
                if (TData.id % 2 == 1)
                {
                    mTitle.text = ColorConfig.YellowString + "當前突破：" + TData.level;
                }
                else
                {
                    mTitle.text = ColorConfig.YellowString + "突破目標：" + TData.level;
                }
            }
            else if (TData.id > 2)
            {
                if (TData.id % 2 == 1)
                {
                    mTitle.text = ColorConfig.YellowString + "當前進階：" + TData.level;
                }
                else
                {
                    mTitle.text = ColorConfig.YellowString + "進階目標：" + TData.level;
                }
            }
            else
            {
                if (TData.id % 2 == 1)
                {
                    mTitle.text = ColorConfig.YellowString + "當前強化：" + TData.level;
                }
                else
                {
                    mTitle.text = ColorConfig.YellowString + "強化目標：" + TData.level;
                }
            }
            // Level -1 rewrites the title set above with a red Max, puts a green no-bonus message
            // in mAttribute, and returns before the totals are touched.
            if (TData.level == -1)
            {
                mAttribute.text = ColorConfig.GreenString + "無屬性附加";
                if (TData.id > 4)
                {
                    if (TData.id % 2 == 1)
                    {
                        mTitle.text = ColorConfig.YellowString + "當前突破：" + ColorConfig.RedString + "Max";
                    }
                    else
                    {
                        mTitle.text = ColorConfig.YellowString + "突破目標：" + ColorConfig.RedString + "Max";
                    }
                }
                else if (TData.id > 2)
                {
                    if (TData.id % 2 == 1)
                    {
                        mTitle.text = ColorConfig.YellowString + "當前進階：" + ColorConfig.RedString + "Max";
                    }
                    else
                    {
                        mTitle.text = ColorConfig.YellowString + "進階目標：" + ColorConfig.RedString + "Max";
                    }
                }
                else
                {
                    if (TData.id % 2 == 1)
                    {
                        mTitle.text = ColorConfig.YellowString + "當前強化：" + ColorConfig.RedString + "Max";
                    }
                    else
                    {
                        mTitle.text = ColorConfig.YellowString + "強化目標：" + ColorConfig.RedString + "Max";
                    }
                }

                return;
            }
            // Cleared on every commit that lists bonuses so that totals from an earlier item are not
            // carried over.
            mBaceCalls.Clear();
            for (int i = 0; i < attributes.Length; i++)
            {
                string[] a = attributes[i].Split(';');
                for (int j = 0; j < a.Length; j++)
                {
                    string[] num = a[j].Split(',');
                    { 
                        bool isExitId = false;
                        // Linear search over the totals. A repeated id is added to its existing
                        // total rather than appended. int.Parse and float.Parse throw on
                        // non-numeric text.
                        for (int n = 0; n < mBaceCalls.Count; n++)
                        {
                            if (mBaceCalls[n].id == int.Parse(num[0]))
                            {
                                isExitId = true;
                                mBaceCalls[n].num_type += float.Parse(num[1]);
                            }
                        }
                        if (isExitId == false)
                        {
                            XmlNumericBaseCell value = new XmlNumericBaseCell();
                            value.id = int.Parse(num[0]);
                            value.num_type = float.Parse(num[1]);
                            mBaceCalls.Add(value);
                        }
                    }
                }
            }
            if (mBaceCalls.Count == 0)
            {
                mAttribute.text = "無屬性附加";
            }
            else
            {
                string str = string.Empty;
                foreach (XmlNumericBaseCell value in mBaceCalls)
                {
                    // The config entry's num_type sets the scale. Type 1 shows the raw total. Type
                    // 2 divides by 10 and adds "%". Any other type divides by 1000, and adds "%"
                    // only for type 3. For example, 150 with type 2 shows "+15%", and 1500 with
                    // type 3 shows "+1.5%".
                    XmlNumericBaseCell base_value = XmlModel.Get<XmlNumericBaseCell>(value.id);
                    if (base_value != null)
                    {
                        if (str != string.Empty)
                        {
                            str += "\n";
                        }
                        str += base_value.display + ": +" + (base_value.num_type == 1 ? value.num_type : base_value.num_type == 2 ? value.num_type / 10 : value.num_type / 1000);
                        if (base_value.num_type == 2 || base_value.num_type == 3)
                        {
                            str += "%";
                        }
                    }
                    else
                    {
                        // Ids with no config entry are skipped. The placeholder text is used only
                        // when the single total has no config entry.
                        if (mBaceCalls.Count == 1)
                        {
                            str = "暫無加成";
                        }
                    }
                }

                // Odd ids (current) are drawn white and even ids (target) green.
                if (TData.id % 2 == 1)
                {
                    mAttribute.text = ColorConfig.WhiteString + str;
                }
                else
                {
                    mAttribute.text = ColorConfig.GreenString + str;
                }
            }
        }
    }
}
