/*
 * Drives an equipment strengthening panel: it shows the equipment's current and next-level stats
 * with the price of one or five strengthens, sends the request to the EquipModel, and reacts to
 * the model's "Up_item_level" notification. Data may be assigned before Start; it is held until
 * the child widgets are found and then drawn through CommitData. A reply whose level differs from
 * the saved level plays the hammer animation and then the strengthen animation. At the end of that
 * chain the panel is redrawn and the buttons are enabled again.
 */
using System;
using UnityEngine;

public class EquipStrengthenController : UIAutoCommitBehaviour {

    private UIEquipBodyRender mEquip;
    
    private UILabel mLblNowAttributeTitle;

    private UILabel mLblNewAttributeTitle;
    
    private UILabel mLblNowLevalTitle;

    private UILabel mLblNewLevelTitle;

    private UILabel mLblNowAttribute;

    private UILabel mLblNewAttribute;

    private UILabel mLblOncePrice;

    private UILabel mLblMorePrice;

    private UISprite mHammerEffects;

    private UIAnimation mHammerEffect;

    private UISprite mEquipStrengthenEffects;

    private UIAnimation mEquipStrengthenEffect;

    private UIButton mBtnOne;

    private UIButton mBtnFive;

    /// <summary>
    /// Whatever was last assigned through Data; CommitData only draws it when it is an EquipValue.
    /// </summary>
    private object mData;

    /// <summary>
    /// Set at the end of Start; until then the Data setter only stores the value, because the
    /// labels are not yet found.
    /// </summary>
    private bool mIsInit;

    /// <summary>
    /// Level of the equipment at the last draw, compared in OnOneUpItem with the level in the
    /// server reply to tell whether the strengthen raised it.
    /// </summary>
    private int mSaveLv;

    private EquipModel mModel;

    /// <summary>
    /// Optional callback told which equipment changed after a successful strengthen.
    /// </summary>
    private TypeEventHandler mHandler;

    protected override void Start()
    {
        this.mEquip = UnityHelper.Get<UIEquipBodyRender>(this.transform, "Center/EquipBodyRender");
        // The equipment picture bobs between its place and 40 units up, one second each way, for
        // as long as the panel lives.
        TweenPosition tw = TweenPosition.Begin(this.mEquip.gameObject, 1f, new Vector3(0f, 40f));
        tw.style = UITweener.Style.PingPong;

        this.mLblNowAttributeTitle = UnityHelper.GetLabel(this.transform, "Bottom/NowAttribute/Title");
        this.mLblNewAttributeTitle = UnityHelper.GetLabel(this.transform, "Bottom/NewAttribute/Title");
        this.mLblNowLevalTitle = UnityHelper.GetLabel(this.transform, "Bottom/NowAttribute/Level");
        this.mLblNewLevelTitle = UnityHelper.GetLabel(this.transform, "Bottom/NewAttribute/Level");
        this.mLblNowAttribute = UnityHelper.GetLabel(this.transform, "Bottom/NowAttribute/Label");
        this.mLblNewAttribute = UnityHelper.GetLabel(this.transform, "Bottom/NewAttribute/Label");
        this.mLblOncePrice = UnityHelper.GetLabel(this.transform, "Bottom/Once/Price");
        this.mLblMorePrice = UnityHelper.GetLabel(this.transform, "Bottom/More/Price");
        UnityHelper.GetLabel(this.transform, "Bottom/Once/Label").text = "強化1次";
        UnityHelper.GetLabel(this.transform, "Bottom/More/Label").text = "強化5次";
        this.mBtnOne = UnityHelper.GetButton(this.transform, "Bottom/Once");
        this.mBtnFive = UnityHelper.GetButton(this.transform, "Bottom/More");
        EventDelegate.Add(this.mBtnOne.onClick, this.OnClickOnce);
        EventDelegate.Add(this.mBtnFive.onClick, this.OnClickMore);

        this.mHammerEffects = UnityHelper.GetSprite(this.transform, "Center/HammerEffects");
        // Both effect sprites start hidden and are only shown while their animation plays.
        this.mHammerEffects.gameObject.SetActive(false);
        this.mHammerEffect = this.mHammerEffects.GetComponent<UIAnimation>();

        this.mEquipStrengthenEffects = UnityHelper.GetSprite(this.transform, "Center/EquipStrengthenEffects");
        this.mEquipStrengthenEffects.gameObject.SetActive(false);
        this.mEquipStrengthenEffect = this.mEquipStrengthenEffects.GetComponent<UIAnimation>();

        this.mModel = ModelManager.GetModel<EquipModel>();
        this.mModel.AddObserver("Up_item_level", OnOneUpItem);

        // The flag is set before the pending draw so later Data assignments draw at once.
        this.mIsInit = true;
        if (mData != null)
        {
            this.CommitData();
        }

        base.Start();
    }

    public TypeEventHandler Handler
    {
        get { return mHandler; }
        set { mHandler = value; }
    }

