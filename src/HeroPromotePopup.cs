/*
 * A single-instance popup for hero promotion that holds four sub-controllers (strengthen, relive,
 * friendship, association) under a tab bar and a hero info header. Show creates the popup once
 * from a prefab and then only overwrites its type, data, handler and partner flag before calling
 * InvalidNow. UpdateHero calls CommitData directly. CommitData hides every sub-controller,
 * activates the one that matches mType, hands it a shared FormationItemValue and refreshes the
 * header. Tab changes call Show again with a new type, so the open instance is reused. The static
 * FormationOpenType remembers the last tab across popups, and a "ReliveSucceed" observer on
 * HeroModel refreshes the header until OnDestroy removes it.
 */
using UnityEngine;

public class HeroPromotePopup: UIAutoCommitBehaviour
{
    private GameObject mGoTabPanel;

    private UIToggle[] mToggles;

    private GameObject mGoHeroInfo;

    private UILabel mLblHeroName;

    private UILabel mLblHeroAwakeLv;

    private UILabel mLblHeroReliveLv;

    private UISprite mSprLogo;

    private UISprite[] mSprStars;

    private UIButton mBtnPreview;

    private UIButton mBtnDetail;

    /// <summary>
    /// Decides which sub-controller CommitData activates and which toggle OnSetToggle turns on; it
    /// is written only by Show.
    /// </summary>
    private FormationPromoteType mType;

    /// <summary>
    /// Holds either a FormationItemValue or a HeroValue, as given to Show or UpdateHero;
    /// GetDataHero pulls the hero out of either form.
    /// </summary>
    private object mData;

    private FormationHeroReliveController mFormationHeroReliveController;

    private FormationHeroStrengthenController mFormationHeroStrengthenController;

    private FormationHeroFriendshipController mFormationHeroFriendshipController;

    private FormationHeroAssociationController mFormationHeroAssociationController;

    private FormationModel mFormationModel;

    private HeroModel mHeroModel;

    private TypeEventHandler mHandler;

    private bool mIsPartner;

    /// <summary>
    /// The one live popup: Show reuses it while it is set, and OnDestroy clears it.
    /// </summary>
    private static HeroPromotePopup mInstance = null;

    /// <summary>
    /// Static, so it outlives each popup; Start compares its integer value with toggle indexes, so
    /// the enum order has to match the toggle order under TabPanel.
    /// </summary>
    public static FormationOpenType FormationOpenType;

    /// <summary>
    /// Index of the last tab that passed its checks (0 by default); ResetToggle turns this toggle
    /// back on when a tab is refused.
    /// </summary>
    private int mToggleSelected;

    /// <summary>
    /// Created once in Start and handed as Data to whichever sub-controller is active; only its
    /// hero field is rewritten here, so the controllers share this one reference.
    /// </summary>
    private FormationItemValue mFormationItemValue;

