/*
 * Draws one expedition floor from an ExpeditionNodeValue. It shows the team's displayed hero
 * image, places the hero and chest in a layout that repeats every four floors, and uses chest art
 * that repeats every three. State is shown by colour, a pulse tween, a beaten flag and a chest
 * effect. Clicks on the hero or chest go to onTrigger as "ClickBody" or "ClickChest" with the node
 * data.
 */
using UnityEngine;

public class UIExpeditionNode : UIScriptBehaviour
{
    private UITexture mBody;
    private UISprite mChest;
    private UILabel mLevel;

    private GameObject mFlag;
    private GameObject mEffect;

    /// <summary>
    /// Indexed by floor_id. Index 0 is empty, and ids 1 to 12 each have a label. Ids of 13 or more
    /// get empty text.
    /// </summary>
    private static string[] Number = { string.Empty, "第一關", "第二關", "第三關", "第四關", "第五關", "第六關", "第七關", "第八關", "第九關", "第十關", "第十一關", "最終關" };
    // Use this for initialization
    protected override void Start()
    {
        mBody = UnityHelper.Get<UITexture>(transform, "HeroBody");
        mChest = UnityHelper.GetSprite(transform, "Chest");
        mLevel = UnityHelper.GetLabel(mBody, "Level");

        mFlag = UnityHelper.GetObject(mBody, "Flag");
        mEffect = UnityHelper.GetObject(mChest, "Effect");

        UIEventListener.Get(mBody.gameObject).onClick = OnClickBody;
        UIEventListener.Get(mChest.gameObject).onClick = OnClickChest;

        base.Start();
    }

    protected override void CommitData()
    {
        ExpeditionNodeValue data = mData as ExpeditionNodeValue;
        if (data == null)
        {
            return;
        }

        // Uses the first hero with is_show 1, falls back to the first hero, and uses 0 for an
        // empty team. If no XmlHero matches, the texture is left unchanged.
        int heroId = 0;
        for (int i = 0; i < data.maginfo.Length; i++)
        {
            if (data.maginfo[i].is_show == 1)
            {
                heroId = data.maginfo[i].hero_id;
                break;
            }
        }

        if (heroId == 0 && data.maginfo.Length > 0)
        {
            heroId = data.maginfo[0].hero_id;
        }

        XmlHero hero = XmlModel.Get<XmlHero>(heroId);
        if (hero != null)
        {
            string path = AssetURI.GetHeroPath(hero.body_img);
            mBody.mainTexture = AssetManager.Load<Texture>(path);
        }

        // Floors cycle through four layouts. For example, floor 5 gives (4 % 4) + 1 = 1, the same
        // layout as floor 1. Floor 0 gives 0 because C# keeps the sign, so no case matches and
        // positions stay as they were.
        int position = (data.floor_id - 1) % 4 + 1;
        switch (position)
        {
            case 1:
                mBody.transform.localPosition = new Vector3(120, -30, 0);
                mChest.transform.localPosition = new Vector3(-150, -80, 0);
                break;
            case 2:
                mBody.transform.localPosition = new Vector3(-135, -15, 0);
                mChest.transform.localPosition = new Vector3(146, -76, 0);
                break;
            case 3:
                mBody.transform.localPosition = new Vector3(130, -10, 0);
                mChest.transform.localPosition = new Vector3(-195, -40, 0);
                break;
            case 4:
                mBody.transform.localPosition = new Vector3(-143, -25, 0);
                mChest.transform.localPosition = new Vector3(163, -50, 0);
                break;
        }

        mLevel.text = data.floor_id < Number.Length ? Number[data.floor_id] : string.Empty;

        // Three chest styles repeat, so floor 4 uses style 1. Box 0 is closed, 1 and 2 are open,
        // and 2 (already taken) is greyed.
        int type = (data.floor_id - 1) % 3 + 1;
        mChest.spriteName = data.box == 0 ? "chest" + type : "chest_open" + type;
        mChest.color = data.box != 2 ? Color.white : Color.gray;

        // Only an opened floor that is not yet beaten is bright and pulses between its scale and
        // 0.7. Other floors are grey, and a running pulse is removed after the scale is reset to
        // 0.6.
        bool enabled = data.open == 1 && data.is_beat == 0;
        mBody.color = enabled ? Color.white : Color.gray;
        mFlag.SetActive(data.is_beat == 1);
        mEffect.SetActive(data.box == 1);

        if (enabled)
        {
            TweenScale tween = TweenScale.Begin(mBody.gameObject, 1.0f, new Vector3(0.7f, 0.7f, 1.0f));
            tween.method = UITweener.Method.EaseIn;
            tween.style = UITweener.Style.PingPong;
        }
        else
        {
            TweenScale component = mBody.GetComponent<TweenScale>();
            if(component != null)
            {
                mBody.transform.localScale = new Vector3(0.6f, 0.6f, 1.0f);
                Destroy(component);
            }
        }
    }

    private void OnClickBody(GameObject go)
    {
        if (onTrigger != null)
        {
            onTrigger.Invoke("ClickBody", mData);
        }
    }

    private void OnClickChest(GameObject go)
    {
        if (onTrigger != null)
        {
            onTrigger.Invoke("ClickChest", mData);
        }
    }
}