    protected override void CommitData()
    {
        if (this.mData is EquipValue)
        {
            EquipValue source = this.mData as EquipValue;
            this.mEquip.Data = source;

            // Remembered before any reply arrives, so OnOneUpItem can compare against the level
            // the request started from.
            this.mSaveLv = source.level;

            // The preview values come from a CopyEquipValue of source; the second value has its
            // level raised by one to show what the next strengthen gives.
            CopyEquipValue temp = new CopyEquipValue();
            temp.copy(source);
            EquipValue currentEquipValue = temp.GetEquipValue();
            EquipValue nextEquipValue = temp.GetEquipValue();
            nextEquipValue.level++;

            // Only used to choose which attribute rows appear: a row is added only when this base
            // attribute is above zero.
            AttributeValue addedAttribute = EquipHelper.CalculateEquipAttribute(currentEquipValue);

            ListCollection coll = new ListCollection();

            XmlItemArm armorXml = XmlModel.Get<XmlItemArm>(source.item_id);
            XmlReinforceFee reinforceFeeXml = XmlModel.Get<XmlReinforceFee>(armorXml.strengthenfee_id);
            // upgrade_cost is a '|'-separated list with one entry per level; each entry is
            // comma-separated and its second field is the price.
            string[] fees = reinforceFeeXml.upgrade_cost.Split('|');

            // True when level is greater than the number of entries, e.g. with three entries a
            // level of 4 gives 3 > 2 and shows the cap text on both prices.
            if (source.level - 1 > fees.Length - 1)//达到上限
            {

                this.mLblOncePrice.text = "強化已到上限";
                this.mLblMorePrice.text = "強化已到上限";
            }
            else
            {

                // Level n reads entry n-1, so with "a,200|b,350" a level-2 item costs 350.
                this.mLblOncePrice.text = fees[source.level - 1].Split(',')[1].ToString();
                // The five-times price is the current level's single price multiplied by 5, e.g.
                // 350 becomes 1750.
                this.mLblMorePrice.text = (int.Parse(fees[source.level - 1].Split(',')[1]) * 5).ToString();   
            }

            // Resetting the four attribute labels here keeps the rows below from piling up on the
            // previous draw's text.
            if (currentEquipValue.level > 0)
            {

                this.mLblNowLevalTitle.text = "[ffff00]等級: " + currentEquipValue.level;
                this.mLblNewLevelTitle.text = "[ffff00]下一等級";

                this.mLblNowAttributeTitle.text = string.Empty;
                this.mLblNewAttributeTitle.text = string.Empty;
                this.mLblNowAttribute.text = string.Empty;
                this.mLblNewAttribute.text = string.Empty;
            }

            // Each shown value is the floor of the current attribute plus the refine attribute,
            // once for this level and once for the next.
            if (addedAttribute.hp > 0)
            {

                this.mLblNowAttributeTitle.text += "[00ff00]生命: [-][ffffff]";
                this.mLblNewAttributeTitle.text += "[00ff00]生命: [-][ffffff]";
                this.mLblNowAttribute.text += Mathf.Floor(EquipHelper.CalculateCurrentAttribute(currentEquipValue).hp + EquipHelper.CalculateCurrentRefineAttribute(currentEquipValue).hp) + "[-]";

                this.mLblNewAttribute.text += Mathf.Floor(EquipHelper.CalculateCurrentAttribute(nextEquipValue).hp + EquipHelper.CalculateCurrentRefineAttribute(nextEquipValue).hp) + "[-]";
            }

            if (addedAttribute.damage > 0)
            {

                this.mLblNowAttributeTitle.text += "[00ff00]攻擊: [-][ffffff]";
                this.mLblNewAttributeTitle.text += "[00ff00]攻擊: [-][ffffff]";
                this.mLblNowAttribute.text += Mathf.Floor(EquipHelper.CalculateCurrentAttribute(currentEquipValue).damage + EquipHelper.CalculateCurrentRefineAttribute(currentEquipValue).damage) + "[-]";
                this.mLblNewAttribute.text += Mathf.Floor(EquipHelper.CalculateCurrentAttribute(nextEquipValue).damage + EquipHelper.CalculateCurrentRefineAttribute(nextEquipValue).damage) + "[-]";
            }

            if (addedAttribute.magDefend > 0)
            {

                this.mLblNowAttributeTitle.text += "[00ff00]法防: [-][ffffff]";
                this.mLblNewAttributeTitle.text += "[00ff00]法防: [-][ffffff]";
                this.mLblNowAttribute.text += Mathf.Floor(EquipHelper.CalculateCurrentAttribute(currentEquipValue).magDefend + EquipHelper.CalculateCurrentRefineAttribute(currentEquipValue).magDefend) + "[-]";
                this.mLblNewAttribute.text += Mathf.Floor(EquipHelper.CalculateCurrentAttribute(nextEquipValue).magDefend + EquipHelper.CalculateCurrentRefineAttribute(nextEquipValue).magDefend) + "[-]";
            }

            if (addedAttribute.phyDefend > 0)
            {

                this.mLblNowAttributeTitle.text += "[00ff00]物防:[-] [ffffff]";
                this.mLblNewAttributeTitle.text += "[00ff00]物防:[-] [ffffff]";
                this.mLblNowAttribute.text += Mathf.Floor(EquipHelper.CalculateCurrentAttribute(currentEquipValue).phyDefend + EquipHelper.CalculateCurrentRefineAttribute(currentEquipValue).phyDefend) + "[-]";
                this.mLblNewAttribute.text += Mathf.Floor(EquipHelper.CalculateCurrentAttribute(nextEquipValue).phyDefend + EquipHelper.CalculateCurrentRefineAttribute(nextEquipValue).phyDefend) + "[-]";
            }
        }

        base.CommitData();
    }

