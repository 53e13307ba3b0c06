/*
 * Shows one shared popup that lists reward items in a tiled grid, with a title label and an
 * optional top piece, and resizes its frame to fit the number of rows. Show creates and registers
 * the popup the first time, then stores the description, the top flag and the data. The Data
 * setter calls InvalidNow, after which CommitData copies the ArrayList into the grid's collection,
 * writes the title and calls Layout. Layout works out every position from the item count, the
 * grid's column limit and its cell width.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class DragonRewardPopupController : UIAutoCommitBehaviour {
    UnityEngine.Transform mTop;

    UIButton mClose;

    UIButton mConfirm;

    UISprite mBackground;

    UIListLayoutTiled mItemContent;

    ListCollection mItemCollection;

    UIPanel mPnl;

    UILabel mLblDesc;

    object mData;

    string mDesc;

    bool mTittle;

    static DragonRewardPopupController mInstance = null;

    /// <summary>
    /// Child widgets are looked up by path, so the prefab hierarchy must match these paths. The
    /// close and confirm buttons both close the popup.
    /// </summary>
    protected override void Start() {
        this.mTop = UnityHelper.Get<Transform>(this.transform, "Popup/Top");
        this.mClose = UnityHelper.GetButton(this.transform, "Popup/Background/Close");
        this.mConfirm = UnityHelper.GetButton(this.transform, "Popup/Confirm");
        this.mBackground = UnityHelper.GetSprite(this.transform, "Popup/Background");
        this.mItemContent = UnityHelper.Get<UIListLayoutTiled>(this.transform, "Popup/RewardInfo/RewardPanel/Grid");
        this.mItemContent.ItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
        this.mItemCollection = new ListCollection();
        this.mPnl = UnityHelper.Get<UIPanel>(this.transform, "Popup/RewardInfo/RewardPanel");
        this.mLblDesc = UnityHelper.GetLabel(this.transform, "Popup/Background/Title");
        EventDelegate.Add(this.mClose.onClick, new EventDelegate.Callback(this.OnClickClose));
        EventDelegate.Add(this.mConfirm.onClick, new EventDelegate.Callback(this.OnClickClose));
        base.Start();
    }

    void OnClickClose() {
        AudioManager.PlayButtonSound();
        this.Close();
    }

    public object Data {
        set {
            this.mData = value;
            this.InvalidNow();
        }
    }

    /// <summary>
    /// Nothing happens until data has been set. Any other non-null type makes the ArrayList cast
    /// throw.
    /// </summary>
    protected override void CommitData() {
        if ((this.mData == null)) {
            return;
        }
        ArrayList rewards = ((ArrayList)(this.mData));
        // Clearing first means a repeated Show replaces the old rewards instead of adding to them.
        this.mItemCollection.Clear();
        for (int i = 0; (i < rewards.Count); i = (i + 1)) {
            this.mItemCollection.Add(rewards[i]);
        }
        this.mItemContent.DataProvider = this.mItemCollection;
        this.mLblDesc.text = this.mDesc;
        this.mLblDesc.MakePixelPerfect();
        this.mTop.gameObject.SetActive(this.mTittle);
        this.Layout();
    }

    public void Layout() {
        // Rows are the item count divided by the column limit, rounded up: 6 items with
        // columnLimit 4 give 2 rows. From 4 rows on, the height is fixed at 750. Below that it is
        // rows times cellWidth plus 240, so 2 rows of 120 give 480.
        double rows = System.Math.Ceiling((((double)(this.mItemCollection.Count)) / ((double)(this.mItemContent.columnLimit))));
        double height = ((rows >= 4) 
                    ? 750 : ((this.mItemContent.cellWidth * rows) 
                    + 240));
        this.mBackground.height = ((int)(height));
        this.mTop.localPosition = new Vector3(0, ((this.mBackground.height / 2f) 
                        - 4), 0);
        this.mClose.transform.localPosition = new Vector3(250, ((this.mBackground.height / 2f) 
                        - 53), 0);
        this.mLblDesc.transform.localPosition = new Vector3(0, ((this.mBackground.height / 2f) 
                        - 73), 0);
        this.mConfirm.transform.localPosition = new Vector3(0, (0 - ((this.mBackground.height / 2f) 
                        - 58)), 0);
        // The clip height is the background height less 216, and its centre is at -220 for 4 or
        // more rows and at -25 otherwise. Moving the panel by the opposite amount puts the clip
        // centre back on the popup's centre line.
        Vector4 d = this.mPnl.baseClipRegion;
        d.w = ((float)((height - 206) 
                    - 10));
        d.y = ((rows >= 4) 
                    ? ((float)(-220)) : ((float)(-25)));
        this.mPnl.baseClipRegion = d;
        this.mPnl.transform.localPosition = new Vector3(0, ((float)((0 - d.y))), 0);
        // Centres at most 4 cells horizontally. With 3 items and cellWidth 120, tileWidth is 360
        // and x is 120, so the grid starts 120 left of centre.
        int tileWidth = ((((this.mItemCollection.Count > 4) 
                    ? 4 : this.mItemCollection.Count) 
                    * this.mItemContent.cellWidth));
        float x = ((float)((tileWidth / 2) 
                        - (this.mItemContent.cellWidth / 2)));
        this.mItemContent.transform.localPosition = new Vector3((0 - x), -13);
    }

    /// <summary>
    /// Desc and Tittle are stored before Data because the Data setter triggers the refresh that
    /// reads them.
    /// </summary>
    public static DragonRewardPopupController Show(object data, string desc = "", bool tittle = false) {
        if ((mInstance == null)) {
            GameObject o = AssetManager.LoadAtModule("RewardPopup", "Dragon");
            GameObject obj = ((GameObject)(GameObject.Instantiate(o)));
            obj.AddComponent<UIFullWidthAdjustor>();
            mInstance = obj.GetComponent<DragonRewardPopupController>();
            mInstance.Open();
        }
        mInstance.Desc = desc;
        mInstance.Tittle = tittle;
        mInstance.Data = data;
        return mInstance;
    }

    public void Open() {
        PopupManager.AddPopup(this.gameObject, true, true, null);
    }

    public void Close() {
        PopupManager.RemovePopup(this.gameObject, true);
    }

    public string Desc {
        set {
            this.mDesc = value;
        }
    }

    public bool Tittle {
        set {
            this.mTittle = value;
        }
    }
}
