/*
 * Drives a battle HUD widget with three skill slots, a vertical progress gauge and a lock overlay.
 * Start looks up the child objects once, and each public method calls Start first if mIsStart is
 * still false, so callers may use them before Unity runs Start. CommitData reads mData as a
 * BattleDirection to pick the layout and, on the left side, locks slots by user level. SetSkill
 * fills the slots, SetProgress fills the gauge (a value of 0 also resets the slots), and PlaySkill
 * runs the release animation, which ResetSkill later removes.
 */
using System;
using UnityEngine;


public class BattleLinkage : UIScriptBehaviour
{
    private UIPanel mProgressPanel;
    private UISprite mProgresBG;

    private GameObject mSkill1;
    private GameObject mSkill2;
    private GameObject mSkill3;
    private GameObject mFire;
    private UISprite mIcon1;
    private UISprite mIcon2;
    private UISprite mIcon3;
    private UISprite mText;

    private GameObject mProgressBar;
    private GameObject mPanel;
    private GameObject mLocker;
    private string mId1;
    private string mId2;
    private string mId3;
    private UILabel mLabel2;
    private UILabel mLabel3;
    /// <summary>
    /// Base depth for the four panels; it is kept so that it can be applied once the components
    /// have been found.
    /// </summary>
    private int mDepth;

    /// <summary>
    /// Becomes true only when Start finds every part, so the Depth setter does not touch null
    /// panels before then.
    /// </summary>
    private bool mIsInit = false;

    public EventDelegate.Callback onReset;

	protected override void Start () 
	{
        if (mIsStart) return;
        // finding components
        mProgressBar = UnityHelper.GetObject(transform, "ProgressBar");
        // Without a ProgressBar child, initialisation stops here and mIsInit stays false.
        if (mProgressBar == null) return;
        mPanel = UnityHelper.GetObject(transform, "Panel");
        mLocker = UnityHelper.GetObject(transform, "Locker");

        mProgressPanel = UnityHelper.Get<UIPanel>(mProgressBar, "Panel");
        mProgresBG = UnityHelper.GetSprite(mProgressBar, "Background");

        mSkill1 = UnityHelper.GetObject(mPanel, "Skill1");
        mSkill2 = UnityHelper.GetObject(mPanel, "Skill2");
        mSkill3 = UnityHelper.GetObject(mPanel, "Skill3");
        mFire = UnityHelper.GetObject(mPanel, "Fire");

        mIcon1 = UnityHelper.GetSprite(mSkill1, "Icon");
        mIcon2 = UnityHelper.GetSprite(mSkill2, "Icon");
        mIcon3 = UnityHelper.GetSprite(mSkill3, "Icon");

        mText = UnityHelper.GetSprite(mFire, "Sprite");

        mLabel2 = UnityHelper.GetLabel(mSkill2, "Label");
        mLabel3 = UnityHelper.GetLabel(mSkill3, "Label");

        // binding events
        UIEventListener.Get(mLocker).onClick = OnClickLocker;
        // All three slots share one handler, which tells them apart by GameObject name.
        UIEventListener.Get(mSkill1.gameObject).onClick = OnClickSkill;
        UIEventListener.Get(mSkill2.gameObject).onClick = OnClickSkill;
        UIEventListener.Get(mSkill3.gameObject).onClick = OnClickSkill;

        mIsInit = true;
        // Applies any Depth value that was set before the components existed.
        SetDepth();

        base.Start();
 	}

    protected override void CommitData()
    {
        BattleDirection direction = (BattleDirection)mData;
        if (direction == BattleDirection.Left)
        {
            mProgresBG.spriteName = "progress_bg";
            mProgresBG.transform.localPosition = Vector3.zero;
            transform.localPosition = new Vector3(284f, 256f, 0f);

            UserValue user = GlobalModel.GetUser();
            // Below level 26 nothing is locked. From 26 to 49 slots 2 and 3 are locked, from 50 to
            // 74 only slot 3 is locked, and from 75 up none are. For example, level 60 locks only
            // slot 3.
            if (user.level < 26)
                return;

            if (user.level < 50)
                SetCell(mSkill2, true);
            if (user.level < 75)
                SetCell(mSkill3, true);
        }
        else
        {
            mProgresBG.spriteName = "progress_bg2";
            mProgresBG.transform.localPosition = new Vector3(12f, 0, 0);
            transform.localPosition = new Vector3(-284f, -350f, 0);
        }
    }

