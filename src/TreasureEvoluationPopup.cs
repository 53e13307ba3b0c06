/*
 * Shows an evolution outcome: the rewards in a list, the platform icon for the reached level, and
 * what that level changes compared with the level below. Show creates one instance from the module
 * prefab, hands it the data and asks it to commit, after which CommitData fills the view from that
 * data. The confirm button destroys the popup.
 */
using UnityEngine;

public class TreasureEvoluationPopup : UIAutoCommitBehaviour
{

	private UIListContent mListContent;

    protected EventHandler CloseHandler;
    private static TreasureEvoluationPopup mInstance = null;
    private TreasureEvoluationListValue mData;
    private ListCollection mList;

    private UISprite mIcon;
    private UILabel mTips1;
    private UILabel mTips2;
    private UIAddSpriteAtLabel mAddSpriteTip1;
    private UILabel mValue1;
    private UILabel mValue2;
	
	protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }

    private void InitView()
    {
		UIPanel mPanel = UnityHelper.Get<UIPanel>(transform, "Reward/Background/ScrollView");
		mListContent = mPanel.GetComponentInChildren<UIListContent>();
		mListContent.ItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
		mListContent.eventHandler = OnEventType;
        mIcon = UnityHelper.GetSprite(transform, "PeiTai/Icon");

        mTips1 = UnityHelper.GetLabel(transform, "NextTips/Tips/Tips1");
        mTips2 = UnityHelper.GetLabel(transform, "NextTips/Tips/Tips2");
        mValue1 = UnityHelper.GetLabel(mTips1.gameObject, "Value");
        mValue2 = UnityHelper.GetLabel(mTips2.gameObject, "Value");
        mAddSpriteTip1 = mTips1.gameObject.GetComponentInChildren<UIAddSpriteAtLabel>();
    }

    private void InitEvent()
    {
		UIButton mBtnConfirm = UnityHelper.GetButton(transform, "Reward/Confirm");
        EventDelegate.Add(mBtnConfirm.onClick, OnClickClose);
    }
	
	private void OnEventType(string Type, object data)
	{
		
	}

    protected override void CommitData()
    {
        if (mData != null)
        {
            if (mList != null)
            {
                mList.Clear();
                mList = null;
            }
            mList = new ListCollection();
            for (int i = 0; i < mData.listvo.Count; i++)
            {
               mList.Add(mData.listvo[i].ToValueByBID());
            }

            mListContent.DataProvider = mList;

            XmlTreasureBlank xmltemp = XmlModel.Get<XmlTreasureBlank>(mData.lv);

            mIcon.spriteName = xmltemp.source_id;

            // Takes the third field of the spend entry whose second field is "99902", in this
            // level's row and in the row below; the last match wins and 0 means none. The label
            // shows the drop, so 60 below and 40 here display 20.
            int index = 0;
            string[] packBlank = xmltemp.spend.Split('|');
            for (int i = 0; i < packBlank.Length; i++)
            {
                string[] blank = packBlank[i].Split(',');
                if (blank[1] == "99902")
                {
                    index = int.Parse(blank[2]);
                }
            }
			XmlTreasureBlank xmltempDown = XmlModel.Get<XmlTreasureBlank>(mData.lv - 1);	
			
			int indexDown = 0;
			string[] packBlankDown = xmltempDown.spend.Split('|');
			for (int i = 0; i < packBlankDown.Length; i++)
			{
				string[] blank = packBlankDown[i].Split(',');
				if (blank[1] == "99902")
				{
					indexDown = int.Parse(blank[2]);
				}
			}

            mTips1.text = "[ff316b]減少元寶消耗：[-]{daoju_05}";
            mTips2.text = "[00FF00]增加進化概率：[-]";

			mValue1.text = "[FFFF00] " + (indexDown - index);
            // random is divided by 10 before the percent sign, so "75" shows 7.5%.
            mValue2.text = "[FFFF00]" + (float.Parse(xmltemp.random) / 10).ToString() + "%";
			
            mAddSpriteTip1.Refresh();
        }
    }
	
    private void OnClickClose()
    {
        Destroy(gameObject);
    } 


    public static void Show(object data,EventHandler closeHandler = null,Transform parent = null)
    {
        // A popup is built only when no instance is recorded, so data and closeHandler are set
        // only on creation; later calls just commit the existing one again.
        if (mInstance == null)
        {
            GameObject item = AssetManager.LoadAtModule("TreasureEvoluationPopup", "TreasureEvoluation");
            GameObject itempopup = Instantiate(item) as GameObject;
            PopupManager.AddPopup(itempopup, true, true, null);
            mInstance = itempopup.GetComponent<TreasureEvoluationPopup>();
            mInstance.mData = data as TreasureEvoluationListValue;

            mInstance.CloseHandler = closeHandler;
        }

        mInstance.InvalidNow();
    }
	
}
