/*
 * Shows one damage ranking row: total damage, level, name with family, rank and the hero's body
 * image. Pressing the formation button raises clickItem with the row data.
 */
using UnityEngine;

public class UIArmyCopyDangerItemRenderer : UIItemRenderer
{
    public UILabel lblDanger;           //总伤害
    public UILabel lblLevel;           
    public UILabel lblName;             //角色名称
    public UILabel lblRank;             //名次
    public UIButton btnFormation;
    public UITexture mBody;


    protected override void Start()
    {
        EventDelegate.Add(btnFormation.onClick, OnClickFormation);
        base.Start();
    }


    private void OnClickFormation()
    {
        AudioManager.PlayButtonSound();
        if (eventHandler !=null)
        {
            eventHandler("clickItem", mData);
        }
    }

    protected override void CommitData()
    {
        GetFamilyFubenListVO vo = (GetFamilyFubenListVO)mData;
        lblDanger.text = "[ff6600]造成傷害總量：[-][009900]" + vo.hp;
        lblDanger.MakePixelPerfect();
        lblLevel.text = vo.level.ToString();
        lblLevel.MakePixelPerfect();
        // A non-empty family_name is appended in brackets after the nickname.
        if (vo.family_name != string.Empty)
        {
            lblName.text = vo.nickname + "[ff6600] [" + vo.family_name + "]";
        }
        else
        {
            lblName.text = vo.nickname;
        }
        lblName.MakePixelPerfect();
        lblRank.text = vo.rank.ToString();
        lblRank.MakePixelPerfect();
        // Set after MakePixelPerfect, so the rank label ends up at a width of 100.
        lblRank.width = 100;
        XmlHero hero = XmlModel.Get<XmlHero>(vo.hero_id);
        // With no matching hero, the previous texture stays on mBody.
        if (hero != null)
        {
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));
        }
    }
}
