/*
 * Lays out an ItemValue array as a grid in a scrolling list, sized by displayRow and displayNum.
 * Setting Data stores the array and runs CommitData at once, which regroups it into rows of
 * displayNum items, hands them to mListContent, and resizes the clip region and background. The
 * item renderer prefab and event hook are attached in Start.
 */
using UnityEngine;


public class ItemListSprite : MonoBehaviour {

    public UISprite background;
    public UIPanel scrollView;
    public UISprite titleBackground;
    public UILabel titleLabel;

    public int displayRow = 3;
    public int displayNum = 4;
    public string title = string.Empty;
    public bool isTitle = true;

    public  UIListContent mListContent;
    private object mData;

	// Use this for initialization
	void Awake () {
	    
	}

    private void Start()
    {
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ItemListItemRenderers", "Dungeon");
        mListContent.eventHandler = OnTriggerEvent;
    }
	
    public void CommitData()
    {
        if (mData != null)
        {
            if (isTitle == true)
            {
                titleBackground.gameObject.SetActive(true);
                titleLabel.text = title;
            }
            else
            {
                titleBackground.gameObject.SetActive(false);
            }

            Vector4 clipVector;
            clipVector = new Vector4();
            Vector4 mclip = scrollView.baseClipRegion;
            clipVector.x = mclip.x;
            // Clip height is 140 per visible row and its centre moves by 67 per row less than 3:
            // displayRow 2 gives y 67 and w 280, displayRow 3 gives y 0 and w 420.
            clipVector.y = 67 * (3 - displayRow);
            clipVector.z = mclip.z;
            clipVector.w = 140 * displayRow;
            scrollView.baseClipRegion = clipVector;

            ListCollection coll = new ListCollection();
            ItemValue[] datas = (ItemValue[])mData;
            int num = datas.Length;
            // Builds ceil(num / displayNum) rows; e.g. 10 items with displayNum 4 give rows for i
            // = 0, 1, 2, the last holding 2 items and 2 null slots. An empty array gives no rows.
            for (int i = 0; i < (float)num / (float)displayNum; ++i)
            {
                ItemValue[] its = new ItemValue[displayNum];
                for (int j = 0; j < displayNum; j++)
                {
                    if (i * displayNum + j < num)
                    {
                        its[j] = datas[i * displayNum + j];
                    }
                   
                }
                coll.Add(its);
            }

            mListContent.DataProvider = coll;

            // Four or more columns use the fixed width 540, fewer use 145 each, e.g. 3 columns
            // give 435. Height follows how many rows the items fill, up to displayRow: 160, 310 or
            // 450; a displayRow outside 1 to 3 leaves it unchanged.
            background.width = displayNum >= 4 ? 540 : displayNum  * 145;
            if (displayRow == 1)
            {
                background.height = 160;
            }
            else if (displayRow == 2)
            {
                if (num <= displayNum)
                {
                    background.height = 160;
                }
                else
                {
                    background.height = 310;
                }
            }
            else if (displayRow == 3)
            {
                if (num <= displayNum)
                {
                    background.height = 160;
                }
                else if (num > displayNum && num <= (displayNum * 2))
                {
                    background.height = 310;
                }
                else
                {
                    background.height = 450;
                }
            }

        }
    }

    private void OnTriggerEvent(string type, object data)
    {
       
    }
    
    public virtual object Data
    {
        get { return this.mData; }
        set
        {
            this.mData = value;
            CommitData();
        }
    }

}
