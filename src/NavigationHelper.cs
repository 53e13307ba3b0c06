/*
 * Sets "new" and "attention" markers for heroes, equipment, bag items, treasures, tactics and
 * collections, using the records in GlobalModel and the config records from XmlModel.Get. Each
 * single-value check compares a quality or count against its config record. If the test passes, it
 * marks the record and raises a named CityModel flag ("Hero", "Equip", "Bag", "Tactics" or
 * "Training") through UpdateFlag or the separate UpdateNewFlag channel. The parameterless
 * overloads run the same test over a whole GlobalModel list. The Remove methods clear the
 * per-record markers only, and HasFlag, HasNewFlag, RemoveFlag and RemoveNew read or reset a
 * CityModel flag by name. Every Check method except CheckTreasureStone only ever sets flags to
 * true, so a raised flag stays up until RemoveFlag or RemoveNew lowers it.
 */
using System;
using System.Collections.Generic;

public class NavigationHelper
{
	// 検出武将
	public static void CheckHero(HeroValue value)
	{
		// If there is no config record for the hero id, the hero is left unmarked. Only quality 4
		// and above counts, so a quality-3 hero gets no isNew.
		XmlHero hero = XmlModel.Get<XmlHero>(value.hero_id);
		if (hero != null && hero.quality > 3)
		{
			value.isNew = true;

			// This writes the "Hero" new-flag, which HasNewFlag reads. It is kept apart from the
			// "Hero" flag that the revive, dress and shard checks raise through UpdateFlag.
			CityModel model = ModelManager.GetModel<CityModel>();
			model.UpdateNewFlag("Hero", true);
		}
	}

	// 検出武将が復活できるかどうか
	public static void CheckHeroRelive(HeroValue value)
	{
		// HeroHelper.GetRevivable makes the decision. A false result leaves isRevivable untouched,
		// so a true set earlier stays until RemoveHeroRelive clears it.
		bool relive = HeroHelper.GetRevivable(value);
		if (relive)
		{
			value.isRevivable = true;

			CityModel model = ModelManager.GetModel<CityModel>();
			model.UpdateFlag("Hero", true);
		}
	}

	// 検出武将が復活できるかどうか
	public static void CheckHeroRelive()
	{
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
		List<HeroValue> heroes = model.Heroes;

		// There is no early exit, so every revivable hero in GlobalModel gets isRevivable set, not
		// just the first.
		for (int i = 0; i < heroes.Count; ++i)
		{
			CheckHeroRelive(heroes[i]);
		}
	}

	// 検出装備可能な精装備
	public static void CheckHeroDress()
	{
		GlobalModel model = ModelManager.GetModel<GlobalModel>();

		// When IsCanEquipDress is false, the existing flag is left as it is.
		if (model.IsCanEquipDress)
		{
			CityModel city = ModelManager.GetModel<CityModel>();
			city.UpdateFlag("Hero", true);
		}
	}

	// 武将名前クリアマイナス
	public static void RemoveHeroNew()
	{
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
		List<HeroValue> heroes = model.Heroes;

		// Only the per-hero isNew markers are cleared. The CityModel "Hero" new-flag needs a
		// separate RemoveNew("Hero").
		for (int i = 0; i < heroes.Count; ++i)
		{
			heroes[i].isNew = false;
		}
	}

	// 消武将復活フラグ
	public static void RemoveHeroRelive()
	{
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
		List<HeroValue> heroes = model.Heroes;

		// Only the per-hero markers are cleared. The CityModel "Hero" flag needs a separate
		// RemoveFlag("Hero").
		for (int i = 0; i < heroes.Count; ++i)
		{
			heroes[i].isRevivable = false;
		}
	}

	// 新武将欠か検出
	public static void CheckHeroDebris(HeroDebrisValue value)
	{
		XmlHerosDebris herosDebris = XmlModel.Get<XmlHerosDebris>(value.id);
		if (herosDebris != null)
		{
			// The flag rises when the held shards reach compose_num. For example, 30 shards
			// against compose_num 30 raise "Hero", and 29 do not. Ids with no config record are
			// ignored.
			if (value.num >= herosDebris.compose_num)
			{
				CityModel model = ModelManager.GetModel<CityModel>();
				model.UpdateFlag("Hero", true);
			}
		}
	}

