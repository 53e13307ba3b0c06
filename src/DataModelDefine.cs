/*
 * Defines data holders for activity rewards, arena, family features, eggs and battle records; most
 * are bare public fields with no behaviour. Types marked ProtoContract are read and written by
 * protobuf-net using their ProtoMember tag numbers, while the rest carry no attributes. Several
 * responses embed an ActionResult, and every Check overload ends in the four-argument version.
 * That version returns true only when result is 1, and when result is 0 it logs the message and
 * picks a prompt from status. A few classes add Copy or Equals helpers that move or compare
 * selected fields.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;



/// <summary>
/// Response holding an ActionResult, a list of AccDayPerpayRewardVO entries, a time string and
/// remainingTime; reference fields stay null until assigned.
/// </summary>
public class AccDayPerpayVO
{
    public ActionResult actionResult;

    public System.Collections.Generic.List<AccDayPerpayRewardVO> listInfo;

    public string time_str;

    public int remainingTime;
}

/// <summary>
/// One entry of AccDayPerpayVO.listInfo; tshow is an int array and rw a ResourceValue list, and
/// both are null unless filled in.
/// </summary>
public class AccDayPerpayRewardVO
{
    public int sid;

    public int maxnum;

    public int cg;

    public string sinfo;

    public int[] tshow;

    public System.Collections.Generic.List<ResourceValue> rw;
}

/// <summary>
/// Same shape as AccDayPerpayVO, with a list of AccFightNumRewardVO entries and an extra maxnum
/// count.
/// </summary>
public class AccFightNumVO
{
    public ActionResult actionResult;

    public System.Collections.Generic.List<AccFightNumRewardVO> listInfo;

    public string time_str;

    public int remainingTime;

    public int maxnum;
}

/// <summary>
/// One entry of AccFightNumVO.listInfo, pairing an sid and a has value with its ResourceValue list.
/// </summary>
public class AccFightNumRewardVO
{
    public int sid;

    public System.Collections.Generic.List<ResourceValue> rw;

    public int has;
}

/// <summary>
/// One entry of AccPayVO.listvo, with its reward as a ResourceValue list.
/// </summary>
public class AccPayRewardVO
{
    public int has;

    public int ngold;

    public System.Collections.Generic.List<ResourceValue> reward;
}

/// <summary>
/// Response holding an ActionResult, a pgold value, a time string, the AccPayRewardVO list and
/// remainingTime.
/// </summary>
public class AccPayVO
{
    public ActionResult actionResult;

    public int pgold;

    public string time_str;

    public System.Collections.Generic.List<AccPayRewardVO> listvo;

    public int remainingTime;
}

/// <summary>
/// ProtoMember numbers are the field tags on the wire, so renumbering or reusing one breaks
/// decoding of data written with the old tags. The Type enum and the constants have no tags and are
/// never encoded.
/// </summary>
[ProtoContract]
public class ActionResult
{
    /// <summary>
    /// Chooses which prompt Check may show for a status-0 failure: NONE shows nothing beyond the
    /// log line, ALERT a dialog, LABEL a label.
    /// </summary>
    public enum Type
    {
        NONE,
        ALERT,
        LABEL
    }
    /// <summary>
    /// OK and FAIL equal the literal values 1 and 0 that Check compares result against.
    /// </summary>
    public const int OK = 1;

    public const int FAIL = 0;

    /// <summary>
    /// Read by Check only when result is 0. It selects one of the dedicated prompts, and only
    /// status 0 depends on the alert and label flags.
    /// </summary>
    [ProtoMember(1)]
    public int status;

    /// <summary>
    /// Check treats 1 as success and 0 as failure. Any other value returns false with no log line
    /// and no prompt.
    /// </summary>
    [ProtoMember(2)]
    public int result;

    /// <summary>
    /// Written to the log on every failure, and shown as text by the LabelAlert and Alert branches.
    /// </summary>
    [ProtoMember(3)]
    public string msg;

    [ProtoMember(4)]
    public int gold;

    [ProtoMember(5)]
    public int silver;

    [ProtoMember(6)]
    public int orders;

    [ProtoMember(7)]
    public int exp;

    [ProtoMember(8)]
    public int max_exp;

    [ProtoMember(9)]
    public int level;

    [ProtoMember(10)]
    public int cold_time;

    /// <summary>
    /// Maps the enum onto the two flags, so ALERT sets alert and LABEL sets label. NONE sets
    /// neither, and a status-0 failure is then only logged.
    /// </summary>
    public static bool Check(object obj, ActionResult.Type type)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(obj);
        return ActionResult.Check(actionResult, type == ActionResult.Type.ALERT, type == ActionResult.Type.LABEL);
    }

    /// <summary>
    /// Runs Check on whatever ObjectHelper.Get returns for obj, with label always false.
    /// </summary>
    public static bool Check(object obj, bool alert = false)
    {
        return ActionResult.Check(ObjectHelper.Get<ActionResult>(obj), alert, false);
    }

    /// <summary>
    /// Shortcut with label always false, so a status-0 failure either shows a dialog or only logs.
    /// </summary>
    public static bool Check(ActionResult result, bool alert = false)
    {
        return ActionResult.Check(result, alert, false);
    }

    /// <summary>
    /// Central check that every overload reaches. Example: result 0, status 0, alert false, label
    /// true logs msg, shows a label and returns false.
    /// </summary>
    public static bool Check(ActionResult result, bool alert, bool label)
    {
        // A null result counts as failure with no log line and no prompt.
        if (result == null)
        {
            return false;
        }
        if (result.result == 1)
        {
            return true;
        }
        if (result.result == 0)
        {
            Logger.Log("Action Result Failed: " + result.msg);
            // These status values choose a fixed prompt whatever alert and label say.
            if (result.status == 99902)
            {
                MoneyAlert.Show();
            }
            else if (result.status == 99904)
            {
                ItemAlert.Show(ItemAlert.ORDERS, 0);
            }
            else if (result.status == 99905)
            {
                ItemAlert.Show(ItemAlert.ENDURACE, 0);
            }
            else if (result.status == 99906)
            {
                // Unlike the status-0 branch, this label is shown even when both flags are false.
                LabelAlert.Show(result.msg, null);
            }
            else if (result.status == 0 && alert)
            {
                // alert is tested before label, so when both are true only the dialog appears.
                Alert.Show(result.msg, string.Empty, 1u, null, null);
            }
            else if (result.status == 0 && label)
            {
                LabelAlert.Show(result.msg, null);
            }
        }
        // Reached on every non-success path, including result values other than 0 and 1.
        return false;
    }
}
/// <summary>
/// Plain counters for the arena screen; all are ints that default to 0.
/// </summary>
public class ArenaAthleticsValue
{
    public int endus;
    public int endu_max;
    public int order_num;
    public int score;
    public int next;
    public int refeash_count;
    public int refeash_gold;
    public int rewards_level;
    public int medal;
    public int max_order;
}
/// <summary>
/// Opponent record for the arena; reward is an untyped object array whose entries the reader must
/// cast.
/// </summary>
public class ArenaDefianterInfoValue
{
    public int userid;

    public int user_level;

    public int order_num;

    public int order_level;

    public string nickname;

    public int score;

    public int medal;

    public string defeated;

    public string hero;

    public object[] reward;

    public string rewards_level;

    public string family_name;

	public string huid;
	
	public Int64 btscore;

    /// <summary>
    /// Overwrites fields userid through family_name from data; huid and btscore keep their current
    /// values. A null data throws on the first read.
    /// </summary>
    public void Copy(ArenaDefianterInfoValue data)
    {
        this.userid = data.userid;
        this.user_level = data.user_level;
        this.order_num = data.order_num;
        this.order_level = data.order_level;
        this.nickname = data.nickname;
        this.score = data.score;
        this.medal = data.medal;
        this.defeated = data.defeated;
        this.hero = data.hero;
        // Arrays are references, so this object and data share one reward array, and a change
        // through either shows in both.
        this.reward = data.reward;
        this.rewards_level = data.rewards_level;
        this.family_name = data.family_name;
    }
}
/// <summary>
/// Exchange list entry with an id, a name and two int counters.
/// </summary>
public class ArenaExchangeListValue
{
    public int exid;
    public string exname;
    public int moretimes;
    public int extime;
}
/// <summary>
/// Goods entry keyed by exid with num, reputation and medal amounts.
/// </summary>
public class ArenaGoodsValue
{
    public int exid;
    public int num;
    public int reputation;
    public int medal;
}
/// <summary>
/// Log row pairing a time string and nickname with a ResourceValue list.
/// </summary>
public class AllocationLogValue
{
    public string timestr;

    public string nickname;

    public System.Collections.Generic.List<ResourceValue> reward;
}

/// <summary>
/// Per-building cost entry; FamilyHallValue.buildInfo holds a list of these.
/// </summary>
public class BuildInfoValue
{
    public int id;

    public int s_cost;

    public int g_cost;

    public int build_exp;

    public int per_offer;
}

/// <summary>
/// Entry type of FamilyValue.spend_list, pairing a string type with a num.
/// </summary>
public class BuildSpendValue
{
    public string type;

    public int num;
}
public class ExplainHeroValue
{
    public int troops_num;
    public int hero_id;
}

/// <summary>
/// Applicant row with level, hero_id, btscore, order_num and user_id as ints.
/// </summary>
public class FamilyAuditValue
{
    public string nickname;

    public int level;

    public int hero_id;

    public int btscore;

    public int order_num;

    public int user_id;
}

/// <summary>
/// Team row; as its team_id comment says, a set team_id separates the in-team case from the list
/// case.
/// </summary>
public class FamilyBigTeamValue
{
    public string teamname;

    public int cur_num;

    public int max_num;

    public int level;

    public int hero_id;

    /// <summary>
    /// 如果team_id有值,说明是在小队中,否则是在队伍列表中
    /// </summary>
    public string team_id;

    public int fid;
}

/// <summary>
/// list is a ListCollection, and teachInfo is the same FamilyTeachInfoValue type carried by
/// FamilyHallValue, FamilyShopValue and GetFamilyBpBossListVO.
/// </summary>
public class FamilyFuBenValue
{
    public ListCollection list;

    public int suproc;

    public int curproc;

    public int max_fight;

    public int max_sup;

    public FamilyTeachInfoValue teachInfo;
}

public class FamilyFubenListValue
{
    public int fuid;

    public int num;

    public int status;
}

public class FamilyHallValue
{
    /// <summary>
    /// A typed list of BuildInfoValue, while historyInfo beside it is an untyped object array.
    /// </summary>
    public List<BuildInfoValue> buildInfo;
    public object[] historyInfo;
    public int status;
    public FamilyTeachInfoValue teachInfo;
}

public class FamilyHistoryInfoValue
{
    public int user_id;

    public int hero_id;

    public int level;

    public string desc;

    public int mtime;
}

/// <summary>
/// Full family record; allscore, dball and dragon are ints, and pattern is a free string.
/// </summary>
public class FamilyInfoValue
{
    public int family_id;

    public string family_name;

    public int cur_player;

    public int max_player;

    public string inner_desc;

    public string owner_name;

    public int level;

    public int allscore;

    public string huid;

    public string desc;

    public int dball;

    public int dragon;

	public string pattern;
}

/// <summary>
/// Row for a family listing; index and creator_time are plain ints set by whoever fills the row.
/// </summary>
public class FamilyListValue
{
    public int family_id;

    public string family_name;

    public int cur_player;

    public int max_player;

    public string outside_desc;

    public string owner_name;

    public int have_apply;

    public int own_lv;

    public string huid;

    public int level;

    public int index;

    public int allscore;

    public int creator_time;

    public string pattern;

}

public class FamilyMemberInfoValue
{
    public int contribute;

    public string nickname;

    public int level;

    public int hero_id;

    public int family_place;

    public int onls;

    public int btscore;

    public int order_num;

    public int user_id;

    public string build_str;

    public string huid;
}

/// <summary>
/// Unlike the single teachInfo elsewhere, this one holds a list of FamilyTeachInfoValue.
/// </summary>
public class FamilySelfValue
{
    public FamilyInfoValue familyInfo;

    public List<FamilyTeachInfoValue> teachInfo;

    public int pcon;

    public int temple;

    public int dball;

    public int dragon;
}

/// <summary>
/// Extends ResourceValue, so bid, ctype, id and num come from the base class and the shop fields
/// are added here.
/// </summary>
public class FamilyShopListCommonValue : ResourceValue
{
	public int price;

	public int limit;

	public int need_level;
	
	public int now_level;

	public int can_buy;

	public int buy_num;
	
	
	/// <summary>
	/// Copies the four inherited ResourceValue fields and then the six shop fields from data; a
	/// null data throws.
	/// </summary>
	public void Copy(FamilyShopListCommonValue data)
	{
		this.bid = data.bid;
		this.ctype = data.ctype;
		this.id = data.id;
		this.num = data.num;
		this.price = data.price;
		this.limit = data.limit;
		this.need_level = data.need_level;
		this.now_level = data.now_level;
		this.can_buy = data.can_buy;
		this.buy_num = data.buy_num;
	}
}

/// <summary>
/// Shop entry built on ResourceValue, adding price, limit, seqid and has_buy.
/// </summary>
public class FamilyShopListValue : ResourceValue
{
    public int price;

    public int limit;

    public int seqid;

    public int has_buy;
	
	/// <summary>
	/// Copies the inherited bid, ctype, id and num, then price, limit, seqid and has_buy.
	/// </summary>
	public void Copy(FamilyShopListValue data)
	{
		this.bid = data.bid;
		this.ctype= data.ctype ;
		this.id= data.id ;
		this.num= data.num ;
		this.price= data.price ;
		this.limit = data.limit;
		this.seqid= data.seqid ;
		this.has_buy= data.has_buy;
	}
}

/// <summary>
/// Shop response holding a ListCollection of entries, teachInfo, devote and ctime.
/// </summary>
public class FamilyShopValue
{
    public ListCollection shopListVO;

    public FamilyTeachInfoValue teachInfo;

    public int devote;

    public int ctime;
}

public class FamilySmallTeamValue
{
    public string nickname;

    public int pri;

    public int id;

    public int userid;

    public int hero_id;

    public int level;

    public int battle_num;

    public int cur_num;

    public int max_num;

    public int fid;
}

/// <summary>
/// Shared by the hall, shop, dungeon and boss responses, either as a single value or as a list in
/// FamilySelfValue.
/// </summary>
public class FamilyTeachInfoValue
{
    public int tid;

    public int lv;
		
	public int cur;
		
	public int max;

    public int status;
}

/// <summary>
/// can_create is an int rather than a bool; spend_list holds BuildSpendValue entries.
/// </summary>
public class FamilyValue
{
    public int can_create;

    public ListCollection listVO;

    public BuildSpendValue[] spend_list;

    public int ctime;
}

/// <summary>
/// Warehouse response with an ActionResult, a have count and a ResourceValue list.
/// </summary>
public class FamilyWarehouseValue
{
    public ActionResult actionResult;

    public int have;

    public List<ResourceValue> itemListVO;
}
public class FamliyFuBenStaticValue
{
    public string hit_name;

    public int min_num;

    public int max_num;

    public int army_num;

    public int army_level;
}
/// <summary>
/// Boss list response; fblist holds one FamilyBpBossListVO per boss.
/// </summary>
public class GetFamilyBpBossListVO
{
    public int ht_add;

    public int fightnum;

    public int buy_proc;

    public int inspir_proc;

    public int ctime;

    public FamilyBpBossListVO[] fblist;

    public FamilyTeachInfoValue teachInfo;
}
public class FamilyBpBossListVO
{
    public int fuben_id;

    public int opend;

    public int rstatus;

    /// <summary>
    /// hp and maxhp are longs, so boss health can exceed the int range.
    /// </summary>
    public long hp;

    public long maxhp;
}

/// <summary>
/// Ranking row; hp is a long like the boss health fields.
/// </summary>
public class GetFamilyFubenListVO
{
    public int uid;

    public int level;

    public string nickname;

    public int hero_id;

    public string family_name;

    public long hp;

    public int rank;
}
public class ManageButtonValue
{
    public string name;

    public string ctype;
}
public class ModifyMainifestoValue
{
    public string text;

    public int type;

    public string title;
}
/// <summary>
/// Draw response holding an ActionResult, the drawn entries in listvo, the available gifts in
/// drawlist and a chooseid.
/// </summary>
public class OpenFamilyBpDrawListVO
{
    public ActionResult actionResult;

    public FamilyBpDrawEdListVO[] listvo;

    public FamilyBpDrawListVO[] drawlist;

    public int chooseid;
}

public class FamilyBpDrawEdListVO
{
    public string nick;

    public ResourceValue gift;

    public int lucky;
}
public class FamilyBpDrawListVO
{
    public int id;

    public ResourceValue gift;
}

    /// <summary>
    /// Six int bonus fields; only four of them take part in Equals.
    /// </summary>
    public class AttributeAddValue
    {
        public int hp_area;
        public int attack_area;
        public int phy_def;
        public int mag_def;
        public int attack_add;
        public int def_reduce;

        /// <summary>
        /// Returns false as soon as hp_area, attack_area, phy_def or mag_def differ, so values that
        /// differ only in attack_add or def_reduce compare equal. This is a new overload rather
        /// than an override, and no IEquatable is declared, so object.Equals, GetHashCode and the
        /// default collection comparers ignore it. A null value throws.
        /// </summary>
        public bool Equals(AttributeAddValue value)
        {
            if (hp_area != value.hp_area || attack_area != value.attack_area
                || phy_def != value.phy_def || mag_def != value.mag_def)
                return false;

            return true;
        }
    }


    /// <summary>
    /// Four float stats with no behaviour.
    /// </summary>
    public class AttributeValue
    {
        public float hp;
        public float damage;
        public float phyDefend;
        public float magDefend;
    }

    public class AwakeSkillValue
    {
        public int id;
        public int open_lv;
        /// <summary>
        /// Starts false on every new instance until code sets it.
        /// </summary>
        public bool isActive = false;
    }

/// <summary>
/// Egg response holding an ActionResult, an array of EggListVO, a time string and several int
/// counters.
/// </summary>
public class OpenEggListVO
{
    public ActionResult actionResult;

    public EggListVO[] listInfo;

    public string time_str;

    public int remainingTime;

    public int ngold;
    
    public int maxnum;
    
    public int tnum;
    
    public int dnum;
    
    public int dgold;
}

/// <summary>
/// Carries bid, ctype, id and num like ResourceValue but does not derive from it, so it cannot be
/// passed where a ResourceValue is expected.
/// </summary>
public class EggListVO
{
    public int sid;
    
    public int showid;
    
    public int bid;
    
    public string ctype;

    public int id;
    
    public int num;
}

/// <summary>
/// 战报每一次动作
/// </summary>
[ProtoContract]
public class BattleActionValue
{
    /** 角色ID */

    [ProtoMember(1)]
    public string serverid;

    [ProtoMember(2)]
    public string userid;

    [ProtoMember(3)]
    public int hero_id = 0;

    /** 怒气当前值 */
    [ProtoMember(4)]
    public int rageCur = 0;

    /** 怒气变化值 */
    [ProtoMember(5)]
    public int rageChange = 0;
    /** 1 暴击 */
    [ProtoMember(6)]
    public string isBao;

    /** 1 反击 */
    [ProtoMember(7)]
    public string isFan;

    /** 1 闪避 */
    [ProtoMember(8)]
    public string isBi;

    /** 1 格挡 */
    [ProtoMember(9)]
    public string isDang;

    /** 1 死亡 */
    [ProtoMember(10)]
    public string isDie;

    /** 杀敌总数 */
    [ProtoMember(11)]
    public Int64 killNum = 0;

    /** 战中buff */
    [ProtoMember(12)]
    public string buff;

    /// <summary>
    /// 行动类型
    /// 0 - 对目标产生血量、怒气变化
    /// 1 - 对目标造成buff 
    /// 2 - 对目标血量、怒气变化并且造成buff
    /// 3 - 对目标拉入敌军队
    /// 4 - 自己死亡
    /// 5 - 救援
    /// 6 - 连击
    /// 7 - 击杀卡替
    /// 8 - 敌方护盾减少
    /// 9 - 复活
    /// 10 - 怒气变化
    /// 11 - 沉默变化
    /// </summary>
    [ProtoMember(13)]
    public int action;

    /** 最终怒气 */
    [ProtoMember(14)]
    public Int64 currentRage = 0;

    /** 最终血量 */
    [ProtoMember(15)]
    public Int64 currentHp = 0;
}