    protected override void Start()
    {
        mFormationItemValue = new FormationItemValue();

        mGoTabPanel = UnityHelper.GetObject(transform, "TabPanel");
        mToggles = mGoTabPanel.GetComponentsInChildren<UIToggle>();
        for (int i = 0; i < mToggles.Length; i++)
        {
            EventDelegate.Add(mToggles[i].onChange, this.OnChangeToggle);

            // Only the toggle whose index equals the stored FormationOpenType starts on; for
            // example, a stored value of 1 turns on the second toggle and turns every other one
            // off.
            if (i == (int)FormationOpenType)
            {
                mToggles[i].value = true;
            }
            else
            {
                mToggles[i].value = false;
            }
        }

        mGoHeroInfo = UnityHelper.GetObject(transform, "HeroInfo");
        mLblHeroName = UnityHelper.GetLabel(mGoHeroInfo, "HeroName");
        mLblHeroAwakeLv = UnityHelper.GetLabel(mGoHeroInfo, "AwakeLevel");
        mLblHeroReliveLv = UnityHelper.GetLabel(mGoHeroInfo, "ReliveLevel");
        mSprLogo = UnityHelper.GetSprite(mGoHeroInfo, "LogoSprite");
        mSprStars = UnityHelper.GetObject(mGoHeroInfo, "HeroStarts/Grid").GetComponentsInChildren<UISprite>();
        // The header's y depends on screen height; for a Config.RealHeight of 960, y = 310 - 960 -
        // 84 = -734.
        mGoHeroInfo.transform.localPosition = new Vector3(0, (310 - Config.RealHeight - 84), 0);
        mBtnPreview = UnityHelper.GetButton(mGoHeroInfo, "Preview");
        mBtnPreview.gameObject.SetActive(false);
        mBtnDetail = UnityHelper.GetButton(mGoHeroInfo, "Detail");

        EventDelegate.Add(UnityHelper.GetButton(transform, "TabPanel/Close").onClick, this.OnClickClose);
        EventDelegate.Add(mBtnPreview.onClick, this.OnClickPreview);
        EventDelegate.Add(mBtnDetail.onClick, this.OnClickDetail);

        // Strengthen, relive and association are instantiated from prefabs as children and
        // renamed, while the friendship controller is found under an existing child named
        // HeroFriendship.
        mFormationHeroStrengthenController = NGUITools.AddChild(gameObject, AssetManager.LoadAtModule("HeroStrengthen", "Formation")).GetComponent<FormationHeroStrengthenController>();
        mFormationHeroStrengthenController.gameObject.name = "HeroStrengthen";

        mFormationHeroReliveController = NGUITools.AddChild(gameObject, AssetManager.LoadAtModule("HeroRelive", "Formation")).GetComponent<FormationHeroReliveController>();
        mFormationHeroReliveController.gameObject.name = "HeroRelive";

        mFormationHeroFriendshipController = UnityHelper.GetObject(transform, "HeroFriendship").GetComponent<FormationHeroFriendshipController>();

        mFormationHeroAssociationController = NGUITools.AddChild(gameObject, AssetManager.LoadAtModule("HeroAssociation", "Formation")).GetComponent<FormationHeroAssociationController>();
        mFormationHeroAssociationController.gameObject.name = "HeroAssociation";

        // The controllers receive the handler value that is held when Start runs; CommitData does
        // not reassign it.
        mFormationHeroReliveController.Handler = mHandler;
        mFormationHeroStrengthenController.Handler = mHandler;
        mFormationHeroFriendshipController.Handler = mHandler;
        mFormationHeroAssociationController.TypeHandler = mHandler;

        mFormationModel = ModelManager.GetModel<FormationModel>();
        mHeroModel = ModelManager.GetModel<HeroModel>();
        // A relive success on the model refreshes the header; the matching RemoveObserver is in
        // OnDestroy.
        mHeroModel.AddObserver("ReliveSucceed", this.UpdateHeroInfo);

        base.Start();
    }

    private void OnDestroy()
    {
        // Closing destroys the popup, so the next Show must build a new one.
        if (mInstance == this)
        {
            mInstance = null;
        }
        // mHeroModel is assigned only in Start, so this guard covers a popup destroyed before
        // Start ran.
        if (mHeroModel != null)
        {
            mHeroModel.RemoveObserver("ReliveSucceed", this.UpdateHeroInfo);
        }
    }

    private void OnClickClose()
    {
        // The caller gets "OnClose" with the current mData before the popup is removed.
        if (mHandler != null)
        {
            mHandler("OnClose", mData);
        }
        
        PopupManager.RemovePopup(gameObject, true);
    }

    private void OnClickPreview()
    {
        AudioManager.PlayButtonSound();
        // Reads the hero from the shared item value, so it reflects the last CommitData or tab
        // change.
        HeroReliveMaterialPopup.Show(mFormationItemValue.hero.hero_id);
    }

