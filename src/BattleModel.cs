/*
 * Runs the client side of every battle. Each Start method sets Type, IsBattle and SceneValue. It
 * then either builds the enemy waves from Xml tables and shows the "Battle" module, or sends a
 * socket request whose reply reaches one of the four callbacks registered in the constructor. Each
 * callback runs ParseBattleData, which works out which side is the player and copies users, cards,
 * the course list and rewards into fields. Readers then pull waves with GetNextEnemyArmy, the
 * lineup with GetOwnerArmy and steps with GetNextCourse, and DoBattle sends the per-wave request
 * chosen by Type. FinishBattle notifies observers and resets all of this state, so Type must be
 * set before any army is built.
 */
using System;
using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;

/// <summary>
/// Keeps the state of one battle from a Start call until FinishBattle clears it; Type is the value
/// most members branch on.
/// </summary>
public class BattleModel: Model
{
	/// <summary>
	/// Copied into RewardValue.node by ParseBattleData; set from the table name by the dungeon,
	/// activity, elite and second-guide starts, and set back to empty by FinishBattle.
	/// </summary>
	public string NodeName = string.Empty;
	
	/// <summary>
	/// Derived in the constructor by rounding TimeScale and capping it at 3: a saved 2.6 gives 3,
	/// 1.4 gives 1, and 4 gives 3.
	/// </summary>
	public int TimeStep = 2;
	/// <summary>
	/// Default used when no per-user value is stored in PlayerPrefs.
	/// </summary>
	public float TimeScale = 2f;
	
	public bool AutoStart = true;
	
	/// <summary>
	/// The player's lineup for the current battle. It comes from the Start argument, the current
	/// formation, the server's cards, or a teach table row, depending on the entry point.
	/// </summary>
	private List<BattleArmyValue> mOwnerArmys;
	
	/// <summary>
	/// Queue of enemy waves, one inner list per wave. GetNextEnemyArmy removes the front wave and
	/// HasNextArmy checks whether any remain.
	/// </summary>
	private List<List<BattleArmyValue>> mEnemyArmys;
	
	/// <summary>
	/// Player-side cards taken from the server reply, either the attacker or the defender army
	/// depending on which side the player is on.
	/// </summary>
	private BattleCardValue[] mOwnerCards;
	
	private BattleCardValue[] mEnemyCards;
	
	/// <summary>
	/// Ordered steps of the server-computed fight, read in order through ActionIndex by
	/// GetNextCourse; RemoveCourse can null single entries.
	/// </summary>
	private BattleCourseValue[] mCourses;
	
	public BattleUserValue OwnerUser;
	
	public BattleUserValue EnemyUser;
	
	/// <summary>
	/// Counts every comma-separated entry, empty ones included, so "a,,b" gives 3 even though only
	/// two waves are built.
	/// </summary>
	public int WaveMax;
	
	/// <summary>
	/// Incremented by GetNextEnemyArmy before the wave is returned, so it is 1 while the first wave
	/// is fought; DoBattle sends it as "wave".
	/// </summary>
	public int WaveIndex;
	
	/// <summary>
	/// Index of the next entry GetNextCourse returns; reset to 0 by ParseBattleData and
	/// FinishBattle.
	/// </summary>
	public int ActionIndex;
	
	public int RoundCount;
	
	public string Key;
	
	/// <summary>
	/// Win only when the server's btResult names the player's side, otherwise None; FinishBattle
	/// sets it to Error after observers have seen the final value.
	/// </summary>
	public BattleResult Result;
	
	public bool IsAttacker;
	
	public BattleSceneValue SceneValue;
	
	public BattleRewardValue RewardValue;
	
	public BattleType Type;
	
	public bool IsGuide;
	
	/// <summary>
	/// Set by OnLevelup only while a battle (or a hand-up boss battle) is in progress, and cleared
	/// by FinishBattle.
	/// </summary>
	public bool IsLevelup;
	
	public bool IsBattle;
	
	public bool IsWin;
	
	/// <summary>
	/// The argument of the last Start call (a value object, or a user id string for friend
	/// battles). DoBattle and SkipTips read it back with as-casts that match Type, so Type and this
	/// field must be set together.
	/// </summary>
	private object mParameter;
	
	/// <summary>
	/// Copied into RewardValue.difficulty: the dungeon armyType, 0 for activity dungeons, 3 for
	/// elite and tower, 1 for the guide dungeons and the star count for city boss.
	/// </summary>
	private int mDifficulty;
	
	private SocketManager mSocketManager;
	
	private GlobalModel mGlobalModel;
	
	private HandUpModel mHandUpModel;
	
	/// <summary>
	/// The order matters: the protocols are registered first so each reply's "data" is decoded as
	/// BattleFightValue, and the callbacks registered next route that value.
	/// </summary>
	public BattleModel()
	{
		mSocketManager = SocketManager.GetInstance();
		// Every command pair listed here decodes to BattleFightValue; a pair that is given a
		// callback below but is missing here would not arrive as that type.
		mSocketManager.RegisterProtocol(4, 2, typeof(BattleFightValue));
		mSocketManager.RegisterProtocol(4, 5, typeof(BattleFightValue));
		mSocketManager.RegisterProtocol(4, 13, typeof(BattleFightValue));
		mSocketManager.RegisterProtocol(4, 23, typeof(BattleFightValue));
		mSocketManager.RegisterProtocol(8, 3, typeof(BattleFightValue));
		mSocketManager.RegisterProtocol(9, 42, typeof(BattleFightValue));
		mSocketManager.RegisterProtocol(13, 10, typeof(BattleFightValue));
		mSocketManager.RegisterProtocol(14, 6, typeof(BattleFightValue));
		mSocketManager.RegisterProtocol(16, 3, typeof(BattleFightValue));
		mSocketManager.RegisterProtocol(17, 4, typeof(BattleFightValue));
		mSocketManager.RegisterProtocol(18, 4, typeof(BattleFightValue));
		mSocketManager.RegisterProtocol(20, 1, typeof(BattleFightValue));
		mSocketManager.RegisterProtocol(20, 4, typeof(BattleFightValue));
		mSocketManager.RegisterProtocol(20, 5, typeof(BattleFightValue));
		mSocketManager.RegisterProtocol(30, 2, typeof(BattleFightValue));
		mSocketManager.RegisterProtocol(33, 6, typeof(BattleFightValue));
		mSocketManager.RegisterProtocol(24, 35, typeof(BattleFightValue));
		mSocketManager.RegisterProtocol(1, 5, typeof(BattleFightValue));
		mSocketManager.RegisterProtocol(42, 2, typeof(BattleFightValue));
		
		// Replies to the per-wave requests DoBattle sends for dungeon, elite, activity and tower
		// battles go to MoveBattleCallback, which keeps the locally built waves.
		mSocketManager.RegisterCallback(4, 2, new SocketCallback(MoveBattleCallback), true);
		mSocketManager.RegisterCallback(4, 5, new SocketCallback(MoveBattleCallback), true);
		mSocketManager.RegisterCallback(4, 13, new SocketCallback(MoveBattleCallback), true);
		mSocketManager.RegisterCallback(8, 3, new SocketCallback(MoveBattleCallback), true);
		// Replies to the one-shot requests sent by the Start methods go to PlaceBattleCallback,
		// which rebuilds both armies from the server's cards.
		mSocketManager.RegisterCallback(9, 42, new SocketCallback(PlaceBattleCallback), true);
		mSocketManager.RegisterCallback(13, 10, new SocketCallback(PlaceBattleCallback), true);
		mSocketManager.RegisterCallback(14, 6, new SocketCallback(PlaceBattleCallback), true);
		mSocketManager.RegisterCallback(16, 3, new SocketCallback(PlaceBattleCallback), true);
		mSocketManager.RegisterCallback(17, 4, new SocketCallback(PlaceBattleCallback), true);
		mSocketManager.RegisterCallback(18, 4, new SocketCallback(PlaceBattleCallback), true);
		mSocketManager.RegisterCallback(20, 1, new SocketCallback(PlaceBattleCallback), true);
		mSocketManager.RegisterCallback(20, 4, new SocketCallback(PlaceBattleCallback), true);
		mSocketManager.RegisterCallback(20, 5, new SocketCallback(PlaceBattleCallback), true);
		mSocketManager.RegisterCallback(30, 2, new SocketCallback(PlaceBattleCallback), true);
		mSocketManager.RegisterCallback(33, 6, new SocketCallback(PlaceBattleCallback), true);
		mSocketManager.RegisterCallback(4, 23, new SocketCallback(PlaceBattleCallback), true);
		mSocketManager.RegisterCallback(24, 35, new SocketCallback(PlaceBattleCallback), true);
		// The reply to DoGuideBattle's request has its own handler, and the last pair is the
		// hand-up boss fight, which no method here sends.
		mSocketManager.RegisterCallback(1, 5, new SocketCallback(GuideBattleCallback), true);
		mSocketManager.RegisterCallback(42, 2, new SocketCallback(HandUpBossBattleCallback), true);
		
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		// Lets a level-up during a battle be recorded in IsLevelup and not lost.
		mGlobalModel.AddObserver("UserLevelup", OnLevelup);
		
		mHandUpModel = ModelManager.GetModel<HandUpModel>();
		
		LoginModel model = ModelManager.GetModel<LoginModel>();
		// Speed is stored per server and per user, under a key of the form "serverid_userid".
		string key = model.Parameter.server_id + "_" + mGlobalModel.User.id;
		TimeScale = PlayerPrefs.GetFloat(key, TimeScale);
		TimeStep = Mathf.Min(Mathf.RoundToInt(TimeScale), 3);
	}
	