    /// <summary>
    /// Switches a slot between its locked and normal sprite and shows its Label only when locked.
    /// OnClickSkill treats an active Label as meaning the slot is locked.
    /// </summary>
    private void SetCell(GameObject cell, bool locker)
    {
        UISprite sp = cell.GetComponent<UISprite>();
        sp.spriteName = locker ? "linkage_cell_locker" : "linkage_cell";
        GameObject label = UnityHelper.GetObject(cell, "Label");
        label.SetActive(locker);

        BattleDirection direction = (BattleDirection)mData;
        Vector3 v = label.transform.localPosition;
        // The label's x offset mirrors the left and right layouts.
        v.x = direction == BattleDirection.Left ? -10f : 15f;
        label.transform.localPosition = v;
    }

    private void OnClickLocker(GameObject go)
    {
        XmlOpenConditions xml = XmlModel.Get<XmlOpenConditions>("Linkage");
        if (xml != null)
        {
            LabelAlert.Show(xml.name + xml.point_out);
        }
    }

    private void OnClickSkill(GameObject go)
    {
        // Turns "Skill2" into "2". Slot 1 opens the popup whatever its id is, while slots 2 and 3
        // first check the lock and an empty id.
        string index = go.name.Replace("Skill", String.Empty);
        if (index == "1")
        {
            LinkageSettingPopup.Show(int.Parse(mId1), int.Parse(index));
        }
        else if (index == "2")
        {
            // An active label means SetCell locked this slot, so the click is ignored.
            if (!mLabel2.gameObject.activeSelf)
            {
                if (int.Parse(mId2) == 0)
                {
                    LabelAlert.Show("未裝備魔神技");
                }
                else
                {
                    LinkageSettingPopup.Show(int.Parse(mId2), int.Parse(index));
                }
            }
        }
        else if (index == "3")
        {
            if (!mLabel3.gameObject.activeSelf)
            {
                if (int.Parse(mId3) == 0)
                {
                    LabelAlert.Show("未裝備魔神技");
                }
                else
                {
                    LinkageSettingPopup.Show(int.Parse(mId3), int.Parse(index));
                }
            }
        }
    }

    /// <summary>
    /// An id of "0" marks an empty slot and hides its icon. With locker set, empty slots 2 and 3
    /// are locked. This method never unlocks a slot.
    /// </summary>
    public void SetSkill(string id1, string id2, string id3, bool locker = false)
    {
        if (!mIsStart) Start();

        mId1 = id1;
        mId2 = id2;
        mId3 = id3;

        mIcon1.gameObject.SetActive(id1 != "0");
        mIcon2.gameObject.SetActive(id2 != "0");
        mIcon3.gameObject.SetActive(id3 != "0");

        if (id1 != "0")
        {
            XmlLinkage xml = XmlModel.Get<XmlLinkage>(id1);
            mIcon1.spriteName = xml.icon_1;
        }

        if (id2 != "0")
        {
            XmlLinkage xml = XmlModel.Get<XmlLinkage>(id2);
            mIcon2.spriteName = xml.icon_1;
        }
        else if (locker)
        {
            SetCell(mSkill2, true);
        }

        if (id3 != "0")
        {
            XmlLinkage xml = XmlModel.Get<XmlLinkage>(id3);
            mIcon3.spriteName = xml.icon_1;
        }
        else if (locker)
        {
            SetCell(mSkill3, true);
        }
    }

    public void SetProgress(int value)
    {
        if (!mIsStart) Start();

        // A value of 0 clears any running effects before the gauge is redrawn.
        if (value == 0)
        {
            ResetSkill();
        }
        // A value of 200 fills the gauge. For example, 100 gives percent 0.5, a clip height of 59
        // and a centre of 29.5, so the region spans 0 to 59 and grows upward. Values of 200 or
        // more switch the text to the rage sprite.
        float percent = (float)(value) / 200f;
        Vector4 v = mProgressPanel.baseClipRegion;
        v.w = 116f * percent + 1f;
        v.y = v.w / 2f;
        mProgressPanel.baseClipRegion = v;
        mText.spriteName = percent >= 1f ? "linkage_rage" : "linkage_skill";
    }

