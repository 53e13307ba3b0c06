/*
 * Keeps the client's copy of the player's account and inventory and keeps it in step with the game
 * server. The inventory covers heroes, fragments, equips, dresses, direct items, treasures,
 * genuines, tactics, stones, collections and more. The constructor registers socket handlers keyed
 * by (module, action) pairs. DoInitializeData sends eighteen load requests; each load callback
 * fills one list and calls CheckStatus, and Complete is raised when the response count reaches the
 * request count. Server pushes under modules 100 and 120 then patch single records through the
 * Add, Update and Remove helpers, which use num to tell a new, changed or gone item apart. Changes
 * to fields that feed hero stats clear HeroHelper attribute caches, refresh NavigationHelper or
 * EquipBuffRedDot hints, and notify observers with a GlobalModelNotifyType.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 主 數據
/// </summary>
public class GlobalModel : Model
{
    /// <summary>
    /// 構造函數
    /// </summary>
    public GlobalModel()
    {
        // The socket manager is fetched before any RegisterCallback call below, because every
        // handler in this constructor is attached to this one instance.
        mSocketManager = SocketManager.GetInstance();
        // mUser starts as an empty UserValue. InitUser later copies login data into this same
        // object rather than replacing it, so a reference obtained through User or GetUser stays
        // current.
        mUser = new UserValue();
        // Every list is created empty before any request goes out. Lookups and counts made before
        // the load replies arrive therefore return null, zero or an empty list instead of
        // throwing.
        mHeroes = new List<HeroValue>();
        mHeroDebris = new List<HeroDebrisValue>();
        mEquips = new List<EquipValue>();
        mEquipFragments = new List<EquipFragmentValue>();
        mEquipDresses = new List<EquipDressValue>();
        mDirect = new List<DirectValue>();
        mTreasures = new List<TreasureValue>();
        mGenuines = new List<GenuineValue>();
        mDaohengHeroes = new List<DaoHengHeroValue>();
        mTactics = new List<TacticsValue>();
        mTacticsFragments = new List<TacticsFragmentValue>();
        mStones = new List<StoneValue>();
        mEquipCollect = new List<CollectInfoVO>();
        mTreasuresCollect = new List<CollectInfoVO>();
        mDressCollect = new List<CollectInfoVO>();
        mAwakeEquips = new List<AwakeBagValue>();
        mActivityCollect = new List<MoreActivityActiveValue>();
        mTreasureStones = new List<TreasureStoneValue>();
        mHandbookAttributes = new List<HandbookAttributesDataValue>();

        // Load replies are registered under the same (module, action) pairs that DoInitializeData
        // sends. The one exception is 2,12, which only DoUpdatePower requests and which is not
        // counted toward Complete.
        mSocketManager.RegisterCallback(2, 1, new SocketCallback(GetHeroCallback));
        mSocketManager.RegisterCallback(2, 2, new SocketCallback(GetHeroDebrisCallback));
        mSocketManager.RegisterCallback(2, 12, new SocketCallback(GetPowerCallback));

        // Equip-side loads use module 3. 3,35 and 3,41 are registered further down, but they
        // belong to the same initial batch.
        mSocketManager.RegisterCallback(3, 1, new SocketCallback(GetEquipCallback));
        mSocketManager.RegisterCallback(3, 6, new SocketCallback(GetEquipFragmentCallback));
        mSocketManager.RegisterCallback(3, 9, new SocketCallback(GetDressCallback));
        mSocketManager.RegisterCallback(3, 12, new SocketCallback(GetDirectCallback));
        mSocketManager.RegisterCallback(3, 14, new SocketCallback(GetTreasureCallback));
        mSocketManager.RegisterCallback(6, 6, new SocketCallback(GetGenuineCallback));

        mSocketManager.RegisterCallback(27, 2, new SocketCallback(GetDaohengCallback));
        mSocketManager.RegisterCallback(31, 1, new SocketCallback(GetTacticsCallback));
        mSocketManager.RegisterCallback(31, 6, new SocketCallback(GetStoneCallback));

        // The four collection replies under module 36 are all part of the initial batch. 36,11 is
        // registered last here and is also sent last by DoInitializeData.
        mSocketManager.RegisterCallback(36, 1, new SocketCallback(GetCollectItemCallback));
        mSocketManager.RegisterCallback(36, 4, new SocketCallback(GetCollectTreasureCallback));
        mSocketManager.RegisterCallback(36, 13, new SocketCallback(GetCollectDressCallback));
        mSocketManager.RegisterCallback(36, 11, new SocketCallback(GetCollectAddCallback));

        mSocketManager.RegisterCallback(3, 35, new SocketCallback(GetAwakenListCallback));

        mSocketManager.RegisterCallback(24, 12, new SocketCallback(AwesomeActivityActiveCallback));
        mSocketManager.RegisterCallback(3, 41, new SocketCallback(GetTreasureStoneCallback));
        //主動推送
        mSocketManager.RegisterCallback(100, 101, new SocketCallback(UpdateUserCallback));
        // Handlers from here on receive unsolicited server pushes. None of them call CheckStatus,
        // so they never affect the Complete count.
        mSocketManager.RegisterCallback(100, 102, new SocketCallback(NoticeCallback));
        mSocketManager.RegisterCallback(100, 112, new SocketCallback(ChangeUserCallback));
        mSocketManager.RegisterCallback(100, 120, new SocketCallback(InviteCallback));
        // Each module 120 push carries one changed record. Its callback uses the record's num to
        // add it, update the stored copy, or remove it.
        mSocketManager.RegisterCallback(120, 1, new SocketCallback(UpdateEquipCallback));
        mSocketManager.RegisterCallback(120, 2, new SocketCallback(UpdateEquipFragmentCallback));
        mSocketManager.RegisterCallback(120, 3, new SocketCallback(UpdateTreasureCallback));
        mSocketManager.RegisterCallback(120, 4, new SocketCallback(UpdateTreasureFragmentCallback));
        mSocketManager.RegisterCallback(120, 5, new SocketCallback(UpdateDressCallback));
        mSocketManager.RegisterCallback(120, 6, new SocketCallback(UpdateDirectCallback));
        mSocketManager.RegisterCallback(120, 7, new SocketCallback(UpdateHeroCallback));
        mSocketManager.RegisterCallback(120, 8, new SocketCallback(UpdateHeroDebrisCallback));
        mSocketManager.RegisterCallback(120, 9, new SocketCallback(UpdateResourceCallback));
        mSocketManager.RegisterCallback(120, 12, new SocketCallback(UpdateGenuineCallback));
        mSocketManager.RegisterCallback(120, 13, new SocketCallback(UpdateTacticsFragmentCallback));
        mSocketManager.RegisterCallback(120, 14, new SocketCallback(UpdateStoneCallback));
        mSocketManager.RegisterCallback(120, 15, new SocketCallback(UpdateAwakeEquipCallback));
        mSocketManager.RegisterCallback(120, 16, new SocketCallback(UpdateTreasureStoneCallback));
        // Both 99999 pairs end the session: the socket is stopped, an alert is shown, and the
        // alert's callback returns the player to login.
        mSocketManager.RegisterCallback(99999, 99999, new SocketCallback(CrossAccountCallback));
        mSocketManager.RegisterCallback(99999, 99998, new SocketCallback(DisconnectCallback));
    }

    /// <summary>
    /// Reply to 24,12 in the initial batch. It loads the 'active' list into mActivityCollect and
    /// counts one response toward Complete whether or not the action succeeded.
    /// </summary>
    private void AwesomeActivityActiveCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            ObjectHelper.SetValue(mActivityCollect, response["active"]);
        }

        CheckStatus();
    }

    #region 數據回目
    /// <summary>
    /// Reply to 2,1. It loads the hero list and the hero cap, then reapplies lock flags saved on
    /// the device. InitHeroLock has to run after the list is filled, because it finds heroes by
    /// htid in mHeroes.
    /// </summary>
    private void GetHeroCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            ObjectHelper.SetValue(mHeroes, response["herolist"]);
            mUser.max_hero = (int)response["max"];

            // 初始化hero isLock
            InitHeroLock();
        }
        // CheckStatus runs outside the success branch. A failed load therefore still counts as one
        // of the eighteen replies that raise Complete.
        CheckStatus();
    }

    /// <summary>
    /// Reply to 2,2. It replaces the hero fragment list from 'listvo'. Later single-fragment pushes
    /// are handled by UpdateHeroDebrisCallback.
    /// </summary>
    private void GetHeroDebrisCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            ObjectHelper.SetValue(mHeroDebris, response["listvo"]);
        }
        CheckStatus();
    }

    /// <summary>
    /// Reply to 2,12, which DoUpdatePower requests. It sends the old and new power before
    /// overwriting battle_num, so observers can compare them. For example, with battle_num 1200 and
    /// power 1350 the payload is old 1200, new 1350. It does not call CheckStatus.
    /// </summary>
    private void GetPowerCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            ASObject obj = new ASObject();
            obj["old"] = mUser.battle_num;
            // The power is parsed from its string form, so the response may carry any numeric
            // type. A value that is not an integer string makes long.Parse throw before anything
            // is stored.
            obj["new"] = long.Parse(response["power"].ToString());
            NotifyAnObserver(GlobalModelNotifyType.UPDATE_POWER_CHANGE, obj);

            mUser.battle_num = long.Parse(response["power"].ToString());
            // Per-hero power entries replace the previous list on the user as a whole.
            // UPDATE_USER_HERO_POWER carries no payload, so observers read the new list from User.
            mUser.heroPower = ObjectHelper.Get<List<UserHeroPowerValue>>(response["listvo"]);
            NotifyAnObserver(GlobalModelNotifyType.UPDATE_USER_HERO_POWER, null);
            NotifyAnObserver(GlobalModelNotifyType.UpdateUserAfter);
        }
    }

    /// <summary>
    /// Reply to 3,1. It loads the equips and the equip cap. Equips with hpos 0 are the unslotted
    /// ones that GetBackupEquips returns.
    /// </summary>
    private void GetEquipCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            ObjectHelper.SetValue(mEquips, response["itemVO"]);
            mUser.max_equip = (int)response["max"];
        }
        CheckStatus();
    }

    /// <summary>
    /// Reply to 3,6. It loads equip fragments together with their own cap field on the user.
    /// </summary>
    private void GetEquipFragmentCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            ObjectHelper.SetValue(mEquipFragments, response["itemVO"]);
            mUser.max_equip_fragment = (int)response["max"];
        }
        CheckStatus();
    }

    /// <summary>
    /// Reply to 3,9. It loads dresses and the dress cap, and it also replaces the user's collection
    /// list of dress item ids.
    /// </summary>
    private void GetDressCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            ObjectHelper.SetValue(mEquipDresses, response["dressList"]);
            mUser.max_dress = (int)response["max"];

            // This is the list AddEquipDress appends new item ids to. A later dress load replaces
            // it as a whole.
            mUser.collection = ObjectHelper.Get<List<int>>(response["collection"]);
        }
        CheckStatus();
    }

    /// <summary>
    /// Reply to 3,12. It loads the direct items and their cap.
    /// </summary>
    private void GetDirectCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            ObjectHelper.SetValue(mDirect, response["itemVO"]);
            mUser.max_direct = (int)response["max"];
        }
        CheckStatus();
    }

    /// <summary>
    /// Reply to 3,14. GetTreasureStoneCallback links stones into these treasures by etid, so this
    /// list has to be filled before the 3,41 reply is handled.
    /// </summary>
    private void GetTreasureCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            ObjectHelper.SetValue(mTreasures, response["listvo"]);
            mUser.max_treasure = (int)response["max"];
        }
        CheckStatus();
    }

    /// <summary>
    /// Reply to 6,6. It loads the genuine items and their cap.
    /// </summary>
    private void GetGenuineCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            ObjectHelper.SetValue(mGenuines, response["listvo"]);
            mUser.max_genuine = (int)response["max"];
        }
        CheckStatus();
    }

    /// <summary>
    /// Reply to 27,2. It loads DaoHeng hero entries from 'heroShenmoList'.
    /// </summary>
    private void GetDaohengCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            ObjectHelper.SetValue(mDaohengHeroes, response["heroShenmoList"]);
            // The list is sorted once here with DaoHengComparer. AddDaohengHero appends to the end
            // later without sorting again.
            mDaohengHeroes.Sort(DaoHengComparer.Instance);
        }
        CheckStatus();
    }

    /// <summary>
    /// Reply to 31,1. It fills two lists from one response. The key 'fargmentList' must match the
    /// response field exactly, or mTacticsFragments receives nothing.
    /// </summary>
    private void GetTacticsCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            ObjectHelper.SetValue(mTactics, response["formList"]);
            ObjectHelper.SetValue(mTacticsFragments, response["fargmentList"]);
        }
        CheckStatus();
    }

    /// <summary>
    /// Reply to 31,6. It loads stones and then normalizes every stone's wash_add.
    /// </summary>
    private void GetStoneCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            ObjectHelper.SetValue(mStones, response["stoneList"]);
            // Stones must pass through this formatting step exactly once. UpdateStone and AddStone
            // apply the same step to stones pushed later.
            FromatStoneWashAdd();
        }
        CheckStatus();
    }

    /// <summary>
    /// Reply to 36,1. It loads the equip collection entries.
    /// </summary>
    private void GetCollectItemCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            ObjectHelper.SetValue(mEquipCollect, response["data"]);
            // After loading, the buff red dot is recomputed for every collection entry id, so
            // hints reflect the loaded state before Complete.
            for (int i = 0; i < mEquipCollect.Count; i++)
            {
                EquipBuffRedDot.SetEquipBuffRedDot(mEquipCollect[i].id);
            }
        }
        CheckStatus();
    }

    /// <summary>
    /// Reply to 36,4. It mirrors GetCollectItemCallback for treasures and refreshes each treasure
    /// buff red dot.
    /// </summary>
    private void GetCollectTreasureCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            ObjectHelper.SetValue(mTreasuresCollect, response["data"]);
            for (int i = 0; i < mTreasuresCollect.Count; i++)
            {
                EquipBuffRedDot.SetTreasureBuffRedDot(mTreasuresCollect[i].id);
            }
        }
        CheckStatus();
    }

    /// <summary>
    /// Reply to 36,13. It loads dress collection entries; no red-dot refresh happens here.
    /// </summary>
    private void GetCollectDressCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            ObjectHelper.SetValue(mDressCollect, response["data"]);
        }
        CheckStatus();
    }

    /// <summary>
    /// Reply to 36,11. It loads handbook attribute data into mHandbookAttributes.
    /// </summary>
    private void GetCollectAddCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            ObjectHelper.SetValue(mHandbookAttributes, response["info"]);
        }
        // The treasure-stone hint is rechecked even when the reply failed, and this happens before
        // the response is counted.
        NavigationHelper.CheckTreasureStone();
        CheckStatus();
    }

    /// <summary>
    /// Reply to 3,35. Unlike the other loads, the whole response is converted to an AwakeBagVO and
    /// mAwakeEquips is replaced by its itemVO list. A list obtained earlier through AwakeEquips is
    /// then no longer the one that later pushes change.
    /// </summary>
    private void GetAwakenListCallback(ASObject response, ASObject request)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(actionResult))
        {
            AwakeBagVO value = ObjectHelper.Get<AwakeBagVO>(response);
            mAwakeEquips = value.itemVO;
            // CheckStatus sits inside the success branch here, so a failed reply is not counted
            // and the initial batch stays one short of Complete.
            CheckStatus();
        }
    }

    /// <summary>
    /// Reply to 3,41. It loads treasure stones and attaches each one to the treasure it is set in.
    /// </summary>
    private void GetTreasureStoneCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"]))
        {
            ObjectHelper.SetValue(mTreasureStones, response["listvo"]);
            // A stone's hpos holds the etid of its treasure. Every stone whose hpos equals a
            // treasure's etid is appended to that treasure's listStone, and only treasures already
            // in mTreasures can receive stones.
            foreach (var item in mTreasureStones)
            {
                foreach (var item1 in mTreasures)
                {
                    if (item.hpos == item1.etid)
                        item1.listStone.Add(item);
                }
            }
        }
        CheckStatus();

    }
    #endregion

    #region 主動推送回目 
    /// <summary>
    /// Applies a pushed list of user field changes by overwriting fields. Several types are
    /// compared first and raise their own notification only when the value really changed. Entries
    /// are applied in list order.
    /// </summary>
    private void UpdateUserCallback(ASObject response, ASObject request)
    {
        List<UserChangeValue> values = ObjectHelper.Get<List<UserChangeValue>>(response["list"]);
        for (int i = 0; i < values.Count; i++)
        {
            if (values[i].type == "level")
            {
                // Level change example: the user is level 19 and the push says "20". The main
                // hero's level becomes 20, its attribute cache is cleared, relive and dress hints
                // are rechecked, and then mUser.level is set and UserLevelup is raised. Pushing
                // "19" again does nothing.
                int oldLevel = mUser.level;
                int level = int.Parse(values[i].value);
                if (oldLevel != level)
                {
                    // If no main hero is in mHeroes yet, only mUser.level changes in this branch.
                    HeroValue mainHero = GetMainHero();
                    if (mainHero != null)
                    {
                        mainHero.hero_level = level;
                        HeroHelper.InvalidateAttributeCache(mainHero.htid);

                        NavigationHelper.CheckHeroRelive(mainHero);
                        NavigationHelper.CheckHeroDress();
                    }
                    mUser.level = level;

                    NotifyAnObserver(GlobalModelNotifyType.UserLevelup);
                }
            }
            else if (values[i].type == "hero_id")
            {
                // This branch uses the main hero without a null check, so it expects a MainRole
                // hero to be present in mHeroes.
                HeroValue mainHero = GetMainHero();
                mUser.hero_id = int.Parse(values[i].value);
                mainHero.hero_id = int.Parse(values[i].value);
                HeroHelper.InvalidateAttributeCache(mainHero.htid);

                NotifyAnObserver(GlobalModelNotifyType.UpdateUserImage);
            }
            else if (values[i].type == "vip_lv")
            {
                // The VIP level is stored and VipLevelup raised only when the parsed value differs
                // from the current one.
                int oldVipLevel = mUser.vip_lv;
                int viplv = int.Parse(values[i].value);
                if (oldVipLevel != viplv)
                {
                    mUser.vip_lv = viplv;
                    NotifyAnObserver(GlobalModelNotifyType.VipLevelup);
                }
            }
            else if (values[i].type == "haspay")
            {
                // 充值情況
                int newHaspay = int.Parse(values[i].value);
                // Only a real change of haspay is stored and announced with UpdateHaspay.
                if (mUser.haspay != newHaspay)
                {
                    mUser.haspay = newHaspay;
                    NotifyAnObserver(GlobalModelNotifyType.UpdateHaspay);
                }
            }
            else if (values[i].type == "huid")
            {
                // huid is compared and stored as a string, not parsed, unlike the numeric fields.
                if (mUser.huid != values[i].value)
                {
                    mUser.huid = values[i].value;
                    NotifyAnObserver(GlobalModelNotifyType.UpdateHuid);
                }

            }
            else if (values[i].type == "fastend")
            {
                //1为可提前结束挑战
                LabelAlert.Show("賽事已到結束時間，由於參賽選手太多，後續比賽賽果直接得出！");
            }
            else if (values[i].type == "silver")
            {
                // 解決銀幣打開時小於上次值無飄字
                mUser.silver = long.Parse(values[i].value);
            }
            else if (values[i].type == "gold")
            {
                // On the SM910Android target, a drop in gold is reported before the new value is
                // written, because the difference needs the old mUser.gold. Example: gold 500 and
                // pushed "380" send "1004,120". A rise in gold sends nothing.
                if (Config.Target == PlatformTarget.SM910Android && int.Parse(values[i].value) < mUser.gold)
                {
                    PlatformManager.GetInstance().ExtraFunction("1004," + (mUser.gold - int.Parse(values[i].value)));
                }
                // Gold is written through the same generic SetValue path as the fallback branch,
                // after the platform report.
                ObjectHelper.SetValue(mUser, values[i].type, int.Parse(values[i].value));
            }
            else
            {
                // Any other type is written by field name with int.Parse. A value that is not an
                // integer string throws FormatException, and the remaining entries are not
                // applied.
                ObjectHelper.SetValue(mUser, values[i].type, int.Parse(values[i].value));
            }
        }
        // Observers get the whole change list once, after every entry has been applied.
        NotifyAnObserver(GlobalModelNotifyType.UpdateUserAfter, values);
    }

    /// <summary>
    /// Turns a server notice into flags on other models. The type string selects the target,
    /// unknown types are ignored, and nothing is stored in this model.
    /// </summary>
    private void NoticeCallback(ASObject response, ASObject request)
    {
        NoticeValue value = ObjectHelper.Get<NoticeValue>(response);
        if (value.type == "award_center")
        {
            // Reward center data is marked invalid so it will be reloaded, and the city's
            // RewardCenter entry is made visible.
            RewardCenterModel rewardCenterModel = ModelManager.GetModel<RewardCenterModel>();
            rewardCenterModel.invalidate = true;

            //設置新獎勵
            CityModel cityModel = ModelManager.GetModel<CityModel>();
            cityModel.UpdateVisible("RewardCenter", true);
        }
        else if (value.type == "mail")
        {
            // 設置郵件
            MailModel model = ModelManager.GetModel<MailModel>();
            // The mail model is marked invalid and the city's Mail entry is flagged.
            model.invalidate = true;

            CityModel cmodel = ModelManager.GetModel<CityModel>();
            cmodel.UpdateFlag("Mail", true);
        }
        else if (value.type == "awesome_activity")
        {
            CityModel cityModel = ModelManager.GetModel<CityModel>();
            cityModel.UpdateVisible("MoreActivity", true);
        }
        else if (value.type == "apply_family")
        {
            // 公會有申請人
            ArmyGroupModel agModel = ModelManager.GetModel<ArmyGroupModel>();

            // An applicant to the family is shown by setting the Member flag on ArmyGroupModel
            // with state 1.
            ArmyNavigationUpdateFlagValue updateValue = new ArmyNavigationUpdateFlagValue();
            updateValue.type = "Member";
            updateValue.state = 1;
            agModel.UpdateFlag(updateValue);
        }
        else if (value.type == "task_achievement")
        {
            // 任務可領取獎勵
            CityModel modle = ModelManager.GetModel<CityModel>();
            // Achievement and everyday task notices both flag the same city BecomeStrong entry.
            // They differ only in which BecomeStrongModel tab is flagged.
            modle.UpdateFlag("BecomeStrong", true);

            // 達成任務設置成就
            BecomeStrongModel bmodel = ModelManager.GetModel<BecomeStrongModel>();
            bmodel.UpdateFlag("achievement");
        }
        else if (value.type == "task_everyday")
        {
            // 任務可領取獎勵
            CityModel modle = ModelManager.GetModel<CityModel>();
            modle.UpdateFlag("BecomeStrong", true);

            // 達成任務設置日常
            BecomeStrongModel bmodel = ModelManager.GetModel<BecomeStrongModel>();
            bmodel.UpdateFlag("everyday");
        }
        else if (value.type == "task_seven_day")
        {
            // 7日任務可領取獎勵
            CityModel modle = ModelManager.GetModel<CityModel>();
            modle.UpdateFlag("SevenDay", true);
        }
        else if (value.type == "luxury_sign")
        {
            // 豪華簽到可領取獎勵
            CityModel modle = ModelManager.GetModel<CityModel>();
            modle.UpdateFlag("ServiceGift", true);
        }
    }

    /// <summary>
    /// Applies pushed changes through ObjectHelper.ChangeValue, whereas UpdateUserCallback
    /// overwrites fields with SetValue. orders and endurace are capped and restart their
    /// regeneration timers.
    /// </summary>
    private void ChangeUserCallback(ASObject response, ASObject request)
    {
        List<UserChangeValue> values = ObjectHelper.Get<List<UserChangeValue>>(response["list"]);
        for (int i = 0; i < values.Count; i++)
        {
            if (values[i].type == "orders")
            {
                // orders are changed only while below orders_max, so a change pushed when orders
                // are already at the cap is dropped.
                if (mUser.orders < mUser.orders_max)
                {
                    ObjectHelper.ChangeValue(mUser, values[i].type, int.Parse(values[i].value));
                }
                // This is evaluated after the change. The timer becomes 300 while orders are still
                // below orders_max and 0 once they have reached it; UpdateUserTimer then counts it
                // down on each tick.
                mUser.order_left_time = mUser.orders < mUser.orders_max ? 300 : 0;
            }
            else if (values[i].type == "endurace")
            {
                // Endurance follows the same rule as orders, using endu_max and a restart value of
                // 900 for endu_left_time.
                if (mUser.endurace < mUser.endu_max)
                {
                    ObjectHelper.ChangeValue(mUser, values[i].type, int.Parse(values[i].value));
                }
                mUser.endu_left_time = mUser.endurace < mUser.endu_max ? 900 : 0;
            }
            else
            {
                // All other types go through ChangeValue with an int.Parse value, so each must be
                // an integer string.
                ObjectHelper.ChangeValue(mUser, values[i].type, int.Parse(values[i].value));
            }
        }
        NotifyAnObserver(GlobalModelNotifyType.UpdateUserAfter, values);
    }

    /// <summary>
    /// Invitations are not stored; the converted CityInviteValue is passed straight to InviteTeam
    /// observers.
    /// </summary>
    private void InviteCallback(ASObject response, ASObject request)
    {
        CityInviteValue value = ObjectHelper.Get<CityInviteValue>(response);
        NotifyAnObserver(GlobalModelNotifyType.InviteTeam, value);
    }

    /// <summary>
    /// Push 120,1 for one equip, keyed by etid. An unknown etid with num above 0 is added, a known
    /// etid with num above 0 is updated in place, and any num of 0 or less removes it. For example,
    /// num 0 for etid 55 removes equip 55.
    /// </summary>
    private void UpdateEquipCallback(ASObject response, ASObject request)
    {
        EquipValue value = ObjectHelper.Get<EquipValue>(response);
        EquipValue equip = GetEquipByTID(value.etid);
        if (equip == null && value.num > 0)
        {
            // The pushed object itself is stored, so later pushes for this etid are copied into it
            // by UpdateEquip.
            AddEquip(value);
        }
        else if (value.num > 0)
        {
            UpdateEquip(value);
        }
        else
        {
            RemoveEquip(value.etid);
        }

        // UpdateEquip is raised with the pushed value in all three cases, including a removal with
        // num 0 or less.
        NotifyAnObserver(GlobalModelNotifyType.UpdateEquip, value);
        // The collection entry is found by item_id, not etid. Activation is only ever raised from
        // 0 to 1 here and never lowered, even after the equip was removed.
        CollectInfoVO collect = GetEquipCollectByID(value.item_id);
        if (collect != null)
        {
            if (collect.activate == 0)
            {
                collect.activate = 1;
            }
            UpdateEquipCollect(collect);
        }
    }

    /// <summary>
    /// Push 120,2 follows the same add, update or remove rule for equip fragments, but raises no
    /// observer notification.
    /// </summary>
    private void UpdateEquipFragmentCallback(ASObject response, ASObject request)
    {
        EquipFragmentValue value = ObjectHelper.Get<EquipFragmentValue>(response);
        EquipFragmentValue fragment = GetEquipFragmentByTID(value.etid);
        if (fragment == null && value.num > 0)
        {
            AddEquipFragment(value);
        }
        else if (value.num > 0)
        {
            UpdateEquipFragment(value);
        }
        else
        {
            RemoveEquipFragment(value.etid);
        }
    }

    /// <summary>
    /// Push 120,3 for treasures. Removal goes through the object overload, which removes by the
    /// pushed etid. The treasure collection entry is then activated the same way as for equips.
    /// </summary>
    private void UpdateTreasureCallback(ASObject response, ASObject request)
    {
        TreasureValue value = ObjectHelper.Get<TreasureValue>(response);
        TreasureValue treasure = GetTreasureByTID(value.etid);
        if (treasure == null && value.num > 0)
        {
            AddTreasure(value);
        }
        else if (value.num > 0)
        {
            UpdateTreasure(value);
        }
        else
        {
            RemoveTreasure(value);
        }
        NotifyAnObserver(GlobalModelNotifyType.UpdateTreasure, value);
        CollectInfoVO collect = GetTreasuresCollectByID(value.item_id);
        if (collect != null)
        {
            if (collect.activate == 0)
            {
                collect.activate = 1;
            }
            UpdateTreasuresCollect(collect);
        }
    }

    private void UpdateTreasureFragmentCallback(ASObject response, ASObject request)
    {

    }

    /// <summary>
    /// Push 120,5 for dresses. The dress hint is rechecked after the list change so it sees the new
    /// state, and observers are notified last.
    /// </summary>
    private void UpdateDressCallback(ASObject response, ASObject request)
    {
        EquipDressValue value = ObjectHelper.Get<EquipDressValue>(response);
        EquipDressValue direct = GetEquipDressByTID(value.etid);
        if (direct == null && value.num > 0)
        {
            AddEquipDress(value);
        }
        else if (value.num > 0)
        {
            UpdateEquipDress(value);
        }
        else
        {
            RemoveEquipDress(value.etid);
        }

        NavigationHelper.CheckHeroDress();
        NotifyAnObserver(GlobalModelNotifyType.UpdateDress, value);
    }

    /// <summary>
    /// Push 120,6 for direct items, using the same add, update or remove rule keyed by etid.
    /// </summary>
    private void UpdateDirectCallback(ASObject response, ASObject request)
    {
        DirectValue value = ObjectHelper.Get<DirectValue>(response);
        DirectValue direct = GetDirectByTID(value.etid);
        if (direct == null && value.num > 0)
        {
            AddDirect(value);
        }
        else if (value.num > 0)
        {
            UpdateDirect(value);
        }
        else
        {
            RemoveDirect(value.etid);
        }

        NotifyAnObserver(GlobalModelNotifyType.UpdateDirect, value);
    }

    /// <summary>
    /// Push 120,7 for heroes is keyed by htid rather than hero_id. Adding a hero also marks its
    /// DaoHeng entry as owned inside AddHero.
    /// </summary>
    private void UpdateHeroCallback(ASObject response, ASObject request)
    {
        HeroValue value = ObjectHelper.Get<HeroValue>(response);
        HeroValue hero = GetHeroByTID(value.htid);
        if (hero == null && value.num > 0)
        {
            AddHero(value);
        }
        else if (value.num > 0)
        {
            UpdateHero(value);
        }
        else
        {
            RemoveHero(value.htid);
        }

        NotifyAnObserver(GlobalModelNotifyType.UpdateHero, value);
    }

    /// <summary>
    /// Push 120,8 for hero fragments; no observer notification is raised.
    /// </summary>
    private void UpdateHeroDebrisCallback(ASObject response, ASObject request)
    {
        HeroDebrisValue value = ObjectHelper.Get<HeroDebrisValue>(response);
        HeroDebrisValue debris = GetHeroDebrisByTID(value.etid);
        if (debris == null && value.num > 0)
        {
            AddHeroDebris(value);
        }
        else if (value.num > 0)
        {
            UpdateHeroDebris(value);
        }
        else
        {
            RemoveHeroDebris(value.etid);
        }
    }

    private void UpdateResourceCallback(ASObject response, ASObject request)
    {
    }

    /// <summary>
    /// Push 120,13 for tactics fragments, followed by an UpdateTacticsFragment notification.
    /// </summary>
    private void UpdateTacticsFragmentCallback(ASObject response, ASObject request)
    {
        TacticsFragmentValue value = ObjectHelper.Get<TacticsFragmentValue>(response);
        TacticsFragmentValue fragment = GetTacticsFragmentByTID(value.etid);
        if (fragment == null && value.num > 0)
        {
            AddTacticsFragment(value);
        }
        else if (value.num > 0)
        {
            UpdateTacticsFragment(value);
        }
        else
        {
            RemoveTacticsFragment(value);
        }
        NotifyAnObserver(GlobalModelNotifyType.UpdateTacticsFragment, value);
    }

    /// <summary>
    /// Push 120,14 for stones. Both the add and update paths reformat wash_add.
    /// </summary>
    private void UpdateStoneCallback(ASObject response, ASObject request)
    {
        StoneValue value = ObjectHelper.Get<StoneValue>(response);
        StoneValue stone = GetStoneByTID(value.etid);
        if (stone == null && value.num > 0)
        {
            AddStone(value);
        }
        else if (value.num > 0)
        {
            UpdateStone(value);
        }
        else
        {
            RemoveStone(value);
        }
        NotifyAnObserver(GlobalModelNotifyType.UpdateStone, value);
    }

    /// <summary>
    /// Push 120,12 for genuine items.
    /// </summary>
    private void UpdateGenuineCallback(ASObject response, ASObject request)
    {
        GenuineValue value = ObjectHelper.Get<GenuineValue>(response);
        GenuineValue genuine = GetGenuineByTID(value.etid);
        if (genuine == null && value.num > 0)
        {
            AddGenuine(value);
        }
        else if (value.num > 0)
        {
            UpdateGenuine(value);
        }
        else
        {
            RemoveGenuine(value.etid);
        }
        NotifyAnObserver(GlobalModelNotifyType.UpdateGenuine, value);
    }

    /// <summary>
    /// Push 120,15 for awake equips, applied to whichever list mAwakeEquips currently references.
    /// </summary>
    private void UpdateAwakeEquipCallback(ASObject response, ASObject request)
    {
        AwakeBagValue value = ObjectHelper.Get<AwakeBagValue>(response);
        AwakeBagValue bagValue = GetAwakeEquipByTID(value.etid);
        if (bagValue == null && value.num > 0)
        {
            AddAwakeEquip(value);
        }
        else if (value.num > 0)
        {
            UpdateAwakeEquip(value);
        }
        else
        {
            RemoveAwakeEquip(value.etid);
        }
        NotifyAnObserver(GlobalModelNotifyType.UpdateAwakeEquip, value);
    }

    /// <summary>
    /// Push 120,16 for treasure stones. An update also moves the stone into or out of a treasure's
    /// listStone.
    /// </summary>
    private void UpdateTreasureStoneCallback(ASObject response, ASObject request)
    {
        TreasureStoneValue value = ObjectHelper.Get<TreasureStoneValue>(response);
        TreasureStoneValue bagValue = GetTreasureStoneByTID(value.etid);
        if (bagValue == null && value.num > 0)
        {
            AddTreasureStone(value);
        }
        else if (value.num > 0)
        {
            UpdateTreasureStone(value);
        }
        else
        {
            RemoveTreasureStone(value.etid);
        }
        NotifyAnObserver(GlobalModelNotifyType.UpdateTreasureStone, value);
    }

    /// <summary>
    /// Push 99999,99999. Stop runs before the alert is shown, and the return to login happens only
    /// when the player dismisses the alert and its callback fires.
    /// </summary>
    private void CrossAccountCallback(ASObject response, ASObject request)
    {
        SocketManager.GetInstance().Stop(false);
        Alert.Show("您的賬號在另一裝置登入，密碼或已洩漏。建議前往使用者中心更改密碼，如有疑問請聯絡客服", string.Empty, 1, null, (uint detail) =>
        {
            // 返回登陸
            GameManager.GetInstance().RetrunLogin();
        });
    }

    /// <summary>
    /// Push 99999,99998 ends the session the same way as CrossAccountCallback, with a different
    /// message.
    /// </summary>
    private void DisconnectCallback(ASObject response, ASObject request)
    {
        SocketManager.GetInstance().Stop(false);
        Alert.Show("主人有新的靜態資料需要更新\n請您重新登陸。", string.Empty, 1, null, (uint detail) =>
        {
            // 返回登陸
            GameManager.GetInstance().RetrunLogin();
        });
    }

    // 1秒調用一次
    private void UpdateUserTimer()
    {
        // Each of the four countdowns stops at 0 instead of going negative. For example,
        // endu_left_time set to 900 by ChangeUserCallback reaches 0 after 900 ticks and then stays
        // there.
        if (mUser.endu_left_time > 0)
        {
            mUser.endu_left_time--;
        }
        if (mUser.endu_full_time > 0)
        {
            mUser.endu_full_time--;
        }
        if (mUser.order_left_time > 0)
        {
            mUser.order_left_time--;
        }
        if (mUser.order_full_time > 0)
        {
            mUser.order_full_time--;
        }

        // 時間計時器每秒 觸發一次事件回調
        if (HasObserver(GlobalModelNotifyType.UpdateUserTimer))
        {
            NotifyAnObserver(GlobalModelNotifyType.UpdateUserTimer);
        }
    }
    #endregion

    #region 發送請求

    /// <summary>
    /// Counts finished load replies against mRequestCount. The counter is not reset here or in
    /// DoInitializeData, so the equality test matches only the first time the total reaches
    /// mRequestCount.
    /// </summary>
    private void CheckStatus()
    {
        mResponseCount++;

        if (mResponseCount == mRequestCount)
        {
            NotifyAnObserver(GlobalModelNotifyType.Complete, null);
        }
    }

    /// <summary>
    /// mRequestCount is set before any request is sent, so a reply cannot be counted against a
    /// stale total. The value 18 equals the number of PushMessage calls below; adding or removing a
    /// request means changing both, and the new callback must call CheckStatus.
    /// </summary>
    public void DoInitializeData()
    {
        mRequestCount = 18;
        mSocketManager.PushMessage(2, 1);
        mSocketManager.PushMessage(2, 2);
        // Treasures (3,14) are sent before treasure stones (3,41), whose reply links stones into
        // already loaded treasures.
        mSocketManager.PushMessage(3, 1);
        mSocketManager.PushMessage(3, 6);
        mSocketManager.PushMessage(3, 9);
        mSocketManager.PushMessage(3, 12);
        mSocketManager.PushMessage(3, 14);
        mSocketManager.PushMessage(6, 6);
        mSocketManager.PushMessage(27, 2);
        mSocketManager.PushMessage(31, 1);
        mSocketManager.PushMessage(31, 6);
        mSocketManager.PushMessage(36, 1);
        mSocketManager.PushMessage(36, 4);
        mSocketManager.PushMessage(36, 13);
        mSocketManager.PushMessage(3, 35);
        mSocketManager.PushMessage(24, 12);
        mSocketManager.PushMessage(3, 41);
        mSocketManager.PushMessage(36, 11);
    }

    /// <summary>
    /// Requests 2,12. GetPowerCallback handles the reply outside the initial-batch count.
    /// </summary>
    public void DoUpdatePower()
    {
        mSocketManager.PushMessage(2, 12);
    }
    #endregion

    /// <summary>
    /// 初始化用戶數據
    /// </summary>
    ///
    /// <param name="user"> 用戶數據 </param>
    public void InitUser(object user)
    {
        // Copies the login data into the existing mUser object.
        ObjectHelper.SetValue(mUser, user);
        // The one-second UpdateUserTimer handler is removed before it is added again, so calling
        // InitUser more than once leaves a single registration in place.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateUserTimer);
        UpdateManager.GetInstance().AddTimerHandler(UpdateUserTimer, 1.0f, -1);
        // Observers are told the user changed as soon as the login data is in place, before any
        // load reply arrives.
        NotifyAnObserver(GlobalModelNotifyType.UpdateUserAfter);
    }

    #region 用戶數據

    public UserValue User
    {
        get { return mUser; }
    }

    /// <summary>
    /// Static access through ModelManager for code without a GlobalModel reference. InitHeroLock
    /// also reads the user id through it.
    /// </summary>
    public static UserValue GetUser()
    {
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        return model.User;
    }
    #endregion

    #region 英雄數據
    public List<HeroValue> Heroes
    {
        get { return mHeroes; }
    }

    /// <summary>
    /// Returns backup heroes whose XmlHero config, looked up by hero_id, has go_out 0. Heroes in
    /// any other state are never included.
    /// </summary>
    public List<HeroValue> GetBackupHeroes()
    {
        List<HeroValue> values = new List<HeroValue>();

        for (int i = 0; i < mHeroes.Count; i++)
        {
            if (mHeroes[i].is_on == (int)CGBattleProperty.Backup)
            {
                XmlHero config = XmlModel.Get<XmlHero>(mHeroes[i].hero_id);
                if (config.go_out == 0)
                {
                    values.Add(mHeroes[i]);
                }
            }
        }

        return values;
    }

    /// <summary>
    /// Like GetBackupHeroes, but also drops backup heroes that share a hero_id with any lineup or
    /// partner hero. For example, if hero_id 7 is in the lineup, a second hero with hero_id 7 in
    /// backup is left out.
    /// </summary>
    public List<HeroValue> GetBackupHeroesNoFri()
    {
        List<HeroValue> ret = GetLineupAndPartnerHeroes();
        List<HeroValue> values = new List<HeroValue>();

        for (int i = 0; i < mHeroes.Count; i++)
        {
            if (mHeroes[i].is_on == (int)CGBattleProperty.Backup)
            {
                bool isHas = false;
                for (int j = 0; j < ret.Count; j++)
                {
                    if (ret[j].hero_id == mHeroes[i].hero_id)
                    {
                        isHas = true;
                        break;
                    }
                }
                if (isHas)
                {
                    continue;
                }

                XmlHero config = XmlModel.Get<XmlHero>(mHeroes[i].hero_id);
                if (config.go_out == 0)
                {
                    values.Add(mHeroes[i]);
                }
            }
        }

        return values;
    }

    /// <summary>
    /// Heroes whose is_on is MainRole or Lineup, so the main hero is part of the lineup list.
    /// </summary>
    public List<HeroValue> GetLineupHeroes()
    {
        List<HeroValue> values = new List<HeroValue>();

        for (int i = 0; i < mHeroes.Count; i++)
        {
            if (mHeroes[i].is_on == (int)CGBattleProperty.MainRole || mHeroes[i].is_on == (int)CGBattleProperty.Lineup)
            {
                values.Add(mHeroes[i]);
            }
        }

        return values;
    }

    /// <summary>
    /// Selects by hpos instead of is_on: any hero assigned a slot number above 0.
    /// </summary>
    public List<HeroValue> GetFormationHeroes()
    {
        List<HeroValue> values = new List<HeroValue>();

        for (int i = 0; i < mHeroes.Count; i++)
        {
            if (mHeroes[i].hpos > 0)
            {
                values.Add(mHeroes[i]);
            }
        }
        return values;
    }

    /// <summary>
    /// Returns only heroes whose is_on is Assistance.
    /// </summary>
    public List<HeroValue> GetPartnerHeroes()
    {
        List<HeroValue> values = new List<HeroValue>();

        for (int i = 0; i < mHeroes.Count; i++)
        {
            if (mHeroes[i].is_on == (int)CGBattleProperty.Assistance)
            {
                values.Add(mHeroes[i]);
            }
        }

        return values;
    }

    /// <summary>
    /// Union of the partner and lineup states in one pass, in mHeroes order. GetBackupHeroesNoFri
    /// and IsPartnerOrLineup build on these lists.
    /// </summary>
    public List<HeroValue> GetLineupAndPartnerHeroes()
    {
        List<HeroValue> values = new List<HeroValue>();

        for (int i = 0; i < mHeroes.Count; i++)
        {
            if (mHeroes[i].is_on == (int)CGBattleProperty.Assistance
                || mHeroes[i].is_on == (int)CGBattleProperty.MainRole
                || mHeroes[i].is_on == (int)CGBattleProperty.Lineup)
            {
                values.Add(mHeroes[i]);
            }
        }

        return values;
    }

    /// <summary>
    /// Backup heroes other than self that have not been relived, filtered by their XmlHero exp
    /// value and quality.
    /// </summary>
    public List<HeroValue> GetAllMaterialHeros(int self)
    {
        List<HeroValue> values = new List<HeroValue>();

        for (int i = 0; i < mHeroes.Count; i++)
        {
            if (mHeroes[i].is_on == (int)CGBattleProperty.Backup && mHeroes[i].htid != self && mHeroes[i].relive_level == 0)
            {
                XmlHero config = XmlModel.Get<XmlHero>(mHeroes[i].hero_id);
                // && binds tighter than ||, so a hero passes with value_exp above 3000, or with
                // quality below 5 and value_exp above 0. For example value_exp 5000 with quality 6
                // passes, value_exp 200 with quality 4 passes, and value_exp 0 with quality 2
                // fails.
                if (config.value_exp > 3000 || config.quality < 5 && config.value_exp > 0)
                {
                    values.Add(Heroes[i]);
                }
            }
        }

        return values;
    }

    // 得到當前用戶普通英雄列表
    public List<HeroValue> GetMaterialHeroes(int self)
    {
        // Keeps backup, non-relived heroes other than self whose value_exp is at most 3000 and
        // whose quality is below 3. Heroes with value_exp above 3000 fall into
        // GetExpMaterialHeroes instead.
        List<HeroValue> values = new List<HeroValue>();

        for (int i = 0; i < mHeroes.Count; i++)
        {
            if (mHeroes[i].is_on == (int)CGBattleProperty.Backup && mHeroes[i].htid != self && mHeroes[i].relive_level == 0)
            {
                XmlHero config = XmlModel.Get<XmlHero>(mHeroes[i].hero_id);
                if (config.value_exp <= 3000 && config.quality < 3)
                {
                    values.Add(Heroes[i]);
                }
            }
        }

        return values;
    }

    // 得到當前用戶expbook材料英雄列表
    public List<HeroValue> GetExpMaterialHeroes(int self)
    {
        // Exp-book material: backup heroes other than self with value_exp above 3000. Unlike the
        // two lists above, relive_level is not checked.
        List<HeroValue> values = new List<HeroValue>();

        for (int i = 0; i < mHeroes.Count; i++)
        {
            if (mHeroes[i].is_on == (int)CGBattleProperty.Backup && mHeroes[i].htid != self)
            {
                XmlHero config = XmlModel.Get<XmlHero>(mHeroes[i].hero_id);
                if (config.value_exp > 3000)
                {
                    values.Add(mHeroes[i]);
                }
            }
        }

        return values;
    }

    /// <summary>
    /// Counts backup copies of one hero_id, excluding self and relived heroes. A copy counts only
    /// if it is still completely untrained, as the conditions below require.
    /// </summary>
    public int GetHeroesCountByID(int id, int self)
    {
        int count = 0;
        for (int i = 0; i < mHeroes.Count; i++)
        {
            if (mHeroes[i].is_on == (int)CGBattleProperty.Backup && mHeroes[i].hero_id == id && mHeroes[i].relive_level == 0 && mHeroes[i].htid != self)
            {
                // 可以被强化的英雄显示条件1级道亨加成为0不是进阶的槽位为0未招募的
                if (mHeroes[i].hero_level == 1 && mHeroes[i].daoheng_lv == 0 && mHeroes[i].now_exp == 0 && mHeroes[i].race_type == 0)
                {
                    count++;
                }
            }
        }
        return count;
    }

    // 得到用戶的主角
    public HeroValue GetMainHero()
    {
        // Returns the first MainRole hero in list order, or null when none has been loaded.
        for (int i = 0; i < mHeroes.Count; i++)
        {
            if (mHeroes[i].is_on == (int)CGBattleProperty.MainRole)
            {
                return mHeroes[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Matches any is_on above 0, so partners count as well as lineup heroes; the first match by
    /// hero_id is returned.
    /// </summary>
    public HeroValue GetLineupHeroByID(int id)
    {
        for (int i = 0; i < mHeroes.Count; i++)
        {
            if (mHeroes[i].hero_id == id && mHeroes[i].is_on > 0)
            {
                return mHeroes[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Like GetLineupHeroByID, but limited to the MainRole and Lineup states.
    /// </summary>
    public HeroValue GetFormationHeroByID(int id)
    {
        for (int i = 0; i < mHeroes.Count; i++)
        {
            if (mHeroes[i].hero_id == id && (mHeroes[i].is_on == (int)CGBattleProperty.MainRole || mHeroes[i].is_on == (int)CGBattleProperty.Lineup))
            {
                return mHeroes[i];
            }
        }
        return null;
    }

    // 得到武將數據
    public HeroValue GetHeroByTID(int tid)
    {
        // Looks up by htid, the key used by the 120,7 push and RemoveHero. GetHeroByID searches by
        // hero_id instead, which several heroes in the list may share.
        for (int i = 0; i < mHeroes.Count; i++)
        {
            if (mHeroes[i].htid == tid)
            {
                return mHeroes[i];
            }
        }
        return null;
    }

    public HeroValue GetHeroByID(int id)
    {
        for (int i = 0; i < mHeroes.Count; i++)
        {
            if (mHeroes[i].hero_id == id)
            {
                return mHeroes[i];
            }
        }
        return null;
    }

    // 得到武將數據
    public HeroValue GetHeroByHPos(int hpos)
    {
        // hpos 0 and below return null straight away, so unslotted equips, treasures and genuines
        // never resolve to a hero when caches are cleared.
        if (hpos > 0)
        {
            for (int i = 0; i < mHeroes.Count; i++)
            {
                if (mHeroes[i].hpos == hpos)
                {
                    return mHeroes[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Copies a pushed hero into the stored instance with the same htid and returns it, or returns
    /// null if none exists. Cache clearing compares old and new values first, so it must run before
    /// the fields are overwritten.
    /// </summary>
    public HeroValue UpdateHero(HeroValue value)
    {
        HeroValue hero = GetHeroByTID(value.htid);
        if (hero != null)
        {
            bool iRelive = false;
            // Only these fields decide whether the hero's attribute cache is cleared. Changes to
            // fields outside this list are copied without clearing it.
            if (hero.hero_level != value.hero_level
                || hero.physical_add != value.physical_add
                || hero.relive_level != value.relive_level
                || hero.hpos != value.hpos
                || hero.is_on != value.is_on
                || hero.awaken_lv != value.awaken_lv
                || hero.awaken_equip.awaken_equip1 != value.awaken_equip.awaken_equip1
                || hero.awaken_equip.awaken_equip2 != value.awaken_equip.awaken_equip2
                || hero.awaken_equip.awaken_equip3 != value.awaken_equip.awaken_equip3
                || hero.awaken_equip.awaken_equip4 != value.awaken_equip.awaken_equip4)
            {
                // A hero entering or leaving the Assistance state also affects lineup heroes'
                // attributes, so the lineup-wide cache is cleared together with this hero's own
                // cache.
                if (hero.is_on == (int)CGBattleProperty.Assistance || value.is_on == (int)CGBattleProperty.Assistance)
                {
                    HeroHelper.InvalidateLineupHeroAttrbuteCache();
                    HeroHelper.InvalidateAttributeCache(value.htid);
                }
                else
                {
                    HeroHelper.InvalidateAttributeCache(value.htid);
                }

                // CheckUnionHero receives the pushed value, with the new is_on, whenever the
                // battle state changes.
                if (hero.is_on != value.is_on)
                {
                    HeroHelper.CheckUnionHero(value);
                }

                // 等級發生變化
                if (hero.hero_level != value.hero_level)
                {
                    iRelive = true;
                }
            }
            // Each pushed awaken skill whose id is not yet in the hero's current list clears the
            // cache. An unchanged skill list clears nothing here.
            for (int i = 0; i < value.awaken_skill.Count; i++)
            {
                bool isAwakenSkill = GetAwakenSkill(hero.awaken_skill, value.awaken_skill[i].id);
                if(isAwakenSkill)
                {
                    HeroHelper.InvalidateAttributeCache(value.htid);
                }
            }
            // Fields not assigned below, such as isLock and num, keep their stored values. A lock
            // set by InitHeroLock therefore survives later pushes.
            hero.hero_id = value.hero_id;
            hero.hero_name = value.hero_name;
            hero.hero_level = value.hero_level;
            hero.qua = value.qua;
            hero.physical_add = value.physical_add;
            hero.strength_add = value.strength_add;
            hero.magic_add = value.magic_add;
            hero.relive_level = value.relive_level;
            hero.is_on = value.is_on;
            hero.nature_add = value.nature_add;
            hero.form_id = value.form_id;
            hero.hpos = value.hpos;
            hero.exp = value.exp;
            hero.awaken_lv = value.awaken_lv;
            hero.awaken_equip.awaken_equip1 = value.awaken_equip.awaken_equip1;
            hero.awaken_equip.awaken_equip2 = value.awaken_equip.awaken_equip2;
            hero.awaken_equip.awaken_equip3 = value.awaken_equip.awaken_equip3;
            hero.awaken_equip.awaken_equip4 = value.awaken_equip.awaken_equip4;
            // The pushed list object is stored itself, so the stored hero and the pushed value now
            // share one awaken_skill list.
            hero.awaken_skill = value.awaken_skill;
            hero.daoheng_lv = value.daoheng_lv;
            hero.now_exp = value.now_exp;
            hero.race_type = value.race_type;
            hero.race_level = value.race_level;
            // The relive hint is rechecked after the copy, so it sees the new level.
            if (iRelive)
            {
                NavigationHelper.CheckHeroRelive(hero);
            }
        }
        return hero;
    }

    /// <summary>
    /// Returns true when no entry in list has the given id and false when one does. For example,
    /// ids [3,5] with id 5 give false, and with id 8 give true.
    /// </summary>
    private bool GetAwakenSkill(List<AwakenSkillVO> list, int id)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if(list[i].id==id)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Skips null and any value already in the list according to IndexOf. A newly added hero sets
    /// its DaoHeng entry's is_have from 0 to 1 before the hero hint is checked.
    /// </summary>
    public void AddHero(HeroValue value)
    {
        if (value != null && mHeroes.IndexOf(value) == -1)
        {
            mHeroes.Add(value);
            DaoHengHeroValue dvalue = GetDaohengHeroByID(value.hero_id);
            if (dvalue != null && dvalue.is_have == 0)
            {
                dvalue.is_have = 1;
            }
            NavigationHelper.CheckHero(value);
        }
    }

    public void AddHero(List<HeroValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            AddHero(value[i]);
        }
    }

    /// <summary>
    /// Removes only the first hero with this htid. num is set to 0 before removal, so code still
    /// holding the object sees it as gone.
    /// </summary>
    public void RemoveHero(int tid)
    {
        for (int i = 0; i < mHeroes.Count; i++)
        {
            if (mHeroes[i].htid == tid)
            {
                mHeroes[i].num = 0;
                mHeroes.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveHero(HeroValue value)
    {
        if (value != null)
        {
            RemoveHero(value.htid);
        }
    }

    public void RemoveHero(List<HeroValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            RemoveHero(value[i]);
        }
    }
    #endregion

    #region 武將碎片

    public List<HeroDebrisValue> HeroDebris
    {
        get { return mHeroDebris; }
    }

    /// <summary>
    /// etid is the per-item key used by pushes; GetHeroDebrisByID searches by the id field instead.
    /// </summary>
    public HeroDebrisValue GetHeroDebrisByTID(int tid)
    {
        for (int i = 0; i < mHeroDebris.Count; i++)
        {
            if (mHeroDebris[i].etid == tid)
            {
                return mHeroDebris[i];
            }
        }
        return null;
    }

    public HeroDebrisValue GetHeroDebrisByID(int id)
    {
        for (int i = 0; i < mHeroDebris.Count; i++)
        {
            if (mHeroDebris[i].id == id)
            {
                return mHeroDebris[i];
            }
        }
        return null;
    }

    // 得到武將碎片數量
    public int GetHeroDebrisNumByID(int id)
    {
        // Returns 0 when no fragment of this id is held, so callers need no null check.
        for (int i = 0; i < mHeroDebris.Count; i++)
        {
            if (mHeroDebris[i].id == id)
            {
                return mHeroDebris[i].num;
            }
        }
        return 0;
    }

    /// <summary>
    /// Copies id and num into the stored fragment and rechecks the fragment hint with the pushed
    /// value. It returns null when the etid is unknown.
    /// </summary>
    public HeroDebrisValue UpdateHeroDebris(HeroDebrisValue value)
    {
        HeroDebrisValue debris = GetHeroDebrisByTID(value.etid);
        if (debris != null)
        {
            debris.id = value.id;
            debris.num = value.num;
            NavigationHelper.CheckHeroDebris(value);
        }

        return debris;
    }

    /// <summary>
    /// Adds a new fragment, unless it is null or already present, and checks its hint.
    /// </summary>
    public void AddHeroDebris(HeroDebrisValue value)
    {
        if (value != null && mHeroDebris.IndexOf(value) == -1)
        {
            mHeroDebris.Add(value);
            NavigationHelper.CheckHeroDebris(value);
        }
    }

    public void AddHeroDebris(List<HeroDebrisValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            AddHeroDebris(value[i]);
        }
    }

    /// <summary>
    /// Removes the first fragment with this etid after setting its num to 0.
    /// </summary>
    public void RemoveHeroDebris(int tid)
    {
        for (int i = 0; i < mHeroDebris.Count; i++)
        {
            if (mHeroDebris[i].etid == tid)
            {
                mHeroDebris[i].num = 0;
                mHeroDebris.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveHeroDebris(HeroDebrisValue value)
    {
        if (value != null)
        {
            RemoveHeroDebris(value.etid);
        }
    }

    public void RemoveHeroDebris(List<HeroDebrisValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            RemoveHeroDebris(value[i]);
        }
    }

    #endregion

    #region 裝備

    public List<EquipValue> Equips
    {
        get { return mEquips; }
    }

    /// <summary>
    /// Backup equips are those with hpos 0, meaning not on any hero slot.
    /// </summary>
    public List<EquipValue> GetBackupEquips()
    {
        List<EquipValue> values = new List<EquipValue>();

        for (int i = 0; i < mEquips.Count; i++)
        {
            if (mEquips[i].hpos == 0)
            {
                values.Add(mEquips[i]);
            }
        }
        return values;
    }

    /// <summary>
    /// Returns every equip on the given hero slot. hpos 0 or below returns an empty list, not the
    /// unslotted equips.
    /// </summary>
    public List<EquipValue
    > GetEquipsByHPos(int hpos)
    {
        List<EquipValue> values = new List<EquipValue>();
        if (hpos > 0)
        {
            for (int i = 0; i < mEquips.Count; i++)
            {
                if (mEquips[i].hpos == hpos)
                {
                    values.Add(mEquips[i]);
                }
            }
        }

        return values;
    }

    /// <summary>
    /// Returns the first equip on the slot whose XmlItemArm minor_type equals type, or null when
    /// the slot is empty or has none of that type.
    /// </summary>
    public EquipValue GetEquipsByHPosAndType(int hpos, int type)
    {
        List<EquipValue> values = GetEquipsByHPos(hpos);
        if (values == null || values.Count == 0)
        {
            return null;
        }

        for (int i = 0; i < values.Count; i++)
        {
            XmlItemArm item = XmlModel.Get<XmlItemArm>(values[i].item_id);
            if (item.minor_type == type)
            {
                return values[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first equip on the slot with this item_id. hpos 0 or below returns null.
    /// </summary>
    public EquipValue GetEquipsByHPos(int hpos, int id)
    {
        if (hpos > 0)
        {
            for (int i = 0; i < mEquips.Count; i++)
            {
                if (mEquips[i].hpos == hpos && mEquips[i].item_id == id)
                {
                    return mEquips[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Counts copies of one item that are still untouched: level 1, unslotted, never refined and
    /// never evolved.
    /// </summary>
    public int GetEquipsCountCanCollectById(int id)
    {
        int count = 0;
        for (int i = 0; i < mEquips.Count; i++)
        {
            if (mEquips[i].item_id == id
                    && mEquips[i].level == 1
                    && mEquips[i].hpos == 0
                    && mEquips[i].refine == 0
                    && mEquips[i].evolve_lv == 0)
            {
                count++;
            }
        }
        return count;
    }

    // 裝備根據類型
    public List<EquipValue> GetEquipsByMinorType(int minorType)
    {
        // Filters all equips, slotted or not, by the minor_type from their XmlItemArm config.
        List<EquipValue> values = new List<EquipValue>();
        for (int i = 0; i < mEquips.Count; i++)
        {
            XmlItemArm item = XmlModel.Get<XmlItemArm>(mEquips[i].item_id);
            if (item.minor_type == minorType)
            {
                values.Add(mEquips[i]);
            }
        }

        return values;
    }

    public EquipValue GetEquipByTID(int etid)
    {
        for (int i = 0; i < mEquips.Count; i++)
        {
            if (mEquips[i].etid == etid)
            {
                return mEquips[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Copies a pushed equip into the stored one with the same etid and returns it, or returns null
    /// if none exists.
    /// </summary>
    public EquipValue UpdateEquip(EquipValue value)
    {
        EquipValue equip = GetEquipByTID(value.etid);
        if (equip != null)
        {
            // The old holder is looked up from the stored hpos before it is overwritten below. If
            // the hpos changes, the new holder's cache is cleared too. For example, moving from
            // slot 2 to slot 4 clears both heroes, and moving to 0 clears only slot 2.
            if (equip.level != value.level || equip.hpos != value.hpos || equip.evolve_lv != value.evolve_lv || equip.refine != value.refine)
            {
                // 等級改變
                HeroValue hero = GetHeroByHPos(equip.hpos);
                if (hero != null)
                {
                    HeroHelper.InvalidateAttributeCache(hero.htid);
                }

                // 櫻花裝備位置
                if (equip.hpos != value.hpos)
                {
                    hero = GetHeroByHPos(value.hpos);
                    if (hero != null)
                    {
                        HeroHelper.InvalidateAttributeCache(hero.htid);
                    }
                }
            }
            equip.item_id = value.item_id;
            equip.level = value.level;
            equip.hero_id = value.hero_id;
            equip.num = value.num;
            equip.sellPrice = value.sellPrice;
            equip.hpos = value.hpos;
            equip.property_add = value.property_add;
            equip.wash_data = value.wash_data;
            equip.evolve_lv = value.evolve_lv;
            equip.evolve_show = value.evolve_show;
            equip.refine = value.refine;
            equip.refine_exp = value.refine_exp;
            // The red dot and wash hint are refreshed after the copy, so they read the new item_id
            // and fields.
            EquipBuffRedDot.SetEquipBuffRedDot(value.item_id);
            EquipNotUse.SetEquipNotWash();
        }

        return equip;
    }

    /// <summary>
    /// Adds the equip unless it is null or already present, then refreshes its navigation, buff red
    /// dot and wash hints.
    /// </summary>
    public void AddEquip(EquipValue value)
    {
        if (value != null && mEquips.IndexOf(value) == -1)
        {
            mEquips.Add(value);
            NavigationHelper.CheckEquip(value);
            EquipBuffRedDot.SetEquipBuffRedDot(value.item_id);
            EquipNotUse.SetEquipNotWash();
        }
    }

    public void AddEquip(List<EquipValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            AddEquip(value[i]);
        }
    }

    /// <summary>
    /// The item id is saved before RemoveAt, so the red dot can be recomputed for that item after
    /// the equip is gone.
    /// </summary>
    public void RemoveEquip(int tid)
    {
        for (int i = 0; i < mEquips.Count; i++)
        {
            if (mEquips[i].etid == tid)
            {
                int itemId = mEquips[i].item_id;
                mEquips[i].num = 0;
                mEquips.RemoveAt(i);
                EquipBuffRedDot.SetEquipBuffRedDot(itemId);
                EquipNotUse.SetEquipNotWash();
                return;
            }
        }
    }

    public void RemoveEquip(EquipValue value)
    {
        if (value != null)
        {
            RemoveEquip(value.etid);
        }
    }

    public void RemoveEquip(List<EquipValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            RemoveEquip(value[i]);
        }
    }

    #endregion

    #region 裝備碎片
    public List<EquipFragmentValue> EquipFragments
    {
        get { return mEquipFragments; }
    }

    /// <summary>
    /// Fragments are found by item_id here and by etid in GetEquipFragmentByTID; each returns the
    /// first match or null.
    /// </summary>
    public EquipFragmentValue GetEquipFragmentByID(int id)
    {
        for (int i = 0; i < mEquipFragments.Count; i++)
        {
            if (mEquipFragments[i].item_id == id)
            {
                return mEquipFragments[i];
            }
        }
        return null;
    }

    public EquipFragmentValue GetEquipFragmentByTID(int tid)
    {
        for (int i = 0; i < mEquipFragments.Count; i++)
        {
            if (mEquipFragments[i].etid == tid)
            {
                return mEquipFragments[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Copies item_id and num into the stored fragment and rechecks its hint. Unknown etids are
    /// ignored.
    /// </summary>
    public void UpdateEquipFragment(EquipFragmentValue value)
    {
        EquipFragmentValue fragment = GetEquipFragmentByTID(value.etid);
        if (fragment != null)
        {
            fragment.item_id = value.item_id;
            fragment.num = value.num;
            NavigationHelper.CheckEquipFragment(value);
        }
    }

    /// <summary>
    /// Adds the fragment unless it is null or already present, then checks its hint.
    /// </summary>
    public void AddEquipFragment(EquipFragmentValue value)
    {
        if (value != null && mEquipFragments.IndexOf(value) == -1)
        {
            mEquipFragments.Add(value);
            NavigationHelper.CheckEquipFragment(value);
        }
    }

    public void AddEquipFragment(List<EquipFragmentValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            AddEquipFragment(value[i]);
        }
    }

    public void RemoveEquipFragment(int tid)
    {
        for (int i = 0; i < mEquipFragments.Count; i++)
        {
            if (mEquipFragments[i].etid == tid)
            {
                mEquipFragments[i].num = 0;
                mEquipFragments.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveEquipFragment(EquipFragmentValue value)
    {
        if (value != null)
        {
            RemoveEquipFragment(value.etid);
        }
    }

    public void RemoveEquipFragment(List<EquipFragmentValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            RemoveEquipFragment(value[i]);
        }
    }

    #endregion

    #region 裝備飾物
    public List<EquipDressValue> EquipDresses
    {
        get { return mEquipDresses; }
    }

    /// <summary>
    /// Returns the first dress with this item_id, or null.
    /// </summary>
    public EquipDressValue GetEquipDressByID(int id)
    {
        for (int i = 0; i < mEquipDresses.Count; i++)
        {
            if (mEquipDresses[i].item_id == id)
            {
                return mEquipDresses[i];
            }
        }
        return null;
    }

    public EquipDressValue GetEquipDressByTID(int tid)
    {
        for (int i = 0; i < mEquipDresses.Count; i++)
        {
            if (mEquipDresses[i].etid == tid)
            {
                return mEquipDresses[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first dress on any slot. GetSetupDress therefore assumes at most one dress is
    /// worn at a time.
    /// </summary>
    public EquipDressValue GetSetupDress()
    {
        for (int i = 0; i < mEquipDresses.Count; i++)
        {
            if (mEquipDresses[i].hpos > 0)
            {
                return mEquipDresses[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Dresses with hpos 0, meaning not worn.
    /// </summary>
    public List<EquipDressValue> GetBackupDresses()
    {
        List<EquipDressValue> values = new List<EquipDressValue>();

        for (int i = 0; i < mEquipDresses.Count; i++)
        {
            if (mEquipDresses[i].hpos == 0)
            {
                values.Add(mEquipDresses[i]);
            }
        }
        return values;
    }

    public EquipDressValue UpdateEquipDress(EquipDressValue value)
    {
        EquipDressValue direct = GetEquipDressByTID(value.etid);
        if (direct != null)
        {
            // The current wearer's cache is cleared here, and it is looked up before hpos is
            // overwritten. A new wearer's cache is cleared as well.
            if (direct.level != value.level || direct.hpos != value.hpos)
            {
                // 等級改變
                HeroValue hero = GetHeroByHPos(direct.hpos);
                if (hero != null)
                {
                    HeroHelper.InvalidateAttributeCache(hero.htid);
                }

                if (direct.hpos != value.hpos)
                {
                    hero = GetHeroByHPos(value.hpos);
                    if (hero != null)
                    {
                        HeroHelper.InvalidateAttributeCache(hero.htid);
                    }
                }
            }
            direct.item_id = value.item_id;
            direct.major_type = value.major_type;
            direct.level = value.level;
            direct.hpos = value.hpos;
        }

        return direct;
    }

    /// <summary>
    /// Adding a dress also records its item_id in the user's collection list without duplicates,
    /// creating the list if the dress load left it null. It then clears the lineup cache.
    /// </summary>
    public void AddEquipDress(EquipDressValue value)
    {
        if (value != null && mEquipDresses.IndexOf(value) == -1)
        {
            mEquipDresses.Add(value);
            if (User.collection == null)
            {
                User.collection = new List<int>();
            }
            if (!User.collection.Contains(value.item_id))
            {
                User.collection.Add(value.item_id);
            }

            HeroHelper.InvalidateLineupHeroAttrbuteCache();
        }
    }

    public void AddEquipDress(List<EquipDressValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            AddEquipDress(value[i]);
        }
    }

    /// <summary>
    /// Removes the first dress with this etid after setting its num to 0.
    /// </summary>
    public void RemoveEquipDress(int tid)
    {
        for (int i = 0; i < mEquipDresses.Count; i++)
        {
            if (mEquipDresses[i].etid == tid)
            {
                mEquipDresses[i].num = 0;
                mEquipDresses.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveEquipDress(EquipDressValue value)
    {
        if (value != null)
        {
            RemoveEquipDress(value.etid);
        }
    }

    public void RemoveEquipDress(List<EquipDressValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            RemoveEquipDress(value[i]);
        }
    }

    #endregion

    #region 裝備坐騎
    public List<DirectValue> Direct
    {
        get { return mDirect; }
    }

    /// <summary>
    /// Looks up a direct item by etid; GetDirectByID matches item_id instead.
    /// </summary>
    public DirectValue GetDirectByTID(int tid)
    {
        for (int i = 0; i < mDirect.Count; i++)
        {
            if (mDirect[i].etid == tid)
            {
                return mDirect[i];
            }
        }
        return null;
    }

    public DirectValue GetDirectByID(int id)
    {
        for (int i = 0; i < mDirect.Count; i++)
        {
            if (mDirect[i].item_id == id)
            {
                return mDirect[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Copies item_id and num into the stored item, then rechecks the collect and relive hints with
    /// the pushed value.
    /// </summary>
    public DirectValue UpdateDirect(DirectValue value)
    {
        DirectValue direct = GetDirectByTID(value.etid);
        if (direct != null)
        {
            direct.item_id = value.item_id;
            direct.num = value.num;
            NavigationHelper.CheckCollect(value);
            NavigationHelper.CheckDirectRelive(value);
        }

        return direct;
    }

    /// <summary>
    /// A newly added direct item runs the same two checks as an update, plus CheckDirect.
    /// </summary>
    public void AddDirect(DirectValue value)
    {
        if (value != null && mDirect.IndexOf(value) == -1)
        {
            mDirect.Add(value);
            NavigationHelper.CheckDirect(value);
            NavigationHelper.CheckCollect(value);
            NavigationHelper.CheckDirectRelive(value);
        }
    }

    public void AddDirect(List<DirectValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            AddDirect(value[i]);
        }
    }

    /// <summary>
    /// Removes the first direct item with this etid after setting its num to 0.
    /// </summary>
    public void RemoveDirect(int tid)
    {
        for (int i = 0; i < mDirect.Count; i++)
        {
            if (mDirect[i].etid == tid)
            {
                mDirect[i].num = 0;
                mDirect.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveDirect(DirectValue value)
    {
        if (value != null)
        {
            RemoveDirect(value.etid);
        }
    }

    public void RemoveDirect(List<DirectValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            RemoveDirect(value[i]);
        }
    }

    #endregion

    #region 裝備寶物

    public List<TreasureValue> Treasures
    {
        get { return mTreasures; }
    }

    /// <summary>
    /// Unslotted treasures other than excludeTid whose minor_type equals minor_type or minor_type
    /// plus 3. For example, minor_type 5 also returns items with minor_type 8.
    /// </summary>
    public List<TreasureValue> GetBackupTreasures(int minor_type, int excludeTid = 0)
    {
        List<TreasureValue> values = new List<TreasureValue>();

        for (int i = 0; i < mTreasures.Count; i++)
        {
            XmlItemTreasure item = XmlModel.Get<XmlItemTreasure>(mTreasures[i].item_id);//寶物
            if (mTreasures[i].hpos == 0 && mTreasures[i].etid != excludeTid)//槽位等於0，排除etid
            {
                if (item.minor_type == minor_type || item.minor_type - 3 == minor_type)
                {
                    values.Add(mTreasures[i]);
                }
            }
        }
        return values;

    }

    /// <summary>
    /// Unslotted, unlevelled and unrefined copies of one item_id, skipping excludeTid.
    /// </summary>
    public List<TreasureValue> GetBackupTreasuresByID(int id, int excludeTid = 0)
    {
        List<TreasureValue> values = new List<TreasureValue>();
        for (int i = 0; i < mTreasures.Count; i++)
        {
            if (mTreasures[i].item_id == id && mTreasures[i].etid != excludeTid
                && mTreasures[i].hpos == 0 && mTreasures[i].level == 0 && mTreasures[i].refine == 0)
            {
                values.Add(mTreasures[i]);
            }
        }
        return values;
    }

    // 裝備根據類型
    public List<TreasureValue> GetTreasuresByMinorType(int minorType)
    {
        // Filters all treasures, slotted or not, by the minor_type from their XmlItemTreasure
        // config.
        List<TreasureValue> values = new List<TreasureValue>();
        for (int i = 0; i < mTreasures.Count; i++)
        {
            XmlItemTreasure item = XmlModel.Get<XmlItemTreasure>(mTreasures[i].item_id);
            if (item.minor_type == minorType)
            {
                values.Add(mTreasures[i]);
            }
        }

        return values;
    }

    /// <summary>
    /// Returns every treasure on the given hero slot. hpos 0 or below returns an empty list.
    /// </summary>
    public List<TreasureValue> GetTreasuresByHPos(int hpos)
    {
        List<TreasureValue> values = new List<TreasureValue>();
        if (hpos > 0)
        {
            for (int i = 0; i < mTreasures.Count; i++)
            {
                if (mTreasures[i].hpos == hpos)
                {
                    values.Add(mTreasures[i]);
                }
            }
        }

        return values;
    }

    /// <summary>
    /// Unslotted, unrefined treasures other than self. Only minorType 5 and 6 are handled; any
    /// other value returns an empty list.
    /// </summary>
    public List<TreasureValue> GetAllMaterialTreasures(int minorType, int self)
    {
        List<TreasureValue> values = new List<TreasureValue>();

        for (int i = 0; i < mTreasures.Count; i++)
        {
            //埋葬區且不等
            if (mTreasures[i].hpos == 0 && mTreasures[i].etid != self && mTreasures[i].refine == 0)
            {
                XmlItemTreasure item = XmlModel.Get<XmlItemTreasure>(mTreasures[i].item_id);
                if (minorType == 5)
                {
                    // && binds before ||: an item passes if it has minor_type 5 with quality below
                    // 5, or if it has minor_type 8 at any quality. The 6 branch works the same way
                    // with 9.
                    if (item.minor_type == minorType && item.quality < 5 || item.minor_type == 8)
                    {
                        values.Add(mTreasures[i]);
                    }
                }
                else if (minorType == 6)
                {
                    if (item.minor_type == minorType && item.quality < 5 || item.minor_type == 9)
                    {
                        values.Add(mTreasures[i]);
                    }
                }

            }
        }

        return values;
    }

    /// <summary>
    /// Only the partner types qualify here: 8 for minorType 5 and 9 for minorType 6. Unlike
    /// GetAllMaterialTreasures, refined items are included.
    /// </summary>
    public List<TreasureValue> GetExpMaterialTreasures(int minorType, int self)
    {
        List<TreasureValue> values = new List<TreasureValue>();

        for (int i = 0; i < mTreasures.Count; i++)
        {
            if (mTreasures[i].hpos == 0 && mTreasures[i].etid != self)
            {
                XmlItemTreasure item = XmlModel.Get<XmlItemTreasure>(mTreasures[i].item_id);
                if ((minorType == 5 && item.minor_type == 8) || (minorType == 6 && item.minor_type == 9))
                {
                    values.Add(mTreasures[i]);
                }
            }
        }

        return values;
    }

    /// <summary>
    /// Returns the first treasure on the slot whose config minor_type equals type, or null.
    /// </summary>
    public TreasureValue GetTreasureByHPosAndType(int hpos, int type)
    {
        List<TreasureValue> values = GetTreasuresByHPos(hpos); ;
        if (values == null || values.Count == 0)
        {
            return null;
        }

        for (int i = 0; i < values.Count; i++)
        {
            XmlItemTreasure item = XmlModel.Get<XmlItemTreasure>(values[i].item_id);
            if (item.minor_type == type)
            {
                return values[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Looks up a treasure by etid. Treasure stones store this etid in their hpos field, which
    /// UpdateTreasureStone resolves through this method.
    /// </summary>
    public TreasureValue GetTreasureByTID(int tid)
    {
        for (int i = 0; i < mTreasures.Count; i++)
        {
            if (mTreasures[i].etid == tid)
            {
                return mTreasures[i];
            }
        }
        return null;
    }

    public TreasureValue GetTreasureByID(int id)
    {
        for (int i = 0; i < mTreasures.Count; i++)
        {
            if (mTreasures[i].item_id == id)
            {
                return mTreasures[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Counts unslotted copies of one item with level 0 and refine 0.
    /// </summary>
    public int GetTreasuresCountCanCollectById(int id)
    {
        int count = 0;
        for (int i = 0; i < mTreasures.Count; i++)
        {
            if (mTreasures[i].item_id == id && mTreasures[i].level == 0 && mTreasures[i].hpos == 0 && mTreasures[i].refine == 0)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Counts unslotted dresses of one item with level 0.
    /// </summary>
    public int GetDressCountCanCollectById(int id)
    {
        int count = 0;
        for (int i = 0; i < mEquipDresses.Count; i++)
        {
            if (mEquipDresses[i].item_id == id && mEquipDresses[i].level == 0 && mEquipDresses[i].hpos == 0)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Copies a pushed treasure into the stored one with the same etid and returns it, or returns
    /// null if none exists. Old and new holders' caches are cleared before hpos is overwritten, as
    /// in UpdateEquip.
    /// </summary>
    public TreasureValue UpdateTreasure(TreasureValue value)
    {
        TreasureValue treasure = GetTreasureByTID(value.etid);
        if (treasure != null)
        {
            if (treasure.level != value.level || treasure.hpos != value.hpos || treasure.refine != value.refine)
            {
                // 等級改變
                HeroValue hero = GetHeroByHPos(treasure.hpos);
                if (hero != null)
                {
                    HeroHelper.InvalidateAttributeCache(hero.htid);
                }

                // 槽位改變
                if (treasure.hpos != value.hpos)
                {
                    hero = GetHeroByHPos(value.hpos);
                    if (hero != null)
                    {
                        HeroHelper.InvalidateAttributeCache(hero.htid);
                    }
                }
            }

            treasure.item_id = value.item_id;
            treasure.num = value.num;
            treasure.level = value.level;
            treasure.hero_id = value.hero_id;
            treasure.refine = value.refine;
            treasure.exp = value.exp;
            treasure.major_type = value.major_type;
            treasure.hpos = value.hpos;
            // Hints are refreshed after the copy so they see the new item_id and slot.
            EquipBuffRedDot.SetTreasureBuffRedDot(value.item_id);
            NavigationHelper.CheckTreasureStone();
        }

        return treasure;
    }

    /// <summary>
    /// Adds the treasure unless it is null or already present, then rechecks the stone, treasure
    /// and buff red-dot hints.
    /// </summary>
    public void AddTreasure(TreasureValue value)
    {
        if (value != null && mTreasures.IndexOf(value) == -1)
        {
            mTreasures.Add(value);
            NavigationHelper.CheckTreasureStone();
            NavigationHelper.CheckTreasure(value);
            EquipBuffRedDot.SetTreasureBuffRedDot(value.item_id);
        }
    }

    public void AddTreasure(List<TreasureValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            AddTreasure(value[i]);
        }
    }

    /// <summary>
    /// item_id is captured before RemoveAt so the buff red dot can be recomputed for that item
    /// afterwards.
    /// </summary>
    public void RemoveTreasure(int tid)
    {
        for (int i = 0; i < mTreasures.Count; i++)
        {
            if (mTreasures[i].etid == tid)
            {
                int itemId = mTreasures[i].item_id;
                mTreasures[i].num = 0;
                mTreasures.RemoveAt(i);
                EquipBuffRedDot.SetTreasureBuffRedDot(itemId);
                return;
            }
        }
    }

    public void RemoveTreasure(TreasureValue value)
    {
        if (value != null)
        {
            RemoveTreasure(value.etid);
        }
    }

    public void RemoveTreasure(List<TreasureValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            RemoveTreasure(value[i]);
        }
    }

    public int GetTresaureCountByID(int id)
    {
        int count = 0;
        for (int i = 0; i < mTreasures.Count; i++)
        {
            if (mTreasures[i].hero_id == 0)
            {
                count++;
            }
        }
        return count;
    }
    #endregion

    #region 裝備真氣

    // 用戶所有的真氣太
    public List<GenuineValue> Genuines
    {
        get { return mGenuines; }
    }

    /// <summary>
    /// Genuine items with hpos 0, meaning not placed on a hero slot.
    /// </summary>
    public List<GenuineValue> GetBackupGenuines()
    {
        List<GenuineValue> values = new List<GenuineValue>();

        for (int i = 0; i < mGenuines.Count; i++)
        {
            if (mGenuines[i].hpos == 0)
            {
                values.Add(mGenuines[i]);
            }
        }
        return values;
    }


    /// <summary>
    /// Upgradeable genuine items on any slot except hpos. When hpos is not 0 this includes
    /// unslotted items. Each returned item's check flag is reset to false as a side effect.
    /// </summary>
    public List<GenuineValue> GetBackupGenuinesExceptExp(int hpos)
    {
        List<GenuineValue> values = new List<GenuineValue>();

        for (int i = 0; i < mGenuines.Count; i++)
        {
            XmlZhenqi zhenqi = XmlModel.Get<XmlZhenqi>(mGenuines[i].item_id);
            if (zhenqi.upgrade_able == 1 && mGenuines[i].hpos != hpos)
            {
                mGenuines[i].check = false;
                values.Add(mGenuines[i]);
            }
        }
        return values;
    }

    // 武將槽位對應裝備
    public List<GenuineValue> GetGenuinesByHPos(int hpos)
    {
        // Returns every genuine item on the given hero slot. hpos 0 or below returns an empty
        // list.
        List<GenuineValue> values = new List<GenuineValue>();
        if (hpos > 0)
        {
            for (int i = 0; i < mGenuines.Count; i++)
            {
                if (mGenuines[i].hpos == hpos)
                {
                    values.Add(mGenuines[i]);
                }
            }
        }
        return values;
    }

    public GenuineValue GetGenuineByTID(int tid)
    {
        for (int i = 0; i < mGenuines.Count; i++)
        {
            if (mGenuines[i].etid == tid)
            {
                return mGenuines[i];
            }
        }
        return null;
    }

    public GenuineValue GetGenuineByID(int id)
    {
        for (int i = 0; i < mGenuines.Count; i++)
        {
            if (mGenuines[i].item_id == id)
            {
                return mGenuines[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Copies a pushed genuine into the stored one with the same etid and returns it. Old and new
    /// holders' caches are cleared when level or slot changes.
    /// </summary>
    public GenuineValue UpdateGenuine(GenuineValue value)
    {
        GenuineValue genuine = GetGenuineByTID(value.etid);
        if (genuine != null)
        {
            if (genuine.level != value.level || genuine.hpos != value.hpos)
            {
                // 等級改變
                HeroValue hero = GetHeroByHPos(genuine.hpos);
                if (hero != null)
                {
                    HeroHelper.InvalidateAttributeCache(hero.htid);
                }

                // 槽位改變
                if (genuine.hpos != value.hpos)
                {
                    hero = GetHeroByHPos(value.hpos);
                    if (hero != null)
                    {
                        HeroHelper.InvalidateAttributeCache(hero.htid);
                    }
                }
            }

            genuine.hero_id = value.hero_id;
            genuine.hpos = value.hpos;
            genuine.item_id = value.item_id;
            genuine.level = value.level;
            genuine.major_type = value.major_type;
            genuine.num = value.num;
            genuine.position = value.position;
            genuine.exp = value.exp;
        }

        return genuine;
    }

    /// <summary>
    /// Plain add with null and duplicate checks; no hint or cache is updated.
    /// </summary>
    public void AddGenuine(GenuineValue value)
    {
        if (value != null && mGenuines.IndexOf(value) == -1)
        {
            mGenuines.Add(value);
        }
    }

    public void AddGenuine(List<GenuineValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            AddGenuine(value[i]);
        }
    }

    /// <summary>
    /// Removes the first genuine item with this etid after setting its num to 0.
    /// </summary>
    public void RemoveGenuine(int tid)
    {
        for (int i = 0; i < mGenuines.Count; i++)
        {
            if (mGenuines[i].etid == tid)
            {
                mGenuines[i].num = 0;
                mGenuines.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveGenuine(GenuineValue value)
    {
        if (value != null)
        {
            RemoveGenuine(value.etid);
        }
    }

    public void RemoveGenuine(List<GenuineValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            RemoveGenuine(value[i]);
        }
    }

    #endregion

    // 心法
    #region 心法
    public List<DaoHengHeroValue> DaohengHeroes
    {
        get { return mDaohengHeroes; }
    }

    /// <summary>
    /// DaoHeng entries are keyed by hero_id, unlike the htid-keyed heroes.
    /// </summary>
    public DaoHengHeroValue GetDaohengHeroByID(int id)
    {
        for (int i = 0; i < mDaohengHeroes.Count; i++)
        {
            if (mDaohengHeroes[i].hero_id == id)
            {
                return mDaohengHeroes[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Copies a pushed DaoHeng entry into the stored one with the same hero_id. It also writes
    /// daoheng_lv and now_exp to the hero whose htid DaoHengModel holds, not to a hero found
    /// through value.hero_id.
    /// </summary>
    public DaoHengHeroValue UpdateDaohengHero(DaoHengHeroValue value)
    {
        DaoHengHeroValue daoheng = GetDaohengHeroByID(value.hero_id);
        if (daoheng != null)
        {
            DaoHengModel model = ModelManager.GetModel<DaoHengModel>();
            HeroValue hero = GetHeroByTID(model.HeroTid);
            if (hero != null)
            {
                hero.daoheng_lv = value.daoheng_lv;
                hero.now_exp = value.now_exp;
                // A change in activate clears the lineup-wide cache. Otherwise a level change
                // clears only that hero's cache.
                if (daoheng.activate != value.activate)
                {
                    HeroHelper.InvalidateLineupHeroAttrbuteCache();
                }
                // 等級改變
                else if (daoheng.daoheng_lv != value.daoheng_lv && hero != null)
                {
                    HeroHelper.InvalidateAttributeCache(hero.htid);
                }
            }

            daoheng.hero_id = value.hero_id;
            daoheng.race = value.race;
            daoheng.quality = value.quality;
            daoheng.daoheng_lv = value.daoheng_lv;
            daoheng.is_have = value.is_have;
            daoheng.now_exp = value.now_exp;
            daoheng.need_exp = value.need_exp;
            daoheng.baoji = value.baoji;

        }

        return daoheng;
    }

    public void AddDaohengHero(DaoHengHeroValue value)
    {
        if (value != null && mDaohengHeroes.IndexOf(value) == -1)
        {
            mDaohengHeroes.Add(value);
        }
    }

    public void AddDaohengHero(List<DaoHengHeroValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            AddDaohengHero(value[i]);
        }
    }

    /// <summary>
    /// Removes the first entry with this hero_id; unlike the other removals, no num field is
    /// zeroed.
    /// </summary>
    public void RemoveDaohengHero(int heroID)
    {
        for (int i = 0; i < mDaohengHeroes.Count; i++)
        {
            if (mDaohengHeroes[i].hero_id == heroID)
            {
                mDaohengHeroes.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveDaohengHero(DaoHengHeroValue value)
    {
        if (value != null)
        {
            RemoveDaohengHero(value.hero_id);
        }
    }
    #endregion

    #region 陣法
    public List<TacticsValue> Tactics
    {
        get { return mTactics; }
    }

    public List<TacticsFragmentValue> TacticsFragmenets
    {
        get { return mTacticsFragments; }
    }

    /// <summary>
    /// Returns the first tactics entry with is_on 1, or null.
    /// </summary>
    public TacticsValue GetTacticsByActive()
    {
        for (int i = 0; i < mTactics.Count; i++)
        {
            if (mTactics[i].is_on == 1)
            {
                return mTactics[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Matches fid. GetTacticsByTID matches tid instead, and UpdateTactics overwrites tid from the
    /// push.
    /// </summary>
    public TacticsValue GetTacticsByID(int ID)
    {
        for (int i = 0; i < mTactics.Count; i++)
        {
            if (mTactics[i].fid == ID)
            {
                return mTactics[i];
            }
        }
        return null;
    }

    public TacticsValue GetTacticsByTID(int tid)
    {
        for (int i = 0; i < mTactics.Count; i++)
        {
            if (mTactics[i].tid == tid)
            {
                return mTactics[i];
            }
        }
        return null;
    }

    public TacticsFragmentValue GetTacticsFragmentByTID(int tid)
    {
        for (int i = 0; i < mTacticsFragments.Count; i++)
        {
            if (mTacticsFragments[i].etid == tid)
            {
                return mTacticsFragments[i];
            }
        }
        return null;
    }

    public TacticsFragmentValue GetTacticsFragmentByID(int fragID)
    {
        for (int i = 0; i < mTacticsFragments.Count; i++)
        {
            if (mTacticsFragments[i].item_id == fragID)
            {
                return mTacticsFragments[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the tactics entry by fid, clears the lineup cache if level or is_on changed, and
    /// copies the pushed fields.
    /// </summary>
    public TacticsValue UpdateTactics(TacticsValue value)
    {
        TacticsValue tactics = GetTacticsByID(value.fid);
        if (tactics != null)
        {
            if (tactics.level != value.level || tactics.is_on != value.is_on)
            {
                HeroHelper.InvalidateLineupHeroAttrbuteCache();
            }

            tactics.tid = value.tid;
            tactics.exp = value.exp;
            tactics.combine = value.combine;
            tactics.level = value.level;
            tactics.is_on = value.is_on;
        }
        return tactics;
    }

    /// <summary>
    /// Every entry receives the pushed exp and level, so all tactics share one level. Only the
    /// entry whose fid matches also gets tid, combine and is_on. For example, a push of fid 2 at
    /// level 5 sets level 5 on every entry and is_on only on fid 2.
    /// </summary>
    public void UpdateAllTactics(TacticsValue value)
    {
        for (int i = 0; i < mTactics.Count; i++)
        {
            if (mTactics[i].fid == value.fid)
            {
                if (mTactics[i].level != value.level || mTactics[i].is_on != value.is_on)
                {
                    HeroHelper.InvalidateLineupHeroAttrbuteCache();
                }

                mTactics[i].tid = value.tid;
                mTactics[i].exp = value.exp;
                mTactics[i].combine = value.combine;
                mTactics[i].level = value.level;
                mTactics[i].is_on = value.is_on;
            }
            else
            {
                mTactics[i].exp = value.exp;
                mTactics[i].level = value.level;
            }
        }
    }

    /// <summary>
    /// Copies item_id and num into the stored fragment and rechecks the tactics hint.
    /// </summary>
    public TacticsFragmentValue UpdateTacticsFragment(TacticsFragmentValue value)
    {
        TacticsFragmentValue tactics = GetTacticsFragmentByTID(value.etid);
        if (tactics != null)
        {
            tactics.item_id = value.item_id;
            tactics.num = value.num;
            NavigationHelper.CheckTactics(value);
        }

        return tactics;
    }

    /// <summary>
    /// Adds the fragment unless it is null or already present, then checks the tactics hint.
    /// </summary>
    public void AddTacticsFragment(TacticsFragmentValue value)
    {
        if (value != null && mTacticsFragments.IndexOf(value) == -1)
        {
            mTacticsFragments.Add(value);
            NavigationHelper.CheckTactics(value);
        }
    }

    /// <summary>
    /// Removes the first fragment with this etid after setting its num to 0.
    /// </summary>
    public void RemoveTacticsFragment(int tid)
    {
        for (int i = 0; i < mTacticsFragments.Count; i++)
        {
            if (mTacticsFragments[i].etid == tid)
            {
                mTacticsFragments[i].num = 0;
                mTacticsFragments.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveTacticsFragment(TacticsFragmentValue value)
    {
        if (value != null)
        {
            RemoveTacticsFragment(value.etid);
        }
    }
    #endregion

    #region 良品
    public List<StoneValue> Stones
    {
        get { return mStones; }
    }

    /// <summary>
    /// Formats every loaded stone. It is meant for freshly loaded data, because formatting a stone
    /// a second time multiplies its first wash value by level again.
    /// </summary>
    public void FromatStoneWashAdd()
    {
        for (int i = 0; i < mStones.Count; i++)
        {
            FormatStoneWashAddBuyOne(mStones[i]);
        }
    }

    // 良品根據類型
    public List<StoneValue> GetStoneByMinorType(int type)
    {
        // Stones whose item_id has no XmlFushi config are skipped instead of throwing.
        List<StoneValue> values = new List<StoneValue>();

        for (int i = 0; i < mStones.Count; i++)
        {
            XmlFushi fushi = XmlModel.Get<XmlFushi>(mStones[i].item_id);

            if (fushi == null)
                continue;

            if (fushi.minor_type == type)
            {
                values.Add(mStones[i]);
            }
        }
        return values;
    }

    // 陣法根據槽位
    public List<StoneValue> GetStoneByHPos(int hpos)
    {
        // The slot lives in suit here, not hpos; 0 means not worn.
        List<StoneValue> values = new List<StoneValue>();

        for (int i = 0; i < mStones.Count; i++)
        {
            if (mStones[i].suit == hpos)
            {
                values.Add(mStones[i]);
            }
        }
        return values;
    }

    //得到所有穿戴的良品
    public List<StoneValue> GetStoneAllSuit()
    {
        List<StoneValue> values = new List<StoneValue>();

        for (int i = 0; i < mStones.Count; i++)
        {
            if (mStones[i].suit > 0)
            {
                values.Add(mStones[i]);
            }
        }
        return values;
    }

    public StoneValue GetStoneByTID(int tid)
    {
        for (int i = 0; i < mStones.Count; i++)
        {
            if (mStones[i].etid == tid)
            {
                return mStones[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Copies a pushed stone into the stored one with the same etid and reformats it. The lineup
    /// cache is cleared whenever Equals reports the stored and pushed stones as different.
    /// </summary>
    public StoneValue UpdateStone(StoneValue value)
    {
        StoneValue stone = GetStoneByTID(value.etid);
        if (stone != null)
        {
            if (!stone.Equals(value))
            {
                HeroHelper.InvalidateLineupHeroAttrbuteCache();
            }

            stone.item_id = value.item_id;
            stone.level = value.level;
            stone.is_can = value.is_can;
            stone.num = value.num;
            stone.suit = value.suit;
            stone.wash_add = value.wash_add;
            stone.exp = value.exp;

            // The raw pushed wash_add was just copied in, so formatting it here applies the merge
            // and the scaling exactly once.
            FormatStoneWashAddBuyOne(stone);
        }

        return stone;
    }

    /// <summary>
    /// New stones are formatted right after being added, matching the load path.
    /// </summary>
    public void AddStone(StoneValue value)
    {
        if (value != null && mStones.IndexOf(value) == -1)
        {
            mStones.Add(value);
            FormatStoneWashAddBuyOne(value);
        }
    }

    /// <summary>
    /// Removes the first stone with this etid after setting its num to 0.
    /// </summary>
    public void RemoveStone(int tid)
    {
        for (int i = 0; i < mStones.Count; i++)
        {
            if (mStones[i].etid == tid)
            {
                mStones[i].num = 0;
                mStones.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveStone(StoneValue value)
    {
        if (value != null)
        {
            RemoveStone(value.etid);
        }
    }

    /// <summary>
    /// Merges wash_add entries with the same type by summing their values, keeping the first
    /// entry's cu. It then multiplies the first merged value by the stone's level and derives
    /// color.
    /// </summary>
    public void FormatStoneWashAddBuyOne(StoneValue stone)
    {
        List<TacticsAttributeValue> values = new List<TacticsAttributeValue>();

        // 格式化成HP MP
        // 克制武學系
        for (int i = 0; i < stone.wash_add.Length; i++)
        {
            // Scans the merged entries. A matching type adds to that entry; reaching the last
            // entry without a match appends a new one.
            if (values.Count > 0)
            {
                for (int j = 0; j < values.Count; j++)
                {
                    if (values[j].type == stone.wash_add[i].type)
                    {
                        values[j].value += stone.wash_add[i].value;
                        break;
                    }
                    else if (j == values.Count - 1)
                    {
                        TacticsAttributeValue item = new TacticsAttributeValue();
                        item.type = stone.wash_add[i].type;
                        item.value = stone.wash_add[i].value;
                        item.cu = stone.wash_add[i].cu;
                        values.Add(item);

                        break;
                    }
                }
            }
            else
            {
                TacticsAttributeValue item = new TacticsAttributeValue();
                item.type = stone.wash_add[i].type;
                item.value = stone.wash_add[i].value;
                item.cu = stone.wash_add[i].cu;
                values.Add(item);
            }
        }
        // The merged array replaces the stone's original wash_add.
        stone.wash_add = values.ToArray();
        // Only the first merged entry is scaled by level. An empty wash_add makes index 0 throw
        // here.
        stone.wash_add[0].value *= stone.level;
        // Example: raw types [A:2, B:3, A:4] at level 10 become [A:6, B:3], and A becomes 60.
        // Color is 2 because there are two entries. Level 30 or more gives 6, and five or more
        // entries gives 5.
        stone.color = stone.level >= 30 ? 6 : stone.wash_add.Length >= 5 ? 5 : stone.wash_add.Length;
    }

    #endregion

    #region 裝備圖鑑
    public List<CollectInfoVO> EquipCollect
    {
        get { return mEquipCollect; }
    }

    /// <summary>
    /// Equip collection entries with activate 1.
    /// </summary>
    public List<CollectInfoVO> GetEquipByActivate()
    {
        List<CollectInfoVO> values = new List<CollectInfoVO>();

        for (int i = 0; i < mEquipCollect.Count; i++)
        {
            if (mEquipCollect[i].activate == 1)
            {
                values.Add(mEquipCollect[i]);
            }
        }
        return values;
    }

    public CollectInfoVO GetEquipCollectByID(int id)
    {
        for (int i = 0; i < mEquipCollect.Count; i++)
        {
            if (mEquipCollect[i].id == id)
            {
                return mEquipCollect[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Copies activate and level into the stored entry with the same id. The lineup cache is
    /// cleared when either differs from the stored value.
    /// </summary>
    public CollectInfoVO UpdateEquipCollect(CollectInfoVO value)
    {
        CollectInfoVO api = GetEquipCollectByID(value.id);
        if (api != null)
        {
            if (api.activate != value.activate || api.level != value.level)
            {
                HeroHelper.InvalidateLineupHeroAttrbuteCache();
            }
            api.id = value.id;
            api.activate = value.activate;
            api.level = value.level;
        }

        return api;
    }

    /// <summary>
    /// Plain add with null and duplicate checks.
    /// </summary>
    public void AddEquipCollect(CollectInfoVO value)
    {
        if (value != null && mEquipCollect.IndexOf(value) == -1)
        {
            mEquipCollect.Add(value);
        }
    }

    public void AddEquipCollect(List<CollectInfoVO> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            AddEquipCollect(value[i]);
        }
    }

    /// <summary>
    /// Removes the first entry with this id.
    /// </summary>
    public void RemoveEquipCollect(int id)
    {
        for (int i = 0; i < mEquipCollect.Count; i++)
        {
            if (mEquipCollect[i].id == id)
            {
                mEquipCollect.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveEquipCollect(CollectInfoVO value)
    {
        if (value != null)
        {
            RemoveEquipCollect(value.id);
        }
    }

    public int GetEquipCountByID(int id, int etid)
    {
        int count = 0;
        for (int i = 0; i < mEquips.Count; i++)
        {
            if (mEquips[i].hero_id == 0 && mEquips[i].etid == etid)
            {
                count++;
            }
        }

        return count;
    }
    #endregion

    #region 寶物圖鑑
    public List<CollectInfoVO> TreasuresCollect
    {
        get { return mTreasuresCollect; }
    }

    /// <summary>
    /// Treasure collection entries with activate 1.
    /// </summary>
    public List<CollectInfoVO> GetTreasureByActivate()
    {
        List<CollectInfoVO> values = new List<CollectInfoVO>();

        for (int i = 0; i < mTreasuresCollect.Count; i++)
        {
            if (mTreasuresCollect[i].activate == 1)
            {
                values.Add(mTreasuresCollect[i]);
            }
        }
        return values;
    }

    public CollectInfoVO GetTreasuresCollectByID(int id)
    {
        for (int i = 0; i < mTreasuresCollect.Count; i++)
        {
            if (mTreasuresCollect[i].id == id)
            {
                return mTreasuresCollect[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same rule as UpdateEquipCollect, applied to the treasure collection.
    /// </summary>
    public CollectInfoVO UpdateTreasuresCollect(CollectInfoVO value)
    {
        CollectInfoVO api = GetTreasuresCollectByID(value.id);
        if (api != null)
        {
            if (api.activate != value.activate || api.level != value.level)
            {
                HeroHelper.InvalidateLineupHeroAttrbuteCache();
            }
            api.id = value.id;
            api.activate = value.activate;
            api.level = value.level;
        }

        return api;
    }

    public void AddTreasuresCollect(CollectInfoVO value)
    {
        if (value != null && mTreasuresCollect.IndexOf(value) == -1)
        {
            mTreasuresCollect.Add(value);
        }
    }

    public void AddTreasuresCollect(List<CollectInfoVO> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            AddTreasuresCollect(value[i]);
        }
    }

    public void RemoveTreasuresCollect(int id)
    {
        for (int i = 0; i < mTreasuresCollect.Count; i++)
        {
            if (mTreasuresCollect[i].id == id)
            {
                mTreasuresCollect.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveTreasuresCollect(CollectInfoVO value)
    {
        if (value != null)
        {
            RemoveTreasuresCollect(value.id);
        }
    }
    #endregion

    #region 裝備飾物圖鑑
    public List<CollectInfoVO> DressCollect
    {
        get { return mDressCollect; }
    }

    /// <summary>
    /// Dress collection entries with activate 1.
    /// </summary>
    public List<CollectInfoVO> GetDressByActivate()
    {
        List<CollectInfoVO> values = new List<CollectInfoVO>();

        for (int i = 0; i < mDressCollect.Count; i++)
        {
            if (mDressCollect[i].activate == 1)
            {
                values.Add(mDressCollect[i]);
            }
        }
        return values;
    }

    public CollectInfoVO GetDressCollectByID(int id)
    {
        for (int i = 0; i < mDressCollect.Count; i++)
        {
            if (mDressCollect[i].id == id)
            {
                return mDressCollect[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same rule as UpdateEquipCollect, applied to the dress collection.
    /// </summary>
    public CollectInfoVO UpdateDressCollect(CollectInfoVO value)
    {
        CollectInfoVO api = GetDressCollectByID(value.id);
        if (api != null)
        {
            if (api.activate != value.activate || api.level != value.level)
            {
                HeroHelper.InvalidateLineupHeroAttrbuteCache();
            }
            api.id = value.id;
            api.activate = value.activate;
            api.level = value.level;
        }

        return api;
    }

    public void AddDressCollect(CollectInfoVO value)
    {
        if (value != null && mDressCollect.IndexOf(value) == -1)
        {
            mDressCollect.Add(value);
        }
    }

    public void AddDressCollect(List<CollectInfoVO> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            AddDressCollect(value[i]);
        }
    }

    public void RemoveDressCollect(int id)
    {
        for (int i = 0; i < mDressCollect.Count; i++)
        {
            if (mDressCollect[i].id == id)
            {
                mDressCollect.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveDressCollect(CollectInfoVO value)
    {
        if (value != null)
        {
            RemoveDressCollect(value.id);
        }
    }
    #endregion

    #region 覺醒裝備
    public List<AwakeBagValue> AwakeEquips
    {
        get { return mAwakeEquips; }
    }

    /// <summary>
    /// These lookups search the list mAwakeEquips currently references, which GetAwakenListCallback
    /// may replace.
    /// </summary>
    public AwakeBagValue GetAwakeEquipByTID(int tid)
    {
        for (int i = 0; i < mAwakeEquips.Count; i++)
        {
            if (mAwakeEquips[i].etid == tid)
            {
                return mAwakeEquips[i];
            }
        }
        return null;
    }

    public AwakeBagValue GetAwakeEquipByID(int id)
    {
        for (int i = 0; i < mAwakeEquips.Count; i++)
        {
            if (mAwakeEquips[i].item_id == id)
            {
                return mAwakeEquips[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Copies only item_id and num; no cache or hint is touched.
    /// </summary>
    public AwakeBagValue UpdateAwakeEquip(AwakeBagValue value)
    {
        AwakeBagValue awakeBg = GetAwakeEquipByTID(value.etid);
        if (awakeBg != null)
        {
            awakeBg.item_id = value.item_id;
            awakeBg.num = value.num;
        }
        return awakeBg;
    }

    public void AddAwakeEquip(AwakeBagValue value)
    {
        if (value != null && mAwakeEquips.IndexOf(value) == -1)
        {
            mAwakeEquips.Add(value);
        }
    }

    public void AddAwakeEquip(List<AwakeBagValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            AddAwakeEquip(value[i]);
        }
    }

    /// <summary>
    /// Removes the first awake equip with this etid after setting its num to 0.
    /// </summary>
    public void RemoveAwakeEquip(int tid)
    {
        for (int i = 0; i < mAwakeEquips.Count; i++)
        {
            if (mAwakeEquips[i].etid == tid)
            {
                mAwakeEquips[i].num = 0;
                mAwakeEquips.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveAwakeEquip(AwakeBagValue value)
    {
        if (value != null)
        {
            RemoveAwakeEquip(value.etid);
        }
    }

    public void RemoveAwakeEquip(List<AwakeBagValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            RemoveAwakeEquip(value[i]);
        }
    }
    #endregion

    #region  更多活动
    /// <summary>
    /// The setter replaces the list reference, so a list read earlier through this property is no
    /// longer the model's list.
    /// </summary>
    public List<MoreActivityActiveValue> ActivityCollect
    {
        get { return mActivityCollect; }
        set { mActivityCollect = value; }
    }
    #endregion
    #region 寶物寶石

    public List<TreasureStoneValue> TreasureStones
    {
        get { return mTreasureStones; }
    }
    /// <summary>
    /// Returns the first treasure stone with this etid, or null.
    /// </summary>
    public TreasureStoneValue GetTreasureStoneByTID(int tid)
    {
        for (int i = 0; i < mTreasureStones.Count; i++)
        {
            if (mTreasureStones[i].etid == tid)
            {
                return mTreasureStones[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Moves a stone into or out of a treasure's listStone. The treasure is taken from the stored
    /// hpos, or from the pushed hpos when the stone was unslotted, so both setting and unsetting a
    /// stone find the treasure.
    /// </summary>
    public TreasureStoneValue UpdateTreasureStone(TreasureStoneValue value)
    {
        TreasureStoneValue bagValue = GetTreasureStoneByTID(value.etid);
        if (bagValue != null)
        {
            TreasureValue value1;
            if (bagValue.hpos == 0)
            {
                value1 = GetTreasureByTID(value.hpos);
            }
            else
            {
                value1 = GetTreasureByTID(bagValue.hpos);
            }
            bool oldHas = false;
            int oldIndex = 0;
            if (value1 != null)
            {
                // The stone's entry in listStone is found by its old position, and the last match
                // wins.
                for (int j = 0; j < value1.listStone.Count; j++)
                {
                    if (value1.listStone[j].position == bagValue.position)
                    {
                        oldHas = true;
                        oldIndex = j;
                    }
                }
            }
            // Fields are copied only after the old position has been searched for.
            bagValue.num = value.num;
            bagValue.hpos = value.hpos;
            bagValue.position = value.position;
            if (value1 != null)
            {
                // Example: a stone moving from hpos 0, position 0 to treasure T at position 2 is
                // added to T.listStone. A stone going from T position 2 back to position 0 is
                // removed at the index found above.
                if (!oldHas && bagValue.position > 0)
                {
                    value1.listStone.Add(bagValue);
                }
                else if (bagValue.position == 0 && oldHas)
                {
                    value1.listStone.RemoveAt(oldIndex);
                }
                // The cache of the hero holding the treasure is cleared. An unslotted treasure
                // resolves to no hero.
                HeroValue hero = GetHeroByHPos(value1.hpos);
                if (hero != null)
                {
                    HeroHelper.InvalidateAttributeCache(hero.htid);
                }
            }
        }
        return bagValue;
    }
    /// <summary>
    /// Applies the same relinking as the single-stone overload to each pushed stone in order.
    /// </summary>
    public void UpdateTreasureStone(List<TreasureStoneValue> value)
    {
        foreach (TreasureStoneValue value1 in value)
        {
            TreasureStoneValue bagValue = GetTreasureStoneByTID(value1.etid);
            if (bagValue != null)
            {
                TreasureValue value2;
                if (bagValue.hpos == 0)
                {
                    value2 = GetTreasureByTID(value1.hpos);
                }
                else
                {
                    value2 = GetTreasureByTID(bagValue.hpos);
                }
                bool oldHas = false;
                int oldIndex = 0;
                if (value2 != null)
                {
                    for (int j = 0; j < value2.listStone.Count; j++)
                    {
                        if (value2.listStone[j].position == bagValue.position)
                        {
                            oldHas = true;
                            oldIndex = j;
                        }
                    }
                }
                bagValue.num = value1.num;
                bagValue.hpos = value1.hpos;
                bagValue.position = value1.position;
                if (value2 != null)
                {
                    if (!oldHas && bagValue.position > 0)
                    {
                        value2.listStone.Add(bagValue);
                    }
                    else if (bagValue.position == 0 && oldHas)
                    {
                        value2.listStone.RemoveAt(oldIndex);
                    }
                    HeroValue hero = GetHeroByHPos(value2.hpos);
                    if (hero != null)
                    {
                        HeroHelper.InvalidateAttributeCache(hero.htid);
                    }
                }
            }
        }
    }
    /// <summary>
    /// The stone hint is rechecked even when the value was null or already present.
    /// </summary>
    public void AddTreasureStone(TreasureStoneValue value)
    {
        if (value != null && mTreasureStones.IndexOf(value) == -1)
        {
            mTreasureStones.Add(value);
        }
        NavigationHelper.CheckTreasureStone();
    }
    public void AddTreasureStone(List<TreasureStoneValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            AddTreasureStone(value[i]);
        }
    }
    /// <summary>
    /// Removes the first stone with this etid after zeroing its num. A match returns at once, so
    /// the hint check after the loop runs only when no stone matched.
    /// </summary>
    public void RemoveTreasureStone(int tid)
    {
        for (int i = 0; i < mTreasureStones.Count; i++)
        {
            if (mTreasureStones[i].etid == tid)
            {
                mTreasureStones[i].num = 0;
                mTreasureStones.RemoveAt(i);
                return;
            }
        }
        NavigationHelper.CheckTreasureStone();
    }
    public void RemoveTreasureStone(TreasureStoneValue value)
    {
        if (value != null)
        {
            RemoveTreasureStone(value.etid);
        }
    }
    public void RemoveTreasureStone(List<TreasureStoneValue> value)
    {
        for (int i = 0; i < value.Count; i++)
        {
            RemoveTreasureStone(value[i]);
        }
    }
    #endregion
    #region 图鉴经验收集
    public List<HandbookAttributesDataValue> HandbookAttributes
    {
        get { return mHandbookAttributes; }
    }
    #endregion

    //判断是否有空的右侧宝物栏
    public bool isHasLeisureTreasureStone()
    {
        // True when any treasure stone has hpos 0, meaning it is not set in a treasure.
        for (int i = 0; i < mTreasureStones.Count; i++)
        {
            if (mTreasureStones[i].hpos == 0)
            {
                return true;
            }
        }
        return false;
    }

    //宝物是否能镶嵌红点
    #region
    //宝物是否能镶嵌红点
    private bool mIsHasTreasureCanInsert;
    /// <summary>
    /// A plain flag that other code sets and reads; nothing in this class changes it.
    /// </summary>
    public bool isHasTreasureCanInsert
    {
        get
        {
            return mIsHasTreasureCanInsert;
        }
        set
        {
            mIsHasTreasureCanInsert = value;
        }
    }
    #endregion

    #region 英雄加锁
    /// <summary>
    /// Returns 1 if a MainRole or Lineup hero has this hero_id and 2 if a partner does. The partner
    /// scan runs second and wins, and 0 means neither.
    /// </summary>
    public int IsPartnerOrLineup(int id)
    {
        int type = 0;
        List<HeroValue> lineupHeros = GetLineupHeroes();
        List<HeroValue> partnerHeros = GetPartnerHeroes();
        foreach (HeroValue item in lineupHeros)
        {
            if (item.hero_id == id)
            {
                type = 1;
            }
        }
        foreach (HeroValue item in partnerHeros)
        {
            if (item.hero_id == id)
            {
                type = 2;
            }
        }
        return type;
    }
    #endregion

    #region 生成英雄初始鎖定狀態
    // 加鎖『1』 未加鎖『0』
    private void InitHeroLock()
    {
        // The key is the user id and server id joined by "_", so locks are kept separately for
        // each account on each server. InitUser has to have filled the user before the hero load
        // for the id to be set.
        string userid = GetUser().id + "_" + Config.ServerId;
        string clickid = PlayerPrefs.GetString(userid, string.Empty);
        if (clickid != string.Empty)
        {
            // The stored value is a "|"-separated list of htids, for example "12|37", which locks
            // the heroes with htid 12 and 37. An entry that is not an integer makes int.Parse
            // throw.
            string[] clickids = clickid.Split('|');
            if (clickids.Length > 0)
            {
                for (int i = 0; i < clickids.Length; i++)
                {
                    // Saved htids with no matching hero in mHeroes are ignored.
                    HeroValue value = GetHeroByTID(int.Parse(clickids[i]));
                    if (value != null)
                    {
                        value.isLock = 1;
                    }
                }
            }
        }
    }
    #endregion

    #region 是否有戰力比所選裝備戰力高的裝備
    /// <summary>
    /// Looks among unslotted equips of the given minor_type. With equipId 0 any such equip gives
    /// true; otherwise one whose config quality is above equipId's config quality is needed. For
    /// example, quality 5 against an equipped 4 gives true.
    /// </summary>
    public bool GetHigherQuality(int equipId, int minor_type)
    {
        bool heigher = false;
        //挑选出所有装备类型相应的装备 根据品质放在一个list中
        List<EquipValue> equipHighQuality = GetBackupEquips();
        int Count = equipHighQuality.Count;
        if (equipHighQuality != null && equipHighQuality.Count > 0)
        {
            for (int i = 0; i < Count; i++)
            {
                EquipValue equip = equipHighQuality[i];
                XmlItemArm meArm = XmlModel.Get<XmlItemArm>(equip.item_id);
                if (meArm.minor_type == minor_type)
                {
                    if (equipId == 0)
                    {
                        return true;
                    }
                    XmlItemArm arm = XmlModel.Get<XmlItemArm>(equipId);
                    if (meArm.quality > arm.quality)
                    {
                        return true;
                    }
                }
            }
        }
        return heigher;
    }
    /// <summary>
    /// GetBackupTreasures also returns the minor_type plus 3 items, but the exact minor_type test
    /// inside the loop leaves only items of the requested type. The result then follows the same
    /// rule as GetHigherQuality.
    /// </summary>
    public bool GetTreasureHigherQuality(int treasureId, int minor_type)
    {
        bool heigher = false;
        //挑选出所有装备类型相应的装备 根据品质放在一个list中
        List<TreasureValue> equipHighQuality = GetBackupTreasures(minor_type, 0);
        int Count = equipHighQuality.Count;
        if (equipHighQuality != null && equipHighQuality.Count > 0)
        {
            for (int i = 0; i < Count; i++)
            {
                TreasureValue equip = equipHighQuality[i];
                XmlItemTreasure meArm = XmlModel.Get<XmlItemTreasure>(equip.item_id);
                if (meArm.minor_type == minor_type)
                {
                    if (treasureId == 0)
                    {
                        return true;
                    }
                    XmlItemTreasure arm = XmlModel.Get<XmlItemTreasure>(treasureId);
                    if (meArm.quality > arm.quality)
                    {
                        return true;
                    }
                }
            }
        }
        return heigher;
    }
    #endregion

    #region 是否有衣裝在背包

    /// <summary>
    /// True only when at least one dress is held and none is worn. No dresses gives false, and one
    /// worn dress gives false.
    /// </summary>
    public bool IsCanEquipDress
    {
        get
        {
            List<EquipDressValue> values = EquipDresses;
            bool iE = values.Count > 0;
            // 存在衣服沒有穿
            if (values.Count > 0)
            {
                for (int i = 0; i < values.Count; i++)
                {
                    if (values[i].hpos > 0)
                    {
                        iE = false;
                        break;
                    }
                }
            }
            return iE;
        }
    }
    #endregion

    #region 選中的英雄信息
    private HeroValue mSelectedHero;
    /// <summary>
    /// A plain holder for the currently selected hero; nothing in this class reads or writes it.
    /// </summary>
    public HeroValue SelectedHero
    {
        get { return mSelectedHero; }
        set { mSelectedHero = value; }
    }
    #endregion

    #region 紅點提示

    // 判斷武將碎片召喚按鈕紅點提示
    public bool CheckTreasureFargmentCompose
    {
        // True as soon as one treasure in SnatchTreasureModel has every fragment with num above 0.
        // A treasure with an empty frag list also counts as complete, since 0 equals 0.
        get
        {
            bool id = false;

            SnatchTreasureModel model = ModelManager.GetModel<SnatchTreasureModel>();
            if (model != null && model.snatchTreasureValue != null)
            {
                // 判断一共多少种寶物
                for (int i = 0; i < model.snatchTreasureValue.fragment.Count; i++)
                {
                    int num = 0;
                    // 计算每种寶物目前已经有多少碎片
                    for (int j = 0; j < model.snatchTreasureValue.fragment[i].frag.Count; j++)
                    {
                        if (model.snatchTreasureValue.fragment[i].frag[j].num > 0)
                        {
                            num++;
                        }
                    }
                    // 如果当前已有碎片数量跟总共需要碎片数量相同
                    if (num == model.snatchTreasureValue.fragment[i].frag.Count)
                    {
                        return true;
                    }
                }
            }
            return id;
        }
    }
    #endregion

    #region 註冊數據
    /// <summary>
    /// mUser is created once in the constructor and filled in place by InitUser.
    /// </summary>
    private UserValue mUser;
    // 英雄
    private List<HeroValue> mHeroes;
    private List<HeroDebrisValue> mHeroDebris;
    private List<EquipValue> mEquips;
    private List<EquipFragmentValue> mEquipFragments;
    private List<EquipDressValue> mEquipDresses;
    private List<DirectValue> mDirect;
    private List<TreasureValue> mTreasures;
    private List<GenuineValue> mGenuines;
    private List<DaoHengHeroValue> mDaohengHeroes;
    private List<TacticsValue> mTactics;
    private List<TacticsFragmentValue> mTacticsFragments;
    private List<StoneValue> mStones;
    private List<CollectInfoVO> mEquipCollect;
    private List<CollectInfoVO> mTreasuresCollect;
    private List<CollectInfoVO> mDressCollect;
    private List<AwakeBagValue> mAwakeEquips;
    private List<MoreActivityActiveValue> mActivityCollect;
    private List<TreasureStoneValue> mTreasureStones;
    private List<HandbookAttributesDataValue> mHandbookAttributes;
    /// <summary>
    /// The number of load replies that DoInitializeData expects before Complete.
    /// </summary>
    private int mRequestCount;
    /// <summary>
    /// Incremented only by CheckStatus and compared against mRequestCount.
    /// </summary>
    private int mResponseCount;

    /// <summary>
    /// The socket manager captured in the constructor; it is used to register handlers and to send
    /// every request.
    /// </summary>
    private SocketManager mSocketManager;

    #endregion
}
