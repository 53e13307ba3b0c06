/*
 * Runs the idle ("hand-up") battle loop over socket protocol 42 and also holds the playback state
 * for one fight. Each request method pushes a sub-code message, and the callback registered for it
 * in the constructor parses the reply and notifies observers by event name. The cached list
 * value's ctime acts as a countdown that UpdateBattleTimer lowers once per tick. When it drops
 * below zero, DoHandUpBattleAuto is sent. The auto-battle reply fills the scene, sides, rewards
 * and armies through ParseBattleData and the Build methods. Playback then reads them through
 * GetNextCourse and GetNextEnemyArmy until FinishBattle clears them.
 */
using UnityEngine;
using System.Collections.Generic;

public class HandUpModel : Model
{
    /// <summary>
    /// Owner side built by BuildOnwerArmy from mOwnerCards after a fight is parsed; DoBattle reads
    /// its pos and hero_id pairs.
    /// </summary>
    List<BattleArmyValue> mOwnerArmys;
    /// <summary>
    /// Queue of enemy waves that GetNextEnemyArmy takes from the front; the auto-battle reply puts
    /// exactly one wave in it.
    /// </summary>
    List<List<BattleArmyValue>> mEnemyArmys;
    BattleCardValue[] mOwnerCards;
    BattleCardValue[] mEnemyCards;
    /// <summary>
    /// Per-round course records read in order through ActionIndex; RemoveCourse can null single
    /// slots.
    /// </summary>
    BattleCourseValue[] mCourses;

    /// <summary>
    /// Copied into RewardValue.node by ParseBattleData and set back to empty by FinishBattle.
    /// </summary>
    public string NodeName = string.Empty;

    public BattleUserValue OwnerUser;

    public BattleUserValue EnemyUser;

    public int WaveMax;

    /// <summary>
    /// Raised by GetNextEnemyArmy before it takes a wave, so the first wave taken is 1; DoBattle
    /// sends it as "wave".
    /// </summary>
    public int WaveIndex;

    /// <summary>
    /// Next position read in mCourses; GetNextCourse advances it, and ParseBattleData and
    /// FinishBattle reset it to 0.
    /// </summary>
    public int ActionIndex;

    public int RoundCount;

    public int TimeStep = 1;

    public float TimeScale = 1.3f;

    public bool AutoStart = true;

    public string Key;

    /// <summary>
    /// Left means the owner's side won, because ParseBattleData maps the server result relative to
    /// the owner; FinishBattle resets it to Error.
    /// </summary>
    public BattleResult Result;

    public bool IsAttacker;

    public BattleSceneValue SceneValue;

    public BattleRewardValue RewardValue;

    public BattleType Type;

    public bool IsGuide;

    public bool IsLevelup;

    /// <summary>
    /// While true, a UserLevelup event sets IsLevelup.
    /// </summary>
    public bool IsBattle;

    object mParameter;

    int mDifficulty;

    SocketManager mSocketManager;
    GlobalModel mGlobalModel;

    /// <summary>
    /// Parallel to GuideAction: a match at GuideNode[i] yields GuideAction[i] in FindGuideAction.
    /// </summary>
    static int[] GuideNode = new int[] { 662006, 662007, 663008, 664010, 665010 };

    static int[] GuideAction = new int[] { 23000, 24000, 25000, 26000, 27000 };

    public ItemValue[] mExtraReward;

    public bool IsAutoChallenge
    {
        get { return mIsAutoChallenge; }
        set { mIsAutoChallenge = value; }
    }

    bool mIsInBattle;
    public bool IsInBattle
    {
        get
        {
            return mIsInBattle;
        }
        set
        {
            mIsInBattle = value;
        }
    }
    bool mIsInBossBattle;
    public bool IsInBossBattle
    {
        get
        {
            return mIsInBossBattle;
        }
        set
        {
            mIsInBossBattle = value;
        }
    }

    /// <summary>
    /// Last list reply from the server; gid picks the config row and threshold checks, and ctime is
    /// the countdown the timer decrements.
    /// </summary>
    HandUpBattleListValue mHandUpBattleListValue;
    public HandUpBattleListValue HandUpBattleListValue 
    {
        get
        {
            return mHandUpBattleListValue;
        }

        set
        {
            mHandUpBattleListValue = value;
        }
    
    }

