/*
 * Runs the scripted tutorial as a chain of numbered step methods named "Action" plus a number,
 * each found by reflection. The shared `GuideModel.Step` field picks the next method, and each
 * step ends by starting the next one: directly, after a delay, on a click, or when a battle or UI
 * event fires. The overlay, arrow, talker and popup children highlight a target and wait for the
 * player. Some steps first record a save point from a fixed step table. Resuming at a nonzero step
 * on start lets an interrupted guide carry on.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;
using ALRITRA.Plugins;
using WP.Plugins;

public partial class GuideController : Controller {

    /// <summary>
    /// Scratch direction vector that many highlight methods overwrite just before passing it to
    /// `Show`. Vector3 is a struct, so the callee gets a copy, and reusing it between calls does
    /// not change an earlier arrow.
    /// </summary>
    private static Vector3 HELPER = new Vector3();
    private static Vector3 ZERO = Vector3.zero;
    /// <summary>
    /// Static table from step number to save-point ID. It is built once and shared by every
    /// instance.
    /// </summary>
    private static Dictionary<int, int> SavePoint;

    private AudioSource mSound;
    private BoxCollider mCollider;
    private GuideOverlay mOverlay;
	private GuideArrow mArrow;
	private GuideTalker mTalker;
    private GuidePopup mPopup;
	private GuideAnimation mAnimation;
	private VoidEventHandler mOnClick;
	private Type mType;
    private GuideModel mModel;
    private UserValue mUser;
    /// <summary>
    /// Number of pending `AddClick` registrations. `OnClick` keeps `mOnClick` until this count
    /// falls to zero.
    /// </summary>
    private int mEventCount;
    private BattleController mBattleController;
    private BattleModel mBattleModel;

    /// <summary>
    /// The child lookups and observer registration must run before `NextAction`, because step
    /// methods use these fields. The collider starts disabled so no click advances the guide before
    /// a step enables it.
    /// </summary>
    protected override void Start()
    {
        mIsCorss = false;
        mSound = this.GetComponent<AudioSource>();
        mCollider = this.GetComponent<BoxCollider>();
        mOverlay = UnityHelper.Get<GuideOverlay>(transform, "Overlay");
        mArrow = UnityHelper.Get<GuideArrow>(transform, "Arrow");
        mTalker = UnityHelper.Get<GuideTalker>(transform, "Talker");
        mPopup = UnityHelper.Get<GuidePopup>(transform, "Popup");
        mAnimation = UnityHelper.Get<GuideAnimation>(transform, "Animation");
        mCollider.enabled = false;
        InitSavePoint();
		mType = GetType();
		mUser = GlobalModel.GetUser();
        mModel = ModelManager.GetModel<GuideModel>();
        mModel.AddObserver("ExecuteAction", OnNextAction);
        mModel.AddObserver("DestroyGuide", OnDestroyGuide);

        // Step 0 means no guide is running. Any other value resumes at that step, for example one
        // restored by a save point.
        if (mModel.Step != 0)
        {
            NextAction();
        }
    }

    private void OnDestroyGuide(object data)
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Resets the shared step to 0 so a later `Start` does not resume this guide. It also
    /// unregisters both observers so the model does not call back into a destroyed object.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.Step = 0;
            mModel.RemoveObserver("ExecuteAction", OnNextAction);
            mModel.RemoveObserver("DestroyGuide", OnDestroyGuide);
        }
        base.OnDestroy();
    }

    /// <summary>
    /// The table is filled only while the static is still null, so later instances reuse it. When
    /// `NextAction` reaches a key, for example Step 9023, it calls `DoSavePoint(1003)` before
    /// running `Action9023`.
    /// </summary>
    private void InitSavePoint()
    {
        if (SavePoint == null)
        {
            SavePoint = new Dictionary<int, int>();

            SavePoint[9005] = 1002;
            SavePoint[9023] = 1003;
            SavePoint[9039] = 1004;
            SavePoint[10005] = 1005;
            SavePoint[10013] = 1006;
            SavePoint[10020] = 1007;
            SavePoint[11007] = 1008;
            SavePoint[12003] = 1009;
            SavePoint[12016] = 1010;
            SavePoint[13006] = 1011;
            SavePoint[14002] = 1012;
            SavePoint[15004] = 1013;
            SavePoint[15018] = 1014;
            SavePoint[17007] = 1015;
            SavePoint[18011] = 1016;
            SavePoint[19003] = 1017;
            SavePoint[20004] = 1018;
            SavePoint[20022] = 1019;
            SavePoint[21000] = 1020;
        }
    }

    /// <summary>
    /// Runs the registered click handler. Each call uses up one `AddClick` registration. Once the
    /// count reaches zero the handler is cleared, so later clicks do nothing. The count is floored
    /// at 0, so it never goes negative.
    /// </summary>
    private void OnClick()
	{
		if (mOnClick != null)
		{
			mOnClick();
			if(--mEventCount <= 0)
			{
				mEventCount = 0;
				mOnClick = null;
			}
		}
	}

    private void OnNextAction(object data)
    {
        NextAction();
    }

    /// <summary>
    /// Moves to any step directly. Setting `Step` before `NextAction` makes that exact method run
    /// next, for example `JumpAction(9007)` runs `Action9007`.
    /// </summary>
    private void JumpAction(int step)
    {
        mModel.Step = step;
        NextAction();
    }

    /// <summary>
    /// Makes the guide's collider clickable and stores the handler. A second call before a click
    /// replaces the handler but raises the count to 2, so the new handler then runs on two clicks.
    /// </summary>
    private void AddClick(VoidEventHandler handler)
    {
        mCollider.enabled = true;
        mOnClick = handler;
        mEventCount++;
    }

    /// <summary>
    /// Subtracts 2 because `Step` already points past the running step. While `Action9012` runs,
    /// `Step` is 9013, and 9013 − 2 = 9011 reruns `Action9011`.
    /// </summary>
    private void BackAction()
    {
        mModel.Step -= 2;
        NextAction();
    }

    /// <summary>
    /// Central dispatcher that every path through the guide returns to. It records any save point
    /// for the current step, finds the matching "Action" method by reflection, advances `Step`,
    /// then invokes the method.
    /// </summary>
    private void NextAction()
	{
        try
        {
            if (SavePoint.ContainsKey(mModel.Step))
            {
                mModel.DoSavePoint(SavePoint[mModel.Step]);
            }

            MethodInfo action = Helper.GetMethod(mType, "Action" + mModel.Step);
            // The increment comes before the invoke. Inside a step method `Step` already names the
            // following step, so `NextAction` calls made there, directly or from callbacks, move
            // forward. `JumpAction` and `BackAction` also depend on this.
            mModel.Step++;
            action.Invoke(this, null);
        }
        catch
        {
            // Any exception while finding or running the step lands here. Debug builds report the
            // failed step, which is `Step - 1` because of the earlier increment. Other builds hide
            // the connect alert, stop the socket and show a message whose callback returns to the
            // login screen.
            if (Config.IsDebugVersion)
            {
                Alert.Show("Guide step: " + (mModel.Step - 1) + " exception!");
            }
            else
            {
                ConnectAlert.Hide();
                SocketManager.GetInstance().Stop(false);
                Alert.Show("主人您的網路狀態不穩定\n網路連線已斷開，請嘗試重新連線。", "提示", 1, null, delegate(uint detail)
                {
                    GameManager.GetInstance().RetrunLogin();
                });
            }
        }
	}

    /// <summary>
    /// The width and height come from the NGUI widget bounds of the transform. The x and y come
    /// from the transform's own position converted into this object's local space. The rect
    /// therefore starts at the object's origin, not at the lower corner of its bounds.
    /// </summary>
    private Rect CalculateBounds(Transform trans)
    {
        Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(trans);
        Vector3 pos = GetLocalPosition(trans.position);
        
        return new Rect(pos.x, pos.y, bound.size.x, bound.size.y);
    }

    private GameObject GetModuleObject(string node)
    {
        return UnityHelper.GetObject(ModuleManager.Parent, node);
    }

    private GameObject GetRootObject(string node)
    {
        return UnityHelper.GetObject(UIRoot.list[0].gameObject, node);
    }

    private Vector3 GetLocalPosition(Vector3 world)
    {
        return this.transform.InverseTransformPoint(world); ;
    }

    /// <summary>
    /// Converts a point local to `trans` into world space, then into this object's local space.
    /// This puts it in the same coordinates the overlay and arrow use.
    /// </summary>
    private Vector3 GetLocalPosition(Transform trans, Vector3 pos)
    {
        var world = trans.TransformPoint(pos);
        return GetLocalPosition(world);
    }

	/// <summary>
	/// Highlights a GameObject: it computes its rect, applies the optional offsets, and shows the
	/// overlay and arrow on the adjusted rect. It disables the guide collider so clicks reach the
	/// target instead.
	/// </summary>
	private void ShowGuideObject(GameObject go, Vector3 direction, float distance = 0, float xOffset = 0, float yOffset = 0, float wOffset = 0, float hOffset = 0)
    {
        Rect rect = CalculateBounds(go.transform);

        rect.x += xOffset;
        rect.y += yOffset;
        rect.width += wOffset;
        rect.height += hOffset;

        mOverlay.Show(rect);
        mArrow.Show(rect, direction, distance);
        mCollider.enabled = false;
    }

    /// <summary>
    /// One-shot click handler attached to highlighted list items. It turns dragging back on for the
    /// item, unsubscribes itself so later clicks on the same item do not advance the guide, then
    /// runs the next step. A null object is ignored without advancing.
    /// </summary>
    private void ClickRender(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        UIDragScrollView drag = go.GetComponent<UIDragScrollView>();
        if (drag != null)
        {
            drag.enabled = true;
        }
        UIEventListener.Get(go).onClick -= ClickRender;
        NextAction();
    }

    /// <summary>
    /// Clears the current highlight and turns the guide's collider on during the wait. It then runs
    /// the next step after `delay` seconds.
    /// </summary>
    private void DelayCallNext(float delay)
    {
        mOverlay.Hide();
        mArrow.Hide();
        mCollider.enabled = true;
        UIDelayCall.Begin(this.gameObject, delay, NextAction);
    }

    /// <summary>
    /// Looks up the "Battle" controller under the first UI root only on first use and caches it for
    /// later steps.
    /// </summary>
    private BattleController GetBattleController()
    {
        if (mBattleController == null)
        {
            mBattleController = UnityHelper.Get<BattleController>(UIRoot.list[0].gameObject, "Battle");
        }
        return mBattleController;
    }

    private BattleModel GetBattleModel()
    {
        if (mBattleModel == null)
        {
            mBattleModel = ModelManager.GetModel<BattleModel>();
        }
        return mBattleModel;
    }

    /// <summary>
    /// Spawns the cards listed in one teach record, then schedules the next step. The record's
    /// `maleorfe` picks a member list: 0 always uses the male list, 1 uses it only when the user's
    /// `sex` is 1, and any other case uses the female list. Entries are separated by '|', and their
    /// fields by ','.
    /// </summary>
    private void CreateBattleCard(int teachID, bool isBoss = false)
    {
        BattleController battle = GetBattleController();
        XmlTeach xml = XmlModel.Get<XmlTeach>(teachID);
        string[] members;

        if (xml.maleorfe == 0 || (xml.maleorfe == 1 && mUser.sex == 1))
        {
            members = xml.card_join_m.Split('|');
        }
        else
        {
            members = xml.card_join_fe.Split('|');
        }

        // The first field of `card_join` picks the spawn mode and the wait. Empty gives
        // `CreateCard` mode 2 with 0.8 s. "2" gives effect cards with 1.2 s. "1" gives mode 1 with
        // 1.2 s. "3" gives mode 3 with 0.5 s. Any other number passes through as the mode with no
        // wait.
        string[] effect = xml.card_join.Split(',');

        for (int i = 0; i < members.Length; i++)
        {
            string[] data = members[i].Split(',');

            // Entries need at least five fields: side, position and hero ID are read from indexes
            // 0, 1 and 4. Shorter entries, such as an empty piece after a trailing '|', are
            // skipped.
            if (data.Length < 5)
            {
                continue;
            }

            BattleDirection direction = (data[0] == "we") ? BattleDirection.Friend : BattleDirection.Enemy;

            BattleArmyValue value = new BattleArmyValue();
            XmlHero heroXml = XmlModel.Get<XmlHero>(data[4]);
            value.hero_id = int.Parse(data[4]);
            value.pos = int.Parse(data[1]);
            // A card gets boss treatment when the hero record's `show_cardbox` is 1 or when the
            // caller forces it with `isBoss`.
            value.isBoss = (heroXml.show_cardbox == 1) || isBoss;

            string name = string.Empty;
            // Cards for these two hero IDs show the player's nickname. All others pass an empty
            // name.
            if (value.hero_id == 15209 || value.hero_id == 15210)
            {
                name = GlobalModel.GetUser().nickname;
            }

            if (effect[0] == string.Empty)
            {
                battle.CreateCard(value, direction, 2, name);
            }
            else if (effect[0] == "2")
            {
                battle.CreateEffectCard(value, direction, name);
            }
            else
            {
                battle.CreateCard(value, direction, int.Parse(effect[0]), name);
            }
        }

        float delay = 0;
        if (effect[0] == string.Empty)
        {
            delay = 0.8f;
        }
        else if (effect[0] == "3")
        {
            delay = 0.5f;
        }
        else if (effect[0] == "1" || effect[0] == "2")
        {
            delay = 1.2f;
        }

        // An optional sound needs both a name in field 1 and a number in field 2. For example,
        // "3,name,0.5" spawns mode-3 cards, plays "name" with 0.5, and advances after 0.5 s.
        if (effect.Length > 2)
        {
            AudioManager.GetInstance().PlaySound(effect[1], float.Parse(effect[2]));
        }

        DelayCallNext(delay);
    }

    /// <summary>
    /// Removes the cards listed in a teach record, chosen by the same gender rule and parsing as
    /// `CreateBattleCard`. Only side and position are used. It then advances after 0.8 s.
    /// </summary>
    private void DeleteBattleCard(int teachID)
    {
        BattleController battle = GetBattleController();
        XmlTeach xml = XmlModel.Get<XmlTeach>(teachID);
        string[] members;

        if (xml.maleorfe == 0 || (xml.maleorfe == 1 && mUser.sex == 1))
        {
            members = xml.card_join_m.Split('|');
        }
        else
        {
            members = xml.card_join_fe.Split('|');
        }

        for (int i = 0; i < members.Length; i++)
        {
            string[] data = members[i].Split(',');

            if (data.Length < 5)
            {
                continue;
            }

            BattleDirection direction = (data[0] == "we") ? BattleDirection.Friend : BattleDirection.Enemy;

            battle.RemoveCard(int.Parse(data[1]), direction);
        }

        DelayCallNext(0.8f);
    }

    /// <summary>
    /// Shows one dialogue line from a teach record. A missing record skips straight to the next
    /// step. Otherwise the step does not advance here: `ShowTalker` registers `NextAction` as a
    /// click handler, so the guide waits for a tap.
    /// </summary>
    private void CreateTalker(int teachID)
    {
        XmlTeach xml = XmlModel.Get<XmlTeach>(teachID);

        if (xml == null)
        {
            NextAction();
            return;
        }

        string[] members;
        string sound;

        if (xml.maleorfe == 0 || (xml.maleorfe == 1 && mUser.sex == 1))
        {
            members = xml.dialogue_m.Split(',');
            sound = xml.dialogue_m_mp3;
        }
        else
        {
            members = xml.dialogue_fe.Split(',');
            sound = xml.dialogue_fe_mp3;
        }
		
		// The dialogue field is "side,nameFlag,heroID". "L" places the talker left, and anything
		// else right. A flag of "0" shows the player's nickname. Any other flag leaves the name
		// empty, so `ShowTalker` falls back to the hero's name.
		int heroID = int.Parse(members[2]);
		string name = (members[1] == "0") ? mUser.nickname : string.Empty;
		GuideTalker.Type type = (members[0] == "L") ? GuideTalker.Type.Left : GuideTalker.Type.Right;

        ShowTalker(heroID, name, xml.dialogue, type, xml.shake == 1, xml.dark == 1);
        PlaySound(sound);
	}

	/// <summary>
	/// Closes a talker shown by `ShowTalker` and stops its voice line. It disables the collider so
	/// no click advances a step.
	/// </summary>
	private void HideTalker()
	{
        mSound.Stop();
		mTalker.Hide();
		mOverlay.Hide();
        mCollider.enabled = false;
    }

    /// <summary>
    /// Does nothing when sound is switched off, so a clip already playing keeps going. A null or
    /// empty name stops the current clip. Otherwise it loads the clip from the "Guide" audio path
    /// and plays it from the start.
    /// </summary>
    private void PlaySound(string name)
    {
        if (!AudioManager.GetInstance().IsSound)
        {
            return;
        }

        if (name == null || name == string.Empty)
        {
            mSound.Stop();
            return;
        }

        string path = AssetURI.GetAudioPath("Guide", name);
        AudioClip clip = AssetManager.Load<AudioClip>(path);
        mSound.clip = clip;
        mSound.time = 0;
        mSound.Play();
    }

    /// <summary>
    /// Places an instance of the named prefab at this object's origin with depth 10 and plays its
    /// "GuideText" animation. The instance is destroyed, and the next step run, half a second after
    /// the clip length.
    /// </summary>
    private void ShowText(string name)
    {
        GameObject go = Load(name);
        go = Instantiate(go) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        UISprite sprite = go.GetComponent<UISprite>();
        sprite.depth = 10;

        Animation animation = go.GetComponent<Animation>();
        AnimationState state = animation["GuideText"];

        UpdateManager.GetInstance().DelayCall(delegate()
        {
            Destroy(go);
            NextAction();
        }, state.length + 0.5f);

        animation.Play("GuideText");
        animation.enabled = true;
    }

    /// <summary>
    /// When no name is given, the hero record's name is used. A missing hero record gives an empty
    /// image. The overlay is shown with an empty rect, and one click on the guide advances the
    /// step.
    /// </summary>
    private void ShowTalker(int heroID, string name, string msg, GuideTalker.Type type, bool shake, bool dark)
    {
        XmlHero xml = XmlModel.Get<XmlHero>(heroID);

        if(name == string.Empty && xml != null)
        {
            name = xml.name;
        }

        string img = (xml != null) ? xml.body_img : string.Empty;

        mTalker.Show(img, name, msg, type, shake, dark);
        mOverlay.Show(new Rect());
        AddClick(NextAction);
    }

    /// <summary>
    /// Highlights a city button with the arrow pointing down, one rect height away. The third
    /// argument `true` to `EventDelegate.Add` makes the handler one-shot in NGUI. Pressing the
    /// button clears the highlight and runs the next step once.
    /// </summary>
    private void ShowNavigation(string node)
    {
        GameObject go = UnityHelper.GetObject(ModuleManager.City, node);

        Rect rect = CalculateBounds(go.transform);

        HELPER.Set(0, 0, 0);
        mOverlay.Show(rect, HELPER, ZERO);
        HELPER.Set(0, -1, 0);
        mArrow.Show(rect, HELPER, rect.height);
        mCollider.enabled = false;

        UIButton button = go.GetComponent<UIButton>();

        EventDelegate.Add(button.onClick, delegate()
        {
            mCollider.enabled = true;
            mOverlay.Hide();
            mArrow.Hide();
            NextAction();
        }, true);
    }

    /// <summary>
    /// Highlights the dungeon list item at `index` after `delay` seconds. If enough items already
    /// exist it schedules this now. Otherwise it waits for the list's `onValidate`, which clears
    /// itself so it fires only once.
    /// </summary>
    private void ShowDungeon(int index, float delay = 0.6f)
    {
        GameObject go = GetModuleObject("Dungeon/ScrollView/ListContent");
        UIListContent content = go.GetComponent<UIListContent>();
        UIItemRenderer[] itemRender = go.GetComponentsInChildren<UIItemRenderer>();

        VoidEventHandler highlightSprite = delegate()
        {
            // Fetches the renderers again because the list may have been rebuilt since the first
            // lookup. The rect is moved down by half its height before the overlay and an upward
            // arrow 120 units away are shown.
            itemRender = go.GetComponentsInChildren<UIItemRenderer>();
            Rect rect = CalculateBounds(itemRender[index].transform);
            UIDragScrollView drag = itemRender[index].GetComponent<UIDragScrollView>();

            rect.y -= rect.height / 2;

            mOverlay.Show(rect);
            HELPER.Set(0, 1, 0);
            mArrow.Show(rect, HELPER, 120);
            mCollider.enabled = false;
            drag.enabled = false;

            UIEventListener.Get(itemRender[index].gameObject).onClick += ClickRender;
        };
        // Blocks clicks on the guide while waiting. The highlight delegate turns the collider off
        // again.
        mCollider.enabled = true;
        if (itemRender != null && itemRender.Length > index)
        {
			UpdateManager.GetInstance().DelayCall(highlightSprite, delay);
        }
        else
        {
            content.onValidate = delegate()
            {
                content.onValidate = null;
				UpdateManager.GetInstance().DelayCall(highlightSprite, delay);
            };
        }
    }

    /// <summary>
    /// Same wait-or-run pattern as `ShowDungeon`, but for map nodes and with no delay. The
    /// highlight uses a fixed 165×160 rect nudged by (−8, +10) from the node's origin. The arrow
    /// points along +x, 100 units away.
    /// </summary>
    private void ShowDungeonNode(int index)
    {
        GameObject map = GetModuleObject("Dungeon/DungeonMap(Clone)");
        DungeonMapController dungeon = map.GetComponent<DungeonMapController>();
        CpointSprite[] itemRender = map.GetComponentsInChildren<CpointSprite>();

        VoidEventHandler highlightSprite = delegate()
        {
            itemRender = map.GetComponentsInChildren<CpointSprite>();
            UIDragScrollView drag = itemRender[index].GetComponent<UIDragScrollView>();
            Rect rect = CalculateBounds(itemRender[index].transform);
            rect.x -= 8;
            rect.y += 10;
            rect.width = 165;
            rect.height = 160;

            mOverlay.Show(rect);
            HELPER.Set(1, 0, 0);
            mArrow.Show(rect, HELPER, 100);
            mCollider.enabled = false;
            drag.enabled = false;

            UIEventListener.Get(itemRender[index].gameObject).onClick += ClickRender;
        };
        mCollider.enabled = true;
        if (itemRender != null && itemRender.Length > index)
        {
            highlightSprite();
        }
        else
        {
            dungeon.onValidate = delegate()
            {
                dungeon.onValidate = null;
                highlightSprite();
            };
        }
    }

    /// <summary>
    /// Highlights the Fight button of the node-fight panel for `index`, found by path. The button's
    /// one-shot click runs the next step.
    /// </summary>
    private void ShowDungeonNodeFight(int index)
    {
        GameObject go = GetModuleObject("Dungeon/DungeonMap(Clone)/DungeonFightSelect(Clone)/NodeFightSelect/" + index + "/Fight");
        UIButton button = go.GetComponent<UIButton>();
        Rect rect = CalculateBounds(go.transform);
        rect.x -= 4;
        rect.y -= 2;

        mOverlay.Show(rect);
        HELPER.Set(1, 0, 0);
        mArrow.Show(rect, HELPER, 90);
        EventDelegate.Add(button.onClick, NextAction, true);
    }

    /// <summary>
    /// Highlights a formation head entry. It runs at once if the entry already exists, or waits
    /// once for the list's `onValidate`. Dragging is disabled on the entry and `ClickRender` is
    /// hooked, so a click restores dragging and advances.
    /// </summary>
    private void ShowFormationHead(int index)
    {
        GameObject go = GetModuleObject("Formation/Lineup/HeadPanel/ScrollView/ListContent");
        UIFormationHeadRenderer[] itemRender = go.GetComponentsInChildren<UIFormationHeadRenderer>();

        VoidEventHandler validate = delegate()
        {
            itemRender = go.GetComponentsInChildren<UIFormationHeadRenderer>();
            UIDragScrollView drage = itemRender[index].GetComponent<UIDragScrollView>();
            Rect rect = CalculateBounds(itemRender[index].transform);

            mOverlay.Show(rect);
            HELPER.Set(0, 1, 0);
            mArrow.Show(rect, HELPER, 100);
            mCollider.enabled = false;
            drage.enabled = false;
            UIEventListener.Get(itemRender[index].gameObject).onClick += ClickRender;
        };

        if (index < itemRender.Length)
        {
            validate();
        }
        else
        {
            UIListContent content = go.GetComponent<UIListContent>();
            content.onValidate = delegate()
            {
                content.onValidate = null;
                validate();
            };
        }
    }

    /// <summary>
    /// Polls every 0.1 s until the body renderer at `index` exists. It then hides the two attribute
    /// buttons and highlights a fixed 300×360 rect at the renderer with a +x arrow.
    /// </summary>
    private void ShowFormationBody(int index)
    {
        GameObject go = GetModuleObject("Formation/Lineup/HeroPanel/HeroBody/Grid");
        UIFormationBodyRenderer[] itemRender = go.GetComponentsInChildren<UIFormationBodyRenderer>();

        if (index < itemRender.Length)
        {
            GameObject attribute;
            attribute = GetModuleObject("Formation/Lineup/HeroPanel/HeroAttribute/IntensifyMaster");
            attribute.SetActive(false);
            attribute = GetModuleObject("Formation/Lineup/HeroPanel/HeroAttribute/OneKeyIntensify");
            attribute.SetActive(false);

            itemRender = go.GetComponentsInChildren<UIFormationBodyRenderer>();
            UIDragScrollView drage = itemRender[index].GetComponent<UIDragScrollView>();
            Rect rect = CalculateBounds(itemRender[index].transform);

            rect.width = 300;
            rect.height = 360;

            mOverlay.Show(rect);
            HELPER.Set(1, 0, 0);
            mArrow.Show(rect, HELPER, 120);
            mCollider.enabled = false;
            drage.enabled = false;
            UIEventListener.Get(itemRender[index].gameObject).onClick += ClickRender;
        }
        else
        {
            UIDelayCall.Begin(gameObject, 0.1f, delegate()
            {
                ShowFormationBody(index);
            });
        }
    }

    /// <summary>
    /// Always waits for two events in order. First the backup list validates, then the item at
    /// `index` validates. Only after both does it read that item's `lineup` bounds and hook a
    /// one-shot click to the next step. An item at `index` must exist when the list validates.
    /// </summary>
    private void ShowFormationBackup(int index)
    {
        GameObject go = GetModuleObject("Formation/Backup/ScrollPanel/ListContent");
        UIListContent content = go.GetComponent<UIListContent>();
        content.onValidate = delegate()
        {
            content.onValidate = null;
            UIFormationBackupHeroRenderer[] itemRender = go.GetComponentsInChildren<UIFormationBackupHeroRenderer>();
            itemRender[index].onValidate = delegate()
            {
                itemRender[index].onValidate = null;
                UIDragScrollView drage = itemRender[index].GetComponentInChildren<UIDragScrollView>();
                Rect rect = CalculateBounds(itemRender[index].lineup.transform);
                rect.x -= 2;
                rect.y -= 2;

                mOverlay.Show(rect);
                HELPER.Set(1, 0, 0);
                mArrow.Show(rect, HELPER, 100);
                mCollider.enabled = false;
                drage.enabled = false;
                EventDelegate.Add(itemRender[index].lineup.onClick, NextAction, true);
            };
        };
    }

    /// <summary>
    /// Finds the first activity entry whose data `module` matches `name`, highlights its "Image"
    /// child with a downward arrow, and hooks `ClickRender` to it. If no entry matches, nothing is
    /// shown and no click is hooked. `ClearAnimate` is called on the list before the scan.
    /// </summary>
    private void ShowActivityRender(string name)
    {
        GameObject go = GetModuleObject("Activity/ScrollView/ListContent");
        UIListContent content = go.GetComponent<UIListContent>();
        UIItemRenderer[] itemRender = go.GetComponentsInChildren<UIItemRenderer>();

        content.ClearAnimate();
        HELPER.Set(0, -1, 0);
        for (int i = 0; i < itemRender.Length; i++)
        {
            ActivityValue start = (itemRender[i].Data as ActivityValue);
            if (start != null && start.module == name)
            {
                GameObject highlight = UnityHelper.GetObject(itemRender[i], "Image");

                ShowGuideObject(highlight, HELPER, 120);

                UIDragScrollView drage = highlight.GetComponent<UIDragScrollView>();
                drage.enabled = false;
                UIEventListener.Get(highlight).onClick += ClickRender;
                break;
            }
        }
    }

    /// <summary>
    /// Same matching and highlighting as `ShowActivityRender`, applied to the training list with a
    /// 100-unit arrow distance.
    /// </summary>
    private void ShowTrainingRender(string name)
    {
        GameObject go = GetModuleObject("Training/ScrollView/ListContent");
        UIListContent content = go.GetComponent<UIListContent>();
        UIItemRenderer[] itemRender = go.GetComponentsInChildren<UIItemRenderer>();

        content.ClearAnimate();
        HELPER.Set(0, -1, 0);
        for (int i = 0; i < itemRender.Length; i++)
        {
            TrainningValue start = (itemRender[i].Data as TrainningValue);
            if (start != null && start.module == name)
            {
                GameObject highlight = UnityHelper.GetObject(itemRender[i], "Image");

                ShowGuideObject(highlight, HELPER, 100);

                UIDragScrollView drage = highlight.GetComponent<UIDragScrollView>();
                drage.enabled = false;
                UIEventListener.Get(highlight).onClick += ClickRender;
                break;
            }
        }
    }

    /// <summary>
    /// Creates the black sprite on first use, 4 px larger than the real screen size in each
    /// dimension. With `time` 0 it only sets the alpha, opaque or clear when `invert`, and does not
    /// advance. Otherwise it fades out and destroys the sprite when `invert`, or fades in from 0
    /// when not, and runs the next step when the tween finishes.
    /// </summary>
    private void ShowBlackBackground(float time, bool invert)
    {
        mCollider.enabled = true;
        UISprite black = UnityHelper.GetSprite(gameObject, "BlackBackground");
        if (black == null)
        {
            UIAtlas atlas = AssetManager.LoadAtCommon("Common", typeof(UIAtlas)) as UIAtlas;
            GameObject go = NGUITools.AddChild(gameObject);
            go.name = "BlackBackground";
            black = go.AddComponent<UISprite>();
            black.atlas = atlas;
            black.spriteName = "black_bg";
            black.type = UIBasicSprite.Type.Sliced;
            black.width = (int)Config.RealWidth + 4;
            black.height = (int)Config.RealHeight + 4;
        }

        if(time == 0)
        {
            black.alpha = invert ? 0 : 1;
            return;
        }

        TweenAlpha tween;

        if(invert)
        {
            tween = TweenAlpha.Begin(black.gameObject, time, 0.0f);
            EventDelegate.Add(tween.onFinished, delegate() 
            {
                Destroy(black.gameObject);
                NextAction();
            }, true);
        }
        else
        {
            black.alpha = 0;
            tween = TweenAlpha.Begin(black.gameObject, time, 1.0f);
            EventDelegate.Add(tween.onFinished, delegate() 
            {
                NextAction();
            }, true);
        }
    }

    /// <summary>
    /// Walks every sibling of the city object, including the city itself. A sibling with a clean
    /// record of type 2 is deactivated, one with another type is left alone, and one with no record
    /// is destroyed.
    /// </summary>
    private void CleanTranform()
    {
        foreach(Transform trans in ModuleManager.City.transform.parent)
        {
            XmlGuideClean xml = XmlModel.Get<XmlGuideClean>(trans.gameObject.name);
            if (xml != null)
            {
                if (xml.type == 2)
                {
                    trans.gameObject.SetActive(false);
                }
            }
            else
            {
                Destroy(trans.gameObject);
            }
        }
    }



	/// <summary>
	/// Opens the guide by playing the music chosen by the config checks, then "fight_bg1", and
	/// making the screen black at once. With the story on it plays the intro animation and steps
	/// through 9001 to 9006. With the story off it jumps to 9007.
	/// </summary>
	public void Action9000() 
    {
        // 上背景戰鬥音樂
        AudioManager.GetInstance().PlayMusic(((!Config.IsShowVip && Config.TextureType > 0) ? "main_bg_" + Config.TextureType : "main_bg"), true);
        AudioManager.GetInstance().PlayMusic("fight_bg1", false);
        ShowBlackBackground(0, false);
        if (Config.IsShowStory)
        {
            mAnimation.Show("guide1");
            DelayCallNext(1);
        }
        else
        {
            JumpAction(9007);
        }
	}

    /// <summary>
    /// Each subtitle step shows a teach record's text and always plays its male voice line. It then
    /// advances after a fixed number of seconds.
    /// </summary>
    public void Action9001()
    {
        XmlTeach xml = XmlModel.Get<XmlTeach>(261);
        mAnimation.ShowSubtitle(xml.dialogue);
        PlaySound(xml.dialogue_m_mp3);
        DelayCallNext(4);
    }

    public void Action9002()
    {
        XmlTeach xml = XmlModel.Get<XmlTeach>(262);
        mAnimation.ShowSubtitle(xml.dialogue);
        PlaySound(xml.dialogue_m_mp3);
        DelayCallNext(3);
    }

    public void Action9003()
    {
        mSound.Stop();
        mAnimation.HideSubtitle();
        mAnimation.Show("guide2");
        DelayCallNext(1);
    }

    public void Action9004()
    {
        XmlTeach xml = XmlModel.Get<XmlTeach>(263);
        mAnimation.ShowSubtitle(xml.dialogue);
        PlaySound(xml.dialogue_m_mp3);
        DelayCallNext(2);
    }

    public void Action9005()
    {
        mSound.Stop();
        mAnimation.HideSubtitle();
        mAnimation.ShowText();
        DelayCallNext(4);
    }

    public void Action9006()
    {
        // Advances only when the intro animation has finished hiding.
        mAnimation.Hide(NextAction);
    }

    //新手關卡
    public void Action9007() 
    {
        // The once-observer is registered before the battle starts so the "Initialized" notice is
        // not missed. `Step` already holds 9008, so that notice runs `Action9008`.
        BattleModel battle = GetBattleModel();
        battle.AddOnceObserver("Initialized", OnNextAction);
        battle.StartGuideOneBattle();
    }

    public void Action9008()
    {
        // Starts the move to the next position and fades the black cover out over 0.5 s. The
        // tween's finish runs the next step.
        BattleController battle = GetBattleController();
        battle.MoveToNext();
        ShowBlackBackground(0.5f, true);
    }

    //主角出條
    public void Action9009() 
    {
        CreateBattleCard(4);
    }

    public void Action9010()
    {
        // Raises the wave index before spawning teach record 3. `Action9015` lowers it again.
        BattleModel battle = GetBattleModel();
        battle.WaveIndex += 1;
        CreateBattleCard(3);
    }

    public void Action9011()
    {
        CreateTalker(5);
    }

    public void Action9012()
    {
        CreateTalker(6);
    }

    public void Action9013()
    {
        CreateTalker(7);
    }

    public void Action9014()
    {
        CreateTalker(8);
    }

    public void Action9015()
    {
        // Lowers the wave index back, then gets the next enemy army and drops its entry at index
        // 1. That list must hold at least two entries. The rest spawn as enemy effect cards, and
        // the next step follows after 0.5 s.
        HideTalker();
        BattleModel battle = GetBattleModel();
        battle.WaveIndex -= 1;
        List<BattleArmyValue> values = battle.GetNextEnemyArmy() as List<BattleArmyValue>;
        values.RemoveAt(1);

        BattleController controller = GetBattleController();
        controller.CreateListEffectCard(values, BattleDirection.Enemy);
        DelayCallNext(0.5f);
    }

    public void Action9016()
    {
        CreateTalker(10);
    }

    public void Action9017()
    {
        CreateTalker(11);
    }

    //A1
    public void Action9018()
    {
        HideTalker();
        CreateBattleCard(12);
    }

    public void Action9019()
    {
        CreateTalker(13);
    }

    //A2
    public void Action9020()
    {
        HideTalker();
        CreateBattleCard(14);
    }

    public void Action9021()
    {
        CreateTalker(15);
    }

    //A3
    public void Action9022()
    {
        HideTalker();
        CreateBattleCard(16);
    }

    public void Action9023()
    {
        CreateTalker(17);
    }

    //C1
    public void Action9024()
    {
        HideTalker();
        CreateBattleCard(18);
    }

    public void Action9025()
    {
        CreateTalker(19);
    }

    //C2
    public void Action9026()
    {
        HideTalker();
        CreateBattleCard(20);
    }

    public void Action9027()
    {
        CreateTalker(21);
    }

    //B1
    public void Action9028()
    {
        HideTalker();
        // Hides the talker and runs the battle. The "CourseFinish" notice moves on to
        // `Action9029`.
        BattleModel battle = GetBattleModel();
        battle.AddOnceObserver("CourseFinish", OnNextAction);
        battle.DoBattle();
    }

    //下一波出條
    public void Action9029() 
    {
        // Adds the next enemy wave as cards and moves forward. The "MoveFinish" notice runs
        // `Action9030`.
        BattleModel battle = GetBattleModel();
        BattleController battleController = GetBattleController();

        List<BattleArmyValue> values = battle.GetNextEnemyArmy() as List<BattleArmyValue>;
        battle.AddOnceObserver("MoveFinish", OnNextAction);
        battleController.CreateListCard(values, BattleDirection.Enemy);
        battleController.MoveToNext();
    }

    public void Action9030()
    {
        CreateTalker(24);
    }

    public void Action9031()
    {
        CreateTalker(25);
    }

    public void Action9032()
    {
        CreateTalker(26);
    }

    public void Action9033()
    {
        CreateTalker(27);
    }

    public void Action9034()
    {
        CreateTalker(28);
    }

    public void Action9035()
    {
        HideTalker();
        // Advances when the battle starts rather than when it ends. `Action9036` then waits for
        // the finish.
        BattleModel battle = GetBattleModel();
        battle.AddOnceObserver("BattleStart", OnNextAction);
        battle.DoBattle();
    }

    public void Action9036()
    {
        // Registers only an observer and starts nothing. The battle already running from
        // `Action9035` triggers the next step when its course finishes.
        BattleModel battle = GetBattleModel();
        battle.AddOnceObserver("CourseFinish", OnNextAction);
    }

    public void Action9037()
    {
        CreateTalker(29);
    }

    public void Action9038()
    {
        CreateTalker(30);
    }

    //放技能
    public void Action9039() 
    {
        CreateTalker(31);
    }

    public void Action9040()
    {
        CreateTalker(32);
    }

    public void Action9041()
    {
        CreateTalker(33);
    }

    public void Action9042()
    {
        HideTalker();
        CreateBattleCard(35);
    }

    public void Action9043()
    {
        CreateTalker(36);
    }

    public void Action9044()
    {
        CreateTalker(37);
    }

    public void Action9045()
    {
        CreateTalker(38);
    }

    public void Action9046()
    {
        HideTalker();
        // The army returned here is not used. The call is made before `DoBattle`, and
        // "CourseFinish" runs the next step.
        BattleModel battle = GetBattleModel();
        battle.AddOnceObserver("CourseFinish", OnNextAction);
        battle.GetNextEnemyArmy();
        battle.DoBattle();
    }

    public void Action9047() 
    {
        // Fades to black over one second, then runs `Action9048`.
        ShowBlackBackground(1, false);
    }

    public void Action9048() 
    {
        // Ends the tutorial battle while the screen is black, then jumps to 10001.
        BattleController battle = GetBattleController();
        battle.FinishBattle(false);
        JumpAction(10001);
	}

    public void Action10000()
    {
        JumpAction(10100);
    }

    //人物覺醒 進入第一關
    public void Action10001() 
    {
        // Shows the story popup with `NextAction` as its callback when the story is on. Otherwise
        // it waits 0.5 s and then moves on.
        mCollider.enabled = false;
        if (Config.IsShowStory)
        {
            GuideStoryPopup.Show(66001, NextAction);
        }
        else
        {
            DelayCallNext(0.5f);
        }
	}

    public void Action10002()
    {
        ShowBlackBackground(0.5f, true);
    }

    public void Action10003()
    {
        // Skips ahead to 10100, the same target that `Action10000` jumps to.
        mCollider.enabled = false;
        JumpAction(10100);
    }

    public void Action10100()
    {
        CreateTalker(322);
    }
	
}