	/// <summary>
	/// Runs parallel to GuideAction: FindGuideAction returns GuideAction[i] for a match at
	/// GuideNode[i], so both arrays must keep the same length and order.
	/// </summary>
	private static int[] GuideNode = new int[]
	{
		662006,
		662007,
		663008,
		664010,
		665010
	};
	
	private static int[] GuideAction = new int[]
	{
		23000,
		24000,
		25000,
		26000,
		27000
	};
	
	/// <summary>
	/// Handles a per-wave fight reply. A null payload or a zero result shows an alert whose close
	/// callback is ErrorBattle. On success the fight is parsed and observers get "BattleStart" with
	/// the computed Result, while mEnemyArmys and mOwnerArmys are left as StartBattle built them.
	/// </summary>
	private void MoveBattleCallback(ASObject response, ASObject request)
	{
		BattleFightValue fight = response["data"] as BattleFightValue;
		if (fight == null) {
			Alert.Show("戰鬥資料出錯!", string.Empty, 1u, null, ErrorBattle);
		} else if (fight.actionResult.result == 0) {
			Alert.Show(fight.actionResult.msg, string.Empty, 1u, null, ErrorBattle);
		} else {
			ParseBattleData(fight);
			NotifyAnObserver("BattleStart", Result);
		}
	}
	
	/// <summary>
	/// Handles the reply to a one-shot battle request. On failure the message is shown only when
	/// status is 0, and FinishBattle runs before ErrorBattle so state is cleared before observers
	/// hear of the error. On success the armies are rebuilt from the parsed cards as a single enemy
	/// wave before the Battle module opens.
	/// </summary>
	private void PlaceBattleCallback(ASObject response, ASObject request)
	{
		BattleFightValue fight = response["data"] as BattleFightValue;
		if (!ActionResult.Check(fight.actionResult)) {
			if (fight.actionResult.status == 0) {
				LabelAlert.Show(fight.actionResult.msg);
			}
			FinishBattle();
			ErrorBattle(0);
		} else {
			ParseBattleData(fight);
			mEnemyArmys = new List<List<BattleArmyValue>>();
			// BuildEnemyArmy reads mEnemyCards, so this line has to come after ParseBattleData.
			mEnemyArmys.Add(BuildEnemyArmy());
			mOwnerArmys = BuildOnwerArmy();
			ModuleManager.Show("Battle", null);
		}
	}
	
	/// <summary>
	/// Same checks as MoveBattleCallback, but "BattleStart" carries null and not the Result.
	/// </summary>
	private void GuideBattleCallback(ASObject response, ASObject request)
	{
		BattleFightValue fight = response["data"] as BattleFightValue;
		if (fight == null) {
			Alert.Show("戰鬥資料出錯!", string.Empty, 1u, null, ErrorBattle);
		} else if (fight.actionResult.result == 0) {
			Alert.Show(fight.actionResult.msg, string.Empty, 1u, null, ErrorBattle);
		} else {
			ParseBattleData(fight);
			NotifyAnObserver("BattleStart", null);
		}
	}
	
	/// <summary>
	/// Sets Type and IsBattle itself because no Start method here prepares this battle; Type must
	/// be HandUp before BuildEnemyArmy and SkipTips run.
	/// </summary>
	private void HandUpBossBattleCallback(ASObject response, ASObject request)
	{
		Type = BattleType.HandUp;
		IsBattle = true;
		
		XmlGuaji handUpGameTable = XmlModel.Get<XmlGuaji>(mHandUpModel.HandUpBattleListValue.gid);
		BattleFightValue fight = response["data"] as BattleFightValue;
		// A loss turns off auto challenge. A win on one of the listed table ids runs a single
		// guide action, since the chain is if/else.
		IsWin = fight.win == 1 ? true : false;
		if (fight.win == 0) {
			mHandUpModel.IsAutoChallenge = false; 
		}
		else if (handUpGameTable.id == 661003) {
			GuideModel gm = ModelManager.GetModel<GuideModel>();
			gm.Execute(14000);
		}
		else if (handUpGameTable.id == 661004) {
			GuideModel gm = ModelManager.GetModel<GuideModel>();
			gm.Execute(15000);
		}
		else if (handUpGameTable.id == 661005) {
			GuideModel gm = ModelManager.GetModel<GuideModel>();
			gm.Execute(19000);
		}
		else if (handUpGameTable.id == 661008) {
			GuideModel gm = ModelManager.GetModel<GuideModel>();
			// For table id 661008 the guide action depends on whether hgbox is 0.
			if (mHandUpModel.HandUpBattleListValue.hgbox == 0) {
				gm.Execute(110000);
			}
			else {
				gm.Execute(120000);
			}
		}
		// The story popup is shown only when stories are enabled, the table id is above 661000 and
		// the row has a story that exists in XmlStory.
		if (Config.IsShowStory && handUpGameTable.id > 661000 && handUpGameTable.story_show > 0) {
			XmlStory story = XmlModel.Get<XmlStory>(handUpGameTable.story_show);
			if (story != null) {
				IsGuide = true;
				bool isFinishGuide = true;
				// Story 66001 is the only one that reports false to "FinishGuideStory"; the
				// delegate captures the flag and sends it when the popup invokes it.
				if (handUpGameTable.story_show == 66001) {
					isFinishGuide = false;
				}
				GuideStoryPopup.Show(
					handUpGameTable.story_show,
					delegate() {
						NotifyAnObserver("FinishGuideStory", isFinishGuide);
					}
				);
			}
		}
		// Runs after the guide and story steps above, so those happen even when the fight result
		// fails the check.
		if (!ActionResult.Check(fight.actionResult)) {
			if (fight.actionResult.status == 0) {
				LabelAlert.Show(fight.actionResult.msg);
			}
			FinishBattle();
			ErrorBattle(0);
		} else {
			ParseBattleData(fight);
			mEnemyArmys = new List<List<BattleArmyValue>>();
			mEnemyArmys.Add(BuildEnemyArmy());
			mOwnerArmys = BuildOnwerArmy();
			SceneValue = new BattleSceneValue();
			SceneValue.name = fight.fire_scene;
			SceneValue.music = fight.fire_music;
			// List ids above 661000 are refreshed here as soon as the fight parses; id 661000 is
			// refreshed in FinishBattle.
			if (mHandUpModel.HandUpBattleListValue.gid > 661000) {
				mHandUpModel.DoHandUpBattleList();
			}
			
			ModuleManager.Show("Battle", null);
		}
	}
	
