/*
 * Fills one difficulty panel of a dungeon node from a NodeDifficultyData and reports its two
 * buttons to eventHandler as a type string plus the difficulty id. Setting Data only stores the
 * record, so the owner must call CommitData afterwards to refresh sprites, labels, buttons and
 * visibility. CommitData also reads the sweep cooldown from DungeonModel and, while it runs,
 * counts it down with a timer that calls CommitData again at zero. A sweep click during the
 * cooldown offers a paid clear instead of sweeping.
 */
using UnityEngine;

public class DungeonNodeDifficulty : MonoBehaviour {

    public UISprite background;
    public NumberSprite recommendNumber;
    public UISprite recommendWan;
    public UISprite recommendUnknow;
    public UIButton fight;
    public UILabel fightLabel;
    public UIButton mopUpFightButton;
    public UILabel mopUpFightCount;
    public UILabel mopUpTime;
    public UILabel cdTime;
    public UILabel cleanCdGold;
    public UILabel soul;
    public UILabel silverCoin;
    public UISprite titleBackground;
    public UISprite titleStar;
   

    public TypeEventHandler eventHandler;

    private NodeDifficultyData mData;
    private DungeonModel mModel;

    /// <summary>
    /// Local copy of the model's sweep cooldown, lowered by each timer tick and checked by
    /// OnMopUpFight.
    /// </summary>
    private int mopupTime;
    private void Awake()
    {
        mModel = ModelManager.GetModel<DungeonModel>();
    }
	// Use this for initialization
	void Start () {
		EventDelegate.Add(fight.onClick, OnFight);
        EventDelegate.Add(mopUpFightButton.onClick, OnMopUpFight);
        
	}

    private void OnDestroy()
    {
        if (fight != null)
        {
            EventDelegate.Remove(fight.onClick, OnFight);
        }
        if (mopUpFightButton != null)
        {
            EventDelegate.Remove(mopUpFightButton.onClick, OnMopUpFight);
        }

        // Removing the handler here keeps timer ticks from reaching a destroyed panel.
        UpdateManager.GetInstance().RemoveTimerHandler(StarMopUpTimerHandler);
    }