    /// <summary>
    /// Sends sub-code 1 with no payload; HandUpBattleListCallback handles the reply.
    /// </summary>
    public void DoHandUpBattleList()
    {
        mSocketManager.PushMessage(42, 1, null);
    }

    /// <summary>
    /// On success it caches the reply and clears any running UpdateBattleTimer before deciding
    /// again, so at most one registration stays active.
    /// </summary>
    void HandUpBattleListCallback(ASObject response, ASObject request)
    {
        var actResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(actResult, true))
        {
            var value = ObjectHelper.Get<HandUpBattleListValue>(response);
            this.mHandUpBattleListValue = value;
            this.mHandUpBattleListValue.ctime = this.mHandUpBattleListValue.ctime;
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateBattleTimer);
			// For gid above 661000, a positive ctime starts the repeating countdown, and zero or
			// less starts an auto battle at once. At or below that value neither happens.
			if (mHandUpBattleListValue.gid > 661000)
			{
				if (this.mHandUpBattleListValue.ctime > 0)
				{
					UpdateManager.GetInstance().AddTimerHandler(UpdateBattleTimer, 1, -1);
				}
				else
				{
					DoHandUpBattleAuto();
				}
			}

            // Observers get the reply whichever branch was taken above.
            NotifyAnObserver("GetHandUpBattleListComplete",value);
        }


    }
    public void DoHandUpBossBattle()
    { 
        // Records the current gid before sending sub-code 2, and marks the model as in a boss
        // battle.
        mBattleQid = mHandUpBattleListValue.gid;
        IsInBossBattle = true;
        mSocketManager.PushMessage(42, 2, null);
    }


	int mBattleQid = 0;
	/// <summary>
	/// num is the repeat count sent to the server; HandUpMopupPopup hands it 1 or 5.
	/// </summary>
	public void DoHandUpQuickBattle(int num)
	{
		ASObject data = new ASObject();
		data ["num"] = num;
			
		mSocketManager.PushMessage(42, 3, data);
	}
	void HandUpQucikBattleCallback(ASObject response, ASObject request)
	{

		var actResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(actResult, true))
		{
			var value = ObjectHelper.Get<HandUpQuickBattleValue>(response);
		    NotifyAnObserver("HandUpQuickBattleComplete", value);
	    }
	}

	public void DoHandUpTimeJump()
	{
		mSocketManager.PushMessage(42, 4, null);
	}
	/// <summary>
	/// rewardinfo is parsed as "type,id,num" segments split by '|'. Each field must be an integer,
	/// or Int32.Parse throws before anything is notified.
	/// </summary>
	void HandUpTimeJumpCallback(ASObject response, ASObject request)
	{
		
		var actResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(actResult, true))
		{
			var value = ObjectHelper.Get<HandUpTimeJumpValue>(response);
			value.rewardVO = new List<ResourceValue>();
		    string[] singleRewards = value.rewardinfo.Split('|');
		    for (int i = 0; i < singleRewards.Length; i++) 
		    {
			    string[] splitReward = singleRewards[i].Split (',');
				int type = System.Int32.Parse(splitReward[0]);
			    int id = System.Int32.Parse(splitReward[1]);
			    int num = System.Int32.Parse(splitReward[2]);
			    
			//merge id相同的资源
				if(value.rewardVO.Count>0){
					for (int j = 0; j < value.rewardVO.Count; j++) 
				    {
					    var rV =value.rewardVO[j];
				    	if(rV.id == id){
				    		rV.num += num;
							break;
					    }else if(j== value.rewardVO.Count -1){
							ResourceValue rs = new ResourceValue();
							rs.bid = type;
							rs.id = id;
							rs.num = num;
							value.rewardVO.Add(rs);
							break;
						}else{
							continue;
						}
					
					}
				}else{
					ResourceValue rs = new ResourceValue();
					rs.bid = type;
					rs.id = id;
					rs.num = num;
					value.rewardVO.Add(rs);
				}
			}
			
			// Keeps the cached list value's jump count in step with the jump that just succeeded.
			this.mHandUpBattleListValue.qjump++;
		    NotifyAnObserver("HandUpTimeJumpComplete", value);
	    }

	        
	}



	public void DoHandUpGetReward(int gid)
	{
		ASObject data = new ASObject();
		data ["gid"] = gid;
		
		mSocketManager.PushMessage(42, 5, data);

	}
	void HandUpGetRewardCallback(ASObject response, ASObject request)
	{
		var actResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(actResult, true))
		{
			var value = ObjectHelper.Get<HandUpGetRewardValue>(response);
		    NotifyAnObserver("HandUpGetRewardComplete", value);
	    }


	}

	/// <summary>
	/// The "HandUpBattleAuto" notice goes out before the request, so observers hear of it even if
	/// the reply fails.
	/// </summary>
	public void DoHandUpBattleAuto()
	{
        NotifyAnObserver("HandUpBattleAuto", null);
        mSocketManager.PushMessage(42, 6, null);

    }
	/// <summary>
	/// The scene is taken from the config row for the current gid before the reply is checked, so
	/// SceneValue changes even when the reply is rejected.
	/// </summary>
	void HandUpBattleAutoCallback(ASObject response, ASObject request)
	{
        var guajiValue = XmlModel.Get<XmlGuaji>(this.HandUpBattleListValue.gid);
        SceneValue = new BattleSceneValue();
        SceneValue.name = guajiValue.fire_scene;
        SceneValue.music = "fight_bg1";
        SceneValue.action = BattleSceneValue.Action.MOVE_ONE;
        var value = response["data"] as BattleFightValue;

        this.mBattleFightValue = value;
        // A result of 0 stops here: the fight value is stored, but the countdown is not restarted
        // and nothing is shown.
        if (mBattleFightValue.actionResult.result == 0)
        {
            return;
        }
        // Three ticks are added to the server cooldown; for example, cold_time 10 gives ctime 13,
        // so the next auto battle fires after 14 ticks.
        this.mHandUpBattleListValue.ctime = value.actionResult.cold_time + 3;
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateBattleTimer);
        if (this.mHandUpBattleListValue.ctime > 0)
        {
            UpdateManager.GetInstance().AddTimerHandler(UpdateBattleTimer, 1, -1);
        }

        // Passes null, unlike HandUpBattleListCallback, which passes the list value.
        NotifyAnObserver("GetHandUpBattleListComplete", null);
        // While a battle is already shown, only the countdown is refreshed, and this reply is not
        // parsed or displayed.
        if (IsInBattle == false)
        {
            if (ActionResult.Check(value.actionResult, false) == false)
            {
                // The server message is shown only when status is 0; FinishBattle and ErrorBattle
                // run for every failed check.
                if (value.actionResult.status == 0)
                {
                    LabelAlert.Show(value.actionResult.msg, null);
                }
                FinishBattle();
                ErrorBattle(0);
                return;
            }
            ParseBattleData(value);
            // A new one-wave queue replaces any earlier one, and "OnShowHandUpBattle" fires only
            // after both sides are built.
            mEnemyArmys = new List<List<BattleArmyValue>>();
            mEnemyArmys.Add(BuildEnemyArmy());
            mOwnerArmys = BuildOnwerArmy();
            mGlobalModel.NotifyAnObserver("OnShowHandUpBattle", null);
        }

    }


    /// <summary>
    /// Fires only once ctime goes below zero, not at zero. From ctime 2 the ticks give 1, 0 and -1,
    /// so the auto battle starts on the third tick. The handler removes itself first, so a new
    /// countdown waits for the reply.
    /// </summary>
    void UpdateBattleTimer()
	{
        this.mHandUpBattleListValue.ctime--;
        if (this.mHandUpBattleListValue.ctime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateBattleTimer);
            DoHandUpBattleAuto();
        }
    }
    BattleFightValue mBattleFightValue;

    public BattleFightValue BattleFightValue
    {
        get {
            return mBattleFightValue;
        }
    }
    bool mIsAutoChallenge;

    /// <summary>
    /// Registers reply types and callbacks for sub-codes 1, 3, 4, 5 and 6, and subscribes to the
    /// global model's UserLevelup event.
    /// </summary>
    public HandUpModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterProtocol(42, 1, typeof(HandUpBattleListValue));
		mSocketManager.RegisterProtocol(42, 3, typeof(HandUpQuickBattleValue));
		mSocketManager.RegisterProtocol(42, 4, typeof(HandUpTimeJumpValue));
		mSocketManager.RegisterProtocol(42, 5, typeof(HandUpGetRewardValue));
		mSocketManager.RegisterProtocol(42, 6, typeof(BattleFightValue));

        mSocketManager.RegisterCallback(42, 1, HandUpBattleListCallback, true);
		mSocketManager.RegisterCallback(42, 3,HandUpQucikBattleCallback, true);
		mSocketManager.RegisterCallback(42, 4, HandUpTimeJumpCallback, true);
		mSocketManager.RegisterCallback(42, 5, HandUpGetRewardCallback, true);
		mSocketManager.RegisterCallback(42, 6, HandUpBattleAutoCallback, true);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UserLevelup", OnLevelup);
        var loginModel = ModelManager.GetModel<LoginModel>();
        var key = loginModel.Parameter.server_id + "_" + mGlobalModel.User.id;
    }

    /// <summary>
    /// A level-up outside a battle is not recorded; FinishBattle clears both flags.
    /// </summary>
    void OnLevelup(object data)
    {
        if (IsBattle == true)
        {
            IsLevelup = true;
        }
    }

    /// <summary>
    /// The owner is the defender when the defender's userid string equals the current user's id,
    /// and the attacker otherwise. Cards, users and Result are then assigned from that side.
    /// </summary>
    public void ParseBattleData(BattleFightValue data)
    {
        var left = data.battleInfo.akObj;
        var right = data.battleInfo.dfObj;
        var result = data.battleInfo.btResult;
        // battle_first == 1 picks the attacker's name, and any other value picks the defender's.
        var firstName = data.battleInfo.battle_first == 1 ? left.nickName : right.nickName;

        if (right.userid == mGlobalModel.User.id.ToString())
        {
            IsAttacker = false;

            OwnerUser = right;
            EnemyUser = left;

            mOwnerCards = data.battleInfo.dfArmy;
            mEnemyCards = data.battleInfo.akArmy;

            // Any btResult other than the owner's side name, including unknown strings, maps to
            // Right.
            Result = result == "DEFENCER" ? BattleResult.Left : BattleResult.Right;
        }
        else
        {
            IsAttacker = true;

            OwnerUser = left;
            EnemyUser = right;

            mOwnerCards = data.battleInfo.akArmy;
            mEnemyCards = data.battleInfo.dfArmy;

            Result = result == "ATTACKER" ? BattleResult.Left : BattleResult.Right;
        }

        mCourses = data.battleInfo.result;
        RoundCount = data.battleInfo.rounds;

        Key = data.battleInfo.battle_key;

        ActionIndex = 0;

        // RewardValue is created once and lives until FinishBattle. exp, silver and soul add up
        // across calls, while damage, prestige and fragment are overwritten by each call.
        if (RewardValue == null)
        {
            RewardValue = new BattleRewardValue();
            RewardValue.rewards = new List<ResourceValue>();
        }

        RewardValue.type = Type;
        RewardValue.leftName = OwnerUser.nickName;
        RewardValue.leftServerid = OwnerUser.serverid;
        RewardValue.leftReward = OwnerUser.diamond;
        RewardValue.leftAbility = OwnerUser.power;

        RewardValue.rightName = EnemyUser.nickName;
        RewardValue.rightAbility = EnemyUser.power;
        RewardValue.rightServerid = EnemyUser.serverid;
        RewardValue.rightReward = EnemyUser.diamond;

        RewardValue.firstName = firstName;
        RewardValue.enemyID = EnemyUser.userid;
        RewardValue.node = NodeName;
        RewardValue.difficulty = mDifficulty;

        RewardValue.exp += data.getexp;
        RewardValue.silver += data.silver;
        RewardValue.soul += data.hero_soul;
        RewardValue.damage = data.kill_hp;
        RewardValue.prestige = data.get_prestige;
        RewardValue.fragment = data.get_frag;
        
        RewardValue.AddReward(data.rewardInfo);
        RewardValue.AddReward(data.spoils);
    }

    /// <summary>
    /// Builds an army from the current lineup instead of from fight data, with form_id used as the
    /// position.
    /// </summary>
    List<BattleArmyValue> BuildFormationArmy()
    {
        var heroes = mGlobalModel.GetLineupHeroes();
        List<BattleArmyValue> tmp = new List<BattleArmyValue>();
        for (int i = 0; i < heroes.Count; i++)
        {
            var army = new BattleArmyValue();
            army.hero_id = heroes[i].hero_id;
            army.pos = heroes[i].form_id;
            army.awakenLv = heroes[i].awaken_lv;
            army.race_type = heroes[i].race_type;
            army.hero_relive = heroes[i].relive_level;
            tmp.Add(army);
        }

        return tmp;
    }

    /// <summary>
    /// Returns an empty list rather than null when there are no owner cards.
    /// </summary>
    List<BattleArmyValue> BuildOnwerArmy()
    {
        List<BattleArmyValue> result = new List<BattleArmyValue>();
        if (mOwnerCards != null && mOwnerCards.Length > 0)
        {
            for (int i = 0; i < mOwnerCards.Length; i++)
            {
                var army = new BattleArmyValue();
                army.hero_id = mOwnerCards[i].hero_id;
                army.pos = mOwnerCards[i].pos;
                army.awakenLv = mOwnerCards[i].awakenLv;
                army.race_type = mOwnerCards[i].race_type;
                army.hero_relive = mOwnerCards[i].hero_relive;
                result.Add(army);
            }
        }
        return result;
    }

    List<BattleArmyValue> BuildEnemyArmy()
    { 
        List<BattleArmyValue> result = new List<BattleArmyValue>();
        for (int i = 0; i < mEnemyCards.Length; i++)
        {
            var army = new BattleArmyValue();
            army.hero_id = mEnemyCards[i].hero_id;
            army.pos = mEnemyCards[i].pos;
            army.awakenLv = mEnemyCards[i].awakenLv;
            army.race_type = mEnemyCards[i].race_type;
            army.hero_relive = mEnemyCards[i].hero_relive;
            // BOSS, Dragon and CityBoss fights flag every enemy as boss, and only CityBoss also
            // flags them as monsters.
            army.isBoss = Type == BattleType.BOSS || Type == BattleType.Dragon || Type == BattleType.CityBoss;
            army.isMonster = Type == BattleType.CityBoss;
            result.Add(army);
        }

        return result;
    }

    public BattleCardValue[] OwnerCards
    {
        get { return mOwnerCards; }
    }

    public BattleCardValue[] EnemyCards
    {
        get { return mEnemyCards; }
    }

    public object Parameter
    {
        get { return mParameter; }
    }

    /// <summary>
    /// Debug builds can always skip; otherwise only the listed battle types can.
    /// </summary>
    public bool Skipable
    {
        get
        {
            if (Config.IsDebugVersion) return true;
            if (Type == BattleType.Dungeon
                || Type == BattleType.Arena
                || Type == BattleType.Snatch
                || Type == BattleType.BOSS
                || Type == BattleType.Money
                || Type == BattleType.Diaoda
                || Type == BattleType.Report
                || Type == BattleType.Tower
                || Type == BattleType.Peento
                || Type == BattleType.Elite
                || Type == BattleType.Activity
                || Type == BattleType.Friend
                || Type == BattleType.Dragon
                || Type == BattleType.Expedition
                || Type == BattleType.Hell
                || Type == BattleType.CityBoss)
            {
                return true;
            }
            return false;
        }
    }

    public bool Ghostable
    {
        get
        {
            if (Type == BattleType.Arena
                || Type == BattleType.Peento
                || Type == BattleType.Snatch
                || Type == BattleType.Friend)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Debug builds never play automatically; otherwise only Elite and Activity fights do.
    /// </summary>
    public bool Automatic
    {
        get
        {
            if (Config.IsDebugVersion) return false;
            return Type == BattleType.Elite || Type == BattleType.Activity;
        }
    }

    /// <summary>
    /// Returns a tip for a first fight of a dungeon node or tower floor while VIP is below 8, and
    /// an empty string otherwise. mParameter must hold the matching value type for the battle type.
    /// </summary>
    public string SkipTips
    {
        get
        {
            if (Type == BattleType.Dungeon)
            {
                var value = mParameter as BattleDungeonValue;
                var dungeonModel = ModelManager.GetModel<DungeonModel>();
                var user = mGlobalModel.User;
                if (dungeonModel.IsFirstFightTheNode(value.npcID, value.armyType) && user.vip_lv < 8)
                {
                    return "通關一次或達到VIP8後可直接跳過";
                }
            }
            if (Type == BattleType.Tower)
            {
                var value = mParameter as BattleTowerValue;
                var user = mGlobalModel.User;
                LockDemonTowerModel model = ModelManager.GetModel<LockDemonTowerModel>();
                if (model.IsFirstFightTheFloor(value.floor) && user.vip_lv < 8)
                {
                    return "通關一次或達到VIP8後可直接跳過";
                }
            }
            return string.Empty;
        }
    }

    public bool HasNextArmy
    {
        get { return mEnemyArmys != null && mEnemyArmys.Count > 0; }
    }

    /// <summary>
    /// Returns the course at ActionIndex and advances past it, returning null once past the end. A
    /// slot nulled by RemoveCourse comes back as null but still uses a step. Missing update arrays
    /// become empty arrays, so callers can iterate them without a null check.
    /// </summary>
    public BattleCourseValue GetNextCourse()
    {
        BattleCourseValue result = null;

        if (mCourses != null && mCourses.Length > ActionIndex)
        {
            result = mCourses[ActionIndex++];
            if (result != null && result.killer_update == null)
            {
                result.killer_update = new BattleActionValue[0];
            }
            if (result != null && result.be_killer_update == null)
            {
                result.be_killer_update = new BattleActionValue[0];
            }
        }

        return result;
    }


    /// <summary>
    /// WaveIndex is raised even when no wave is left and null is returned.
    /// </summary>
    public List<BattleArmyValue> GetNextEnemyArmy()
    {
        WaveIndex++;
        if (mEnemyArmys != null && mEnemyArmys.Count > 0)
        {
            var army = mEnemyArmys[0];
            mEnemyArmys.Remove(army);
            return army;
        }
        return null;
    }

    public List<BattleArmyValue> GetOwnerArmy()
    {
        return mOwnerArmys;
    }

    /// <summary>
    /// Only Dungeon and Elite fights produce drops. Each spoil becomes one "spoils" entry of value
    /// 1. For example, silver 100, soul 0 and two rewards give three entries.
    /// </summary>
    public List<BattleDropoutValue> GetDropout()
    {
        List<BattleDropoutValue> result = new List<BattleDropoutValue>();
        if (RewardValue != null)
        {
            if (Type == BattleType.Dungeon || Type == BattleType.Elite)
            {
                BattleDropoutValue dropout = null;
                if (RewardValue.silver > 0)
                {
                    dropout = new BattleDropoutValue();
                    dropout.type = "coin_silver";
                    dropout.value = RewardValue.silver;
                    result.Add(dropout);
                }

                if (RewardValue.soul > 0)
                {
                    dropout = new BattleDropoutValue();
                    dropout.type = "soul";
                    dropout.value = RewardValue.soul;
                    result.Add(dropout);
                }

                if (RewardValue.rewards != null)
                {
                    for (int i = 0; i < RewardValue.rewards.Count; i++)
                    {
                        dropout = new BattleDropoutValue();
                        dropout.type = "spoils";
                        dropout.value = 1;
                        result.Add(dropout);
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Stops at the first matching node. It returns that node's action only if this is the first
    /// fight of the node with army type 1, and -1 otherwise.
    /// </summary>
    public int FindGuideAction(int npcID)
    {
        for (int i = 0; i < GuideNode.Length; i++)
        {
            if (GuideNode[i] == npcID)
            {
                var dungeonModel = ModelManager.GetModel<DungeonModel>();
                if (dungeonModel.IsFirstFightTheNode(npcID, 1))
                {
                    return GuideAction[i];
                }
                break;
            }
        }
        return -1;
    }

    /// <summary>
    /// Clears only the first course with that round, so playback gets null at that position.
    /// </summary>
    public void RemoveCourse(int round)
    {
        if (mCourses == null) return;

        for (int i = 0; i < mCourses.Length; i++)
        {
            if (mCourses[i] != null && mCourses[i].round == round)
            {
                mCourses[i] = null;
                break;
            }
        }
    }

    /// <summary>
    /// Sends the request for the current battle type; unlisted types only notify "BattleStart".
    /// Heroes are keyed "a" plus position, so a hero 1001 at pos 3 is sent as data["a3"] = 1001.
    /// </summary>
    public void DoBattle()
    {
        if (Type == BattleType.Dungeon)
        {
            var value = mParameter as BattleDungeonValue;

            ASObject data = new ASObject();
            for (int i = 0; i < value.heroes.Count; i++)
            {
                data["a" + value.heroes[i].pos] = value.heroes[i].hero_id;
            }
            data["dungeon_id"] = value.dungeonID;
            data["npc_id"] = value.npcID;
            data["type_army"] = value.armyType;
            data["wave"] = WaveIndex;
            data["token"] = string.Empty;
            mSocketManager.PushMessage(4, 2, data);
        }

        else if (Type == BattleType.Activity || Type == BattleType.Money)
        {
            var value = mParameter as BattleActivityDungeonValue;

            ASObject data = new ASObject();
            for (int i = 0; i < mOwnerArmys.Count; i++)
            {
                data["a" + mOwnerArmys[i].pos] = mOwnerArmys[i].hero_id;
            }
            data["dungeon_id"] = value.dungeonID;
            data["wave"] = WaveIndex;
            data["token"] = string.Empty;
            mSocketManager.PushMessage(4, 13, data);
        }
        else if (Type == BattleType.Elite)
        {
            var value = mParameter as BattleEliteValue;

            ASObject data = new ASObject();
            for (int i = 0; i < mOwnerArmys.Count; i++)
            {
                data["a" + mOwnerArmys[i].pos] = mOwnerArmys[i].hero_id;
            }
            data["wave"] = WaveIndex;
            data["elite_id"] = value.eliteID;
            mSocketManager.PushMessage(4, 5, data);
        }
        else if (Type == BattleType.Tower)
        {
            var value = mParameter as BattleTowerValue;

            ASObject data = new ASObject();
            data["cur"] = value.floor;
            mSocketManager.PushMessage(8, 3, data);
        }
        else if (Type == BattleType.GuideOne)
        {
            DoGuideBattle(WaveIndex);
        }
        else if (Type == BattleType.GuideTwo)
        {
            var value = mParameter as BattleDungeonValue;

            // On wave 1 an extra sub-code 7 request goes out before the normal dungeon request;
            // every wave sends the latter.
            if (WaveIndex == 1)
            {
                ASObject data = new ASObject();
                data["dungeon_id"] = value.dungeonID;
                data["npc_id"] = value.npcID;
                data["type_army"] = value.armyType;
                
                mSocketManager.PushMessage(4, 7, data);
            }

            {
                ASObject data = new ASObject();
                for (int i = 0; i < value.heroes.Count; i++)
                {
                    data["a" + value.heroes[i].pos] = value.heroes[i].hero_id;
                }
                data["dungeon_id"] = value.dungeonID;
                data["npc_id"] = value.npcID;
                data["type_army"] = value.armyType;
                data["wave"] = WaveIndex;
                data["token"] = string.Empty;
                mSocketManager.PushMessage(4, 2, data);
            }
        }
        else if (Type == BattleType.GuideThree)
        {
            DoGuideBattle(11);
        }
        else if (Type == BattleType.GuideFour)
        {
            DoGuideBattle(12);
        }
        else
        {
            NotifyAnObserver("BattleStart", null);
        }
    }

    /// <summary>
    /// Sends the user id and the given wave. GuideOne passes the current WaveIndex, while
    /// GuideThree and GuideFour pass fixed waves.
    /// </summary>
    public void DoGuideBattle(int wave)
    {
        ASObject data = new ASObject();
        data["user_id"] = mGlobalModel.User.id;
        data["wave"] = wave;
        mSocketManager.PushMessage(1, 5, data);
    }

    /// <summary>
    /// Observers always receive BattleResult.Error with this event.
    /// </summary>
    public void ErrorBattle(uint detail)
    {
        NotifyAnObserver("BattleError", BattleResult.Error);
    }

    /// <summary>
    /// Observers get the real Result before it is reset. The countdown, list value, IsInBattle and
    /// WaveMax are left as they are.
    /// </summary>
    public void FinishBattle()
    {
        NotifyAnObserver("BattleFinish", Result);
        Result = BattleResult.Error;
        Type = BattleType.None;
        mParameter = null;
        mCourses = null;
        mOwnerCards = null;
        mEnemyCards = null;
        mOwnerArmys = null;
        mEnemyArmys = null;
        OwnerUser = null;
        EnemyUser = null;
        RewardValue = null;
        SceneValue = null;
        Key = null;
        IsGuide = false;
        IsLevelup = false;
        IsBattle = false;
        ActionIndex = 0;
        WaveIndex = 0;
        NodeName = string.Empty;
    }


    /// <summary>
    /// The star count is gid minus 661000; for example, gid 661025 gives 25.
    /// </summary>
    public int GetCurStarCount()
    {

        var starCount = this.mHandUpBattleListValue.gid - 661000;

        return starCount;
    }
}
