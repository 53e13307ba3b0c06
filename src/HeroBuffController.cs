using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hero collection panel: every hero of the collection with the bonus it gives once activated,
/// and the sum of the activated bonuses (HP, AT, DF, MDF, FAT, FDF). Subclasses show another
/// collection by overriding CreateData (fill mData, the sums and mArrStr/mArrStrNum) and
/// OnClickActive. The panel draws again on InvalidNow.
/// </summary>
public class HeroBuffController : UIScriptBehaviour
{
    // Stat labels ("生命: ") and sums ("+120") of the six summed stats, in the order HP, AT, DF,
    // MDF, FAT, FDF.
    protected string[] mArrStr;
    protected string[] mArrStrNum;
    protected int HP, AT, DF, MDF, FAT, FDF;
    // Entries in the collection and how many of them are activated.
    protected int mSumNum;
    protected int mValNum;

    protected ListCollection mListCollection;
    protected UIListLayoutTiled mGrid;
    protected BoxCollider mBox;
    protected UIWidget mWidget;
    protected UILabel mLblHaveNum;
    protected HeroBuffAlert mHeroBuffAlert;
    protected ChartDropSearchController mChartDropSearchController;
    private UILabel mLblSum;
    private UILabel mLblCount;

    protected override void Start()
    {
        Init();
        base.Start();
    }

    protected void Init()
    {
        mGrid = UnityHelper.Get<UIListLayoutTiled>(transform, "ItemPanel/Grid");
        mGrid.ItemRenderer = AssetManager.LoadAtModule("HeroBuffItemRenderer", "HeroBuff");
        mGrid.EventHandler = OnClickActive;
        mBox = UnityHelper.Get<BoxCollider>(transform, "ItemPanel/Box");
        mWidget = mBox.GetComponent<UIWidget>();
        mLblHaveNum = UnityHelper.GetLabel(transform, "Top/Have/Label");
        mLblSum = UnityHelper.GetLabel(transform, "Top/Sum");
        mLblCount = UnityHelper.GetLabel(transform, "Top/Count");
        mHeroBuffAlert = UnityHelper.Get<HeroBuffAlert>(transform, "HeroBuffAlert");
        mHeroBuffAlert.gameObject.SetActive(false);
        mChartDropSearchController = UnityHelper.Get<ChartDropSearchController>(transform, "ChartDropSearch");
        mChartDropSearchController.gameObject.SetActive(false);
    }

    protected override void CommitData()
    {
        CreateData();
        if (mData is List<DaoHengHeroValue>)
        {
            mListCollection = new ListCollection((List<DaoHengHeroValue>)mData);
        }
        else if (mData is List<CollectInfoVO>)
        {
            mListCollection = new ListCollection((List<CollectInfoVO>)mData);
        }
        mGrid.DataProvider = mListCollection;
        CreatSumBuff();
    }

    protected virtual void OnClickActive(string type, object data)
    {
        if (type == HeroBuffItemRenderer.CLICK_HERO)
        {
            mHeroBuffAlert.gameObject.SetActive(true);
            mHeroBuffAlert.Data = data;
        }
        if (type == "DropSearch")
        {
            DaoHengHeroValue hero = data as DaoHengHeroValue;
            XmlDropSearch drop = hero != null ? XmlModel.Get<XmlDropSearch>(hero.hero_id) : null;
            if (drop != null)
            {
                ChartDropSearchController.Show(drop.id);
            }
        }
    }

    /// <summary>
    /// Writes the activated count and the summed bonuses shown at the top.
    /// </summary>
    protected void CreatSumBuff()
    {
        mLblCount.text = mValNum + "/" + mSumNum;
        string text = string.Empty;
        for (int i = 0; i < mArrStr.Length; i++)
        {
            if (mArrStr[i] != null)
            {
                text += mArrStr[i] + mArrStrNum[i] + "\n";
            }
        }
        mLblSum.text = text;
    }

    /// <summary>
    /// Heroes: list_attribute is "attrId,value:?,12093,items:?,99901,silver" (bonus, then the activation cost
    /// in items and silver); a hero adds its value to the sum once
    /// activated (1). Each stat id maps to a slot: 1 HP, 2 AT, 6 DF, 7 MDF, 32 FAT, 34 FDF.
    /// </summary>
    protected virtual void CreateData()
    {
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        List<DaoHengHeroValue> list = new List<DaoHengHeroValue>(model.DaohengHeroes);
        int[] ids = { 1, 2, 6, 7, 32, 34 };
        int[] sums = new int[6];
        mArrStr = new string[6];
        mArrStrNum = new string[6];
        mSumNum = list.Count;
        mValNum = 0;
        for (int i = 0; i < list.Count; i++)
        {
            string[] parts = XmlModel.Get<XmlHero>(list[i].hero_id).list_attribute.Split(':');
            if (parts.Length > 2)
            {
                list[i].need_num = int.Parse(parts[1].Split(',')[2]);
                list[i].sliver = int.Parse(parts[2].Split(',')[2]);
            }
            string[] attr = parts[0].Split(',');
            XmlNumericBaseCell cell = XmlModel.Get<XmlNumericBaseCell>(int.Parse(attr[0]));
            list[i].buff = cell.display + "+" + attr[1];
            int slot = System.Array.IndexOf(ids, cell.id);
            if (slot >= 0)
            {
                mArrStr[slot] = cell.display_st + ": ";
                if (list[i].activate == 1)
                {
                    sums[slot] += int.Parse(attr[1]);
                }
            }
            if (list[i].activate == 1)
            {
                mValNum++;
            }
        }
        HP = sums[0]; AT = sums[1]; DF = sums[2]; MDF = sums[3]; FAT = sums[4]; FDF = sums[5];
        for (int i = 0; i < 6; i++)
        {
            mArrStrNum[i] = "[00ff00]+" + sums[i];
        }
        // Five heroes per row, 220 high per row.
        mBox.size = new Vector2(640, Mathf.CeilToInt(mSumNum / 5f) * 220);
        mBox.center = new Vector2(0, -mBox.size.y / 2);
        mWidget.height = (int)mBox.size.y;
        mData = list;
        DirectValue have = model.GetDirectByID(12093);
        mLblHaveNum.text = "[01fd30]" + (have != null ? have.num : 0);
    }
}
