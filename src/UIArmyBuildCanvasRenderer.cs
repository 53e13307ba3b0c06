/*
 * Shows one donation tier as a card: a title from the tier id, the currency cost with its icon,
 * and the total build points and personal contribution gained. The build button raises
 * Family_day_devote with the tier's BuildInfoValue.
 */
using UnityEngine;

public class UIArmyBuildCanvasRenderer : UIItemRenderer
{
    public UILabel titleLabel;
    public UISprite icon;
    public UILabel infoLabel;
    public UIButton buildBtn;
    public UILabel personalLabel;

    private UIAddSpriteAtLabel mAddSprite;

    protected override void Start()
    {
        EventDelegate.Add(buildBtn.onClick, OnBuild);
        mAddSprite = UnityHelper.Get<UIAddSpriteAtLabel>(transform, "PersonalLabel");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            BuildInfoValue vo = mData as BuildInfoValue;
            // Ids outside 1 to 3 leave the title as it was.
            switch (vo.id)
            {
                case 1: //初级
                    titleLabel.text = "初級建設";
                    break;
                case 2: //中级
                    titleLabel.text = "中級建設";
                    break;
                case 3: //高级
                    titleLabel.text = "高階建設";
                    break;
                default:
                    break;
            }

            GameObject go = AssetManager.LoadAtCommon("DirectIcon");
            UIAtlas atlas = go.GetComponent<UIAtlas>();
            icon.atlas = atlas;

            infoLabel.text = "";
            // Silver wins when both costs are set: s_cost 100 with g_cost 50 shows only the silver
            // line and icon. With neither cost, the text starts straight at the build points.
            if (vo.s_cost > 0)
            {
                icon.spriteName = "daoju_03";
                infoLabel.text = "消耗" + vo.s_cost + "銀幣\n";
            }
            else if (vo.g_cost > 0)
            {
                icon.spriteName = "daoju_07";
                infoLabel.text = "消耗[ffff00]" + vo.g_cost + "元寶[-]\n";
            }
            infoLabel.text += "增加[00ff00]" + vo.build_exp + "點[-]總建設";
            infoLabel.MakePixelPerfect();

            personalLabel.text = "增加[00ff00]" + vo.per_offer + "[-] {daoju_gongxian} 貢獻";
            personalLabel.MakePixelPerfect();
            // Refreshed after personalLabel gets its new text and size, so UIAddSpriteAtLabel
            // works on the current text.
            mAddSprite.Refresh();
        }
    }

    private void OnBuild()
    {
        AudioManager.PlayButtonSound();
        BuildInfoValue vo = mData as BuildInfoValue;
        eventHandler("Family_day_devote", vo);
    }

}