    private void OnOneUpItem(object data)
    {
        EquipValue itemvo = ObjectHelper.Get<EquipValue>((data as ASObject)["itemvo"]);

        // The same level as before the request means nothing was gained, so only the silver item
        // alert is shown and the panel is left as it was.
        if (itemvo.level == this.mSaveLv)
        {

            ItemAlert.Show(ItemAlert.SILVER, 0);
        }
        else
        {

            LabelAlert.Show("強化成功");

            // Going through the Data setter redraws the panel with the new level and stores it as
            // the new saved level.
            this.Data = itemvo;

            this.OnShowHammerEffects(data);

            if (this.mHandler != null)
            {
                // The handler gets the equipment's etid so the owner can refresh the matching list
                // cell.
                this.mHandler("UpdateEquipItemCell", itemvo.etid);
            }
        }
    }

    private void OnClickOnce()
    {

        AudioManager.PlayButtonSound();

        // Data is cast with 'as', so it must already hold an EquipValue when the button is
        // pressed.
        this.mModel.DoUpItemLevel((this.Data as EquipValue).etid, 1);
    }

    private void OnClickMore()
    {

        AudioManager.PlayButtonSound();

        this.mModel.DoUpItemLevel((this.Data as EquipValue).etid, 5);
    }

    private void OnShowHammerEffects(object data)
    {

        // The buttons stay off through both animations and are only turned back on in
        // OnEquipStrengthenEffectFinish, so a second request cannot start mid-sequence.
        this.mBtnOne.enabled = false;
        this.mBtnFive.enabled = false;

        this.mHammerEffects.gameObject.SetActive(true);

        // The atlas is loaded the first time the effect plays and kept on the sprite after that.
        if (this.mHammerEffects.atlas == null)
        {

            string path = AssetURI.GetUIEffectsPath("HammerEffects");
            UIAtlas atlas = AssetManager.Load<UIAtlas>(path);
            this.mHammerEffects.atlas = atlas;
        }

        // Finishing the hammer animation starts the strengthen animation, which chains the rest of
        // the sequence.
        this.mHammerEffect.onFinished = this.OnHammerEffectFinish;
        this.mHammerEffect.Play();
    }

    private void OnHammerEffectFinish()
    {

        this.mHammerEffects.gameObject.SetActive(false);
        this.mHammerEffect.ResetToBeginning();

        // 锤子动画结束后，播放装备强化动画
        this.OnShowEquipStrengthenEffects();
    }

    private void OnShowEquipStrengthenEffects()
    {

        this.mEquipStrengthenEffects.gameObject.SetActive(true);

        if (this.mEquipStrengthenEffects.atlas == null)
        {

            string path = AssetURI.GetUIEffectsPath("EquipStrengthenEffects");
            UIAtlas atlas = AssetManager.Load<UIAtlas>(path);
            this.mEquipStrengthenEffects.atlas = atlas;
        }

        AudioManager.GetInstance().PlaySound("qianghua");

        this.mEquipStrengthenEffect.onFinished = this.OnEquipStrengthenEffectFinish;
        this.mEquipStrengthenEffect.Play();
    }

    private void OnEquipStrengthenEffectFinish()
    {

        this.mEquipStrengthenEffects.gameObject.SetActive(false);
        this.mEquipStrengthenEffect.ResetToBeginning();

        // 装备强化动画结束后，显示强化结果

        this.mBtnOne.enabled = true;
        this.mBtnFive.enabled = true;

        // Redraws once more after the animations so the panel ends on the equipment's latest
        // state.
        this.CommitData();
    }

    private void OnDestroy()
    {

        // mModel is only set in Start, so an object destroyed before Start has no observer to
        // remove.
        if (this.mModel != null)
        {

            this.mModel.RemoveObserver("Up_item_level", OnOneUpItem);
        }
    }

    public object Data
    {

        get { return mData; }
        set
        {

            mData = value;

            // Before Start has run, the value is kept and drawn later by Start.
            if (this.mIsInit)
            {

                this.CommitData();
            }
        }
    }
}
