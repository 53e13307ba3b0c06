/*
 * Lists the natures offered for a route in a scrolling list of AttributeGameNutreItem renderers,
 * 135 units per item. Data is an AttributeListVO whose entries are copied into a reused
 * collection. Item clicks are forwarded unchanged through onTrigger, and the close button hides
 * the panel before reporting the close.
 */
using UnityEngine;

public class AttributeGameNatureCanvas : UIScriptBehaviour
{
    private UIListContent mContent;

    private ListCollection mListCollection;

    /// <summary>
    /// 初始化操作
    /// </summary>
    protected override void Start()
    {
        this.mContent = UnityHelper.Get<UIListContent>(this.transform, "Background/ScrollView/ListContent");
        this.mContent.ItemRenderer = AssetManager.LoadAtModule("AttributeGameNutreItem", "AttributeGame");
        this.mContent.itemSize = 135;
        this.mContent.eventHandler = this.OnClickItem;
        this.mListCollection = new ListCollection();
        var close = UnityHelper.GetButton(this.transform, "Background/BtnClose");
        EventDelegate.Add(close.onClick, this.OnClickClose);
        var title = UnityHelper.GetLabel(this.transform, "Background/Tittle/Label");
        title.text = "祝福效果可疊加，重置前一直有效，每個祭壇最多選擇3個祝福";
        title.MakePixelPerfect();
        base.Start();
    }

    private void OnClickClose()
    {
        this.gameObject.SetActive(false);
        this.onTrigger(AttributeGameEventType.ON_CLICK_ATTRIBUTE_NATURE_CLOSE, null);
    }

    private void OnClickItem(string type, object data)
    {
        if (type == AttributeGameEventType.ON_CLICK_ATTRIBUTE_NATURE)
        {
            this.onTrigger(AttributeGameEventType.ON_CLICK_ATTRIBUTE_NATURE, data);
        }
    }

    /// <summary>
    /// Marks every entry with the given id as finished and updates it in place, without replacing
    /// the data set.
    /// </summary>
    public void OnUpDataItem(int data)
    {
        for (int i = 0; i < this.mListCollection.Count; i++)
        {
            AttributeNatureInfoVO info = (AttributeNatureInfoVO)this.mListCollection[i];
            if (info.id == data)
            {
                info.finish = 1;
                this.mContent.DataProvider.UpdateItem(info);
            }
        }
    }

    protected override void CommitData()
    {
        if (this.mData != null)
        {
            AttributeListVO info = (AttributeListVO)this.mData;
            // Cleared first so the collection holds only the latest list, then assigned as the
            // list's DataProvider.
            this.mListCollection.Clear();
            for (int i = 0; i < info.info.Count; i++)
            {
                this.mListCollection.Add(info.info[i]);
            }
            this.mContent.DataProvider = this.mListCollection;
        }
    }
}