    private void OnClickDetail()
    {
        AudioManager.PlayButtonSound();
        FormationHeroAttributeDetailPopup.Show(mFormationItemValue.hero, null);
    }

    protected override void CommitData()
    {
        // The third toggle, the friendship tab, is hidden for partners.
        mToggles[2].gameObject.SetActive(!mIsPartner);

        // mData holds either a HeroValue or a FormationItemValue; the hero is read from whichever
        // it is.
        mFormationItemValue.hero = GetDataHero();
        // Every controller is switched off first, so that after the branch below at most the one
        // matching mType is active.
        mFormationHeroReliveController.gameObject.SetActive(false);
        mFormationHeroStrengthenController.gameObject.SetActive(false);
        mFormationHeroFriendshipController.gameObject.SetActive(false);
        mFormationHeroAssociationController.gameObject.SetActive(false);

        this.OnSetToggle();

        // The header is activated here only for Relive or Strengthen with a hero, and deactivated
        // for Friendship or Association; in other cases it keeps its previous state.
        if (mType == FormationPromoteType.Relive)
        {

            mFormationHeroReliveController.gameObject.SetActive(true);
            mFormationHeroReliveController.Data = mFormationItemValue;
            if (mFormationItemValue.hero != null)
            {
                mGoHeroInfo.SetActive(true);
            }
        }
        else if (mType == FormationPromoteType.Strengthen)
        {
            mFormationHeroStrengthenController.gameObject.SetActive(true);
            mFormationHeroStrengthenController.Data = mFormationItemValue;
            if (mFormationItemValue.hero != null)
            {
                mGoHeroInfo.SetActive(true);
            }
        }
        else if (mType == FormationPromoteType.Friendship)
        {
            // DaoHengModel is told which hero instance the friendship panel is for before that
            // controller gets its data.
            ModelManager.GetModel<DaoHengModel>().HeroTid = mFormationItemValue.hero.htid;
            mFormationHeroFriendshipController.gameObject.SetActive(true);
            mFormationHeroFriendshipController.Data = mFormationItemValue;
            mGoHeroInfo.SetActive(false);
        }
        else if (mType == FormationPromoteType.Association)
        {
            mFormationHeroAssociationController.gameObject.SetActive(true);
            mFormationHeroAssociationController.Data = mFormationItemValue;
            mGoHeroInfo.SetActive(false);
        }

        // Runs after the header's visibility is decided, because UpdateHeroInfo does nothing while
        // the header is inactive.
        UpdateHeroInfo();

        base.CommitData();
    }

    /// <summary>
    /// Turns on only the toggle for mType: index 0 for Strengthen, 1 for Relive and 2 for
    /// Friendship. For any other type the toggles keep their values.
    /// </summary>
    private void OnSetToggle()
    {
        for (int i = 0; i < mToggles.Length; i++)
        {
            if (mType == FormationPromoteType.Strengthen)
            {
                mToggles[i].value = i == 0 ? true : false;
            }
            else if (mType == FormationPromoteType.Relive)
            {
                mToggles[i].value = i == 1 ? true : false;
            }
            else if (mType == FormationPromoteType.Friendship)
            {
                mToggles[i].value = i == 2 ? true : false;
            }
        }
    }

    /// <summary>
    /// The optional parameter lets this serve as the model observer callback; the payload is
    /// ignored, and the hero is re-read from mData.
    /// </summary>
    private void UpdateHeroInfo(object data = null)
    {
        if (mGoHeroInfo.activeSelf == true)
        {
            HeroValue HeroValueData = GetDataHero();
            XmlHero hero = XmlModel.Get<XmlHero>(HeroValueData.hero_id);
            SetHeroName(HeroValueData.hero_name, hero.quality);
            SetReliveLevel(HeroValueData.relive_level);
            SetAwakeLevel(HeroValueData.awaken_lv);
            // The detail button needs a Strengthen or Relive tab and an hpos from 1 to 6; for
            // example, hpos 0 or 7 hides it.
            mBtnDetail.gameObject.SetActive((mType == FormationPromoteType.Strengthen || mType == FormationPromoteType.Relive) && HeroValueData.hpos > 0 && HeroValueData.hpos <= 6);
        }
    }
    
