/*
 * Shows the summed dao heng stat bonuses of one hero beside a scrollable list of single bonuses,
 * and the arrow buttons slide the two between views. Data may be set before or after Start: the
 * setter redraws only once mIsInit is true, and Start redraws if data is already present. Each
 * redraw resets the layout and then recomputes the stats. Slides report "OnStartTween" and
 * "OnEndTween" to the optional Handler. DaoHengModel.IsRolling blocks the right arrow while it is
 * set, and Reset clears it.
 */
using System.Collections.Generic;
using UnityEngine;
public class DaohengNatureCanvas : Controller
{
    private UISprite mSprLArrow;
    private UISprite mSprRArrow;
    private GameObject mGoBaseAttributeSum;
    private UIPanel mGoNaturePanel;
    private UIListScrollView mListNature;
    private UILabel[] mLabels;
    private UILabel mLblNatureDesc;
    private HeroValue mData;
    private bool mIsInit;
    private DaoHengModel mModel;
    private TypeEventHandler mHandler;
    protected override void Start()
    {
        mModel = ModelManager.GetModel<DaoHengModel>();
        mSprLArrow = UnityHelper.GetSprite(base.transform, "LArrow");
        mSprRArrow = UnityHelper.GetSprite(base.transform, "RArrow");
        mLblNatureDesc = UnityHelper.GetLabel(base.transform, "LabelDesc");
        mGoBaseAttributeSum = UnityHelper.GetObject(base.transform, "BaseAttributeSum");
        mGoNaturePanel = UnityHelper.Get<UIPanel>(base.transform, "NaturePanel");
        mListNature = mGoNaturePanel.GetComponent<UIListScrollView>();
        mLabels = mGoBaseAttributeSum.GetComponentsInChildren<UILabel>();
        UIEventListener.Get(mSprLArrow.gameObject).onClick = OnClickLArrow;
        UIEventListener.Get(mSprRArrow.gameObject).onClick = OnClickRArrow;
        mIsInit = true;
        if (mData != null)
        {
            CommitData();
        }
        base.Start();
    }

    public TypeEventHandler Handler
    {
        get { return mHandler; }
        set { mHandler = value; }
    }

    private void CommitData()
    {
        Reset();
        UpdateAttribute(mData);
    }

    private void OnClickLArrow(GameObject go)
    {
        mSprLArrow.gameObject.SetActive(false);
        mSprRArrow.gameObject.SetActive(true);
        // Sliding back moves the list to x=-127 and the stat block to x=100, keeping each y; both
        // tweens take 0.5 s.
        TweenPosition _tpList = TweenPosition.Begin(mGoNaturePanel.gameObject, 0.5f, new Vector3(-127f, mGoNaturePanel.transform.localPosition.y));
        TweenPosition _tpAttributeSum = TweenPosition.Begin(mGoBaseAttributeSum.gameObject, 0.5f, new Vector3(100f, mGoBaseAttributeSum.transform.localPosition.y));
        mLblNatureDesc.text = XmlModel.Get<XmlHero>(mData.hero_id).name + "的屬性加成";
        mLblNatureDesc.MakePixelPerfect();
        if (mHandler != null)
        {
            mHandler("OnStartTween", null);
        }
        // OnEndTween is sent when the stat block's tween ends, not the list's.
        EventDelegate.Add(_tpAttributeSum.onFinished, () =>
        {
            if (mHandler != null)
            {
                mHandler("OnEndTween", null);
            }
        });
    }

    public void Reset()
    {
        // Restores the starting positions and clip offset, so every redraw begins from the list
        // view with only the right arrow shown.
        mGoNaturePanel.clipOffset = new Vector2(0f, 5f);
        mSprLArrow.gameObject.SetActive(false);
        mSprRArrow.gameObject.SetActive(true);
        mGoNaturePanel.transform.localPosition = new Vector3(-139f, 281f);
        mGoBaseAttributeSum.transform.localPosition = new Vector3(100f, 228f);
        mLblNatureDesc.text = XmlModel.Get<XmlHero>(mData.hero_id).name + "的屬性加成";
        mLblNatureDesc.MakePixelPerfect();
        if (mHandler != null)
        {
            mHandler("OnEndTween", null);
        }
        mModel.IsRolling = false;
    }

