/*
 * A popup that lists a floor's special reward items. Assigning Data runs CommitData, which creates
 * the item list child on first use and sizes the background, confirm button, panel position and
 * collider to fit the item count. The close and confirm buttons both just deactivate the popup.
 */
using UnityEngine;

public class TowerSpecialReward : MonoBehaviour
{
    public UISprite background;
    public UIButton close;
    public UIButton confirm;

    private GameObject itemListGO;

    private ItemValue[] mData;

    private void Awake()
    {
    }
    private void Start()
    {
        // Both buttons share OnClose. Hiding the popup keeps it and its item list child for reuse
        // the next time Data is assigned.
        EventDelegate.Add(close.onClick, OnClose);
        EventDelegate.Add(confirm.onClick, OnClose);
    }

    public void CommitData()
    {
        // A null or empty array leaves the previous list and layout unchanged.
        if (mData != null)
        {
            int length = mData.Length;

            if (length > 0)
            {
                // The item list is instantiated only once and parented to this popup, and later
                // calls reuse it.
                if (itemListGO == null)
                {
                    GameObject itemPrefab = AssetManager.LoadAtModule("ItemListSprite", "Dungeon");
                    itemListGO = Instantiate(itemPrefab) as GameObject;
                    itemListGO.transform.parent = transform;
                    itemListGO.transform.localScale = Vector3.one;
                    itemListGO.transform.localPosition = new Vector3(0, 180f, 0f);
                }

                ItemListSprite itemListSprite = itemListGO.GetComponent<ItemListSprite>();

                itemListSprite.displayNum = 4;
                itemListSprite.isTitle = false;
                itemListSprite.title = "勝利概率掉落";
                itemListSprite.Data = mData;
                itemListSprite.background.spriteName = "cell8";

                // The layout depends on how many rows four items per row need. Example: 6 items
                // fall in the 5 to 8 band, giving height 550 and confirm at -180. The panel offset
                // and collider centre shift by the same 75, as they do by 150 and 0 in the other
                // bands.
                if (length <= itemListSprite.displayNum)
                {
                    background.height = 400;
                    confirm.transform.localPosition = new Vector3(0f, -30f, 0f);
                    transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f - 150f, 0f);
                    GetComponent<BoxCollider>().center = new Vector3(0, 150f, 0f);
                }
                else if (length > itemListSprite.displayNum && length <= itemListSprite.displayNum * 2)
                {
                    background.height = 550;
                    confirm.transform.localPosition = new Vector3(0f, -180f, 0f);
                    transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f - 75f, 0f);
                    GetComponent<BoxCollider>().center = new Vector3(0, 75f, 0f);
                }
                else
                {
                    background.height = 700;
                    confirm.transform.localPosition = new Vector3(0f, -320f, 0f);
                    transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f, 0f);
                    GetComponent<BoxCollider>().center = new Vector3(0, 0, 0f);
                }
            }
        }
    }

    private void OnClose()
    {
        gameObject.SetActive(false);
    }

    public ItemValue[] Data
    {
        get { return mData; }
        set
        {
            // Assigning Data redraws the popup at once.
            mData = value;
            CommitData();
        }
    }
}
