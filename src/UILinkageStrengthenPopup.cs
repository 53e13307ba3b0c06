/*
 * Upgrade dialog for one linkage skill, comparing the current level (head 1) with the next level
 * (head 2). CommitData parses the next level's material list and the silver cost from the config
 * strings. The confirm handler checks silver and one specific material before raising
 * "DoStrengthen" through onTrigger. PlayEffect builds a one-shot sprite animation on the second
 * head the first time it runs and replays it on each later call.
 */
using System.Collections.Generic;
using UnityEngine;

public class UILinkageStrengthenPopup : UIScriptBehaviour
{
    private UISprite mBorder1;
    private UISprite mColor1;
    private UISprite mIcon1;
    private UILabel mLevel1;
    private UILabel mName1;
    private UILabel mDesc1;

    private UISprite mBorder2;
    private UISprite mColor2;
    private UISprite mIcon2;
    private UILabel mLevel2;
    private UILabel mName2;
    private UILabel mDesc2;

    private UIAnimation mAnimation;
    /// <summary>
    /// Fixed material slots found under the grid. Slots beyond the number of cost entries are
    /// hidden.
    /// </summary>
    private UILinkageMaterialRender[] mMaterials;
    private UILabel mCostSilver;

    protected override void Start()
    {
        GameObject goHead1 = UnityHelper.GetObject(this.transform, "Head1");
        GameObject goHead2 = UnityHelper.GetObject(this.transform, "Head2");
        this.mBorder1 = UnityHelper.GetSprite(goHead1, "Border");
        mColor1 = UnityHelper.GetSprite(goHead1, "Color");
        mIcon1 = UnityHelper.GetSprite(goHead1, "Icon");
        mLevel1 = UnityHelper.GetLabel(goHead1, "Level");
        mName1 = UnityHelper.GetLabel(goHead1, "Name");

        mDesc1 = UnityHelper.GetLabel(this.transform, "Description1/Label");

        mBorder2 = UnityHelper.GetSprite(goHead2, "Border");
        mColor2 = UnityHelper.GetSprite(goHead2, "Color");
        this.mIcon2 = UnityHelper.GetSprite(goHead2, "Icon");
        mLevel2 = UnityHelper.GetLabel(goHead2, "Level");
        mName2 = UnityHelper.GetLabel(goHead2, "Name");

        mDesc2 = UnityHelper.GetLabel(this.transform, "Description2/Label");

        GameObject goGrid = UnityHelper.GetObject(this.transform, "Materials/Grid");
        this.mMaterials = goGrid.GetComponentsInChildren<UILinkageMaterialRender>();

        this.mCostSilver = UnityHelper.GetLabel(this.transform, "Silver/Label");

        UIButton btnConfirm = UnityHelper.GetButton(this.transform, "Confirm");
        UIButton btnCancel = UnityHelper.GetButton(this.transform, "Cancel");
        UIButton btnClose = UnityHelper.GetButton(this.transform, "Close");
        EventDelegate.Add(btnConfirm.onClick, this.OnClickConfirm);
        EventDelegate.Add(btnCancel.onClick, this.OnClickCancel);
        EventDelegate.Add(btnClose.onClick, this.OnClickCancel);

        base.Start();
    }