	private void OnLevelup(object data)
	{
		if (IsBattle || mHandUpModel.IsInBossBattle) {
			IsLevelup = true;
		}
	}
	
	/// <summary>
	/// Works out the player's side by comparing the defender's userid string with the current user
	/// id. For example, with user id 1234 and dfObj.userid "1234", the player is the defender,
	/// owner cards come from dfArmy, and Result is Win only if btResult is "DEFENCER". firstName is
	/// the attacker's nickname when battle_first is 1, otherwise the defender's.
	/// </summary>
	public void ParseBattleData(BattleFightValue data)
	{
		BattleUserValue akUser = data.battleInfo.akObj;
		BattleUserValue dfUser = data.battleInfo.dfObj;
		string result = data.battleInfo.btResult;
		string firstName = ((data.battleInfo.battle_first != 1) ? dfUser.nickName : akUser.nickName);
		if (dfUser.userid == mGlobalModel.User.id.ToString()) {
			IsAttacker = false;
			OwnerUser = dfUser;
			EnemyUser = akUser;
			mOwnerCards = data.battleInfo.dfArmy;
			mEnemyCards = data.battleInfo.akArmy;
			Result = ((!(result == "DEFENCER")) ? BattleResult.None : BattleResult.Win);
		} else {
			IsAttacker = true;
			OwnerUser = akUser;
			EnemyUser = dfUser;
			mOwnerCards = data.battleInfo.akArmy;
			mEnemyCards = data.battleInfo.dfArmy;
			Result = ((!(result == "ATTACKER")) ? BattleResult.None : BattleResult.Win);
		}
		
		// Resets ActionIndex together with the course array, so GetNextCourse starts from the
		// first step of each parsed reply.
		mCourses = data.battleInfo.result;
		RoundCount = data.battleInfo.rounds;
		Key = data.battleInfo.battle_key;
		ActionIndex = 0;
		
		// RewardValue is created once and kept across waves until FinishBattle clears it. exp,
		// silver and soul accumulate with +=, so two waves paying 100 and 50 silver total 150.
		// damage, prestige and fragment are overwritten by the latest reply.
		if (RewardValue == null) {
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
		
		// Both reward lists are appended on every reply, so items from earlier waves stay in the
		// list.
		RewardValue.AddReward(data.rewardInfo);
		RewardValue.AddReward(data.spoils);
	}
	
	/// <summary>
	/// Builds the player army from the current lineup in GlobalModel; form_id becomes the position.
	/// </summary>
	private List<BattleArmyValue> BuildFormationArmy()
	{
		List<HeroValue> heros = mGlobalModel.GetLineupHeroes();
		List<BattleArmyValue> result = new List<BattleArmyValue>();
		for (int i = 0; i < heros.Count; i++) {
			BattleArmyValue army = new BattleArmyValue();
			army.hero_id = heros[i].hero_id;
			army.pos = heros[i].form_id;
			army.awakenLv = heros[i].awaken_lv;
			army.race_type = heros[i].race_type;
			army.hero_relive = heros[i].relive_level;
			result.Add(army);
		}
		return result;
	}
	
	/// <summary>
	/// Copies mOwnerCards one for one, so ParseBattleData must have run first.
	/// </summary>
	private List<BattleArmyValue> BuildOnwerArmy()
	{
		List<BattleArmyValue> result = new List<BattleArmyValue>();
		for (int i = 0; i < mOwnerCards.Length; i++) {
			BattleArmyValue army = new BattleArmyValue();
			army.hero_id = mOwnerCards[i].hero_id;
			army.pos = mOwnerCards[i].pos;
			army.awakenLv = mOwnerCards[i].awakenLv;
			army.race_type = mOwnerCards[i].race_type;
			army.hero_relive = mOwnerCards[i].hero_relive;
			result.Add(army);
		}
		return result;
	}
	
	/// <summary>
	/// Copies mEnemyCards and sets the boss and monster flags from Type. BOSS, Dragon and CityBoss
	/// units are bosses, and only CityBoss units are also monsters, so Type has to be final before
	/// this is called.
	/// </summary>
	private List<BattleArmyValue> BuildEnemyArmy()
	{
		List<BattleArmyValue> result = new List<BattleArmyValue>();
		for (int i = 0; i < mEnemyCards.Length; i++) {
			BattleArmyValue army = new BattleArmyValue();
			army.hero_id = mEnemyCards[i].hero_id;
			army.pos = mEnemyCards[i].pos;
			army.awakenLv = mEnemyCards[i].awakenLv;
			army.race_type = mEnemyCards[i].race_type;
			army.hero_relive = mEnemyCards[i].hero_relive;
			army.isBoss = (Type == BattleType.BOSS || Type == BattleType.Dragon || Type == BattleType.CityBoss);
			army.isMonster = (Type == BattleType.CityBoss);
			result.Add(army);
		}
		return result;
	}
	
	/// <summary>
	/// Builds all dungeon waves locally with no request sent. The stronghold's army_ids_simple is a
	/// comma list of army ids, and each army's monster_id is a comma list of slots. Entries that
	/// are "0" or empty are skipped but still use up a position: "0,5001,5002" puts heroes at
	/// positions 2 and 3. isBoss is true when the id text appears anywhere in boss_id. The fight
	/// request itself is sent later by DoBattle, once per wave.
	/// </summary>
	public void StartBattle(BattleDungeonValue value)
	{
		Type = BattleType.Dungeon;
		mParameter = value;
		IsBattle = true;
		XmlStronghold dungeon = XmlModel.Get<XmlStronghold>(value.npcID);
		string[] enemyArmys = dungeon.army_ids_simple.Split(new char[]{','});
		WaveMax = enemyArmys.Length;
		NodeName = dungeon.name;
		mEnemyArmys = new List<List<BattleArmyValue>>();
		for (int i = 0; i < enemyArmys.Length; i++) {
			if (enemyArmys[i] != string.Empty) {
				XmlArmy army = XmlModel.Get<XmlArmy>(enemyArmys[i]);
				if (army != null) {
					string[] heros = army.monster_id.Split(new char[]{','});
					List<BattleArmyValue> armyValue = new List<BattleArmyValue>();
					for (int j = 0; j < heros.Length; j++) {
						if (!(heros[j] == "0") && !(heros[j] == string.Empty)) {
							BattleArmyValue hero = new BattleArmyValue();
							hero.hero_id = int.Parse(heros[j]);
							hero.pos = j + 1;
							hero.isBoss = army.boss_id.IndexOf(heros[j]) != -1;
							armyValue.Add(hero);
						}
					}
					mEnemyArmys.Add(armyValue);
				}
			}
		}
		mOwnerArmys = value.heroes;
		mDifficulty = value.armyType;
		
		SceneValue = new BattleSceneValue();
		SceneValue.name = dungeon.fire_scene;
		SceneValue.music = dungeon.fire_music;
		// The entry animation follows the number of built waves: 1 gives MOVE_ONE, 3 gives
		// MOVE_THREE, and any other count, including 0 or 2, gives MOVE_FOUR.
		if (mEnemyArmys.Count == 1) {
			SceneValue.action = BattleSceneValue.Action.MOVE_ONE;
		} else if (mEnemyArmys.Count == 3) {
			SceneValue.action = BattleSceneValue.Action.MOVE_THREE;
		} else {
			SceneValue.action = BattleSceneValue.Action.MOVE_FOUR;
		}
		
		// Only the nodes listed in GuideNode, fought for the first time at army type 1, trigger a
		// guide action; otherwise FindGuideAction returns -1 and nothing runs.
		int actionID = FindGuideAction(value.npcID);
		if (actionID > 0) {
			GuideModel gm = ModelManager.GetModel<GuideModel>();
			gm.Execute(actionID);
		}
		
		ModuleManager.Show("Battle", null);
	}
	
	/// <summary>
	/// Same local wave building as the dungeon case. Dungeon id 250001 becomes Type Money, which
	/// DoBattle handles like Activity but which Skipable lists separately and Automatic does not.
	/// </summary>
	public void StartBattle(BattleActivityDungeonValue value)
	{																																				
		Type = BattleType.Activity;
		if (value.dungeonID == 250001) {
			Type = BattleType.Money;
		}
		mParameter = value;
		IsBattle = true;
		XmlActivityDungeon dungeon = XmlModel.Get<XmlActivityDungeon>(value.dungeonID);
		string[] enemyArmys = dungeon.army_ids_simple.Split(new char[]{','});
		WaveMax = enemyArmys.Length;
		NodeName = dungeon.name;
		mEnemyArmys = new List<List<BattleArmyValue>>();
		for (int i = 0; i < enemyArmys.Length; i++) {
			if (enemyArmys[i] != string.Empty) {
				XmlArmy army = XmlModel.Get<XmlArmy>(enemyArmys[i]);
				if (army != null) {
					string[] heros = army.monster_id.Split(new char[]{','});
					List<BattleArmyValue> armyValue = new List<BattleArmyValue>();
					for (int j = 0; j < heros.Length; j++) {
						if (!(heros[j] == "0") && !(heros[j] == string.Empty)) {
							BattleArmyValue hero = new BattleArmyValue();
							hero.hero_id = int.Parse(heros[j]);
							hero.pos = j + 1;
							hero.isBoss = army.boss_id.IndexOf(heros[j]) != -1;
							armyValue.Add(hero);
						}
					}
					mEnemyArmys.Add(armyValue);
				}
			}
		}
		mOwnerArmys = value.heroes;
		mDifficulty = 0;
		
		SceneValue = new BattleSceneValue();
		SceneValue.name = "lingxiaobaodian";
		SceneValue.music = dungeon.fire_music;
		if (mEnemyArmys.Count == 1) {
			SceneValue.action = BattleSceneValue.Action.MOVE_ONE;
		} else if (mEnemyArmys.Count == 3) {
			SceneValue.action = BattleSceneValue.Action.MOVE_THREE;
		} else {
			SceneValue.action = BattleSceneValue.Action.MOVE_FOUR;
		}
		
		ModuleManager.Show("Battle", null);
	}
	
	/// <summary>
	/// Same local wave building, but the scene always uses MOVE_THREE whatever the number of waves,
	/// and difficulty is fixed at 3.
	/// </summary>
	public void StartBattle(BattleEliteValue value)
	{
		Type = BattleType.Elite;
		mParameter = value;
		IsBattle = true;
		XmlEliteDungeon dungeon = XmlModel.Get<XmlEliteDungeon>(value.eliteID);
		string[] enemyArmys = dungeon.army_ids_simple.Split(new char[]{','});
		WaveMax = enemyArmys.Length;
		NodeName = dungeon.name;
		mEnemyArmys = new List<List<BattleArmyValue>>();
		for (int i = 0; i < enemyArmys.Length; i++) {
			if (enemyArmys[i] != string.Empty) {
				XmlArmy army = XmlModel.Get<XmlArmy>(enemyArmys[i]);
				if (army != null) {
					string[] heros = army.monster_id.Split(new char[]{','});
					List<BattleArmyValue> armyValue = new List<BattleArmyValue>();
					for (int j = 0; j < heros.Length; j++) {
						if (!(heros[j] == "0") && !(heros[j] == string.Empty)) {
							BattleArmyValue hero = new BattleArmyValue();
							hero.hero_id = int.Parse(heros[j]);
							hero.pos = j + 1;
							hero.isBoss = army.boss_id.IndexOf(heros[j]) != -1;
							armyValue.Add(hero);
						}
					}
					mEnemyArmys.Add(armyValue);
				}
			}
		}
		mOwnerArmys = value.heroes;
		mDifficulty = 3;
		
		SceneValue = new BattleSceneValue();
		SceneValue.name = dungeon.fire_scene;
		SceneValue.music = dungeon.fire_music;
		SceneValue.action = BattleSceneValue.Action.MOVE_THREE;
		
		ModuleManager.Show("Battle", null);
	}
	
	/// <summary>
	/// tower_army is a plain comma list of hero ids placed at positions 1, 2, 3 and so on, with no
	/// "0" skipping. If its first entry is empty, mEnemyArmys is not reassigned. WaveMax is not set
	/// here, and the player's side is the current lineup.
	/// </summary>
	public void StartBattle(BattleTowerValue value)
	{
		Type = BattleType.Tower;
		mParameter = value;
		IsBattle = true;
		XmlTower towerValue = XmlModel.Get<XmlTower>(value.floor);
		string[] enemyArmys = towerValue.tower_army.Split(new char[]{','});
		if (enemyArmys[0] != string.Empty) {
			List<BattleArmyValue> armyValue = new List<BattleArmyValue>();
			for (int i = 0; i < enemyArmys.Length; i++) {
				BattleArmyValue armyInfo = new BattleArmyValue();
				armyInfo.hero_id = int.Parse(enemyArmys[i]);
				armyInfo.pos = i + 1;
				armyValue.Add(armyInfo);
			}
			mEnemyArmys = new List<List<BattleArmyValue>>();
			mEnemyArmys.Add(armyValue);
		}
		mOwnerArmys = BuildFormationArmy();
		mDifficulty = 3;
		
		SceneValue = new BattleSceneValue();
		SceneValue.name = "starspace";
		SceneValue.music = "fight_bg1";
		SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
		
		ModuleManager.Show("Battle", null);
	}
	
	/// <summary>
	/// Only the scene is set before the request is sent; both armies arrive later through
	/// PlaceBattleCallback.
	/// </summary>
	public void StartBattle(BattleArenaValue value)
	{
		Type = BattleType.Arena;
		mParameter = value;
		IsBattle = true;
		SceneValue = new BattleSceneValue();
		SceneValue.name = "lingxiaobaodian";
		SceneValue.music = "fight_bg1";
		SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
		
		ASObject request = new ASObject();
		request["order_num"] = value.order_num;
		request["opponentid"] = value.opponentid;
		mSocketManager.PushMessage(14, 6, request);
	}
	
	public void StartBattle(BattleSnatchValue value)
	{
		Type = BattleType.Snatch;
		mParameter = value;
		IsBattle = true;
		SceneValue = new BattleSceneValue();
		SceneValue.name = "lingxiaobaodian";
		SceneValue.music = "fight_bg1";
		SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
		
		ASObject request = new ASObject();
		request["fragmentid"] = value.fragmentid;
		request["steal_type"] = value.steal_type;
		request["steal_id"] = value.steal_id;
		mSocketManager.PushMessage(16, 3, request);
	}
	
	public void StartBattle(BattlePeentoValue value)
	{
		Type = BattleType.Peento;
		mParameter = value;
		IsBattle = true;
		SceneValue = new BattleSceneValue();
		SceneValue.name = "chengshifeixu";
		SceneValue.music = "fight_bg1";
		SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
		
		ASObject request = new ASObject();
		request["region_id"] = value.region_id;
		request["page_id"] = value.page_id;
		request["page_pos"] = value.page_pos;
		mSocketManager.PushMessage(30, 2, request);
	}
	
	/// <summary>
	/// mParameter holds the opponent's user id string and not a value object.
	/// </summary>
	public void StartFriendBattle(string userid)
	{
		Type = BattleType.Friend;
		mParameter = userid;
		IsBattle = true;
		SceneValue = new BattleSceneValue();
		SceneValue.name = "lingxiaobaodian";
		SceneValue.music = "fight_bg1";
		SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
		
		ASObject request = new ASObject();
		request["df_userid"] = userid;
		mSocketManager.PushMessage(13, 10, request);
	}
	
	public void StartBossBattle()
	{
		Type = BattleType.BOSS;
		IsBattle = true;
		SceneValue = new BattleSceneValue();
		SceneValue.name = "lingxiaobaodian";
		SceneValue.music = "fight_bg1";
		SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
		
		// Sends no payload; the server reply alone defines the fight.
		mSocketManager.PushMessage(17, 4, null);
	}
	
	public void StartDiaodaBattle()
	{
		Type = BattleType.Diaoda;
		IsBattle = true;
		SceneValue = new BattleSceneValue();
		SceneValue.name = "chengshifeixu";
		SceneValue.music = "fight_bg1";
		SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
		
		mSocketManager.PushMessage(18, 4, null);
	}
	
	public void StartHellBattle(int level)
	{
		Type = BattleType.Hell;
		IsBattle = true;
		SceneValue = new BattleSceneValue();
		SceneValue.name = "chengshifeixu";
		SceneValue.music = "fight_bg1";
		SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
		
		ASObject request = new ASObject();
		request["type_level"] = level;
		mSocketManager.PushMessage(33, 6, request);
	}
	
	public void StartDragonBattle(ASObject obj)
	{
		Type = BattleType.Dragon;
		IsBattle = true;
		SceneValue = new BattleSceneValue();
		SceneValue.name = "starspace";
		SceneValue.music = "fight_bg1";
		SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
		mSocketManager.PushMessage(9, 42, obj);
	}
	
	public void StartDiamondBattle(ASObject obj)
	{
		Type = BattleType.Diamond;
		IsBattle = true;
		SceneValue = new BattleSceneValue();
		SceneValue.name = "chengshifeixu";
		SceneValue.music = "fight_bg1";
		SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
		mSocketManager.PushMessage(20, 1, obj);
	}
	
	public void StartExpedtionBattle(int floor)
	{
		Type = BattleType.Expedition;
		IsBattle = true;
		SceneValue = new BattleSceneValue();
		SceneValue.name = "liushahe";
		SceneValue.music = "fight_bg1";
		SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
		
		ASObject request = new ASObject();
		request["floor_id"] = floor;
		mSocketManager.PushMessage(4, 23, request);
	}
	
	/// <summary>
	/// mDifficulty takes the star count so ParseBattleData records it in RewardValue.difficulty.
	/// </summary>
	public void StartCityBossBattle(int star)
	{
		string[] names = new string[]{
			"lingxiaobaodian",
			"lingxiaobaodian",
			"lingxiaobaodian"
		};
		int idx = NGUITools.RandomRange(0, 2);
		Type = BattleType.CityBoss;
		IsBattle = true;
		SceneValue = new BattleSceneValue();
		SceneValue.name = names[idx];
		SceneValue.music = "fight_bg1";
		SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
		
		mDifficulty = star;
		
		mSocketManager.PushMessage(24, 35, null);
	}
	
	/// <summary>
	/// Uses the same command as StartDiamondBattle; only the request body and Type differ.
	/// </summary>
	public void StartReportBattle(string key)
	{
		Type = BattleType.Report;
		IsBattle = true;
		SceneValue = new BattleSceneValue();
		SceneValue.name = "chengshifeixu";
		SceneValue.music = "fight_bg1";
		SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
		
		ASObject request = new ASObject();
		request["battle_key"] = key;
		mSocketManager.PushMessage(20, 1, request);
	}
	
	public void StartGroupWarReportBattle(string key)
	{
		Type = BattleType.Report;
		IsBattle = true;
		SceneValue = new BattleSceneValue();
		SceneValue.name = "chengshifeixu";
		SceneValue.music = "fight_bg1";
		SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
		
		ASObject request = new ASObject();
		request["battle_key"] = key;
		mSocketManager.PushMessage(20, 4, request);
	}
	
	/// <summary>
	/// Same command as the plain report, with Type HeroRank1, which Skipable does not list.
	/// </summary>
	public void StartTopHeroRank1ReportBattle(string key)
	{
		Type = BattleType.HeroRank1;
		IsBattle = true;
		SceneValue = new BattleSceneValue();
		SceneValue.name = "chengshifeixu";
		SceneValue.music = "fight_bg1";
		SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
		
		ASObject request = new ASObject();
		request["battle_key"] = key;
		mSocketManager.PushMessage(20, 1, request);
	}
	
	public void StartTopHeroRank2ReportBattle(string key)
	{
		Type = BattleType.HeroRank2;
		IsBattle = true;
		SceneValue = new BattleSceneValue();
		SceneValue.name = "chengshifeixu";
		SceneValue.music = "fight_bg1";
		SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
		
		ASObject request = new ASObject();
		request["battle_key"] = key;
		mSocketManager.PushMessage(20, 5, request);
	}
	
	/// <summary>
	/// Each of teach rows 2, 23 and 34 becomes one wave. The female string fight_fe is used when
	/// the row's maleorfe is 1 and the user's sex is not 1; otherwise fight_m is used. Only the
	/// part before the first '|' is read, as "pos:heroId" pairs, so "1:3001,2:3002" puts 3001 at
	/// position 1. Only the third wave (n == 2) is marked as boss.
	/// </summary>
	public void StartGuideOneBattle()
	{
		Type = BattleType.GuideOne;
		IsGuide = true;
		IsBattle = true;
		XmlTeach teachValue = XmlModel.Get<XmlTeach>(1);
		SceneValue = new BattleSceneValue();
		SceneValue.name = teachValue.sence_set;
		SceneValue.music = "fight_bg2";
		SceneValue.action = BattleSceneValue.Action.MOVE_GUIDE;
		
		XmlTeach[] teachValues = new XmlTeach[] {
			XmlModel.Get<XmlTeach>(2),
			XmlModel.Get<XmlTeach>(23),
			XmlModel.Get<XmlTeach>(34),
		};
		mEnemyArmys = new List<List<BattleArmyValue>>();
		for (int n = 0; n < teachValues.Length; n++) {
			string[] armyData;
			if (teachValues[n].maleorfe == 1 && mGlobalModel.User.sex != 1) {
				string army = teachValues[n].fight_fe.Split(new char[]{'|'})[0];
				armyData = army.Split(new char[]{','});
			} else {
				string army = teachValues[n].fight_m.Split(new char[]{'|'})[0];
				armyData = army.Split(new char[]{','});
			}
			List<BattleArmyValue> armyValue = new List<BattleArmyValue>();
			for (int i = 0; i < armyData.Length; i++) {
				string[] heroPos = armyData[i].Split(new char[]{':'});
				BattleArmyValue army = new BattleArmyValue();
				army.hero_id = int.Parse(heroPos[1]);
				army.pos = int.Parse(heroPos[0]);
				army.isBoss = n == 2;
				armyValue.Add(army);
			}
			mEnemyArmys.Add(armyValue);
		}
		
		ModuleManager.Show("Battle", null);
	}
	
	/// <summary>
	/// Builds a dungeon value in code so DoBattle's GuideTwo branch can send it. The waves come
	/// from stronghold 661001, and one more wave from teach row 63 is appended last; WaveMax counts
	/// only the stronghold entries.
	/// </summary>
	public void StartGuideTwoBattle()
	{
		Type = BattleType.GuideTwo;
		IsGuide = true;
		IsBattle = true;
		BattleDungeonValue dungeon = new BattleDungeonValue();
		dungeon.dungeonID = 66001;
		dungeon.npcID = 661001;
		dungeon.armyType = 1;
		dungeon.heroes = BuildFormationArmy();
		mParameter = dungeon;
		
		mDifficulty = 1;
		
		XmlStronghold stronghold = XmlModel.Get<XmlStronghold>(661001);
		string[] enemyArmys = stronghold.army_ids_simple.Split(new char[]{','});
		WaveMax = enemyArmys.Length;
		NodeName = stronghold.name;
		
		mEnemyArmys = new List<List<BattleArmyValue>>();
		for (int i = 0; i < enemyArmys.Length; i++) {
			if (enemyArmys[i] != string.Empty) {
				XmlArmy army = XmlModel.Get<XmlArmy>(enemyArmys[i]);
				if (army != null) {
					string[] heros = army.monster_id.Split(new char[]{','});
					List<BattleArmyValue> armyValue = new List<BattleArmyValue>();
					for (int j = 0; j < heros.Length; j++) {
						if (!(heros[j] == "0") && !(heros[j] == string.Empty)) {
							BattleArmyValue hero = new BattleArmyValue();
							hero.hero_id = int.Parse(heros[j]);
							hero.pos = j + 1;
							hero.isBoss = army.boss_id.IndexOf(heros[j]) != -1;
							armyValue.Add(hero);
						}
					}
					mEnemyArmys.Add(armyValue);
				}
			}
		}
		XmlTeach guideNode = XmlModel.Get<XmlTeach>(63);
		if (guideNode != null) {
			string[] heros;
			if (guideNode.maleorfe == 1 && mGlobalModel.User.sex != 1) {
				string army = guideNode.fight_fe.Split(new char[]{'|'})[0];
				heros = army.Split(new char[]{','});
			} else {
				string army = guideNode.fight_m.Split(new char[]{'|'})[0];
				heros = army.Split(new char[]{','});
			}
			List<BattleArmyValue> armyValue = new List<BattleArmyValue>();
			for (int j = 0; j < heros.Length; j++) {
				string[] heroPos = heros[j].Split(new char[]{':'});
				BattleArmyValue hero = new BattleArmyValue();
				hero.hero_id = int.Parse(heroPos[1]);
				hero.pos = int.Parse(heroPos[0]);
				armyValue.Add(hero);
			}
			mEnemyArmys.Add(armyValue);
		}
		mOwnerArmys = dungeon.heroes;
		
		SceneValue = new BattleSceneValue();
		SceneValue.name = stronghold.fire_scene;
		SceneValue.music = stronghold.fire_music;
		SceneValue.action = BattleSceneValue.Action.MOVE_THREE;
		
		ModuleManager.Show("Battle", null);
	}
	
	/// <summary>
	/// One enemy wave from teach row 314, parsed with the same "pos:heroId" rules as
	/// StartGuideOneBattle.
	/// </summary>
	public void StartGuideThree()
	{
		Type = BattleType.GuideThree;
		IsGuide = true;
		IsBattle = true;
		XmlStronghold node = XmlModel.Get<XmlStronghold>(661001);
		SceneValue = new BattleSceneValue();
		SceneValue.name = node.fire_scene;
		SceneValue.music = node.fire_music;
		SceneValue.action = BattleSceneValue.Action.MOVE_THREE;
		
		XmlTeach[] teachValues = new XmlTeach[] {
			XmlModel.Get<XmlTeach>(314)
		};
		mEnemyArmys = new List<List<BattleArmyValue>>();
		for (int n = 0; n < teachValues.Length; n++) {
			string[] heros;
			if (teachValues[n].maleorfe == 1 && mGlobalModel.User.sex != 1) {
				string army = teachValues[n].fight_fe.Split(new char[]{'|'})[0];
				heros = army.Split(new char[]{','});
			} else {
				string army = teachValues[n].fight_m.Split(new char[]{'|'})[0];
				heros = army.Split(new char[]{','});
			}
			List<BattleArmyValue> armyValue = new List<BattleArmyValue>();
			for (int i = 0; i < heros.Length; i++) {
				string[] heroPos = heros[i].Split(new char[]{':'});
				BattleArmyValue hero = new BattleArmyValue();
				hero.hero_id = int.Parse(heroPos[1]);
				hero.pos = int.Parse(heroPos[0]);
				hero.isBoss = n == 2;
				armyValue.Add(hero);
			}
			mEnemyArmys.Add(armyValue);
		}
		
		ModuleManager.Show("Battle", null);
	}
	
	/// <summary>
	/// Teach row 340 holds two '|' segments, enemies then owners, so both mEnemyArmys and
	/// mOwnerArmys come from the table and not from the lineup.
	/// </summary>
	public void StartGuideFour()
	{
		Type = BattleType.GuideFour;
		IsGuide = true;
		IsBattle = true;
		XmlStronghold node = XmlModel.Get<XmlStronghold>(661002);
		SceneValue = new BattleSceneValue();
		SceneValue.name = node.fire_scene;
		SceneValue.music = node.fire_music;
		SceneValue.action = BattleSceneValue.Action.MOVE_ONE;
		
		XmlTeach[] teachValues = new XmlTeach[] {
			XmlModel.Get<XmlTeach>(340)
		};
		mEnemyArmys = new List<List<BattleArmyValue>>();
		mOwnerArmys = new List<BattleArmyValue>();
		for (int n = 0; n < teachValues.Length; n++) {
			string[] enemys, owners;
			if (teachValues[n].maleorfe == 1 && mGlobalModel.User.sex != 1) {
				string[] armys = teachValues[n].fight_fe.Split(new char[]{'|'});
				enemys = armys[0].Split(new char[]{','});
				owners = armys[1].Split(new char[]{','});
			} else {
				string[] armys = teachValues[n].fight_m.Split(new char[]{'|'});
				enemys = armys[0].Split(new char[]{','});
				owners = armys[1].Split(new char[]{','});
			}
			List<BattleArmyValue> enemyArmy = new List<BattleArmyValue>();
			for (int i = 0; i < enemys.Length; i++) {
				string[] heroPos = enemys[i].Split(new char[]{':'});
				BattleArmyValue hero = new BattleArmyValue();
				hero.hero_id = int.Parse(heroPos[1]);
				hero.pos = int.Parse(heroPos[0]);
				hero.isBoss = n == 2;
				enemyArmy.Add(hero);
			}
			mEnemyArmys.Add(enemyArmy);
			for (int i = 0; i < owners.Length; i++) {
				string[] heroPos = owners[i].Split(new char[]{':'});
				BattleArmyValue hero = new BattleArmyValue();
				hero.hero_id = int.Parse(heroPos[1]);
				hero.pos = int.Parse(heroPos[0]);
				mOwnerArmys.Add(hero);
			}
		}
	}
	
	/// <summary>
	/// Uses Type GuideTwo, so DoBattle takes the GuideTwo branch and sends this made-up dungeon
	/// with npc 661002. Owner entries at position 1 go into dungeon.heroes, which is sent to the
	/// server, but are left out of mOwnerArmys. The null check means the owner list is built from
	/// the first teach row only.
	/// </summary>
	public void StartGuideFiveBattle()
	{
		Type = BattleType.GuideTwo;
		IsGuide = true;
		IsBattle = true;
		BattleDungeonValue dungeon = new BattleDungeonValue();
		dungeon.dungeonID = 66001;
		dungeon.npcID = 661002;
		dungeon.armyType = 1;
		mParameter = dungeon;
		
		mDifficulty = 1;
		WaveIndex = 0;
		
		XmlTeach[] teachValues = new XmlTeach[] {
			XmlModel.Get<XmlTeach>(349)
		};
		mEnemyArmys = new List<List<BattleArmyValue>>();
		mOwnerArmys = new List<BattleArmyValue>();
		for (int n = 0; n < teachValues.Length; n++) {
			string[] enemys, owners;
			if (teachValues[n].maleorfe == 1 && mGlobalModel.User.sex != 1) {
				string[] armys = teachValues[n].fight_fe.Split(new char[]{'|'});
				enemys = armys[0].Split(new char[]{','});
				owners = armys[1].Split(new char[]{','});
			} else {
				string[] armys = teachValues[n].fight_m.Split(new char[]{'|'});
				enemys = armys[0].Split(new char[]{','});
				owners = armys[1].Split(new char[]{','});
			}
			List<BattleArmyValue> enemyArmy = new List<BattleArmyValue>();
			for (int i = 0; i < enemys.Length; i++) {
				string[] heroPos = enemys[i].Split(new char[]{':'});
				BattleArmyValue hero = new BattleArmyValue();
				hero.hero_id = int.Parse(heroPos[1]);
				hero.pos = int.Parse(heroPos[0]);
				hero.isBoss = n == 2;
				enemyArmy.Add(hero);
			}
			if (dungeon.heroes == null) {
				dungeon.heroes = new List<BattleArmyValue>();
				for (int i = 0; i < owners.Length; i++) {
					string[] heroPos = owners[i].Split(new char[]{':'});
					BattleArmyValue hero = new BattleArmyValue();
					hero.hero_id = int.Parse(heroPos[1]);
					hero.pos = int.Parse(heroPos[0]);
					dungeon.heroes.Add(hero);
					if (hero.pos != 1) {
						mOwnerArmys.Add(hero);
					}
				}
			}
			mEnemyArmys.Add(enemyArmy);
		}
	}
	
	/// <summary>
	/// Starts from a fight already fetched elsewhere, with the same failure and success handling as
	/// PlaceBattleCallback. Type is not changed here, so BuildEnemyArmy uses whatever Type is
	/// already set.
	/// </summary>
	public void StartBattle(BattleFightValue val)
	{
		IsBattle = true;
		SceneValue = new BattleSceneValue();
		SceneValue.name = "chengshifeixu";
		SceneValue.music = "fight_bg1";
		SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
		
		if (!ActionResult.Check(val.actionResult)) {
			if (val.actionResult.status == 0) {
				LabelAlert.Show(val.actionResult.msg);
			}
			FinishBattle();
			ErrorBattle(0);
		} else {
			ParseBattleData(val);
			mEnemyArmys = new List<List<BattleArmyValue>>();
			mEnemyArmys.Add(BuildEnemyArmy());
			mOwnerArmys = BuildOnwerArmy();
			ModuleManager.Show("Battle", null);
		}
	}
	
	public BattleCardValue[] OwnerCards {
		get { return mOwnerCards; }
	}
	
	public BattleCardValue[] EnemyCards {
		get { return mEnemyCards; }
	}
	
	public object Parameter {
		get { return mParameter; }
	}
	
	/// <summary>
	/// Debug builds can always skip; otherwise only the listed types can, so the guide, HandUp and
	/// HeroRank types cannot.
	/// </summary>
	public bool Skipable {
		get {
			if (Config.IsDebugVersion) {
				return true;
			}
			return (Type == BattleType.Dungeon ||
			        Type == BattleType.Arena ||
			        Type == BattleType.Snatch ||
			        Type == BattleType.BOSS ||
			        Type == BattleType.Money ||
			        Type == BattleType.Diaoda ||
			        Type == BattleType.Report ||
			        Type == BattleType.Tower ||
			        Type == BattleType.Peento ||
			        Type == BattleType.Elite ||
			        Type == BattleType.Activity ||
			        Type == BattleType.Friend ||
			        Type == BattleType.Dragon ||
			        Type == BattleType.Expedition ||
			        Type == BattleType.Hell ||
			        Type == BattleType.CityBoss);
		}
	}
	
	public bool Ghostable {
		get {
			return (Type == BattleType.Arena ||
			        Type == BattleType.Peento ||
			        Type == BattleType.Snatch ||
			        Type == BattleType.Friend);
		}
	}
	
	/// <summary>
	/// Elite and activity battles run automatically except in debug builds, where this is always
	/// false.
	/// </summary>
	public bool Automatic {
		get {
			if (Config.IsDebugVersion) {
				return false;
			}
			return (Type == BattleType.Elite ||
			        Type == BattleType.Activity);
		}
	}
	
	/// <summary>
	/// Returns the reason a skip is blocked, or an empty string. Dungeon and tower battles are
	/// blocked for a first clear when VIP is below 5, and HandUp battles when the user is below
	/// level 35 and below VIP 5. The casts expect mParameter to match Type.
	/// </summary>
	public string SkipTips {
		get {
			if (Type == BattleType.Dungeon) {
				BattleDungeonValue dungeon = mParameter as BattleDungeonValue;
				DungeonModel dm = ModelManager.GetModel<DungeonModel>();
				UserValue user = mGlobalModel.User;
				if (dm.IsFirstFightTheNode(dungeon.npcID, dungeon.armyType) && user.vip_lv < 5) {
					return "通關一次或達到VIP5後可直接跳過";
				}
			}
			if (Type == BattleType.Tower) {
				BattleTowerValue tower = mParameter as BattleTowerValue;
				UserValue user = mGlobalModel.User;
				LockDemonTowerModel ltm = ModelManager.GetModel<LockDemonTowerModel>();
				if (ltm.IsFirstFightTheFloor(tower.floor) && user.vip_lv < 5) {
					return "通關一次或達到VIP5後可直接跳過";
				}
			}
			if (Type == BattleType.HandUp) {
				BattleTowerValue tower = mParameter as BattleTowerValue;
				UserValue user = mGlobalModel.User;
				if (user.level < 35 && user.vip_lv < 5) {
					return "主角等級達到35級或者達到VIP5後可直接跳過";
				}
			}
			return string.Empty;
		}
	}
	
	public bool HasNextArmy {
		get { return mEnemyArmys != null && mEnemyArmys.Count > 0; }
	}
	
	/// <summary>
	/// Advances ActionIndex even when the slot was nulled by RemoveCourse and returns null for it,
	/// so a null result is not always the end of the list. Missing update arrays are replaced with
	/// empty ones so callers can loop over them without null checks.
	/// </summary>
	public BattleCourseValue GetNextCourse()
	{
		BattleCourseValue data = null;
		if (mCourses != null && mCourses.Length > ActionIndex) {
			data = mCourses[ActionIndex++];
			if (data != null) {
				if (data.killer_update == null) {
					data.killer_update = new BattleActionValue[0];
				}
				if (data.be_killer_update == null) {
					data.be_killer_update = new BattleActionValue[0];
				}
			}
		}
		return data;
	}
	
	/// <summary>
	/// WaveIndex goes up even when no wave is left and null is returned.
	/// </summary>
	public List<BattleArmyValue> GetNextEnemyArmy()
	{
		WaveIndex++;
		if (mEnemyArmys != null && mEnemyArmys.Count > 0) {
			List<BattleArmyValue> army = mEnemyArmys[0];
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
	/// Only dungeon and elite battles produce drops. Silver and soul add an entry when positive,
	/// and each reward adds one "spoils" entry with value 1 whatever its amount, so 0 silver, 20
	/// soul and 2 rewards give 3 entries.
	/// </summary>
	public List<BattleDropoutValue> GetDropout()
	{
		List<BattleDropoutValue> result = new List<BattleDropoutValue>();
		if (RewardValue != null) {
			if (Type == BattleType.Dungeon || Type == BattleType.Elite) {
				BattleDropoutValue drop;
				if (RewardValue.silver > 0) {
					drop = new BattleDropoutValue();
					drop.type = "coin_silver";
					drop.value = RewardValue.silver;
					result.Add(drop);
				}
				if (RewardValue.soul > 0) {
					drop = new BattleDropoutValue();
					drop.type = "soul";
					drop.value = RewardValue.soul;
					result.Add(drop);
				}
				if (RewardValue.rewards != null) {
					for (int i = 0; i < RewardValue.rewards.Count; i++) {
						drop = new BattleDropoutValue();
						drop.type = "spoils";
						drop.value = 1;
						result.Add(drop);
					}
				}
			}
		}
		return result;
	}
	
	/// <summary>
	/// Stops at the first matching node. For example, 663008 is index 2, which gives 25000 if it is
	/// a first fight at army type 1; otherwise the result is -1.
	/// </summary>
	public int FindGuideAction(int npcID)
	{
		for (int i = 0; i < GuideNode.Length; i++) {
			if (GuideNode[i] == npcID) {
				DungeonModel model = ModelManager.GetModel<DungeonModel>();
				if (model.IsFirstFightTheNode(npcID, 1)) {
					return GuideAction[i];
				}
				break;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Nulls only the first course with the given round, leaving later ones with the same round in
	/// place.
	/// </summary>
	public void RemoveCourse(int round)
	{
		if (mCourses == null) {
			return;
		}
		for (int i = 0; i < mCourses.Length; i++) {
			if (mCourses[i] != null && mCourses[i].round == round) {
				mCourses[i] = null;
				break;
			}
		}
	}
	
	/// <summary>
	/// Sends the fight request for the current wave according to Type. Heroes go out as "a" plus
	/// the position, so a hero 1005 at position 3 becomes a3 = 1005. Dungeon and GuideTwo read
	/// dungeon.heroes, while activity and elite read mOwnerArmys. Types whose fight is already
	/// loaded just notify "BattleStart" with null.
	/// </summary>
	public void DoBattle()
	{
		if (Type == BattleType.Dungeon) {
			ASObject request = new ASObject();
			BattleDungeonValue dungeon = mParameter as BattleDungeonValue;
			for (int i = 0; i < dungeon.heroes.Count; i++) {
				request["a" + dungeon.heroes[i].pos] = dungeon.heroes[i].hero_id;
			}
			request["dungeon_id"] = dungeon.dungeonID;
			request["npc_id"] = dungeon.npcID;
			request["type_army"] = dungeon.armyType;
			request["wave"] = WaveIndex;
			request["token"] = string.Empty;
			mSocketManager.PushMessage(4, 2, request);
			
		} else if (Type == BattleType.Activity || Type == BattleType.Money) {
			ASObject request = new ASObject();
			BattleActivityDungeonValue dungeon = mParameter as BattleActivityDungeonValue;
			for (int i = 0; i < mOwnerArmys.Count; i++) {
				request["a" + mOwnerArmys[i].pos] = mOwnerArmys[i].hero_id;
			}
			request["dungeon_id"] = dungeon.dungeonID;
			request["wave"] = WaveIndex;
			request["token"] = string.Empty;
			mSocketManager.PushMessage(4, 13, request);
			
		} else if (Type == BattleType.Elite) {
			ASObject request = new ASObject();
			BattleEliteValue elite = mParameter as BattleEliteValue;
			for (int i = 0; i < mOwnerArmys.Count; i++) {
				request["a" + mOwnerArmys[i].pos] = mOwnerArmys[i].hero_id;
			}
			request["wave"] = WaveIndex;
			request["elite_id"] = elite.eliteID;
			mSocketManager.PushMessage(4, 5, request);
			
		} else if (Type == BattleType.Tower) {
			ASObject request = new ASObject();
			BattleTowerValue tower = mParameter as BattleTowerValue;
			request["cur"] = tower.floor;
			mSocketManager.PushMessage(8, 3, request);
			
		} else if (Type == BattleType.GuideOne) {
			DoGuideBattle(WaveIndex);
			
		} else if (Type == BattleType.GuideTwo) {
			BattleDungeonValue dungeon = mParameter as BattleDungeonValue;
			// On the first wave the GuideTwo branch also sends a separate request before the fight
			// request.
			if (WaveIndex == 1) {
				ASObject get = new ASObject();
				get["dungeon_id"] = dungeon.dungeonID;
				get["npc_id"] = dungeon.npcID;
				get["type_army"] = dungeon.armyType;
				mSocketManager.PushMessage(4, 7, get);
			}
			ASObject request = new ASObject();
			for (int i = 0; i < dungeon.heroes.Count; i++) {
				request["a" + dungeon.heroes[i].pos] = dungeon.heroes[i].hero_id;
			}
			request["dungeon_id"] = dungeon.dungeonID;
			request["npc_id"] = dungeon.npcID;
			request["type_army"] = dungeon.armyType;
			request["wave"] = WaveIndex;
			request["token"] = string.Empty;
			mSocketManager.PushMessage(4, 2, request);
			
		} else if (Type == BattleType.GuideThree) {
			// The third and fourth guide battles send fixed wave numbers, while the first sends
			// the current WaveIndex.
			DoGuideBattle(11);
			
		} else if (Type == BattleType.GuideFour) {
			DoGuideBattle(12);
			
		} else {
			NotifyAnObserver("BattleStart", null);
		}
	}
	
	public void DoGuideBattle(int wave)
	{
		ASObject request = new ASObject();
		request["user_id"] = mGlobalModel.User.id;
		request["wave"] = wave;
		mSocketManager.PushMessage(1, 5, request);
	}
	
	/// <summary>
	/// The detail argument is ignored; this signature lets the method serve as the Alert close
	/// callback.
	/// </summary>
	public void ErrorBattle(uint detail)
	{
		NotifyAnObserver("BattleError", BattleResult.Error);
	}
	
	/// <summary>
	/// Observers get "BattleFinish" with the final Result before anything is cleared. The hand-up
	/// list for id 661000 is refreshed first. Afterwards every per-battle field is reset, Result to
	/// Error and Type to None, so the next Start call begins from empty state.
	/// </summary>
	public void FinishBattle()
	{
		if (mHandUpModel != null && mHandUpModel.HandUpBattleListValue != null) {
			if (mHandUpModel.HandUpBattleListValue.gid == 661000) {
				mHandUpModel.DoHandUpBattleList();
			}
		}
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
		mHandUpModel.IsInBossBattle = false;
		ActionIndex = 0;
		WaveIndex = 0;
		NodeName = string.Empty;
	}
}