    private HeroValue GetDataHero()
    {
        // A FormationItemValue yields its hero, which may be null; any other mData is cast to
        // HeroValue, which gives null for other types.
        FormationItemValue itemValue = mData as FormationItemValue;
        return itemValue != null ? itemValue.hero : mData as HeroValue;
    }

    public void SetHeroName(string value, int quality)
    {
        // The guild logo is considered only when the shown name equals the user's nickname and the
        // user has a non-empty huid; the logo is looked up by that huid.
        if (value == GlobalModel.GetUser().nickname && GlobalModel.GetUser().huid != string.Empty && mSprLogo != null)
        {
            XmlGVGZuHui guildHui = XmlModel.Get<XmlGVGZuHui>(GlobalModel.GetUser().huid);
            if (guildHui != null)
            {
                mSprLogo.spriteName = guildHui.logo_pic;
                mSprLogo.gameObject.SetActive(true);
            }
            else
            {
                // With no guild entry, only the sprite name is cleared; the logo's active state is
                // left as it was.
                mSprLogo.spriteName = string.Empty;
            }
        }
        else if (mSprLogo != null)
        {
            mSprLogo.spriteName = string.Empty;
        }

        mLblHeroName.color = ColorConfig.GetColor(quality);
        mLblHeroName.text = value;

        for (int i = 0; i < mSprStars.Length; i++)
        {
            mSprStars[i].gameObject.SetActive(false);
        }

        // After all stars are hidden, one star is lit per quality point (quality 3 lights the
        // first three), so quality has to stay within mSprStars.Length.
        for (int i = 0; i < quality; i++)
        {
            mSprStars[i].gameObject.SetActive(true);
        }
    }

    private void SetReliveLevel(int value)
    {
        // The label is hidden at 0 or below, but its text is still set; for example, 2 gives "+2".
        mLblHeroReliveLv.gameObject.SetActive(value > 0);
        mLblHeroReliveLv.text = "+" + value;
    }

    private void SetAwakeLevel(int value)
    {
        mLblHeroAwakeLv.gameObject.SetActive(value > 0);
        // NGUI colour markup: the word in red, followed by the green "+value".
        mLblHeroAwakeLv.text = "[FF0000]突破[-] [00FF00]+" + value;
        // activeSelf reflects the SetActive just above. The name moves 75 units left while the
        // awaken label shows and is centred at x = 0 otherwise, and its y is kept.
        if (mLblHeroAwakeLv.gameObject.activeSelf == false)
        {
            mLblHeroName.transform.localPosition = new Vector3(0, mLblHeroName.transform.localPosition.y, 0);
        }
        else
        {
            mLblHeroName.transform.localPosition = new Vector3(-75, mLblHeroName.transform.localPosition.y, 0);
        }
    }