	// 新武将欠か検出
	public static void CheckHeroDebris()
	{
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
		List<HeroDebrisValue> heroDebris = model.HeroDebris;

		// The loop stops at the first composable shard stack, because raising the flag once is
		// enough.
		for (int i = 0; i < heroDebris.Count; ++i)
		{
			XmlHerosDebris herosDebris = XmlModel.Get<XmlHerosDebris>(heroDebris[i].id);
			if (herosDebris != null)
			{
				if (heroDebris[i].num >= herosDebris.compose_num)
				{
					CityModel city = ModelManager.GetModel<CityModel>();
					city.UpdateFlag("Hero", true);
					break;
				}
			}
		}
	}

	// 新装備か検出
	public static void CheckEquip(EquipValue value)
	{
		// This uses the same above-3 quality rule as CheckHero, but writes the "Equip" new-flag.
		XmlItemArm arm = XmlModel.Get<XmlItemArm>(value.item_id);
		if (arm != null)
		{
			if (arm.quality > 3)
			{
				value.isNew = true;

				CityModel model = ModelManager.GetModel<CityModel>();
				model.UpdateNewFlag("Equip", true);
			}
		}
	}

	// 新装備断片か検出
	public static void CheckEquipFragment(EquipFragmentValue value)
	{
		XmlItemFragment fragment = XmlModel.Get<XmlItemFragment>(value.item_id);
		if (fragment != null)
		{
			// The check passes once the held pieces reach need_part. For example, 10 pieces
			// against need_part 10 raise "Equip".
			if (value.num >= fragment.need_part)
			{
				CityModel model = ModelManager.GetModel<CityModel>();
				model.UpdateFlag("Equip", true);
			}
		}
	}

	// 新装備断片か検出
	public static void CheckEquipFragment()
	{
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
		List<EquipFragmentValue> equipFragments = model.EquipFragments;

		// The loop stops at the first fragment stack that has enough pieces.
		for (int i = 0; i < equipFragments.Count; ++i)
		{
			XmlItemFragment fragment = XmlModel.Get<XmlItemFragment>(equipFragments[i].item_id);
			if (fragment != null)
			{
				if (equipFragments[i].num >= fragment.need_part)
				{
					CityModel city = ModelManager.GetModel<CityModel>();
					city.UpdateFlag("Equip", true);
					break;
				}
			}
		}
	}

	// 新装備名前クリアマイナス
	public static void RemoveEquipNew()
	{
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
		List<EquipValue> equips = model.Equips;

		// The CityModel "Equip" new-flag is left for RemoveNew("Equip") to clear.
		for (int i = 0; i < equips.Count; ++i)
		{
			equips[i].isNew = false;
		}
	}

	// プロップかどうか検出
	public static void CheckDirect(DirectValue value)
	{
		// Every item passed in is marked new, with no config lookup or quality test.
		value.isNew = true;

		CityModel model = ModelManager.GetModel<CityModel>();
		model.UpdateNewFlag("Bag", true);
	}


	// 武将再生が使用されると、ハートの信物の再生ハイライト
	public static void CheckDirectRelive(DirectValue value)
	{
		// Only this one item id triggers a full revive rescan of all heroes. Any other id does
		// nothing.
		if (value.item_id == 12071)
		{
			CheckHeroRelive();
		}
	}

	public static void RemoveDirectNew()
	{
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
		List<DirectValue> directs = model.Direct;

		// This clears only the per-item markers. The "Bag" new-flag is shared with CheckTreasure
		// and is reset through RemoveNew("Bag").
		for (int i = 0; i < directs.Count; ++i)
		{
			directs[i].isNew = false;
		}
	}

