/*
 * Popup showing a hero's power and per-attribute totals. Show keeps one shared instance, sets
 * mData and calls InvalidNow. CommitData fills in the power from the user's heroPower list and the
 * rows from HeroHelper.CalculateAllAttribute. Start must run before CommitData, since it collects
 * the row labels and builds the attribute-id lookup in mDict.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 英雄屬性說明介面
/// </summary>
public class FormationHeroAttributeDetailPopup : UIAutoCommitBehaviour
{
    #region 成员变量

    private static FormationHeroAttributeDetailPopup mInstance = null; // pattern is singleton

    // game objects
    /// <summary>
    /// 標題數值
    /// </summary>
	private UILabel[] mLabels;

    /// <summary>
    /// 战力
    /// </summary>
    private UILabel mLblPower;

    /// <summary>
    /// 英雄数据
    /// </summary>
    private HeroValue mData;

    /// <summary>
    /// 按attr找行
    /// </summary>
    private Dictionary<int, UILabel> mDict;
    #endregion

    #region MonoBehaviour
    /// <summary>
    /// Start is called once
    /// </summary>
    protected override void Start()
    {
        //標題數值
        mLabels = UnityHelper.GetObject(this.transform, "Label").GetComponentsInChildren<UILabel>();

        // 戰力
        mLblPower = UnityHelper.GetLabel(this.transform, "Power");

        //確定按鈕
        EventDelegate.Add(UnityHelper.GetButton(this.transform, "Confirm").onClick, OnClickConfirm);

        // 初始化各属性字典
        mDict = new Dictionary<int, UILabel>();
        // Even entries are the name labels, whose GameObject names are numeric attribute ids; odd
        // entries are skipped, and CommitData writes each value into the child named Label under
        // the name label. A non-numeric name at an even index makes int.Parse throw.
        for (int i = 0; i < mLabels.Length; i++)
        {
            if (i % 2 == 0)
            { // 判断为基础项目说明
                int attrID = int.Parse(mLabels[i].name);
                if (!mDict.ContainsKey(attrID))
                {
                    mDict.Add(attrID, mLabels[i]);
                }
            }
        }

        base.Start();
    }
    #endregion

    #region 视图事件回调
    /// <summary>
    /// 确定
    /// </summary>
    private void OnClickConfirm()
    {
        PopupManager.RemovePopup(this.gameObject);
    }

    /// <summary>
    /// 刷新
    /// </summary>
    protected override void CommitData()
    {
        List<UserHeroPowerValue> list = GlobalModel.GetUser().heroPower;
        if (list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // The first entry whose pos equals the hero's hpos sets the power; without a
                // match, the label keeps its previous text.
                if (list[i].pos == mData.hpos)
                {
                    mLblPower.text = list[i].power.ToString();
                    break;
                }
            }
        }
        // Keys 1, 2, 5, 6, 7, 11, 12, 15, 16 and 17 are read with the indexer, so the result must
        // contain each of them.
        Dictionary<int, float> dict = HeroHelper.CalculateAllAttribute(mData);

        AttributeValue wuhunAllAttribute = new AttributeValue();

        // Flat totals: key 5 is added to both physical defense (with 6) and magic defense (with
        // 7).
        wuhunAllAttribute.hp = wuhunAllAttribute.hp + dict[1];
        wuhunAllAttribute.damage = wuhunAllAttribute.damage + dict[2];
        wuhunAllAttribute.phyDefend = wuhunAllAttribute.phyDefend + (dict[5] + dict[6]);
        wuhunAllAttribute.magDefend = wuhunAllAttribute.magDefend + (dict[5] + dict[7]);

        // 生命/攻击/物防/法防[x + y]
        wuhunAllAttribute.hp = wuhunAllAttribute.hp * (1 + dict[11]);
        wuhunAllAttribute.damage = wuhunAllAttribute.damage * (1 + dict[12]);
        // Percent bonuses multiply the flat sums: with dict[1] at 1000 and dict[11] at 0.2, the hp
        // shown is 1200, and key 15 adds to both defense multipliers.
        wuhunAllAttribute.phyDefend = wuhunAllAttribute.phyDefend * (1 + (dict[15] + dict[16]));
        wuhunAllAttribute.magDefend = wuhunAllAttribute.magDefend * (1 + (dict[15] + dict[17]));

        for (int i = 0; i < mLabels.Length; i++)
        {
            if (i % 2 == 0)
            { // 判断为基础项目说明
                int attrID = int.Parse(mLabels[i].name);
                XmlNumericBaseCell xml = XmlModel.Get<XmlNumericBaseCell>(attrID);
                mLabels[i].text = ColorConfig.GreenString + xml.display + ": [-]";

                // Registers any label that Start missed, so mDict[attrID] below always exists.
                if (!mDict.ContainsKey(attrID))
                {
                    mDict.Add(attrID, mLabels[i]);
                }

                // Ids 1, 2, 6 and 7 show the combined values above, rounded to whole numbers by
                // the "0" format; every other id shows its own entry from dict.
                if (attrID == 1)
                {// 1 - 生命
                    mDict[attrID].text = ColorConfig.GreenString + xml.display + ": [-]";
                    UnityHelper.GetLabel(mDict[attrID], "Label").text = ColorConfig.WhiteString + wuhunAllAttribute.hp.ToString("0");
                }
                else if (attrID == 2)
                {// 2 -攻击             
                    mDict[attrID].text = ColorConfig.GreenString + xml.display + ": [-]";
                    UnityHelper.GetLabel(mDict[attrID], "Label").text = ColorConfig.WhiteString + wuhunAllAttribute.damage.ToString("0");
                }
                else if (attrID == 6)
                {// 6 -物防
                    mDict[attrID].text = ColorConfig.GreenString + xml.display + ": [-]";
                    UnityHelper.GetLabel(mDict[attrID], "Label").text = ColorConfig.WhiteString + wuhunAllAttribute.phyDefend.ToString("0");
                }
                else if (attrID == 7)
                {// 7 -魔防
                    mDict[attrID].text = ColorConfig.GreenString + xml.display + ": [-]";
                    UnityHelper.GetLabel(mDict[attrID], "Label").text = ColorConfig.WhiteString + wuhunAllAttribute.magDefend.ToString("0");
                }
                else
                {
                    mDict[attrID].text = ColorConfig.GreenString + xml.display + ": [-]";
                    // num_type 2 and 3 show a percentage, with the value rounded to three decimals
                    // before scaling, so 0.25 becomes "+25%"; other types show the raw value after
                    // "+".
                    UnityHelper.GetLabel(mDict[attrID], "Label").text = ColorConfig.WhiteString + (xml.num_type == 2 || xml.num_type == 3 ? "+" + ((float.Parse((dict[attrID]).ToString("#0.000"))) * 100) + "%" : "+" + dict[attrID]);
                }
            }
        }

        base.CommitData();
    }
    #endregion

    #region 公开接口
    /// <summary>
    /// 显示
    /// </summary>
    public static void Show(HeroValue hero, Transform parent = null)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FormationHeroAttributeDetailPopup", "Formation");
            GameObject popup = UnityEngine.Object.Instantiate(prefab) as GameObject;
            // The optional parent goes to PopupManager.AddPopup only when the popup is created;
            // later calls reuse the instance and ignore parent.
            PopupManager.AddPopup(popup, true, true, parent);
            mInstance = popup.GetComponent<FormationHeroAttributeDetailPopup>();
        }
        mInstance.mData = hero;
        mInstance.InvalidNow();
    }
    #endregion
}