    protected override void CommitData()
    {
        LinkageValue data = this.mData as LinkageValue;
        if (data != null)
        {
            XmlLinkage xml = XmlModel.Get<XmlLinkage>(data.id);
            this.mBorder1.spriteName = "item_frame_" + xml.quality;
            this.mColor1.spriteName = "frame_color_" + xml.quality;
            this.mIcon1.spriteName = xml.icon;
            this.mName1.text = xml.name;
            this.mName1.color = ColorConfig.GetColor(xml.quality);
            this.mLevel1.text = "Lv." + data.lv;
            this.mDesc1.text = "[7a2400]" + LinkageHelper.GetDesc(xml, data.lv);

            this.mBorder2.spriteName = "item_frame_" + xml.quality;
            this.mColor2.spriteName = "frame_color_" + xml.quality;
            this.mIcon2.spriteName = xml.icon;
            this.mName2.text = xml.name;
            this.mName2.color = ColorConfig.GetColor(xml.quality);
            // The second head previews the same skill one level higher, with its description
            // recomputed for that level.
            this.mLevel2.text = "Lv." + (data.lv + 1);
            this.mDesc2.text = "[7a2400]" + LinkageHelper.GetDesc(xml, data.lv + 1);

            List<ResourceValue> costItems = new List<ResourceValue>();
            // levelup_cost format: '|' separates entries of the form
            // "level,bid:id:num#bid:id:num". Only entries whose level equals lv+1 are used.
            // Example at lv 1: "2,9:1:10#6:5:3" yields two costs, 10 of bid 9 id 1 and 3 of bid 6
            // id 5.
            string[] arrsUp = xml.levelup_cost.Split('|');
            for (int i = 0; i < arrsUp.Length; i++)
            {
                string[] val = arrsUp[i].Split(',');
                if (val[0] == (data.lv + 1).ToString())
                {
                    string[] values = val[1].Split('#');
                    for (int j = 0; j < values.Length; j++)
                    {
                        string[] temp = values[j].Split(':');
                        ResourceValue item = new ResourceValue();
                        item.bid = int.Parse(temp[0]);
                        item.id = int.Parse(temp[1]);
                        item.num = int.Parse(temp[2]);
                        costItems.Add(item);
                    }
                } 
            }

            for (int i = 0; i < this.mMaterials.Length; i++)
            {
                // Each slot is shown only when a cost entry exists for it, so slots left over from
                // a cost list with more entries are hidden.
                this.mMaterials[i].gameObject.SetActive(i < costItems.Count);
                if (i < costItems.Count)
                {
                    this.mMaterials[i].Data = costItems[i];
                }
            }

            string[] arrsCoin = xml.levelup_coins.Split('|');

            // Unlike the material cost, the coin cost is picked by position (lv-1), not by
            // matching the level field. The second comma field is the silver amount. Example: at
            // lv 1, entry 0 "x,500" shows 500.
            string[] values2 = arrsCoin[data.lv-1].Split(',');
            this.mCostSilver.text = values2[1];
        }
    }

    private void OnClickConfirm()
    {
        AudioManager.GetInstance().PlaySound("xilian");
        // The required silver is read back from the label that CommitData filled, so CommitData
        // must have run first.
        if (GlobalModel.GetUser().silver < int.Parse(this.mCostSilver.text))
        {
            ItemAlert.Show(ItemAlert.SILVER, 0);
            return;
        }

        LinkageValue data = this.mData as LinkageValue;
        XmlLinkage xml = XmlModel.Get<XmlLinkage>(data.id);
        string[] arrsUp = xml.levelup_cost.Split('|');
        for (int i = 0; i < arrsUp.Length; i++)
        {
            string[] val = arrsUp[i].Split(',');
            if (val[0] == (data.lv + 1).ToString())
            {
                string[] values = val[1].Split('#');
                for (int j = 0; j < values.Length; j++)
                {
                    string[] temp = values[j].Split(':');
                    int id = int.Parse(temp[1]);
                    // Only the cost entry with id 99906 is checked here, against user.seyen. If it
                    // is short, the player is sent to the drop popup instead of upgrading.
                    if (id == 99906)
                    {
                        int num = int.Parse(temp[2]);
                        if (GlobalModel.GetUser().seyen < num)
                        {
                            DropForwardPopup.Show(DropForwardPopup.HEROGHOST);
                            return;
                        }
                    }
                }
            }
        }

        // Strengthening is only requested once both checks pass. The server reply then goes
        // through LinkageModel.
        if (this.onTrigger != null)
        {
            this.onTrigger("DoStrengthen", this.mData);
        } 
    }

    private void OnClickCancel()
    {
        AudioManager.PlayButtonSound();
        // Hides the popup instead of destroying it, so it can be shown again.
        this.gameObject.SetActive(false);
    }

    public void PlayEffect()
    {
        // The effect sprite and its animation are created only once and kept for later calls.
        if (this.mAnimation == null)
        {
            string atlasPath = AssetURI.GetUIEffectsPath("TreasureCompose");
            UIAtlas atlas = AssetManager.Load<UIAtlas>(atlasPath);

            GameObject goParent = UnityHelper.GetObject(this.transform, "Head2");
            UISprite sprite = NGUITools.AddSprite(goParent, atlas, "effect_1_0000000");
            sprite.MakePixelPerfect();
            sprite.transform.localPosition = new Vector3(3, 12, 0);
            sprite.gameObject.name = "Effect";
            sprite.depth = 10;
            this.mAnimation = sprite.gameObject.AddComponent<UIAnimation>();
            this.mAnimation.loop = false;
            this.mAnimation.framerate = 12;
            this.mAnimation.prefix = "effect_1_";
            // The effect hides itself after a single non-looping run.
            this.mAnimation.onFinished = delegate()
            {
                this.mAnimation.gameObject.SetActive(false);
            };
        }
        
        // Rewinds before reactivating, so every call plays the animation from its first frame.
        this.mAnimation.ResetToBeginning();
        this.mAnimation.gameObject.SetActive(true);
    }
}
