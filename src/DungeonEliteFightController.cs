/*
 * Shows one elite dungeon before a fight: the boss head, name, coin and soul rewards, the
 * recommended power, and the possible item drops. Setting Data stores the list entry and calls
 * CommitData, which reads the matching XML row and fills every widget. It also resizes and
 * repositions the panel to fit the number of reward entries. The fight button sends a challenge
 * through the model only while attempts remain, and the close button destroys the whole panel.
 */
using UnityEngine;

public class DungeonEliteFightController : MonoBehaviour
{
    public UISprite background;

    public UIButton close;

    public UISprite head;

    public UISprite headIcon;

    public UILabel eliteName;

    public UILabel silverNum;

    public UILabel soulNum;

    public NumberSprite recommendNumber;

    public UISprite recommendWan;

    public UIButton fight;

    private GameObject itemListGO;

    private DungeonModel mModel;

    private FubenEliteListVO mData;

    private XmlEliteDungeon xmlData;

    private void Awake()
    {
        // The model is fetched in Awake, which runs during Instantiate, so it is ready when Data
        // is set straight after the panel is created.
        this.mModel = ModelManager.GetModel<DungeonModel>();
    }

    private void Start()
    {
        EventDelegate.Add(this.close.onClick, new EventDelegate.Callback(this.OnClose));
        EventDelegate.Add(this.fight.onClick, new EventDelegate.Callback(this.OnFight));
    }

    private void OnDestroy()
    {
        if (this.close != null)
        {
            EventDelegate.Remove(this.close.onClick, new EventDelegate.Callback(this.OnClose));
        }
        if (this.fight != null)
        {
            EventDelegate.Remove(this.fight.onClick, new EventDelegate.Callback(this.OnFight));
        }
    }

    public void CommitData()
    {
        if (this.mData != null)
        {
            this.xmlData = XmlModel.Get<XmlEliteDungeon>(this.mData.elite_id);
            this.headIcon.atlas = AssetManager.LoadAtCommon("HeadIcon").GetComponent<UIAtlas>();
            this.headIcon.spriteName = this.xmlData.head_icon;
            this.eliteName.text = this.xmlData.name;
            this.silverNum.text = this.xmlData.coins.ToString();
            this.soulNum.text = this.xmlData.general_soul.ToString();
            // The drop list child is created once and reused when Data is set again.
            if (this.itemListGO == null)
            {
                GameObject original = AssetManager.LoadAtModule("ItemListSprite", "Dungeon");
                this.itemListGO = (UnityEngine.Object.Instantiate(original) as GameObject);
                this.itemListGO.transform.parent = base.transform;
                this.itemListGO.transform.localScale = Vector3.one;
            }
            string[] array = this.xmlData.mission_rewards.Split(new char[]
            {
                '|'
            });
            // The entry count comes from the raw split, so malformed entries still count toward
            // the layout size.
            int num = array.Length;
            ItemValue[] itemValues = this.getItemValues(this.xmlData.mission_rewards);
            ItemListSprite component = this.itemListGO.GetComponent<ItemListSprite>();
            component.displayNum = 4;
            component.isTitle = true;
            component.title = "勝利概率掉落";
            component.Data = itemValues;
            component.background.spriteName = "viewbg3";
            this.itemListGO.transform.localPosition = new Vector3(0f, 150f, 0f);
            // Values of 100000 and above are shown in units of 10000, with the unit sprite beside
            // them. For example, 250000 shows "25". From 1000000 upward there is an extra digit,
            // so the sprite moves further right, and 1200000 shows "120" with the sprite at x 175.
            if (this.xmlData.recommend_elite >= 100000)
            {
                if (this.xmlData.recommend_elite >= 1000000)
                {
                    this.recommendWan.gameObject.transform.localPosition = new Vector3(175f, 16f, 0f);
                }
                else
                {
                    this.recommendWan.gameObject.transform.localPosition = new Vector3(158f, 16f, 0f);
                }
                this.recommendNumber.Number = (this.xmlData.recommend_elite / 10000).ToString();
                this.recommendWan.gameObject.SetActive(true);
            }
            else
            {
                this.recommendNumber.Number = this.xmlData.recommend_elite.ToString();
                this.recommendWan.gameObject.SetActive(false);
            }
            // The layout grows by drop rows of 4: up to 4 entries uses a 490-high background, 5 to
            // 8 entries uses 640, and more uses 780. The panel's position and collider centre move
            // with it so that it stays anchored to the screen bottom.
            if (num <= component.displayNum)
            {
                this.background.height = 490;
                this.fight.transform.localPosition = new Vector3(0f, -48f, 0f);
                base.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f - 146f, 0f);
                base.GetComponent<BoxCollider>().center = new Vector3(0f, 146f, 0f);
            }
            else if (num > component.displayNum && num <= component.displayNum * 2)
            {
                this.background.height = 640;
                this.fight.transform.localPosition = new Vector3(0f, -198f, 0f);
                base.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f - 72f, 0f);
                base.GetComponent<BoxCollider>().center = new Vector3(0f, 72f, 0f);
            }
            else
            {
                this.background.height = 780;
                this.fight.transform.localPosition = new Vector3(0f, -338f, 0f);
                base.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f, 0f);
                base.GetComponent<BoxCollider>().center = new Vector3(0f, 0f, 0f);
            }
        }
    }

    private ItemValue[] getItemValues(string itemStr)
    {
        // Parses "type,id,count" entries separated by '|'. An entry with fewer than three fields
        // leaves a null slot. A non-numeric field makes int.Parse throw. An empty string yields
        // one null slot.
        string[] array = itemStr.Split(new char[]
        {
            '|'
        });
        int num = array.Length;
        ItemValue[] array2 = new ItemValue[num];
        for (int i = 0; i < num; i++)
        {
            string[] array3 = array[i].Split(new char[]
            {
                ','
            });
            if (array3.Length > 2)
            {
                ItemValue itemValue = new ItemValue();
                itemValue.type = int.Parse(array3[0]);
                itemValue.id = int.Parse(array3[1]);
                itemValue.count = int.Parse(array3[2]);
                array2[i] = itemValue;
            }
        }
        return array2;
    }

    private void OnFight()
    {
        // The attempts are checked again here, with index 0 as used and index 1 as the limit. A
        // successful fight makes DungeonController destroy this panel.
        if (this.mModel.mEliteCount[0] < this.mModel.mEliteCount[1])
        {
            this.mModel.DoChallengeEliteNpc(this.mData.elite_id);
        }
        else
        {
            Alert.Show("今日挑戰精英副本次數已用完！", string.Empty, 1u, null, null);
        }
    }

    private void OnClose()
    {
        if (base.gameObject != null)
        {
            // Destroys the whole panel. DungeonController's reference then compares equal to null,
            // so the next entry builds a new panel.
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }

    public FubenEliteListVO Data
    {
        get
        {
            return this.mData;
        }
        set
        {
            // Every assignment redraws the panel at once, even when the same entry is assigned
            // again.
            this.mData = value;
            this.CommitData();
        }
    }
}
