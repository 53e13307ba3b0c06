using UnityEngine;

/// <summary>
/// Half-body card of a player in the magic match (the last champion). Data is an ASObject {id (hero
/// id), name, win, userid, by}: the hero's half body, the name and the win or lose tab (lose only
/// shown when beaten by someone). A tap raises "checkHero" with the data.
/// </summary>
public class MatchMagicalHalfBodyRenderController : UIItemRenderer
{
    private UISprite mBody;
    private UILabel mName;
    private UISprite mWin;

    protected override void Start()
    {
        mBody = UnityHelper.GetSprite(transform, "Body");
        mName = UnityHelper.GetLabel(transform, "Name");
        mWin = UnityHelper.GetSprite(transform, "Win");
        UIEventListener.Get(gameObject).onClick = OnShowHero;
        base.Start();
    }

    private void OnShowHero(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler("checkHero", mData);
        }
    }

    protected override void CommitData()
    {
        ASObject obj = mData as ASObject;
        if (obj == null)
        {
            return;
        }
        XmlHero hero = XmlModel.Get<XmlHero>((int)obj["id"]);
        mBody.gameObject.SetActive(hero != null);
        mBody.spriteName = hero != null ? hero.body_img : string.Empty;
        bool win = (bool)obj["win"];
        mWin.spriteName = win ? "winTab" : "loseTab";
        mWin.gameObject.SetActive(win || (string)obj["by"] != string.Empty);
        mName.text = (string)obj["name"];
    }
}
