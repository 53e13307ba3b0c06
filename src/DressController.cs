/*
 * Runs the main dress screen. It shows the hero body, the worn dress icon and the attribute totals
 * that dress gives, and routes taps to the dress list, the dress house, a help popup or the
 * strengthen popup. Start wires the widgets, subscribes to DressModel for setup, setdown and
 * strengthen results and to GlobalModel for image changes, then draws the currently worn dress.
 * Player actions call DressModel, and the model's notifications call ChangeDress, which redraws
 * the screen and records the shown dress in mDress.
 */
using System;
using UnityEngine;


public class DressController : Controller
{
    private GameObject mDressForm;

    private GameObject mDressList;

    private GameObject mDressHouse;

    private UITexture mHeroBody;

    private UISprite mDressColor;

    private UISprite mDressFrame;

    private UISprite mDressIcon;

    private UILabel mAttribute1;

    private UILabel mAttribute2;

    private UILabel mAttribute3;


    /// <summary>
    /// Created on demand by ShowStrengthenPopup and destroyed when it reports CLOSE_STRENGTHEN.
    /// When it is null, no strengthen popup exists.
    /// </summary>
    private DressStrengthenPopup mStrengthenPopup;

    private GlobalModel mGlobalModel;

    private DressModel mDressModel;

    /// <summary>
    /// The dress last passed to ChangeDress. It is null when nothing is worn, and then a tap on the
    /// dress icon opens the list instead of DressPopup.
    /// </summary>
    private EquipDressValue mDress;

