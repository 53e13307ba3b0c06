/*
 * An opponent card in the family battle selection. Start finds the win mark, body texture and
 * labels and sends card clicks to OnClickBody. CommitData loads the body image of the first hero
 * in data.heroId, and builds the name with the family name in brackets when there is one. It also
 * formats the power, shows the win mark for beaten opponents and shows the server name only when
 * serverid is positive. Clicks raise "OnClickBody" only for opponents not yet beaten.
 */
using UnityEngine;
using ProtoBuf;

public class UIWarFamilyBattleSelectItemRenderer : UIItemRenderer
{
    public UIWarFamilyBattleSelectItemRenderer() {
    }

    protected override void Start()
    {
        mGoWin = UnityHelper.GetObject(transform,"Panel/Win");
        mBody = UnityHelper.Get<UITexture>(transform, "Panel/Body");
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblFamily = UnityHelper.GetLabel(transform, "Family");
        mLblServer = UnityHelper.GetLabel(transform, "Server");
        mLblPower = UnityHelper.GetLabel(transform, "Power");

        UIEventListener.Get(gameObject).onClick = OnClickBody;

        base.Start();
    }

    protected override void CommitData()
    {
        HeroInfoValue data = mData as HeroInfoValue;
        // Only the first hero id is used; an empty heroId array throws here.
        XmlHero hero = XmlModel.Get<XmlHero>(data.heroId[0]);
        mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(hero.body_img));

        // A nickname "A" with family "B" gives yellow "A", then the closing [-], then orange
        // "[B]"; an empty family name adds nothing.
        mLblName.text = ColorConfig.YellowString + data.nickName + "[-]" + (data.family_name != string.Empty ? ColorConfig.OrangeString + "[" + data.family_name + "]" : string.Empty);
        mLblPower.text =StringHelper.FormatNumber( data.power);
        mGoWin.gameObject.SetActive(data.isWin);
        mLblServer.text = data.serverid > 0 ? "[" + data.serverName + "]" : string.Empty;
        base.CommitData();
    }

    private void OnClickBody(GameObject go)
    {
        if (eventHandler != null)
        {
            HeroInfoValue data = mData as HeroInfoValue;
            // Beaten opponents, where isWin is true, ignore clicks.
            if (data != null && !data.isWin)
            {
                eventHandler("OnClickBody", mData);
            }
        }
    }

    private UnityEngine.GameObject mGoWin;
    private UITexture mBody;
    private UILabel mLblName;
    private UILabel mLblFamily;
    private UILabel mLblServer;
    private UILabel mLblPower;
}