	// 新信物か検出
	public static void CheckTreasure(TreasureValue value)
	{
		// Treasures above quality 3 write the "Bag" new-flag, the same one CheckDirect raises.
		XmlItemTreasure treasure = XmlModel.Get<XmlItemTreasure>(value.item_id);
		if (treasure != null)
		{
			if (treasure.quality > 3)
			{
				value.isNew = true;

				CityModel model = ModelManager.GetModel<CityModel>();
				model.UpdateNewFlag("Bag", true);
			}
		}
	}

	// 新信物名前クリアマイナス
	public static void RemoveTreasureNew()
	{
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
		List<TreasureValue> treasures = model.Treasures;

		for (int i = 0; i < treasures.Count; ++i)
		{
			treasures[i].isNew = false;
		}
	}

	// 検出戦術断片
	public static void CheckTactics(TacticsFragmentValue value)
	{
		GlobalModel model = ModelManager.GetModel<GlobalModel>();

		// If the open-condition record exists and the user level is below open_point, nothing is
		// checked (level 19 against open_point 20 returns early). If the record is missing, the
		// check runs.
		XmlOpenConditions conditions = XmlModel.Get<XmlOpenConditions>("Tactics");
		if (conditions != null)
		{		
			if (model.User.level < conditions.open_point)
				return;
		}

		List<TacticsValue> tacticses = model.Tactics;

		// The loop finds the first tactic whose formation uses this fragment. The break below ends
		// the search at that match whether or not the flag was raised.
		for (int i = 0; i < tacticses.Count; ++i)
		{
			XmlFormation formation = XmlModel.Get<XmlFormation>(tacticses[i].fid);
			if (formation.fragment_id == value.item_id)
			{
				// Fragments are compared against fragment_nums only while combine is 0.
				if (tacticses[i].combine == 0)
				{
					if (value.num >= formation.fragment_nums)
					{
						CityModel model1 = ModelManager.GetModel<CityModel>();
						model1.UpdateFlag("Tactics", true);
					}
				}

				break;
			}
		}
	}

	public static void CheckTactics()
	{
		GlobalModel model = ModelManager.GetModel<GlobalModel>();

		XmlOpenConditions conditions = XmlModel.Get<XmlOpenConditions>("Tactics");
		if (conditions != null)
		{		
			if (model.User.level < conditions.open_point)
				return;
		}
	
		List<TacticsValue> tacticses = model.Tactics;

		// Unlike the single-fragment overload, this loops over every tactic without breaking. The
		// fragment is looked up in the player's holdings, and a null result means none are held.
		for (int i = 0; i < tacticses.Count; ++i)
		{
			XmlFormation formation = XmlModel.Get<XmlFormation>(tacticses[i].fid);
			TacticsFragmentValue tacticsFragment = model.GetTacticsFragmentByID(formation.fragment_id);
			if (tacticsFragment != null)
			{
				if (tacticses[i].combine == 0)
				{
					if (tacticsFragment.num >= formation.fragment_nums)
					{
						CityModel model1 = ModelManager.GetModel<CityModel>();
						model1.UpdateFlag("Tactics", true);
					}
				}
			}
		}
	}
	/// <summary>
	/// コレクション 検出
	/// </summary>
	/// <param name="value"></param>
	public static void CheckCollect(DirectValue value)
	{
		if (value == null) return;

		// Only this one item id is handled. Null or any other id returns before any model is read.
		if (value.item_id != 12093) return;

		GlobalModel model = ModelManager.GetModel<GlobalModel>();

		// There are three independent sections (hero, equip and treasure collections), each with
		// its own open condition and minimum item count, and all raise "Training". Unlike the
		// level gates elsewhere in this class, a missing condition record skips that section.
		XmlOpenConditions conditions = XmlModel.Get<XmlOpenConditions>("HeroCollect");
		if (conditions != null)
		{
			if (model.User.level >= conditions.open_point && value.num >= 10)
			{
				List<DaoHengHeroValue> listHeroes = model.DaohengHeroes;

				for (int i = 0; i < listHeroes.Count; ++i)
				{
					// A hero counts when is_have is 1 and activate is anything other than 1.
					if (listHeroes[i].is_have == 1 && listHeroes[i].activate != 1)
					{
						CityModel model1 = ModelManager.GetModel<CityModel>();
						model1.UpdateFlag("Training", true);
						break;
					}
				}
			}
		}

		conditions = XmlModel.Get<XmlOpenConditions>("EquipCollect");
		if (conditions != null)
		{
			if (model.User.level >= conditions.open_point && value.num >= 8)
			{
				List<CollectInfoVO> listequips = model.EquipCollect;
				for (int i = 0; i < listequips.Count; ++i)
				{
					// An entry counts when either activate or redDot is 1.
					if (listequips[i].activate == 1 || listequips[i].redDot == 1)
					{
						CityModel model1 = ModelManager.GetModel<CityModel>();
						model1.UpdateFlag("Training", true);
						break;
					}
				}
			}
		}

		conditions = XmlModel.Get<XmlOpenConditions>("TreasureCollect");
		if (conditions != null)
		{
			if (model.User.level >= conditions.open_point && value.num >= 115)
			{
				List<CollectInfoVO> listTreasures = model.TreasuresCollect;

				for (int i = 0; i < listTreasures.Count; ++i)
				{
					if (listTreasures[i].activate == 1 || listTreasures[i].redDot == 1)
					{
						CityModel model1 = ModelManager.GetModel<CityModel>();
						model1.UpdateFlag("Training", true);

						break;
					}
				}
			}
		}
	}

