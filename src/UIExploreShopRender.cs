/*
 * Renders one exploration shop entry in one of two layouts. When purchase_type is 1 it shows a
 * plain item from its shop XML row, priced in fuzhi or gold, with a level note and an enabled
 * exchange button. Otherwise, if the entry carries a stone, it looks up the stone's XmlFushi row,
 * takes a gold price from a quality table and lists each washed attribute tinted by how close it
 * comes to the stone's maximum. Both layouts light one star sprite per quality or star point and
 * then place the cost icon beside the price; the exchange button forwards the entry through
 * eventHandler.
 */
using UnityEngine;

public class UIExploreShopRender : UIItemRenderer 
{
	private UISprite mBackground;
	private UILabel mNeed;
	private UISprite mCost;
	private UISprite mBorder;
	private UISprite mIcon;
	private UISprite mColor;
	private UILabel mName;
    private UILabel mDescription;
	private UILabel mAttribute1;
	private UILabel mAttribute2;
	private UIButton mExchange;
    private UILabel mLabel;
	private UIGrid mGrid;
	
	protected override void Start()
	{
        mBackground = UnityHelper.GetSprite(transform, "Background");
        GameObject objItem = UnityHelper.GetObject(transform, "Item");
        mNeed = UnityHelper.GetLabel(transform, "Need");
        mCost = UnityHelper.GetSprite(transform, "Cost");
        mBorder = UnityHelper.GetSprite(objItem, "Border");
        mIcon = UnityHelper.GetSprite(objItem, "Icon");
        mColor = UnityHelper.GetSprite(objItem, "Color");
        mName = UnityHelper.GetLabel(transform, "Name");
        mDescription = UnityHelper.GetLabel(transform, "Description");
        mAttribute1 = UnityHelper.GetLabel(transform, "Attribute/Label1");
        mAttribute2 = UnityHelper.GetLabel(transform, "Attribute/Label2");
        mLabel = UnityHelper.GetLabel(transform, "Label");
        mGrid = UnityHelper.Get<UIGrid>(transform, "Item/Quality");
        mExchange = UnityHelper.GetButton(transform, "Exchange");

        EventDelegate.Add(mExchange.onClick, OnClickExchange);
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		ExploreShopValue data = mData as ExploreShopValue;
		if (data != null)
		{
            if (data.xml.purchase_type == 1)
            {     
                mIcon.spriteName = data.xml.pic;
                mBorder.spriteName = "item_frame_1";
                mColor.spriteName = "frame_color_1";

                mName.text = data.xml.name;
                mName.color = ColorConfig.GetColor(data.xml.quality);
                mLabel.text = data.xml.buy_type;
                mLabel.color = ColorConfig.Blue;

                string description = ColorConfig.MiniumString + data.xml.dec;
                // A red requirement line is added only while the player's level is below open_lv.
                if (GlobalModel.GetUser().level < data.xml.open_lv)
                {
                    description += "\n" + ColorConfig.RedString + data.xml.open_lv + "級才可以鑲嵌";
                }
                mDescription.text = description;
                mAttribute1.text = string.Empty;
                mAttribute2.text = string.Empty;

                // A non-zero exchange_cost means a fuzhi price; otherwise the gold price from
                // exchange_costyb is shown.
                if (data.xml.exchange_cost != 0)
                {
                    mCost.spriteName = "fuzhi";
                    mNeed.text = data.xml.exchange_cost.ToString();
                }
                else
                {
                    mCost.spriteName = "gold";
                    mNeed.text = data.xml.exchange_costyb.ToString();
                }
                mExchange.isEnabled = true;

                mBackground.spriteName = "cell_bg";
                // All six star sprites are hidden first so that a reused renderer drops the stars
                // of its previous entry, then sprites 1 to quality are shown.
                for (int i = 1; i <= 6; i++)
                {
                    UnityHelper.GetObject(mGrid, "Sprite" + i).SetActive(false);
                }

                for (int i = 1; i <= data.xml.quality; i++)
                {
                    UnityHelper.GetObject(mGrid, "Sprite" + i).SetActive(true);
                }

                mGrid.Reposition();
            }
            else if (data.stone != null)
            {
                XmlFushi xml = XmlModel.Get<XmlFushi>(data.stone.item_id);
                if (xml == null)
                {
                    // An unknown item id returns early and leaves the renderer's previous content
                    // and cost icon position unchanged.
                    return;
                }
                mIcon.spriteName = "fushi_2_1";
                mBorder.spriteName = "item_frame_1";
                mColor.spriteName = "frame_color_1";

                mName.text = xml.name;
                mName.color = ColorConfig.GetColor(xml.star);
                mLabel.text = data.xml.buy_type;
                mLabel.color = ColorConfig.Purple;

                mDescription.text = string.Empty;
                mAttribute1.text = string.Empty;
                mAttribute2.text = string.Empty;

                mCost.spriteName = "gold";

                // exchange_costsj is a '|' list of comma groups whose first field is a quality;
                // the field at index wash_add.Length is the price. E.g. "3,10,20,30" with quality
                // 3 and two attributes shows 30. Without a match the old price text remains.
                string[] exchangeArgs = data.xml.exchange_costsj.Split('|');
                for (int i = 0; i < exchangeArgs.Length; i++)
                {
                    string[] args = exchangeArgs[i].Split(',');
                    if (int.Parse(args[0]) == xml.quality)
                    {
                        mNeed.text = args[data.stone.wash_add.Length];
                    }
                }

                for (int i = 0; i < data.stone.wash_add.Length; i++)
                {
                    XmlNumericBaseCell nXml = XmlModel.Get<XmlNumericBaseCell>(data.stone.wash_add[i].type);
                    if (nXml == null)
                    {
                        continue;
                    }

                    // The first two attributes go to the first label and the rest to the second,
                    // one per line.
                    UILabel label = i < 2 ? mAttribute1 : mAttribute2;
                    if (label.text != string.Empty)
                    {
                        label.text += "\n";
                    }

                    // The displayed value is value / cu. For num_type 2 or 3 it is shown
                    // multiplied by 100 with a "%" sign. The colour tier compares the value, times 100
                    // when stat_max is a percentage, against stat_max with any "%" removed.
                    float value = data.stone.wash_add[i].value / data.stone.wash_add[i].cu;
                    string maxStr = GetMaxString(data.stone.wash_add[i].type, xml.stat_max);

                    label.text += GetColorString(maxStr.Contains("%") ? value * 100 : value, maxStr.Replace("%", string.Empty));
                    label.text += nXml.display + ": +" + (nXml.num_type == 2 || nXml.num_type == 3 ? value * 100 : value);

                    if (nXml.num_type == 2 || nXml.num_type == 3)
                    {
                        label.text += "%";
                    }
                }

                // Only is_can equal to 1 enables the button; UIExploreShop sets it to 0 after a
                // successful exchange.
                mExchange.isEnabled = data.stone.is_can == 1;

                mBackground.spriteName = "cell_bg1";
                for (int i = 1; i <= 6; i++)
                {
                    UnityHelper.GetObject(mGrid, "Sprite" + i).SetActive(false);
                }

                for (int i = 1; i <= xml.star; i++)
                {
                    UnityHelper.GetObject(mGrid, "Sprite" + i).SetActive(true);
                }

                mGrid.Reposition();
            }
			
			// Moves the cost icon to the price label's x minus half its width, the left edge of a
			// centre-pivoted label; e.g. x 100 and width 60 put the icon at x 70.
			Vector3 pos = mNeed.transform.localPosition;
			pos.x -= mNeed.width / 2f;
			mCost.transform.localPosition = pos;
		}
	}

