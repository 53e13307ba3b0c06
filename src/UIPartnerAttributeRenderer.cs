/*
 * Shows a partner hero's portrait, name and aptitude. From the XmlLittleFriendAdd row whose
 * qualifications match the hero, it builds six attribute cells. Each of the strengthen, advanced
 * and awaken_lv strings is a '|'-separated list of "threshold:bonus" entries. For each list
 * CommitData emits an up cell, holding the bonuses already reached and the hero's current value,
 * then a down cell with the next threshold and its bonus. When every threshold has been passed,
 * both cells get level -1 and the down cell gets a zero bonus. Clicking the portrait passes the
 * hero back through eventHandler.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPartnerAttributeRenderer : UIItemRenderer
{
    private GameObject mHeroHead;
    private UILabel mName;
    private UILabel mQualifications;
    private UITexture mBody;

    private UIListLayoutTiled mListContent;
    private List<PartnerAttributeCellValue> mList;
    private List<XmlLittleFriendAdd> mAllLittleFriendAdds;

    protected override void Start()
    {
        // InitView must run before InitEvent, which hooks the click on the mBody that InitView
        // finds.
        InitView();
        InitEvent();
        base.Start();
    }

    private void InitView()
    {
        mHeroHead = UnityHelper.GetObject(transform, "HeroHead");
        mName = UnityHelper.GetLabel(mHeroHead, "Name");
        mQualifications = UnityHelper.GetLabel(mHeroHead, "Qualifications");
        mBody = UnityHelper.Get<UITexture>(mHeroHead, "Body");

        UIPanel panel = UnityHelper.Get<UIPanel>(transform, "Attribute");
        mListContent = panel.GetComponentInChildren<UIListLayoutTiled>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("AttributeCellRenderer", "Formation");
    }

    private void InitEvent()
    {
        // mList is reused by every CommitData and cleared before refilling; the XML rows are read
        // once here.
        mList = new List<PartnerAttributeCellValue>();
        mAllLittleFriendAdds = XmlModel.GetAll<XmlLittleFriendAdd>();
        UIEventListener.Get(mBody.gameObject).onClick = OnClickBody;
    }

    private void OnClickBody(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler("SHOW_HERO_FROM_PARTNER", mData);
        }
    }

    /// <summary>
    /// Returns the last "threshold:attrs" entry that has a bonus part, or the zero entry if none does.
    /// </summary>
    private static string[] LastEntryWithBonus(string[] entries)
    {
        // Scanning from the end skips entries with no ':' part, such as the empty string left by a
        // trailing '|'. For "10:A|20:B|" it returns ["20", "B"].
        for (int k = entries.Length - 1; k >= 0; k--)
        {
            string[] parts = entries[k].Split(':');
            if (parts.Length > 1)
            {
                return parts;
            }
        }
        // The fallback splits into ["0", "0,0;0,0"], so index 1 is a zero bonus.
        return "0:0,0;0,0".Split(':');
    }

    protected override void CommitData()
    {
        // Only HeroValue data is drawn; anything else leaves the renderer as it was.
        HeroValue data = mData as HeroValue;
        if (data != null)
        {
            XmlHero allXmlHeros = XmlModel.Get<XmlHero>(data.hero_id);
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(allXmlHeros.body_img));
            mName.text = ColorConfig.GetColorStr(data.qua) + data.hero_name;
            int qua = allXmlHeros.qualifications;
            mQualifications.text = ColorConfig.RedString + qua + "資質";
            // Every row with the hero's qualifications rebuilds mList and replaces the
            // DataProvider, so if several rows match, the last one is shown.
            for (int i = 0; i < mAllLittleFriendAdds.Count; i++)
            {
                if (mAllLittleFriendAdds[i].qualifications == qua)
                {
                    string[] advanced = mAllLittleFriendAdds[i].advanced.Split('|');
                    string[] strengthen = mAllLittleFriendAdds[i].strengthen.Split('|');
                    string[] awaken_lv = mAllLittleFriendAdds[i].awaken_lv.Split('|');
                     
                    bool needBreak1 = true;
                    bool needBreak2 = true;
                    bool needBreak3 = true;
                    // Fresh up and down cells are made for each matching row. They are added in
                    // order, so ids run 1 to 6: strengthen up and down, advanced up and down,
                    // awaken up and down.
                    mList.Clear();
                    PartnerAttributeCellValue up_value1 = new PartnerAttributeCellValue();
                    PartnerAttributeCellValue dw_value1 = new PartnerAttributeCellValue();
                    PartnerAttributeCellValue up_value2 = new PartnerAttributeCellValue();
                    PartnerAttributeCellValue dw_value2 = new PartnerAttributeCellValue();
                    PartnerAttributeCellValue up_value3 = new PartnerAttributeCellValue();
                    PartnerAttributeCellValue dw_value3 = new PartnerAttributeCellValue();
                    string[] last_strengthen = new string[2];
                    string[] last_advanced = new string[2];
                    string[] last_awaken_lv = new string[2];
                    // At step j the hero is at or past every earlier threshold, so the up cell
                    // appends the bonus of entry j-1, or zero for j = 0. For "10:A|20:B|30:C" and
                    // hero_level 25: j = 0 adds the zero bonus, j = 1 adds A, and j = 2 stops at
                    // 30, adds B and emits up "0,0;0,0|A|B" at level 25 and down C at level 30.
                    for (int j = 0; j < strengthen.Length; j++)
                    {
                        string[] temp = strengthen[j].Split(':');
                        if (j > 0)
                        {
                            last_strengthen = strengthen[j - 1].Split(':');
                        }
                        else
                        {
                            last_strengthen = "0:0,0;0,0".Split(':');
                        }
                        // Empty entries, such as one left by a trailing '|', are skipped.
                        if (temp[0] != string.Empty)
                        {
                            if (data.hero_level < int.Parse(temp[0]))
                            {
                                // Below the first threshold nothing has been reached, so the up
                                // cell holds only the zero bonus.
                                if (j == 0)
                                {
                                    up_value1.id = mList.Count + 1;
                                    up_value1.attributes = "0,0;0,0";
                                    up_value1.level = data.hero_level;
                                    mList.Add(up_value1);
                                }
                                else
                                {
                                    up_value1.id = mList.Count + 1;
                                    up_value1.attributes = up_value1.attributes + "|" + last_strengthen[1];
                                    up_value1.level = data.hero_level;
                                    mList.Add(up_value1);
                                }
                                dw_value1.id = mList.Count + 1;
                                dw_value1.attributes = temp[1];
                                dw_value1.level = int.Parse(temp[0]);
                                mList.Add(dw_value1);
                                needBreak2 = false;
                                break;
                            }
                            else
                            {
                                if (up_value1.attributes != string.Empty)
                                {
                                    up_value1.attributes = up_value1.attributes + "|" + last_strengthen[1];
                                }
                                else
                                {
                                    up_value1.attributes += last_strengthen[1];
                                }
                            }
                        }
                    }
                    // needBreak2 is still true only when no strengthen threshold is above
                    // hero_level; then the last bonus is appended to finish the total. With
                    // hero_level 35 in the example above, up becomes "0,0;0,0|A|B|C" and both
                    // cells take level -1.
                    if (needBreak2)
                    {
                        last_strengthen = LastEntryWithBonus(strengthen);
                        up_value1.id = mList.Count + 1;
                        up_value1.level = -1;
                        up_value1.attributes = up_value1.attributes + "|" + last_strengthen[1];
                        mList.Add(up_value1);
                        dw_value1.id = mList.Count + 1;
                        dw_value1.attributes = "0,0;0,0";
                        dw_value1.level = -1;
                        mList.Add(dw_value1);
                    }

                    // Same walk as for strengthen, but on relive_level; needBreak1 marks the case
                    // where every threshold is passed.
                    for (int j = 0; j < advanced.Length; j++)
                    {
                        string[] temp = advanced[j].Split(':');
                        if (j > 0)
                        {
                            last_advanced = advanced[j - 1].Split(':');
                        }
                        else
                        {
                            last_advanced = "0:0,0;0,0".Split(':');
                        }
                        if (temp[0] != string.Empty)
                        {
                            // Reaching Config.Relive also counts as fully passed. With
                            // Config.Relive 5, relive_level 5 and thresholds 3 and 8, the 8 is
                            // ignored and the cells end in the level -1 branch.
                            if (data.relive_level < int.Parse(temp[0]) && data.relive_level < Config.Relive)
                            {
                                if (j == 0)
                                {
                                    up_value2.id = mList.Count + 1;
                                    up_value2.attributes = "0,0;0,0";
                                    up_value2.level = data.relive_level;
                                    mList.Add(up_value2);
                                }
                                else
                                {
                                    up_value2.id = mList.Count + 1;
                                    up_value2.attributes = up_value2.attributes + "|" + last_advanced[1];
                                    up_value2.level = data.relive_level;
                                    mList.Add(up_value2);
                                }
                                dw_value2.id = mList.Count + 1;
                                dw_value2.attributes = temp[1];
                                dw_value2.level = int.Parse(temp[0]);
                                mList.Add(dw_value2);
                                needBreak1 = false;
                                break;
                            }
                            else
                            {
                                if (up_value2.attributes != string.Empty)
                                {
                                    up_value2.attributes = up_value2.attributes + "|" + last_advanced[1];
                                }
                                else
                                {
                                    up_value2.attributes += last_advanced[1];
                                }
                            }
                        }
                    }
                    if (needBreak1)
                    {
                        last_advanced = LastEntryWithBonus(advanced);
                        up_value2.id = mList.Count + 1;
                        up_value2.level = -1;
                        up_value2.attributes = up_value2.attributes + "|" + last_advanced[1];
                        mList.Add(up_value2);
                        dw_value2.id = mList.Count + 1;
                        dw_value2.attributes = "0,0;0,0";
                        dw_value2.level = -1;
                        mList.Add(dw_value2);
                    }

                    // Same walk again on the hero's awaken_lv; needBreak3 marks the case where
                    // every threshold is passed.
                    for (int j = 0; j < awaken_lv.Length; j++)
                    {
                        string[] temp = awaken_lv[j].Split(':');
                        if (j > 0)
                        {
                            last_awaken_lv = awaken_lv[j - 1].Split(':');
                        }
                        else
                        {
                            last_awaken_lv = "0:0,0;0,0".Split(':');
                        }
                        if (temp[0] != string.Empty)
                        {
                            if (data.awaken_lv < int.Parse(temp[0]))
                            {
                                if (j == 0)
                                {
                                    up_value3.id = mList.Count + 1;
                                    up_value3.attributes = "0,0;0,0";
                                    up_value3.level = data.awaken_lv;
                                    mList.Add(up_value3);
                                }
                                else
                                {
                                    up_value3.id = mList.Count + 1;
                                    up_value3.attributes = up_value3.attributes + "|" + last_awaken_lv[1];
                                    up_value3.level = data.awaken_lv;
                                    mList.Add(up_value3);
                                }
                                dw_value3.id = mList.Count + 1;
                                dw_value3.attributes = temp[1];
                                dw_value3.level = int.Parse(temp[0]);
                                mList.Add(dw_value3);
                                needBreak3 = false;
                                break;
                            }
                            else
                            {
                                if (up_value3.attributes != string.Empty)
                                {
                                    up_value3.attributes = up_value3.attributes + "|" + last_awaken_lv[1];
                                }
                                else
                                {
                                    up_value3.attributes += last_awaken_lv[1];
                                }
                            }
                        }
                    }
                    if (needBreak3)
                    {
                        last_awaken_lv = LastEntryWithBonus(awaken_lv);
                        up_value3.id = mList.Count + 1;
                        up_value3.level = -1;
                        up_value3.attributes = up_value3.attributes + "|" + last_awaken_lv[1];
                        mList.Add(up_value3);
                        dw_value3.id = mList.Count + 1;
                        dw_value3.attributes = "0,0;0,0";
                        dw_value3.level = -1;
                        mList.Add(dw_value3);
                    }

                    mListContent.DataProvider = new ListCollection(mList);
                }
            }
        }
    }
}
