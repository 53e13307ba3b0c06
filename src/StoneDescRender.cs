/*
 * Shows one stone's details: icon, quality-coloured name, level, equipped mark, and its main and
 * secondary attributes. CommitData reads the stone's config row, writes the first wash_add entry
 * to the main label and the rest, one per line, to the secondary label. Each attribute is coloured
 * by GetColorString from how close its value is to the maximum that GetMaxString finds in the
 * config's stat_max.
 */
using UnityEngine;

public class StoneDescRender : UIScriptBehaviour
{
	private UILabel mName;
    private UILabel mAttribute;         //主属性
    private UILabel mAttribute2;        //副属性
    private UIStoneIconRender mRender;  //符石渲染器
    private UILabel mLevel;
    private GameObject mIsEquipLabel;
    /// <summary>
    /// Set through IsEquip; it only reaches the label on the next CommitData.
    /// </summary>
    private bool mIsEquip;
	private StoneModel mModel;

	protected override void Start()
	{
		mName = UnityHelper.GetLabel(this.transform, "Name");
        mAttribute = UnityHelper.GetLabel(this.transform, "Attribute");
        mAttribute2 = UnityHelper.GetLabel(this.transform, "Attribute2");
        mRender = UnityHelper.Get<UIStoneIconRender>(this.transform, "IconRender");
		mLevel = UnityHelper.GetLabel (this.transform, "Level");
		mIsEquipLabel = UnityHelper.GetObject(this.transform, "IsEquip");
		mModel = ModelManager.GetModel<StoneModel>();
		base.Start();
	}

	protected override void CommitData()
	{
		StoneValue value = mData as StoneValue;
		if (value != null)
		{
            XmlFushi _xmlFuShi = XmlModel.Get<XmlFushi>(value.item_id);
            // Without a config row nothing is updated, so the labels keep what they showed before.
            if(_xmlFuShi == null)
            {
                return;
            }
            mRender.Data = value;
            mName.text = ColorConfig.GetColorStr(_xmlFuShi.quality) + _xmlFuShi.name;
			mLevel.text = value.level.ToString();
			mIsEquipLabel.SetActive(mIsEquip);
			#region 修改主副属性显示颜色

            string _strTemp = string.Empty;
            // wash_add must hold at least one entry; index 0 is the main attribute.
            XmlNumericBaseCell _xmlNumericBaseCell = XmlModel.Get<XmlNumericBaseCell>(value.wash_add[0].type);
            if(_xmlNumericBaseCell != null)
            {
                if(_strTemp != string.Empty)
                {
                    _strTemp += "\n";
                }
                string maxStr = GetMaxString(value.wash_add[0].type, _xmlFuShi.stat_max);
                _strTemp += GetColorString(value.wash_add[0].value, maxStr.Replace("%", string.Empty));
                // num_type 2 multiplies by 100 and num_type 3 divides by 10, both with a trailing
                // %; other types show the raw value. Example: 0.15 with num_type 2 shows +15, then
                // %, and 25 with num_type 3 shows +2.5, then %.
                _strTemp += _xmlNumericBaseCell.display_st + "+"
                    + (_xmlNumericBaseCell.num_type == 2f ? value.wash_add[0].value * 100f : _xmlNumericBaseCell.num_type == 3f ? value.wash_add[0].value / 10f : value.wash_add[0].value);
                if(_xmlNumericBaseCell.num_type == 2f || _xmlNumericBaseCell.num_type == 3f)
                {
                    _strTemp += "%";
                }
                mAttribute.text = _strTemp;
            }

            _strTemp = string.Empty;
            for(int i = 1; i < value.wash_add.Length; i++)
            {
                int type = value.wash_add[i].type;
                XmlNumericBaseCell _xmlNumericBaseCell2 = XmlModel.Get<XmlNumericBaseCell>(type);
                // Secondary entries whose attribute type has no config row are skipped.
                if(_xmlNumericBaseCell2 == null)
                {
                    continue;
                }
                if(_strTemp != string.Empty)
                {
                    _strTemp += "\n";
                }
                string maxStr = GetMaxString(type, _xmlFuShi.stat_max);
                _strTemp += GetColorString(value.wash_add[i].value, maxStr.Replace("%", string.Empty));
                _strTemp += _xmlNumericBaseCell2.display_st + "+"
                    + (_xmlNumericBaseCell2.num_type == 2f ? value.wash_add[i].value * 100f : _xmlNumericBaseCell2.num_type == 3f ? value.wash_add[i].value / 10f : value.wash_add[i].value);
                if(_xmlNumericBaseCell2.num_type == 2f || _xmlNumericBaseCell2.num_type == 3f)
                {
                    _strTemp += "%";
                }
            }
            mAttribute2.text = _strTemp;
			#endregion
		}
	}

    private string GetMaxString(int type, string maxArgs)
    {
        // maxArgs is a '|' list of "type,max" pairs; pairs with fewer than two parts are skipped
        // and the first matching type wins. No match returns an empty string, and a non-numeric
        // type makes int.Parse throw.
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
        // A missing, unreadable or zero maximum falls back to colour level 2 and also avoids
        // dividing by zero.
        if (num == 0f)
        {
            return ColorConfig.GetColorStr(2);
        }
        // Bands by value/max: under 0.25 gives 2, under 0.5 gives 3, under 0.75 gives 4, under 1
        // gives 5, and 1 or more gives 6. Example: 30 against a maximum of 40 is 0.75, giving 5.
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

	public bool IsEquip
	{
		set{ mIsEquip = value; }
	}
}