/// <summary>
/// Request pairing a dungeonID with the heroes list, like BattleDungeonValue without the npc and
/// formation fields.
/// </summary>
public class BattleActivityDungeonValue
{
    public int dungeonID;
    public List<BattleArmyValue> heroes;
}

public class BattleArenaValue
{
    /// <summary>
    /// 挑战对象的实力排名
    /// </summary>
    public int order_num;

    /// <summary>
    /// 挑战对象的ID
    /// </summary>
    public int opponentid;
}

/// <summary>
/// Hero entry for battle requests, used in the heroes lists of the dungeon and elite types. It has
/// no ProtoContract, unlike BattleCardValue.
/// </summary>
public class BattleArmyValue
{
    /** 武将ID */
    public int hero_id = 0;

    /** 武将状态 */
    public int status = 0;

    /** 武将站位 */
    public int pos = 0;

    /// <summary>
    /// Both bools default to false and awakenLv to 0 unless set.
    /// </summary>
    public bool isBoss;

    public int awakenLv;

    /// <summary>
    /// 主角是否为怪物
    /// </summary>
    public bool isMonster;

    /// <summary>
    /// 种族类型
    /// </summary>
    public int race_type;

    /// <summary>
    /// 英雄战斗英雄ID（可复活）
    /// </summary>
    public int hero_relive;
}