    protected override void Start()
    {
        mDressForm = UnityHelper.GetObject(transform, "DressForm");
        mDressList = UnityHelper.GetObject(transform, "DressList");
        mDressHouse = UnityHelper.GetObject(transform, "DressHouse");
        mHeroBody = UnityHelper.Get<UITexture>(mDressForm, "Center/HeroBody");
        mDressColor = UnityHelper.Get<UISprite>(mDressForm, "Center/DressItem/Color");
        mDressFrame = UnityHelper.Get<UISprite>(mDressForm, "Center/DressItem/Frame");
        mDressIcon = UnityHelper.Get<UISprite>(mDressForm, "Center/DressItem/Icon");
        mAttribute1 = UnityHelper.Get<UILabel>(mDressForm, "Bottom/Attribute/Attribute1");
        mAttribute2 = UnityHelper.Get<UILabel>(mDressForm, "Bottom/Attribute/Attribute2");
        mAttribute3 = UnityHelper.Get<UILabel>(mDressForm, "Bottom/Attribute/Attribute3");

        mDressModel = ModelManager.GetModel<DressModel>();
        // These event names equal DressEventType.SETUP_SUCCEED, SETDOWN_SUCCEED and
        // STRENGTHEN_SUCCEED.
        mDressModel.AddObserver("SetupSucceed", OnSetupSucceed);
        mDressModel.AddObserver("SetdownSucceed", OnSetdownSucceed);
        mDressModel.AddObserver("StrengthenSucceed", OnStrengthenSucceed);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateUserImage", OnUpdateImage);

        CreateUserinfo();
        // GetSetupDress may return null, and ChangeDress then draws the empty state.
        ChangeDress(mDressModel.GetSetupDress());

        UIButton btnShow = UnityHelper.GetButton(mDressForm, "House");
        UIButton btnBack = UnityHelper.Get<UIButton>(mDressForm, "Back");
        UIButton btnDescription = UnityHelper.GetButton(mDressForm, "Description");
        GameObject btnDress = UnityHelper.GetObject(mDressForm, "Center/DressItem");
        UIEventListener.Get(btnDress).onClick = OnClickDress;
        EventDelegate.Add(btnShow.onClick, OnClickHouse);
        EventDelegate.Add(btnBack.onClick, OnClickBack);
        EventDelegate.Add(btnDescription.onClick, OnClickDescription);
        base.Start();
    }
    /// <summary>
    /// Removes the DressModel observers and the GlobalModel image observer.
    /// </summary>
    protected override void OnDestroy()
    {
        // Each model is unsubscribed and set to null, so a second call does nothing.
        if (mDressModel != null)
        {
            mDressModel.RemoveObserver("SetupSucceed", OnSetupSucceed);
            mDressModel.RemoveObserver("SetdownSucceed", OnSetdownSucceed);
            mDressModel.RemoveObserver("StrengthenSucceed", OnStrengthenSucceed);
            mDressModel = null;
        }
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateUserImage", OnUpdateImage);
            mGlobalModel = null;
        }
    }
    #region 私有方法
    private void CreateUserinfo()
    {
        SubUserInfoController.Show(gameObject.transform, 60, -32, SubUserInfoType.Normal);
    }

    private void ChangeDress(EquipDressValue value)
    {
        // Both branches reload the hero body texture from the user's hero config. Only the dress
        // icon and the stats depend on value.
        XmlHero cfg = XmlModel.Get<XmlHero>(GlobalModel.GetUser().hero_id);
        if (value != null)
        {
            XmlDress dress = XmlModel.Get<XmlDress>(value.item_id);
            GameObject go = AssetManager.LoadAtCommon("EquipIcon");
            UIAtlas atlas = go.GetComponent<UIAtlas>();
            mDressColor.spriteName = "frame_color_" + dress.quality;
            mDressColor.gameObject.SetActive(true);
            mDressFrame.spriteName = "item_frame_" + dress.quality;
            mDressFrame.gameObject.SetActive(true);
            mDressIcon.atlas = atlas;
            mDressIcon.spriteName = dress.head_icon;
            mDressIcon.gameObject.SetActive(true);
            string path = AssetURI.GetHeroPath(cfg.body_img);
            mHeroBody.mainTexture = AssetManager.Load<Texture>(path);
            // Each stat is base plus grow times dress level, with grow stored as a string parsed
            // by float.Parse and the result truncated by the int cast. For example, base_attack
            // 100 and grow_attack 12.5 at level 3 give 137.5, shown as 137.
            int hp = (int)(dress.base_hp + float.Parse(dress.grow_hp) * value.level);
            int attack = (int)(dress.base_attack + float.Parse(dress.grow_attack) * value.level);
            int physical = (int)(dress.base_physical_defend + float.Parse(dress.grow_physical_defend) * value.level);
            int magic = (int)(dress.base_magic_defend + float.Parse(dress.grow_magic_defend) * value.level);
            int finalDamage = (int)(dress.base_final_damage + float.Parse(dress.grow_final_damage) * value.level);
            int finalImmune = (int)(dress.base_final_immune + float.Parse(dress.grow_final_immune) * value.level);
            mAttribute1.text = "攻擊 [00ff00]+" + attack + "[-]\n物防 [00ff00]+" + physical + "[-]";
            mAttribute2.text = "生命 [00ff00]+" + hp + "[-]\n法防 [00ff00]+" + magic + "[-]";
            mAttribute3.text = "最終傷害 [00ff00]+" + finalDamage + "[-]\n最終免傷 [00ff00]+" + finalImmune + "[-]";

        }
        else
        {
            // With no dress worn, the icon widgets are hidden and every stat reads +0.
            mDressColor.gameObject.SetActive(false);
            mDressFrame.gameObject.SetActive(false);
            mDressIcon.gameObject.SetActive(false);
            string path = AssetURI.GetHeroPath(cfg.body_img);
            mHeroBody.mainTexture = AssetManager.Load<Texture>(path);
            mAttribute1.text = "攻擊 [00ff00]+0[-]\n物防 [00ff00]+0[-]";
            mAttribute2.text = "生命 [00ff00]+0[-]\n法防 [00ff00]+0[-]";
            mAttribute3.text = "最終傷害 [00ff00]+0[-]\n最終免傷 [00ff00]+0[-]";
        }
        // mDress is stored after drawing, so later taps and strengthen results compare against
        // what is on screen.
        mDress = value;
    }

    private void ShowDressList()
    {
        mDressList.SetActive(true);
        mDressForm.SetActive(false);
    }

    private void ShowStrengthenPopup(object data)
    {
        // The popup is created once as a child of this screen and reused while it stays open.
        if (mStrengthenPopup == null)
        {
            GameObject prefab = Load("DressStrengthenPopup");
            GameObject go = NGUITools.AddChild(gameObject, prefab);
            mStrengthenPopup = go.GetComponent<DressStrengthenPopup>();
            // onTrigger reports both close requests and strengthen requests back to
            // OnStrengthenTrigger.
            mStrengthenPopup.onTrigger = OnStrengthenTrigger;
        }
        mStrengthenPopup.gameObject.SetActive(true);
        mStrengthenPopup.Data = data;
    }
    #endregion
    #region 處理響應
    private void OnUpdateImage(object data)
    {
        XmlHero cfg = XmlModel.Get<XmlHero>(GlobalModel.GetUser().hero_id);
        string path = AssetURI.GetHeroPath(cfg.body_img);
        mHeroBody.mainTexture = AssetManager.Load<Texture>(path);
    }

    private void OnSetupSucceed(object data)
    {
        LabelPopup.Show("裝備成功");
        ChangeDress(mDressModel.GetSetupDress());
    }

    private void OnSetdownSucceed(object data)
    {
        ChangeDress(mDressModel.GetSetupDress());
    }

    private void OnStrengthenSucceed(object data)
    {
        EquipDressValue value = data as EquipDressValue;
        // The screen is redrawn only when the strengthened dress is the one shown, matched by
        // etid. The popup plays its effect whenever one exists.
        if (mDress != null && mDress.etid == value.etid)
        {
            ChangeDress(value);
        }
        if (mStrengthenPopup != null)
        {
            mStrengthenPopup.PlayEffect();
        }
    }

    private void OnClickDress(GameObject go)
    {
        if (mDress != null)
        {
            // OnOperateDress receives the popup's replace, strengthen and setdown choices.
            DressPopup.Show(mDress, 7, OnOperateDress);
        }
        else
        {
            ShowDressList();
        }
    }

    private void OnStrengthenTrigger(string type, object data)
    {
        if (type == DressEventType.CLOSE_STRENGTHEN)
        {
            // Destroying the popup and clearing the field means the next strengthen opens a fresh
            // one.
            UnityEngine.Object.Destroy(mStrengthenPopup.gameObject);
            mStrengthenPopup = null;
        }
        else if (type == DressEventType.STRENGTHEN_DRESS)
        {
            EquipDressValue value = data as EquipDressValue;
            // The result arrives later through the StrengthenSucceed observer, which redraws the
            // screen and plays the popup effect.
            mDressModel.DoStrengthen(value.etid);
        }
    }

    private void OnOperateDress(string type, object data)
    {
        if (type == "DressReplace")
        {
            ShowDressList();
        }
        else if (type == "DressStrengthen")
        {
            ShowStrengthenPopup(data);
        }
        else if (type == "DressSetdown")
        {
            EquipDressValue value = data as EquipDressValue;
            // Once the model reports SetdownSucceed, the screen is redrawn from GetSetupDress.
            mDressModel.DoSetdown(value.etid);
        }
    }

    private void OnClickHouse()
    {
        // The form is hidden and the dress house shown; this controller has no handler that
        // switches back.
        mDressForm.SetActive(false);
        mDressHouse.SetActive(true);
    }

    private void OnClickDescription()
    {
        string desc = "1.主角可以穿著時裝改變外觀並獲得額外屬性加成。\n"
                    + "2.收集不同的時裝可以獲得額外屬性加成，可以在“時裝屋”中檢視您擁有的時裝和收集的加成屬性。\n"
                    + "3.時裝可以使用“時裝強化石”進行升級，升級後的時裝屬性將會獲得提升。\n"
                    + "4.多餘的相同的時裝可以在“時裝屋”中進行收集升級，獲得更高的額外屬性加成。已升級過的時裝可以在“分解”系統中重鑄，拿回大部分的時裝強化石。";
        ExplainPopup.Show(desc);
    }

    private void OnClickBack()
    {
        // Leaves the dress screen for the Formation module.
        ModuleManager.Show("Formation");
    }
    #endregion
}