    private void OnClickRArrow(GameObject go)
    {
        // While IsRolling is set, the right arrow does nothing; in this class only Reset clears
        // the flag.
        if (mModel.IsRolling)
        {
            return;
        }
        mSprLArrow.gameObject.SetActive(true);
        mSprRArrow.gameObject.SetActive(false);
        TweenPosition _tpList = TweenPosition.Begin(mGoNaturePanel.gameObject, 0.5f, new Vector3(117f, mGoNaturePanel.transform.localPosition.y));
        TweenPosition _tpAttributeSum = TweenPosition.Begin(mGoBaseAttributeSum.gameObject, 0.5f, new Vector3(-172f, mGoBaseAttributeSum.transform.localPosition.y));
        if (mHandler != null)
        {
            mHandler("OnStartTween", null);
        }
        EventDelegate.Add(_tpAttributeSum.onFinished, () =>
        {
            if (mHandler != null)
            {
                mHandler("OnEndTween", null);
            }
        });
        mLblNatureDesc.text = "加成總屬性";
        mLblNatureDesc.MakePixelPerfect();
    }
    public void UpdateAttribute(HeroValue val)
    {
        mData = val;
        // Every key read below is seeded with 0 first, so CalculateDaohengAttribute can add into
        // them and the lookups below cannot miss a key.
        Dictionary<int, float> _args = new Dictionary<int, float>();
        _args.Add(1, 0);
        _args.Add(2, 0);
        _args.Add(5, 0);
        _args.Add(6, 0);
        _args.Add(7, 0);
        _args.Add(11, 0);
        _args.Add(12, 0);
        _args.Add(15, 0);
        _args.Add(16, 0);
        _args.Add(17, 0);
        HeroHelper.CalculateDaohengAttribute(mData, _args);
        AttributeValue _av = new AttributeValue();
        // Flat bonuses are added first: key 1 goes into hp and key 2 into damage. Key 5 goes into
        // both defences, with key 6 added for physical and key 7 for magic.
        _av.hp += _args[1];
        _av.damage += _args[2];
        _av.phyDefend += _args[5] + _args[6];
        _av.magDefend += _args[5] + _args[7];

        // Percentage keys then scale the flat totals. For example, hp 100 with key 11 at 0.2 gives
        // 120. Physical defence from keys 5=10 and 6=20, with keys 15 and 16 at 0.1 each, gives 30
        // × 1.2 = 36.
        _av.hp = _av.hp * (1 + _args[11]);
        _av.damage = _av.damage * (1f + _args[12]);
        _av.phyDefend = _av.phyDefend * (1f + (_args[15]) + (_args[16]));
        _av.magDefend = _av.magDefend * (1f + (_args[15]) + (_args[17]));

        // Labels pair up by child order. Odd indexes 1, 3, 5 and 7 get a stat name, and the even
        // index before each gets its "+value". Any further labels are emptied.
        for (int i = 0; i < mLabels.Length; i++)
        {
            mLabels[i].color = ColorConfig.Orange;
            mLabels[i].text = i == 1 ? "生命: " : i == 3 ? "攻擊: " : i == 5 ? "物防: " : i == 7 ? "法防: " : string.Empty;
            mLabels[i].text += i == 0 ? "+" + _av.hp : i == 2 ? "+" + _av.damage : i == 4 ? "+" + _av.phyDefend : i == 6 ? "+" + _av.magDefend : string.Empty;
        }
    }
    public HeroValue Data
    {
        get { return mData; }
        set
        {
            mData = value;
            if (mIsInit)
            {
                CommitData();
            }
        }
    }
}
