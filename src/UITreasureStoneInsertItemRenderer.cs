/*
 * Renders one insert socket from a TreasureStoneInsertValue. A locked socket shows the lock and
 * its required level, an unlocked empty socket shows an add marker, and a filled socket shows its
 * stone through a nested icon renderer. Start binds the widgets through InitView before calling
 * base.Start.
 */
using UnityEngine;

public class UITreasureStoneInsertItemRenderer : UIItemRenderer {
    private GameObject mLock;
    private UISprite mAdd;
    private UITreasureStoneIconRenderer mRender;
    private UILabel mOpenLevel;

    private TreasureStoneInsertValue mStoneData;

    public UITreasureStoneInsertItemRenderer()
    {

    }

    protected override void Start()
    {
        InitView();
        InitModel();
        base.Start();
    }

    private void InitView()
    {
        mAdd = UnityHelper.GetSprite(transform, "Add");
        mLock = UnityHelper.GetObject(transform, "Lock");
        mRender = UnityHelper.Get<UITreasureStoneIconRenderer>(transform, "Item");
        mOpenLevel = UnityHelper.GetLabel(transform, "OpenLevel");
    }    

    private void OnClick()
    {
        if (eventHandler != null)
        {
            // Uses the literal that matches TreasureStoneEventType.CLICK_STONE.
            eventHandler("CLICK_STONE", mData);
        }
    }

    private void InitModel()
    {
        
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // A hard cast, so data of any other type throws here.
            mStoneData = (TreasureStoneInsertValue)mData;
            mLock.gameObject.SetActive(mStoneData.isLock);
            mAdd.gameObject.SetActive(!mStoneData.isLock && mStoneData.treasureStone == null);
            if (mStoneData.isLock)
            {
                // Red two-line text, e.g. openLevel 5 gives "精煉+5" above "開放".
                mOpenLevel.text = ColorConfig.RedString + "精煉+" + mStoneData.openLevel + "\n開放";
            }
            else
            {
                mOpenLevel.text = string.Empty;
            }

            if (mStoneData.treasureStone != null)
            {
                mRender.gameObject.SetActive(true);
                mRender.Data = mStoneData.treasureStone;
            }
            else
            {
                // Hiding the icon keeps an earlier stone from staying visible when the socket is
                // emptied.
                mRender.gameObject.SetActive(false);
            }
        }
    }
}
