/*
 * Shows a single popup with the details of one chosen opponent: the name with its family tag, the
 * power, a body texture taken from the first hero id, and up to five more hero icons. Show reuses
 * one instance, stores the data and the callback handler, then calls InvalidNow. CommitData fills
 * the view from that data and, for a real user, asks the model for the user's score. The model's
 * reply arrives through an observer that Start registers and OnDestroy removes. The Battle button
 * passes the stored data back to the handler.
 */
using UnityEngine;

public class WarFamilyBattleSelectDetailPopup : UIAutoCommitBehaviour
{
    private GameObject mGoBottom;
    private UILabel mLblName;
    private UILabel mLblPower;
    private UILabel mLblReward;
    private UITexture mBody;
    private GameObject mHeroCanvas;
    private UIGrid mHeroGrid;
    /// <summary>
    /// Five renderers, found by the paths "Grid/HeroImage1" to "Grid/HeroImage5" after Start
    /// creates them; slot k shows heroId[k + 1].
    /// </summary>
    private UIGoodsItemRenderer[] mHeroArr;

    private HeroInfoValue mData;
    private TypeEventHandler mHandler;

    /// <summary>
    /// Holds the instance that Show creates the first time it runs; later calls only replace its
    /// data and handler.
    /// </summary>
    private static WarFamilyBattleSelectDetailPopup mInstance = null;
    private WarFamilyModel mModel;
    
    protected override void Start()
    {
        mModel = ModelManager.GetModel<WarFamilyModel>();
        // Registered here so that the reply to the score request sent from CommitData reaches
        // OnGetUserScoreSucceed.
        mModel.AddObserver("GetWarFamilyBattleUserScore", OnGetUserScoreSucceed);

        mGoBottom = UnityHelper.GetObject(transform, "Bottom");
        mLblName = UnityHelper.GetLabel(mGoBottom, "Name");
        mLblPower = UnityHelper.GetLabel(mGoBottom, "Power");
        mLblReward = UnityHelper.GetLabel(mGoBottom, "Reward");

        mBody = UnityHelper.Get<UITexture>(transform,"Body");

        mHeroCanvas = UnityHelper.GetObject(mGoBottom, "Grid");
        mHeroGrid = UnityHelper.Get<UIGrid>(mGoBottom, "Grid");

        GameObject go = AssetManager.LoadAtControls("GoodsItemRenderer");
        // Creates five hidden children named HeroImage1 to HeroImage5, each with its name label
        // turned off; CommitData turns on only the slots that have a hero.
        for (int i = 0; i < 5; i++)
        {
            GameObject tempGo;
            tempGo = Instantiate(go) as GameObject;
            tempGo.transform.parent = mHeroCanvas.transform;
            tempGo.name = "HeroImage" + (i + 1);
            tempGo.transform.localPosition = Vector3.zero;
            tempGo.transform.localScale = Vector3.one;

            UILabel name = UnityHelper.GetLabel(tempGo, "Name");
            name.gameObject.SetActive(false);

            tempGo.SetActive(false);
        }
        mHeroGrid.repositionNow = true;

        mHeroArr = new UIGoodsItemRenderer[5];
        // The lookup depends on the names given in the loop above; path index i goes into array
        // slot i - 1.
        for (int i = 1; i < 5 + 1; i++)
        {
            mHeroArr.SetValue(UnityHelper.Get<UIGoodsItemRenderer>(mGoBottom, "Grid/HeroImage" + i), i - 1);
        }

        EventDelegate.Add(UnityHelper.GetButton(transform, "Background/Close").onClick, OnClickClose);
        EventDelegate.Add(UnityHelper.GetButton(transform, "Bottom/Battle").onClick, OnClickBattle);

        base.Start();
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetWarFamilyBattleUserScore", OnGetUserScoreSucceed);
        }
    }

    /// <summary>
    /// Name and power are replaced only when heroInfo is present with a positive userid; the reward
    /// label is updated on every reply.
    /// </summary>
    private void OnGetUserScoreSucceed(object data)
    {
        WarFamilyCheckUserDetailValue tempData = data as WarFamilyCheckUserDetailValue;
        if (tempData.heroInfo != null && tempData.heroInfo.userid > 0)
        {
            // Yellow nickname, then "[-]" to close the colour, then the family name in orange
            // brackets if it is not empty; e.g. nickname "A" and family "B" give Yellow + "A[-]" +
            // Orange + "[B]".
            mLblName.text = ColorConfig.YellowString + tempData.heroInfo.nickName + "[-]" + ((tempData.heroInfo.family_name != string.Empty) ? (string.Format(ColorConfig.OrangeString + "[{0}]", tempData.heroInfo.family_name)) : (string.Empty));
            mLblPower.text = StringHelper.FormatNumber(tempData.heroInfo.power);
        }
        mLblReward.text = string.Format("擁有積分: {0}", tempData.actionResult.cold_time);
    }


    protected override void CommitData()
    {
        var temp = mData;

        mLblName.text = ColorConfig.YellowString + temp.nickName + "[-]" + ((temp.family_name != string.Empty) ? (string.Format(ColorConfig.OrangeString + "[{0}]", temp.family_name)) : (string.Empty));
            mLblPower.text = StringHelper.FormatNumber(temp.power);

        // Element 0 of heroId picks the large body texture; elements 1 and up fill the icon slots.
        XmlHero x_hero = XmlModel.Get<XmlHero>((int)temp.heroId[0]);
        if (x_hero != null) 
        {
            mBody.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(x_hero.body_img));
        }

        // With heroId = [10, 20, 0, 30]: slot 0 shows 20, slot 1 is hidden because its id is 0,
        // slot 2 shows 30, and slots 3 and 4 are hidden because i has reached Count.
        for (int i = 1; i < mHeroArr.Length + 1; i++)
        {
            if (i < temp.heroId.Count && temp.heroId[i] != 0)
            {
                mHeroArr[i - 1].gameObject.SetActive(true);
                ResourceValue value = new ResourceValue();
                value.id = temp.heroId[i];
                value.ctype = "hero";
                mHeroArr[i - 1].Data = value.ToValue();
            }
            else
            {
                mHeroArr[i - 1].gameObject.SetActive(false);
            }
        }

        // A userid of zero or less shows a score of 0 with no request; otherwise the score comes
        // later through OnGetUserScoreSucceed.
        if (mData.userid <= 0)
        {
            mLblReward.text = string.Format("擁有積分: {0}", 0);
        }
        else
        {
            mModel.DoGetWarFamilyBattleUserScore(mModel.WarJodo, mData.accountid);
        }

        base.CommitData();
    }

    private void OnClickClose()
    {
        PopupManager.RemovePopup(gameObject, true);
    }

    private void OnClickBattle()
    {
        if (mHandler != null)
        {
            // The handler gets the event name "OnClickBattle" and the data given to Show.
            mHandler.Invoke("OnClickBattle", mData);
        }
    }

    public static void Show(HeroInfoValue data, TypeEventHandler handler)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("WarFamilyBattleSelectDetailPopup", "WarFamily");
            GameObject go = Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(go, true);
            mInstance = go.GetComponent<WarFamilyBattleSelectDetailPopup>();
        }
        mInstance.mData = data;
        mInstance.mHandler = handler;
        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.OnClickClose();
        }
    }
}
