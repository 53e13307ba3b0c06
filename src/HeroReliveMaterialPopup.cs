/*
 * Lists the relive material cost at each level for one hero, read from its XmlAwakeLevelUp config.
 * Show adds a new popup under the first UI root with the hero id as its data, and the close button
 * destroys it.
 */
using System;
using UnityEngine;

/// <summary>
/// 查看突破英雄材料消耗
/// </summary>
public class HeroReliveMaterialPopup : UIScriptBehaviour
{
    /// 列表布局
    private UIListLayout mLayout;

    protected override void Start()
    {
        GameObject layout = AssetManager.LoadAtControls("HeroReliveMaterialRender");
        mLayout = UnityHelper.Get<UIListLayout>(transform, "ScrollView/Layout");
        mLayout.ItemRenderer = layout;

        UIButton btnClose = UnityHelper.GetButton(transform, "Title/Close");
        EventDelegate.Add(btnClose.onClick, OnClickClose);

        base.Start();
    }

    protected override void CommitData()
    {
        // Data holds the hero id passed to Show.
        int heroID = (int)mData;
        XmlHero xmlHero = XmlModel.Get<XmlHero>(heroID);
        if (xmlHero != null)
        {
            XmlAwakeLevelUp xmlAwake = XmlModel.Get<XmlAwakeLevelUp>(xmlHero.awake_consume);

            ListCollection dataList = new ListCollection();

            // Adds one row per level up to Config.Relive, skipping levels whose level_limit_lv is
            // zero or less. "level" is 1-based, so index 2 becomes level 3.
            for (int i = 0; i < Config.Relive; ++i)
            {
                if (xmlAwake.level_limit_lv[i] <= 0)
                {
                    continue;
                }

                ASObject data = new ASObject();
                data["level"] = i + 1;
                data["cost"] = xmlAwake.spend_resouce_lv[i];
                data["self"] = xmlAwake.spend_oneself_lv[i];
                data["own"] = xmlHero;
                dataList.Add(data);
            }

            mLayout.DataProvider = dataList;
        }
    }

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    private void OnClickClose()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// 显示
    /// </summary>
    public static void Show(int heroID)
    {
        GameObject layout = AssetManager.LoadAtControls("HeroReliveMaterialPopup");
        // Each call adds a new popup; none is reused.
        GameObject instance = NGUITools.AddChild(UIRoot.list[0].gameObject, layout);
        HeroReliveMaterialPopup component = instance.GetComponent<HeroReliveMaterialPopup>();
        component.Data = heroID;
    }
}
