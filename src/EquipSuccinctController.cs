/*
 * Drives an equipment refine panel. Start caches the models and widgets and builds four material
 * cells; only after that can the Data setter, or a value stored before Start, call CommitData.
 * CommitData renders the current and next-level attribute text, the refine progress bar and the
 * owned material counts. Refine requests go out through mEquipModel.DoEquipSuccinct, either from a
 * click on one material cell or from the quick popup's confirm string. The model answers through
 * the "Equip_Succinct" observer, and OnEquipSuccinctSucceed plays an effect on the cells recorded
 * in mDictUseMaterialsId before it swaps in the new EquipValue and re-renders.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EquipSuccinctController : UIAutoCommitBehaviour
{
    private UIEquipBodyRender mEquip;
    private UILabel mLblNowAttributeTitle;
    private UILabel mLblNewAttributeTitle;
    private UILabel mLblNowAttribute;
    private UILabel mLblNewAttribute;
    private UIProgressBar mProgressBar;
    private UILabel mLblProgress;
    private UILabel mLblLevel;

    private GameObject mLocker;

    /// <summary>
    /// Holds the equipment being refined and is expected to be an EquipValue. It is set through
    /// Data, either before or after Start.
    /// </summary>
    private object mData;
    /// <summary>
    /// Set at the end of Start. Until then the Data setter only stores the value, because
    /// CommitData needs the widgets and material cells that Start creates.
    /// </summary>
    private bool mIsInit;

    private UIGrid mGrid;
    private UIEquipSuccinctMaterialItemRenderer[] mMaterial;
    private GlobalModel mGlobalModel;
    private EquipModel mEquipModel;

    /// <summary>
    /// Material item ids used by the last request. Only the keys matter, because PlayEffect checks
    /// them with ContainsKey to decide which cells play the release animation; every value stored
    /// is 1.
    /// </summary>
    private Dictionary<int, int> mDictUseMaterialsId;

    private TypeEventHandler mHandler;

    protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mEquipModel = ModelManager.GetModel<EquipModel>();
        // Registered here and removed in OnDestroy; the callback receives the refined EquipValue.
        mEquipModel.AddObserver("Equip_Succinct", OnEquipSuccinctSucceed);
        mEquip = UnityHelper.Get<UIEquipBodyRender>(transform, "Center/EquipBodyRender");
        // Bobs the equipment image 40 units up and back each second for as long as the panel
        // exists.
        TweenPosition tmpPosition = TweenPosition.Begin(mEquip.gameObject, 1f, new Vector3(0f, 40f));
        tmpPosition.style = UITweener.Style.PingPong;
        mLblNowAttributeTitle = UnityHelper.GetLabel(transform, "Bottom/NowAttribute/Title");
        mLblNewAttributeTitle = UnityHelper.GetLabel(transform, "Bottom/NewAttribute/Title");
        mLblNowAttribute = UnityHelper.GetLabel(transform, "Bottom/NowAttribute/Label");
        mLblNewAttribute = UnityHelper.GetLabel(transform, "Bottom/NewAttribute/Label");
        mProgressBar = UnityHelper.Get<UIProgressBar>(transform, "Bottom/Exp");
        mLblProgress = UnityHelper.GetLabel(mProgressBar, "Label");
        mLblLevel = UnityHelper.GetLabel(mProgressBar, "Level");
        mGrid = UnityHelper.Get<UIGrid>(transform, "Bottom/Grid");

        UnityHelper.GetLabel(transform, "Bottom/Once/Label").text = "一鍵精煉";
        EventDelegate.Add(UnityHelper.GetButton(transform, "Bottom/Once").onClick, OnClickOnce);

        GameObject go = AssetManager.LoadAtModule("EquipSuccinctMaterialItemRender", "Equip");
        // Builds one cell for each material id from 12061 to 12064. Each is seeded with the owned
        // count from GlobalModel, or 0 when none is owned; CommitData later refreshes these counts
        // from the same source.
        for (int i = 0; i < 4; i++)
        {
            GameObject copy = GameObject.Instantiate(go) as GameObject;
            copy.transform.parent = mGrid.transform;
            copy.transform.localScale = Vector3.one;
            copy.transform.localPosition = Vector3.zero;
            ResourceValue resource = new ResourceValue();
            resource.ctype = "item_consume";
            resource.id = 12061 + i;
            DirectValue direct = mGlobalModel.GetDirectByID(resource.id);
            resource.num = direct == null ? 0 : direct.num;
            UIEquipSuccinctMaterialItemRenderer itemRender = copy.GetComponent<UIEquipSuccinctMaterialItemRenderer>();
            itemRender.Data = resource;
            itemRender.eventHandler = new TypeEventHandler(EventHandler);
        }
        // Collected from the grid after the cells are created; PlayEffect and CommitData index
        // this array rather than the loop's instances.
        mMaterial = mGrid.GetComponentsInChildren<UIEquipSuccinctMaterialItemRenderer>();

        mDictUseMaterialsId = new Dictionary<int, int>();

        mIsInit = true;
        // Data assigned before Start was only stored, so it is rendered now.
        if (mData != null)
        {
            CommitData();
        }
        base.Start();
    }

    protected void OnDestroy()
    {
        // Null when Start never ran, in which case nothing was registered.
        if (mEquipModel != null)
        {
            mEquipModel.RemoveObserver("Equip_Succinct", OnEquipSuccinctSucceed);
        }
    }

    private void OnEquipSuccinctSucceed(object data)
    {
        EquipValue tmpValue = data as EquipValue;
        // The new value is applied only after the effect finishes, so the panel keeps showing the
        // old numbers during the animation.
        ShowEffect(delegate()
        {
            // Must compare against mData before mData is replaced below. A higher refine means a
            // level was gained; otherwise only experience was added.
            if (tmpValue.refine > (mData as EquipValue).refine)
            {
                LabelAlert.Show("精煉等級提升↑");
            }
            else
            {
                LabelAlert.Show("精煉成功");
            }
            mData = tmpValue;
            mGlobalModel.UpdateEquip(tmpValue);
            if (mHandler != null)
            {
                // Lets the owner refresh the cell for this equipment id.
                mHandler("UpdateEquipItemCell", tmpValue.etid);
            }
            CommitData();
        });
    }

    public TypeEventHandler Handler
    {
        get
        {
            return mHandler;
        }
        set
        {
            mHandler = value;
        }
    }

    protected override void CommitData()
    {
        if (mData is EquipValue)
        {
            EquipValue equipValue = mData as EquipValue;

            mEquip.Data = equipValue;

            XmlItemArm xmlArm = XmlModel.Get<XmlItemArm>(equipValue.item_id);

            CopyEquipValue cev = new CopyEquipValue();
            cev.copy(equipValue);

            EquipValue tempOldValue = cev.GetEquipValue();
            EquipValue tempNewValue = cev.GetEquipValue();
            tempNewValue.level += 1;

            AttributeValue nowAttributeValue = EquipHelper.CalculateEquipAttribute(tempOldValue);

            ListCollection tempAddCollection = new ListCollection();

            mLblNowAttributeTitle.text = string.Empty;
            mLblNewAttributeTitle.text = string.Empty;
            mLblNowAttribute.text = string.Empty;
            mLblNewAttribute.text = string.Empty;

            // refine_effect is a list of key,value pairs separated by '|'. Each key selects an
            // XmlNumericBaseCell that supplies the label text and display type, and each value is
            // the bonus per refine level. The title and value labels are built in parallel, with a
            // newline after every entry except the last.
            string[] refineEffect = xmlArm.refine_effect.Split('|');
            for (int i = 0; i < refineEffect.Length; i++)
            {
                string[] temp = refineEffect[i].Split(',');
                int key = int.Parse(temp[0]);
                float value = float.Parse(temp[1]);

                XmlNumericBaseCell b = XmlModel.Get<XmlNumericBaseCell>(key);

                mLblNowAttributeTitle.text += "[00ff00]" + b.display + ": [-][ffffff]" + ((i < refineEffect.Length - 1) ? "\n" : string.Empty);
                mLblNewAttributeTitle.text += "[00ff00]" + b.display + ": [-][ffffff]" + ((i < refineEffect.Length - 1) ? "\n" : string.Empty);

                // Type 1 shows the value times the level, while types 2 and 3 divide by 10 and add
                // a percent sign. For a value of 5 at refine 3, type 1 shows 15 now and 20 next,
                // and types 2 and 3 show 1.5% and 2%.
                if (b.num_type == 1)
                {
                    mLblNowAttribute.text += float.Parse(temp[1]) * equipValue.refine + "[-]" + ((i < refineEffect.Length - 1) ? "\n" : string.Empty);
                    mLblNewAttribute.text += float.Parse(temp[1]) * (equipValue.refine + 1) + "[-]" + ((i < refineEffect.Length - 1) ? "\n" : string.Empty);
                }
                else if (b.num_type == 2)
                {
                    mLblNowAttribute.text += float.Parse(temp[1]) * equipValue.refine / 10 + "%[-]" + ((i < refineEffect.Length - 1) ? "\n" : string.Empty);
                    mLblNewAttribute.text += float.Parse(temp[1]) * (equipValue.refine + 1) / 10 + "%[-]" + ((i < refineEffect.Length - 1) ? "\n" : string.Empty);
                }
                else if (b.num_type == 3)
                {
                    mLblNowAttribute.text += float.Parse(temp[1]) * equipValue.refine / 10 + "%[-]" + ((i < refineEffect.Length - 1) ? "\n" : string.Empty);
                    mLblNewAttribute.text += float.Parse(temp[1]) * (equipValue.refine + 1) / 10 + "%[-]" + ((i < refineEffect.Length - 1) ? "\n" : string.Empty);
                }
            }


            mLblLevel.text = equipValue.refine + "階";
            // refine_cost holds the experience needed to leave each level, indexed by the current
            // refine. Once refine reaches the number of entries, the equipment is capped.
            string[] refineCost = xmlArm.refine_cost.Split('|');
            if (equipValue.refine >= refineCost.Length)
            {
                mLblProgress.text = "精煉已達上限";
                mProgressBar.value = 1f;
            }
            else
            {
                // For refine_cost 100|200|300, refine 1 and refine_exp 50, this shows 50/200 and
                // fills the bar to 0.25.
                mLblProgress.text = equipValue.refine_exp + "/" + refineCost[equipValue.refine];
                mProgressBar.value = equipValue.refine_exp / float.Parse(refineCost[equipValue.refine]);
            }
            // Owned counts may have changed after a refine, so each cell's ResourceValue is
            // re-read from GlobalModel and reassigned to redraw it.
            for (int i = 0; i < mMaterial.Length; i++)
            {
                ResourceValue resource = mMaterial[i].Data as ResourceValue;
                DirectValue direct = mGlobalModel.GetDirectByID(resource.id);
                resource.num = direct == null ? 0 : direct.num;
                mMaterial[i].Data = resource;
            }
        }
        base.CommitData();
    }

    /// <summary>
    /// Handles both clicks on a material cell and the quick popup's confirm. Both paths record the
    /// used item ids in mDictUseMaterialsId before sending, so the success effect can highlight
    /// those cells.
    /// </summary>
    private void EventHandler(string name, object data)
    {
        if (name == UIGoodsItemRenderer.ITEM_CLICK)
        {
            DirectValue resource = data as DirectValue;
            // Clicking a material the player owns none of sends nothing.
            if (resource.num <= 0)
            {
                LabelAlert.Show("沒有足夠的道具材料");
            }
            else
            {
                int canCostNum = 0;
                XmlItemArm xmlArm = XmlModel.Get<XmlItemArm>((mData as EquipValue).item_id);
                string[] refineCost = xmlArm.refine_cost.Split('|');
                if ((mData as EquipValue).refine >= refineCost.Length)
                {
                    LabelAlert.Show("裝備精煉已達上限");
                    return;
                }
                mLblProgress.text = (mData as EquipValue).refine_exp + "/" + refineCost[(mData as EquipValue).refine];
                XmlArmRefineStone xmlStone = XmlModel.Get<XmlArmRefineStone>(resource.item_id);
                // Computes how many stones are needed to finish the current level, rounded up: a
                // cost of 200, refine_exp of 50 and stone exp of 40 give ceil(150 / 40) = 4. The
                // request sends the smaller of that and the owned count, as item_id:count.
                canCostNum = Mathf.CeilToInt((int.Parse(refineCost[(mData as EquipValue).refine]) - (mData as EquipValue).refine_exp) / (float)xmlStone.exp);
                mDictUseMaterialsId.Clear();
                mDictUseMaterialsId.Add(resource.item_id, 1);
                mEquipModel.DoEquipSuccinct((mData as EquipValue).etid, string.Concat(resource.item_id, ":", resource.num < canCostNum ? resource.num : canCostNum));
            }
        }
        else if (name == "OnClickConfirm")
        {
            // The popup sends an empty string when no material has a positive need.
            if (data.ToString() == string.Empty || data.ToString() == string.Empty)
            {
                LabelAlert.Show("沒有足夠的道具材料");
            }
            else
            {
                mDictUseMaterialsId.Clear();
                // The confirm string has the form id:count|id:count. Only the ids are kept here;
                // the whole string goes to the model unchanged.
                string[] arrayData = data.ToString().Split('|');
                for (int i = 0; i < arrayData.Length; i++)
                {
                    string[] tempStr = arrayData[i].Split(':');
                    mDictUseMaterialsId.Add(int.Parse(tempStr[0]), 1);
                }
                mEquipModel.DoEquipSuccinct((mData as EquipValue).etid, data.ToString());
            }
        }
    }

    /// <summary>
    /// 一鍵精煉
    /// </summary>
    private void OnClickOnce()
    {
        EquipValue equipValue = mData as EquipValue;
        XmlItemArm xmlArm = XmlModel.Get<XmlItemArm>(equipValue.item_id);
        string[] refineCost = xmlArm.refine_cost.Split('|');

        // Capped equipment is rejected here, so the popup never opens for it.
        if (equipValue.refine >= refineCost.Length)
        {
            LabelAlert.Show("裝備精煉已達上限");
            return;
        }
        // The popup reports back through EventHandler, using the OnClickConfirm name.
        EquipSuccinctQuickPopup.Show(mData as EquipValue, EventHandler);
    }

    public void ShowEffect(EventDelegate.Callback onFinish)
    {
        PlayEffect(onFinish);
    }

    /// <summary>
    /// Blocks input with a screen lock and animates each material cell used in the last request
    /// toward the equipment. It then plays a hit animation on the equipment, and when that ends it
    /// unlocks the screen and calls onFinish.
    /// </summary>
    public void PlayEffect(EventDelegate.Callback onFinish)
    {
        // The lock object is created once and reused; it is shown here and hidden when the hit
        // animation finishes.
        if (mLocker == null)
        {
            mLocker = EffectManager.LockScreen(transform);
        }
        mLocker.SetActive(true);
        for (int i = 0; i < mMaterial.Length; i++)
        {
            if (mDictUseMaterialsId.ContainsKey((mMaterial[i].Data as ResourceValue).id))
            {
                UIAnimation ani = EffectManager.Show("Strengthen", "release_", mMaterial[i].transform);
                ani.depth = 45;
                ani.width = 80;
                ani.height = 78;
                ani.framerate = 12;
                ani.Play();
                AudioManager.GetInstance().PlaySound("qianghua");
                // After 0.5 s, the release animation shrinks and flies to the equipment over 0.4
                // s, then destroys itself. The equipment's world position is converted into the
                // animation parent's local space because TweenPosition moves in local coordinates.
                UpdateManager.GetInstance().DelayCall((object arg) =>
                {
                    UIAnimation _ani = arg as UIAnimation;

                    Vector3 target = _ani.transform.parent.InverseTransformPoint(mEquip.transform.position);

                    TweenScale scale = TweenScale.Begin(_ani.gameObject, 0.4f, new Vector3(0.6f, 0.6f, 1f));

                    TweenPosition position = TweenPosition.Begin(_ani.gameObject, 0.4f, target);
                    position.method = UITweener.Method.EaseOut;

                    EventDelegate.Add(position.onFinished, () =>
                    {
                        GameObject.Destroy(_ani.gameObject);
                    }, true);
                }, 0.5f, ani);
            }
        }
        // Timed at 0.9 s, which matches the end of the 0.5 s delay plus 0.4 s flight of the
        // material animations.
        UpdateManager.GetInstance().DelayCall(() =>
        {
            UIAnimation ani = EffectManager.Show("Strengthen", "hit_", mEquip.transform);
            ani.depth = 45;
            ani.width = 306;
            ani.height = 448;
            ani.framerate = 18;
            ani.destroyOnFinish = true;
            ani.loop = false;
            ani.Play();
            // onFinish runs only here, so the caller's update waits for the whole sequence.
            ani.onFinished = () =>
            {
                mLocker.SetActive(false);
                if (onFinish != null)
                {
                    onFinish();
                }
            };
        }, 0.9f);
    }

    public object Data
    {
        get
        {
            return mData;
        }
        set
        {
            // Always stores the value, but renders it only once Start has set mIsInit.
            mData = value;
            if (mIsInit)
            {
                CommitData();
            }
        }
    }
}
