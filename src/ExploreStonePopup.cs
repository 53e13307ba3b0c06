/*
 * Shows one stone in a popup: its icon, its quality-coloured name and one line per rolled
 * attribute. Each attribute is coloured by how close its value is to the stone's configured
 * maximum for that type. Show keeps a single instance, creating it on first use and later only
 * replacing its data and handler. Hide closes it and forgets the instance. Both buttons close the
 * popup.
 */
using System;
using UnityEngine;

public class ExploreStonePopup : UIScriptBehaviour
{
    //变量
    private static ExploreStonePopup mInstance = null;
    private UILabel mName;
    private UILabel mAttribute;
    private UIStoneIconRender mRender;


    protected override void Start()
    {
        //获取组件
        mName = UnityHelper.GetLabel(transform, "Popup/Name");
        mAttribute = UnityHelper.GetLabel(transform, "Popup/Attribute");
        mRender = UnityHelper.Get<UIStoneIconRender>(transform, "Popup/IconRender");

        //添加响应
        UIButton refine = UnityHelper.GetButton(transform, "Popup/Confirm");
        EventDelegate.Add(refine.onClick, OnClickClose);
        UIButton close = UnityHelper.GetButton(transform, "Popup/Close");
        EventDelegate.Add(close.onClick, OnClickClose);


        base.Start();
    }

    protected override void CommitData()
    {
        StoneValue data = mData as StoneValue;
        if (data != null)
        {
            // Nothing is drawn when the stone's item_id has no XML entry.
            XmlFushi xml = XmlModel.Get<XmlFushi>(data.item_id);
            if (xml == null) return;
            //宝石图标
            mRender.Data = data;
            //宝石名称
            mName.text = ColorConfig.GetColorStr(xml.quality) + xml.name;
            Vector3 position = mName.transform.localPosition;
            position.x += mName.width / 2f;
            string str = string.Empty;
            //获取宝石属性
            for (int i = 0; i < data.wash_add.Length; i++)
            {
                int type = data.wash_add[i].type;
                float value = data.wash_add[i].value;
                XmlNumericBaseCell item = XmlModel.Get<XmlNumericBaseCell>(type);
                if (item == null) continue;
                
                if (str != string.Empty) str += "\n";
                // max keeps any % sign for display; the sign is stripped before the value is
                // compared with it.
                string max = GetMaxString(type, xml.stat_max);
                str += GetColorString(value, max.Replace("%", string.Empty));
                // num_type 2 shows the value times 100 and num_type 3 shows it divided by 10, both
                // followed by %. For example, 0.15 with num_type 2 reads +15%.
                str += item.display_st + "+" + (item.num_type == 2 ? value * 100 : item.num_type == 3 ? value / 10 : value);
                if (item.num_type == 2 || item.num_type == 3)
                {
                    str += "%";
                }
                if (max != string.Empty)
                {
                    str += " [00ff00](最大" + max + ")[-]";
                }
            }

            mAttribute.text = str;
        }
    }

    /// <summary>
    /// 获得宝石的最大属性值
    /// </summary>
    /// <param name="type"></param>
    /// <param name="maxArgs"></param>
    /// <returns></returns>
    private string GetMaxString(int type, string maxArgs)
    {
        string[] values = maxArgs.Split('|');
        for (int i = 0; i < values.Length; i++)
        {
            string[] items = values[i].Split(',');
            if (items.Length < 2) continue;
            int key = int.Parse(items[0]);
            if (key == type)
            {
                return items[1];
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// The colour steps up with value/max in quarters: below 0.25 green, then blue, purple and
    /// orange, and gold from 1.0. For example, 60 of 120 is 0.5, which gives purple. An empty,
    /// unparsable or zero max gives green.
    /// </summary>
    private string GetColorString(float value, string maxStr)
    {
        float max = 0;
        float.TryParse(maxStr, out max);
        if (max == 0) return ColorConfig.GetColorStr((int)StoneColor.GREEN);
        float result = value / max;
        if (result < 0.25f) return ColorConfig.GetColorStr((int)StoneColor.GREEN);
        else if (result < 0.5f) return ColorConfig.GetColorStr((int)StoneColor.BLUE);
        else if (result < 0.75f) return ColorConfig.GetColorStr((int)StoneColor.PURPLE);
        else if (result < 1.0f) return ColorConfig.GetColorStr((int)StoneColor.ORANGE);
        else return ColorConfig.GetColorStr((int)StoneColor.GOLD);
    }

    private void OnClickRefine()
    {
        if (onTrigger != null) onTrigger("ShowRefine", mData);
        OnClickClose();
    }
    private void OnClickForge()
    {
        if (onTrigger != null) onTrigger("ShowForge", mData);
        OnClickClose();
    }
    private void OnClickReplace()
    {
        if (onTrigger != null) onTrigger("ShowListPopup", mData);
        OnClickClose();
    }

    private void OnClickClose()
    {
        PopupManager.RemovePopup(gameObject, true);
    }

    public static void Show(StoneValue value, TypeEventHandler handler = null)
    {
        // The instance is built and added to PopupManager only once; later calls reuse it.
        if (mInstance == null)
        {
            GameObject asset = AssetManager.LoadAtModule("ExploreStonePopup", "Explore");
            GameObject obj = UnityEngine.Object.Instantiate(asset) as GameObject;
            PopupManager.AddPopup(obj, true, true, null);
            mInstance = obj.GetComponent<ExploreStonePopup>();
        }
        mInstance.Data = value;
        mInstance.onTrigger = handler;
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.OnClickClose();
            mInstance = null;
        }
    }
}