    public void CommitData()
    {
        if (mData != null)
        {
            if (mData.isOpen)
            {
                // Values above 100000 are shown divided by 10000 with the recommendWan sprite
                // beside them, e.g. 250000 shows 25. Values of 1000000 and up give a quotient of
                // 100 or more and move the sprite to x 13 instead of -4.
                if (mData.recommend > 100000)
                {
                    if (mData.recommend >= 1000000)
                    {
                        recommendWan.gameObject.transform.localPosition = new Vector3(13, -25, 0);
                    }
                    else
                    {
                        recommendWan.gameObject.transform.localPosition = new Vector3(-4, -25, 0);
                    }
                    recommendNumber.Number = (mData.recommend / 10000).ToString();
                    recommendWan.gameObject.SetActive(true);
                }
                else
                {
                    recommendWan.gameObject.SetActive(false);
                    recommendNumber.Number = mData.recommend.ToString();
                }
                recommendNumber.gameObject.SetActive(true);
                recommendUnknow.gameObject.SetActive(false);
            }
            else
            {
                recommendNumber.gameObject.SetActive(false);
                recommendUnknow.gameObject.SetActive(true);
                recommendWan.gameObject.SetActive(false);   
            }
            soul.text = mData.soulNum.ToString();
            silverCoin.text = mData.silverNum.ToString();

            titleStar.spriteName = mData.isBeat ? "star" : "star-disable";
            fight.isEnabled = mData.isOpen;

            // difficultyId 1 and 2 pick their own sprites; any other value, including 0, falls to
            // the hard sprites. A closed panel uses the shared disabled fight background.
            if (mData.difficultyId == 1)
            {
                background.spriteName = mData.isOpen ? "simpleFightBg" : "FightBg-disable";
                titleBackground.spriteName = mData.isOpen ? "simple" : "simple-disable";
            }
            else if (mData.difficultyId == 2)
            {
                background.spriteName = mData.isOpen ? "normalFightBg" : "FightBg-disable";
                titleBackground.spriteName = mData.isOpen ? "normal" : "normal-disable";
            }
            else
            {
                background.spriteName = mData.isOpen ? "hardFightBg" : "FightBg-disable";
                titleBackground.spriteName = mData.isOpen ? "hard" : "hard-disable";
            }

            // The sweep button appears only for a beaten node with fightCount above zero; above 10
            // its caption shows a fixed 10, and 1 to 10 show fightCount itself. With no fights
            // left the main caption changes and sweeping is hidden.
            if (mData.fightCount > 10)
            {
                fightLabel.text = "戰鬥";
                mopUpFightButton.gameObject.SetActive(mData.isBeat ? true : false);
                mopUpFightCount.text = "戰10次";
            }
            else if (mData.fightCount > 0 && mData.fightCount <= 10)
            {
                fightLabel.text = "戰鬥";
                mopUpFightButton.gameObject.SetActive(mData.isBeat ? true : false);
                mopUpFightCount.text = "戰" + mData.fightCount + "次";
            }
            else
            {
                fightLabel.text = "強攻";
                mopUpFightButton.gameObject.SetActive(false);
            }

            
            mopupTime = mModel.mDungeonSweepNPCTime;
            // While the cooldown runs, the sweep count caption is cleared, and the countdown and
            // clear price appear only if the sweep button stayed visible above.
            if (mopupTime > 0)
            {
                mopUpFightCount.text = string.Empty;
                if (mopUpFightButton.gameObject.activeSelf)
                {
                    mopUpTime.gameObject.SetActive(true);
                    cdTime.text = TimeHelper.GetString(mopupTime);
                    StarMopUpTimer();


                    // The clear price grows by 10 per count in mDungeonSweepNPCCleanCount,
                    // starting at 10 and capped at 50: a count of 0 costs 10, 2 costs 30, 4 or
                    // more costs 50.
                    if (mModel.mDungeonSweepNPCCleanCount * 10 + 10 > 50)
                    {
                        cleanCdGold.text = "50";
                    }
                    else
                    {
                        cleanCdGold.text = (mModel.mDungeonSweepNPCCleanCount * 10 + 10).ToString();
                    }
                }
            }
            else
            {
                mopUpTime.gameObject.SetActive(false);
            }

            gameObject.SetActive(mData.isDisplay ? true : false);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Registers the tick handler with UpdateManager at an interval of 1.0.
    /// </summary>
    public void StarMopUpTimer()
    {
        UpdateManager.GetInstance().AddTimerHandler(StarMopUpTimerHandler, 1.0f);
    }

    private void StarMopUpTimerHandler()
    {
        if (mopupTime > 0)
        {
            mopupTime--;
            cdTime.text = TimeHelper.GetString(mopupTime);
        }
        else
        {
            // At zero the handler removes itself and CommitData re-reads the cooldown from the
            // model, hiding the countdown once the model value is also zero.
            StopMopUpTimer();
        }
    }

    public void StopMopUpTimer()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(StarMopUpTimerHandler);
        CommitData();

    }

    private void OnFight()
    {
        if (mData != null)
        {
            eventHandler("Common_Fight", mData.difficultyId);
        }
    }

    private void OnMopUpFight()
    {
        if (mData != null)
        {
            if (mopupTime > 0)
            {
                int cost = 0;
                if (mModel.mDungeonSweepNPCCleanCount * 10 + 10 > 50)
                {
                    cost = 50;
                }
                else
                {
                    cost = mModel.mDungeonSweepNPCCleanCount * 10 + 10;
                }

                // Shows the same price as CommitData in a confirm alert; cleanTopUpCloseHandler
                // receives the closing button code, and only code 1 asks the model to clear the
                // cooldown.
                Alert.Show("花費" + cost + "元寶可以清除當前連戰冷卻時間，確認清除？", string.Empty, 3, null,
                   cleanTopUpCloseHandler);
            }
            else
            {
                eventHandler("MopUp", mData.difficultyId);
            }
            
        }
    }

    private void cleanTopUpCloseHandler(uint detail)
    {
        switch (detail)
        {
            case 1:
                mModel.DoCleanQuickProc();
                break;
        }
    }

    public NodeDifficultyData Data
    {
        get
        {
            return mData;
        }

        set
        {
            mData = value;
        }
    }
}
