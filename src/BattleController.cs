/*
 * Plays back a battle held in BattleModel as animation. It builds half-body card renderers for
 * both sides, walks the scene forward between enemy waves, then replays the model's course list
 * one entry at a time. Start creates the cards and waits for this object's fade tween;
 * OnFadeComplete calls MoveToNext, and the scene move ends in OnStartBattle, which either starts
 * at once or lets the player rearrange slots before DoBattle. The model's "BattleStart"
 * notification binds server card data through RelateCard into mAllCards, keyed
 * "serverid-userid-heroid", and CreateTactics then starts ExecuteNextCourse. Each course handler
 * animates and then calls ExecuteNextCourse, so courses run in sequence through callbacks; when
 * none remain, CourseFinished loads the next wave or shows a reward panel, while mIsSkip makes
 * pending callbacks stop once a skip has begun.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Most durations here are divided by mModel.TimeScale at the moment they are scheduled, so a speed
/// change from OnSpeed affects steps scheduled afterwards, while tweens and delays already running
/// keep the scale they started with.
/// </summary>
public class BattleController : MonoBehaviour
{
    /// <summary>
    /// Vertical shift used in CreateEffectCard to lower the spawn effect below an enemy slot; the
    /// owner side uses HERO_OFFSET upwards instead.
    /// </summary>
    private const float CARD_OFFSET = 40f;
    /// <summary>
    /// Height of a hero's art root above its card origin, negated for enemy cards; ShowText and
    /// ShowLabel also lift floating text by this amount.
    /// </summary>
    private const float HERO_OFFSET = 80f;
    /// <summary>
    /// Art offset for bosses, used in place of HERO_OFFSET when the army entry is a boss and
    /// negated on the enemy side in the same way.
    /// </summary>
    private const float BOSS_OFFSET = 100f;
    /// <summary>
    /// Base frame rate for effect animations; CreateAnimation multiplies it by TimeScale and
    /// truncates, so TimeScale 2.8 gives (int)33.6 = 33 frames per second.
    /// </summary>
    private const float ANIMATE_FPS = 12f;
    /// <summary>
    /// Seconds for an attacker's dash in ParseSkillCell, divided by TimeScale, e.g. 0.15 / 1.3 ≈
    /// 0.115 s; CreateTactics also uses it unscaled as the overlay fade-in time.
    /// </summary>
    private const float MOVE_TIME = 0.15f;
    /// <summary>
    /// Travel speed for trajectory effects, multiplied by TimeScale before it is passed to the
    /// animation's Move in PlayTrackAnimation.
    /// </summary>
    private const float TRACK_SPEED = 2250f;
    /// <summary>
    /// Length of one frame at 12 frames per second; frame counts read from skill configuration
    /// become seconds as frames * FRAME_TIME / TimeScale, so 12 frames at TimeScale 1.3 is about
    /// 0.77 s.
    /// </summary>
    private const float FRAME_TIME = 1f / 12f;

    /// <summary>
    /// Parent for owner cards and for the drag-and-drop surfaces created by StartDesign;
    /// enemyTransform plays the same role for enemy cards.
    /// </summary>
    public Transform ownerTransform;
    public Transform enemyTransform;
    /// <summary>
    /// Parent for effect animations, damage numbers, tactics banners and splash ink; SkipBattle
    /// destroys every child of it.
    /// </summary>
    public Transform effectTransform;
    /// <summary>
    /// Scaled down to 0.85 by an ordinary linkage skill and tweened back to 1 by OnResetLinkage.
    /// </summary>
    public Transform battleground;
    /// <summary>
    /// Parents of the enemy (top) and owner (bottom) linkage bars created in CreateLinkage.
    /// </summary>
    public Transform top;
    public Transform bottom;
    /// <summary>
    /// Receives the scene data in Start and supplies the slot and side-centre positions used to
    /// place cards and effects.
    /// </summary>
    public BattleSceneController sceneController;
    /// <summary>
    /// Shows round numbers and takes dropped items; CourseFinished returns at once when this is
    /// unassigned.
    /// </summary>
    public BattleRewardController rewardController;

    private int mTime = 5;

    private UILabel mKey;
    private UIButton mStart;
    private UIButton mSkip;
    private UISprite mSpeed;
    private UIPanel mOverlay;
    private UISprite mMask;
    private BattleSceneShaker mShaker;
    private AudioSource mAudio;

    /// <summary>
    /// Owner and enemy renderers indexed directly by army slot number, so valid slots are 0 to 6;
    /// CreateCard fills them and each new wave writes its enemies into the enemy slots.
    /// </summary>
    private UIBattleHalfBodyRender[] mOwnerCards;
    private UIBattleHalfBodyRender[] mEnemyCards;
    /// <summary>
    /// Renderers keyed "serverid-userid-heroid", cleared and refilled on each BattleStart by
    /// RelateCard; animation steps find their cards here through GetCard, so a card made by
    /// CreateCard alone cannot be targeted until RelateCard registers it.
    /// </summary>
    private Dictionary<string, UIBattleHalfBodyRender> mAllCards;

    /// <summary>
    /// Linkage bars for each side, created once in CreateLinkage and reused across waves; the enemy
    /// bar stays null when the enemy's link_age_show is 0.
    /// </summary>
    private BattleLinkage mOwnerLinkage;
    private BattleLinkage mEnemyLinkage;
    /// <summary>
    /// Lazily created splash shown at the end of a linkage skill, shared by both sides and hidden
    /// again by SkipBattle.
    /// </summary>
    private UIBattleLinkageSplashInk mSplashLinkage;
    private UISprite mLinkageMask;

    /// <summary>
    /// Set when playback is skipped by the button or by CheckAutoFinish and cleared on BattleStart;
    /// ExecuteNextCourse, ParseDamage, PlaySeriesAnimation and the linkage callbacks return early
    /// while it is set, so delayed callbacks from the skipped playback stop advancing it.
    /// </summary>
    private bool mIsSkip = false;
    /// <summary>
    /// True between MoveToNext and OnMoveFinished, so OnSpeed knows to push a new time scale into
    /// the running scene move and walk animations.
    /// </summary>
    private bool mIsMoving = false;

    private BattleModel mModel;
    private GlobalModel mGlobalModel;
    private HandUpModel mHandUpModel;

    /// <summary>
    /// Caches UI widgets by hierarchy path, subscribes to model notifications and wires the skip
    /// and speed controls; in normal mode it also builds both armies, so they are in place before
    /// this object's fade tween finishes and OnFadeComplete starts walking.
    /// </summary>
    void Start()
    {
        mKey = UnityHelper.GetLabel(transform, "Foreground/Top/Key");
        mStart = UnityHelper.GetButton(transform, "Foreground/Start");
        mSkip = UnityHelper.GetButton(transform, "Foreground/Bottom/Skip");
        mSpeed = UnityHelper.GetSprite(transform, "Foreground/Bottom/Speed");
        mMask = UnityHelper.GetSprite(transform, "Mask");
        mShaker = UnityHelper.Get<BattleSceneShaker>(transform, "Battleground");
        mLinkageMask = UnityHelper.GetSprite(transform, "Foreground/Mask");
        mAudio = GetComponent<AudioSource>();

        // Both masks are stretched to Config.RealHeight so they cover the full screen height.
        mMask.height = (int)Config.RealHeight;
        mLinkageMask.height = (int)Config.RealHeight;

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mHandUpModel = ModelManager.GetModel<HandUpModel>();
        mGlobalModel.AddObserver("Pause", OnPauseGame);

        mModel = ModelManager.GetModel<BattleModel>();
        // mModel must be fetched before this line; the sprite name is "speed_x" plus the current
        // step, e.g. "speed_x2".
        mSpeed.spriteName = "speed_x" + mModel.TimeStep;

        // The skip button is visible but disabled until CreateTactics enables it once course
        // playback begins.
        mSkip.gameObject.SetActive(true);
        mSkip.isEnabled = false;
        EventDelegate.Add(mSkip.onClick, OnSkip);

        UIEventListener.Get(mSpeed.gameObject).onClick = OnSpeed;

        mAllCards = new Dictionary<string, UIBattleHalfBodyRender>();
        mOwnerCards = new UIBattleHalfBodyRender[7];
        mEnemyCards = new UIBattleHalfBodyRender[7];

        mModel.AddObserver("BattleStart", OnBattleStart);
        mModel.AddObserver("BattleError", OnBattleError);
        mModel.AddObserver("FinishGuideStory", OnFinishGuideStory);

        // The final true registers OnFadeComplete as a one-shot callback, so only the first
        // completion of this fade starts the walk.
        TweenAlpha ta = GetComponent<TweenAlpha>();
        EventDelegate.Add(ta.onFinished, OnFadeComplete, true);

        sceneController.Data = mModel.SceneValue;

        // In guide mode no cards are built here; the guide is told "Initialized" and cards appear
        // only when OnFinishGuideStory receives true.
        if (!mModel.IsGuide)
        {
            CreateListCard(mModel.GetOwnerArmy(), BattleDirection.Owner);
            CreateListCard(mModel.GetNextEnemyArmy(), BattleDirection.Enemy);
        }
        else
        {
            mModel.NotifyAnObserver("Initialized");
        }
    }

    /// <summary>
    /// Leaves guide mode when the story reports true, then does what Start and OnFadeComplete do in
    /// normal mode: builds the owner army and the next enemy wave and starts the walk. A false
    /// value is ignored.
    /// </summary>
    void OnFinishGuideStory(object data)
    {
        bool finished = (bool)data;
        if (finished)
        {
            mModel.IsGuide = false;
            CreateListCard(mModel.GetOwnerArmy(), BattleDirection.Owner);
            CreateListCard(mModel.GetNextEnemyArmy(), BattleDirection.Enemy);
            MoveToNext();
        }
    }

    /// <summary>
    /// Drops card references and removes the observers Start added, so the models stop calling into
    /// this destroyed object.
    /// </summary>
    void OnDestroy()
    {
        if (mAllCards != null)
        {
            mAllCards.Clear();
            mAllCards = null;
        }

        if (mModel != null)
        {
            mModel.RemoveObserver("BattleStart", OnBattleStart);
            mModel.RemoveObserver("BattleError", OnBattleError);
            mModel.RemoveObserver("FinishGuideStory", OnFinishGuideStory);
            mModel = null;
        }

        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("Pause", OnPauseGame);
        }
    }

    /// <summary>
    /// Looks a renderer up by its composite key; an unknown key shows an alert naming the key and
    /// returns null, and callers that check for null then skip that step.
    /// </summary>
    UIBattleHalfBodyRender GetCard(string tid)
    {
        if (mAllCards.ContainsKey(tid))
        {
            return mAllCards[tid];
        }
        else
        {
            Alert.Show("戰鬥資料出錯!!\n 找不到卡牌TID: " + tid);
            return null;
        }
    }

    /// <summary>
    /// Instantiates a hero or boss body under the side's parent, offsets its art root, places it at
    /// the scene slot, sets its draw depth and records it in the side's slot array. effect picks
    /// the entrance: 1 falls with a vertical shake on landing, 2 fades, 3 shakes, any other value
    /// appears plainly. A null army is ignored.
    /// </summary>
    public void CreateCard(BattleArmyValue army, BattleDirection dir, int effect = 0, string nickname = "")
    {
        if (army == null) return;

        Transform parent = (dir == BattleDirection.Owner) ? ownerTransform : enemyTransform;
        float offset = (dir == BattleDirection.Owner) ? HERO_OFFSET : -HERO_OFFSET;
        GameObject asset = AssetManager.LoadAtModule("BattleHeroBodyRender", "Battle");
        GameObject bodyObject = null;
        UIBattleHalfBodyRender itemRenderer = null;

        // Bosses use their own prefab and the larger BOSS_OFFSET, again negated on the enemy side.
        if (army.isBoss)
        {
            offset = (dir == BattleDirection.Owner) ? BOSS_OFFSET : -BOSS_OFFSET;
            asset = AssetManager.LoadAtModule("BattleBossBodyRender", "Battle");
        }

        bodyObject = Object.Instantiate(asset) as GameObject;
        bodyObject.transform.parent = parent;
        bodyObject.transform.localScale = Vector3.one;

        itemRenderer = bodyObject.GetComponent<UIBattleHalfBodyRender>();
        itemRenderer.root.transform.localPosition = new Vector3(0, offset, 0);
        itemRenderer.SetHero(army.hero_id, army.isBoss, army.isMonster, army.awakenLv,
            army.race_type, army.hero_relive);
        itemRenderer.Direction = dir;
        itemRenderer.Ghost = mModel.Ghostable;

        if (dir == BattleDirection.Owner)
        {
            Vector3 pos = sceneController.GetBottomCardPosition(army.pos);
            // Owner depth by slot: (pos - 1) / 3 is 0 for slots 1 to 3 and 1 for slots 4 to 6 (and
            // 0 for slot 0, as C# division truncates toward zero), giving 70 or 72; slots 2 and 5
            // add one, so slot 2 draws at 71 and slot 5 at 73.
            int depth = 70 + ((army.pos - 1) / 3) * 2;
            if (army.pos == 2 || army.pos == 5) depth++;
            itemRenderer.SetPosition(pos);
            itemRenderer.Depth = depth;
            // The slot entry is replaced without looking at what was there, so the array holds the
            // most recently created renderer for each slot.
            mOwnerCards[army.pos] = itemRenderer;

            // For these battle types the awaken level shown comes from the player's own lineup
            // hero rather than the army data; if the hero is not in the lineup, the value set by
            // SetHero stays.
            if (mModel.Type == BattleType.Dungeon || mModel.Type == BattleType.Elite ||
                mModel.Type == BattleType.Activity || mModel.Type == BattleType.Money)
            {
                // 戰役中的英雄，需要以玩家數值為準
                HeroValue hero = mGlobalModel.GetLineupHeroByID(army.hero_id);
                if (hero != null)
                {
                    itemRenderer.SetAwakenLevel(army.hero_id, hero.awaken_lv);
                }
            }
        }
        else
        {
            Vector3 pos = sceneController.GetTopCardPosition(army.pos, mModel.WaveIndex);
            // Enemy depth mirrors the owner formula: slots 1 to 3 get 72 and slots 4 to 6 get 70,
            // with slots 2 and 5 one higher at 73 and 71.
            int depth = 72 - ((army.pos - 1) / 3) * 2;
            if (army.pos == 2 || army.pos == 5) depth++;
            itemRenderer.SetPosition(pos);
            itemRenderer.Depth = depth;
            mEnemyCards[army.pos] = itemRenderer;
        }

        // Only a non-empty nickname replaces the card's name label.
        if (nickname != string.Empty) itemRenderer.SetName(nickname);

        if (effect == 1)    // Fall
        {
            // The falling card is raised above the others during the fall and restored in the
            // landing callback, where the scene also shakes for 0.2 s.
            itemRenderer.BeTopDepth();
            itemRenderer.FallShow(delegate()
            {
                itemRenderer.ResetDepth();
                mShaker.Shake(0.2f, BattleSceneShaker.Type.Vertical);
            });
        }
        else if (effect == 2)   // Fade
        {
            itemRenderer.FadeShow();
        }
        else if (effect == 3)   // Shaker
        {
            itemRenderer.ShakerShow(delegate()
            {
                mShaker.Shake(0.2f, BattleSceneShaker.Type.Vertical);
            });
        }
    }

    /// <summary>
    /// Plays a spawn effect at the slot and creates the real card, with the fade entrance, when the
    /// effect reaches its event frame 1. The slot position is computed in the side parent's space,
    /// so it is carried through world space into effectTransform's space before the effect is
    /// placed.
    /// </summary>
    public void CreateEffectCard(BattleArmyValue army, BattleDirection dir, string nickname = "")
    {
        if (army == null) return;

        UIMovableSpriteAnimation anime = CreateAnimation("130078");
        Vector3 position;
        Transform parent;

        if (dir == BattleDirection.Owner)
        {
            // Owner effects sit HERO_OFFSET above the slot and enemy effects CARD_OFFSET below it,
            // e.g. a slot at y 100 gives 180 for the owner and 60 for the enemy.
            position = sceneController.GetBottomCardPosition(army.pos);
            position.y += HERO_OFFSET;
            parent = ownerTransform;
        }
        else
        {
            position = sceneController.GetTopCardPosition(army.pos, mModel.WaveIndex);
            position.y -= CARD_OFFSET;
            parent = enemyTransform;
        }

        // TransformPoint and InverseTransformPoint convert between the two parents; using the side
        // position directly would misplace the effect whenever the parents differ in placement or
        // scale.
        Vector3 posWorld = parent.TransformPoint(position);
        Vector3 posEffect = effectTransform.InverseTransformPoint(posWorld);

        anime.transform.localPosition = posEffect;
        anime.framerate = 10;
        anime.AddEvent(1, delegate()
        {
            CreateCard(army, dir, 2, nickname);
        });
        anime.Play();
    }

    /// <summary>
    /// Creates each card in the list immediately with no entrance effect; a null list does nothing.
    /// </summary>
    public void CreateListCard(List<BattleArmyValue> armys, BattleDirection dir)
    {
        if (armys == null) return;

        for (int i = 0; i < armys.Count; i++)
        {
            CreateCard(armys[i], dir, 0, string.Empty);
        }
    }

    /// <summary>
    /// Same as CreateListCard, but each card appears through CreateEffectCard's spawn effect.
    /// </summary>
    public void CreateListEffectCard(List<BattleArmyValue> armys, BattleDirection dir)
    {
        if (armys == null) return;

        for (int i = 0; i < armys.Count; i++)
        {
            CreateEffectCard(armys[i], dir, string.Empty);
        }
    }

    /// <summary>
    /// Brings the owner army back for a new wave: slots with no renderer get a fresh card, dead
    /// cards play a rebirth animation and living cards are left alone. It returns true only if some
    /// rebirth started, and callers then wait 1.5 / TimeScale seconds so that animation can finish
    /// before fighting resumes; newly created cards do not count.
    /// </summary>
    public bool RebirthOwnerCard()
    {
        List<BattleArmyValue> armys = mModel.GetOwnerArmy();
        bool rebirth = false;

        if (armys == null) return rebirth;

        for (int i = 0; i < armys.Count; i++)
        {
            if (mOwnerCards[armys[i].pos] == null)
            {
                CreateCard(armys[i], BattleDirection.Owner, 0, string.Empty);
            }
            else if (mOwnerCards[armys[i].pos].Dead)
            {
                mOwnerCards[armys[i].pos].Rebirth(mModel.TimeScale);
                rebirth = true;
            }
        }

        return rebirth;
    }

    /// <summary>
    /// Binds the server's card state for one side to renderers: creates any missing card from the
    /// card data, fills rage and HP, hides status, registers each card under
    /// "serverid-userid-heroid" in mAllCards, and for the enemy spreads the model's dropped items
    /// across the cards.
    /// </summary>
    public void RelateCard(BattleCardValue[] value, BattleDirection dir)
    {
        string serverUserID = string.Empty;
        UIBattleHalfBodyRender[] ary = null;

        if (dir == BattleDirection.Owner)
        {
            ary = mOwnerCards;
            serverUserID = mModel.OwnerUser.serverid + "-" + mModel.OwnerUser.userid;
        }
        else
        {
            ary = mEnemyCards;
            serverUserID = mModel.EnemyUser.serverid + "-" + mModel.EnemyUser.userid;
        }

        List<UIBattleHalfBodyRender> cards = new List<UIBattleHalfBodyRender>();

        for (int i = 0; i < value.Length; i++)
        {
            BattleCardValue card = value[i];

            if (ary[card.pos] == null)
            {
                BattleArmyValue army = new BattleArmyValue();
                army.hero_id = card.hero_id;
                army.pos = card.pos;
                army.awakenLv = card.awakenLv;
                army.race_type = card.race_type;
                army.hero_relive = card.hero_relive;
                CreateCard(army, dir);
            }

            UIBattleHalfBodyRender item = ary[card.pos];
            item.SetRage(card.rage);
            item.SetMaxHP(card.maxHp);
            item.SetHP(card.hp);
            item.SetHPRemain(card.remain_hp);
            item.SetHPActive(true);
            item.SetStatus(false);
            cards.Add(item);

            // Only the first card gets the player's nickname, and only when its userid has no "-";
            // the next check does the same for the owner side.
            if (i == 0 && dir == BattleDirection.Enemy && card.userid.IndexOf("-") == -1)
            {
                item.SetName(mModel.EnemyUser.nickName);
            }

            if (i == 0 && dir == BattleDirection.Owner && card.userid.IndexOf("-") == -1)
            {
                item.SetName(mModel.OwnerUser.nickName);
            }

            // A duplicate key keeps the first renderer registered under it.
            string cardKey = serverUserID + "-" + card.hero_id;
            if (!mAllCards.ContainsKey(cardKey)) mAllCards.Add(cardKey, item);
        }

        // 如果是敵軍, 則添加掉落物
        if (dir == BattleDirection.Enemy)
        {
            // Drop items are dealt round-robin by index: item j goes to card j % cards.Count. With
            // 5 items and 3 cards, card 0 gets items 0 and 3, card 1 gets 1 and 4 and card 2 gets
            // 2; cards left with nothing get no drop controller.
            List<BattleDropoutValue> items = mModel.GetDropout();
            for (int i = 0; i < cards.Count; i++)
            {
                List<BattleDropoutValue> reward = new List<BattleDropoutValue>();
                for (int j = 0; j < items.Count; j++)
                {
                    if (j % cards.Count == i) reward.Add(items[j]);
                }
                if (reward.Count > 0)
                {
                    cards[i].SetDropoutCtrl(rewardController);
                    cards[i].SetDropoutItem(reward);
                }
            }
        }
    }

    /// <summary>
    /// Public entry for a vertical scene shake of the given duration; does nothing if the shaker
    /// was not found in Start.
    /// </summary>
    public void Shake(float duration)
    {
        if (mShaker != null)
        {
            mShaker.Shake(duration, BattleSceneShaker.Type.Vertical);
        }
    }

    /// <summary>
    /// Jumps the display to the battle's end state: removes running effects, then for each living
    /// registered card shows and applies the gap between its current HP and the server's remaining
    /// HP in one step, and finally clears the overlay, shake, linkage splash and battleground zoom.
    /// </summary>
    private void SkipBattle()
    {
        // The count is read once before the loop; Unity defers Destroy to the end of the frame, so
        // the children stay in place and GetChild(i) remains valid throughout.
        int n = effectTransform.childCount;
        for (int i = 0; i < n; i++)
        {
            Transform child = effectTransform.GetChild(i);
            Destroy(child.gameObject);
        }

        // 所有卡片啟用跳過
        foreach (KeyValuePair<string, UIBattleHalfBodyRender> pair in mAllCards)
        {
            if (!pair.Value.Dead)
            {
                UIBattleHalfBodyRender card = pair.Value;
                card.ResetStatus();

                // Damage still owed, e.g. CurrentHP 900 and RemainHP 300 gives 600; cards with
                // nothing owed, or with more remaining than current, are skipped.
                long injureValue = card.CurrentHP - card.RemainHP;
                if (injureValue <= 0) continue;

                Vector3 position = card.GetPosition(transform);
                card.ChangeHP(injureValue, mModel.TimeScale, true);
                ShowDamageNumber(position, injureValue, '-', false);
            }
        }

        if (mOverlay != null) mOverlay.gameObject.SetActive(false);
        if (mShaker != null) mShaker.EndShake();
        if (mSplashLinkage != null) mSplashLinkage.gameObject.SetActive(false);
        // Restores the battleground scale and scene if an ordinary linkage skill had shrunk it.
        OnResetLinkage();
    }

    /// <summary>
    /// Adds an opponent info panel only for Arena, Snatch, Report and Diamond battles; Diamond uses
    /// its own prefab, and both panels receive the model's reward value.
    /// </summary>
    private void CreateUserInfo()
    {
        if (mModel.Type != BattleType.Arena && mModel.Type != BattleType.Snatch &&
            mModel.Type != BattleType.Report && mModel.Type != BattleType.Diamond)
        {
            return;
        }

        if (mModel.Type == BattleType.Diamond)
        {
            GameObject prefab = AssetManager.LoadAtModule("BattleDiamondUserInfo", "Battle");
            GameObject go = NGUITools.AddChild(gameObject, prefab);
            BattleDiamondUserController ctrl = go.GetComponent<BattleDiamondUserController>();
            ctrl.Data = mModel.RewardValue;
        }
        else
        {
            GameObject prefab = AssetManager.LoadAtModule("BattleUserInfo", "Battle");
            GameObject go = NGUITools.AddChild(gameObject, prefab);
            BattleUserController ctrl = go.GetComponent<BattleUserController>();
            ctrl.Data = mModel.RewardValue;
        }
    }

    /// <summary>
    /// When hand-up auto-challenge is on and the build is a debug build or the user has VIP level 8
    /// or more, skips playback and schedules CourseFinished after 0.8 s, not scaled by TimeScale;
    /// the true result tells the caller not to start courses.
    /// </summary>
    private bool CheckAutoFinish()
    {
        if (ModelManager.GetModel<HandUpModel>().IsAutoChallenge)
        {
            if (Config.IsDebugVersion || mGlobalModel.User.vip_lv >= 8)
            {
                mIsSkip = true;
                SkipBattle();
                UpdateManager.GetInstance().DelayCall(CourseFinished, 0.8f);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Starts course playback for a new battle. With no formation on either side it enables skip
    /// and starts at once; otherwise it shows the overlay and each side's formation banner at that
    /// side's centre, after 0.5 s shows "power_up" text over each card on that side and closes the
    /// overlay over 0.1 s, and at 0.75 s enables skip and starts the courses.
    /// </summary>
    private void CreateTactics()
    {
        if (mModel.OwnerUser.campid == 0 && mModel.EnemyUser.campid == 0)
        {
            // An auto-finished battle returns here without enabling skip or executing any course.
            if (CheckAutoFinish()) return;

            // When Config.IsSkip is false skipping is allowed at once; otherwise VIP 5 and above
            // and debug builds may skip immediately, and lower VIP players get the button enabled
            // later through UIDelayCall with a value of 3.
            if (!Config.IsSkip)
            {
                mSkip.isEnabled = true;
            }
            else
            {
                mSkip.isEnabled = (GlobalModel.GetUser().vip_lv >= 5 || Config.IsDebugVersion);
                if (GlobalModel.GetUser().vip_lv < 5)
                {
                    UIDelayCall.Begin(gameObject, 3, delegate()
                    {
                        mSkip.isEnabled = true;
                    });
                }
            }

            ExecuteNextCourse();
            return;
        }

        // Fades the shared overlay to 0.7 alpha at depth 94 over MOVE_TIME seconds while the
        // banners show.
        CreateOverlay(94, MOVE_TIME);

        GameObject prefab = AssetManager.LoadAtModule("BattleTacticsRender", "Battle");

        if (mModel.OwnerUser.campid != 0)
        {
            XmlFormation formation = XmlModel.Get<XmlFormation>(mModel.OwnerUser.campid);
            Vector3 pos = sceneController.GetBottomCenerPosition();

            GameObject go = Object.Instantiate(prefab) as GameObject;
            go.transform.parent = effectTransform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = pos;

            UIBattleTacticsRender ui = go.GetComponent<UIBattleTacticsRender>();
            ui.Data = formation;

            UpdateManager.GetInstance().DelayCall(delegate()
            {
                for (int i = 0; i < mOwnerCards.Length; i++)
                {
                    if (mOwnerCards[i] != null)
                    {
                        // The text is placed 70 units below each card position and ShowText then
                        // adds HERO_OFFSET, so the net lift is 10 units.
                        pos = mOwnerCards[i].GetPosition(transform);
                        pos.y -= 70f;
                        ShowText(pos, "power_up");
                    }
                }
            }, 0.5f);
        }

        if (mModel.EnemyUser.campid != 0)
        {
            XmlFormation formation = XmlModel.Get<XmlFormation>(mModel.EnemyUser.campid);
            Vector3 pos = sceneController.GetTopCenterPosition();

            GameObject go = Object.Instantiate(prefab) as GameObject;
            go.transform.parent = effectTransform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = pos;

            UIBattleTacticsRender ui = go.GetComponent<UIBattleTacticsRender>();
            ui.Data = formation;

            UpdateManager.GetInstance().DelayCall(delegate()
            {
                for (int i = 0; i < mEnemyCards.Length; i++)
                {
                    if (mEnemyCards[i] != null)
                    {
                        pos = mEnemyCards[i].GetPosition(transform);
                        pos.y -= 70f;
                        ShowText(pos, "power_up");
                    }
                }
            }, 0.5f);
        }

        UpdateManager.GetInstance().DelayCall(delegate()
        {
            CloseOverlay(0.1f);
        }, 0.5f);

        // Repeats the no-formation start path, delayed so the banners play out first.
        UpdateManager.GetInstance().DelayCall(delegate()
        {
            if (CheckAutoFinish()) return;

            if (!Config.IsSkip)
            {
                mSkip.isEnabled = true;
            }
            else
            {
                mSkip.isEnabled = (GlobalModel.GetUser().vip_lv >= 5 || Config.IsDebugVersion);
                if (GlobalModel.GetUser().vip_lv < 5)
                {
                    UIDelayCall.Begin(gameObject, 3, delegate()
                    {
                        mSkip.isEnabled = true;
                    });
                }
            }

            ExecuteNextCourse();
        }, 0.75f);
    }

    /// <summary>
    /// Creates the linkage bars on first use, at 0.7 scale and depth 89: the owner bar in any case,
    /// locked when the owner's link_age_show is 0, and the enemy bar only when the enemy's
    /// link_age_show is non-zero. The skill string must split on "_" into at least three parts to
    /// assign skills; the enemy call passes an extra true. Each call ends by resetting progress and
    /// showing the bars that exist.
    /// </summary>
    private void CreateLinkage()
    {
        GameObject asset = AssetManager.LoadAtModule("BattleLinkage", "Battle");

        if (mOwnerLinkage == null)
        {
            GameObject go = NGUITools.AddChild(bottom.gameObject, asset);
            go.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            mOwnerLinkage = go.GetComponent<BattleLinkage>();
            mOwnerLinkage.Data = BattleDirection.Owner;
            mOwnerLinkage.onReset = OnResetLinkage;
            mOwnerLinkage.Depth = 89;

            string[] skillArr = mModel.OwnerUser.skill_str.Split('_');
            if (skillArr.Length > 2)
            {
                mOwnerLinkage.SetSkill(skillArr[0], skillArr[1], skillArr[2]);
            }

            if (mModel.OwnerUser.link_age_show == 0)
            {
                mOwnerLinkage.Lock();
            }
        }

        if (mModel.EnemyUser.link_age_show != 0 && mEnemyLinkage == null)
        {
            GameObject go = NGUITools.AddChild(top.gameObject, asset);
            go.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            mEnemyLinkage = go.GetComponent<BattleLinkage>();
            mEnemyLinkage.Data = BattleDirection.Enemy;
            mEnemyLinkage.onReset = OnResetLinkage;
            mEnemyLinkage.Depth = 89;

            string[] skillArr = mModel.EnemyUser.skill_str.Split('_');
            if (skillArr.Length > 2)
            {
                mEnemyLinkage.SetSkill(skillArr[0], skillArr[1], skillArr[2], true);
            }
        }

        SetLinkageProgress(true);
    }

    /// <summary>
    /// Plays a battle voice clip on this object's AudioSource from its start; nothing happens while
    /// sound is turned off, and a null or empty name stops the current clip instead.
    /// </summary>
    private void PlaySound(string name, float pitch)
    {
        if (!AudioManager.GetInstance().IsSound) return;

        if (name == null || name == string.Empty)
        {
            mAudio.Stop();
            return;
        }

        string path = AssetURI.GetAudioPath("Battle", name);
        AudioClip audio = AssetManager.Load<AudioClip>(path);

        mAudio.clip = audio;
        mAudio.time = 0;
        mAudio.volume = 1.2f;
        mAudio.Play();
    }

    /// <summary>
    /// Undoes an ordinary linkage skill's zoom: if the battleground scale is below 1, tweens it
    /// back to 1 over 0.5 / TimeScale and switches the scene back to the battle's own scene. It is
    /// each linkage bar's onReset and also runs at the end of SkipBattle.
    /// </summary>
    private void OnResetLinkage()
    {
        Vector3 scale = battleground.transform.localScale;
        if (scale.x < 1f)
        {
            TweenScale ts = TweenScale.Begin(battleground.gameObject, 0.5f / mModel.TimeScale, Vector3.one);
            ts.method = UITweener.Method.EaseOut;
            sceneController.ChangeScene(mModel.SceneValue.name, 1, mModel.TimeScale);
        }
    }

    /// <summary>
    /// Shows the shared overlay panel, instantiating it once and reusing it. Each call restarts it
    /// from alpha 0 at the given depth and fades it to 0.7; clearing the finished handlers first
    /// stops a pending CloseOverlay from deactivating the overlay that is being shown again.
    /// </summary>
    private void CreateOverlay(int depth, float duration)
    {
        if (mOverlay == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("BattleOverlay", "Battle");

            GameObject go = Object.Instantiate(prefab) as GameObject;
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            mOverlay = go.GetComponent<UIPanel>();
        }

        mOverlay.alpha = 0;
        mOverlay.depth = depth;
        mOverlay.gameObject.SetActive(true);

        TweenAlpha ta = mOverlay.GetComponent<TweenAlpha>();
        if (ta != null) ta.onFinished.Clear();
        TweenAlpha.Begin(mOverlay.gameObject, duration, 0.7f);
    }

    /// <summary>
    /// Fades the overlay to 0 and deactivates it once when the fade ends; returns early when there
    /// is no overlay or its alpha is already 0.
    /// </summary>
    private void CloseOverlay(float duration)
    {
        if (mOverlay == null || mOverlay.alpha == 0) return;

        TweenAlpha ta = TweenAlpha.Begin(mOverlay.gameObject, duration, 0);
        EventDelegate.Add(ta.onFinished, delegate()
        {
            mOverlay.gameObject.SetActive(false);
        }, true);
    }

    /// <summary>
    /// Shows the battle key label only in debug builds and only for a non-empty key; otherwise
    /// hides it.
    /// </summary>
    private void CreateKey(string key)
    {
        if (!Config.IsDebugVersion || key == string.Empty)
        {
            mKey.gameObject.SetActive(false);
            return;
        }

        mKey.text = key;
        mKey.gameObject.SetActive(true);
    }

    /// <summary>
    /// Toggles the walk animation on owner cards only. Starting a walk also hides HP bars, zeroes
    /// rage and clears buffs, so the next wave starts from a clean display; stopping only ends the
    /// walk.
    /// </summary>
    private void SetMoveAnimate(bool enable)
    {
        for (int i = 0; i < mOwnerCards.Length; i++)
        {
            if (mOwnerCards[i] != null)
            {
                if (enable)
                {
                    mOwnerCards[i].StartWalk(mModel.TimeScale);
                    mOwnerCards[i].SetHPActive(false);
                    mOwnerCards[i].SetRage(0);
                    mOwnerCards[i].RemoveAllBuff();
                }
                else
                {
                    mOwnerCards[i].EndWalk();
                }
            }
        }
    }

    /// <summary>
    /// Changes the walk speed of owner cards while the scene is moving, reading mModel.TimeScale,
    /// which OnSpeed has just updated.
    /// </summary>
    private void SetMoveAnimateSpeed(float speed)
    {
        for (int i = 0; i < mOwnerCards.Length; i++)
        {
            if (mOwnerCards[i] != null)
            {
                mOwnerCards[i].SetWalkSpeed(mModel.TimeScale);
            }
        }
    }

    /// <summary>
    /// Resets skill state and progress to 0 on whichever linkage bars exist and shows or hides
    /// them; MoveToNext hides them for the walk and CreateLinkage shows them again.
    /// </summary>
    private void SetLinkageProgress(bool enable)
    {
        if (mOwnerLinkage != null)
        {
            mOwnerLinkage.ResetSkill();
            mOwnerLinkage.SetProgress(0);
            mOwnerLinkage.gameObject.SetActive(enable);
        }

        if (mEnemyLinkage != null)
        {
            mEnemyLinkage.ResetSkill();
            mEnemyLinkage.SetProgress(0);
            mEnemyLinkage.gameObject.SetActive(enable);
        }
    }

    private void StartDesign()
    {
        // 自己的卡片從第二個開始可以被換位置
        for (int i = 1; i < mOwnerCards.Length; i++)
        {
            // Slots 1 to 6 each get a drop surface at the slot position with the same depth
            // formula CreateCard uses for owners; occupied slots also get a 150 by 170 box
            // collider centred on the art root and a drag component that reports swaps to
            // ChangePosition.
            GameObject asset = AssetManager.LoadAtModule("BattleDragDropSurface", "Battle");
            GameObject body = Object.Instantiate(asset) as GameObject;
            body.transform.parent = ownerTransform;
            body.transform.localScale = Vector3.one;
            body.transform.localPosition = sceneController.GetBottomCardPosition(i);

            int depth = 70 + ((i - 1) / 3) * 2;
            if (i == 2 || i == 5) depth++;

            UIBattleDragDropSurface surface = body.GetComponent<UIBattleDragDropSurface>();
            surface.position = i;
            surface.depth = depth;

            if (mOwnerCards[i] != null)
            {
                surface.itemRenderer = mOwnerCards[i].gameObject;

                BoxCollider bc = mOwnerCards[i].gameObject.AddComponent<BoxCollider>();
                bc.center = mOwnerCards[i].root.transform.localPosition;
                bc.size = new Vector3(150, 170, 0);

                UIBattleDragDropHeroRender drop = mOwnerCards[i].gameObject.AddComponent<UIBattleDragDropHeroRender>();
                drop.position = i;
                drop.handler = ChangePosition;
            }
        }
    }

    /// <summary>
    /// Leaves slot-arranging mode by destroying the drop surfaces and the colliders and drag
    /// components StartDesign added; OnClickStart runs it before DoBattle so cards are no longer
    /// draggable during the fight.
    /// </summary>
    private void FinishDesign()
    {
        UIBattleDragDropSurface[] surfaces = ownerTransform.GetComponentsInChildren<UIBattleDragDropSurface>();
        for (int i = 0; i < surfaces.Length; i++) Destroy(surfaces[i].gameObject);
        for (int i = 1; i < mOwnerCards.Length; i++)
        {
            if (mOwnerCards[i] != null)
            {
                BoxCollider bc = mOwnerCards[i].gameObject.GetComponent<BoxCollider>();
                UIBattleDragDropHeroRender drop = mOwnerCards[i].GetComponent<UIBattleDragDropHeroRender>();

                Destroy(bc);
                Destroy(drop);
            }
        }
    }

    /// <summary>
    /// Handles a drag-and-drop swap reported as pos1 (drop slot) and pos2 (drag slot): swaps the
    /// two renderer references and swaps the pos values in the model's owner army. With drop 2 and
    /// drag 5, mOwnerCards[2] and [5] trade places and the army entries at pos 2 and 5 become 5 and
    /// 2; an empty slot swaps as null.
    /// </summary>
    private void ChangePosition(object data)
    {
        ASObject hit = data as ASObject;
        int drop = (int)hit["pos1"];
        int drag = (int)hit["pos2"];

        // 呼叫UI
        UIBattleHalfBodyRender item = mOwnerCards[drop];
        mOwnerCards[drop] = mOwnerCards[drag];
        mOwnerCards[drag] = item;

        // 呼叫Model
        List<BattleArmyValue> armys = mModel.GetOwnerArmy();
        // The else-if keeps an entry from being swapped twice: an entry just moved from drop to
        // drag is not tested again against drag in the same pass.
        for (int i = 0; i < armys.Count; i++)
        {
            if (armys[i].pos == drop)
            {
                armys[i].pos = drag;
            }
            else if (armys[i].pos == drag)
            {
                armys[i].pos = drop;
            }
        }
    }

    /// <summary>
    /// Fades the slot's renderer out over 0.5 s and then calls Destroy on what the slot holds when
    /// the fade ends, because the callback reads renders[pos] at that time; slots 7 and above are
    /// ignored.
    /// </summary>
    public void RemoveCard(int pos, BattleDirection dir)
    {
        if (pos >= 7) return;

        UIBattleHalfBodyRender[] renders = (dir == BattleDirection.Enemy) ? mEnemyCards : mOwnerCards;

        if (renders[pos] != null)
        {
            TweenAlpha ta = TweenAlpha.Begin(renders[pos].gameObject, 0.5f, 0);
            EventDelegate.Add(ta.onFinished, delegate()
            {
                Destroy(renders[pos]);
            }, true);
        }
    }

    /// <summary>
    /// Fades each enemy card out over 0.5 s; each one-shot callback destroys the GameObject of the
    /// tween that just finished, found through UITweener.current, so each card removes itself. The
    /// slot array is left as it is.
    /// </summary>
    public void RemoveAllEnemy()
    {
        for (int i = 0; i < mEnemyCards.Length; i++)
        {
            if (mEnemyCards[i] != null)
            {
                TweenAlpha ta = TweenAlpha.Begin(mEnemyCards[i].gameObject, 0.5f, 0);
                EventDelegate.Add(ta.onFinished, delegate()
                {
                    Destroy(UITweener.current.gameObject);
                }, true);
            }
        }
    }

    /// <summary>
    /// Same as RemoveAllEnemy for owner cards, sparing slot withoutPos; a value outside 0 to 6
    /// spares none.
    /// </summary>
    public void RemoveAllOwner(int withoutPos)
    {
        for (int i = 0; i < mOwnerCards.Length; i++)
        {
            if (i != withoutPos && mOwnerCards[i] != null)
            {
                TweenAlpha ta = TweenAlpha.Begin(mOwnerCards[i].gameObject, 0.5f, 0);
                EventDelegate.Add(ta.onFinished, delegate()
                {
                    Destroy(UITweener.current.gameObject);
                }, true);
            }
        }
    }

    /// <summary>
    /// Ends the battle module: clears pooled damage numbers, lets the model finish, hides this
    /// module and stops sound. isReplay is passed to ModuleManager.Hide negated, so a replay hides
    /// with false.
    /// </summary>
    public void FinishBattle(bool isReplay = false)
    {
        UIBattleNumberRenderer.Clear();
        mModel.FinishBattle();
        ModuleManager.Hide(gameObject, !isReplay);
        AudioManager.GetInstance().StopSound();
    }

    /// <summary>
    /// Starts walking to the next encounter: owner cards walk, linkage bars hide, and the scene
    /// scrolls at the current time scale until OnMoveFinished.
    /// </summary>
    public void MoveToNext()
    {
        mIsMoving = true;

        SetMoveAnimate(true);
        SetLinkageProgress(false);
        sceneController.Move(mModel.TimeScale, OnMoveFinished);
    }

    /// <summary>
    /// Shows the end-of-battle panel: stamps the model's result into the reward value, picks the
    /// finish prefab by battle type (BattleNormalFinish for any type not listed) and routes the
    /// panel's events to OnRewardFinish. A level-up shows its popup, whose close finishes the
    /// battle only when CityModel.CheckGuide returns true; otherwise a one-time "ShowReward"
    /// observer is notified if registered.
    /// </summary>
    public void ShowReward()
    {
        BattleRewardValue value = mModel.RewardValue;
        value.result = mModel.Result;

        GameObject asset;
        if (mModel.Type == BattleType.Snatch || mModel.Type == BattleType.Arena)
        {
            asset = AssetManager.LoadAtModule("BattleDragFinish", "Battle");
        }
        else if (mModel.Type == BattleType.Peento || mModel.Type == BattleType.Hell)
        {
            asset = AssetManager.LoadAtModule("BattlePeentoFinish", "Battle");
        }
        else if (mModel.Type == BattleType.Report || mModel.Type == BattleType.Friend)
        {
            asset = AssetManager.LoadAtModule("BattleReportFinish", "Battle");
        }
        else if (mModel.Type == BattleType.BOSS)
        {
            asset = AssetManager.LoadAtModule("BattleBossFinish", "Battle");
        }
        else if (mModel.Type == BattleType.Dragon)
        {
            asset = AssetManager.LoadAtModule("BattleDragonFinish", "Battle");
        }
        else if (mModel.Type == BattleType.Money)
        {
            asset = AssetManager.LoadAtModule("BattleMoneyFinish", "Battle");
        }
        else if (mModel.Type == BattleType.Diamond)
        {
            asset = AssetManager.LoadAtModule("BattleDiamondFinish", "Battle");
        }
        else if (mModel.Type == BattleType.HandUp)
        {
            asset = AssetManager.LoadAtModule("HandUpBattleNormalFinish", "HandUp");
        }
        else if (mModel.Type == BattleType.HeroRank1 || mModel.Type == BattleType.HeroRank2)
        {
            asset = AssetManager.LoadAtModule("BattleHeroRankFinish", "Battle");
        }
        else
        {
            asset = AssetManager.LoadAtModule("BattleNormalFinish", "Battle");
        }

        GameObject body = Object.Instantiate(asset) as GameObject;
        body.transform.parent = transform;
        body.transform.localScale = Vector3.one;
        body.transform.localPosition = Vector3.zero;

        UIItemRenderer item = body.GetComponent<UIItemRenderer>();
        item.eventHandler = OnRewardFinish;
        item.Data = value;

        if (mModel.IsLevelup)
        {
            LevelupPopup.Show(delegate()
            {
                CityModel model = ModelManager.GetModel<CityModel>();
                if (model.CheckGuide())
                {
                    FinishBattle(false);
                }
            });
        }
        else if (mModel.HasOnceObserver("ShowReward"))
        {
            mModel.NotifyAnObserver("ShowReward");
        }
    }

    /// <summary>
    /// Skip button handler. A second press during a skip is ignored. When Config.IsSkip is false
    /// and this is not a debug build, a non-empty SkipTips is shown instead and nothing is skipped.
    /// Otherwise it skips like CheckAutoFinish: SkipBattle now and CourseFinished after 0.8 s.
    /// </summary>
    private void OnSkip()
    {
        if (mIsSkip) return;

        if (!Config.IsSkip)
        {
            string skipTips = mModel.SkipTips;
            if (!Config.IsDebugVersion && skipTips != string.Empty)
            {
                LabelAlert.Show(skipTips);
                return;
            }
        }

        mIsSkip = true;
        SkipBattle();
        UpdateManager.GetInstance().DelayCall(CourseFinished, 0.8f);
    }

    /// <summary>
    /// Cycles the speed step 1, 2, 3, 1 and maps it to TimeScale 1.3, 2.8 or 4.2. Below level 30 a
    /// step of 2 wraps straight back to 1 with a notice: max becomes 2, so the increment gives 3,
    /// which exceeds 2 and resets to 1. The chosen scale is saved in PlayerPrefs under the server
    /// id, "_" and the user id.
    /// </summary>
    private void OnSpeed(GameObject go)
    {
        int max = 3;
        if (mModel.TimeStep == 2 && mGlobalModel.User.level < 30) // 30級開放三倍加速
        {
            max = 2;
            LabelAlert.Show("等級達到30級後可開啟戰鬥3倍加速");
        }

        if (++mModel.TimeStep > max) mModel.TimeStep = 1;

        mSpeed.spriteName = "speed_x" + mModel.TimeStep;

        if (mModel.TimeStep == 1)
        {
            mModel.TimeScale = 1.3f;
        }
        else if (mModel.TimeStep == 2)
        {
            mModel.TimeScale = 2.8f;
        }
        else if (mModel.TimeStep == 3)
        {
            mModel.TimeScale = 4.2f;
        }

        // Only a running scene move needs the new scale pushed in; other animations pick it up
        // when they are next scheduled.
        if (mIsMoving)
        {
            sceneController.TimeScale = mModel.TimeScale;
            SetMoveAnimateSpeed(mModel.TimeScale);
        }

        LoginModel model = ModelManager.GetModel<LoginModel>();
        string key = model.Parameter.server_id + "_" + mGlobalModel.User.id;
        PlayerPrefs.SetFloat(key, mModel.TimeScale);
    }

    /// <summary>
    /// Called when the scene move ends; stops the walk and continues into the wave start.
    /// </summary>
    private void OnMoveFinished()
    {
        mIsMoving = false;

        SetMoveAnimate(false);
        OnStartBattle();
    }

    /// <summary>
    /// One-shot handler for this object's opening fade; in guide mode the walk waits for
    /// OnFinishGuideStory instead.
    /// </summary>
    private void OnFadeComplete()
    {
        // 如果正在Guide中，跳過此動作
        if (!mModel.IsGuide)
        {
            MoveToNext();
        }
    }

    /// <summary>
    /// Revives owner cards, then checks for start immediately or, when the model has a node name,
    /// first shows a progress banner with the title and "index/max", such as "2/3". The banner
    /// waits 1 / TimeScale, fades over 0.5 / TimeScale, destroys itself and then continues; at
    /// TimeScale 2.8 that is about 0.36 s plus 0.18 s.
    /// </summary>
    private void OnStartBattle()
    {
        bool rebirth = RebirthOwnerCard();

        if (mModel.NodeName == string.Empty)
        {
            OnCheckStart(rebirth);
        }
        else
        {
            GameObject prefab = AssetManager.LoadAtModule("BattleProgress", "Battle");
            GameObject go = Object.Instantiate(prefab) as GameObject;
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(0, Config.RealHeight / 4, 0);

            UILabel title = UnityHelper.GetLabel(go, "Title");
            // With a single wave only the node name is shown; otherwise the wave index is appended
            // to it.
            if (mModel.WaveMax == 1)
            {
                title.text = mModel.NodeName;
            }
            else
            {
                title.text = mModel.NodeName + mModel.WaveIndex;
            }

            UILabel value = UnityHelper.GetLabel(go, "Value");
            value.text = mModel.WaveIndex + "/" + mModel.WaveMax;

            TweenAlpha ta = TweenAlpha.Begin(go, 0.5f / mModel.TimeScale, 0f);
            ta.delay = 1f / mModel.TimeScale;
            EventDelegate.Add(ta.onFinished, delegate()
            {
                Destroy(go);
                OnCheckStart(rebirth);
            }, true);
        }
    }

    /// <summary>
    /// Decides how the fight starts. A battle that is not automatic, or one flagged AutoStart,
    /// starts by itself; otherwise, after waiting 1.5 / TimeScale if a rebirth is playing, slot
    /// arranging opens and the Start button appears with a one-shot click handler.
    /// </summary>
    private void OnCheckStart(bool rebirth)
    {
        if (!mModel.Automatic || mModel.AutoStart)
        {
            OnAutoStart(rebirth);
        }
        else
        {
            float delay = rebirth ? (1.5f / mModel.TimeScale) : 0;
            UpdateManager.GetInstance().DelayCall(delegate()
            {
                StartDesign();
                mStart.gameObject.SetActive(true);
                EventDelegate.Add(mStart.onClick, OnClickStart, true);
            }, delay);
        }
    }

    /// <summary>
    /// Starts the fight without player input: in guide mode it notifies "MoveFinish" so the guide
    /// continues, otherwise it asks the model to run the battle, waiting 1.5 / TimeScale first when
    /// a rebirth animation is playing.
    /// </summary>
    private void OnAutoStart(bool rebirth)
    {
        if (mModel.IsGuide)
        {
            if (!rebirth)
            {
                mModel.NotifyAnObserver("MoveFinish");
            }
            else
            {
                UpdateManager.GetInstance().DelayCall(delegate ()
                {
                    mModel.NotifyAnObserver("MoveFinish");
                }, 1.5f / mModel.TimeScale);
            }
        }
        else
        {
            if (!rebirth)
            {
                mModel.DoBattle();
            }
            else
            {
                UpdateManager.GetInstance().DelayCall(mModel.DoBattle, 1.5f / mModel.TimeScale);
            }
        }
    }

    /// <summary>
    /// Start button handler: arranging ends first so the drag colliders are gone, then the button
    /// hides and the model runs the battle.
    /// </summary>
    private void OnClickStart()
    {
        FinishDesign();

        mStart.gameObject.SetActive(false);
        mModel.DoBattle();
    }

    /// <summary>
    /// Runs when the model reports battle data. mAllCards is rebuilt by RelateCard for both sides
    /// before CreateTactics, because the playback CreateTactics starts finds its cards through that
    /// dictionary.
    /// </summary>
    private void OnBattleStart(object arg)
    {
        mIsSkip = false;
        mAllCards.Clear();
        RelateCard(mModel.OwnerCards, BattleDirection.Owner);
        RelateCard(mModel.EnemyCards, BattleDirection.Enemy);

        CreateKey(mModel.Key);
        CreateUserInfo();
        CreateTactics();
        CreateLinkage();
    }

    /// <summary>
    /// A battle error closes the module the same way a normal confirm does.
    /// </summary>
    private void OnBattleError(object arg)
    {
        FinishBattle();
    }

    /// <summary>
    /// Handles events from the reward panel. Values needed afterwards, the replay key and the
    /// snatch parameter, are read before FinishBattle and then used to start the next battle;
    /// navigation also sets the background music to restore and asks the city to show the named
    /// module. "FinishShare" does nothing.
    /// </summary>
    private void OnRewardFinish(string type, object arg)
    {
        if (type == "FinishConfirm")
        {
            FinishBattle();
        }
        else if (type == "FinishReplay")
        {
            string key = mModel.Key;
            FinishBattle(true);
            mModel.StartReportBattle(key);
        }
        else if (type == "FinishNavigation")
        {
            // The restored music is "main_bg" unless VIP display is off and the texture type is
            // above 0, in which case the type number is appended, e.g. "main_bg_2".
            AudioManager.GetInstance().Backup = (!Config.IsShowVip && Config.TextureType > 0) ? "main_bg_" + Config.TextureType : "main_bg";

            string name = arg.ToString();
            FinishBattle();
            ModelManager.GetModel<CityModel>().NotifyAnObserver("ShowModuleAndHideHandUp", name);
        }
        else if (type == "FinishSnatchAgain")
        {
            BattleSnatchValue value = mModel.Parameter as BattleSnatchValue;
            FinishBattle();
            mModel.StartBattle(value);
        }
        else if (type == "FinishCheckFormation")
        {
            BattleRewardValue value = arg as BattleRewardValue;
            FinishBattle();
            // The panel's enemyID string must parse as an int here.
            CheckFormationPopup.Show(int.Parse(value.enemyID));
        }
        else if (type == "FinishShare")
        {
        }
    }

    /// <summary>
    /// Runs when no courses remain or after a skip. It hands the reward data to the reward
    /// controller; in guide mode it only tells the guide "CourseFinish". After a victory with
    /// another enemy wave it clears the reward data, disables skip, resets the round, spawns the
    /// next wave and walks on; in any other case it shows the reward panel. mIsSkip stays set until
    /// the next BattleStart clears it.
    /// </summary>
    private void CourseFinished()
    {
        if (rewardController == null) return;

        rewardController.Data = mModel.RewardValue;
        rewardController.InvalidNow();

        if (mModel.IsGuide)
        {
            mSkip.isEnabled = false;
            rewardController.SetRound(0);
            mModel.NotifyAnObserver("CourseFinish");
            return;
        }

        if (mModel.Result == BattleResult.Victory)
        {
            List<BattleArmyValue> armys = mModel.GetNextEnemyArmy();
            if (armys != null)
            {
                rewardController.Data = null;
                mSkip.isEnabled = false;
                rewardController.SetRound(0);
                CreateListCard(armys, BattleDirection.Enemy);
                MoveToNext();
                return;
            }
        }

        ShowReward();
    }

    /// <summary>
    /// Advances playback by one course, stopping while a skip is running. It updates each side's
    /// linkage progress, shows the round as round + 1 (round 0 displays 1) and executes the course;
    /// with no course left it calls CourseFinished after 0.8 / TimeScale.
    /// </summary>
    private void ExecuteNextCourse()
    {
        if (mIsSkip) return;

        BattleCourseValue course = mModel.GetNextCourse();
        if (course != null)
        {
            // 檢查連攜進度
            if (mOwnerLinkage != null)
            {
                // A side's bar takes link_age_num_oper when that side acted and
                // link_age_num_target when it was the target; a course that involves neither
                // leaves the bar unchanged.
                if (course.operId == mModel.OwnerUser.userid)
                {
                    mOwnerLinkage.SetProgress(course.link_age_num_oper);
                }
                else if (course.targetId == mModel.OwnerUser.userid)
                {
                    mOwnerLinkage.SetProgress(course.link_age_num_target);
                }
            }

            if (mEnemyLinkage != null)
            {
                if (course.operId == mModel.EnemyUser.userid)
                {
                    mEnemyLinkage.SetProgress(course.link_age_num_oper);
                }
                else if (course.targetId == mModel.EnemyUser.userid)
                {
                    mEnemyLinkage.SetProgress(course.link_age_num_target);
                }
            }

            rewardController.SetRound(course.round + 1);
            ExecuteCourse(course);
        }
        else
        {
            UpdateManager.GetInstance().DelayCall(CourseFinished, 0.8f / mModel.TimeScale);
        }
    }

    /// <summary>
    /// Fills in a missing skill id and dispatches the course by its action code; handlers move on
    /// by calling ExecuteNextCourse, directly or through ImmediateCourse, when they finish.
    /// </summary>
    private void ExecuteCourse(BattleCourseValue course)
    {
        // 再給他第二次機會獲得ID
        if (course.hero_skill == 0)
        {
            // Skill id fallback order is hero_skill, then awake_skill, then link_age_skill_small;
            // the id stays 0 only if all three are 0.
            course.hero_skill = course.awake_skill;
        }

        if (course.hero_skill == 0)
        {
            course.hero_skill = course.link_age_skill_small;
        }

        // Code 9 is a big-skill splash, 8 a counterattack, 1, 2, 7 and 13 go through skill cell
        // parsing, 12 is rebirth, 14 a linkage skill, and any other code is applied at once
        // without animation.
        switch (course.action)
        {
            case 9:
                SplashInkCourse(course);
                break;
            case 8:
                StrikeBackCourse(course);
                break;
            case 1:
            case 2:
            case 7:
            case 13:
                ParseCourse(course);
                break;
            case 12:
                RebirthCourse(course);
                break;
            case 14:
                SplashLinkageCourse(course);
                break;
            default:
                ImmediateCourse(course);
                break;
        }
    }

    /// <summary>
    /// Applies one action entry straight to its card: rage, buff and HP changes by action code,
    /// then the counter, critical, dodge and block indicators, and finally the skill's buff text.
    /// The userid argument already carries "serverid-userid", so the hero id completes the key;
    /// unknown cards are skipped.
    /// </summary>
    private void ExecuteAction(BattleActionValue action, string userid, int skillID)
    {
        string cardKey = userid + "-" + action.hero_id;
        UIBattleHalfBodyRender item = GetCard(cardKey);

        if (item == null) return;

        // Only the string "Y" marks the card as dying; the indicator flags below use the same
        // test.
        bool isDead = (action.isDie == "Y");
        Vector3 pos = item.GetPosition(transform);

        switch (action.action)
        {
            case 3:
            case 4:         // 氣勢減少
                item.ChangeRage(action.rageCur);
                break;
            case 5:         // 添加 buff
                item.AddBuff(action.buff);
                break;
            case 6:         // 刪除 buff
                item.RemoveBuff(action.buff);
                break;
            case 7:         // 骨折加持
                ShowDamageNumber(pos, action.killNum, '-', false);
                item.ChangeHP(action.killNum, mModel.TimeScale, isDead);
                break;
            case 10:        // 中毒
                ShowText(pos, "poison");
                ShowDamageNumber(pos, action.killNum, '-', false);
                item.ChangeHP(action.killNum, mModel.TimeScale, isDead);
                break;
            case 11:        // 灼燒
                ShowText(pos, "burn");
                ShowDamageNumber(pos, action.killNum, '-', false);
                item.ChangeHP(action.killNum, mModel.TimeScale, isDead);
                break;
        }

        if (action.isFan == "Y")
        {
            ShowText(pos, "fightback", false);
        }

        if (action.isBao == "Y")
        {
            ShowText(pos, "critical");
        }

        if (action.isBi == "Y")
        {
            ShowText(pos, "dodge", false);
            item.Dodge(mModel.TimeScale);
        }

        if (action.isDang == "Y")
        {
            ShowText(pos, "block");

            UIMovableSpriteAnimation effect = CreateAnimation("130121");
            effect.transform.localPosition = pos;
            effect.Play();
        }

        // A skill id of 0 means no buff text is shown.
        if (skillID != 0)
        {
            XmlSkillCell xml = XmlModel.Get<XmlSkillCell>(skillID);
            ParseBuffEffect(xml, pos);
        }
    }

    /// <summary>
    /// Applies each killer entry under the operator's key and each be-killer entry under the
    /// target's key, all at once, then advances to the next course synchronously.
    /// </summary>
    private void ImmediateCourse(BattleCourseValue course)
    {
        BattleActionValue[] killers = course.killer_update;
        BattleActionValue[] beKillers = course.be_killer_update;

        for (int i = 0; i < killers.Length; i++)
        {
            ExecuteAction(killers[i], course.operServerid + "-" + course.operId, course.hero_skill);
        }

        for (int i = 0; i < beKillers.Length; i++)
        {
            ExecuteAction(beKillers[i], course.targetServerid + "-" + course.targetId, course.hero_skill);
        }

        ExecuteNextCourse();
    }

    /// <summary>
    /// Plays a skill course through ParseSkillCell with ExecuteNextCourse as its completion, or
    /// applies it immediately when it carries no skill id; the attacker must be registered.
    /// Exceptions thrown while reading the skill configuration are caught here and reported only in
    /// debug builds.
    /// </summary>
    private void ParseCourse(BattleCourseValue course)
    {
        string skillKey = course.operServerid + "-" + course.operId + "-" + course.hero_id_att;
        UIBattleHalfBodyRender attacker = GetCard(skillKey);

        if (attacker == null) return;

        if (course.hero_skill != 0)
        {
            try
            {
                ParseSkillCell(course, ExecuteNextCourse);
            }
            catch (System.Exception exception)
            {
                if (Config.IsDebugVersion)
                {
                    Alert.Show("戰鬥資料出錯:" + exception.Message);
                }
            }
        }
        else
        {
            Logger.Log("未識別的Course->Round: " + course.round);
            ImmediateCourse(course);
        }
    }

    /// <summary>
    /// Big-skill splash course. With no skill entry the course is applied at once, with no splash
    /// effect it goes straight to ActionInkCourse, and otherwise a splash ink plays facing the
    /// attacker's side and, when it finishes, is destroyed and followed by ActionInkCourse.
    /// </summary>
    private void SplashInkCourse(BattleCourseValue course)
    {
        XmlBaseSkill skill = XmlModel.Get<XmlBaseSkill>(course.hero_skill_big);

        if (skill == null)
        {
            ImmediateCourse(course);
            return;
        }

        if (skill.skill_effect_id == string.Empty)
        {
            ActionInkCourse(course);
            return;
        }

        // A non-empty head effect is replaced by the attacker hero's body image, or emptied when
        // the hero is unknown; this writes into the skill entry returned by XmlModel.Get.
        if (skill.head_effect_id != string.Empty)
        {
            XmlHero hero = XmlModel.Get<XmlHero>(course.hero_id_att);
            if (hero != null)
            {
                skill.head_effect_id = hero.body_img;
            }
            else
            {
                skill.head_effect_id = string.Empty;
            }
        }

        string cardKey = course.operServerid + "-" + course.operId + "-" + course.hero_id_att;
        UIBattleHalfBodyRender attacker = GetCard(cardKey);

        GameObject asset = AssetManager.LoadAtModule("BattleSplashInk", "Battle");

        GameObject go = Object.Instantiate(asset) as GameObject;
        go.transform.parent = effectTransform;
        go.transform.localScale = Vector3.one;

        UIBattleSplashInk ink = go.GetComponent<UIBattleSplashInk>();
        ink.Data = skill;
        ink.Direction = attacker.Direction;
        ink.TimeScale = mModel.TimeScale;
        ink.onFinished = delegate ()
        {
            Destroy(ink.gameObject);
            ActionInkCourse(course);
        };
    }

    /// <summary>
    /// Linkage skill course, with the bar chosen by whether the owner acted. An order above 1 plays
    /// a combo intro over an overlay and then the bar's skill; an order of 1 shrinks the
    /// battleground to 0.85 and switches to the "starspace" scene before playing the link effect
    /// and the skill. Both end with the shared splash at the acting side's centre, after which
    /// ImmediateCourse applies the results. Without a bar or linkage entry the course is applied at
    /// once.
    /// </summary>
    private void SplashLinkageCourse(BattleCourseValue course)
    {
        BattleLinkage linkage = (course.operId == mModel.OwnerUser.userid) ? mOwnerLinkage : mEnemyLinkage;

        XmlLinkage xml = XmlModel.Get<XmlLinkage>(course.link_age_skill_big);
        if (linkage == null || xml == null)
        {
            ImmediateCourse(course);
            return;
        }

        if (course.link_age_order > 1) // 連擊
        {
            CreateOverlay(94, 0.3f / mModel.TimeScale);

            UIMovableSpriteAnimation effect = CreateAnimation("140303");
            // The intro runs at 6 frames per second per TimeScale unit, truncated, e.g. (int)(6 *
            // 1.3) = 7.
            effect.framerate = (int)(6 * mModel.TimeScale);

            effect.transform.localPosition = new Vector3(0, 50, 0);
            effect.onFinished = delegate()
            {
                CloseOverlay(0.1f);

                linkage.PlaySkill(mModel.TimeScale, course.link_age_order, delegate()
                {
                    // Each step of this chain returns when a skip has begun, so the splash is not
                    // shown and the course is not applied after skipping.
                    if (mIsSkip) return;

                    if (mSplashLinkage == null)
                    {
                        GameObject asset = AssetManager.LoadAtModule("BattleLinkageSplashInk", "Battle");

                        GameObject go = Object.Instantiate(asset) as GameObject;
                        go.transform.parent = transform;
                        go.transform.localScale = Vector3.one;
                        mSplashLinkage = go.GetComponent<UIBattleLinkageSplashInk>();
                    }

                    Vector3 pos = (course.operId == mModel.OwnerUser.userid) ?
                        sceneController.GetBottomCenerPosition() : sceneController.GetTopCenterPosition();

                    mSplashLinkage.gameObject.SetActive(true);
                    mSplashLinkage.Data = xml;
                    mSplashLinkage.Show(mModel.TimeScale, pos, mShaker, course.link_age_order, delegate ()
                    {
                        if (mIsSkip) return;

                        mSplashLinkage.gameObject.SetActive(false);
                        ImmediateCourse(course);
                    });
                });
            };
            effect.Play();

            AudioManager.GetInstance().PlaySound("Battle", "250003", mModel.TimeScale);
        }
        else // 一般
        {
            // The battleground is restored by OnResetLinkage, which the bars call through onReset
            // and SkipBattle calls directly.
            TweenScale ts = TweenScale.Begin(battleground.gameObject, 0.5f / mModel.TimeScale, new Vector3(0.85f, 0.85f, 1f));
            ts.method = UITweener.Method.EaseOut;
            sceneController.ChangeScene("starspace", 1.4f, mModel.TimeScale, delegate ()
            {
                mLinkageMask.gameObject.SetActive(true);

                string path = AssetURI.GetEffectPath(xml.link_effect);

                GameObject prefab = AssetManager.Load(path);
                GameObject go = Object.Instantiate(prefab) as GameObject;
                go.transform.parent = effectTransform;
                go.transform.localScale = Vector3.one;

                UISprite sp = go.GetComponent<UISprite>();
                sp.depth = 5;

                UIMovableSpriteAnimation anim = go.GetComponent<UIMovableSpriteAnimation>();
                // The link effect plays at 8 frames per second per TimeScale unit, drawn at depth
                // 5.
                anim.framerate = (int)(8 * mModel.TimeScale);
                anim.Play();

                linkage.PlaySkill(mModel.TimeScale, course.link_age_order, delegate ()
                {
                    if (mIsSkip) return;

                    mLinkageMask.gameObject.SetActive(false);

                    if (mSplashLinkage == null)
                    {
                        prefab = AssetManager.LoadAtModule("BattleLinkageSplashInk", "Battle");

                        go = Object.Instantiate(prefab) as GameObject;
                        go.transform.parent = transform;
                        go.transform.localScale = Vector3.one;
                        mSplashLinkage = go.GetComponent<UIBattleLinkageSplashInk>();
                    }

                    Vector3 pos = (course.operId == mModel.OwnerUser.userid) ?
                        sceneController.GetBottomCenerPosition() : sceneController.GetTopCenterPosition();

                    mSplashLinkage.gameObject.SetActive(true);
                    mSplashLinkage.Data = xml;
                    mSplashLinkage.Show(mModel.TimeScale, pos, mShaker, course.link_age_order, delegate ()
                    {
                        if (mIsSkip) return;

                        mSplashLinkage.gameObject.SetActive(false);
                        ImmediateCourse(course);
                    });
                });
            });

            AudioManager.GetInstance().PlaySound("Battle", "250001", mModel.TimeScale);
        }
    }

    /// <summary>
    /// Plays the big skill's action effect at the attacker, offset by the x and y in
    /// action_effect_id ("x,y,effect"), and applies the course when it ends. Without three fields,
    /// without the card, or when the effect fails to load, the course is applied at once; the
    /// hero's skill voice plays when one is set.
    /// </summary>
    private void ActionInkCourse(BattleCourseValue course)
    {
        XmlBaseSkill skill = XmlModel.Get<XmlBaseSkill>(course.hero_skill_big);
        string[] action = skill.action_effect_id.Split(',');

        string cardKey = course.operServerid + "-" + course.operId + "-" + course.hero_id_att;
        UIBattleHalfBodyRender card = GetCard(cardKey);

        if (action.Length > 2 && card != null)
        {
            UIMovableSpriteAnimation anim = CreateAnimation(action[2]);
            if (anim != null)
            {
                Vector3 pos = card.GetPosition(transform);
                // For example "30,-20,effect" places the effect 30 to the right of and 20 below
                // the card position.
                pos.x += float.Parse(action[0]);
                pos.y += float.Parse(action[1]);

                anim.transform.localPosition = pos;
                anim.onFinished = delegate ()
                {
                    ImmediateCourse(course);
                };
                anim.Play();
            }
            else
            {
                ImmediateCourse(course);
            }

            XmlHero hero = XmlModel.Get<XmlHero>(course.hero_id_att);
            if (hero.skill_voice != string.Empty)
            {
                PlaySound(hero.skill_voice, mModel.TimeScale);
            }
        }
        else
        {
            ImmediateCourse(course);
        }
    }

    /// <summary>
    /// Counterattack: shows "fightback" on the attacker, plays its centre wave, then for each
    /// target found applies damage with a number, injury animation, hit effect and sound, and
    /// advances. Targets are keyed from their own serverid and userid, so they may sit on either
    /// side.
    /// </summary>
    private void StrikeBackCourse(BattleCourseValue course)
    {
        string cardKey = course.operServerid + "-" + course.operId + "-" + course.hero_id_att;
        UIBattleHalfBodyRender attacker = GetCard(cardKey);
        BattleActionValue[] beKillers = course.be_killer_update;

        if (attacker == null) return;

        Vector3 pos = attacker.GetPosition(transform);
        ShowText(pos, "fightback", false);

        attacker.CenterWave(mModel.TimeScale, delegate ()
        {
            for (int i = 0; i < beKillers.Length; i++)
            {
                cardKey = beKillers[i].serverid + "-" + beKillers[i].userid + "-" + beKillers[i].hero_id;
                UIBattleHalfBodyRender target = GetCard(cardKey);

                if (target == null) continue;

                pos = target.GetPosition(transform);
                ShowDamageNumber(pos, beKillers[i].killNum, '-', beKillers[i].isBao == "Y");
                target.ChangeHP(beKillers[i].killNum, mModel.TimeScale, beKillers[i].isDie == "Y");
                target.InjureOnce(mModel.TimeScale);

                UIMovableSpriteAnimation effect = CreateAnimation("130068");
                effect.transform.localPosition = target.GetPosition(transform);
                effect.Play();

                AudioManager.GetInstance().PlaySound("Battle", "230002", mModel.TimeScale);
            }

            ExecuteNextCourse();
        });
    }

    /// <summary>
    /// Revives each killer card with HP and rage from the server, then waits 1.5 / TimeScale, the
    /// same rebirth wait used before a wave, before the next course.
    /// </summary>
    private void RebirthCourse(BattleCourseValue course)
    {
        BattleActionValue[] killers = course.killer_update;

        for (int i = 0; i < killers.Length; i++)
        {
            string cardKey = killers[i].serverid + "-" + killers[i].userid + "-" + killers[i].hero_id;
            UIBattleHalfBodyRender card = GetCard(cardKey);

            if (card == null) continue;

            card.Rebirth(mModel.TimeScale);
            card.SetHP(killers[i].currentHp);
            card.SetRage(killers[i].currentRage);
        }

        UpdateManager.GetInstance().DelayCall(ExecuteNextCourse, 1.5f / mModel.TimeScale);
    }

    /// <summary>
    /// Loads an effect prefab by id and instantiates it under effectTransform at ANIMATE_FPS *
    /// TimeScale frames per second; returns null when the prefab is missing, so callers have to
    /// check.
    /// </summary>
    private UIMovableSpriteAnimation CreateAnimation(string id)
    {
        string path = AssetURI.GetEffectPath(id);

        GameObject prefab = AssetManager.Load(path);
        if (prefab != null)
        {
            GameObject go = Object.Instantiate(prefab) as GameObject;
            // Unity keeps world scale when the parent changes, so the prefab's own local scale is
            // saved and restored after reparenting.
            Vector3 scale = go.transform.localScale;
            go.transform.parent = effectTransform;
            go.transform.localScale = scale;

            UIMovableSpriteAnimation anim = go.GetComponent<UIMovableSpriteAnimation>();
            anim.RebuildSpriteList();
            anim.framerate = (int)(ANIMATE_FPS * mModel.TimeScale);
            return anim;
        }

        return null;
    }

    /// <summary>
    /// Release stage of a skill: plays the use_effect_id effect, placed by its position type, and
    /// calls onFinish at the effect's event frame or, when that field is "0", when the effect ends.
    /// Fewer than eight fields or a missing effect finishes at once.
    /// </summary>
    private void PlayReleaseAnimation(UIBattleHalfBodyRender attacker, UIBattleHalfBodyRender defender,
        XmlSkillCell xml, EventDelegate.Callback onFinish)
    {
        // e.g. 1,0,0,attackbigpro,10,1,sound_4,12
        // 0: 位置類型
        // 1: x 偏移
        // 2: y 偏移
        // 3: 效果
        // 4: 事件幀

        // 5: Invert (敵軍時反轉)
        // 6: Sound
        // 7: Frame

        string[] args = xml.use_effect_id.Split(',');
        if (args.Length < 8)
        {
            HideOverlay(xml.scene_change, 2);
            if (onFinish != null) onFinish();
            return;
        }

        UIMovableSpriteAnimation anime = CreateAnimation(args[3]);
        if (anime == null)
        {
            HideOverlay(xml.scene_change, 2);
            if (onFinish != null) onFinish();
            return;
        }

        // Shakes set for timing 1 and overlays set to show at timing 2 belong to this stage; the
        // early returns above still hide a timing-2 overlay.
        ShowShaker(xml.injur_id, 1);
        ShowOverlay(xml.scene_change, 2);

        Vector3 pos = new Vector3(float.Parse(args[1]), float.Parse(args[2]));

        // Invert
        if (args[5] == "0" && attacker.Direction == BattleDirection.Enemy)
        {
            // Enemy attackers mirror the effect vertically while field 5 is "0", e.g. an offset of
            // (10, 40) becomes (10, -40).
            pos.y = -pos.y;
            anime.Invert(true);
        }

        if (args[4] != "0")
        {
            anime.AddEvent(int.Parse(args[4]), onFinish);
        }

        anime.onFinished = delegate ()
        {
            HideOverlay(xml.scene_change, 2);

            if (args[4] == "0")
            {
                onFinish();
            }
        };

        if (args[6] != "0")
        {
            // Sound delay in seconds from the frame count in field 7, e.g. 12 frames at TimeScale
            // 2.8 gives 12 / 12 / 2.8 ≈ 0.36 s.
            float fd = int.Parse(args[7]) * FRAME_TIME / mModel.TimeScale;
            AudioManager.GetInstance().PlaySound("Battle", args[6], mModel.TimeScale, fd);
        }

        anime.loop = false;
        anime.destroyOnFinish = true;
        anime.Play();

        // Position types: 1 and 3 offset from the attacker, 2 the opposing side's centre, 4 the
        // offset itself, 5 the attacker's own side centre, 6 the defender's x plus offset with the
        // configured y, 7 the configured x with the defender's y plus offset.
        if (args[0] == "1")
        {
            pos += attacker.GetPosition(transform);
            anime.transform.localPosition = pos;
        }
        else if (args[0] == "2")
        {
            Vector3 posSrc;
            if (attacker.Direction == BattleDirection.Owner)
            {
                posSrc = sceneController.GetTopCenterPosition();
            }
            else
            {
                posSrc = sceneController.GetBottomCenerPosition();
            }

            posSrc += pos;
            anime.transform.localPosition = posSrc;
        }
        else if (args[0] == "3")
        {
            pos += attacker.GetPosition(transform);
            anime.transform.localPosition = pos;
        }
        else if (args[0] == "4")
        {
            pos += Vector3.zero;
            anime.transform.localPosition = pos;
        }
        else if (args[0] == "5")
        {
            Vector3 posSrc;
            if (attacker.Direction == BattleDirection.Owner)
            {
                posSrc = sceneController.GetBottomCenerPosition();
            }
            else
            {
                posSrc = sceneController.GetTopCenterPosition();
            }
            
            posSrc += pos;
            anime.transform.localPosition = posSrc;
        }
        else if (args[0] == "6")
        {
			if(defender == null)
			{
				Logger.Log("施放特效出錯, Action:6 沒有被擊中的英雄!!");
				return;
			}

            Vector3 posOffset = defender.GetPosition(transform);
            posOffset.x += float.Parse(args[1]);
            // y is assigned rather than added here, so the configured y is used as an absolute
            // height.
            posOffset.y = float.Parse(args[2]);
            anime.transform.localPosition = posOffset;
        }
        else if (args[0] == "7")
        {
			if(defender == null)
			{
				Logger.Log("施放特效出錯, Action:7 沒有被擊中的英雄!!");
				return;
			}

            Vector3 posOffset = defender.GetPosition(transform);
            posOffset.x = pos.x;
            posOffset.y += pos.y;
            anime.transform.localPosition = posOffset;
        }
        else
        {
            Logger.Log("未配置的釋放特效類型:" + args[3]);
        }
    }

    /// <summary>
    /// Trajectory stage: moves the trajectory_effect_id effect from a source to a destination at
    /// TRACK_SPEED * TimeScale, looping until the move ends, then hides a timing-3 overlay and
    /// calls onFinish with the action. A missing target, fewer than five fields or a missing effect
    /// finishes at once.
    /// </summary>
    private void PlayTrackAnimation(UIBattleHalfBodyRender attacker, BattleActionValue action, XmlSkillCell xml, EventHandler onFinish)
    {
        // 1,effectid,0,sound_5,12
        // 1：攻击者——》目标
        // effectid: 軌跡特效
        // Invert (敵軍時反轉X)
        // 音效: sound
        // Frame: 軌跡幀數

        string cardKey = action.serverid + "-" + action.userid + "-" + action.hero_id;
        UIBattleHalfBodyRender target = GetCard(cardKey);
        if (target == null)
        {
            HideOverlay(xml.scene_change, 3);
            if (onFinish != null) onFinish(action);
            return;
        }

        string[] para = xml.trajectory_effect_id.Split(',');
        if (para.Length < 5)
        {
            HideOverlay(xml.scene_change, 3);
            if (onFinish != null) onFinish(action);
            return;
        }

        UIMovableSpriteAnimation anime = CreateAnimation(para[1]);
        if (anime == null)
        {
            HideOverlay(xml.scene_change, 3);
            if (onFinish != null) onFinish(action);
            return;
        }

        // Shakes set for timing 2 and overlays shown at timing 3 belong to this stage.
        ShowShaker(xml.injur_id, 2);
        ShowOverlay(xml.scene_change, 3);

        // Invert
        if (para[2] == "0" && attacker.Direction == BattleDirection.Enemy)
        {
            // Unlike the release and hit stages, only the effect is flipped here; no offset is
            // mirrored.
            anime.Invert(true);
        }

        if (para[3] != "0")
        {
            float fd = int.Parse(para[4]) * FRAME_TIME / mModel.TimeScale;
            AudioManager.GetInstance().PlaySound("Battle", para[3], mModel.TimeScale, fd);
        }

        anime.loop = true;
        anime.destroyOnFinish = true;
        anime.onMoveFinished = delegate ()
        {
            HideOverlay(xml.scene_change, 3);
            onFinish(action);
        };

        Vector3 posSrc, posDst;

        // Types 1 and 5 fly attacker to target; 2 flies from the attacker past the far screen edge
        // at the target's x; 3 flies from the own side centre past the far edge; 4 flies to the
        // opposing centre; 6 flies centre to centre. Unknown types fall back to attacker to target
        // and are logged.
        if (para[0] == "1")
        {
            posSrc = attacker.GetPosition(transform);
            posDst = target.GetPosition(transform);
        }
        else if (para[0] == "2")
        {
            float screenHalfHeight = Config.RealHeight / 2;
            float animeHalfHeight = anime.height / 2;

            posSrc = attacker.GetPosition(transform);
            posDst = target.GetPosition(transform);
            // Off-screen height is half the screen plus half the effect, e.g. RealHeight 1136 and
            // effect height 200 give ±668, so the effect has fully left the screen when it
            // arrives.
            posDst.y = (attacker.Direction == BattleDirection.Owner) ?
                (screenHalfHeight + animeHalfHeight) : (-screenHalfHeight - animeHalfHeight);
        }
        else if (para[0] == "3")
        {
            float screenHalfHeight = Config.RealHeight / 2;
            float animeHalfHeight = anime.height / 2;

            if (attacker.Direction == BattleDirection.Owner)
            {
                posSrc = sceneController.GetBottomCenerPosition();
                posDst = sceneController.GetTopCenterPosition();
                posDst.y = screenHalfHeight + animeHalfHeight;
            }
            else
            {
                posSrc = sceneController.GetTopCenterPosition();
                posDst = sceneController.GetBottomCenerPosition();
                posDst.y = -screenHalfHeight - animeHalfHeight;
            }
        }
        else if (para[0] == "4")
        {
            posSrc = attacker.GetPosition(transform);
            posDst = (attacker.Direction == BattleDirection.Owner) ?
                sceneController.GetTopCenterPosition() : sceneController.GetBottomCenerPosition();
        }
        else if (para[0] == "5")
        {
            posSrc = attacker.GetPosition(transform);
            posDst = target.GetPosition(transform);
        }
        else if (para[0] == "6")
        {
            if (attacker.Direction == BattleDirection.Owner)
            {
                posSrc = sceneController.GetBottomCenerPosition();
                posDst = sceneController.GetTopCenterPosition();
            }
            else
            {
                posSrc = sceneController.GetTopCenterPosition();
                posDst = sceneController.GetBottomCenerPosition();
            }
        }
        else
        {
            posSrc = attacker.GetPosition(transform);
            posDst = target.GetPosition(transform);
            Logger.Log("未配置的軌跡特效類型:" + para[0]);
        }

        anime.transform.localPosition = posSrc;
        anime.Move(TRACK_SPEED * mModel.TimeScale, posDst);
        anime.Play();
    }

    /// <summary>
    /// Hit stage: plays the hit_effect_id effect on or near the target and calls onFinish with the
    /// action when it ends. Fewer than seven fields or a missing effect finishes at once.
    /// </summary>
    private void PlayHittingAnimation(BattleActionValue action, XmlSkillCell xml, EventHandler onFinish)
    {
        string cardKey = action.serverid + "-" + action.userid + "-" + action.hero_id;
        UIBattleHalfBodyRender target = GetCard(cardKey);

        // e.g. 0,0,0,attackbigpropro,10,1,sound_4,12
        // point = ( 2: x centered on target, 3: center top/bottom, other: on target card )
        // x = 偏移
        // y = 偏移
        // animate
        // invert (敵軍時反轉X)
        // sound
        // frame

        string[] arg = xml.hit_effect_id.Split(',');

        if (arg.Length < 7)
        {
            HideOverlay(xml.scene_change, 4);
            if (onFinish != null) onFinish(action);
            return;
        }

        UIMovableSpriteAnimation anime = CreateAnimation(arg[3]);
        if (anime == null)
        {
            HideOverlay(xml.scene_change, 4);
            if (onFinish != null) onFinish(action);
            return;
        }

        // Shakes for timing 3 and overlays for timing 4 belong to this stage.
        ShowShaker(xml.injur_id, 3);
        ShowOverlay(xml.scene_change, 4);

        Vector3 offset = new Vector3(int.Parse(arg[1]), int.Parse(arg[2]));

        // Invert
        if (arg[4] == "0" && target.Direction == BattleDirection.Owner)
        {
            // Owner targets mirror the offset vertically while field 4 is "0".
            offset.y = -offset.y;
            anime.Invert(true);
        }

        if (arg[5] != "0")
        {
            float fd = int.Parse(arg[6]) * FRAME_TIME / mModel.TimeScale;
            AudioManager.GetInstance().PlaySound("Battle", arg[5], mModel.TimeScale, fd);
        }

        anime.destroyOnFinish = true;
        anime.onFinished = delegate ()
        {
            HideOverlay(xml.scene_change, 4);
            onFinish(action);
        };

        Vector3 position;
        // Point 3 uses the target side's centre; otherwise the target card's position, with point
        // 2 setting x to 0 so the effect is horizontally centred. The offset is added last in
        // every case.
        if (arg[0] == "3")
        {
            if (target.Direction == BattleDirection.Owner)
            {
                position = sceneController.GetBottomCenerPosition();
            }
            else
            {
                position = sceneController.GetTopCenterPosition();
            }
        }
        else
        {
            position = target.GetPosition(transform);
            if (arg[0] == "2")
            {
                position.x = 0;
            }
        }

        position += offset;
        anime.transform.localPosition = position;
        anime.Play();
    }

    /// <summary>
    /// scene_change holds "mode,show,hide"; an overlay appears only when the show field equals this
    /// call's timing, at depth 79 for mode 2 and 90 otherwise, fading in over 0.3 / TimeScale.
    /// Timings are 1 for skill start in ParseSkillCell, 2 release, 3 trajectory and 4 hit; fewer
    /// than three fields disables it.
    /// </summary>
    private void ShowOverlay(string parameter, int timing)
    {
        // e.g. 1,1,2
        // mode = ( 1: overlay, 2: blur )
        // show = ( 1: after animate ready, 2: before animate init, 3: before trace animate init, 4: before hit animate init )
        // hide = ( 1: after animate ready, 2: before animate init, 3: before trace animate init, 4: before hit animate init )

        string[] arg = parameter.Split(',');
        if (arg.Length < 3) return;

        if (int.Parse(arg[1]) == timing)
        {
            CreateOverlay((arg[0] == "2") ? 79 : 90, 0.3f / mModel.TimeScale);
        }
    }

    /// <summary>
    /// Closes the overlay when the hide field matches this timing, over 0.2 / TimeScale; with
    /// "1,2,4" the overlay shows at release and hides after the hit.
    /// </summary>
    private void HideOverlay(string parameter, int timing)
    {
        // e.g. 1,1,2
        // mode = ( 1: overlay, 2: blur )
        // show = ( 1: after animate ready, 2: before animate init, 3: before trace animate init, 4: before hit animate init )
        // hide = ( 1: after animate ready, 2: before animate init, 3: before trace animate init, 4: before hit animate init )

        string[] arg = parameter.Split(',');
        if (arg.Length < 3) return;

        if (int.Parse(arg[2]) == timing)
        {
            CloseOverlay(0.2f / mModel.TimeScale);
        }
    }

    /// <summary>
    /// Applies damage for the course's targets when damage_time assigns damage to this stage: its
    /// first two fields must equal timing and point. damage_type "mode,count,global" picks one hit
    /// after time[2] frames (mode 1) or count hits at the frames from time[2] on (mode 2), and a
    /// "1" in the global field adds a total on the target side after the last hit.
    /// </summary>
    private void ShowGroupDamage(BattleCourseValue value, int timing, int point)
    {
        // group damage 通常是finish時才Show

        BattleActionValue[] killers = value.killer_update;
        BattleActionValue[] beKillers = value.be_killer_update;
        XmlSkillCell xml = XmlModel.Get<XmlSkillCell>(value.hero_skill);

        string[] time = xml.damage_time.Split(',');
        string[] type = xml.damage_type.Split(',');

        if (time.Length > 2 && time[0] == timing.ToString() && time[1] == point.ToString())
        {
            long globalDamage = 0;
            float delay = 0f;

            // ShowDamageValue
            if (type[0] == "1") // 一次性
            {
                // For example time "3,1,6" at TimeScale 1.3 delays the single hit by 6 / 12 / 1.3
                // ≈ 0.38 s.
                delay = float.Parse(time[2]) * FRAME_TIME / mModel.TimeScale;
                UpdateManager.GetInstance().DelayCall(delegate ()
                {
                    for (int i = 0; i < beKillers.Length; i++)
                    {
                        if (beKillers[i].killNum > 0)
                        {
                            globalDamage += beKillers[i].killNum;
                        }

                        ParseDamage(beKillers[i], beKillers[i].killNum, xml, true, false);
                    }

                    for (int i = 0; i < killers.Length; i++)
                    {
                        ParseDamage(killers[i], killers[i].killNum, xml, true, false);
                    }
                }, delay);
            }
            else if (type[0] == "2") // 多次性
            {
                for (int k = 0; k < beKillers.Length; k++)
                {
                    // count hits need count frame entries after the first two fields, so "2,1,4,8"
                    // allows at most 2 hits; a larger count logs and stops.
                    int count = int.Parse(type[1]);

                    if (count > time.Length - 2)
                    {
                        Logger.Log("Damage Time配置錯誤!! skillID:" + value.hero_skill);
                        return;
                    }

                    // Each hit shows ceil(killNum / count), so 1000 over 3 hits shows 334 three
                    // times.
                    float damage = Mathf.Ceil((float)beKillers[k].killNum / (float)count);

                    // bigSkill的累積性傷害，只有be_killer有(目前只有魔力解放大招有累積性傷害)
                    if (beKillers[k].killNum > 0)
                    {
                        globalDamage += beKillers[k].killNum;
                    }

                    // delay becomes the frame time of the last hit, so the global total follows
                    // the final hit.
                    delay = float.Parse(time[count + 1]) * FRAME_TIME / mModel.TimeScale;

                    for (int i = 0; i < count; i++)
                    {
                        float fd = float.Parse(time[i + 2]) * FRAME_TIME / mModel.TimeScale;
                        // count is shared by the closures for this target and each run decrements
                        // it, so three hits see 2, 1 and 0; only the hit that brings it to 0 may
                        // kill the card, and the value passed on is the hits left.
                        UpdateManager.GetInstance().DelayCall(delegate (object arg)
                        {
                            BattleActionValue action = arg as BattleActionValue;
                            ParseDamage(action, (int)damage, xml, (--count == 0), true, count);
                        }, fd, beKillers[k]);
                    }
                }

                for (int k = 0; k < killers.Length; k++)
                {
                    int count = int.Parse(type[1]);

                    if (count > time.Length - 2)
                    {
                        Logger.Log("Damage Time配置錯誤!! skillID:" + value.hero_skill);
                        return;
                    }

                    float damage = Mathf.Ceil((float)killers[k].killNum / (float)count);

                    for (int i = 0; i < count; i++)
                    {
                        float fd = float.Parse(time[2 + i]) * FRAME_TIME / mModel.TimeScale;
                        UpdateManager.GetInstance().DelayCall(delegate (object arg)
                        {
                            BattleActionValue action = arg as BattleActionValue;
                            ParseDamage(action, (int)damage, xml, (--count == 0), true, count);
                        }, fd, killers[k]);
                    }
                }
            }

            // The global total appears 0.2 s after delay on the side that was targeted, summing
            // only positive be-killer damage.
            if (type[2] == "1") // 有全局數值
            {
                delay += (0.2f);
                UpdateManager.GetInstance().DelayCall(delegate ()
                {
                    if (mIsSkip) return;

                    BattleDirection dir = (value.targetId == mModel.EnemyUser.userid) ?
                        BattleDirection.Enemy : BattleDirection.Owner;

                    ShowGlobalDamageNumber(globalDamage, dir);
                }, delay);
            }
        }
    }

    /// <summary>
    /// Per-target version of ShowGroupDamage for one action, used at the trajectory and hit stages;
    /// it follows the same damage_time and damage_type rules but shows no global total.
    /// </summary>
    private void ShowSingleDamage(BattleActionValue action, int skillID, int timing, int point)
    {
        // single damage 通常是tracking/hitting才Show

        XmlSkillCell xml = XmlModel.Get<XmlSkillCell>(skillID);

        string[] time = xml.damage_time.Split(',');
        string[] type = xml.damage_type.Split(',');

        if (time.Length > 2 && time[0] == timing.ToString() && time[1] == point.ToString())
        {
            // ShowDamageValue
            if (type[0] == "1") // 一次性
            {
                UpdateManager.GetInstance().DelayCall(delegate ()
                {
                    ParseDamage(action, action.killNum, xml, true, false);
                }, float.Parse(time[2]) * FRAME_TIME / mModel.TimeScale);
            }
            else if (type[0] == "2") // 多次性
            {
                int count = int.Parse(type[1]);

                if (count > time.Length - 2)
                {
                    Logger.Log("Damage Time配置錯誤!! skillID:" + skillID);
                    return;
                }

                for (int i = 0; i < count; i++)
                {
                    float fd = float.Parse(time[i + 2]) * FRAME_TIME / mModel.TimeScale;
                    float damage = Mathf.Ceil((float)action.killNum / (float)count);

                    UpdateManager.GetInstance().DelayCall(delegate ()
                    {
                        ParseDamage(action, (int)damage, xml, (--count == 0), true, count);
                    }, fd);
                }
            }
        }
    }

    private void ShowShaker(string parameter, int timing)
    {
        // e.g. 1,1,2,3,4
        // state = ( 0: off, 1: ok )
        // mode = ( 1: v-Shaker, 2: h-Shaker )
        // timing = ( 1: before animate play, 2: start animate , 3: start hit animate )
        // delay = (frames)
        // duration = (frames)

        string[] arg = parameter.Split(',');

        // injur_id holds "state,mode,timing,delay,duration" with times in frames; a shake fires
        // only when state is "1" and the timing field matches this stage (1 release, 2 trajectory,
        // 3 hit). "1,1,2,3,6" at TimeScale 1 gives a vertical shake starting 0.25 s into the
        // trajectory and lasting 0.5 s; fewer than five fields logs and does nothing.
        if (arg[0] == "1")
        {
            BattleSceneShaker.Type type;

            if (arg.Length < 5)
            {
                Logger.Log("Shaker配置錯誤:" + parameter);
                return;
            }

            if (int.Parse(arg[2]) != timing)
            {
                return;
            }

            if (arg[1] == "1")
            {
                type = BattleSceneShaker.Type.Vertical;
            }
            else
            {
                type = BattleSceneShaker.Type.Horizontal;
            }

            float delay = float.Parse(arg[3]) * FRAME_TIME / mModel.TimeScale;
            float duration = float.Parse(arg[4]) * FRAME_TIME / mModel.TimeScale;

            UpdateManager.GetInstance().DelayCall(delegate ()
            {
                if (mShaker != null)
                {
                    mShaker.Shake(duration, type);
                }
            }, delay);
        }
    }

    /// <summary>
    /// Shows and applies one damage hit to the action's card. Popups are skipped for actions 3 and
    /// 5 and for dodges; action 2 shows a green '+' and others a red '-'. Multi-hit calls jitter
    /// the number up to 20 units each way and use InjureMore with the hits left, single hits use
    /// InjureOnce. Rage and HP are updated for any card that gets this far, but the card dies only
    /// when checkDie is set and isDie is "Y".
    /// </summary>
    private void ParseDamage(BattleActionValue action, long number, XmlSkillCell xml, bool checkDie, bool random, int times = 0)
    {
        if (mIsSkip) return;

        string cardKey = action.serverid + "-" + action.userid + "-" + action.hero_id;

        UIBattleHalfBodyRender target = GetCard(cardKey);
        if (target == null) return;

        Vector3 position = target.GetPosition(transform);
        if (action.action != 3 && action.action != 5 && action.isBi != "Y")
        {
            char type = (action.action == 2) ? '+' : '-';
            Vector3 initPosition = position;

            if (random)
            {
                int rx = NGUITools.RandomRange(-20, 20);
                int ry = NGUITools.RandomRange(-20, 20);
                initPosition.x += rx;
                initPosition.y += ry;
            }
            ShowDamageNumber(initPosition, number, type, action.isBao == "Y");

            if (type == '-')
            {
                if (random)
                {
                    target.InjureMore(times, mModel.TimeScale);
                }
                else
                {
                    target.InjureOnce(mModel.TimeScale);
                }
            }
        }

        bool isDead = (checkDie && action.isDie == "Y");
        target.ChangeRage(action.rageCur);
        target.ChangeHP(number, mModel.TimeScale, isDead);

        if (action.isFan == "Y")
        {
            ShowText(position, "fightback", false);
        }

        if (action.isBao == "Y")
        {
            ShowText(position, "critical");
        }

        if (action.isBi == "Y")
        {
            ShowText(position, "dodge", false);
            target.Dodge(mModel.TimeScale);
        }

        if (action.isDang == "Y")
        {
            ShowText(position, "block");

            UIMovableSpriteAnimation effect = CreateAnimation("130121");
            effect.transform.localPosition = position;
            effect.Play();
        }

        ParseBuffEffect(xml, position);
    }

    /// <summary>
    /// buf_effect needs at least five fields: fields 2 and 3 offset the position and field 4 names
    /// the text shown at 1.5 scale. A null skill shows nothing.
    /// </summary>
    private void ParseBuffEffect(XmlSkillCell xml, Vector3 position)
    {
        if (xml == null) return;

        string[] args = xml.buf_effect.Split(',');
        if (args.Length > 4)
        {
            position.x += float.Parse(args[2]);
            position.y += float.Parse(args[3]);
            ShowText(position, args[4], false, 1.5f);
        }
    }

    /// <summary>
    /// Runs a skill's visual pipeline of release, trajectory and hit, calling onFinish once the
    /// last hit callback arrives. Targets are the be-killers, or the killers when there are none;
    /// the first be-killer is the defender used for release placement. Damage hooks are called at
    /// each stage boundary with (timing, point) pairs, timing 3 release, 2 trajectory, 1 hit, point
    /// 1 before and 2 after, so the configuration decides when damage appears.
    /// </summary>
    private void PlaySeriesAnimation(BattleCourseValue value, EventDelegate.Callback onFinish)
    {
        if (mIsSkip) return;

        BattleActionValue[] killers = value.killer_update;
        BattleActionValue[] beKillers = value.be_killer_update;
        XmlSkillCell xml = XmlModel.Get<XmlSkillCell>(value.hero_skill);

        string cardKey = value.operServerid + "-" + value.operId + "-" + value.hero_id_att;
        UIBattleHalfBodyRender attackerCard = GetCard(cardKey);

        UIBattleHalfBodyRender defenderCard = null;
        if (beKillers.Length > 0)
        {
            cardKey = beKillers[0].serverid + "-" + beKillers[0].userid + "-" + beKillers[0].hero_id;
            defenderCard = GetCard(cardKey);
        }

        ShowGroupDamage(value, 3, 1);
        PlayReleaseAnimation(attackerCard, defenderCard, xml, delegate ()
        {
            ShowGroupDamage(value, 3, 2);

            string[] para = xml.trajectory_effect_id.Split(',');
            string[] hitting = xml.hit_effect_id.Split(',');

            // A trajectory config with fewer than three fields means the hit plays directly after
            // release.
            if (para.Length < 3) // directly hitting
            {
                if (beKillers.Length > 0)
                {
                    // Hit mode "1" plays a hit on each target and counts callbacks, finishing when
                    // the count reaches the number of targets, e.g. on the third callback for
                    // three targets; any other mode plays one hit on the first target and shows
                    // group damage.
                    if (hitting[0] == "1") // on the targetCard
                    {
                        int count = 0;

                        for (int i = 0; i < beKillers.Length; i++)
                        {
                            ShowSingleDamage(beKillers[i], value.hero_skill, 1, 1);
                            PlayHittingAnimation(beKillers[i], xml, delegate (object arg)
                            {
                                BattleActionValue action = arg as BattleActionValue;
                                ShowSingleDamage(action, value.hero_skill, 1, 2);

                                if (++count == beKillers.Length)
                                {
                                    onFinish();
                                }
                            });
                        }
                    }
                    else
                    {
                        ShowGroupDamage(value, 1, 1);

                        PlayHittingAnimation(beKillers[0], xml, delegate (object arg)
                        {
                            BattleActionValue action = arg as BattleActionValue;
                            ShowSingleDamage(action, value.hero_skill, 1, 2);

                            onFinish();
                        });
                    }

                }
                else if (killers.Length > 0)
                {
                    if (hitting[0] == "1") // on the targetCard
                    {
                        int count = 0;

                        for (int i = 0; i < killers.Length; i++)
                        {
                            ShowSingleDamage(killers[i], value.hero_skill, 1, 1);
                            PlayHittingAnimation(killers[i], xml, delegate (object arg)
                            {
                                BattleActionValue action = arg as BattleActionValue;
                                ShowSingleDamage(action, value.hero_skill, 1, 2);

                                if (++count == killers.Length)
                                {
                                    onFinish();
                                }
                            });
                        }
                    }
                    else
                    {
                        ShowGroupDamage(value, 1, 1);

                        PlayHittingAnimation(killers[0], xml, delegate (object arg)
                        {
                            BattleActionValue action = arg as BattleActionValue;
                            ShowSingleDamage(action, value.hero_skill, 1, 2);

                            onFinish();
                        });
                    }
                }

                return;
            }

            // Trajectory types 1 and 5 send one projectile per target, each followed by its own
            // hit; other types send one projectile to the first target and then hit as in the
            // direct case.
            if (para[0] == "1" || para[0] == "5") // Spec tracking
            {
                if (beKillers.Length > 0)
                {
                    int count = 0;

                    for (int i = 0; i < beKillers.Length; i++)
                    {
                        ShowSingleDamage(beKillers[i], value.hero_skill, 2, 1);
                        PlayTrackAnimation(attackerCard, beKillers[i], xml, delegate (object arg)
                        {
                            BattleActionValue action = arg as BattleActionValue;
                            ShowSingleDamage(action, value.hero_skill, 2, 2);
                            ShowSingleDamage(action, value.hero_skill, 1, 1);

                            PlayHittingAnimation(action, xml, delegate (object arg2)
                            {
                                BattleActionValue action2 = arg2 as BattleActionValue;
                                ShowSingleDamage(action2, value.hero_skill, 1, 2);

                                if (++count == beKillers.Length)
                                {
                                    onFinish();
                                }
                            });
                        });
                    }
                }
                else if (killers.Length > 0)
                {
                    int count = 0;

                    for (int i = 0; i < killers.Length; i++)
                    {
                        ShowSingleDamage(killers[i], value.hero_skill, 2, 1);
                        PlayTrackAnimation(attackerCard, killers[i], xml, delegate (object arg)
                        {
                            BattleActionValue action = arg as BattleActionValue;
                            ShowSingleDamage(action, value.hero_skill, 2, 2);
                            ShowSingleDamage(action, value.hero_skill, 1, 1);

                            PlayHittingAnimation(action, xml, delegate (object arg2)
                            {
                                BattleActionValue action2 = arg2 as BattleActionValue;
                                ShowSingleDamage(action2, value.hero_skill, 1, 2);

                                if (++count == killers.Length)
                                {
                                    onFinish();
                                }
                            });
                        });
                    }
                }
            }
            else
            {
                if (beKillers.Length > 0)
                {
                    ShowGroupDamage(value, 2, 1);

                    PlayTrackAnimation(attackerCard, beKillers[0], xml, delegate (object arg)
                    {
                        ShowGroupDamage(value, 2, 2);

                        // hitting to every target
                        if (hitting[0] == "1")
                        {
                            int count = 0;

                            for (int i = 0; i < beKillers.Length; i++)
                            {
                                ShowSingleDamage(beKillers[i], value.hero_skill, 1, 1);
                                PlayHittingAnimation(beKillers[i], xml, delegate (object arg2)
                                {
                                    BattleActionValue action2 = arg2 as BattleActionValue;
                                    ShowSingleDamage(action2, value.hero_skill, 1, 2);

                                    if (++count == beKillers.Length)
                                    {
                                        onFinish();
                                    }
                                });
                            }
                        }
                        else
                        {
                            ShowGroupDamage(value, 1, 1);

                            PlayHittingAnimation(beKillers[0], xml, delegate (object arg2)
                            {
                                BattleActionValue action2 = arg2 as BattleActionValue;
                                ShowSingleDamage(action2, value.hero_skill, 1, 2);
                                onFinish();
                            });
                        }
                    });
                }
                else if (killers.Length > 0)
                {
                    ShowGroupDamage(value, 2, 1);

                    PlayTrackAnimation(attackerCard, killers[0], xml, delegate (object arg)
                    {
                        ShowGroupDamage(value, 2, 2);

                        // hitting to every target
                        if (hitting[0] == "1")
                        {
                            int count = 0;

                            for (int i = 0; i < killers.Length; i++)
                            {
                                ShowSingleDamage(killers[i], value.hero_skill, 1, 1);
                                PlayHittingAnimation(killers[i], xml, delegate (object arg2)
                                {
                                    BattleActionValue action2 = arg2 as BattleActionValue;
                                    ShowSingleDamage(action2, value.hero_skill, 1, 2);

                                    if (++count == killers.Length)
                                    {
                                        onFinish();
                                    }
                                });
                            }
                        }
                        else
                        {
                            ShowGroupDamage(value, 1, 1);

                            PlayHittingAnimation(killers[0], xml, delegate (object arg2)
                            {
                                BattleActionValue action2 = arg2 as BattleActionValue;
                                ShowSingleDamage(action2, value.hero_skill, 1, 2);
                                onFinish();
                            });
                        }
                    });
                }
            }
        });
    }

    /// <summary>
    /// Plays a skill course from its SkillCell entry. action_id holds "movement,animation":
    /// movement 0 applies at once, 1 acts in place, 2 dashes in front of the flyHeroid target, 3
    /// dashes to the screen centre, 4 dashes to the target's height at x 0, and anything else only
    /// runs the pipeline. The movement paths raise the attacker, run PlaySeriesAnimation, move back
    /// and reset depth before onFinish; a missing entry logs and finishes at once.
    /// </summary>
    private void ParseSkillCell(BattleCourseValue value, EventDelegate.Callback onFinish)
    {
        string cardKey = value.operServerid + "-" + value.operId + "-" + value.hero_id_att;
        UIBattleHalfBodyRender attacker = GetCard(cardKey);
        XmlSkillCell xml = XmlModel.Get<XmlSkillCell>(value.hero_skill);

        if (xml == null)
        {
            Logger.Log("SkillCell.xml 不存在ID: " + value.hero_skill);
            onFinish();
            return;
        }

        string[] actionID = xml.action_id.Split(',');
        ShowOverlay(xml.scene_change, 1);

        if (actionID[0] == "0")
        {
            // ImmediateCourse advances to the next course by itself, so onFinish is not called on
            // this path.
            ImmediateCourse(value);
        }
        else if (actionID[0] == "1") // 原地施放
        {
            // In-place animations: 6 and 11 wave and start the pipeline after 0.3 / TimeScale, 7
            // zooms and waits 0.5, 8 and 9 play long attacks and wait 0.25, 10 dashes to the
            // centre first, and 12 to 17 hand the targets to guide action prefabs.
            if (actionID[1] == "6" || actionID[1] == "11")
            {
                attacker.BeTopDepth();
                attacker.Wave(mModel.TimeScale, delegate ()
                {
                    attacker.ResetDepth();
                });
                UpdateManager.GetInstance().DelayCall(delegate ()
                {
                    PlaySeriesAnimation(value, delegate ()
                    {
                        HideOverlay(xml.scene_change, 1);
                        attacker.ResetDepth();
                        onFinish();
                    });
                }, 0.3f / mModel.TimeScale);
            }
            else if (actionID[1] == "7")
            {
                attacker.BeTopDepth();
                attacker.Zoom(mModel.TimeScale, null);
                UpdateManager.GetInstance().DelayCall(delegate ()
                {
                    PlaySeriesAnimation(value, delegate ()
                    {
                        HideOverlay(xml.scene_change, 1);
                        attacker.ResetDepth();
                        onFinish();
                    });
                }, 0.5f / mModel.TimeScale);
            }
            else if (actionID[1] == "8")
            {
                attacker.BeTopDepth();
                attacker.LongAttack1(mModel.TimeScale, null);
                UpdateManager.GetInstance().DelayCall(delegate ()
                {
                    PlaySeriesAnimation(value, delegate ()
                    {
                        HideOverlay(xml.scene_change, 1);
                        attacker.ResetDepth();
                        onFinish();
                    });
                }, 0.25f / mModel.TimeScale);
            }
            else if (actionID[1] == "9")
            {
                attacker.BeTopDepth();
                attacker.LongAttack2(mModel.TimeScale, null);
                UpdateManager.GetInstance().DelayCall(delegate ()
                {
                    PlaySeriesAnimation(value, delegate ()
                    {
                        HideOverlay(xml.scene_change, 1);
                        attacker.ResetDepth();
                        onFinish();
                    });
                }, 0.25f / mModel.TimeScale);
            }
            else if (actionID[1] == "10")
            {
                CreateOverlay(79, 0.3f / mModel.TimeScale);

                Vector3 originalPosition = attacker.transform.localPosition;
                // The world origin in the card parent's space, minus the art root offset so the
                // art rather than the card origin lands there; a root at (0, 80) puts the card 80
                // below that point.
                Vector3 center = attacker.transform.parent.InverseTransformPoint(Vector3.zero);
                float duration = MOVE_TIME / mModel.TimeScale;
                center -= attacker.root.transform.localPosition;

                attacker.BeTopDepth();
                attacker.Move(center, duration, delegate ()
                {
                    attacker.LongAttack3(mModel.TimeScale, delegate ()
                    {
                        attacker.Zoom(mModel.TimeScale, null);
                        UpdateManager.GetInstance().DelayCall(delegate ()
                        {
                            if (mIsSkip) return;

                            CloseOverlay(0.2f / mModel.TimeScale);
                            PlaySeriesAnimation(value, delegate ()
                            {
                                attacker.Move(originalPosition, duration, delegate ()
                                {
                                    attacker.ResetDepth();
                                    onFinish();
                                }, false);
                            });
                        }, 0.5f / mModel.TimeScale);
                    });
                }, false);
            }
            else if (actionID[1] == "12")
            {
                GameObject prefab = AssetManager.LoadAtModule("GuideAction1", "GuideAction");
                GameObject go = NGUITools.AddChild(gameObject, prefab);
                GuideAction1 guide = go.GetComponent<GuideAction1>();
                guide.Data = value.be_killer_update;
                // After the guide action ends, each target takes its full damage in one hit with
                // death allowed, then the course finishes.
                guide.onFinished = delegate ()
                {
                    for (int i = 0; i < value.be_killer_update.Length; i++)
                    {
                        XmlSkillCell skill = XmlModel.Get<XmlSkillCell>(value.hero_skill);
                        ParseDamage(value.be_killer_update[i], value.be_killer_update[i].killNum, skill, true, false);
                    }
                    onFinish();
                };
            }
            else if (actionID[1] == "13")
            {
                GameObject prefab = AssetManager.LoadAtModule("GuideAction2", "GuideAction");
                GameObject go = NGUITools.AddChild(gameObject, prefab);
                GuideAction2 guide = go.GetComponent<GuideAction2>();
                guide.Data = value.be_killer_update;
                guide.onFinished = delegate ()
                {
                    for (int i = 0; i < value.be_killer_update.Length; i++)
                    {
                        XmlSkillCell skill = XmlModel.Get<XmlSkillCell>(value.hero_skill);
                        ParseDamage(value.be_killer_update[i], value.be_killer_update[i].killNum, skill, true, false);
                    }
                    onFinish();
                };
            }
            else if (actionID[1] == "14")
            {
                GameObject prefab = AssetManager.LoadAtModule("GuideAction3", "GuideAction");
                GameObject go = NGUITools.AddChild(gameObject, prefab);
                GuideAction3 guide = go.GetComponent<GuideAction3>();
                guide.Data = value.be_killer_update;
                guide.onFinished = delegate ()
                {
                    for (int i = 0; i < value.be_killer_update.Length; i++)
                    {
                        XmlSkillCell skill = XmlModel.Get<XmlSkillCell>(value.hero_skill);
                        ParseDamage(value.be_killer_update[i], value.be_killer_update[i].killNum, skill, true, false);
                    }
                    onFinish();
                };
            }
            else if (actionID[1] == "15")
            {
                GameObject prefab = AssetManager.LoadAtModule("GuideAction4", "GuideAction");
                GameObject go = NGUITools.AddChild(gameObject, prefab);
                GuideAction4 guide = go.GetComponent<GuideAction4>();
                guide.Data = value.be_killer_update;
                guide.onFinished = delegate ()
                {
                    for (int i = 0; i < value.be_killer_update.Length; i++)
                    {
                        XmlSkillCell skill = XmlModel.Get<XmlSkillCell>(value.hero_skill);
                        ParseDamage(value.be_killer_update[i], value.be_killer_update[i].killNum, skill, true, false);
                    }
                    onFinish();
                };
            }
            else if (actionID[1] == "16")
            {
                GameObject prefab = AssetManager.LoadAtModule("GuideAction5", "GuideAction");
                GameObject go = NGUITools.AddChild(gameObject, prefab);
                GuideAction5 guide = go.GetComponent<GuideAction5>();
                guide.Data = value.be_killer_update;
                guide.onFinished = delegate ()
                {
                    for (int i = 0; i < value.be_killer_update.Length; i++)
                    {
                        XmlSkillCell skill = XmlModel.Get<XmlSkillCell>(value.hero_skill);
                        ParseDamage(value.be_killer_update[i], value.be_killer_update[i].killNum, skill, true, false);
                    }
                    onFinish();
                };
            }
            else if (actionID[1] == "17")
            {
                GameObject prefab = AssetManager.LoadAtModule("GuideAction6", "GuideAction");
                GameObject go = NGUITools.AddChild(gameObject, prefab);
                GuideAction6 guide = go.GetComponent<GuideAction6>();
                guide.Data = value.be_killer_update;
                guide.onFinished = delegate ()
                {
                    for (int i = 0; i < value.be_killer_update.Length; i++)
                    {
                        XmlSkillCell skill = XmlModel.Get<XmlSkillCell>(value.hero_skill);
                        ParseDamage(value.be_killer_update[i], value.be_killer_update[i].killNum, skill, true, false);
                    }
                    onFinish();
                };
            }
            else
            {
                PlaySeriesAnimation(value, delegate ()
                {
                    HideOverlay(xml.scene_change, 1);
                    attacker.ResetDepth();
                    onFinish();
                });
                Logger.Log("預設的ActionID: " + xml.action_id);
            }
        }
        else if (actionID[0] == "2") // 衝到目標前
        {
            UIBattleHalfBodyRender target = GetCard(value.targetServerid + "-" + value.targetId + "-" + value.flyHeroid);
            if (target == null) return;

            Vector3 originalPosition = attacker.transform.localPosition;
            Vector3 targetWorld = target.root.transform.position;
            Vector3 targetLocal = attacker.transform.parent.InverseTransformPoint(targetWorld);
            Vector3 attackerRoot = attacker.root.transform.localPosition;
            Vector3 targetRoot = target.root.transform.localPosition;
            // Destination in the attacker parent's space built from the target's art root, e.g.
            // target local (100, 300), target root (0, -80) and attacker root (0, 80) give (100,
            // 300) + (0, -80) - (0, 160) = (100, 60).
            Vector3 destination = targetLocal + targetRoot - attackerRoot * 2f;
            float duration = MOVE_TIME / mModel.TimeScale;
            // Animation 9 makes the outward dash a jump; the return moves pass false.
            bool jump = actionID[1] == "9";

            attacker.BeTopDepth();
            attacker.Move(destination, duration, delegate ()
            {
                if (actionID[1] == "6")
                {
                    attacker.Wave(mModel.TimeScale, null);
                    UpdateManager.GetInstance().DelayCall(delegate ()
                    {
                        PlaySeriesAnimation(value, delegate ()
                        {
                            attacker.Move(originalPosition, duration, delegate ()
                            {
                                HideOverlay(xml.scene_change, 1);
                                attacker.ResetDepth();
                                onFinish();
                            }, false);
                        });
                    }, 0.3f / mModel.TimeScale);
                }
                else if (actionID[1] == "7")
                {
                    attacker.Zoom(mModel.TimeScale, null);
                    UpdateManager.GetInstance().DelayCall(delegate ()
                    {
                        PlaySeriesAnimation(value, delegate ()
                        {
                            attacker.Move(originalPosition, duration, delegate ()
                            {
                                HideOverlay(xml.scene_change, 1);
                                attacker.ResetDepth();
                                onFinish();
                            }, false);
                        });
                    }, 0.5f / mModel.TimeScale);
                }
                else
                {
                    Logger.Log("預設的ActionID: " + xml.action_id);
                    PlaySeriesAnimation(value, delegate ()
                    {
                        attacker.Move(originalPosition, duration, delegate ()
                        {
                            HideOverlay(xml.scene_change, 1);
                            attacker.ResetDepth();
                            onFinish();
                        }, false);
                    });
                }
            }, jump);
        }
        else if (actionID[0] == "3") // 衝到中央
        {
            Vector3 originalPosition = attacker.transform.localPosition;
            Vector3 center = attacker.transform.parent.InverseTransformPoint(Vector3.zero);
            float duration = MOVE_TIME / mModel.TimeScale;
            center -= attacker.root.transform.localPosition;

            attacker.BeTopDepth();
            attacker.Move(center, duration, delegate ()
            {
                if (actionID[1] == "6")
                {
                    attacker.BeTopDepth();
                    attacker.Wave(mModel.TimeScale, null);
                    UpdateManager.GetInstance().DelayCall(delegate ()
                    {
                        PlaySeriesAnimation(value, delegate ()
                        {
                            attacker.Move(originalPosition, duration, delegate ()
                            {
                                HideOverlay(xml.scene_change, 1);
                                attacker.ResetDepth();
                                onFinish();
                            }, false);
                        });
                    }, 0.3f / mModel.TimeScale);
                }
                else if (actionID[1] == "7")
                {
                    attacker.BeTopDepth();
                    attacker.Zoom(mModel.TimeScale, null);
                    UpdateManager.GetInstance().DelayCall(delegate ()
                    {
                        PlaySeriesAnimation(value, delegate ()
                        {
                            attacker.Move(originalPosition, duration, delegate ()
                            {
                                HideOverlay(xml.scene_change, 1);
                                attacker.ResetDepth();
                                onFinish();
                            }, false);
                        });
                    }, 0.5f / mModel.TimeScale);
                }
                else
                {
                    Logger.Log("預設的ActionID: " + xml.action_id);
                    PlaySeriesAnimation(value, delegate ()
                    {
                        attacker.Move(originalPosition, duration, delegate ()
                        {
                            HideOverlay(xml.scene_change, 1);
                            attacker.ResetDepth();
                            onFinish();
                        }, false);
                    });
                }
            }, false);
        }
        else if (actionID[0] == "4") // 衝到目標前的中線
        {
            UIBattleHalfBodyRender target = GetCard(value.targetServerid + "-" + value.targetId + "-" + value.flyHeroid);
            if (target == null) return;

            Vector3 originalPosition = attacker.transform.localPosition;
            Vector3 targetWorld = target.root.transform.position;
            Vector3 targetLocal = attacker.transform.parent.InverseTransformPoint(targetWorld);
            Vector3 attackerRoot = attacker.root.transform.localPosition;
            Vector3 targetRoot = target.root.transform.localPosition;
            Vector3 destination = targetLocal + targetRoot - attackerRoot * 2f;
            float duration = MOVE_TIME / mModel.TimeScale;
            // Same destination as the dash in front of the target, but x is set to 0 so the
            // attacker stops on the vertical centre line at the target's height.
            destination.x = 0;

            attacker.BeTopDepth();
            attacker.Move(destination, duration, delegate ()
            {
                if (actionID[1] == "6")
                {
                    attacker.BeTopDepth();
                    attacker.Wave(mModel.TimeScale, null);
                    UpdateManager.GetInstance().DelayCall(delegate ()
                    {
                        PlaySeriesAnimation(value, delegate ()
                        {
                            attacker.Move(originalPosition, duration, delegate ()
                            {
                                HideOverlay(xml.scene_change, 1);
                                attacker.ResetDepth();
                                onFinish();
                            }, false);
                        });
                    }, 0.3f / mModel.TimeScale);
                }
                else if (actionID[1] == "7")
                {
                    attacker.BeTopDepth();
                    attacker.Zoom(mModel.TimeScale, null);
                    UpdateManager.GetInstance().DelayCall(delegate ()
                    {
                        PlaySeriesAnimation(value, delegate ()
                        {
                            attacker.Move(originalPosition, duration, delegate ()
                            {
                                HideOverlay(xml.scene_change, 1);
                                attacker.ResetDepth();
                                onFinish();
                            }, false);
                        });
                    }, 0.5f / mModel.TimeScale);
                }
                else
                {
                    Logger.Log("預設的ActionID: " + xml.action_id);
                    PlaySeriesAnimation(value, delegate ()
                    {
                        attacker.Move(originalPosition, duration, delegate ()
                        {
                            HideOverlay(xml.scene_change, 1);
                            attacker.ResetDepth();
                            onFinish();
                        }, false);
                    });
                }
            }, false);
        }
        else
        {
            // Unknown movement types only run the pipeline, without raising the attacker first.
            PlaySeriesAnimation(value, delegate ()
            {
                HideOverlay(xml.scene_change, 1);
                onFinish();
            });
        }
    }

    /// <summary>
    /// Linkage skills use the same release, trajectory and hit pipeline as ordinary skills.
    /// </summary>
    private void ParseLinkageCell(BattleCourseValue value, EventDelegate.Callback onFinish)
    {
        PlaySeriesAnimation(value, onFinish);
    }

    /// <summary>
    /// Shows a pooled damage number at a position in effect space: the text is the sign plus the
    /// absolute value and the sprite prefix is green for '+' and red otherwise, e.g. -1234 with '-'
    /// gives "-1234" with "red_".
    /// </summary>
    private void ShowDamageNumber(Vector3 position, long num, char type, bool isCritical)
    {
        string animateName = string.Empty;
        string sprtTypeName = "red_";
        string strValue = System.Math.Abs(num).ToString();

        animateName = type + strValue;
        sprtTypeName = (type == '+') ? "gre_" : "red_";

        GameObject asset = UIBattleNumberRenderer.Get(effectTransform, position);
        UIBattleNumberRenderer ui = asset.GetComponent<UIBattleNumberRenderer>();
        ui.SetPrefix(sprtTypeName);
        ui.SetNumber(animateName);
        ui.StartTween(mModel.TimeScale);
    }

    /// <summary>
    /// Shows a course's total damage at the targeted side's centre, animated at the current time
    /// scale.
    /// </summary>
    private void ShowGlobalDamageNumber(long number, BattleDirection dir)
    {
        Vector3 position = (dir == BattleDirection.Enemy) ?
            sceneController.GetTopCenterPosition() : sceneController.GetBottomCenerPosition();

        GameObject asset = AssetManager.LoadAtModule("BattleGlobalDamageRenderer", "Battle");
        GameObject go = Object.Instantiate(asset) as GameObject;
        go.transform.parent = effectTransform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = position;

        UIBattleGlobalDamageRenderer ui = go.GetComponent<UIBattleGlobalDamageRenderer>();
        ui.SetNumber(number, mModel.TimeScale);
    }

    /// <summary>
    /// Spawns a floating text under this object; name is both the object name and the text key,
    /// offset lifts it by HERO_OFFSET, and scale sizes it in x and y.
    /// </summary>
    private void ShowText(Vector3 position, string name, bool offset = true, float scale = 1f)
    {
        GameObject asset = AssetManager.LoadAtModule("BattleTextRenderer", "Battle");
        GameObject go = Object.Instantiate(asset) as GameObject;

        if (offset)
        {
            position += new Vector3(0, HERO_OFFSET, 0);
        }

        go.transform.parent = transform;
        go.transform.localScale = new Vector3(scale, scale, 1f);
        go.transform.localPosition = position;
        go.name = name;

        UIBattleTextRenderer ui = go.GetComponent<UIBattleTextRenderer>();
        ui.SetText(name);
        ui.StartTween(mModel.TimeScale);
    }

    /// <summary>
    /// Like ShowText, but always lifted by HERO_OFFSET and tweened without the time scale.
    /// </summary>
    private void ShowLabel(Vector3 position, string name)
    {
        GameObject asset = AssetManager.LoadAtModule("BattleLabelRenderer", "Battle");
        GameObject go = Object.Instantiate(asset) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = position + new Vector3(0, HERO_OFFSET, 0);
        go.name = name;

        UIBattleLabelRenderer ui = go.GetComponent<UIBattleLabelRenderer>();
        ui.SetText(name);
        ui.StartTween();
    }

    /// <summary>
    /// On resume (false) with the socket disconnected, returns to the login screen; pausing itself
    /// does nothing here.
    /// </summary>
    private void OnPauseGame(object data)
    {
        bool pause = (bool)data;
        if (!pause && !SocketManager.GetInstance().IsConnected)
        {
            GameManager.GetInstance().RetrunLogin();
        }
    }
}
