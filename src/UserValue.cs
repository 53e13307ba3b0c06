/*
 * Player record whose data sits in public fields, plus three lookups that turn a level into a
 * count. GetLineupHeroCount and GetLineupPartnerCount take an optional level, where the default of
 * -1 means this.level is used; OpenGenuineCount always reads this.level. Each lookup tests its
 * thresholds from the highest down and returns the first match, so each table is a step function.
 * The *_expand fields start with nonzero values on construction.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserValue
{
    /// <summary>
    /// 当前英雄上阵位置数
    /// </summary>
    /// <param name="value">其他等级</param>
    /// <returns>上阵位置数</returns>
	public int GetLineupHeroCount(int value = -1)
	{
		// Because -1 is the sentinel, a caller cannot ask about level -1 itself; it is treated as
		// the player's own level.
		if(value == -1)
		{
			value = this.level;		
		}
 		
		// The steps are: below 2 gives 1, 2 to 8 gives 2, 9 to 11 gives 3, 12 to 19 gives 4, 20 to
		// 29 gives 5, and 30 or more gives 6. Level 15 fails the 30 and 20 tests and passes 12, so
		// it yields 4.
		if (value >= 30)
		{
			return 6;
		}
		else if (value >= 20)
		{
			return 5;
		}
		else if (value >= 12)
		{
			return 4;
		}
		else if (value >= 9)
		{
			return 3;
		}
		else if (value >= 2)
		{
			return 2;
		}
		else
		{
			return 1;
		}
	}
	
    /// <summary>
    /// 当前副将上阵位置数
    /// </summary>
    /// <param name="value">其他等级</param>
    /// <returns>上阵位置数</returns>
    public int GetLineupPartnerCount(int value = -1)
    {
        if (value == -1)
        {
            value = this.level;
        }

        // Returns 0 below level 40, then one more slot for each 10 levels, up to 6 at level 90;
        // level 65 passes the 60 test and gives 3.
        if (value >= 90)
        {
            return 6;
        }
        else if (value >= 80)
        {
            return 5;
        }
        else if (value >= 70)
        {
            return 4;
        }
        else if (value >= 60)
        {
            return 3;
        }
        else if (value >= 50)
        {
            return 2;
        }
        else if (value >= 40)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    #region 元气等级开放，转换为个数

    /// <summary>
    /// Computed from level on every read with nothing cached, so it follows level changes at once.
    /// </summary>
    public int OpenGenuineCount
    {
        get
        {
            // Jumps from 0 straight to 4 at level 35, then adds one for each 5 levels up to 8 at
            // level 55; level 47 gives 6.
            if (level >= 55)
            {
                return 8;
            }
            else if (level >= 50)
            {
                return 7;
            }
            else if (level >= 45)
            {
                return 6;
            }
            else if (level >= 40)
            {
                return 5;
            }
            else if (level >= 35)
            {
                return 4;
            }
            else
            {
                return 0;//35级以下设置为0
            }
        }
    } 
    #endregion

    public int id;                              // 角色ID
    public string accountId;                    // 账号id
    public string nickname;                     // 昵称
    public int level;                           // 等级
    public int hero_id;                         // 英雄ID
    public int exp;                             // 当前经验
    public int sex;                             // 性别
    public int max_exp;                         // 升级所需经验
    public int is_newer;                        // 是否新手 0|1，1为新手
    public int step_point;                      // 新手引导刻度
    public int family_id;                       // 公会ID
    public string family_name;                  // 公会名
    public int family_place;                    // 公会职务
    public int fate_lv;                         // 本命堂等级
    public int gold;                            // 元宝数量
    public long silver;                         // 银币数量
    public int vip_lv;                          // VIP等级
    public int vip_point;                       // vip积分
    public int hero_soul;                       // 将魂数量
    public int seyen;                           // 七数币数量
    public long battle_num;                     // 战力
    public int orders;                          // 军令
    public int orders_max;                      // 军令上限
    public int order_left_time;                 // 军令恢复时间(单位:秒)
    public int order_full_time;                 // 军令恢复满时间
    public int endurace;                        // 耐力
    public int endu_max;                        // 耐力上限
    public int endu_left_time;                  // 耐力恢复时间(单位:秒)
    public int endu_full_time;                  // 耐力恢复满时间
    public ASObject first_pay_flag;             // 首次购买物品的标志(1.可买半价商品，0不能买)
    public int haspay;
    public int mcard;                           // 月卡标志
    public int service_gift;						// 七日礼包购买标志,是否购买
    public int[] form_data;                     // 阵容数据 [阵位置]
    public int[] activity_id;                   // 活动id
    public List<int> pay_money;					// 充值的金额
    public int feats;                           // 功勋
	public DiamondBattleUserVal diamond;        // 钻石赛
    public string huid;                         // 帐号id
	public int fsign;                           // 身份 0--无身份，1--部队族长，2--部队副族长，3--部队前锋，4--部队智囊
	public int fsiege;                          // 部队攻城战状态 1--报名成功，2--报名失败
    public int clb;                             // 1--7天未登录
	public int godjade;                         // 充值卡引导
    public int[] ext_icon;                      // 头像列表
    public int max_hero;                        // 最大英雄数量
    public int max_direct;                      // 最大物品数量
    public int max_dress;                       // 最大衣服数量
    public int max_equip;                       // 最大武器数量
    public int max_equip_fragment;              // 最大武器碎片数
    public int max_treasure;                    // 最大宝物数量
    public int max_treasure_fragment;           // 最大宝物碎片数量
    public int max_genuine;                     // 最大元气数量
    public string real_icon;                    // 名将头像路径
    public string real_half_body;               // 名将半身像路径
    public string real_full_body;               // 名将全身像路径
    public List<int> collection;                // 藏品信息
    public string cname;                        // 英雄名
    public HandUpLeaveValue gj;                 // 挂机相关奖励信息
    public List<UserHeroPowerValue> heroPower;  // 英雄战力列表
    public int createTime;                      // 创建角色时间
    public int max_level = 200;
    /// <summary>
    /// These expand limits start at the listed numbers, while max_hero and the other plain max_
    /// fields have no initializer and start at 0.
    /// </summary>
    public int max_hero_expand = 300;           // 初始英雄上限，+rmb扩充后上限
    public int max_direct_expand = 200;         // 初始物品上限，+rmb扩充后上限
    public int max_dress_expand = 200;          // 初始衣服上限，+rmb扩充后上限
    public int max_equip_fragment_expand = 100; // 初始武器碎片上限，+rmb扩充后上限
    public int max_equip_expand = 200;          // 初始武器上限，+rmb扩充后上限
    public int max_treasure_expand = 200;       // 初始宝物上限，+rmb扩充后上限
    public int max_treasure_fragment_expand = 200;  // 初始宝物碎片上限，+rmb扩充后上限
    public int max_genuine_expand = 200;        // 初始元气上限，+rmb扩充后上限
}