/// <summary>
/// 战斗卡牌信息
/// </summary>
[ProtoContract]
public class BattleCardValue
{
    /** 武将ID */

    [ProtoMember(1)]
    public int hero_id = 0;

    /** 武将当前血量 */
    [ProtoMember(2)]
    public Int64 hp = 0;

    /** 当前怒气 */
    [ProtoMember(3)]
    public int rage = 0;

    /** 武将站位（-1表示没站位） */
    [ProtoMember(4)]
    public int pos = 0;

    /** 武将状态 */
    [ProtoMember(5)]
    public int status = 0;

    /** 英雄战斗英雄ID（可复活） */
    [ProtoMember(6)]
    public int hero_relive;

    /** 剩余战斗血量 */
    [ProtoMember(7)]
    public Int64 remain_hp;

    /** 武将拥有者ID */
    [ProtoMember(8)]
    public string userid;

    /// <summary>
    /// 武将觉醒程度
    /// </summary>
    [ProtoMember(9)]
    public int awakenLv;

    /// <summary>
    /// 最大血量
    /// </summary>
    [ProtoMember(10)]
    public Int64 maxHp;

    /// <summary>
    /// 英雄所属种族
    /// </summary>
    [ProtoMember(11)]
    public int race_type;

    /// <summary>
    /// 优势种族等级，用于显示提升信息
    /// </summary>
    [ProtoMember(12)]
    public int race_level;
}

