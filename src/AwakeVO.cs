/*
 * Plain data holders for the awakening feature, plus the string event names its views raise; none
 * of these classes has behaviour of its own.
 */
using System.Collections.Generic;

public class AwakeBagVO
{
	public ActionResult actionResult;
	public int max;
	public List<AwakeBagValue> itemVO;
}

public class AwakeBagValue
{
	public int etid;
	public int bid;
	public string ctype;
	public int item_id;
	public int num;
	public int major_type;
	public int place;
	public int equip;
	public int isShow;
}

/// <summary>
/// The skill wash canvas raises ON_CLICK_AWAKEN_SKILL_WASH, ON_CLICK_CHANGE_AWAKEN_SKILL and
/// ON_CLICK_TO_CHOOSE_AWAKEN_SKILL, each passing its AwakenSkillVO.
/// </summary>
public class AwakeEventType
{
	public static string AWAKE_HERO_INFO="awake_hero_info";
	public static string ON_CLICK_AWAKE_EQUIP="on_click_awake_equip";
	public static string ON_CLICK_AWAKE_BAG="on_click_awake_bag";
	public static string  WASH_AWAKEN_SKILL_RESULT="wash_awaken_skill_result";
	public static string ON_CLICK_AWAKEN_SKILL="on_click_awaken_skill";
	public static string ON_CLICK_AWAKEN_SKILL_WASH="on_click_awaken_skill_wash";
	public static string ON_CLICK_CHANGE_AWAKEN_SKILL="on_click_change_awaken_skill";
	public static string ON_CLICK_AWAKEN_HERO="on_click_awaken_hero";
	public static string ON_CLICK_AWAKEN_HERO_TO_AWAKE="on_click_awaken_hero_to_awake";
	public static string ON_CLICK_AWAKE_EQUIP_TO_AWAKE="on_click_awake_equip_to_awake";
	public static string ON_CLICK_AWAKE_EQUIP_TO_BUY="on_click_awake_equip_to_buy";
	public static string DRESS_AWAKEN_ITEM_RESULT="dress_awaken_item_result";
	public static string ON_CLICK_HERO_TO_AWAKE="on_click_hero_to_awake";
	public static string ON_CLICK_AWAKE_EQUIP_SELL="on_click_awake_equip_sell";
	public static string HERO_AWAKEN_RESULT="hero_awaken_result";
	public static string REPLACE_AWAKEN_SKILL_RESULT="replace_awaken_skill_result";
	public static string HERO_AWAKEN_CLEAR="hero_awaken_clear";
	public static string ON_CLICK_STORE="on_click_store";
	public static string ON_CLOSE_STORE="on_close_store";

	public static string ON_OPEN_AWAKEN_SKILL_WASH="on_open_awaken_skill_wash";

	public static string ON_CLICK_TO_CHOOSE_AWAKEN_SKILL="ON_CLICK_TO_CHOOSE_AWAKEN_SKILL";
	public static string ON_CLICK_CHOOSE_AWAKEN_SKILL="ON_CLICK_CHOOSE_AWAKEN_SKILL";
}
public class AwakeVO
{
	public ActionResult actionResult;
	public HeroValue heroinfo;

	/// <summary>
	/// Read by the wash canvas as a pair: val[0] is shown out of val[1], and val[1] is the divisor
	/// for the bar value.
	/// </summary>
	public int[] val;
}

public class AwakeValue
{
	public int awaken_lv;
	public AwakeEquipVO awaken_equip;
	public List<AwakenSkillVO> awaken_skill;
	public List<AwakenSkillVO> awaken_wash_skill;

}

public class AwakeEquipVO
{
	public int awaken_equip1;
	public int awaken_equip2;
	public int awaken_equip3;
	public int awaken_equip4;
}

/// <summary>
/// id selects the XmlHeroAwakenSkill description and place selects the random pool. wash is matched
/// against pool ids to mark a tile and allow confirming, and skid is set to 1 before the choose
/// event.
/// </summary>
public class AwakenSkillVO
{
	public int id;
	public int level;
	public int place;
	public int wash;
	public int lvOpen;
	public int skid;
}

/// <summary>
/// One entry for UIAwakeSkillChooseItemRenderer: res is drawn as goods and isSelected toggles the
/// Selected sprite.
/// </summary>
public class AwakiSkillChooseItemValue
{
    public ResourceValue res;
    public bool isSelected;
}
