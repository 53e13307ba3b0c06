/*
 * Drives a two-part stone screen: the upper part identifies one stone, and the lower part fuses
 * three stones of a chosen quality. Start lays out both halves for the screen height, wires the
 * NGUI controls, subscribes to StoneModel's IdentifySucceed and ForgeSucceed notices, and then
 * calls CheckDefault to set the starting qualities. Stones are picked in a lazily loaded list
 * popup, and mItemType routes each pick to the identify slot (0) or to a fusion slot (1–3). One
 * shared filter popup picks quality, and mQualityType records which side it serves. Fusion is
 * requested from the model after an animation, and the model's notices refresh the slots.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StoneIdentifyController : UIScriptBehaviour
{
    private UIStoneIconRender mIdentifyItem = null;
    private UILabel mStoneAttribute = null;
    private UILabel mPerfectPrice = null;
    private UILabel mQuality1 = null;
    private UILabel mBookNumber = null;
    private UIToggle mPerfect = null;
    private GameObject mAttribute = null;
    private GameObject mIdentifyTips1 = null;
    private GameObject mIdentifyTips2 = null;

    private UIStoneFilterPopup mFilterPopup = null;
    private UIStoneListPopup mListPopup = null;

    private UIStoneIconRender mSmeltItem1 = null;
    private UIStoneIconRender mSmeltItem2 = null;
    private UIStoneIconRender mSmeltItem3 = null;
    private UILabel mStoneAttribute1 = null;
    private UILabel mStoneAttribute2 = null;
    private UILabel mStoneAttribute3 = null;
    private UILabel mSmeltTips = null;
    private UILabel mQuality2 = null;

    /// <summary>
    /// Holds every fusion effect object created by ShowSmeltAnimation; the list is created on first
    /// use.
    /// </summary>
    private List<GameObject> mAnimations = null;
    /// <summary>
    /// Target of the next list-popup pick: 0 means the identify slot and 1–3 mean fusion slots, set
    /// by ShowListPopup.
    /// </summary>
    private int mItemType = 0;
    /// <summary>
    /// Which side the shared quality filter popup is serving: 1 for identify and 2 for fusion.
    /// </summary>
    private int mQualityType = 0;
    /// <summary>
    /// Position in the auto-put cycle for the identify slot; it is reset to 0 when a stone is
    /// picked by hand or the slot is cleared.
    /// </summary>
    private int mAutoIndex = 0;
    /// <summary>
    /// Set while the fusion animation runs, so repeated clicks cannot start a second fusion.
    /// </summary>
    private bool mIsSmelting = false;
    private StoneModel mModel = null;

    protected override void Start()
    {
        GameObject top = UnityHelper.GetObject(transform, "Top");
        GameObject bottom = UnityHelper.GetObject(transform, "Bottom");
        // Tall screens move the halves down in proportion; for example, RealHeight 1136 gives top
        // y = -160 - 176*0.3409 ≈ -220 and bottom y = -490 - 176*0.625 = -600. Shorter screens use
        // fixed positions and 0.8 scale.
        if (Config.RealHeight >= 950)
        {
            Vector3 pos = new Vector3();
            pos.y = -160 - (Config.RealHeight - 960) * 0.3409f;
            top.transform.localPosition = pos;
            pos.y = -490 - (Config.RealHeight - 960) * 0.625f;
            bottom.transform.localPosition = pos;
        }
        else
        {
            Vector3 scale = new Vector3(0.8f, 0.8f, 1f);

            Vector3 pos = new Vector3();
            pos.y = -157;
            top.transform.localPosition = pos;
            top.transform.localScale = scale;

            pos.y = -450;
            bottom.transform.localPosition = pos;
            bottom.transform.localScale = scale;
        }

        GameObject item = UnityHelper.GetObject(top, "Item");
        mIdentifyItem = UnityHelper.Get<UIStoneIconRender>(item, "IconRender");
        UIEventListener.Get(item).onClick = OnClickIdentifyItem;
        mAttribute = UnityHelper.GetObject(top, "Attribute");
        mIdentifyTips1 = UnityHelper.GetObject(top, "Tips");
        mStoneAttribute = UnityHelper.GetLabel(mAttribute, "Label");
        mIdentifyTips2 = UnityHelper.GetObject(mAttribute, "Tips");
        
        mPerfect = UnityHelper.Get<UIToggle>(top, "Perfect");
        // The toggle's change handler only warns when the toggle turns on; turning it off does
        // nothing.
        EventDelegate.Add(mPerfect.onChange, OnChangePerfect);
        mPerfectPrice = UnityHelper.GetLabel(mPerfect, "Price");
        mBookNumber = UnityHelper.GetLabel(top, "BookNumber");

        UIButton identify = UnityHelper.GetButton(top, "Identify");
        UIButton autoPut = UnityHelper.GetButton(top, "AutoPut");
        UIButton quality = UnityHelper.GetButton(top, "Quality");
        mQuality1 = UnityHelper.GetLabel(quality, "Label");

        EventDelegate.Add(identify.onClick, OnClickIdentify);
        EventDelegate.Add(autoPut.onClick, OnClickAutoPut1);
        EventDelegate.Add(quality.onClick, OnClickQuality1);

        GameObject item1 = UnityHelper.GetObject(bottom, "Item1");
        mSmeltItem1 = UnityHelper.Get<UIStoneIconRender>(item1, "IconRender");
        mStoneAttribute1 = UnityHelper.GetLabel(item1, "Label");
        UIEventListener.Get(item1).onClick = OnClickSmeltItem;

        GameObject item2 = UnityHelper.GetObject(bottom, "Item2");
        mSmeltItem2 = UnityHelper.Get<UIStoneIconRender>(item2, "IconRender");
        mStoneAttribute2 = UnityHelper.GetLabel(item2, "Label");
        UIEventListener.Get(item2).onClick = OnClickSmeltItem;

        GameObject item3 = UnityHelper.GetObject(bottom, "Item3");
        mSmeltItem3 = UnityHelper.Get<UIStoneIconRender>(item3, "IconRender");
        mStoneAttribute3 = UnityHelper.GetLabel(item3, "Label");
        UIEventListener.Get(item3).onClick = OnClickSmeltItem;

        mSmeltTips = UnityHelper.GetLabel(bottom, "Tips");

        UIButton smelt = UnityHelper.GetButton(bottom, "Smelt");
        UIButton autoPut2 = UnityHelper.GetButton(bottom, "AutoPut");
        UIButton quality2 = UnityHelper.GetButton(bottom, "Quality");
        mQuality2 = UnityHelper.GetLabel(quality2, "Label");

        EventDelegate.Add(smelt.onClick, OnClickSmelt);
        EventDelegate.Add(autoPut2.onClick, OnClickAutoPut2);
        EventDelegate.Add(quality2.onClick, OnClickQuality2);

        mModel = ModelManager.GetModel<StoneModel>();
        // These observers must be removed in OnDestroy, or the model would keep calling back into
        // a destroyed controller.
        mModel.AddObserver("IdentifySucceed", OnIdentifySucceed);
        mModel.AddObserver("ForgeSucceed", OnSmeltSucceed);

        // CheckDefault needs mModel, so it runs only after the model has been fetched.
        CheckDefault();

        base.Start();
    }

    private void OnDestroy()
    {
        // Guarded because Start may not have run, and mModel is cleared so later calls such as
        // CheckDefault return early.
        if (mModel != null)
        {
            mModel.RemoveObserver("IdentifySucceed", OnIdentifySucceed);
            mModel.RemoveObserver("ForgeSucceed", OnSmeltSucceed);
            mModel = null;
        }
    }
    
    /// <summary>
    /// Maps quality 1–5 to its display label; any other value gives an empty string.
    /// </summary>
    private string GetQualityString(int quality)
    {
        switch (quality)
        {
            case 1: return "一重";
            case 2: return "二重";
            case 3: return "三重";
            case 4: return "四重";
            case 5: return "五重";
        }
        return string.Empty;
    }

    /// <summary>
    /// Finds the max entry for an attribute type in a "type,max|type,max" list; for example, type 2
    /// in "1,50|2,30" gives "30". Entries with fewer than two fields are skipped, a non-numeric
    /// type field makes int.Parse throw, and an empty string means no match.
    /// </summary>
    private string GetMaxString(int type, string maxArgs)
    {
        string[] tempArray = maxArgs.Split('|');
        for (int i = 0; i < tempArray.Length; i++)
        {
            string[] subArray = tempArray[i].Split(',');
            if (subArray.Length < 2) continue;

            int subType = int.Parse(subArray[0]);
            if (subType == type) return subArray[1];
        }
        return string.Empty;
    }

    /// <summary>
    /// Picks a color tier from how close value is to max: 30 of 50 gives 0.6, which is tier 4, and
    /// reaching the max gives tier 6. A max that is unparseable or zero falls back to tier 2.
    /// </summary>
    private string GetColorString(float value, string maxStr)
    {
        float max = 0;
        float.TryParse(maxStr, out max);
        if (max == 0) return ColorConfig.GetColorStr(2);

        float rates = value / max;
        if (rates < 0.25f) return ColorConfig.GetColorStr(2);
        if (rates < 0.5f) return ColorConfig.GetColorStr(3);
        if (rates < 0.75f) return ColorConfig.GetColorStr(4);
        if (rates < 1f) return ColorConfig.GetColorStr(5);
        return ColorConfig.GetColorStr(6);
    }

    /// <summary>
    /// The popup is loaded once and then reused while it exists. Its callback and type are
    /// reassigned on every show, and select decides which slot OnTypeEvent fills with the pick.
    /// </summary>
    private void ShowListPopup(ListCollection data, int select)
    {
        if (mListPopup == null)
        {
            GameObject asset = AssetManager.LoadAtModule("StoneListPopup", "Stone");
            GameObject go = NGUITools.AddChild(gameObject, asset);
            mListPopup = go.GetComponent<UIStoneListPopup>();
        }
        mListPopup.gameObject.SetActive(true);
        mListPopup.onTrigger = OnTypeEvent;
        mListPopup.type = UIStoneListPopup.Type.Stone2;
        mListPopup.Data = data;
        mItemType = select;
    }

    /// <summary>
    /// The popup is destroyed and the reference cleared, so the next ShowListPopup loads and adds a
    /// fresh instance.
    /// </summary>
    private void CloseListPopup()
    {
        if (mListPopup != null)
        {
            UnityEngine.Object.Destroy(mListPopup.gameObject);
            mListPopup = null;
        }
    }

    /// <summary>
    /// Plays two effects that destroy themselves when finished: one over the identify icon, and one
    /// over the Top/Attribute node that starts at frame 6.
    /// </summary>
    public void ShowIdentifyAnimation()
    {
        UIAnimation idenAni = EffectManager.Show("Mirror", string.Empty, mIdentifyItem.transform);
        idenAni.destroyOnFinish = true;
        idenAni.loop = false;
        idenAni.depth = 10;
        idenAni.width = 110;
        idenAni.height = 110;
        idenAni.framerate = 12;
        idenAni.Play();

        Transform attTransform = transform.Find("Top/Attribute");

        UIAnimation attAni = EffectManager.Show("Strengthen", "hit_", attTransform);
        attAni.transform.localPosition = Vector3.zero;
        attAni.destroyOnFinish = true;
        attAni.loop = false;
        attAni.depth = 10;
        attAni.width = 180;
        attAni.height = 160;
        attAni.CurrentFrame = 6;
        attAni.framerate = 12;
        attAni.Play();
    }

    /// <summary>
    /// Only the caller that passes onFinish is notified when its animation ends; OnClickSmelt
    /// passes it for the third slot only.
    /// </summary>
    private void ShowSmeltAnimation(Transform parent, EventDelegate.Callback onFinish = null)
    {
        if (mAnimations == null) mAnimations = new List<GameObject>();
        UIAnimation animation = EffectManager.Show("GhostEffects", "ghost_move_", parent);
        animation.destroyOnFinish = true;
        animation.loop = false;
        animation.depth = 10;
        animation.width = 100;
        animation.height = 100;
        animation.framerate = 10;
        animation.onFinished = onFinish;
        animation.Play();
        mAnimations.Add(animation.gameObject);
    }

    private void SetPerfectEnable(bool value)
    {
        BoxCollider box = mPerfect.GetComponent<BoxCollider>();
        // Returns early when the collider is already in the requested state, so the colors and
        // price only change on a real transition.
        if (box.enabled == value) return;
        box.enabled = value;
        UISprite nor = UnityHelper.GetSprite(mPerfect, "Normal");
        UILabel label = UnityHelper.GetLabel(mPerfect, "Label");
        UISprite priceIcon = UnityHelper.GetSprite(mPerfectPrice, "Sprite");
        if (value)
        {
            nor.color = Color.white;
            label.color = Color.yellow;
            priceIcon.color = Color.white;
            mPerfectPrice.color = Color.yellow;
        }
        else
        {
            // Unchecking the toggle here fires no alert, because OnChangePerfect only reacts when
            // the value is true.
            mPerfect.value = false;
            nor.color = Color.gray;
            label.color = Color.gray;
            priceIcon.color = Color.gray;
            mPerfectPrice.color = Color.gray;
            mPerfectPrice.text = "0";
        }
    }

    /// <summary>
    /// Fills the identify slot and rebuilds the attribute text, cost, tip placement and
    /// perfect-identify option from the stone's config. A null value resets the slot and the
    /// auto-put cycle.
    /// </summary>
    private void SetIdentifyItem(StoneValue value)
    {
        mIdentifyItem.Data = value;
        mIdentifyItem.gameObject.SetActive(value != null);
        if (value != null)
        {
            XmlFushi xml = XmlModel.Get<XmlFushi>(value.item_id);
            // A stone with no config entry shows only its icon, and the labels keep their previous
            // values.
            if (xml == null) return;

            string converTemp = string.Empty;
            for (int i = 0; i < value.wash_add.Length; i++)
            {
                int type = value.wash_add[i].type;
                // Each attribute is its raw value divided by cu. num_type 2 shows it times 100
                // with "%" (0.05 shows as 5%), and num_type 3 shows it divided by 10 with "%".
                float temp = value.wash_add[i].value / value.wash_add[i].cu;
                XmlNumericBaseCell baseXml = XmlModel.Get<XmlNumericBaseCell>(value.wash_add[i].type);
                // Attributes whose type has no numeric config are left out of the text.
                if (baseXml == null) continue;
                if (converTemp != string.Empty) converTemp += "\n";
                string maxTemp = GetMaxString(type, xml.stat_max);
                converTemp += GetColorString(temp, maxTemp.Replace("%", string.Empty));
                converTemp += baseXml.display + "+" + (baseXml.num_type == 2f ? temp * 100f : baseXml.num_type == 3f ? temp / 10f : temp);
                if (baseXml.num_type == 2f || baseXml.num_type == 3f) converTemp += "%";
                if (maxTemp != string.Empty) converTemp += " [00ff00](最大" + maxTemp + ")[-]";
            }
            mStoneAttribute.text = converTemp;

            string[] cost = xml.normal_cost.Split('|');
            int bookCost = 0;
            if (value.level < cost.Length)
            {
                // The book cost is the fourth comma field of the normal_cost entry at the stone's
                // level; a level beyond the list costs 0.
                bookCost = int.Parse(cost[value.level].Split(',')[3]);
            }
            mBookNumber.text = "鑑定花費:  " + bookCost;

            Vector3 pos = mIdentifyTips2.transform.localPosition;
            // Places the second tip 7 units below the attribute label's top, and moves it down by
            // the label height when there is text.
            pos.y = mStoneAttribute.transform.localPosition.y - 7f;
            if (converTemp != string.Empty) pos.y -= mStoneAttribute.height;
            mAttribute.SetActive(true);
            mIdentifyTips1.SetActive(false);
            mIdentifyTips2.SetActive(value.is_can == 1);
            mIdentifyTips2.transform.localPosition = pos;

            // Perfect identify is offered only while the stone can still be identified and has
            // fewer than three attributes, or more than three.
            if ((value.wash_add.Length == 3 && value.is_can == 1) 
                || value.is_can == 0)
            {
                SetPerfectEnable(false);
            }
            else
            {
                SetPerfectEnable(true);
                string[] pcost = xml.perfect_cost.Split('|');
                // The perfect price is the second field of the perfect_cost entry indexed by the
                // current attribute count; a missing entry or field shows 0.
                int index = value.wash_add.Length;
                if (index < pcost.Length)
                {
                    string[] temp = pcost[index].Split(',');
                    if (temp.Length > 1)
                        mPerfectPrice.text = temp[1];
                    else
                        mPerfectPrice.text = "0";
                }
                else
                    mPerfectPrice.text = "0";
            }
        }
        else
        {
            SetPerfectEnable(false);
            mAttribute.SetActive(false);
            mIdentifyTips1.SetActive(true);
            mIdentifyTips2.SetActive(false);
            mStoneAttribute.text = string.Empty;
            mAutoIndex = 0;
        }
    }

    /// <summary>
    /// Index 1 and 2 pick those slots, and any other index falls to slot 3. Unlike the identify
    /// slot, this shows attributes without max values or color tiers and assumes value is not null.
    /// </summary>
    private void SetSmeltItem(StoneValue value, int index)
    {
        UIStoneIconRender item = null;
        UILabel attribute = null;
        if (index == 1)
        {
            item = mSmeltItem1;
            attribute = mStoneAttribute1;
        }
        else if (index == 2)
        {
            item = mSmeltItem2;
            attribute = mStoneAttribute2;
        }
        else
        {
            item = mSmeltItem3;
            attribute = mStoneAttribute3;
        }
        item.Data = value;
        item.gameObject.SetActive(true);
        mSmeltTips.gameObject.SetActive(false);

        string converTemp = string.Empty;
        for (int i = 0; i < value.wash_add.Length; i++)
        {
            float temp = value.wash_add[i].value / value.wash_add[i].cu;
            XmlNumericBaseCell xml = XmlModel.Get<XmlNumericBaseCell>(value.wash_add[i].type);
            if (xml == null) continue;
            if (converTemp != string.Empty) converTemp += "\n";
            converTemp += xml.display + "+" + (xml.num_type == 2f ? temp * 100f : xml.num_type == 3f ? temp / 10f : temp);
            if (xml.num_type == 2f || xml.num_type == 3f) converTemp += "%";
        }
        attribute.text = converTemp;
    }

    /// <summary>
    /// The identify slot is emptied first, because a stone placed there belongs to the old quality.
    /// Label colors are offset by one, so quality 1 uses color 2.
    /// </summary>
    private void ChangeIdentifyQuality(int quality)
    {
        SetIdentifyItem(null);
        mModel.IdentifyQuality1 = quality;
        mQuality1.text = GetQualityString(quality);
        mQuality1.color = ColorConfig.GetColor(quality + 1);
    }

    /// <summary>
    /// Empties all three fusion slots, shows the prompt text again, and stores the new quality on
    /// the model.
    /// </summary>
    private void ChangeSmeltQuality(int quality)
    {
        mSmeltItem1.Data = null;
        mSmeltItem1.gameObject.SetActive(false);
        mSmeltItem2.Data = null;
        mSmeltItem2.gameObject.SetActive(false);
        mSmeltItem3.Data = null;
        mSmeltItem3.gameObject.SetActive(false);
        mSmeltTips.gameObject.SetActive(true);
        mStoneAttribute1.text = "[ffff00]請放入符石[-]";
        mStoneAttribute2.text = "[ffff00]請放入符石[-]";
        mStoneAttribute3.text = "[ffff00]請放入符石[-]";
        mQuality2.text = GetQualityString(quality);
        mQuality2.color = ColorConfig.GetColor(quality + 1);
        mModel.ForgeQuality = quality;
    }

    /// <summary>
    /// The model sends the identified stone back; if data is not a StoneValue, the cast yields null
    /// and the slot is cleared.
    /// </summary>
    private void OnIdentifySucceed(object data)
    {
        StoneValue value = data as StoneValue;
        ShowIdentifyAnimation();
        SetIdentifyItem(value);
    }

    private void OnSmeltSucceed(object data)
    {
        // StoneModel sends the fused stones as a List<StoneValue>; the popup takes an ArrayList. The
        // slots are cleared afterwards in either case.
        ArrayList items = new ArrayList((ICollection)data);
        // An empty result shows no reward popup.
        if (items.Count > 0)
        {
            RewardPopup.Show(items, null);
        }
        // Calling this with the current quality only serves to empty the slots after fusion.
        ChangeSmeltQuality(mModel.ForgeQuality);
    }

    private void OnTypeEvent(string type, object data)
    {
        if (type == "ClosePopup")
        {
            CloseListPopup();
        }
        else if (type == "PutOnStone")
        {
            StoneValue value = data as StoneValue;
            // Routes the pick to the slot recorded when the popup opened: 0 for identify,
            // otherwise the fusion slot number.
            if (mItemType == 0)
            {
                SetIdentifyItem(value);
            }
            else
            {
                SetSmeltItem(value, mItemType);
            }
            CloseListPopup();
            mAutoIndex = 0;
        }
    }

    private void OnClickIdentifyItem(GameObject go)
    {
        StoneValue sv = mIdentifyItem.Data as StoneValue;
        // The etid of the stone already in the slot is passed along, or 0 when the slot is empty.
        int etid = sv != null ? sv.etid : 0;
        ShowListPopup(mModel.GetIdentifyStones(mModel.IdentifyQuality1, etid, 1), 0);
    }

    private void OnChangePerfect()
    {
        if (mPerfect.value)
        {
            Alert.Show("使用完美鑑定可100%鑑定出下一項屬性");
        }
    }

    private void OnClickIdentify()
    {
        if (mIdentifyItem.Data == null)
        {
            LabelAlert.Show("請先放入一塊符石!");
            return;
        }
        StoneValue sv = mIdentifyItem.Data as StoneValue;
        if (sv.is_can == 0)
        {
            LabelAlert.Show("符石已達到鑑定的最大等級!");
            return;
        }
    }

    /// <summary>
    /// Each click puts the next candidate in the slot, cycling through the list; with 3 candidates
    /// and mAutoIndex 3, the index wraps to 0. Because SetIdentifyItem with a stone does not reset
    /// mAutoIndex, the cycle continues across clicks.
    /// </summary>
    private void OnClickAutoPut1()
    {
        ListCollection list = mModel.GetIdentifyStones(mModel.IdentifyQuality1, 0, 0);
        if (list.Count == 0)
        {
            LabelAlert.Show("沒有可鑑定的符石!");
            return;
        }
        if (mAutoIndex >= list.Count) mAutoIndex %= list.Count;
        SetIdentifyItem(list[mAutoIndex] as StoneValue);
        mAutoIndex++;
    }

    /// <summary>
    /// Both quality buttons share one filter popup. mQualityType tells OnFilterQuality which side
    /// to update, and the popup is given the quality minus one.
    /// </summary>
    private void OnClickQuality1()
    {
        if (mFilterPopup == null)
        {
            GameObject asset = AssetManager.LoadAtModule("StoneQuality2Popup", "Stone");
            GameObject go = NGUITools.AddChild(gameObject, asset);
            mFilterPopup = go.GetComponent<UIStoneFilterPopup>();
            mFilterPopup.onTrigger = OnFilterQuality;
        }
        mQualityType = 1;
        mFilterPopup.Data = mModel.IdentifyQuality1 - 1;
        mFilterPopup.gameObject.SetActive(true);
    }

    /// <summary>
    /// A pick equal to the side's current quality is ignored, so the slots are not cleared for no
    /// change.
    /// </summary>
    private void OnFilterQuality(string type, object data)
    {
        int quality = (int)data;
        if (mQualityType == 1 && mModel.IdentifyQuality1 != quality)
        {
            ChangeIdentifyQuality(quality);
        }
        else if (mQualityType == 2 && mModel.ForgeQuality != quality)
        {
            ChangeSmeltQuality(quality);
        }
    }

    private void OnClickSmeltItem(GameObject go)
    {
        // The slot number comes from the clicked object's name, so "Item2" gives 2. All three
        // slots share this handler.
        int index = int.Parse(go.name.Replace("Item", string.Empty));
        StoneValue sme1 = mSmeltItem1.Data as StoneValue;
        StoneValue sme2 = mSmeltItem2.Data as StoneValue;
        StoneValue sme3 = mSmeltItem3.Data as StoneValue;
        // The etids of stones already in any fusion slot are passed to the model along with the
        // quality.
        List<int> etids = new List<int>();
        if (sme1 != null) etids.Add(sme1.etid);
        if (sme2 != null) etids.Add(sme2.etid);
        if (sme3 != null) etids.Add(sme3.etid);
        ShowListPopup(mModel.GetSmeltStones(etids, mModel.ForgeQuality, 1), index);
    }

    private void OnClickSmelt()
    {
        // All three slots must be filled before fusion can start.
        if (mSmeltItem1.Data == null || mSmeltItem2.Data == null || mSmeltItem3.Data == null)
        {
            LabelAlert.Show("請填滿3個需要熔鍊的符石");
            return;
        }
        if (mIsSmelting) return;
        mIsSmelting = true;
        ShowSmeltAnimation(mSmeltItem1.transform);
        ShowSmeltAnimation(mSmeltItem2.transform);
        // The model call waits until the third slot's animation finishes. It reads the slots at
        // that moment and then clears mIsSmelting.
        ShowSmeltAnimation(mSmeltItem3.transform, delegate()
        {
            mIsSmelting = false;
            StoneValue sme1 = mSmeltItem1.Data as StoneValue;
            StoneValue sme2 = mSmeltItem2.Data as StoneValue;
            StoneValue sme3 = mSmeltItem3.Data as StoneValue;
            mModel.DoSmeltStone(sme1.etid, sme2.etid, sme3.etid);
        });
    }

    private void OnClickAutoPut2()
    {
        StoneValue sme1 = mSmeltItem1.Data as StoneValue;
        StoneValue sme2 = mSmeltItem2.Data as StoneValue;
        StoneValue sme3 = mSmeltItem3.Data as StoneValue;
        List<int> etids = new List<int>();
        if (sme1 != null) etids.Add(sme1.etid);
        if (sme2 != null) etids.Add(sme2.etid);
        if (sme3 != null) etids.Add(sme3.etid);
        // Candidates exclude stones already placed, by etid.
        ListCollection list = mModel.GetSmeltStones(etids, mModel.ForgeQuality, 0);
        if (list.Count == 0)
        {
            LabelAlert.Show("沒有可熔鍊的符石!");
            return;
        }
        // Empty slots are filled in order from the end of the list, and each taken entry is
        // removed so no stone is used twice. For example, with two candidates and slot 2 filled,
        // slot 1 gets the last entry and slot 3 gets the first.
        if (list.Count > 0 && sme1 == null)
        {
            int index = list.Count - 1;
            SetSmeltItem(list[index] as StoneValue, 1);
            list.RemoveAt(index);
        }
        if (list.Count > 0 && sme2 == null)
        {
            int index = list.Count - 1;
            SetSmeltItem(list[index] as StoneValue, 2);
            list.RemoveAt(index);
        }
        if (list.Count > 0 && sme3 == null)
        {
            int index = list.Count - 1;
            SetSmeltItem(list[index] as StoneValue, 3);
            list.RemoveAt(index);
        }
    }

    private void OnClickQuality2()
    {
        if (mFilterPopup == null)
        {
            GameObject asset = AssetManager.LoadAtModule("StoneQuality2Popup", "Stone");
            GameObject go = NGUITools.AddChild(gameObject, asset);
            mFilterPopup = go.GetComponent<UIStoneFilterPopup>();
            mFilterPopup.onTrigger = OnFilterQuality;
        }
        mQualityType = 2;
        mFilterPopup.Data = mModel.ForgeQuality - 1;
        mFilterPopup.gameObject.SetActive(true);
    }

    /// <summary>
    /// A stone preselected on the model switches the identify side to that stone's quality and then
    /// places it. The quality change runs first because it empties the slot. SelectStone is then
    /// cleared so it is used only once, and the fusion side is left unchanged in that branch.
    /// </summary>
    public void CheckDefault()
    {
        if (mModel == null) return;
        if (mModel.SelectStone != null)
        {
            XmlFushi xml = XmlModel.Get<XmlFushi>(mModel.SelectStone.item_id);
            ChangeIdentifyQuality(xml.quality);
            SetIdentifyItem(mModel.SelectStone);
            mModel.SelectStone = null;
        }
        else
        {
            ChangeIdentifyQuality(mModel.IdentifyQuality1);
            ChangeSmeltQuality(mModel.ForgeQuality);
        }
    }
}