/// <summary>
/// 每回合战报
/// </summary>
[ProtoContract]
public class BattleCourseValue
{
    /// <summary>
    /// 发起动作的用户serverid
    /// </summary>
    [ProtoMember(1)]
    public string operServerid;

    /// <summary>
    /// 发起动作的用户userid
    /// </summary>
    [ProtoMember(2)]
    public string operId;

    /// <summary>
    /// 受影响用户的serverid
    /// </summary>
    [ProtoMember(3)]
    public string targetServerid;

    /// <summary>
    /// 受影响用户的userid
    /// </summary>
    [ProtoMember(4)]
    public string targetId;

    /// <summary>
    /// 回合数
    /// </summary>
    [ProtoMember(5)]
    public int round;

    /// <summary>
    /// 发起动作的英雄ID
    /// </summary>
    [ProtoMember(6)]
    public int hero_id_att;

    /** 英雄使用技能ID */
    [ProtoMember(7)]
    public int hero_skill;
    /// <summary>
    /// 英雄使用的大招ID
    /// </summary>
    [ProtoMember(8)]
    public int hero_skill_big;
    
    /**英雄使用的觉醒技能ID**/  
    [ProtoMember(9)]
    public int awake_skill;

    /// <summary>
    /// 当前拉入敌军队英雄
    /// </summary>
    [ProtoMember(10)]
    public int flyHeroid;

