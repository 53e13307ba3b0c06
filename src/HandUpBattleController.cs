/*
 * Plays back an auto battle on screen. It builds the hero card renderers for both sides, walks the
 * player's party forward between enemy waves, then replays the course list the model provides,
 * turning each course into card poses, effect animations, damage numbers, overlays and screen
 * shakes. Control runs BattleStart, the fade tween, MoveToNext, OnMoveFinished, OnStartBattle and
 * then the model's DoBattle; the model's "BattleStart" notification reaches OnBattleStart, which
 * registers the cards and starts the course chain. Course handlers call ExecuteNextCourse again
 * when their animations end, so courses run as a chain of callbacks rather than a loop. When the
 * model has no courses left, CourseFinished either loads the next enemy wave or shows rewards.
 * Cards are found through mAllCards under "serverid-userid-heroid" keys, durations are divided by
 * the model's TimeScale, and mIsSkip stops pending callbacks after a skip.
 */
using LitJson;
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Which side of the field a card or effect belongs to. The aliases share Owner's value 0, so every
/// `dir == BattleDirection.Owner` test in this class is also true for Player, Friend, Left and
/// LeftRight.
/// </summary>
public enum BattleDirection {
    Owner = 0,
    Enemy = 1,
    Bottom = 2,
    Top = 3,
    // The player's own side, under the names the battle renderers use.
    Player = Owner,
    Friend = Owner,
    Left = Owner,
    LeftRight = Owner
}
/// <summary>
/// The public Transform, scene and reward fields are never assigned in this class, so they must
/// already be wired when Start and BattleStart run.
/// </summary>
public class HandUpBattleController : MonoBehaviour {
    /// <summary>
    /// Parent of the player's card renderers; Start scales it to cancel the hang-up module's scale.
    /// </summary>
    public Transform ownerTransform;
    /// <summary>
    /// Parent of the enemy card renderers; Start rescales it and moves it vertically like
    /// ownerTransform.
    /// </summary>
    public Transform enemyTransform;
    /// <summary>
    /// Parent of transient effects, projectiles, tactics badges and damage numbers; SkipBattle
    /// destroys its children to cut running effects short.
    /// </summary>
    public Transform effectTransform;
    /// <summary>
    /// Zoomed to 0.85 by the first-order linkage effect and tweened back to 1 by OnResetLinkage.
    /// </summary>
    public Transform battleground;
    /// <summary>
    /// Anchors for the enemy (top) and player (bottom) linkage bars built in CreateLinkage.
    /// </summary>
    public Transform top, bottom;
    private UILabel mKey;
    private UIButton mStart;
    private UIButton mSkip;
    private UISprite mSpeed;
    private UIPanel mOverlay;
    private BattleSceneShaker mShaker;
    private AudioSource mAudio;
    /// <summary>
    /// Indexed by the army's formation position, length 7, so positions must stay within 0 to 6;
    /// StartDesign and FinishDesign walk slots 1 to 6.
    /// </summary>
    private UIBattleHalfBodyRender[] mOwnerCards;
    private UIBattleHalfBodyRender[] mEnemyCards;
    /// <summary>
    /// Maps "serverid-userid-heroid" to a card renderer; filled by RelateCard, cleared on each
    /// OnBattleStart, and read through GetCard by every course handler.
    /// </summary>
    private Dictionary<string, UIBattleHalfBodyRender> mAllCards;
    public HandUpBattleSceneController sceneController;
    public BattleRewardController rewardController;
    /// <summary>
    /// Linkage bars: the player's is built on the first CreateLinkage call, the enemy's only when
    /// the enemy's link_age_show is non-zero.
    /// </summary>
    private BattleLinkage mOwnerLinkage;
    private BattleLinkage mEnemyLinkage;
    /// <summary>
    /// Shared full-screen linkage splash, built lazily on first use and toggled active between
    /// uses.
    /// </summary>
    private UIBattleLinkageSplashInk mSplashLinkage;
    private UISprite mLinkageMask;
    /// <summary>
    /// Set by OnSkip and cleared by OnBattleStart; delayed damage and linkage callbacks check it so
    /// nothing from the skipped battle plays after SkipBattle has settled the HP bars.
    /// </summary>
    private bool mIsSkip;
    /// <summary>
    /// True while the party walks between waves, so OnSpeed knows it must also retime the scene
    /// scroll and the walk animation.
    /// </summary>
    private bool mIsMoving;
    private HandUpModel mModel;
    private GlobalModel mGlobalModel;
    /// <summary>
    /// mIsInit and mIsShowBatllte let BattleStart be called before Start: the request is remembered
    /// and replayed at the end of Start.
    /// </summary>
    private bool mIsInit;
    private bool mIsShowBatllte;
    /// <summary>
    /// Receives "Dorpout" events from Dropout; set through the Handler property and may be null.
    /// </summary>
    private TypeEventHandler mHandler;
    private const float CARD_OFFSET = 40f;
    /// <summary>
    /// Vertical lift of a normal hero's body from its slot; negated for enemies. ShowText and
    /// ShowLabel add HERO_OFFSET + 20 = 80 to raise text above a card.
    /// </summary>
    private const float HERO_OFFSET = 60f;
    /// <summary>
    /// Boss bodies sit higher: +100 on the player's side, -100 on the enemy's.
    /// </summary>
    private const float BOSS_OFFSET = 100f;
    /// <summary>
    /// Base effect frame rate; effects run at this times TimeScale, for example 12 * 2.8 = 33.6,
    /// truncated to 33 fps.
    /// </summary>
    private const float ANIMATE_FPS = 12f;
    /// <summary>
    /// Seconds for an attacker's move before dividing by TimeScale, for example 0.15 / 1.3 ≈ 0.115
    /// s.
    /// </summary>
    private const float MOVE_TIME = 0.15f;
    /// <summary>
    /// Projectile speed in local units per second before TimeScale; at 2.8 a projectile moves 6300
    /// units per second.
    /// </summary>
    private const float TRACK_SPEED = 2250f;
    /// <summary>
    /// One frame at 12 fps (about 1/12 s); converts frame counts in skill config into seconds, for
    /// example 6 frames at TimeScale 2.8 is 6 * 0.0833 / 2.8 ≈ 0.18 s.
    /// </summary>
    private const float FRAME_TIME = 0.0833333358f;
    /// <summary>
    /// Finds the UI pieces by child path, subscribes to model notifications, sizes the card arrays,
    /// and replays a BattleStart that arrived before initialisation.
    /// </summary>
    private void Start() {
        mKey = UnityHelper.GetLabel(transform, "Foreground/Top/Key");
        mStart = UnityHelper.GetButton(transform, "Foreground/Start");
        mSkip = UnityHelper.GetButton(transform, "Foreground/Bottom/Skip");
        mSpeed = UnityHelper.GetSprite(transform, "Foreground/Bottom/Speed");
        mShaker = UnityHelper.Get<BattleSceneShaker>(transform, "Battleground");
        mLinkageMask = UnityHelper.GetSprite(transform, "Foreground/Mask");
        mAudio = GetComponent<AudioSource>();
        // Stretches the linkage mask to the full screen height so it covers the field during the
        // first-order linkage.
        mLinkageMask.height = (int)Config.RealHeight;
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("Pause", OnPauseGame);
        mModel = ModelManager.GetModel<HandUpModel>();
        // The speed button's sprite name carries the current step, for example "speed_x2" for step
        // 2.
        mSpeed.spriteName = "speed_x" + mModel.TimeStep;
        mSkip.gameObject.SetActive(mModel.Skipable);
        // Skip stays disabled until CreateTactics enables it, so it cannot be pressed before the
        // course chain has started.
        mSkip.isEnabled = false;
        EventDelegate.Add(mSkip.onClick, OnSkip);
        UIEventListener.Get(mSpeed.gameObject).onClick = OnSpeed;
        mAllCards = new Dictionary<string, UIBattleHalfBodyRender>();
        mOwnerCards = new UIBattleHalfBodyRender[7];
        mEnemyCards = new UIBattleHalfBodyRender[7];
        // Cancels the hang-up module's scale on both card roots. With a module scale of 0.8 the
        // cards get 1.25, and the enemy root's y becomes 2400 * (1 - 1.25) - 25 = -625.
        if(ModuleManager.CityHangUp.transform.localScale.x != 0) {
            float scale = 1.0f / ModuleManager.CityHangUp.transform.localScale.x;
            ownerTransform.localScale = new Vector3(scale, scale, scale);
            enemyTransform.localScale = new Vector3(scale, scale, scale);
            enemyTransform.localPosition = new Vector3(enemyTransform.localPosition.x, 2400 * (1 - scale) - 25, enemyTransform.localPosition.y);
        }
        // Registered after the fields above exist, because the handlers use mAllCards and the card
        // arrays; OnDestroy removes the same two observers.
        mModel.AddObserver("BattleStart", OnBattleStart);
        mModel.AddObserver("BattleError", OnBattleError);
        mIsInit = true;
        if(mIsShowBatllte) {
            BattleStart();
        }
    }
    /// <summary>
    /// Starts a battle presentation. If Start has not run yet, it only sets the deferred flag and
    /// returns.
    /// </summary>
    public void BattleStart() {
        if(!mIsInit) {
            mIsShowBatllte = true;
            return;
        }
        mModel.IsInBattle = true;
        TweenAlpha tween = GetComponent<TweenAlpha>();
        // One-shot hook on the panel's fade tween: when it finishes, OnFadeComplete begins the
        // walk to the first wave.
        EventDelegate.Add(tween.onFinished, OnFadeComplete, true);
        sceneController.Data = mModel.SceneValue;
        // Outside guide mode this builds the player's army and the first enemy wave at once; guide
        // mode builds no cards here and only notifies "Initialized".
        if(!mModel.IsGuide) {
            CreateListCard(mModel.GetOwnerArmy(), BattleDirection.Owner);
            CreateListCard(mModel.GetNextEnemyArmy(), BattleDirection.Enemy);
        } else {
            mModel.NotifyAnObserver("Initialized", null);
        }
    }
    /// <summary>
    /// Detaches from both models so no notification reaches a destroyed component.
    /// </summary>
    private void OnDestroy() {
        if(mAllCards != null) {
            mAllCards.Clear();
            mAllCards = null;
        }
        if(mModel != null) {
            mModel.RemoveObserver("BattleStart", OnBattleStart);
            mModel.RemoveObserver("BattleError", OnBattleError);
            mModel = null;
        }
        if(mGlobalModel != null) {
            mGlobalModel.RemoveObserver("Pause", OnPauseGame);
        }
    }
    /// <summary>
    /// Returns null and shows an alert when the key is unknown, so every caller must check for null
    /// before using the card.
    /// </summary>
    private UIBattleHalfBodyRender GetCard(string tid) {
        if(mAllCards.ContainsKey(tid)) {
            return mAllCards[tid];
        } else {
            Alert.Show("戰鬥資料出錯!!\n 找不到卡牌TID: " + tid, string.Empty);
            return null;
        }
    }
    /// <summary>
    /// Instantiates and places one hero card for an army entry. effect selects the entrance: 0
    /// none, 1 fall with a landing shake, 2 fade in, 3 shake in. A null army is ignored.
    /// </summary>
    public void CreateCard(BattleArmyValue army, BattleDirection dir, int effect = 0, string nickname = "") {
        if(army == null) return;
        GameObject prefab = AssetManager.LoadAtModule("HandUpBattleHeroBodyRender", "HandUp");
        // Player cards go under ownerTransform with a positive lift; enemy cards go under
        // enemyTransform with the lift negated, so the body faces the other side.
        Transform owner = dir == BattleDirection.Owner ? ownerTransform : enemyTransform;
        float offset = dir == BattleDirection.Owner ? HERO_OFFSET : -HERO_OFFSET;
        GameObject go = null;
        UIBattleHalfBodyRender itemRenderer = null;
        // Bosses swap both the prefab and the lift (±100 instead of ±60).
        if(army.isBoss) {
            offset = dir == BattleDirection.Owner ? BOSS_OFFSET : -BOSS_OFFSET;
            prefab = AssetManager.LoadAtModule("BattleBossBodyRender", "Battle");
        }
        go = Instantiate(prefab) as GameObject;
        go.transform.parent = owner;
        go.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        itemRenderer = go.GetComponent<UIBattleHalfBodyRender>();
        itemRenderer.root.transform.localPosition = new Vector3(0, offset);
        itemRenderer.SetHero(army.hero_id, army.isBoss, army.isMonster, army.awakenLv, army.race_type, army.hero_relive);
        itemRenderer.Direction = dir;
        itemRenderer.Ghost = mModel.Ghostable;
        if(dir == BattleDirection.Owner) {
            Vector3 position = sceneController.GetBottomCardPosition(army.pos);
            // Render depth by row: positions 1 to 3 give (0 / 3 * 2) = 0, so 20, and positions 4
            // to 6 give 22. The middle column (2 and 5) gets +1, giving 20, 21, 20 / 22, 23, 22.
            int depth = 20 + ((army.pos- 1) / 3 * 2);
            if(army.pos == 2 || army.pos == 5) depth += 1;
            itemRenderer.SetPosition(position);
            itemRenderer.Depth = depth;
            // Stores the renderer by formation position; RelateCard and RebirthOwnerCard read the
            // card back from this slot.
            mOwnerCards[army.pos] = itemRenderer;
            // For these PvE battle types the awaken level shown comes from the player's current
            // lineup hero when one is found; otherwise the level set by SetHero stays.
            if(mModel.Type==BattleType.Dungeon || mModel.Type==BattleType.Elite ||mModel.Type==BattleType.Activity || mModel.Type==BattleType.Money){
                HeroValue hero = mGlobalModel.GetLineupHeroByID(army.hero_id);
                if(hero !=null){
                    itemRenderer.SetAwakenLevel(army.hero_id,hero.awaken_lv);
                }
            }
        } else {
            Vector3 position = sceneController.GetTopCardPosition(army.pos, mModel.WaveIndex);
            // Enemy depths run the other way: positions 1 to 3 give 22 and 4 to 6 give 20, with +1
            // for positions 2 and 5.
            int depth = 22 - ((army.pos - 1) / 3 * 2);
            if(army.pos == 2 || army.pos == 5) depth += 1;
            itemRenderer.SetPosition(position);
            itemRenderer.Depth = depth;
            // Enemy slots are keyed by position the same way, using the current wave's layout from
            // the scene controller.
            mEnemyCards[army.pos] = itemRenderer;
        }
        // A nickname, when passed, replaces the hero name on the card.
        if(nickname != string.Empty) {
            itemRenderer.SetName(nickname);
        }
        if(effect == 1) { // 落下, 抖動
            // The card is drawn on top while it falls and restored in the landing callback, which
            // also shakes the field vertically for 0.2 s.
            itemRenderer.BeTopDepth();
            itemRenderer.FallShow(delegate(){
                itemRenderer.ResetDepth();
                mShaker.Shake(0.2f, BattleSceneShaker.Type.Vertical);
            });
        } else if(effect == 2) { // 淡入淡出
            itemRenderer.FadeShow();
        } else if(effect == 3) { // 震動
            itemRenderer.ShakerShow(delegate(){
                mShaker.Shake(0.2f, BattleSceneShaker.Type.Vertical);
            });
        }
    }
    /// <summary>
    /// Plays a birth effect at the slot where the card will appear and creates the card with a
    /// fade-in (effect 2) when the effect reaches event frame 1, so the hero shows up during the
    /// effect.
    /// </summary>
    public void CreateEffectCard(BattleArmyValue army, BattleDirection dir, string nickname = "") {
        if(army == null) return;
        UIMovableSpriteAnimation bornEffect = CreateAnimation("130078");
        Vector3 position;
        Transform owner;
        // The effect sits 60 units above a player slot and 30 below an enemy slot.
        if(dir == BattleDirection.Owner) {
            position = sceneController.GetBottomCardPosition(army.pos);
            position.y += HERO_OFFSET;
            owner = ownerTransform;
        } else {
            position = sceneController.GetTopCardPosition(army.pos, mModel.WaveIndex);
            position.y -= HERO_OFFSET / 2;
            owner = enemyTransform;
        }
        // The slot position is in the card root's space; it goes to world space and back into
        // effectTransform's space because the effect is parented there.
        Vector3 worldPoint = owner.TransformPoint(position);
        Vector3 localPoint = effectTransform.InverseTransformPoint(worldPoint);
        bornEffect.transform.localPosition = localPoint;
        bornEffect.framerate = 10;
        bornEffect.AddEvent(1, delegate(){
            CreateCard(army, dir, 2, nickname);
        });
        bornEffect.Play();
    }
    /// <summary>
    /// Builds one card per entry with no entrance effect; a null list is ignored.
    /// </summary>
    public void CreateListCard(List<BattleArmyValue> armys, BattleDirection dir) {
        if(armys == null) return;
        for(int i = 0; i < armys.Count; ++i) {
            CreateCard(armys[i], dir);
        }
    }
    public void CreateListEffectCard(List<BattleArmyValue> armys, BattleDirection dir) {
        if(armys == null) return;
        for(int i = 0; i < armys.Count; ++i) {
            CreateEffectCard(armys[i], dir);
        }
    }
    /// <summary>
    /// Makes sure every army entry in the player's model army has a live card: missing cards are
    /// created silently, dead ones play the revive animation. Returns true only when at least one
    /// dead card was revived, which callers use to wait 1.5 / TimeScale seconds for that animation.
    /// </summary>
    public bool RebirthOwnerCard() {
        List<BattleArmyValue> armys = mModel.GetOwnerArmy();
        bool rebirth = false;
        if(armys == null) return rebirth;
        for(int i = 0; i < armys.Count; ++i) {
            if(mOwnerCards[armys[i].pos] == null) {
                CreateCard(armys[i], BattleDirection.Owner);
            } else if(mOwnerCards[armys[i].pos].Dead) {
                mOwnerCards[armys[i].pos].Rebirth(mModel.TimeScale);
                rebirth = true;
            }
        }
        return rebirth;
    }
    /// <summary>
    /// Binds the server's card state to the renderers for one side. It sets rage and HP, names the
    /// lead card, registers each card in mAllCards, and for the enemy side spreads the dropout
    /// items over the cards.
    /// </summary>
    public void RelateCard(BattleCardValue[] value, BattleDirection dir) {
        string serverid = string.Empty;
        UIBattleHalfBodyRender[] render = null;
        if(dir == BattleDirection.Owner) {
            render = mOwnerCards;
            // Prefix of every card key for this side, for example "12-3456"; the hero id is
            // appended below to make the full key.
            serverid = mModel.OwnerUser.serverid +"-"+ mModel.OwnerUser.userid;
        } else {
            render = mEnemyCards;
            serverid = mModel.EnemyUser.serverid +"-"+ mModel.EnemyUser.userid;
        }
        List<UIBattleHalfBodyRender> temp = new List<UIBattleHalfBodyRender>();
        for(int i=0; i<value.Length; ++i) {
            BattleCardValue card = value[i];
            if(render[card.pos] == null) { // 特殊ex情況多角色出場, 可能會拿不到卡, 再自行產出?
                BattleArmyValue item = new BattleArmyValue();
                item.hero_id = card.hero_id;
                item.pos = card.pos;
                item.awakenLv = card.awakenLv;
                item.race_type = card.race_type;
                item.hero_relive = card.hero_relive;
                CreateCard(item, dir);
            }
            // CreateCard above stores into this same array by position, so the slot is filled once
            // the line before has run.
            UIBattleHalfBodyRender itemRender = render[card.pos];
            itemRender.SetRage(card.rage);
            itemRender.SetMaxHP(card.maxHp);
            itemRender.SetHP(card.hp);
            itemRender.SetHPRemain(card.remain_hp);
            // HP bars were hidden by SetMoveAnimate during the walk and are turned back on here.
            itemRender.SetHPActive(true);
            itemRender.SetStatus(false);
            temp.Add(itemRender);
            // for 附身
            if(i == 0 && dir == BattleDirection.Enemy && card.userid.IndexOf("-") == -1) {
                itemRender.SetName(mModel.EnemyUser.nickName);
            }
            if(i == 0 && dir == BattleDirection.Owner && card.userid.IndexOf("-") == -1) {//攻方玩家
                itemRender.SetName(mModel.OwnerUser.nickName);
            }
            // Full key, for example "12-3456-305". When two cards produce the same key, the first
            // registration wins.
            string tid = serverid +"-"+ card.hero_id;
            if(!mAllCards.ContainsKey(tid)) {
                mAllCards.Add(tid, itemRender);
            }
        }
        // 處理原地掉落動畫
        if(dir == BattleDirection.Enemy) {
            List<BattleDropoutValue> dropouts = mModel.GetDropout();
            for(int i=0; i<temp.Count; ++i) {
                List<BattleDropoutValue> finals = new List<BattleDropoutValue>();
                for(int j=0; j<dropouts.Count; ++j) {
                    if(j % temp.Count == i) {
                        finals.Add(dropouts[j]);
                    }
                }
                if(finals.Count > 0) {
                    temp[i].SetDropoutCtrl(rewardController);
                    temp[i].SetDropoutItem(finals);
                }
            }
        }
    }
    /// <summary>
    /// Public shake for other components; uses the vertical shake type.
    /// </summary>
    public void Shake(float duration) {
        if(mShaker != null) {
            mShaker.Shake(duration, BattleSceneShaker.Type.Vertical);
        }
    }
    /// <summary>
    /// Settles the battle at once. It removes running effects, jumps each live card's HP to its
    /// remaining value, and hides the overlay, shake, linkage splash and zoom.
    /// </summary>
    private void SkipBattle() {
        // The child count is read once; Unity's Destroy takes effect at the end of the frame, so
        // GetChild(i) stays valid through the loop.
        int childCount = effectTransform.childCount;
        for(int i = 0; i < childCount; ++i) {
            Transform child = effectTransform.GetChild(i);
            Destroy(child.gameObject);
        }
        foreach(KeyValuePair<string, UIBattleHalfBodyRender> iter in mAllCards) {
            if(!iter.Value.Dead) {
                UIBattleHalfBodyRender render = iter.Value;
                render.ResetStatus();
                // The damage still to apply, for example 1200 current and 450 remaining gives 750,
                // shown as "-750"; cards already at or below their remaining HP are skipped.
                long remainHP = render.CurrentHP - render.RemainHP;
                if(remainHP <= 0) {
                    continue;
                }
                Vector3 position = render.GetPosition(transform);
                // The third argument is the same slot that ExecuteAction fills with the death
                // flag.
                render.ChangeHP(remainHP, mModel.TimeScale, true);
                ShowDamageNumber(position, remainHP, '-', false);
            }
        }
        if(mOverlay != null) {
            mOverlay.gameObject.SetActive(false);    
        }
        if(mShaker != null) {
            mShaker.EndShake();
        }
        if(mSplashLinkage != null) {
            mSplashLinkage.gameObject.SetActive(false);
        }
        OnResetLinkage();
    }
    /// <summary>
    /// Shows the player-versus-player header only for Arena, Snatch, Report and Diamond battles;
    /// Diamond uses its own prefab and controller.
    /// </summary>
    private void CreateUserInfo() {
        if(mModel.Type != BattleType.Arena && 
           mModel.Type != BattleType.Snatch &&
           mModel.Type != BattleType.Report &&
           mModel.Type != BattleType.Diamond) return;
        if(mModel.Type == BattleType.Diamond) {
            GameObject prefab = AssetManager.LoadAtModule("BattleDiamondUserInfo", "Battle");
            GameObject go = NGUITools.AddChild(gameObject, prefab);
            BattleDiamondUserController controller = go.GetComponent<BattleDiamondUserController>();
            controller.Data = mModel.RewardValue;
        } else {
            GameObject prefab = AssetManager.LoadAtModule("BattleUserInfo", "Battle");
            GameObject go = NGUITools.AddChild(gameObject, prefab);
            BattleUserController controller = go.GetComponent<BattleUserController>();
            controller.Data = mModel.RewardValue;
        }
        
    }
    /// <summary>
    /// Shows the formation (camp) badges before the first course. When neither side has a camp id
    /// it enables skip and starts the course chain right away.
    /// </summary>
    private void CreateTactics() {
        if(mModel.OwnerUser.campid == 0 && mModel.EnemyUser.campid == 0) {
            mSkip.isEnabled = true;
            ExecuteNextCourse();
            return;
        }
        // Darkens the field at depth 94 while the badges show.
        CreateOverlay(94, MOVE_TIME);
        GameObject prefab = AssetManager.LoadAtModule("BattleTacticsRender", "Battle");
        if(mModel.OwnerUser.campid != 0) {
            XmlFormation xmlFormation = XmlModel.Get<XmlFormation>((int)mModel.OwnerUser.campid);
            Vector3 position = sceneController.GetBottomCenerPosition();
            GameObject go = Instantiate(prefab) as GameObject;
            go.transform.parent = effectTransform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = position;
            UIBattleTacticsRender item = go.GetComponent<UIBattleTacticsRender>();
            item.Data = xmlFormation;
            // Half a second later, "power_up" text appears over each player card. The -70 here
            // plus ShowText's +80 lift nets +10 above the card position.
            UpdateManager.GetInstance().DelayCall(delegate(){
                for(int i = 0; i < mOwnerCards.Length; ++i) {
                    if(mOwnerCards[i] != null) {
                        position = mOwnerCards[i].GetPosition(transform);
                        position.y -= 70;
                        ShowText(position, "power_up");
                    }
                }
            }, 0.5f);
        }
        if(mModel.EnemyUser.campid != 0) {
            XmlFormation xmlFormation = XmlModel.Get<XmlFormation>((int)mModel.EnemyUser.campid);
            Vector3 position = sceneController.GetTopCenterPosition();
            GameObject go = Instantiate(prefab) as GameObject;
            go.transform.parent = effectTransform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = position;
            UIBattleTacticsRender item = go.GetComponent<UIBattleTacticsRender>();
            item.Data = xmlFormation;
            UpdateManager.GetInstance().DelayCall(delegate(){
                for(int i = 0; i < mEnemyCards.Length; ++i) {
                    if(mEnemyCards[i] != null) {
                        position = mEnemyCards[i].GetPosition(transform);
                        position.y -= 70;
                        ShowText(position, "power_up");
                    }
                }
            }, 0.5f);
        }
        // The overlay closes at 0.5 s and the course chain starts at 0.75 s, after the badges;
        // skip is enabled at the same moment.
        UpdateManager.GetInstance().DelayCall(delegate() {
            CloseOverlay(0.1f);
        }, 0.5f);
        UpdateManager.GetInstance().DelayCall(delegate() {
            mSkip.isEnabled = true;
            ExecuteNextCourse();
        }, 0.75f);
    }
    /// <summary>
    /// Builds the linkage bars once and resets their progress. skill_str is split on '_' and needs
    /// at least three parts, for example "a_b_c" gives SetSkill("a", "b", "c", ...); the last
    /// argument is false for the player and true for the enemy.
    /// </summary>
    private void CreateLinkage() {
        GameObject prefab = AssetManager.LoadAtModule("BattleLinkage", "Battle");
        if(mOwnerLinkage == null) {
            GameObject go = NGUITools.AddChild(bottom.gameObject, prefab);
            go.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            mOwnerLinkage = go.GetComponent<BattleLinkage>();
            mOwnerLinkage.Data = BattleDirection.Owner;
            mOwnerLinkage.onReset = OnResetLinkage;
            mOwnerLinkage.Depth = 30;
            string[] skillStr = mModel.OwnerUser.skill_str.Split('_');
            if(skillStr.Length > 2) {
                mOwnerLinkage.SetSkill(skillStr[0], skillStr[1], skillStr[2], false);
            }
            // A zero link_age_show on the player's side still builds the bar but locks it.
            if(mModel.OwnerUser.link_age_show == 0) {
                mOwnerLinkage.Lock();
            }
        }
        if(mModel.EnemyUser.link_age_show != 0 && mEnemyLinkage == null) {
            GameObject go = NGUITools.AddChild(top.gameObject, prefab);
            mEnemyLinkage = go.GetComponent<BattleLinkage>();
            mEnemyLinkage.Data = BattleDirection.Enemy;
            mEnemyLinkage.onReset = OnResetLinkage;
            mEnemyLinkage.Depth = 30;
            string[] skillStr = mModel.EnemyUser.skill_str.Split('_');
            if(skillStr.Length > 2) {
                mEnemyLinkage.SetSkill(skillStr[0], skillStr[1], skillStr[2], true);
            }
        }
        SetLinkageProgress(true);
    }
    private void PlaySound(string name, float pitch) {
    }
    /// <summary>
    /// Undoes the linkage zoom: if the battleground is still below scale 1 (0.85 after a
    /// first-order linkage), it tweens back over 0.5 / TimeScale and restores the battle's own
    /// scene.
    /// </summary>
    private void OnResetLinkage() {
        Vector3 origin = battleground.transform.localScale;
        if(origin.x < 1.0f) {
            TweenScale scale = TweenScale.Begin(battleground.gameObject, 0.5f / mModel.TimeScale, Vector3.one);
            scale.method = UITweener.Method.EaseOut;
            sceneController.ChangeScene(mModel.SceneValue.name, 1.0f, mModel.TimeScale);
        }
    }
    /// <summary>
    /// Fades in the shared dark overlay at the given depth, building it on first use. Depth 94 is
    /// used for tactics and linkage, 90 or 79 for skill scene changes.
    /// </summary>
    private void CreateOverlay(int depth, float duration) {
        if(mOverlay == null) {
            GameObject prefab = AssetManager.LoadAtModule("BattleOverlay", "Battle");
            GameObject go = Instantiate(prefab) as GameObject;
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            mOverlay = go.GetComponent<UIPanel>();
        }
        mOverlay.alpha = 0;
        mOverlay.depth = depth;
        mOverlay.gameObject.SetActive(true);
        TweenAlpha lastTween = mOverlay.GetComponent<TweenAlpha>();
        // Clears listeners left by an earlier CloseOverlay, so its "deactivate when faded"
        // callback cannot fire after this new fade-in starts.
        if(lastTween != null) {
            lastTween.onFinished.Clear();
        }
        // Fades to 0.7 alpha, not fully opaque, so the field stays visible.
        TweenAlpha.Begin(mOverlay.gameObject, duration, 0.7f);
    }
    /// <summary>
    /// Does nothing when there is no overlay or it is already transparent; otherwise it fades to 0
    /// and deactivates the overlay with a one-shot callback.
    /// </summary>
    private void CloseOverlay(float duration) {
        if(mOverlay == null || mOverlay.alpha == 0) return;
        TweenAlpha tween = TweenAlpha.Begin(mOverlay.gameObject, duration, 0f);
        EventDelegate.Add(tween.onFinished, delegate(){
            mOverlay.gameObject.SetActive(false);
        }, true);
    }
    /// <summary>
    /// The battle key label is shown only in debug builds and only when the key is not empty.
    /// </summary>
    private void CreateKey(string key) {
        if(!Config.IsDebugVersion || key == string.Empty) {
            mKey.gameObject.SetActive(false);
            return;
        } else {
            mKey.text = key;
            mKey.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Switching the walk on also hides HP bars, zeroes rage and removes buffs, so cards look fresh
    /// entering the next wave; switching it off only stops the walk.
    /// </summary>
    private void SetMoveAnimate(bool enable) {
        for(int i = 0; i < mOwnerCards.Length; ++i) {
            if(mOwnerCards[i] != null) {
                if(enable) {
                    mOwnerCards[i].StartWalk(mModel.TimeScale);
                    mOwnerCards[i].SetHPActive(false);
                    mOwnerCards[i].SetRage(0);
                    mOwnerCards[i].RemoveAllBuff();
                } else {
                    mOwnerCards[i].EndWalk();
                }
            }
        }
    }
    /// <summary>
    /// Re-applies the model's current TimeScale to each walking player card; OnSpeed calls it while
    /// mIsMoving.
    /// </summary>
    private void SetMoveAnimateSpeed(float speed) {
        for(int i = 0; i < mOwnerCards.Length; ++i) {
            if(mOwnerCards[i] != null) {
                mOwnerCards[i].SetWalkSpeed(mModel.TimeScale);
            }
        }
    }
    /// <summary>
    /// Resets both bars to zero progress and shows or hides them; MoveToNext hides them for the
    /// walk and CreateLinkage shows them.
    /// </summary>
    private void SetLinkageProgress(bool enable) {
        if(mOwnerLinkage != null) {
            mOwnerLinkage.ResetSkill();
            mOwnerLinkage.SetProgress(0);
            mOwnerLinkage.gameObject.SetActive(enable);
        }
        if(mEnemyLinkage != null) {
            mEnemyLinkage.ResetSkill();
            mEnemyLinkage.SetProgress(0);
            mEnemyLinkage.gameObject.SetActive(enable);
        }
    }
    /// <summary>
    /// Manual lineup mode. For slots 1 to 6 it places a drop surface (depth 70 + row * 2, +1 for
    /// slots 2 and 5); for occupied slots it adds a 150×170 collider centred on the card body and a
    /// drag handler that reports swaps to ChangePosition.
    /// </summary>
    private void StartDesign() {
        for(int i = 1; i < mOwnerCards.Length; ++i) {
            GameObject prefab = AssetManager.LoadAtModule("BattleDragDropSurface", "Battle");
            GameObject go = Instantiate(prefab) as GameObject;
            go.transform.parent = ownerTransform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = sceneController.GetBottomCardPosition(i);
            int depth = 70 + ((i - 1) / 3 * 2);
            if(i == 2 || i == 5) depth += 1;
            UIBattleDragDropSurface surface = go.GetComponent<UIBattleDragDropSurface>();
            surface.position = i;
            surface.depth = depth;
            if(mOwnerCards[i] != null) {
                surface.itemRenderer = mOwnerCards[i].gameObject;
                BoxCollider collider = mOwnerCards[i].gameObject.AddComponent<BoxCollider>();
                collider.center = mOwnerCards[i].root.transform.localPosition;
                collider.size = new Vector3(150, 170, 0);
                UIBattleDragDropHeroRender render = mOwnerCards[i].gameObject.AddComponent<UIBattleDragDropHeroRender>();
                render.position = i;
                render.handler = ChangePosition;
            }
        }
    }
    /// <summary>
    /// Removes what StartDesign added: the surfaces' GameObjects, then only the collider and drag
    /// components on the cards, so the cards themselves stay.
    /// </summary>
    private void FinishDesign() {
        UIBattleDragDropSurface[] surfaces = ownerTransform.GetComponentsInChildren<UIBattleDragDropSurface>();
        for(int i = 0; i < surfaces.Length; ++i) {
            Destroy(surfaces[i].gameObject);
        }
        for(int i = 1; i < mOwnerCards.Length; ++i) {
            if(mOwnerCards[i] != null) {
                BoxCollider collider = mOwnerCards[i].GetComponent<BoxCollider>();
                UIBattleDragDropHeroRender render = mOwnerCards[i].GetComponent<UIBattleDragDropHeroRender>();
                Destroy(collider);
                Destroy(render);
            }
        }
    }
    /// <summary>
    /// Applies a drag swap. It swaps the two renderers in mOwnerCards and swaps the pos values in
    /// the model's army, so later card creation and revival use the new layout. With pos1 = 2 and
    /// pos2 = 5, the entry at 2 moves to 5 and the entry at 5 moves to 2; the else-if checks each
    /// entry once, so a moved entry is not swapped back.
    /// </summary>
    private void ChangePosition(object data) {
        ASObject array = data as ASObject;
        int pos1 = (int)array["pos1"];
        int pos2 = (int)array["pos2"];
        UIBattleHalfBodyRender renderPos1 = mOwnerCards[pos1];
        mOwnerCards[pos1] = mOwnerCards[pos2];
        mOwnerCards[pos2] = renderPos1;
        List<BattleArmyValue> army = mModel.GetOwnerArmy();
        for(int i = 0; i < army.Count; ++i) {
            if(army[i].pos == pos1) {
                army[i].pos = pos2;
            } else if(army[i].pos == pos2) {
                army[i].pos = pos1;
            }
        }

    }
    /// <summary>
    /// Positions 7 and above are ignored. The card fades out over 0.5 s, and renders[pos] is read
    /// when the fade finishes, not when it starts.
    /// </summary>
    public void RemoveCard(int pos, BattleDirection dir) {
        if(pos >= 7) return;
        UIBattleHalfBodyRender[] renders = dir == BattleDirection.Enemy ? mEnemyCards : mOwnerCards;
        if(renders[pos] != null) {
            TweenAlpha tween = TweenAlpha.Begin(renders[pos].gameObject, 0.5f, 0);
            EventDelegate.Add(tween.onFinished, delegate() {
                Destroy(renders[pos]);
            }, true);
        }
    }
    /// <summary>
    /// Fades out each enemy card. UITweener.current is the tween whose onFinished is running, so
    /// each callback destroys its own card without capturing the loop index.
    /// </summary>
    public void RemoveAllEnemy() {
        for(int i = 0; i < mEnemyCards.Length; ++i) {
            if(mEnemyCards[i] != null) {
                TweenAlpha tween = TweenAlpha.Begin(mEnemyCards[i].gameObject, 0.5f, 0);
                EventDelegate.Add(tween.onFinished, delegate() {
                    Destroy(UITweener.current.gameObject);
                }, true);
            }
        }
    }
    /// <summary>
    /// Same fade-out for player cards, leaving the card at withoutPos in place.
    /// </summary>
    public void RemoveAllOwner(int withoutPos) {
        for(int i = 0; i < mOwnerCards.Length; ++i) {
            if(i != withoutPos && mOwnerCards[i] != null) {
                TweenAlpha tween = TweenAlpha.Begin(mOwnerCards[i].gameObject, 0.5f, 0);
                EventDelegate.Add(tween.onFinished, delegate() {
                    Destroy(UITweener.current.gameObject);
                }, true);
            }
        }
    }
    /// <summary>
    /// Ends the presentation: clears the damage number renderers, lets the model finish, hides this
    /// module (the second argument is false for replays), stops audio, then notifies "BattleFinish"
    /// last so observers see IsInBattle already false.
    /// </summary>
    public void FinishBattle(bool isReplay = false) {
        UIHandUpBattleNumberRenderer.Clear();
        mModel.FinishBattle();
        ModuleManager.Hide(gameObject, !isReplay);
        AudioManager.GetInstance().StopSound();
        mModel.IsInBattle = false;
        mModel.NotifyAnObserver("BattleFinish", null);
    }
    /// <summary>
    /// Starts the walk to the next wave: the party walks, the linkage bars hide, and the scene
    /// scrolls at the current TimeScale until OnMoveFinished.
    /// </summary>
    public void MoveToNext() {
        mIsMoving = true;
        SetMoveAnimate(true);
        SetLinkageProgress(false);
        sceneController.Move(mModel.TimeScale, new EventDelegate.Callback(OnMoveFinished));
    }
    /// <summary>
    /// Builds the result panel. Reward entries with bid 9 and ids 99901 or 99911 fly out as
    /// "coin_silver" and "exp" drops; the remaining entries are counted into one "spoils" drop. For
    /// example, five entries with one of each special id give a spoils value of 3.
    /// </summary>
    public void ShowReward() {
        BattleRewardValue reward = mModel.RewardValue;
        reward.result = mModel.Result;
        GameObject prefab = AssetManager.LoadAtModule("HandUpBattleFinish", "HandUp");
        int itemCounts = 0;
        if(mModel.BattleFightValue.rewardInfo!=null){
            itemCounts = mModel.BattleFightValue.rewardInfo.Length;
            for(int i=0;i<mModel.BattleFightValue.rewardInfo.Length;i++){
                if(mModel.BattleFightValue.rewardInfo[i].bid==9){
                    if(mModel.BattleFightValue.rewardInfo[i].id==99901){
                        BattleDropoutValue item = new BattleDropoutValue();
                        item.type = "coin_silver";
                        item.value = mModel.BattleFightValue.rewardInfo[i].num;
                        Dropout(item,1.0f);
                        itemCounts--;
                    }else if(mModel.BattleFightValue.rewardInfo[i].id==99911){
                        BattleDropoutValue item = new BattleDropoutValue();
                        item.type = "exp";
                        item.value = mModel.BattleFightValue.rewardInfo[i].num;
                        Dropout(item,1.0f);    
                        itemCounts--;
                    }
                }
            }
            if(itemCounts >0){
                BattleDropoutValue item = new BattleDropoutValue();
                item.type = "spoils";
                item.value = itemCounts;
                Dropout(item,1.0f);
            }
            
        }
       
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.GetComponent<HandUpBattleFinish>().Data = reward;
        // The panel reports back through OnRewardFinish; its "FinishConfirm" event ends the
        // battle.
        go.GetComponent<HandUpBattleFinish>().eventHandler = OnRewardFinish;
        // A level-up popup opens over the panel, and closing it re-runs the city guide check.
        if(mModel.IsLevelup) {
            LevelupPopup.Show(delegate() {
                CityModel cityModel = ModelManager.GetModel<CityModel>();
                cityModel.CheckGuide();
            });
        }
    }
    /// <summary>
    /// Skip button. A repeated press is ignored. Outside debug builds a non-empty SkipTips shows
    /// the tip and blocks the skip. Otherwise the battle settles at once and CourseFinished runs
    /// after a fixed 0.8 s that is not scaled by TimeScale.
    /// </summary>
    private void OnSkip() {
        if(mIsSkip) return;
        string skip = mModel.SkipTips;
        if(!Config.IsDebugVersion && skip != string.Empty) {
            LabelAlert.Show(skip);
            return;
        }
        mIsSkip = true;
        SkipBattle();
        UpdateManager.GetInstance().DelayCall(CourseFinished, 0.8f);
    }
    /// <summary>
    /// Cycles the speed step 1 → 2 → 3 → 1 and maps it to TimeScale 1.3, 2.8 or 4.2. From step 2
    /// with a user level below 30, max drops to 2, so the step wraps to 1 and a notice shows; for
    /// example step 2 at level 25 becomes step 1 and TimeScale 1.3.
    /// </summary>
    private void OnSpeed(GameObject go) {
        int max = 3;
        if(mModel.TimeStep == 2 && mGlobalModel.User.level < 30) { //等級達到30級後再開啟3倍速
            max = 2;
            LabelAlert.Show("等級達到30級後可開啟戰鬥3倍加速");
        }
        if(++mModel.TimeStep > max) {
            mModel.TimeStep = 1;
        }
        mSpeed.spriteName = "speed_x" + mModel.TimeStep;
        if(mModel.TimeStep == 1) {
            mModel.TimeScale = 1.3f;
        } else if(mModel.TimeStep == 2) {
            mModel.TimeScale = 2.8f;
        } else if(mModel.TimeStep == 3) {
            mModel.TimeScale = 4.2f;
        }
        // Changing speed during the walk must also retime the running scene scroll and walk
        // animation; other animations pick up the new TimeScale when they next start.
        if(mIsMoving) {
            sceneController.TimeScale = mModel.TimeScale;
            SetMoveAnimateSpeed(mModel.TimeScale);
        }
        // Stores the chosen TimeScale under a "serverid_userid" key, so each account on each
        // server keeps its own speed.
        LoginModel loginModel = ModelManager.GetModel<LoginModel>();
        string key = loginModel.Parameter.server_id + "_" + mGlobalModel.User.id;
        PlayerPrefs.SetFloat(key,mModel.TimeScale);
    }
    /// <summary>
    /// End of the walk: stops walking and goes on to the wave banner and the battle start.
    /// </summary>
    private void OnMoveFinished() {
        mIsMoving = false;
        SetMoveAnimate(false);
        OnStartBattle();
    }
    /// <summary>
    /// In guide mode the walk is not started here; the guide flow drives it instead.
    /// </summary>
    private void OnFadeComplete() {
        if(!mModel.IsGuide) {
            MoveToNext();
        }
    }
    /// <summary>
    /// Revives player cards, then shows the stage banner unless NodeName is empty. Multi-wave
    /// stages get the wave index appended to the title and a "wave/max" counter. The banner waits 1
    /// / TimeScale s and then fades over 0.5 / TimeScale s before the start check; at 1.3 that is
    /// about 0.77 s plus 0.38 s.
    /// </summary>
    private void OnStartBattle() {
        bool rebirth = RebirthOwnerCard();
        // 關卡名字
        if(mModel.NodeName == string.Empty) {
            OnCheckStart(rebirth);
            return;
        }
        GameObject prefab = AssetManager.LoadAtModule("BattleProgress", "Battle");
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(0, Config.RealHeight / 4, 0);
        UILabel title = UnityHelper.GetLabel(go, "Title");
        if(mModel.WaveMax == 1) {
            title.text = mModel.NodeName;
        } else {
            title.text = mModel.NodeName + mModel.WaveIndex;
        }
        UILabel value = UnityHelper.GetLabel(go, "Value");
        value.text = mModel.WaveIndex + "/" + mModel.WaveMax;
        TweenAlpha tween = TweenAlpha.Begin(go, 0.5f / mModel.TimeScale, 0);
        tween.delay = 1.0f / mModel.TimeScale;
        EventDelegate.Add(tween.onFinished, delegate() {
            Destroy(go);
            OnCheckStart(rebirth);
        }, true);
    }
    /// <summary>
    /// Starts at once when the battle is not Automatic or AutoStart is set. Otherwise, after the
    /// revive delay, it opens the lineup editor and a one-shot Start button.
    /// </summary>
    private void OnCheckStart(bool rebirth) {
        if(!mModel.Automatic || mModel.AutoStart) {
            OnAutoStart(rebirth);
        } else {
            float delay = rebirth ? 1.5f / mModel.TimeScale : 0.0f;
            UpdateManager.GetInstance().DelayCall(delegate() {
                StartDesign();
                mStart.gameObject.SetActive(true);
                EventDelegate.Add(mStart.onClick, OnClickStart, true);
            }, delay);
        }
    }
    /// <summary>
    /// Guide battles tell the guide "MoveFinish"; other battles ask the model to run the fight.
    /// Both wait 1.5 / TimeScale s when cards were revived, so the revive animation finishes first.
    /// </summary>
    private void OnAutoStart(bool rebirth) {
        if(mModel.IsGuide) {
            if(!rebirth) {
                mModel.NotifyAnObserver("MoveFinish", null);
            } else {
                UpdateManager.GetInstance().DelayCall(delegate() {
                    mModel.NotifyAnObserver("MoveFinish", null);
                }, 1.5f / mModel.TimeScale);
            }
        } else {
            if(!rebirth) {
                mModel.DoBattle();
            } else {
                UpdateManager.GetInstance().DelayCall(mModel.DoBattle, 1.5f / mModel.TimeScale);
            }
        }
    }
    /// <summary>
    /// Closes the lineup editor before requesting the fight, so the swapped positions are already
    /// in the model's army.
    /// </summary>
    private void OnClickStart() {
        FinishDesign();
        mStart.gameObject.SetActive(false);
        mModel.DoBattle();
    }
    /// <summary>
    /// Runs when the model's fight data arrives. It re-registers the cards from the fresh card
    /// data, then shows the key, user info, tactics (which starts the course chain) and linkage
    /// bars.
    /// </summary>
    private void OnBattleStart(object arg) {
        mIsSkip = false;
        mAllCards.Clear();
        RelateCard(mModel.OwnerCards, BattleDirection.Owner);
        RelateCard(mModel.EnemyCards, BattleDirection.Enemy);
        CreateKey(mModel.Key);
        CreateUserInfo();
        CreateTactics();
        CreateLinkage();
    }
    private void OnBattleError(object arg) {
        FinishBattle();
    }
    private void OnRewardFinish(string type, object arg) {
        if(type == "FinishConfirm") {
            FinishBattle();
        }
    }
    /// <summary>
    /// Runs after the last course or after a skip. Guide battles hand control to the guide. A
    /// victory with another enemy wave left creates that wave and walks on; other outcomes show
    /// rewards. Nothing happens when rewardController is null.
    /// </summary>
    private void CourseFinished() {
        if(rewardController == null) return;
        rewardController.Data = mModel.RewardValue;
        rewardController.InvalidNow();
        if(mModel.IsGuide) {
            mSkip.isEnabled = false;
            rewardController.SetRound(0);
            mModel.NotifyAnObserver("CourseFinish", null);
        } else {
            // Resets the reward display and disables skip for the walk; CreateTactics enables skip
            // again in the next wave.
            if(mModel.Result == BattleResult.Victory) { // 玩家勝利
                List<BattleArmyValue> armys = mModel.GetNextEnemyArmy();
                if(armys != null) { // 如果還有下一波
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
    }
    /// <summary>
    /// Takes the next course from the model. It updates whichever linkage bars belong to the acting
    /// or targeted user, shows the round (the course's round + 1), and dispatches the course. With
    /// no courses left it schedules CourseFinished after 0.8 / TimeScale s, about 0.62 s at 1.3.
    /// </summary>
    private void ExecuteNextCourse() {
        // After a skip no new course starts, so the chain stops here.
        if(mIsSkip) return;
        BattleCourseValue course = mModel.GetNextCourse();
        if(course != null) {
            if(mOwnerLinkage != null) {
                if(course.operId == mModel.OwnerUser.userid) {
                    mOwnerLinkage.SetProgress(course.link_age_num_oper);
                } else if(course.targetId == mModel.OwnerUser.userid) {
                    mOwnerLinkage.SetProgress(course.link_age_num_target);
                }
            }
            if(mEnemyLinkage != null) {
                if(course.operId == mModel.EnemyUser.userid) {
                    mEnemyLinkage.SetProgress(course.link_age_num_oper);
                } else if(course.targetId == mModel.EnemyUser.userid) {
                    mEnemyLinkage.SetProgress(course.link_age_num_target);
                }
            }
            rewardController.SetRound(course.round + 1);
            ExecuteCourse(course);

        } else {
            UpdateManager.GetInstance().DelayCall(CourseFinished, 0.8f / mModel.TimeScale);
        }
    }
    /// <summary>
    /// The skill id falls back from hero_skill to awake_skill to link_age_skill_small, so later
    /// steps see the first non-zero id. The action code then picks the handler, and codes not
    /// listed go to ImmediateCourse.
    /// </summary>
    private void ExecuteCourse(BattleCourseValue course) {
        if(course.hero_skill == 0) {
            course.hero_skill = course.awake_skill;//攻方大招
        }
        if(course.hero_skill == 0) {
            course.hero_skill = course.link_age_skill_small;//攻放連擊技能
        }
        // 不需要遞迴的情況
        if(course.action == 9) {
            SplashInkCourse(course);
        } else if(course.action == 8) {
            StrikeBackCourse(course);
        } else if(course.action == 1 || course.action == 2
            || course.action == 7 || course.action == 13) {
            ParseCourse(course);
        } else if(course.action == 12) {
            RebirthCourse(course);
        } else if(course.action == 14) {
            SplashLinkageCourse(course);
        } else { // 攻擊發動動作, 如BUFF狀態, 回血回怒開始, count加速
            ImmediateCourse(course);
        }
    }
    /// <summary>
    /// Applies one non-animated action to a card. userid here already holds "serverid-userid", so
    /// the key matches RelateCard's format. The action code picks rage, buff or HP changes, and the
    /// "Y" flags add status text and effects.
    /// </summary>
    private void ExecuteAction(BattleActionValue action, string userid, int skillID) {
        string tid = userid + "-" + action.hero_id;
        UIBattleHalfBodyRender render = GetCard(tid);
        if(render == null) {
            return;
        }
        // The server sends flags as "Y" strings; any other value counts as false.
        bool die = action.isDie == "Y";
        Vector3 position = render.GetPosition(transform);
        switch(action.action) {
            case 3: case 4: // 回怒 掉怒
                render.ChangeRage(action.rageCur);
                break;
            case 5: // 得到BUFF
                render.AddBuff(action.buff);
                break;
            case 6: // 失去BUFF
                render.RemoveBuff(action.buff);
                break;
            case 7: // 直接消耗生命
                ShowDamageNumber(position, action.killNum, '-', false);
                render.ChangeHP(action.killNum, mModel.TimeScale, die);
                break;
            case 10: // 中毒
                ShowText (position, "poison");
                ShowDamageNumber(position, action.killNum, '-', false);
                render.ChangeHP(action.killNum, mModel.TimeScale, die);
                break;
            case 11: // 灼烧
                ShowText (position, "burn");
                ShowDamageNumber(position, action.killNum, '-', false);
                render.ChangeHP(action.killNum, mModel.TimeScale, die);
                break;
        }
        // 下面屬於BUFF狀態
        if(action.isFan == "Y") {
            ShowText (position, "fightback", false);
        }
        if(action.isBao == "Y") {
            ShowText(position, "critical");
        }
        if(action.isBi == "Y") {
            ShowText (position, "dodge", false);
            render.Dodge(mModel.TimeScale, null);
        }
        if(action.isDang == "Y") {
            ShowText(position, "block");
            UIMovableSpriteAnimation animation = CreateAnimation("130121");
            animation.transform.localPosition = position;
            animation.Play();
        }
        // Shows the skill's buff text when the course carries a skill id.
        if(skillID != 0) {
            XmlSkillCell xml = XmlModel.Get<XmlSkillCell>(skillID);
            ParseBuffEffect(xml, position);
        }
    }
    /// <summary>
    /// Applies the attacker's and target's updates with no animation and continues the chain in the
    /// same call, so a run of immediate courses is handled by nested calls within one frame.
    /// </summary>
    private void ImmediateCourse(BattleCourseValue course) {
        BattleActionValue[] killers = course.killer_update;
        BattleActionValue[] beKillers = course.be_killer_update;
        for(int i = 0; i < killers.Length; ++i) {
            // Attacker updates use the operator's prefix and target updates use the target's
            // prefix, both in "serverid-userid" form.
            ExecuteAction(killers[i], course.operServerid + "-" + course.operId, course.hero_skill);
        }
        for(int i = 0; i < beKillers.Length; ++i) {
            ExecuteAction(beKillers[i], course.targetServerid + "-" + course.targetId, course.hero_skill);
        }
        ExecuteNextCourse();
    }
    /// <summary>
    /// Plays an ordinary skill course. The attacker's card must exist. A non-zero skill goes
    /// through the skill-cell pipeline with ExecuteNextCourse as its completion; a zero skill is
    /// logged and applied immediately.
    /// </summary>
    private void ParseCourse(BattleCourseValue course) {
        string tid = course.operServerid + "-" + course.operId + "-" + course.hero_id_att;
        UIBattleHalfBodyRender render = GetCard(tid);
        if(render == null) {
            return;
        }
        if(course.hero_skill != 0) {
            // Catches exceptions thrown while the skill is being set up, such as config parse
            // errors; only debug builds show the message.
            try {
                ParseSkillCell(course, new EventDelegate.Callback(ExecuteNextCourse));
            } catch(Exception e) {
                if(Config.IsDebugVersion) {
                    Alert.Show("戰鬥資料出錯:"+e.Message,string.Empty);
                }
            }
        } else {
            Logger.Log("未識別的Course->Round: " + course.round);
            ImmediateCourse(course);
        }
    }
    /// <summary>
    /// Big-skill course with a full-screen ink splash. With no big-skill config it falls back to
    /// ImmediateCourse; an empty skill_effect_id skips the splash and goes straight to the action
    /// effect.
    /// </summary>
    private void SplashInkCourse(BattleCourseValue course) {
        XmlBaseSkill xml = XmlModel.Get<XmlBaseSkill>(course.hero_skill_big);
        if(xml == null) {
            ImmediateCourse(course);
            return;
        }
        if(xml.skill_effect_id == string.Empty) {
            ActionInkCourse(course);
            return;
        }
        // A non-empty head_effect_id is replaced by the attacker hero's body image, or cleared
        // when that hero has no config.
        if(xml.head_effect_id != string.Empty) {
            XmlHero xmlHero = XmlModel.Get<XmlHero>(course.hero_id_att);
            if(xmlHero != null) {
                xml.head_effect_id = xmlHero.body_img;
            } else {
                xml.head_effect_id = string.Empty;
            }
        }
        string tid = course.operServerid + "-" + course.operId + "-" + course.hero_id_att;
        UIBattleHalfBodyRender render = GetCard(tid);
        if(render == null) {
            ImmediateCourse(course);
            return;
        }
        GameObject prefab = AssetManager.LoadAtModule("BattleSplashInk", "Battle");
        GameObject go = Instantiate(prefab) as GameObject; 
        go.transform.parent = effectTransform; 
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        // The splash sits above the cards at panel depth 40, faces the attacker's side, and on
        // finishing destroys itself and continues with the action effect.
        UIBattleSplashInk ink = go.GetComponent<UIBattleSplashInk>();
        go.GetComponent<UIPanel>().depth = 40;
        ink.HasSound = false;
        ink.Data = xml;
        ink.Direction = render.Direction;
        ink.TimeScale = mModel.TimeScale;
        ink.onFinished = delegate() {
            Destroy(ink.gameObject);
            ActionInkCourse(course);
        };
    }
    /// <summary>
    /// Linkage course. The bar is picked by whether the operator is the player. A missing bar or
    /// config falls back to ImmediateCourse. link_age_order above 1 plays a ready effect under the
    /// overlay; otherwise the field zooms to 0.85 in a different scene. Both paths end with the
    /// bar's skill, the shared splash and then ImmediateCourse.
    /// </summary>
    private void SplashLinkageCourse(BattleCourseValue course) {
        BattleLinkage linkage = course.operId == mModel.OwnerUser.userid ? mOwnerLinkage : mEnemyLinkage;
        XmlLinkage xml = XmlModel.Get<XmlLinkage>(course.link_age_skill_big);
        if(linkage == null || xml == null) {
            ImmediateCourse(course);
            return;
        }
        if(course.link_age_order > 1) {
            CreateOverlay(94, 0.3f / mModel.TimeScale);
            UIMovableSpriteAnimation ready = CreateAnimation("140303");
            // The ready effect runs at half the usual rate: 12 * 0.5 * 2.8 = 16.8, truncated to 16
            // fps.
            ready.framerate = (int)(ANIMATE_FPS * 0.5f * mModel.TimeScale);
            ready.transform.localPosition = new Vector3(0, 50, 0);
            ready.onFinished = delegate() {
                CloseOverlay(0.1f);
                linkage.PlaySkill(mModel.TimeScale, course.link_age_order, delegate() {
                    // Each stage of the linkage stops here after a skip, because SkipBattle has
                    // already hidden the splash and reset the zoom.
                    if(mIsSkip) return;
                    if(mSplashLinkage == null) {
                        GameObject prefab = AssetManager.LoadAtModule("BattleLinkageSplashInk", "Battle");
                        GameObject go = Instantiate(prefab) as GameObject;
                        go.transform.parent = transform;
                        go.transform.localScale = Vector3.one;
                        go.transform.localPosition = Vector3.zero;
                        mSplashLinkage = go.GetComponent<UIBattleLinkageSplashInk>();
                    }
                    // The splash is centred on the operator's own side.
                    Vector3 position = course.operId == mModel.OwnerUser.userid ? sceneController.GetBottomCenerPosition() : sceneController.GetTopCenterPosition();
                    mSplashLinkage.gameObject.SetActive(true);
                    mSplashLinkage.Data = xml;
                    mSplashLinkage.Show(mModel.TimeScale, position, mShaker, course.link_age_order, delegate() {
                        if(mIsSkip) return;
                        mSplashLinkage.gameObject.SetActive(false);
                        ImmediateCourse(course);
                    });
                });
            };
            ready.Play();
        } else {
            // The field shrinks to 0.85 while the scene changes; OnResetLinkage later restores
            // scale 1 and the battle scene.
            TweenScale scale = TweenScale.Begin(battleground.gameObject, 0.5f / mModel.TimeScale, new Vector3(0.85f, 0.85f, 1.0f));
            scale.method = UITweener.Method.EaseOut;
            sceneController.ChangeScene("starspace", 1.4f, mModel.TimeScale, delegate() {
                mLinkageMask.gameObject.SetActive(true);
                string assetPath = AssetURI.GetEffectPath(xml.link_effect);
                GameObject prefab = AssetManager.Load(assetPath);
                GameObject go = Instantiate(prefab) as GameObject;
                go.transform.parent = effectTransform;
                go.transform.localScale = Vector3.one;
                UISprite sprite = go.GetComponent<UISprite>();
                sprite.depth = 5;
                UIMovableSpriteAnimation anim = go.GetComponent<UIMovableSpriteAnimation>();
                // The linkage effect runs at two thirds of the base rate: 12 * 2 / 3 * 1.3 = 10.4,
                // truncated to 10 fps.
                anim.framerate = (int)(ANIMATE_FPS * 2 / 3 * mModel.TimeScale);
                anim.Play();
                linkage.PlaySkill(mModel.TimeScale, course.link_age_order, delegate() {
                    if(mIsSkip) return;
                    mLinkageMask.gameObject.SetActive(false);
                    if(mSplashLinkage == null) {
                        prefab = AssetManager.LoadAtModule("BattleLinkageSplashInk", "Battle");
                        go = Instantiate(prefab) as GameObject;
                        go.transform.parent = transform;
                        go.transform.localScale = Vector3.one;
                        mSplashLinkage = go.GetComponent<UIBattleLinkageSplashInk>();
                    }
                    Vector3 position = course.operId == mModel.OwnerUser.userid ? sceneController.GetBottomCenerPosition() : sceneController.GetTopCenterPosition();
                    mSplashLinkage.gameObject.SetActive(true);
                    mSplashLinkage.Data = xml;
                    mSplashLinkage.Show(mModel.TimeScale, position, mShaker, course.link_age_order, delegate() {
                        if(mIsSkip) return;
                        mSplashLinkage.gameObject.SetActive(false);
                        ImmediateCourse(course);
                    });
                });
            });
        }
    }
    /// <summary>
    /// Plays the big skill's action effect near the attacker, then applies the course immediately
    /// when the effect finishes. action_effect_id holds "offsetX,offsetY,effectId"; with fewer than
    /// three parts or no attacker card, the course is applied at once.
    /// </summary>
    private void ActionInkCourse(BattleCourseValue course) {
        XmlBaseSkill xml = XmlModel.Get<XmlBaseSkill>(course.hero_skill_big);
        string[] args = xml.action_effect_id.Split(',');
        string tid = course.operServerid + "-" + course.operId + "-" + course.hero_id_att;
        UIBattleHalfBodyRender render = GetCard(tid);
        if(args.Length > 2 && render != null) {
            UIMovableSpriteAnimation anim = CreateAnimation(args[2]);
            if(anim != null) {
                Vector3 attackerPosition = render.GetPosition(transform);
                attackerPosition.x += float.Parse(args[0]);
                attackerPosition.y += float.Parse(args[1]);
                anim.transform.localPosition = attackerPosition;
                anim.onFinished = delegate() {
                    ImmediateCourse(course);
                };
                anim.Play();
            }


            XmlHero xmlHero = XmlModel.Get<XmlHero>(course.hero_id_att);
            if(xmlHero.skill_voice != string.Empty) {
                PlaySound(xmlHero.skill_voice, mModel.TimeScale);
            }
        } else {
            ImmediateCourse(course);
        }
    }
    /// <summary>
    /// Counterattack course. It shows "fightback" over the attacker, plays its centre wave, and in
    /// the wave callback applies each target's damage, hit shake and hit effect before continuing
    /// the chain. Targets without a card are skipped.
    /// </summary>
    private void StrikeBackCourse(BattleCourseValue course) {
        string userId = course.operServerid + "-" + course.operId + "-" + course.hero_id_att;
        UIBattleHalfBodyRender render = GetCard(userId);
        BattleActionValue[] beKillers = course.be_killer_update;
        if(render == null) {
            return;
        }
        Vector3 position = render.GetPosition(transform);
        ShowText(position, "fightback", false);
        render.CenterWave(mModel.TimeScale, delegate() {
            for(int i = 0; i < beKillers.Length; ++i) {
                // Counter targets are keyed from each action's own serverid, userid and hero_id,
                // not from the course's target fields.
                userId = beKillers[i].serverid + "-" + beKillers[i].userid + "-" + beKillers[i].hero_id;
                UIBattleHalfBodyRender itemRender = GetCard(userId);
                if(itemRender == null) {
                    continue;
                }
                position = itemRender.GetPosition(transform);
                ShowDamageNumber(position, beKillers[i].killNum, '-', beKillers[i].isBao == "Y");
                itemRender.ChangeHP(beKillers[i].killNum, mModel.TimeScale, (beKillers[i].isDie == "Y"));
                itemRender.InjureOnce(mModel.TimeScale, null);
                UIMovableSpriteAnimation animation = CreateAnimation("130068");
                animation.transform.localPosition = itemRender.GetPosition(transform);
                animation.Play();
            }
            ExecuteNextCourse();
        });
    }
    /// <summary>
    /// Revives each listed card with its server HP and rage, then waits 1.5 / TimeScale s for the
    /// revive animation before the next course.
    /// </summary>
    private void RebirthCourse(BattleCourseValue course) {
        BattleActionValue[] killers = course.killer_update;
        for(int i = 0; i < killers.Length; ++i) {
            string userId = killers[i].serverid + "-" + killers[i].userid + "-" + killers[i].hero_id;
            UIBattleHalfBodyRender render = GetCard(userId);
            if(render == null) { // 復活的角色不存在時, static快照跳過或戰鬥未結束時
                continue;
            }
            render.Rebirth(mModel.TimeScale);
            render.SetHP(killers[i].currentHp);
            render.SetRage(killers[i].currentRage);
        }
        UpdateManager.GetInstance().DelayCall(ExecuteNextCourse, 1.5f / mModel.TimeScale);
    }
    /// <summary>
    /// Loads and instantiates an effect by id under effectTransform, or returns null when the
    /// prefab is missing. Setting transform.parent keeps the world scale and so changes localScale,
    /// which is why the prefab's own localScale is restored after reparenting. The frame rate is 12
    /// * TimeScale truncated: 15, 33 or 50 fps at the three speeds.
    /// </summary>
    private UIMovableSpriteAnimation CreateAnimation(string id) {
        string assetPath = AssetURI.GetEffectPath(id);
        GameObject prefab = AssetManager.Load(assetPath);
        if(prefab != null) {
            GameObject go = Instantiate(prefab) as GameObject;
            Vector3 originScale = go.transform.localScale;
            go.transform.parent = effectTransform;
            go.transform.localScale = originScale;
            UIMovableSpriteAnimation anim = go.GetComponent<UIMovableSpriteAnimation>();
            anim.RebuildSpriteList();
            anim.framerate = (int)(ANIMATE_FPS * mModel.TimeScale);
            return anim;
        }
        return null;
    }
    /// <summary>
    /// First phase of a skill: the effect at the caster. use_effect_id needs at least 8 fields: [0]
    /// placement mode, [1] and [2] offset, [3] effect id, [4] event frame that fires onFinish (0
    /// means when the effect ends), [5] mirror flag. Short config or a missing effect hides phase-2
    /// overlay and calls onFinish right away.
    /// </summary>
    private void PlayReleaseAnimation(UIBattleHalfBodyRender attacker, UIBattleHalfBodyRender defender, XmlSkillCell xml, EventDelegate.Callback onFinish) {
        string[] args = xml.use_effect_id.Split(',');
        if(args.Length < 8) {
            HideOverlay(xml.scene_change, 2);
            if(onFinish != null) {
                onFinish.Invoke();
            }
            return;
        }
        UIMovableSpriteAnimation anim = CreateAnimation(args[3]);
        if(anim == null) {
            HideOverlay(xml.scene_change, 2);
            if(onFinish != null) {
                onFinish.Invoke();
            }
            return;
        }
        // Shakes configured for phase 1 and overlays for phase 2 belong to this release phase.
        ShowShaker(xml.injur_id, 1);
        ShowOverlay(xml.scene_change, 2);
        Vector3 offset = new Vector3(float.Parse(args[1]), float.Parse(args[2]), 0);
        // With mirror flag 0, an enemy caster's effect is flipped and its y offset negated, so one
        // config serves both sides.
        if(args[5] == "0" && attacker.Direction==BattleDirection.Enemy) {
            offset.y = -offset.y;
            anim.Invert(true);
        }
        // A non-zero event frame continues the skill mid-effect; the end callback then only hides
        // the overlay.
        if(args[4] != "0") {
            anim.AddEvent(int.Parse(args[4]), onFinish);
        }
        anim.onFinished = delegate() {
            HideOverlay(xml.scene_change, 2);
            if(args[4] == "0") {
                onFinish.Invoke();
            }
        };
        if(args[6] != "0") {
            float delay = int.Parse(args[7]) * FRAME_TIME / mModel.TimeScale;
        }
        anim.loop = false;
        anim.destroyOnFinish = true;
        anim.Play();
        // 特效位置
        if(args[0] == "1") { // 施放者
            Vector3 attackerPosition = attacker.GetPosition(transform);
            attackerPosition += offset; 
            anim.transform.localPosition = attackerPosition; 
        } else if(args[0] == "2") { // 敵方中央
            Vector3 targetPosition; 
            if(attacker.Direction == BattleDirection.Owner) {
                targetPosition = sceneController.GetTopCenterPosition();
            } else {
                targetPosition = sceneController.GetBottomCenerPosition();
            }
            targetPosition += offset;
            anim.transform.localPosition = targetPosition;
        } else if(args[0] == "3") { // 施放者偏移
            Vector3 attackerPosition = attacker.GetPosition(transform);
            attackerPosition += offset; 
            anim.transform.localPosition = attackerPosition;        
        } else if(args[0] == "4") { // 畫面中央、施放者方向
            Vector3 attackerPosition = Vector3.zero;
            attackerPosition += offset;
            anim.transform.localPosition = attackerPosition;        
        } else if(args[0] == "5") {
            Vector3 kungfuHand; 
            if(attacker.Direction == BattleDirection.Owner) {
                kungfuHand = sceneController.GetBottomCenerPosition();
            } else {
                kungfuHand = sceneController.GetTopCenterPosition();
            }
            kungfuHand += offset;
            anim.transform.localPosition = kungfuHand;
        } else if(args[0] == "6") { // 被命中者, 必須要有被擊中才能使用此類
            if(defender == null) {
                Logger.Log("施放特效出錯, Action:6 沒有被擊中的英雄!!");
                return;
            }
            Vector3 defenderPosition = defender.GetPosition(transform);
            defenderPosition.x += float.Parse(args[1]);
            // Mode 6 keeps the target's x plus the x offset but sets y absolutely to offsetY +
            // 360.
            defenderPosition.y = float.Parse(args[2]) + 360;
            anim.transform.localPosition = defenderPosition;            
        } else if(args[0] == "7") {
            if(defender == null) {
                Logger.Log("施放特效出錯, Action:7 沒有被擊中的英雄!!");
                return;
            }
            Vector3 defenderPosition = defender.GetPosition(transform);
            // Mode 7 keeps the target's y plus the y offset but sets x absolutely to offsetX.
            defenderPosition.x = offset.x;
            defenderPosition.y += offset.y;
            anim.transform.localPosition = defenderPosition;
        } else {
            Logger.Log("未配置的釋放特效類型:" + args[3]); 
        }
    }
    /// <summary>
    /// Second phase: a projectile from caster to target. trajectory_effect_id needs at least 5
    /// fields: [0] path mode, [1] effect id, [2] mirror flag. A missing target card, short config
    /// or missing effect hides phase-3 overlay and passes the action to onFinish right away, so the
    /// skill still continues.
    /// </summary>
    private void PlayTrackAnimation(UIBattleHalfBodyRender attacker, BattleActionValue action, XmlSkillCell xml, EventHandler onFinish) {
        string tid = action.serverid + "-" + action.userid + "-" + action.hero_id;
        UIBattleHalfBodyRender render = GetCard(tid);
        if(render == null) { //  已死亡不存在
            HideOverlay(xml.scene_change, 3);
            if(onFinish != null) {
                onFinish.Invoke(action);
            }
            return;
        }
        string[] args = xml.trajectory_effect_id.Split(',');
        if(args.Length < 5) {
            HideOverlay(xml.scene_change, 3);
            if(onFinish != null) {
                onFinish.Invoke(action);
            }
            return;
        }
        UIMovableSpriteAnimation anim = CreateAnimation(args[1]);
        if(anim == null) {
            HideOverlay(xml.scene_change, 3);
            if(onFinish != null) {
                onFinish.Invoke(action);
            }
            return;
        }
        // Shakes for phase 2 and overlays for phase 3 belong to this track phase.
        ShowShaker(xml.injur_id, 2);
        ShowOverlay(xml.scene_change, 3);
        if(args[2] == "0" && attacker.Direction == BattleDirection.Enemy) {
            anim.Invert(true);
        }
        if(args[3] != "0") {
            float delay = int.Parse(args[4]) * FRAME_TIME / mModel.TimeScale;
        }
        // The projectile loops until its move ends; arriving, not the animation's end, triggers
        // onFinish.
        anim.loop = true;
        anim.destroyOnFinish = true;
        anim.onMoveFinished = delegate() {
            HideOverlay(xml.scene_change, 3);
            onFinish(action);
        };
        Vector3 source, target;
        // Path modes: 1 and 5 from caster to target, 2 from caster to off-screen past the target,
        // 3 and 6 from own side centre to the opposing side (3 ends off-screen), 4 from caster to
        // the opposing side centre; other values fall back to caster-to-target and are logged.
        if(args[0] == "1") { // 施放者 => 敵方
            source = attacker.GetPosition(transform); 
            target = render.GetPosition(transform);
        } else if(args[0] == "2") { // 施放者 => 畫面外滑動 => 敵方
            float halfHeight = Config.RealHeight / 2;
            float halfAnimHeight = anim.height / 2;
            source = attacker.GetPosition(transform);
            target = render.GetPosition(transform);
            // Off-screen means half the screen height plus half the effect height. For example a
            // 1280 screen and a 200-high effect give y = 740 when a player-side caster fires
            // upward.
            target.y = attacker.Direction == BattleDirection.Owner ? halfHeight + halfAnimHeight : -halfHeight - halfAnimHeight;
        } else if(args[0] == "3") { // 自方(畫面外) => 畫面外滑動 => 敵方(畫面外)
            float halfHeight = Config.RealHeight / 2;
            float halfAnimHeight = anim.height / 2;
            if(attacker.Direction == BattleDirection.Owner) {
                source = sceneController.GetBottomCenerPosition();
                target = sceneController.GetTopCenterPosition();
                target.y = halfHeight + halfAnimHeight;
            } else {
                source = sceneController.GetTopCenterPosition();
                target = sceneController.GetBottomCenerPosition();
                target.y = -halfHeight - halfAnimHeight;
            }
        } else if(args[0] == "4") { // 施放者 => 敵方中央
            source = attacker.GetPosition(transform); 
            if(attacker.Direction == BattleDirection.Owner) {
                target = sceneController.GetTopCenterPosition();
            } else {
                target = sceneController.GetBottomCenerPosition();
            }
        } else if(args[0] == "5") { // 施放者 => 敵方(沿直線貫穿)
            source = attacker.GetPosition(transform);
            target = render.GetPosition(transform);
        } else if(args[0] == "6") { // 畫面外 => 滑動 => 畫面外
            if(attacker.Direction == BattleDirection.Owner) {
                source = sceneController.GetBottomCenerPosition();
                target = sceneController.GetTopCenterPosition();
            } else {
                source = sceneController.GetTopCenterPosition();
                target = sceneController.GetBottomCenerPosition();
            }
        } else { 
            source = attacker.GetPosition(transform); 
            target = render.GetPosition(transform);
            Logger.Log("未配置的軌跡特效類型:" + args[0]); 
        }
        anim.transform.localPosition = source;
        // Speed is 2250 * TimeScale units per second, so longer paths take longer at the same
        // speed.
        anim.Move(TRACK_SPEED * mModel.TimeScale, target);
        anim.Play();
    }
    /// <summary>
    /// Third phase: the hit effect on one target. hit_effect_id needs at least 7 fields: [0]
    /// placement (3 at the target side's centre, 2 on the target's row at x = 0, others at the
    /// target), [1] and [2] integer offset, [3] effect id, [4] mirror flag. Failure paths hide the
    /// phase-4 overlay and pass the action on at once.
    /// </summary>
    private void PlayHittingAnimation(BattleActionValue action, XmlSkillCell xml, EventHandler onFinish) {
        string tid = action.serverid + "-" + action.userid + "-" + action.hero_id;
        UIBattleHalfBodyRender render = GetCard(tid);
        if(render == null) {
            HideOverlay(xml.scene_change, 4);
            if(onFinish != null) {
                onFinish.Invoke(action);
            }
            return;
        }
        string[] args = xml.hit_effect_id.Split(',');
        if(args.Length < 7) {
            HideOverlay(xml.scene_change, 4);
            if(onFinish != null) {
                onFinish.Invoke(action);
            }
            return;
        }
        UIMovableSpriteAnimation anim = CreateAnimation(args[3]);
        if(anim == null) {
            HideOverlay(xml.scene_change, 4);
            if(onFinish != null) {
                onFinish.Invoke(action);
            }
            return;
        }
        // Shakes for phase 3 and overlays for phase 4 belong to this hit phase.
        ShowShaker(xml.injur_id, 3);
        ShowOverlay(xml.scene_change, 4);
        Vector3 offset = new Vector3(int.Parse(args[1]), int.Parse(args[2]), 0);
        // Mirroring is decided by the target's side: with flag 0, hits on player cards are flipped
        // with y negated.
        if(args[4] == "0" && render.Direction==BattleDirection.Owner) {
            offset.y = -offset.y;
            anim.Invert(true);
        }
        if(args[5] != "0") {
            float delay = int.Parse(args[6]) * FRAME_TIME / mModel.TimeScale;
        }
        anim.destroyOnFinish = true;
        anim.onFinished = delegate() {
            HideOverlay(xml.scene_change, 4);
            onFinish.Invoke(action);
        };
        Vector3 position;
        if(args[0] == "3") { // 畫面中央
            if(render.Direction == BattleDirection.Owner) {
                position = sceneController.GetBottomCenerPosition();
            } else {
                position = sceneController.GetTopCenterPosition();
            }
        } else {
            position = render.GetPosition(transform);
            if(args[0] == "2") { // 被打者正X軸(水平中間)
                position.x = 0;
            }
        }
        position += offset;
        anim.transform.localPosition = position;
        anim.Play();
    }
    /// <summary>
    /// scene_change holds "style,showPhase,hidePhase". Phases are 1 skill start, 2 release, 3
    /// track, 4 hit. Style "2" uses depth 79 and anything else 90. For example "2,2,4" darkens at
    /// release and lightens when the hit ends; fewer than three fields disables the overlay.
    /// </summary>
    private void ShowOverlay(string parameter, int timing) {
        string[] args = parameter.Split(',');
        if(args.Length < 3) {
            return;
        }
        if(int.Parse(args[1]) == timing) {
            CreateOverlay(args[0] == "2" ? 79 : 90, 0.3f / mModel.TimeScale);
        }
    }
    /// <summary>
    /// Fades out over 0.2 / TimeScale s when the phase matches the third field.
    /// </summary>
    private void HideOverlay(string parameter, int timing) {
        string[] args = parameter.Split(',');
        if(args.Length < 3) {
            return;
        }
        if(int.Parse(args[2]) == timing) {
            CloseOverlay(0.2f / mModel.TimeScale);
        }
    }
    /// <summary>
    /// Applies damage for all targets at once at one point of the skill. damage_time is
    /// "timing,point,frame..." and damage_type is "mode,hitCount,showTotal". Timing 3, 2 and 1 are
    /// the release, track and hit phases; point 1 is before the phase and point 2 after it. Nothing
    /// happens unless both match.
    /// </summary>
    private void ShowGroupDamage(BattleCourseValue value, int timing, int point) {
        BattleActionValue[] killers = value.killer_update;
        BattleActionValue[] beKillers = value.be_killer_update;
        XmlSkillCell xml = XmlModel.Get<XmlSkillCell>(value.hero_skill);
        string[] damageTime = xml.damage_time.Split(',');
        string[] damageType = xml.damage_type.Split(',');
        if(damageTime.Length > 2 && damageTime[0] == timing.ToString() && damageTime[1] == point.ToString()) {
            long globalDamage = 0;
            float duration = 0;
            // Mode 1: a single hit per target after damage_time[2] frames, with the death check
            // on.
            if(damageType[0] == "1") {
                duration = float.Parse(damageTime[2]) * FRAME_TIME / mModel.TimeScale;
                UpdateManager.GetInstance().DelayCall(delegate() {
                    for(int i = 0; i < beKillers.Length; ++i) {
                        if(beKillers[i].killNum > 0) {
                            globalDamage +=beKillers[i].killNum;
                        }
                        ParseDamage(beKillers[i], beKillers[i].killNum, xml, true, false);
                    }
                    for(int i = 0; i < killers.Length; ++i) {
                        ParseDamage(killers[i], killers[i].killNum, xml, true, false);
                    }
                }, duration);
            } else if(damageType[0] == "2") {
                for(int i = 0; i < beKillers.Length; ++i) {
                    int count = int.Parse(damageType[1]);
                    // A hit count larger than the frames listed is logged and ends the whole
                    // method, including the total display.
                    if(count > damageTime.Length - 2) {
                        Logger.Log("Damage Time配置錯誤!! skillID:" + value.hero_skill);
                        return;
                    }
                    float loop = Mathf.Ceil(beKillers[i].killNum *1.0f/ (float)count);
                    if(beKillers[i].killNum > 0) {
                        globalDamage +=beKillers[i].killNum;
                    }
                    duration = float.Parse(damageTime [count + 1]) * FRAME_TIME / mModel.TimeScale;
                    for(int j = 0; j < count; ++j) {
                        float delay = float.Parse(damageTime [j + 2]) * FRAME_TIME / mModel.TimeScale;
                        UpdateManager.GetInstance().DelayCall( delegate(object arg){
                       
                            BattleActionValue beKiller = arg as BattleActionValue;
                            // count is shared by the hit callbacks of one target; each hit
                            // decrements it, so only the hit that brings it to 0 applies the death
                            // flag, and the remaining count goes to the multi-hit animation.
                            ParseDamage(beKiller, (int)loop, xml, ((--count) == 0), true, count);
                        }, delay, beKillers[i]);
                    }
                }
                for(int i = 0; i < killers.Length; ++i) {
                    int count = int.Parse(damageType[1]);
                    if(count > damageTime.Length - 2) {
                        Logger.Log("Damage Time配置錯誤!! skillID:" + value.hero_skill);
                        return;
                    }
                    float loop = Mathf.Ceil(killers[i].killNum*1.0f / (float)count);
                    for(int j = 0; j < count; ++j) {
                        float delay = float.Parse(damageTime [j + 2]) * FRAME_TIME / mModel.TimeScale;
                        UpdateManager.GetInstance().DelayCall( delegate(object arg){
                        
                            BattleActionValue killer = arg as BattleActionValue;
                                ParseDamage(killer, (int)loop, xml, ((--count) == 0), true, count);
                    }, delay, killers[i]);
                    }
                }
            }
            // showTotal "1" shows the summed damage on the target side after the last hit time
            // plus 0.2 s. In mode 1 the sum is added inside the delayed callback, so the extra 0.2
            // s lets it finish first.
            if(damageType[2] == "1") {
                UpdateManager.GetInstance().DelayCall(delegate() {
                    if(mIsSkip) return;
                    BattleDirection dir = value.targetId == mModel.EnemyUser.userid ? BattleDirection.Enemy : BattleDirection.Owner;
                    ShowGlobalDamageNumber(globalDamage, dir);
                }, duration + 0.2f);
            }
        }
    }
    /// <summary>
    /// Per-target version of ShowGroupDamage for one action, using the same damage_time and
    /// damage_type layout and the same match on timing and point.
    /// </summary>
    private void ShowSingleDamage(BattleActionValue action, int skillID, int timing, int point) {
        XmlSkillCell xml = XmlModel.Get<XmlSkillCell>(skillID);
        string[] damageTime = xml.damage_time.Split(',');
        string[] damageType = xml.damage_type.Split(',');
        if(damageTime.Length > 2 && damageTime[0] == timing.ToString() && damageTime[1] == point.ToString()) {
            if(damageType[0] == "1") {
                UpdateManager.GetInstance().DelayCall(delegate() {
                    ParseDamage(action, action.killNum, xml, true, false);
                }, float.Parse(damageTime[2]) * FRAME_TIME / mModel.TimeScale);
            } else if(damageType[0] == "2") {
                int count = int.Parse(damageType[1]);
                if(count > damageTime.Length - 2) {
                    Logger.Log("Damage Time配置錯誤!! skillID:" + skillID);
                    return;
                }
                for(int i = 0; i < count; ++i) {
                    float delay = float.Parse(damageTime [i + 2]) * FRAME_TIME / mModel.TimeScale;
                    float loop = Mathf.Ceil(action.killNum * 1.0f / (float)count);
                    UpdateManager.GetInstance().DelayCall( delegate() {
                        // As in the group version, count is shared by this action's hit callbacks
                        // and reaches 0 on the last one, which carries the death check.
                        ParseDamage(action, (int)loop, xml, ((--count) == 0), true, count);
                    }, delay);
                }
            }
            
        }
    }
    /// <summary>
    /// injur_id holds "enabled,axis,phase,delayFrames,durationFrames"; phase 1 is release, 2 track,
    /// 3 hit. For example "1,1,3,2,6" at TimeScale 1.3 shakes vertically about 0.13 s after the hit
    /// starts, for about 0.38 s. An enabled entry with fewer than five fields is logged and
    /// ignored.
    /// </summary>
    private void ShowShaker(string parameter, int timing) {
        string[] args = parameter.Split(',');
        if(args[0] == "1") {
            if(args.Length < 5) {
                Logger.Log("Shaker配置錯誤:" + parameter);
                return;
            }
            if(int.Parse(args[2]) != timing) {
                return;
            }
            BattleSceneShaker.Type type;
            if(args[1] == "1") {
                type = BattleSceneShaker.Type.Vertical;
            } else {
                type = BattleSceneShaker.Type.Horizontal;
            }
            float delay = float.Parse(args[3]) * FRAME_TIME / mModel.TimeScale;
            float duration = float.Parse(args[4]) * FRAME_TIME / mModel.TimeScale;
            UpdateManager.GetInstance().DelayCall(delegate() {
                if(mShaker != null) {
                    mShaker.Shake(duration, type);
                }
            }, delay);
        }
    }
    /// <summary>
    /// Shows one damage or heal amount on a card and applies it. No number shows for action codes 3
    /// and 5 or for dodges, but rage, HP and status effects are still applied. Nothing happens
    /// after a skip or when the card is missing.
    /// </summary>
    private void ParseDamage(BattleActionValue action, long number, XmlSkillCell xml, bool checkDie, bool random, int times = 0) {
        if(mIsSkip) {
            return;
        }
        string tid = action.serverid + "-" + action.userid + "-" + action.hero_id;
        UIBattleHalfBodyRender render = GetCard(tid);
        if(render == null) {
            return;
        }
        Vector3 position = render.GetPosition(transform);
        if(action.action != 3 && action.action != 5 && action.isBi != "Y") {
            // Action 2 counts as a heal: a green "+" number and no injury pose. Everything else is
            // shown as red damage.
            char arithmetic = action.action == 2 ? '+' : '-';
            Vector3 offset = position;
            // Multi-hit damage is jittered up to 20 units each way so the repeated numbers do not
            // stack exactly, and plays the multi-hit injury pose.
            if(random) {
                int offsetX = NGUITools.RandomRange(-20, 20);
                int offsetY = NGUITools.RandomRange(-20, 20);
                offset.x += offsetX;
                offset.y += offsetY;
            }
            ShowDamageNumber(offset, number, arithmetic, action.isBao == "Y");
            if(arithmetic == '-') {
                if(random) {
                    render.InjureMore(times, mModel.TimeScale, null);
                } else {
                    render.InjureOnce(mModel.TimeScale, null);
                }
            }
        }
        // Only a hit with checkDie set can kill, so split damage kills on its last hit only.
        bool die = checkDie && action.isDie == "Y";
        render.ChangeRage(action.rageCur);
        render.ChangeHP(number, mModel.TimeScale, die);

        // 下面屬於BUFF狀態
        if(action.isFan == "Y") {
            ShowText (position, "fightback", false);
        }
        if(action.isBao == "Y") {
            ShowText(position, "critical");
        }
        if(action.isBi == "Y") {
            ShowText (position, "dodge", false);
            render.Dodge(mModel.TimeScale, null);
        }
        if(action.isDang == "Y") {
            ShowText(position, "block");
            UIMovableSpriteAnimation animation = CreateAnimation("130121");
            animation.transform.localPosition = position;
            animation.Play();

        }
        ParseBuffEffect(xml, position);
    }
    /// <summary>
    /// buf_effect needs more than four fields: [2] and [3] offset the text and [4] names the text,
    /// shown at 1.5 scale without the usual lift. Null config is ignored.
    /// </summary>
    private void ParseBuffEffect(XmlSkillCell xml, Vector3 position) {
        if(xml == null) {
            return;
        }
        string[] args = xml.buf_effect.Split(',');
        if(args.Length > 4) {
            position.x += float.Parse(args[2]);
            position.y += float.Parse(args[3]);
            ShowText(position, args[4], false, 1.5f);
        }
    }
    /// <summary>
    /// Runs a skill's effect pipeline: release, then an optional projectile, then hits, with damage
    /// hooks before and after each phase. be_killer_update holds the main targets; when it is
    /// empty, killer_update is used instead.
    /// </summary>
    private void PlaySeriesAnimation(BattleCourseValue value, EventDelegate.Callback onFinish) {
        if(mIsSkip) {
            return;
        }
        BattleActionValue[] killers = value.killer_update;
        BattleActionValue[] beKillers = value.be_killer_update;
        XmlSkillCell xml = XmlModel.Get<XmlSkillCell>(value.hero_skill);
        string attackerTid = value.operServerid + "-" + value.operId + "-" + value.hero_id_att;
        UIBattleHalfBodyRender attackerCard = GetCard(attackerTid);
        UIBattleHalfBodyRender defenderRender = null;
        if(beKillers.Length > 0) {
            string defenderTid = beKillers[0].serverid + "-" + beKillers[0].userid + "-" + beKillers[0].hero_id;
            defenderRender = GetCard(defenderTid);
        }
        // Release damage hooks are timing 3, point 1 before the release effect and point 2 when it
        // signals completion.
        ShowGroupDamage(value, 3, 1);
        PlayReleaseAnimation(attackerCard, defenderRender, xml, () => {
            ShowGroupDamage(value, 3, 2);
            string[] trackArgs = xml.trajectory_effect_id.Split(',');
            string[] hittingArgs = xml.hit_effect_id.Split(',');
            // Fewer than three trajectory fields means no projectile: the hit phase follows the
            // release directly.
            if(trackArgs.Length < 3) { // 特殊的技能
                if(beKillers.Length > 0) {
                    // Hit mode "1" plays a hit on each target and calls onFinish when the shared
                    // counter reaches the target count. For example, with three targets the third
                    // hit to finish, whichever it is, ends the skill.
                    if(hittingArgs[0] == "1") {
                        int count = 0;
                        for(int i = 0; i < beKillers.Length; ++i) {
                            ShowSingleDamage(beKillers[i], value.hero_skill, 1, 1);
                            PlayHittingAnimation(beKillers[i], xml, delegate(object arg) {
                                BattleActionValue beKiller = arg as BattleActionValue;
                                ShowSingleDamage(beKiller, value.hero_skill, 1, 2);
                                if((++count) == beKillers.Length) {
                                    onFinish.Invoke();
                                }
                            });
                        }
                    } else {
                        // Other hit modes play one hit on the first target and apply the hit
                        // damage for all targets through the group hook.
                        ShowGroupDamage(value, 1, 1);
                        PlayHittingAnimation(beKillers[0], xml, delegate(object arg) {
                            BattleActionValue beKiller = arg as BattleActionValue;
                            ShowSingleDamage(beKiller, value.hero_skill, 1, 2);
                            onFinish.Invoke();
                        });
                    }
                } else if(killers.Length > 0) {
                    if(hittingArgs[0] == "1") {
                        int count = 0;
                        for(int i = 0; i < killers.Length; ++i) {
                            ShowSingleDamage(killers[i], value.hero_skill, 1, 1);
                            PlayHittingAnimation(killers[i], xml, delegate(object arg) {
                                BattleActionValue killer = arg as BattleActionValue;
                                ShowSingleDamage(killer, value.hero_skill, 1, 2);
                                if((++count) == killers.Length) {
                                    onFinish.Invoke();
                                }
                            });
                        }
                    } else {
                        ShowGroupDamage(value, 1, 1);
                        PlayHittingAnimation(killers[0], xml, delegate(object arg) {
                            BattleActionValue killer = arg as BattleActionValue;
                            ShowSingleDamage(killer, value.hero_skill, 1, 2);
                            onFinish.Invoke();
                        });
                    }
                }
            } else { // 有軌跡
                // Path modes 1 and 5 fire one projectile per target, each followed by its own hit.
                // The shared counter, not the order of arrival, decides when the skill ends.
                if(trackArgs[0] == "1" || trackArgs[0] == "5") { // 一對一
                    if(beKillers.Length > 0) {
                        int count = 0;
                        for(int i = 0; i < beKillers.Length; ++i) {
                            ShowSingleDamage(beKillers[i], value.hero_skill, 2, 1);
                            PlayTrackAnimation(attackerCard, beKillers[i], xml, delegate(object arg) {
                                BattleActionValue beKiller = arg as BattleActionValue;
                                ShowSingleDamage(beKiller, value.hero_skill, 2, 2);
                                ShowSingleDamage(beKiller, value.hero_skill, 1, 1);
                                PlayHittingAnimation(beKiller, xml, delegate(object innerArg) {
                                    BattleActionValue innerBeKiller = innerArg as BattleActionValue;
                                    ShowSingleDamage(innerBeKiller, value.hero_skill, 1, 2);
                                    if((++count) == beKillers.Length) {
                                        onFinish.Invoke();
                                    }
                                });
                            });
                        }
                    } else if(killers.Length > 0) {
                        int count = 0;
                        for(int i = 0; i < killers.Length; ++i) {
                            ShowSingleDamage(killers[i], value.hero_skill, 2, 1);
                            PlayTrackAnimation(attackerCard, killers[i], xml, delegate(object arg) {
                                BattleActionValue killer = arg as BattleActionValue;
                                ShowSingleDamage(killer, value.hero_skill, 2, 2);
                                ShowSingleDamage(killer, value.hero_skill, 1, 1);
                                PlayHittingAnimation(killer, xml, delegate(object innerArg) {
                                    BattleActionValue innerKiller = innerArg as BattleActionValue;
                                    ShowSingleDamage(innerKiller, value.hero_skill, 1, 2);
                                    if((++count) == killers.Length) {
                                        onFinish.Invoke();
                                    }
                                });
                            });
                        }
                    }
                } else {
                    // Other path modes fire one projectile at the first target; when it lands,
                    // hits follow by the same per-target or group rule as above.
                    if(beKillers.Length > 0) {
                        ShowGroupDamage(value, 2, 1);
                        PlayTrackAnimation(attackerCard, beKillers[0], xml, delegate(object arg1) {
                            ShowGroupDamage(value, 2, 2);
                            if(hittingArgs[0] == "1") {
                                int count = 0;
                                for(int i = 0; i < beKillers.Length; ++i) {
                                    ShowSingleDamage(beKillers[i], value.hero_skill, 1, 1);
                                    PlayHittingAnimation(beKillers[i], xml, delegate(object arg2) {
                                        BattleActionValue beKiller = arg2 as BattleActionValue;
                                        ShowSingleDamage(beKiller, value.hero_skill, 1, 2);
                                        if((++count) == beKillers.Length) {
                                            onFinish.Invoke();
                                        }
                                    });
                                }
                            } else {
                                ShowGroupDamage(value, 1, 1);
                                PlayHittingAnimation(beKillers[0], xml, delegate(object arg2) {
                                    BattleActionValue beKiller = arg2 as BattleActionValue;
                                    ShowSingleDamage(beKiller, value.hero_skill, 1, 2);
                                    onFinish.Invoke();
                                });
                            }
                        });
                    } else if(killers.Length > 0) {
                        ShowGroupDamage(value, 2, 1);
                        PlayTrackAnimation(attackerCard, killers[0], xml, delegate(object arg1) {
                            ShowGroupDamage(value, 2, 2);
                            if(hittingArgs[0] == "1") {
                                int count = 0;
                                for(int i = 0; i < killers.Length; ++i) {
                                    ShowSingleDamage(killers[i], value.hero_skill, 1, 1);
                                    PlayHittingAnimation(killers[i], xml, delegate(object arg2) {
                                        BattleActionValue killer = arg2 as BattleActionValue;
                                        ShowSingleDamage(killer, value.hero_skill, 1, 2);
                                        if((++count) == killers.Length) {
                                            onFinish.Invoke();
                                        }
                                    });
                                }
                            } else {
                                ShowGroupDamage(value, 1, 1);
                                PlayHittingAnimation(killers[0], xml, delegate(object arg2) {
                                    BattleActionValue killer = arg2 as BattleActionValue;
                                    ShowSingleDamage(killer, value.hero_skill, 1, 2);
                                    onFinish.Invoke();
                                });
                            }
                        });
                    }
                }
            }
        });
    }
    /// <summary>
    /// Runs the attacker's movement part of a skill, then PlaySeriesAnimation, then moves back and
    /// calls onFinish. action_id holds "movement,pose": movement 0 applies the course with no
    /// animation, 1 stays in place, 2 flies to the target card, 3 moves to screen centre, 4 moves
    /// to the target's row at x = 0; other values play the effects in place. A missing skill config
    /// is logged and continues at once.
    /// </summary>
    private void ParseSkillCell(BattleCourseValue value, EventDelegate.Callback onFinish) {
        string attackerTid = value.operServerid + "-" + value.operId + "-" + value.hero_id_att;
        UIBattleHalfBodyRender attacker = GetCard(attackerTid);
        XmlSkillCell xml = XmlModel.Get<XmlSkillCell>(value.hero_skill);
        if(xml == null) {
            Logger.Log("SkillCell.xml 不存在ID: " + value.hero_skill);
            onFinish.Invoke();
            return;
        }
        string[] actionID = xml.action_id.Split(',');
        ShowOverlay(xml.scene_change, 1);
        if(actionID[0] == "0") { // 單純原地不同功能
            // This path continues the chain through ImmediateCourse, which calls ExecuteNextCourse
            // itself, so onFinish is not invoked here.
            ImmediateCourse(value);
        } else if(actionID[0] == "1") { // 空翻 => 站立不同功能
            // In-place poses: 6 and 11 wave, 7 zoom, 8 and 9 long attacks. Each waits a short lead
            // time (0.3, 0.5 or 0.25 s divided by TimeScale) before the effects, so they start
            // during the pose.
            if(actionID[1] == "6" || actionID[1] == "11") { // 翻滾
                attacker.BeTopDepth();
                attacker.Wave(mModel.TimeScale, delegate() {
                    attacker.ResetDepth();
                });
                UpdateManager.GetInstance().DelayCall(delegate() {
                    PlaySeriesAnimation(value,delegate() {
                        HideOverlay(xml.scene_change, 1);
                        attacker.ResetDepth();
                        onFinish.Invoke();
                    });        
                }, 0.3f / mModel.TimeScale);
            } else if(actionID[1] == "7") { // 舞步
                attacker.BeTopDepth();
                attacker.Zoom(mModel.TimeScale, null);
                UpdateManager.GetInstance().DelayCall(delegate() {
                    PlaySeriesAnimation(value, delegate() {
                        HideOverlay(xml.scene_change, 1);
                        attacker.ResetDepth();
                        onFinish.Invoke();
                    });
                }, 0.5f / mModel.TimeScale);
            } else if(actionID[1] == "8") { // 向外展開釋放技能
                attacker.BeTopDepth();
                attacker.LongAttack1(mModel.TimeScale, null);
                UpdateManager.GetInstance().DelayCall(delegate() {
                    PlaySeriesAnimation(value, delegate() {
                        HideOverlay(xml.scene_change, 1);
                        attacker.ResetDepth();
                        onFinish.Invoke();
                    });
                }, 0.25f / mModel.TimeScale);
            } else if(actionID[1] == "9") { // 收起歸中釋放技能
                attacker.BeTopDepth();
                attacker.LongAttack2(mModel.TimeScale, null);
                UpdateManager.GetInstance().DelayCall(delegate() {
                    PlaySeriesAnimation(value, delegate() {
                        HideOverlay(xml.scene_change, 1);
                        attacker.ResetDepth();
                        onFinish.Invoke();
                    });
                }, 0.25f / mModel.TimeScale);
            } else if(actionID[1] == "10") { // 兩人中間釋放技能
                // 原遠距離攻擊必須要是左右對稱, 不然只能添加新腳本做出象此的效果
                CreateOverlay(79, 0.3f / mModel.TimeScale);
                // Pose 10 moves the caster to the field centre, plays its long attack and zoom,
                // then the effects, and moves back afterwards.
                Vector3 originalPosition = attacker.transform.localPosition;
                Vector3 worldMid = Vector3.zero;
                Vector3 localMid = attacker.transform.parent.InverseTransformPoint(worldMid);
                float duration = MOVE_TIME / mModel.TimeScale;
                // The centre is found in the card's parent space, minus the body's root offset, so
                // the visible body rather than the renderer's origin lands on the centre.
                localMid -= attacker.root.transform.localPosition;
                attacker.BeTopDepth();
                attacker.Move(localMid, duration, delegate() {
                    attacker.LongAttack3(mModel.TimeScale, delegate() {
                        attacker.Zoom(mModel.TimeScale, null);
                        UpdateManager.GetInstance().DelayCall(delegate() {
                            // A skip during the pose stops the skill here, before the effects
                            // start.
                            if(mIsSkip) return;
                            CloseOverlay(0.2f / mModel.TimeScale);
                            PlaySeriesAnimation(value, delegate() {
                                attacker.Move(originalPosition, duration, delegate() {
                                    attacker.ResetDepth();
                                    onFinish.Invoke();
                                }, false);
                            });  
                        }, 0.5f / mModel.TimeScale); 
                    });
                }, false);
            } else if(actionID[1] == "12") {  // 逃跑一段距離, 顯示RollCall特效及解鎖
                // Poses 12 to 17 play a guide cutscene prefab with the targets' data. When it
                // finishes, each target's damage is applied with the death check and the skill
                // ends.
                GameObject prefab = AssetManager.LoadAtModule("GuideAction1", "GuideAction");
                GameObject go = NGUITools.AddChild(gameObject, prefab);
                GuideAction1 controller = go.GetComponent<GuideAction1>();
                controller.Data = value.be_killer_update;
                controller.onFinished = delegate() {
                    for(int i = 0; i < value.be_killer_update.Length; ++i) {
                        XmlSkillCell xmlCell = XmlModel.Get<XmlSkillCell>(value.hero_skill);
                        ParseDamage(value.be_killer_update[i], value.be_killer_update[i].killNum, xmlCell, true, false);
                    }
                    onFinish.Invoke();
                };
            } else if(actionID[1] == "13") { // 酒桌砸碎被逆轉, 不過結果與12相同
                GameObject prefab = AssetManager.LoadAtModule("GuideAction2", "GuideAction");
                GameObject go = NGUITools.AddChild(gameObject, prefab);
                GuideAction2 controller = go.GetComponent<GuideAction2>();
                controller.Data = value.be_killer_update;
                controller.onFinished = delegate() {
                    for(int i = 0; i < value.be_killer_update.Length; ++i) {
                        XmlSkillCell xmlCell = XmlModel.Get<XmlSkillCell>(value.hero_skill);
                        ParseDamage(value.be_killer_update[i], value.be_killer_update[i].killNum, xmlCell, true, false);
                    }
                    onFinish.Invoke();
                };
            } else if(actionID[1] == "14") { // 螺螄被掀翻, 不過結果與12相同
                GameObject prefab = AssetManager.LoadAtModule("GuideAction3", "GuideAction");
                GameObject go = NGUITools.AddChild(gameObject, prefab);
                GuideAction3 controller = go.GetComponent<GuideAction3>();
                controller.Data = value.be_killer_update;
                controller.onFinished = delegate() {
                    for(int i = 0; i < value.be_killer_update.Length; ++i) {
                        XmlSkillCell xmlCell = XmlModel.Get<XmlSkillCell>(value.hero_skill);
                        ParseDamage(value.be_killer_update[i], value.be_killer_update[i].killNum, xmlCell, true, false);
                    }
                    onFinish.Invoke();
                };
            } else if(actionID[1] == "15") { // 機械被爆炸波及, 不過結果與12相同
                GameObject prefab = AssetManager.LoadAtModule("GuideAction4", "GuideAction");
                GameObject go = NGUITools.AddChild(gameObject, prefab);
                GuideAction4 controller = go.GetComponent<GuideAction4>();
                controller.Data = value.be_killer_update;
                controller.onFinished = delegate() {
                    for(int i = 0; i < value.be_killer_update.Length; ++i) {
                        XmlSkillCell xmlCell = XmlModel.Get<XmlSkillCell>(value.hero_skill);
                        ParseDamage(value.be_killer_update[i], value.be_killer_update[i].killNum, xmlCell, true, false);
                    }
                    onFinish.Invoke();
                };
            } else if(actionID[1] == "16") { // 受且度之行文網之亂, 不過結果與12相同
                GameObject prefab = AssetManager.LoadAtModule("GuideAction5", "GuideAction");
                GameObject go = NGUITools.AddChild(gameObject, prefab);
                GuideAction5 controller = go.GetComponent<GuideAction5>();
                controller.Data = value.be_killer_update;
                controller.onFinished = delegate() {
                    for(int i = 0; i < value.be_killer_update.Length; ++i) {
                        XmlSkillCell xmlCell = XmlModel.Get<XmlSkillCell>(value.hero_skill);
                        ParseDamage(value.be_killer_update[i], value.be_killer_update[i].killNum, xmlCell, true, false);
                    }
                    onFinish.Invoke();
                };
            } else if(actionID[1] == "17") { // 追尾爆炸物, 不過結果與12相同
                GameObject prefab = AssetManager.LoadAtModule("GuideAction6", "GuideAction");
                GameObject go = NGUITools.AddChild(gameObject, prefab);
                GuideAction6 controller = go.GetComponent<GuideAction6>();
                controller.Data = value.be_killer_update;
                controller.onFinished = delegate() {
                    for(int i = 0; i < value.be_killer_update.Length; ++i) {
                        XmlSkillCell xmlCell = XmlModel.Get<XmlSkillCell>(value.hero_skill);
                        ParseDamage(value.be_killer_update[i], value.be_killer_update[i].killNum, xmlCell, true, false);
                    }
                    onFinish.Invoke();
                };
            } else {
                PlaySeriesAnimation(value, delegate() {
                    HideOverlay(xml.scene_change, 1);
                    attacker.ResetDepth();
                    onFinish.Invoke();
                });
                Logger.Log("預設的ActionID: " + xml.action_id);
            }
        } else if(actionID[0] == "2") { // 空翻 => 移動到目標 => 站立不同功能(soul=1空翻 => 移動到目標 => 隱身)
            // Movement 2 flies to the card named by flyHeroid on the target side; without that
            // card it closes the overlay and continues at once.
            string targetTid = value.targetServerid + "-" + value.targetId + "-" + value.flyHeroid;
            UIBattleHalfBodyRender flyer = GetCard(targetTid);
            if(flyer == null) {
                CloseOverlay(0.2f / mModel.TimeScale);
                onFinish.Invoke();
                return;
            }
            Vector3 originalPosition = attacker.transform.localPosition;
            Vector3 worldTarget = flyer.root.transform.position;
            Vector3 localTarget = attacker.transform.parent.InverseTransformPoint(worldTarget);
            Vector3 attackerOffset = attacker.root.transform.localPosition;
            Vector3 flyerOffset = flyer.root.transform.localPosition;
            // The destination combines the target's body position with both root offsets. With the
            // caster's root at (0,60) and the target's at (0,-60), it is localTarget + (0,-60) -
            // (0,120) = localTarget + (0,-180).
            Vector3 targetPosition = localTarget + flyerOffset - (attackerOffset * 2);
            float duration = MOVE_TIME / mModel.TimeScale;
            // Pose 9 makes the caster vanish during the move; it is passed as Move's last
            // argument.
            bool vanishable = actionID[1] == "9";
            attacker.BeTopDepth();
            // Once the caster arrives, the pose runs: 6 waves, 7 zooms, other values are logged
            // and go straight to the effects. Every branch moves the caster back to
            // originalPosition before onFinish.
            attacker.Move(targetPosition, duration, delegate() {
                if(actionID[1] == "6") { // 翻滾
                    attacker.Wave(mModel.TimeScale, null);
                    UpdateManager.GetInstance().DelayCall(delegate() {
                        PlaySeriesAnimation(value,delegate() {
                            attacker.Move(originalPosition, duration, delegate() {
                                HideOverlay(xml.scene_change, 1);
                                attacker.ResetDepth();
                                onFinish.Invoke();
                            }, false);
                        });        
                    }, 0.3f / mModel.TimeScale);
                } else if(actionID[1] == "7") { // 舞步
                    attacker.Zoom(mModel.TimeScale, null);
                    UpdateManager.GetInstance().DelayCall(delegate() {
                        PlaySeriesAnimation(value, delegate() {
                            attacker.Move(originalPosition, duration, delegate() {
                                HideOverlay(xml.scene_change, 1);
                                attacker.ResetDepth();
                                onFinish.Invoke();
                            }, false);
                        });        
                    }, 0.5f / mModel.TimeScale);
                } else {
                    Logger.Log("預設的ActionID: " + xml.action_id);
                    PlaySeriesAnimation(value, delegate() {
                        attacker.Move(originalPosition, duration, delegate() {
                            HideOverlay(xml.scene_change, 1);
                            attacker.ResetDepth();
                            onFinish.Invoke();
                        }, false);
                    });   
                }
            }, vanishable);
        } else if(actionID[0] == "3") { // 平移到畫面中央 => 站立不同功能
            // Movement 3 moves the caster's body to the field centre, found the same way as pose
            // 10, then runs the same pose branches as movement 2.
            Vector3 originalPosition = attacker.transform.localPosition;
            Vector3 worldTarget = Vector3.zero;
            Vector3 localTarget = attacker.transform.parent.InverseTransformPoint(worldTarget);
            float duration = MOVE_TIME / mModel.TimeScale;
            localTarget -= attacker.root.transform.localPosition;
            attacker.BeTopDepth();
            attacker.Move(localTarget, duration, delegate() {
                if(actionID[1] == "6") { // 翻滾
                    attacker.BeTopDepth();
                    attacker.Wave(mModel.TimeScale, null);
                    UpdateManager.GetInstance().DelayCall(delegate() {
                        PlaySeriesAnimation(value, delegate() {
                            attacker.Move(originalPosition, duration, delegate() {
                                HideOverlay(xml.scene_change, 1);
                                attacker.ResetDepth();
                                onFinish.Invoke();
                            }, false);
                        });        
                    }, 0.3f / mModel.TimeScale);
                } else if(actionID[1] == "7") { // 舞步
                    attacker.BeTopDepth();
                    attacker.Zoom(mModel.TimeScale, null);
                    UpdateManager.GetInstance().DelayCall(delegate() {
                        PlaySeriesAnimation(value, delegate() {
                            attacker.Move(originalPosition, duration, delegate() {
                                HideOverlay(xml.scene_change, 1);
                                attacker.ResetDepth();
                                onFinish.Invoke();
                            }, false);
                        });        
                    }, 0.5f / mModel.TimeScale);
                } else {
                    Logger.Log("預設的ActionID: " + xml.action_id);
                    PlaySeriesAnimation(value, delegate() {
                        attacker.Move(originalPosition, duration, delegate() {
                            HideOverlay(xml.scene_change, 1);
                            attacker.ResetDepth();
                            onFinish.Invoke();
                        }, false);
                    });
                }
            }, false);
        } else if(actionID[0] == "4") { // 空翻 => 平移X軸到目標 => 站立不同功能
            // Movement 4 aims at the target the same way as movement 2 but zeroes x, so the caster
            // moves to the target's row at the horizontal centre.
            string targetTid = value.targetServerid + "-" + value.targetId + "-" + value.flyHeroid;
            UIBattleHalfBodyRender flyer = GetCard(targetTid);
            if(flyer == null) return;
            Vector3 originalPosition = attacker.transform.localPosition;
            Vector3 worldTarget = flyer.root.transform.position;
            Vector3 localTarget = attacker.transform.parent.InverseTransformPoint(worldTarget);
            Vector3 attackerMid = attacker.root.transform.localPosition;
            Vector3 flyerMid = flyer.root.transform.localPosition;
            Vector3 targetPosition = localTarget + flyerMid - (attackerMid * 2);
            float duration = MOVE_TIME / mModel.TimeScale;
            targetPosition.x = 0;
            attacker.BeTopDepth();
            attacker.Move(targetPosition, duration, delegate() {
                if(actionID[1] == "6") { // 翻滾
                    attacker.BeTopDepth();
                    attacker.Wave(mModel.TimeScale, null);
                    UpdateManager.GetInstance().DelayCall(delegate() {
                        PlaySeriesAnimation(value, delegate() {
                            attacker.Move(originalPosition, duration, delegate() {
                                HideOverlay(xml.scene_change, 1);
                                attacker.ResetDepth();
                                onFinish.Invoke();
                            }, false);
                        });        
                    }, 0.3f / mModel.TimeScale);
                } else if(actionID[1] == "7") { // 舞步
                    attacker.BeTopDepth();
                    attacker.Zoom(mModel.TimeScale, null);
                    UpdateManager.GetInstance().DelayCall(delegate() {
                        PlaySeriesAnimation(value, delegate() {
                            attacker.Move(originalPosition, duration, delegate() {
                                HideOverlay(xml.scene_change, 1);
                                attacker.ResetDepth();
                                onFinish.Invoke();
                            }, false);
                        });        
                    }, 0.5f / mModel.TimeScale);
                } else {
                    Logger.Log("預設的ActionID: " + xml.action_id);
                    PlaySeriesAnimation(value, delegate() {
                        attacker.Move(originalPosition, duration, delegate() {
                            HideOverlay(xml.scene_change, 1);
                            attacker.ResetDepth();
                            onFinish.Invoke();
                        }, false);
                    });
                }
            }, false);
        } else {
            // Unknown movement values play the effects without moving the caster.
            PlaySeriesAnimation(value, delegate() {
                HideOverlay(xml.scene_change, 1);
                onFinish.Invoke();
            });
        }
    }
    /// <summary>
    /// Linkage cells reuse the skill effect pipeline directly, with no attacker movement.
    /// </summary>
    private void ParseLinkageCell(BattleCourseValue value, EventDelegate.Callback onFinish) {
        PlaySeriesAnimation(value, onFinish);
    }
    /// <summary>
    /// Shows a floating number from a pooled renderer. The magnitude comes from Math.Abs and the
    /// sign from type, so -300 with '-' shows "-300". The sprite prefix is "gre_" for '+' and
    /// "red_" otherwise, and the number's float speed follows TimeScale.
    /// </summary>
    private void ShowDamageNumber(Vector3 position, long num, char type, bool isCritical) {
        string content = string.Empty;
        string res = "red_";
        string value = Math.Abs(num).ToString();
            content = type + value;
            res = type == '+' ? "gre_" : "red_";
        GameObject go = UIHandUpBattleNumberRenderer.Get(effectTransform, position);
        UIHandUpBattleNumberRenderer renderer = go.GetComponent<UIHandUpBattleNumberRenderer>();
        renderer.SetPrefix(res);         
        renderer.SetNumber(content);
        renderer.StartTween(mModel.TimeScale);
    }
    /// <summary>
    /// The total-damage banner sits at the centre of the damaged side, on panel depth 31 above the
    /// cards.
    /// </summary>
    private void ShowGlobalDamageNumber(long number, BattleDirection dir) {
        Vector3 position = dir == BattleDirection.Enemy ? sceneController.GetTopCenterPosition() : sceneController.GetBottomCenerPosition();
        GameObject prefab = AssetManager.LoadAtModule("BattleGlobalDamageRenderer", "Battle");
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = effectTransform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = position;
        go.GetComponent<UIPanel>().depth = 31;
        UIBattleGlobalDamageRenderer renderer = go.GetComponent<UIBattleGlobalDamageRenderer>();
        renderer.SetNumber(number, mModel.TimeScale);
    }
    /// <summary>
    /// name is both the GameObject name and the text key passed to the renderer. With offset on,
    /// the text rises HERO_OFFSET + 20 = 80 units above the position; scale applies to x and y
    /// only.
    /// </summary>
    private void ShowText(Vector3 position, string name, bool offset = true, float scale = 1.0f) {
        GameObject prefab = AssetManager.LoadAtModule("BattleTextRenderer", "Battle");
        GameObject go = Instantiate(prefab) as GameObject;
        if(offset) {
            position += new Vector3(0, HERO_OFFSET + 20, 0);
        }
        go.transform.parent = base.transform;
        go.transform.localScale = new Vector3(scale, scale, 1.0f);
        go.transform.localPosition = position;
        go.name = name;
        UIBattleTextRenderer itemRenderer = go.GetComponent<UIBattleTextRenderer>();
        itemRenderer.SetText(name);
        itemRenderer.StartTween(mModel.TimeScale);
    }
    /// <summary>
    /// Like ShowText with the lift always applied and no TimeScale passed to the tween.
    /// </summary>
    private void ShowLabel(Vector3 position, string name) {
        GameObject prefab = AssetManager.LoadAtModule("BattleLabelRenderer", "Battle");
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = base.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = position + new Vector3(0, HERO_OFFSET + 20, 0);
        go.name = name;
        UIBattleLabelRenderer label = go.GetComponent<UIBattleLabelRenderer>();
        label.SetText(name);
        label.StartTween();
    }
    /// <summary>
    /// Flies a reward icon from a start point near the bottom to a fixed destination by type:
    /// spoils from (-50,-250) to (-166,-65), exp from (50,-250) to (-31,-65), anything else from
    /// (0,-250) to (115,-65). It is parented to this controller's parent, not to the battle panel.
    /// </summary>
    public void Dropout(BattleDropoutValue item,float speed){
        Vector3 position;
            if(item.type=="spoils"){
                position = new Vector3(-50,-250);
            }else if(item.type=="exp"){
                position = new Vector3(50,-250);
            }else{
                position = new Vector3(0,-250);
            }
       
        GameObject prefab = AssetManager.LoadAtModule("HandUpBattleDropout","HandUp");
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = transform.parent;
        go.transform.localPosition = position;
        go.transform.localScale = Vector3.one;
        Vector3 des;
        if(item.type=="spoils"){
            des = new Vector3(-166,-65);
        }else if(item.type=="exp"){
            des = new Vector3(-31,-65);
        }else{
            des = new Vector3(115,-65);
        }

        BattleDropout controller = go.GetComponent<BattleDropout>();
        controller.Data = item.type;
        // When the drop lands, the item goes to the external handler with the "Dorpout" event
        // name, if a handler is set.
        controller.StartDrop(des,speed,delegate(){
            if(mHandler!=null){
                mHandler("Dorpout",item);

            }
        });
    }
    /// <summary>
    /// The "Pause" notification carries a bool; when it is false and the socket is not connected,
    /// the game returns to login.
    /// </summary>
    private void OnPauseGame(object data) {
        bool status = (bool)data;
        if(status == false && !SocketManager.GetInstance().IsConnected) {
            GameManager.GetInstance().RetrunLogin();
        }
    }
    public void StopSound(){
    }
    /// <summary>
    /// Lets the owner of this controller receive drop-landed events; null turns them off.
    /// </summary>
    public TypeEventHandler Handler{
        get {
            return mHandler;
        }
        set {
            mHandler = value;
        }
    }
}
