/*
 * Renders one row of the arena ranking list: the name with guild and guild war logo, the rank, the
 * lead hero's portrait, up to five hero icons, the first two reward amounts and the battle score.
 * Start builds five named icon slots and the logo, and hooks the line-up button, which opens a
 * formation popup for the row's user. CommitData fills everything from an ArenaDefianterInfoValue
 * and marks the user's own row with the shine and no line-up button.
 */
using UnityEngine;
/**
 *战神殿排名列表
 */
public class UIArenaRankItemRenderer : UIItemRenderer
{
    public UISprite background;
    public UILabel nickName;
    public UILabel rank;
    private UIGoodsItemRenderer[] mHeroArr;

    public UILabel guildLabel;

    public UISprite[] rewardIcon;
    public UILabel[] rewardNum;
    public UIButton lineUpBtn;

    private UITexture mBody;
    private UISprite mShine;

    private GameObject mHeroCanvas;
    private UIGrid mHeroGrid;

    private UILabel mAbility;

    private FamilyWarLogo mFamilyWarLogo;

    protected override void Start()
    {
        mAbility = UnityHelper.GetLabel(transform, "Ability/Number");

        EventDelegate.Add(this.lineUpBtn.onClick, OnLineUp);
        mHeroCanvas = UnityHelper.GetObject(transform, "HeroCanvas");
        mHeroGrid = UnityHelper.Get<UIGrid>(transform, "HeroCanvas");

        GameObject go = AssetManager.LoadAtControls("GoodsItemRenderer");
        // Slots are named HeroImage1 to HeroImage5 here and fetched by those names below, filling
        // mHeroArr[0] to mHeroArr[4].
        for (int i = 0; i < 5; i++)
        {
            GameObject go1 = UnityEngine.Object.Instantiate(go) as GameObject;
            go1.transform.parent = mHeroCanvas.transform;
            go1.name = "HeroImage" + (i + 1);
            go1.transform.localPosition = Vector3.zero;
            go1.transform.localScale = Vector3.one;
            UILabel attributLabel = UnityHelper.GetLabel(go1, "Name");
            // Name labels are hidden and slots start inactive; CommitData turns on only the slots
            // that get a hero.
            attributLabel.gameObject.SetActive(false);
            go1.SetActive(false);
        }
        mHeroGrid.repositionNow = true;

        //拿到5个可以显示英雄的地方
        mHeroArr = new UIGoodsItemRenderer[5];
        for (int i = 1; i < 6; i++)
        {
            mHeroArr.SetValue(UnityHelper.Get<UIGoodsItemRenderer>(transform, "HeroCanvas/HeroImage" + i), i - 1);
        }

        mBody = UnityHelper.Get<UITexture>(transform, "Body");
        mShine = UnityHelper.GetSprite(transform, "Body/Shine");

        GameObject prefab = AssetManager.LoadAtModule("FamilyWarLogo", "Controls");
        GameObject go2 = UnityEngine.Object.Instantiate(prefab) as GameObject;
        // The logo is parented next to the name label; CommitData places it after setting the name
        // text.
        go2.transform.parent = this.nickName.parent.transform;
        go2.transform.localScale = Vector3.one;
        mFamilyWarLogo = go2.GetComponent<FamilyWarLogo>();
        base.Start();
    }

    void OnDestroy()
    {
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // mData is expected to be an ArenaDefianterInfoValue.
            ArenaDefianterInfoValue data = mData as ArenaDefianterInfoValue;
            if (data.userid == ModelManager.GetModel<GlobalModel>().User.id)
            {
                // The user's own row hides the line-up button and shows the shine; other rows hide
                // the shine and show the button.
                background.spriteName = "rankings_cellbg";
                lineUpBtn.gameObject.SetActive(false);
                this.mShine.gameObject.SetActive(true);
            }
            else
            {
                this.mShine.gameObject.SetActive(false);
                // Every rank case sets the same background sprite, so order_num does not change
                // the row's look here.
                switch (data.order_num)
                {
                    case 1:
                        background.spriteName = "rankings_cellbg";
                        break;
                    case 2:
                        background.spriteName = "rankings_cellbg"; 
                        break;
                    case 3:
                        background.spriteName = "rankings_cellbg"; 
                        break;
                    default:
                        background.spriteName = "rankings_cellbg"; 
                        break;
                }
                lineUpBtn.gameObject.SetActive(true);
            }
            if (data.family_name != string.Empty)
            {
                this.nickName.text = data.nickname + " [FFCC33][" + data.family_name + "][-]";
            }
            else
            {
            nickName.text = data.nickname;
            }

            mFamilyWarLogo.Depth = this.nickName.depth;
            mFamilyWarLogo.Data = data.huid;
            // The logo is placed 20 units right of the name label's end and two units higher, at
            // the label's depth.
            mFamilyWarLogo.transform.localPosition = new Vector3(this.nickName.transform.localPosition.x + this.nickName.width + 20, this.nickName.transform.localPosition.y+2, 0);

            rank.text = "[ffff00]排名:[-][00ff00]" + data.order_num + "[-]";

            //全身像
            string[] mHeroArray = data.hero.Split(',');
            // data.hero is a comma-separated list: item 0 picks the full-body portrait and items 1
            // to 5 fill the icon slots. For "7,8", the portrait uses 7, slot 1 shows 8 and slots 2
            // to 5 are hidden. When no XmlHero matches, the old texture stays.
            XmlHero hero = XmlModel.Get<XmlHero>(mHeroArray[0]);
            if (hero != null)
            {
                mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));
            }

            //5个头像小图
            for (int i = 1; i < mHeroArr.Length + 1; i++)
            {
                // Items past the end of the list, or empty ones, are hidden; int.Parse throws on a
                // non-numeric item.
                if (i < mHeroArray.Length && mHeroArray[i] != null && mHeroArray[i] != string.Empty)
                {
                    mHeroArr[i - 1].gameObject.SetActive(true);
                    ResourceValue mResourceValue = new ResourceValue();
                    mResourceValue.id = int.Parse(mHeroArray[i]);
                    mResourceValue.ctype = "hero";
                    mHeroArr[i - 1].Data = mResourceValue.ToValue();
                }
                else
                {
                    mHeroArr[i - 1].gameObject.SetActive(false);
                }

            }

            //奖励
            for (int i = 0; i < data.reward.Length; i++)
            {
                // Only the first two rewards are written, so rewardNum needs at least
                // min(reward.Length, 2) labels.
                if (i > 1)
                    break;
                ResourceValue resourceVal = ObjectHelper.Get<ResourceValue>(data.reward[i]);
                rewardNum[i].text = resourceVal.num.ToString();
            }
            //战力
            mAbility.text = StringHelper.FormatNumber(data.btscore);
        }
    }

    private void OnLineUp()
    {
        AudioManager.PlayButtonSound();
        //打开布阵这里
        ArenaDefianterInfoValue data = mData as ArenaDefianterInfoValue;
        // Opens the formation check popup for this row's user id.
        CheckFormationPopup.Show(data.userid);
    }
}