    /// <summary>
    /// 动作类型
    /// 0 - 普通攻击
    /// 1 - 大招攻击
    /// 2 - 被复活
    /// 3 - 英雄被救援
    /// 4 - 自己死亡
    /// 5 - 击杀卡替
    /// 6 - 流血/眩晕/灼烧效果
    /// 7 - 攻击结果为导致自身buff消失
    /// 8 - 敌方盾值减少
    /// 9 - 怒气变化
    /// 10 - 增加盾
    /// 11 - 增加沉默
    /// 12 - 觉醒技能
    /// 13 - 流血伤害
    /// 14 - 灼烧伤害
    /// </summary>
    [ProtoMember(11)]
    public int action;

    /** 对应杀敌者角色值状态 */
    [ProtoMember(12)]
    public BattleActionValue[] killer_update;

    /** 对应被杀角色值状态 */
    [ProtoMember(13)]
    public BattleActionValue[] be_killer_update;

    /// <summary>
    /// 攻击方team连击数
    /// </summary>
    [ProtoMember(14)]
    public int link_age_num_oper;

    /// <summary>
    /// 防守方team连击数
    /// </summary>
    [ProtoMember(15)]
    public int link_age_num_target;

    /// <summary>
    /// 连击序号，none为0
    /// </summary>
    [ProtoMember(16)]
    public int link_age_order;

    /** 连击大招ID */
    [ProtoMember(17)]
    public int link_age_skill_big;

    /** 连击技能小招 */
    [ProtoMember(18)]
    public int link_age_skill_small;
}