    /// <summary>
    /// Splits maxArgs into '|' groups of "type,max" and returns the max text of the first group
    /// whose type matches, skipping groups with fewer than two fields; e.g. "1,500|5,10%" with type
    /// 5 gives "10%". An empty string means no match.
    /// </summary>
    private string GetMaxString(int type, string maxArgs)
    {
        string[] args = maxArgs.Split('|');
        for (int i = 0; i < args.Length; i++)
        {
            string[] tmp = args[i].Split(',');
            if (tmp.Length < 2)
            {
                continue;
            }

            int t = int.Parse(tmp[0]);
            if (t == type)
            {
                return tmp[1];
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Maps value/max to a colour tier: under 0.25 gives 2, under 0.5 gives 3, under 0.75 gives 4,
    /// under 1 gives 5, anything else 6; e.g. 45 against 60 is 0.75, so tier 5. A max that is zero
    /// or fails to parse gives tier 2.
    /// </summary>
    private string GetColorString(float value, string maxStr)
    {
        float max = 0.0f;
        float.TryParse(maxStr, out max);
        if (max == 0)
        {
            return ColorConfig.GetColorStr(2);
        }

        float rate = value / max;
        if (rate < 0.25f)
        {
            return ColorConfig.GetColorStr(2);
        }
        else if (rate < 0.5f)
        {
            return ColorConfig.GetColorStr(3);
        }
        else if (rate < 0.75f)
        {
            return ColorConfig.GetColorStr(4);
        }
        else if (rate < 1.0f)
        {
            return ColorConfig.GetColorStr(5);
        }

        return ColorConfig.GetColorStr(6);
    }
	
	private void OnClickExchange()
	{
        if (eventHandler != null)
        {
            eventHandler("ClickExchange", mData);
        }
	}
}