    /// <summary>
    /// Runs on every toggle change, including toggles turning off. The if-chain checks the first
    /// toggle first, so order decides the tab. An accepted tab calls Show again with the same
    /// parent, handler and partner flag, which reuses this instance.
    /// </summary>
    public void OnChangeToggle()
    {
        // Reads the hero from mData again so the tab checks below see the current hero.
        mFormationItemValue.hero = GetDataHero();

        //觉醒
        if (mToggles[0].value == true)
        {
            Show(FormationPromoteType.Strengthen, mFormationItemValue.hero, gameObject.transform.parent, mHandler, mIsPartner);
            mToggleSelected = 0;
            FormationOpenType = FormationOpenType.Strengthen;
        }
        //重生
        else if (mToggles[1].value == true)
        {
            // A missing open-conditions entry means no level gate. When the user is below
            // open_point, an alert shows and ResetToggle turns the previous tab back on.
            XmlOpenConditions OpenConditionsItem = XmlModel.Get<XmlOpenConditions>("HeroRelive");
            if (OpenConditionsItem != null && GlobalModel.GetUser().level < OpenConditionsItem.open_point)
            {
                LabelAlert.Show(OpenConditionsItem.name + OpenConditionsItem.point_out);
                ResetToggle();
                return;
            }
            Show(FormationPromoteType.Relive, mFormationItemValue.hero, gameObject.transform.parent, mHandler, mIsPartner);
            mToggleSelected = 1;
            FormationOpenType = FormationOpenType.Relive;
        }
        //道衡
        else if (mToggles[2].value == true)
        {
            // Friendship is refused for the user's own main hero or a hero without an improvement
            // table entry, before the level gate is checked.
            XmlImprovement TableItem = XmlModel.Get<XmlImprovement>(XmlModel.Get<XmlHero>(this.mFormationItemValue.hero.hero_id).improvement);
            if (this.mFormationItemValue.hero.hero_id == GlobalModel.GetUser().hero_id || TableItem == null)
            {
                LabelAlert.Show("該英雄不能使用友誼功能");
                this.ResetToggle();
                return;
            }
            XmlOpenConditions OpenConditionsItem = XmlModel.Get<XmlOpenConditions>("HeroFriendship");
            if (OpenConditionsItem != null && GlobalModel.GetUser().level < OpenConditionsItem.open_point)
            {
                LabelAlert.Show(OpenConditionsItem.name + OpenConditionsItem.point_out);
                ResetToggle();
                return;
            }

            ModelManager.GetModel<DaoHengModel>().HeroTid = this.mFormationItemValue.hero.htid;
            Show(FormationPromoteType.Friendship, mFormationItemValue.hero, gameObject.transform.parent, mHandler, mIsPartner);
            // Stored as 2, the friendship toggle index, so a later ResetToggle reselects it.
            mToggleSelected = 2;
            FormationOpenType = FormationOpenType.Friendship;
        }
    }

    private void ResetToggle()
    {
        // Every toggle and its UIToggledObjects is cleared, then the toggle at mToggleSelected is
        // set on. Calling Set directly keeps the linked objects in step, so each toggle needs that
        // component.
        for (int i = 0; i < mToggles.Length; i++)
        {
            mToggles[i].value = false;
            UIToggledObjects _toggelObj = mToggles[i].GetComponent<UIToggledObjects>();
            _toggelObj.Set(false);
        }

        mToggles[mToggleSelected].value = true;
        UIToggledObjects _tog = mToggles[mToggleSelected].GetComponent<UIToggledObjects>();
        _tog.Set(true);
    }

    /// <summary>
    /// The first call loads the prefab and registers it with PopupManager under the given parent.
    /// Later calls only overwrite the instance's state.
    /// </summary>
    public static void Show(FormationPromoteType type, object data, Transform parent = null, TypeEventHandler handler = null, bool isPartner =false)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("HeroPromotePopup", "Hero");
            GameObject go = Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(go, true, true, parent);
            mInstance = go.GetComponent<HeroPromotePopup>();
        }

        mInstance.mType = type;
        mInstance.mData = data;
        mInstance.mHandler = handler;
        mInstance.mIsPartner = isPartner;
        mInstance.InvalidNow();
    }

    /// <summary>
    /// Replaces the data and commits at once while keeping type, handler and partner flag; it does
    /// nothing when no popup is open.
    /// </summary>
    public static void UpdateHero(FormationItemValue data)
    {
        if (mInstance != null)
        {
            mInstance.mData = data;
            mInstance.CommitData();
        }
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            // Goes through OnClickClose, so the handler still receives "OnClose".
            mInstance.OnClickClose();
        }
    }

}
