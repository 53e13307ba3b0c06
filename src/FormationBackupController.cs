/*
 * Lists backup heroes, equips, treasures, genuines or partners for a formation slot. ChangeType
 * fetches the list from FormationModel and records the type. UpdateBackup runs in Start and on
 * each later enable; it picks the item renderer, title and data for the recorded type, so
 * ChangeType must run first because the hero, equip and treasure branches read
 * mDataProvider.Count. For those three types, an empty list shows a jump tip that opens the shop
 * or the treasure module. For partners, a filter button switches between all partners and the
 * backup heroes.
 */
using UnityEngine;

/// <summary>
/// 上阵查看备选视图
/// </summary>
public class FormationBackupController : MonoBehaviour
{
    public UITexture background;
    public UILabel title;
    public UIPanel scrollPanel;
    public UIButton back;
    public TypeEventHandler Handler;

    private UIListContent mListContent;
    private ListCollection mDataProvider;
    private FormationBackupType mType;
    private UIButton mFilterPartner;
    private UILabel mFilterPartnerLabel;
    /// <summary>
    /// 0 means the partner list shows backup heroes, 1 means it shows all partners;
    /// OnClickFilterPartner flips it.
    /// </summary>
    int state = 0;
    void Awake()
    {
        Vector4 scrollSize = scrollPanel.baseClipRegion;
        // The clip height fills the real screen height minus fixed margins; for example, 1136
        // gives 1136-120-105-36+30 = 905. The centre is set to -w/2+20, which keeps the top edge
        // at y 20.
        scrollSize.w = Config.RealHeight - 120 - 105 - 36+30;
        scrollSize.y = -scrollSize.w / 2 + 20;
        scrollPanel.baseClipRegion = scrollSize;
    }

    public GameObject jumpTipsView;
    /// <summary>
    /// 跳转tips
    /// </summary>
    public UILabel lblJumpTips;
	public UIButton btnJumpTips;

    void Start()
    {
        // Moves the background down by half the real screen height.
        background.transform.localPosition = new Vector3(0, -Config.RealHeight / 2);

        mListContent = scrollPanel.GetComponentInChildren<UIListContent>();
        // List items report their events through the Handler set on this view before Start.
        mListContent.eventHandler = Handler;

        mFilterPartner = UnityHelper.GetButton(transform, "Top/FilterPartner");
        mFilterPartnerLabel = UnityHelper.GetLabel(transform, "Top/FilterPartner/Label");
        EventDelegate.Add(mFilterPartner.onClick,OnClickFilterPartner);

        // These public fields are overwritten with the children found under JumpTipsView.
        jumpTipsView = UnityHelper.GetObject( transform , "JumpTipsView" ); 
        lblJumpTips = UnityHelper.GetLabel( jumpTipsView , "Label" ); 
        btnJumpTips = UnityHelper.GetButton( jumpTipsView , "Sprite" ); 

        EventDelegate.Add( btnJumpTips.onClick , OnClickJumpTips );
        UpdateBackup();
    }
    void OnEnable()
    {
        // Unity calls OnEnable before Start on the first activation, so this check skips the
        // refresh until Start has set up the list; each later enable refreshes it.
        if (mListContent != null)
        {
            UpdateBackup();
        }
    }

    /// <summary>
    /// 跳转点击事件
    /// </summary>
    private void OnClickJumpTips()
    {
        AudioManager.PlayButtonSound();  
        // Hero and equip both open the shop, with ShowType 0 and 1 set after Show.
        if( mType == FormationBackupType.Hero )
        {
            ModuleManager.Show( "Shop");
            ModelManager.GetModel<ShopModel>().ShowType = 0;
        }
        else if( mType == FormationBackupType.Equip )
        {
            ModuleManager.Show( "Shop");
            ModelManager.GetModel<ShopModel>().ShowType = 1;
        }
        else if( mType == FormationBackupType.Treasure )
        {
            XmlOpenConditions c = XmlModel.Get<XmlOpenConditions>("SnatchTreasure");
            // Treasure opens only when no condition is found or the user's level is at least
            // open_point; below that level, an alert with the condition's name and hint is shown.
            if (c != null && GlobalModel.GetUser().level < c.open_point)
            {
                LabelAlert.Show(c.name + c.point_out);
            }
            else 
            {
                ModuleManager.Show( "SnatchTreasure" ); 
            }

        }
    }

