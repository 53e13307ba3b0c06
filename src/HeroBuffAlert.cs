using UnityEngine;

/// <summary>
/// Activation popup of a collection entry. Data is a DaoHengHeroValue or a CollectInfoVO: it shows
/// the bonus, what activation costs (need_num of item 12093 and sliver silver) and an Activate
/// button that sends the request to the model of the entry's kind (heroes to DaoHengModel,
/// treasures to TreasureBuffModel, equipment to EquipBuffModel). Used as a child of a collection
/// panel or opened by Show.
/// </summary>
public class HeroBuffAlert : UIScriptBehaviour
{
    private UILabel mName;
    private UILabel mBuff;
    private UILabel mCost;
    private UIButton mActivate;
    private bool mIsPopup;

    protected override void Start()
    {
        mName = UnityHelper.GetLabel(transform, "Content/Name");
        mBuff = UnityHelper.GetLabel(transform, "Content/Buff");
        mCost = UnityHelper.GetLabel(transform, "Content/Cost");
        mActivate = UnityHelper.GetButton(transform, "Content/Activate");
        EventDelegate.Add(mActivate.onClick, OnActivate);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Content/Close").onClick, Close);
        base.Start();
    }

    protected override void CommitData()
    {
        DaoHengHeroValue hero = mData as DaoHengHeroValue;
        CollectInfoVO collect = mData as CollectInfoVO;
        if (hero != null)
        {
            mName.text = XmlModel.Get<XmlHero>(hero.hero_id).name;
            mBuff.text = hero.buff;
            mCost.text = hero.need_num + " / " + hero.sliver;
            // A hero can be activated once it is owned.
            mActivate.isEnabled = hero.is_have == 1 && hero.activate != 1;
        }
        else if (collect != null)
        {
            mName.text = collect.type == "treasure" ? XmlModel.Get<XmlItemTreasure>(collect.id).name : XmlModel.Get<XmlItemArm>(collect.id).name;
            mBuff.text = collect.buff;
            mCost.text = collect.need_num + " / " + collect.sliver;
            // activate 1: collected but not activated yet.
            mActivate.isEnabled = collect.activate == 1;
        }
    }

    private void OnActivate()
    {
        AudioManager.PlayButtonSound();
        DaoHengHeroValue hero = mData as DaoHengHeroValue;
        CollectInfoVO collect = mData as CollectInfoVO;
        ASObject args = new ASObject();
        if (hero != null)
        {
            args["hero_id"] = hero.hero_id;
            ModelManager.GetModel<DaoHengModel>().DoActivateHeroRequest(args);
        }
        else if (collect != null && collect.type == "treasure")
        {
            args["item_id"] = collect.id;
            ModelManager.GetModel<TreasureBuffModel>().DoGetActivationTreasureRequest(args);
        }
        else if (collect != null && collect.type == "item")
        {
            args["item_id"] = collect.id;
            ModelManager.GetModel<EquipBuffModel>().DoGetActivationEquipRequest(args);
        }
        Close();
    }

    private void Close()
    {
        if (mIsPopup)
        {
            PopupManager.RemovePopup(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public static HeroBuffAlert Show(object data)
    {
        GameObject asset = AssetManager.LoadAtModule("HeroBuffAlert", "HeroBuff");
        GameObject go = Instantiate(asset) as GameObject;
        HeroBuffAlert alert = go.GetComponent<HeroBuffAlert>();
        alert.mIsPopup = true;
        alert.Data = data;
        PopupManager.AddPopup(go, true, true);
        return alert;
    }
}