    public void PlaySkill(float speed, int index, EventDelegate.Callback onFinish)
    {
        if (!mIsStart) Start();

        GameObject skill = null;
        // Any index other than 1 or 2 falls through to slot 3.
        if (index == 1) 
            skill = mSkill1;
        else if (index == 2) 
            skill = mSkill2;
        else
            skill = mSkill3;

        UISprite sp1 = skill.GetComponent<UISprite>();
        UISprite sp2 = UnityHelper.GetSprite(skill, "Icon");
        // Raises the slot and its icon by 20 so the animation draws above the neighbouring slots.
        // The finish callback removes the same amount.
        sp1.depth += 20;
        sp2.depth += 20;

        string path = AssetURI.GetUIEffectsPath("LinkageEffect");
        UIAtlas atlas = AssetManager.Load<UIAtlas>(path);
        UISprite effect = NGUITools.AddSprite(skill, atlas, "release_0000000");
        effect.depth = sp2.depth + 3;
        effect.transform.localPosition = new Vector3(4f, -5f, 0f);
        UIAnimation animation = effect.gameObject.AddComponent<UIAnimation>();
        animation.loop = false;
        // The frame rate scales with speed, so a speed of 2 plays at 32 frames per second.
        animation.framerate = (int)(16 * speed);
        animation.prefix = "release_";
        animation.pixelSnap = true;
        animation.RebuildSpriteList();
        // At frame 10 the one-shot release frames give way to a looping track animation, and a
        // copy of the icon is sent spinning outward.
        animation.AddEvent(10, delegate ()
        {
            animation.transform.localPosition = Vector3.zero;            
            animation.loop = true;
            animation.prefix = "track_";
            animation.RebuildSpriteList();
            animation.ResetToBeginning();

            // The clone is created under the slot, and the original icon stays in place.
            GameObject clone = GameObject.Instantiate(sp2.gameObject) as GameObject;
            clone.transform.parent = skill.transform;
            clone.transform.localPosition = sp2.transform.localPosition;
            clone.transform.localScale = sp2.transform.localScale;
            // The spin, move, fade and scale tweens all last 0.6 / speed seconds. The spin is -720
            // degrees, which is two full turns.
            TweenRotation tr = UITweener.Begin<TweenRotation>(clone, 0.6f / speed);
            tr.from = new Vector3(0f, 0f, 0f);
            tr.to = new Vector3(0f, 0f, -720f);
            // Registered as one-shot. It restores the depths and then notifies the caller. The
            // looping effect sprite is kept, and ResetSkill destroys it later.
            EventDelegate.Add(tr.onFinished, delegate() {                
                GameObject.Destroy(clone);
                sp1.depth -= 20;
                sp2.depth -= 20;
                effect.depth -= 20;
                if (onFinish != null) onFinish();
            }, true);
            // Finds the world origin in the slot's local space, so the clone flies toward that
            // point.
            Vector3 pos = skill.transform.InverseTransformPoint(Vector3.zero);
            TweenPosition tp = TweenPosition.Begin(clone, 0.6f / speed, pos);
            tp.method = UITweener.Method.EaseOut;
            TweenAlpha.Begin(clone, 0.6f / speed, 0.5f);
            TweenScale.Begin(clone, 0.6f / speed, new Vector3(5f, 5f, 1f));
        });

        animation.Play();
    }

    /// <summary>
    /// Puts each slot back at x = 0 and destroys the first UIAnimation object found under it, which
    /// is the effect that PlaySkill added. It then raises onReset.
    /// </summary>
    public void ResetSkill()
    {
        Vector3 pos = mSkill1.transform.localPosition;
        pos.x = 0f;
        mSkill1.transform.localPosition = pos;
        UIAnimation anim = mSkill1.GetComponentInChildren<UIAnimation>();
        if (anim != null)
        {
            GameObject.Destroy(anim.gameObject);
        }

        pos = mSkill2.transform.localPosition;
        pos.x = 0f;
        mSkill2.transform.localPosition = pos;
        anim = mSkill2.GetComponentInChildren<UIAnimation>();
        if (anim != null)
        {
            GameObject.Destroy(anim.gameObject);
        }

        pos = mSkill3.transform.localPosition;
        pos.x = 0f;
        mSkill3.transform.localPosition = pos;
        anim = mSkill3.GetComponentInChildren<UIAnimation>();
        if (anim != null)
        {
            GameObject.Destroy(anim.gameObject);
        }

        if (onReset != null)
        {
            onReset();
        }

    }

    /// <summary>
    /// Shows only the locker overlay. Clicking it reports the "Linkage" opening condition.
    /// </summary>
    public void Lock()
    {
        if (!mIsStart) Start();

        mLocker.SetActive(true);
        mProgressBar.SetActive(false);
        mPanel.SetActive(false);
    }

    /// <summary>
    /// Write-only. Before initialisation the value is only stored, and Start applies it later.
    /// </summary>
    public int Depth
    {
        set
        {
            mDepth = value;
            if (mIsInit)
            {
                SetDepth();
            }
        }
    }

    private void SetDepth()
    {
        // Panels are stacked from the root upward, so the locker at +3 covers the skills at +2,
        // which cover the gauge at +1.
        gameObject.GetComponent<UIPanel>().depth = mDepth;
        mProgressPanel.depth = mDepth + 1;
        mPanel.GetComponent<UIPanel>().depth = mDepth + 2;
        mLocker.GetComponent<UIPanel>().depth = mDepth + 3;
    }
}