    void OnClickFilterPartner()
    {
        if (state == 0)
        {
            FormationModel fmodel = ModelManager.GetModel<FormationModel>();
            mListContent.DataProvider = fmodel.allPartnersCollection;
            mFilterPartnerLabel.text = "所有助威英雄";
            state = 1;
        }
        else
        {
            FormationModel fmodel = ModelManager.GetModel<FormationModel>();
            mListContent.DataProvider = fmodel.GetBackupHeroes();
            mFilterPartnerLabel.text = "篩選助威英雄";
            state = 0;
        }
    }
    void UpdateBackup()
    {
        // The filter button is hidden for every type and shown again only for partners.
        if (mFilterPartner != null)
        {
            mFilterPartner.gameObject.SetActive(false);
        }
        if (mType == FormationBackupType.Hero)
        {
            mListContent.ItemRenderer =  AssetManager.LoadAtModule("FormationBackupHeroItemRenderer" ,"Formation" );
            title.text = "選擇英雄";

            // The jump tip shows only when the list is empty.
            jumpTipsView.SetActive( mDataProvider.Count == 0 );
            if( jumpTipsView.activeSelf )
            {
                lblJumpTips.text = "可在商城獲得更多的英雄";
                btnJumpTips.GetComponent<UISprite>().spriteName = "store_n" ; 
            }

        }
        else if (mType == FormationBackupType.Equip)
        {
            mListContent.ItemRenderer = AssetManager.LoadAtModule("FormationBackupEquipItemRenderer", "Formation");
            title.text = "選擇裝備";

            jumpTipsView.SetActive( mDataProvider.Count == 0 );
            if( jumpTipsView.activeSelf )
            {
                lblJumpTips.text = "可在商城購買寶箱獲得裝備";
				btnJumpTips.GetComponent<UISprite>().spriteName = "store_n" ; 
            }
        }
        else if (mType == FormationBackupType.Treasure)
        {
            mListContent.ItemRenderer = AssetManager.LoadAtModule("FormationBackupTreasureItemRenderer", "Formation");
            title.text = "選擇寶物";

            jumpTipsView.SetActive( mDataProvider.Count == 0 );
            if( jumpTipsView.activeSelf )
            {
                lblJumpTips.text = "可在奪寶中獲得更多的寶物";
				btnJumpTips.GetComponent<UISprite>().spriteName = "SnatchTreasure" ; 
            }
        }
        else if (mType == FormationBackupType.Genuine)
        {
            mListContent.ItemRenderer =AssetManager.LoadAtModule("FormationBackupGenuineItemRenderer","Formation");
            title.text = "選擇真氣";
        }
        else if (mType == FormationBackupType.Parner)
        {
            mListContent.ItemRenderer = AssetManager.LoadAtModule("FormationBackupHeroItemRenderer", "Formation");
            title.text = "選擇助威英雄";
            if (mFilterPartner != null)
            {
                mFilterPartner.gameObject.SetActive(true);
            }
        }
        // The data is set last so that the list uses the renderer chosen above.
        mListContent.DataProvider = mDataProvider;
    }

    /// <summary>
    /// Only fetches the data and records the type; the view changes on the next enable, or through
    /// UpdateChange, which resets the data only. hpos is used for equip, treasure and genuine, and
    /// minorType for equip and treasure.
    /// </summary>
    public void ChangeType(FormationBackupType type, int hpos = 0, int minorType = 0)
    {
        FormationModel fmodel = ModelManager.GetModel<FormationModel>();
        if (type == FormationBackupType.Hero)
        {
            mDataProvider = fmodel.GetBackupHeroes();
        }
        else if (type == FormationBackupType.Equip)
        {
            mDataProvider = fmodel.GetBackupEquips(hpos, minorType);
        }
        else if (type == FormationBackupType.Treasure)
        {
            mDataProvider = fmodel.GetBackupTreasure(hpos, minorType);
        }
        else if (type == FormationBackupType.Genuine)
        {
            mDataProvider = fmodel.GetBackupGenuines(hpos);
        }
        else if (type == FormationBackupType.Parner)
        {
            // Partners start from the same backup hero list as heroes.
            mDataProvider = fmodel.GetBackupHeroes();
        }
        mType = type;
    }

    public void UpdateChange()
    {
        mListContent.DataProvider = mDataProvider;
    }

    public void ResetPartnerButtonState()
    {
        // Resets only the label and the state; the list data stays as it is.
        if (mFilterPartnerLabel != null && state == 1 )
        {
            mFilterPartnerLabel.text = "篩選助威英雄";
            state = 0;
        }
    }
}
