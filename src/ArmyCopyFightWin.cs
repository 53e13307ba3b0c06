/*
 * Shows one guild dungeon boss with its health, the player's inspire and extra-attempt purchase
 * options and its possible drop rewards, and lets the player start a fight or close. Setting Data
 * redraws everything at once through CommitData, which reads the boss entry, its XmlBpDungeon row,
 * the user's XmlVip row and the shared FamilyBpBossList state on ArmyGroupModel. Inspire and buy
 * clicks only ask for confirmation and call the model; the labels change later through the three
 * model notifications registered in Awake. When a refreshed dungeon list shows this boss dead, the
 * window raises "CopyFightClose" through eventHandler, the same event the close button sends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//关卡挑战
public class ArmyCopyFightWin : MonoBehaviour
{

	public TypeEventHandler eventHandler;
	public UISprite background;
	public UIButton fight;
	public UIButton close;

	public UILabel eliteName;
	public UISprite head;
	public UISprite headIcon;
    public UIProgressBar progress;
    public UILabel progressLabel;
	
	public UIButton inspir;
	public UILabel inspirLabel;
	public UILabel inspirGold;

	public UIButton fightNum;
	public UILabel fightNumLabel;
	public UILabel fightNumGold;
	
    /// <summary>
    /// Reward list instance, created on the first CommitData and reused by every later one.
    /// </summary>
    private GameObject itemListGO;
    private ArmyGroupModel mModel;
    private FamilyBpBossListVO mData;
    private XmlBpDungeon xmlData;


    /// <summary>
    /// Registers for the results of the model's inspire, open-dungeon and buy requests; OnDestroy
    /// removes the same three names.
    /// </summary>
    void Awake()
    {
        mModel = ModelManager.GetModel<ArmyGroupModel>();
        mModel.AddObserver("FubenInspirProcSuccess", new NotificationObserver(OnInspirProcSuccess));
        mModel.AddObserver("OpenFamilyFubenSuccess", new NotificationObserver(OnOpenFamilyFubenSuccess));
        mModel.AddObserver("FubenBuyProcSuccess", new NotificationObserver(OnFubenBuyProcSuccess));
    }
	void Start ()
	{
        EventDelegate.Add(close.onClick, OnClose);
        EventDelegate.Add(fight.onClick, OnFight);
		
		EventDelegate.Add(inspir.onClick, OnInspir);
		EventDelegate.Add(fightNum.onClick, OnFightNum);
	}
	
    /// <summary>
    /// Undoes Start's button bindings and then Awake's observers; Unity's overloaded null check
    /// skips buttons that are already destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (close != null)
        {
            EventDelegate.Remove(close.onClick, OnClose);
        }

        if (fight != null)
        {
            EventDelegate.Remove(fight.onClick, OnFight);
        }
		
		if (inspir != null)
        {
            EventDelegate.Remove(inspir.onClick, OnInspir);
        }
		
		if (fightNum != null)
        {
            EventDelegate.Remove(fightNum.onClick, OnFightNum);
        }

        if (mModel != null)
        {
            mModel.RemoveObserver("FubenInspirProcSuccess", new NotificationObserver(OnInspirProcSuccess));
            mModel.RemoveObserver("OpenFamilyFubenSuccess", new NotificationObserver(OnOpenFamilyFubenSuccess));
            mModel.RemoveObserver("FubenBuyProcSuccess", new NotificationObserver(OnFubenBuyProcSuccess));
            mModel = null;
        }
    }
	
	/// <summary>
	/// The setter redraws synchronously, so the inspector-assigned widgets must already be in place
	/// when Data is set.
	/// </summary>
	public FamilyBpBossListVO Data
	{
	    get
	    {
	        return mData;
	    }
	    set
	    {
	        mData = value;
	        CommitData();
	    }
	}

    public void CommitData()
    {
        if (mData != null)
        {
            // The VIP row supplies the per-use price lists for both purchases and the inspire
            // limit bpgw_time.
            XmlVip xmlVip = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);

            this.xmlData = XmlModel.Get<XmlBpDungeon>(mData.fuben_id);
            headIcon.atlas = AssetManager.LoadAtCommon("HeadIcon").GetComponent<UIAtlas>();
            headIcon.spriteName = xmlData.head_icon;
            eliteName.text = xmlData.name;

            // Float division gives the bar fraction: hp 250 of maxhp 1000 fills 0.25, and a maxhp
            // of zero yields a non-finite value instead of throwing.
            progress.value = (float)mData.hp/(float)mData.maxhp;
            progressLabel.text = string.Format("{0}/{1}", mData.hp, mData.maxhp);

            inspirLabel.text = "鼓舞+" + mModel.FamilyBpBossList.ht_add + "%";
            // inspir_proc counts the inspires already bought and is also the index into bpgw_cost,
            // whose '|' entries hold one price per use in their second ',' field; with two entries
            // and inspir_proc 1, the second entry's price shows. Once the limit is reached, the
            // price label is hidden.
            if (mModel.FamilyBpBossList.inspir_proc < xmlVip.bpgw_time)
            {
                inspirGold.gameObject.SetActive(true);
                string[] inspirCosts = xmlVip.bpgw_cost.Split('|');
                string[] inspirCost = inspirCosts[mModel.FamilyBpBossList.inspir_proc].Split(',');
                inspirGold.text = inspirCost[1];
            }
            else
            {
                inspirGold.gameObject.SetActive(false);
            }

            fightNumLabel.text = "剩餘次數：" + mModel.FamilyBpBossList.fightnum;
            string[] fightNumCosts = xmlVip.bpfb_cost.Split('|');
            // Unlike the inspire block, this is bounded by the number of price entries, not by
            // bpfb_time.
            if (mModel.FamilyBpBossList.buy_proc < fightNumCosts.Length)
            {
                string[] fightNumCost = fightNumCosts[mModel.FamilyBpBossList.buy_proc].Split(',');
                fightNumGold.gameObject.SetActive(true);
                fightNumGold.text = fightNumCost[1];
            }
            else
            {
                fightNumGold.gameObject.SetActive(false);
            }

            // Parented to this window with unit scale so that it moves with the layout chosen
            // below.
            if (itemListGO == null)
            {
				GameObject prefab = AssetManager.LoadAtModule("ItemListSprite", "Dungeon");
                itemListGO = Instantiate(prefab) as GameObject;
                itemListGO.transform.parent = transform;
                itemListGO.transform.localScale = Vector3.one;
            }

            // rewardsLength counts the raw '|' entries, including any that getItemValues leaves
            // null, and it alone picks the layout.
            string[] rewards = xmlData.mission_rewards.Split('|');
            int rewardsLength = rewards.Length;
            ItemValue[] values = getItemValues(xmlData.mission_rewards);
            ItemListSprite itemList = itemListGO.GetComponent<ItemListSprite>();
            itemList.displayNum = 4;
			itemList.isTitle = true;
			itemList.title = "有概率掉落";
            itemList.Data = values;
            itemListGO.transform.localPosition = new Vector3(0, 170, 0);

            // Three layouts by rows of four items: up to 4, 5 to 8, and more than 8, so 6 rewards
            // take the 640-high branch. Each step lengthens the background and lowers the fight
            // button by the same amount (150, then 140). The window's offset below half the screen
            // height shrinks (146, 72, 0) while the collider center moves by the opposite amount,
            // so the collider stays at -RealHeight/2 at unit scale.
            if (rewardsLength <= itemList.displayNum)
            {
                background.height = 490;
                fight.transform.localPosition = new Vector3(0, -48, 0);
                transform.localPosition = new Vector3(0, -Config.RealHeight / 2 - 146, 0);
                GetComponent<BoxCollider>().center = new Vector3(0, 146, 0);
            }
            else if (rewardsLength > itemList.displayNum && rewardsLength <= itemList.displayNum * 2)
            {
				background.height = 640;
                fight.transform.localPosition = new Vector3(0, -198, 0);
                transform.localPosition = new Vector3(0, -Config.RealHeight / 2 - 72, 0);
                GetComponent<BoxCollider>().center = new Vector3(0, 72, 0);
            }
            else
            {
				background.height = 780;
                fight.transform.localPosition = new Vector3(0, -338, 0);
                transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);
                GetComponent<BoxCollider>().center = new Vector3(0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Parses 'type,id,count' triples separated by '|'. The array keeps one slot per entry so
    /// indices match the source, and entries with fewer than three fields stay null; int.Parse
    /// throws on non-numeric fields.
    /// </summary>
    private ItemValue[] getItemValues(string itemStr)
    {
        string[] items = itemStr.Split('|');
        int itemCount = items.Length;
        ItemValue[] values = new ItemValue[itemCount];
        for (int i = 0; i < itemCount; i++)
        {
            string[] params1 = items[i].Split(',');
            if (params1.Length < 3)
            {
                continue;
            }
            ItemValue value = new ItemValue();
            value.type = int.Parse(params1[0]);
            value.id = int.Parse(params1[1]);
            value.count = int.Parse(params1[2]);
            values[i] = value;
        }
        return values;
    }
    /// <summary>
    /// With attempts left, asks the model to begin the fight for this boss's fuben_id; otherwise
    /// falls through to the buy-attempt flow.
    /// </summary>
    private void OnFight()
    {
        if (mModel.FamilyBpBossList != null && mModel.FamilyBpBossList.fightnum > 0)
        {
            mModel.DoBeginFamilyFubenFight(mData.fuben_id);
        }
        else
        {
            OnFightNum();
        }
    }
	
	/// <summary>
	/// Only confirms and sends the request; the labels update when FubenInspirProcSuccess comes
	/// back. The price lookup matches CommitData's and is bounded by bpgw_time.
	/// </summary>
	private void OnInspir()
	{
		XmlVip xmlVip = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);
		if (mModel.FamilyBpBossList.inspir_proc < xmlVip.bpgw_time)
        {
			string[] inspirCosts = xmlVip.bpgw_cost.Split('|');
            string[] inspirCost = inspirCosts[mModel.FamilyBpBossList.inspir_proc].Split(',');
			Alert.Show("是否花費"+inspirCost[1]+"元寶進行一次鼓舞（傷害+5%）？", string.Empty, Alert.OK_CANCEL, null, (uint detail) =>
            {
                if (detail == Alert.OK)
                {
                	mModel.DoFubenInspirProc();
                }
            });
        }
        else
        {
            LabelAlert.Show("鼓舞次數已達到上限（可以提升VIP等級增加鼓舞次數）", null);
        }
	}
	
	/// <summary>
	/// Buying is refused while any attempt is left. The gate here is bpfb_time, while CommitData
	/// and OnFubenBuyProcSuccess hide the price based on the length of bpfb_cost.
	/// </summary>
	private void OnFightNum()
	{
		if (mModel.FamilyBpBossList.fightnum > 0)
		{
			LabelAlert.Show("請先使用完挑戰次數", null);
			return;
		}
		
		XmlVip xmlVip = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);
        if (mModel.FamilyBpBossList.buy_proc < xmlVip.bpfb_time)
        {
			string[] fightNumCosts = xmlVip.bpfb_cost.Split('|');
            string[] fightNumCost = fightNumCosts[mModel.FamilyBpBossList.buy_proc].Split(',');
			Alert.Show("是否花費"+fightNumCost[1]+"元寶購買一次挑戰次數？", string.Empty, Alert.OK_CANCEL, null, (uint detail) =>
            {
                if (detail == Alert.OK)
                {
                	mModel.DoFubenBuyProc();
                }
            });
        }
        else
        {
            LabelAlert.Show("挑戰次數已用完（可以提升VIP等級增加鼓舞次數）", null);
        }
	}

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        if (eventHandler != null)
        {
            eventHandler("CopyFightClose", null);
        }
    }

    /// <summary>
    /// The notification payload itself becomes the percentage on inspirLabel, not the model's
    /// ht_add. This handler can only hide the price label; only CommitData shows it again.
    /// </summary>
    private void OnInspirProcSuccess(object data)
    {
        inspirLabel.text = "鼓舞+" + data + "%";

        XmlVip xmlVip = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);

        string[] inspirCosts = xmlVip.bpgw_cost.Split('|');
        // Reads the next boost's price using the updated inspir_proc; with no entry left, the
        // price label is hidden.
        if (mModel.FamilyBpBossList.inspir_proc < inspirCosts.Length)
        {
            string[] inspirCost = inspirCosts[mModel.FamilyBpBossList.inspir_proc].Split(',');
            inspirGold.text = inspirCost[1];
        }
        else
        {
            inspirGold.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Runs when the dungeon list is refetched: finds the entry with this window's fuben_id,
    /// redraws through the Data setter, and closes with a message if that boss's hp is zero or
    /// less. It stops at the first match, and with no match nothing changes.
    /// </summary>
    private void OnOpenFamilyFubenSuccess(object data)
    {
        GetFamilyBpBossListVO vo = data as GetFamilyBpBossListVO;
        int num = vo.fblist.Length;
        for (int i = 0; i < vo.fblist.Length; i++)
        {
            if (vo.fblist[i].fuben_id == mData.fuben_id)
            {
                Data = vo.fblist[i];
                if (vo.fblist[i].hp <= 0)
                {
                    LabelAlert.Show("Boss已被擊殺，請前往下一關副本", null);
                    OnClose();
                }
                break;
            }
        }
    }
	
	/// <summary>
	/// The remaining count and next price come from the model, not from data.
	/// </summary>
	private void OnFubenBuyProcSuccess(object data)
    {
        fightNumLabel.text = "剩餘次數：" + mModel.FamilyBpBossList.fightnum;
		
		XmlVip xmlVip = XmlModel.Get<XmlVip>(GlobalModel.GetUser().vip_lv);
		
        string[] costs = xmlVip.bpfb_cost.Split('|');
        if (mModel.FamilyBpBossList.buy_proc < costs.Length)
        {
            string[] cost = costs[mModel.FamilyBpBossList.buy_proc].Split(',');
            fightNumGold.text = cost[1];
        }
        else
        {
            fightNumGold.gameObject.SetActive(false);
        }
    }
}