	public static void CheckTreasureStone()
	{
		GlobalModel model = ModelManager.GetModel<GlobalModel>();

		// If the user is below the level gate, this returns before anything is written, so both
		// the "Bag" flag and isHasTreasureCanInsert keep their old values.
		XmlOpenConditions conditions = XmlModel.Get<XmlOpenConditions>("TreasureStone");
		if (conditions != null)
		{		
			if (model.User.level < conditions.open_point)
				return;
		}
		
		List<TreasureValue> treasures = model.Treasures;
		
		bool hasBlankHole = false;

		// This is computed once before the loop. When it is false, no treasure can qualify, so the
		// result is false and the flag is lowered.
		bool isHasLeisureTreasureStone = model.isHasLeisureTreasureStone();

		for (int i = 0; i < treasures.Count; ++i)
		{
			XmlItemTreasure xit = XmlModel.Get<XmlItemTreasure>(treasures[i].item_id);
			// Only quality 4 and above with minor_type 5 or 6 are checked for empty sockets.
			if (xit.quality >= 4 && (xit.minor_type == 5 || xit.minor_type == 6))
			{
				if (isHasLeisureTreasureStone)
				{
					// A treasure holding fewer stones than its open socket count has an empty
					// socket. For example, 1 stone with 2 open sockets counts.
					if (treasures[i].listStone.Count < TreasureStoneHelper.openCount(treasures[i]))
					{
						hasBlankHole = true;
						break;
					}
				}
			}
		}
		
		// Unlike the other checks, this writes "Bag" in both directions, so a false result lowers
		// the flag.
		CityModel model1 = ModelManager.GetModel<CityModel>();
		if (hasBlankHole)
		{
			model1.UpdateFlag("Bag", true);
		}
		else
		{
			model1.UpdateFlag("Bag", false);
		}

		// The same result is mirrored on GlobalModel for callers that read it there.
		model.isHasTreasureCanInsert = hasBlankHole;
	}

	public static bool HasFlag(string name)
	{
		CityModel model = ModelManager.GetModel<CityModel>();
		// This reads the UpdateFlag channel, not the new-flag channel.
		return model.GetFlag(name);
	}

	public static bool HasNewFlag(string name)
	{
		CityModel model = ModelManager.GetModel<CityModel>();
		// This reads the channel written by UpdateNewFlag.
		return model.GetNewFlag(name);
	}

	public static void RemoveFlag(string name)
	{
		CityModel model = ModelManager.GetModel<CityModel>();
		model.UpdateFlag(name, false);
	}

	public static void RemoveNew(string name)
	{
		CityModel model = ModelManager.GetModel<CityModel>();
		model.UpdateNewFlag(name, false);
	}

}
