/*
 * Requests another player's formation, collection, tactics and stones over the socket, and turns
 * the stored formation reply into display collections. Each Do method pushes a message with the
 * same two numbers as a callback registered in the constructor. The formation callback stores its
 * reply in checkFormationValue, attaches stones to treasures and notifies observers; the other
 * three callbacks only parse their reply and pass it to observers. Most query methods read
 * checkFormationValue, so they need that callback to have run first. GetLineupHeroes sets
 * selectHero, which later methods read, and each Init method builds the slots that its matching
 * Get method fills.
 */
using System;
using System.Collections.Generic;
using LitJson;
using CellDataEnum;

public class CheckFormationModel : Model {
	/// <summary>
	/// GetLineupHeroes unlocks a feature slot only when both the first upform hero's level and the
	/// current user's level reach its threshold.
	/// </summary>
	public const int lockTacticsLevel = 65;
	public const int lockStoneLevel = 55;
	public const int lockCollectionLevel = 38;
	
	/// <summary>
	/// Stays null until the formation callback succeeds, and each later reply replaces it; the
	/// query methods dereference it without a check.
	/// </summary>
	public CheckFormationValue checkFormationValue = null;
	/// <summary>
	/// Set by GetLineupHeroes to the first upform entry and changed by UpdateSelected;
	/// GetHeroUnion, GetNowLineUpHeroGenuineData and GetCheckHeroValue read it.
	/// </summary>
	public FormationItemValue selectHero;

	private SocketManager mSocketManager;

	/// <summary>
	/// Rebuilt on each GetLineupHeroes call: hero items sorted by hpos, followed by three feature
	/// slots.
	/// </summary>
	private ListCollection mLineupHeroCollection = null;
	private ListCollection mPartnerHeroCollection = null;
	private ListCollection mExtraPartnerHeroCollection = null;
	private ListCollection mPartnerUnionCollection = null;
	private ListCollection mHeroGenuineCollection = null;
	private ListCollection othersCollectionCollection = null;
	
	/// <summary>
	/// One shared list that GetPartnerAttribute clears and refills, so a list returned earlier
	/// changes on the next call.
	/// </summary>
	public List<HeroValue> mListPartnerAttribute;
	
	public CheckFormationModel() {
		mSocketManager = SocketManager.GetInstance();
		mListPartnerAttribute = new List<HeroValue>();
		
		// Each message pair registered here matches a PushMessage pair in the Do methods at the
		// end of the class.
		mSocketManager.RegisterCallback(2, 11,
		                           	CheckOthersFormationCallback, true);
		
		mSocketManager.RegisterCallback(36, 6,
		                           	CheckOthersCollectionCallback, true);
		
		mSocketManager.RegisterCallback(31, 11,
		                              	CheckOthersTacticsCallback, true);
		
		mSocketManager.RegisterCallback(31, 12,
		                             	CheckOthersStoneCallback, true);
	}
	
	// -------------------------------------------------------------------
	public static int HPosCompare(object itemA, object itemB) {
		// Sorts ascending by hpos. An item that is not a FormationItemValue becomes null under
		// "as" and throws when hpos is read.
		FormationItemValue itemValueA = itemA as FormationItemValue;
		FormationItemValue itemValueB = itemB as FormationItemValue;
		
		return itemValueA.hpos.CompareTo(itemValueB.hpos);
	}

	#region callback
	
	private void CheckOthersFormationCallback(ASObject response, ASObject request) {
		bool isValid = ActionResult.Check(response["actionResult"], true);

		if (isValid) {
			// InsertTreasureStone runs before the notification, so observers see stones already
			// attached to their treasures.
			checkFormationValue = ObjectHelper.Get<CheckFormationValue>(response);
			InsertTreasureStone();
			NotifyAnObserver("CheckOthersFormationSucceed", null);
		}
	}
	
	private void CheckOthersCollectionCallback(ASObject response, ASObject request) {
		bool isValid = ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL);

		if (isValid) {
			// Parsed from the "data" sub-object and not stored; only observers receive it.
			CheckFormationCollectionValue checkCollectionValue = ObjectHelper.Get<CheckFormationCollectionValue>(response["data"]);
			NotifyAnObserver("CheckOthersFormationCollectionSucceed", checkCollectionValue);
		}
	}
	
	private void CheckOthersTacticsCallback(ASObject response, ASObject request) {
		bool isValid = ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL);
		
		if (isValid) {
			List<TacticsValue> tacticsValues = ObjectHelper.Get<List<TacticsValue>>(response["formList"]);

			// An empty list shows an alert and sends no notification.
			if (tacticsValues.Count <= 0) {
				LabelAlert.Show("該玩家沒有出戰陣法");
				return;
			}
			
			// Only the first entry with is_on == 1 is sent. If none has it, nothing is sent and no
			// alert is shown.
			for (int i = 0; i < tacticsValues.Count; i++) {
				if (tacticsValues[i].is_on == 1) {
					NotifyAnObserver("CheckOthersTacticsSucceed", tacticsValues[i]);
					break;
				}
			}		
		}
	}
	
	private void CheckOthersStoneCallback(ASObject response, ASObject request) {
		bool isValid = ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL);

		if (isValid) {
			// The whole list goes to observers without filtering.
			List<StoneValue> stoneValues = ObjectHelper.Get<List<StoneValue>>(response["stoneList"]);
			
			NotifyAnObserver("CheckOthersStoneSucceed", stoneValues);
		}
	}
	#endregion


	// -------------------------------------------------------------------
	public HeroValue MainHero() {
		// Treats upform[0] as the main hero; an empty upform throws here.
		return checkFormationValue.upform[0];
	}
	
	public List<HeroValue> GetLineupHeroesByList() {
		List<HeroValue> result = new List<HeroValue>();
		for (int i = 0; i < checkFormationValue.upform.Count; i++) {
			// Keeps entries whose is_on is 1 or 2, in upform order.
			if (checkFormationValue.upform[i].is_on == 1 || checkFormationValue.upform[i].is_on == 2) {
				result.Add(checkFormationValue.upform[i]);
			}
		}
		
		return result;
	}
	
	// 上陣武將(包含出戰月仙)
	public ListCollection GetLineupHeroes() {
		// The old collection is cleared before the reference is replaced.
		if (mLineupHeroCollection != null) {
			mLineupHeroCollection.Clear();
			mLineupHeroCollection = null;
		}
		List<HeroValue> onHeroes = checkFormationValue.upform;
		mLineupHeroCollection = new ListCollection();
		
		for (int i = 0; i < onHeroes.Count; i++) {
			FormationItemValue itemValue = new FormationItemValue();
			itemValue.hero = onHeroes[i];
			
			itemValue.hpos = onHeroes[i].hpos;
			mLineupHeroCollection.Add(itemValue);
			
			// 預設選中主角
			if (i == 0) {
				// The first upform entry is chosen before sorting, so the selection stays with
				// that hero wherever the sort moves it.
				itemValue.isSelected = true;
				selectHero = itemValue;
			}
		}
		// 重新排序
		mLineupHeroCollection.Sort(HPosCompare);
		
		// 解鎖排序用
		for (int i = 0; i < 3; i++) {
			// Slot 0 is tactics, slot 1 stone and slot 2 collection. For example, main hero level
			// 60 and user level 70 gives a locked tactics slot (60 < 65) and unlocked stone and
			// collection slots.
			FormationItemValue itemValue = new FormationItemValue();
			
			if (i == 0) {
				if (onHeroes[0].hero_level < lockTacticsLevel || GlobalModel.GetUser().level < lockTacticsLevel) {
					itemValue.isLockTactics = true;
				} else {
					itemValue.isLockTactics = false;
				}
				itemValue.isTactics = true;
			} else if (i == 1) {
				if (onHeroes[0].hero_level < lockStoneLevel || GlobalModel.GetUser().level < lockStoneLevel) {
					itemValue.isLockStone = true;
				} else {
					itemValue.isLockStone = false;
				}
				itemValue.isStone = true;
			} else if(i == 2 ){
				if(onHeroes[0].hero_level < lockCollectionLevel || GlobalModel.GetUser().level < lockCollectionLevel){
					itemValue.isLockCollection = true;
				} else {
					itemValue.isLockCollection = false;
				}
				itemValue.isCollection = true;
			}
			
			mLineupHeroCollection.Add(itemValue);
		}
		
		return mLineupHeroCollection;
	}
	
	/// <summary>
	/// Builds one string of color-tagged union names for selectHero. The main hero (hpos 1) uses
	/// GetHeroUnions, which includes the new unions. Any other hero uses only union_id_group and is
	/// colored by whether the server's union_info lists each id.
	/// </summary>
	public string GetHeroUnion() {
		string result = string.Empty;
		XmlHero element = XmlModel.Get<XmlHero>(selectHero.hero.hero_id);
		string[] unionStrings = element.union_id_group.Split(',');
		
		if(selectHero.hero.hpos == 1) {//主角 = 1
			List<UnionValue> mainGroupList = GetHeroUnions(selectHero.hero);
			// Marks a union active when the matching heroinfo entry's union_info contains its id;
			// entries already active stay active.
			for(int j = 0; j < checkFormationValue.heroinfo.Count; j++) {
				if(checkFormationValue.heroinfo[j].hero_id == selectHero.hero.hero_id) {
					for(int i = 0; i < mainGroupList.Count; i++) {
						for(int k = 0; k < checkFormationValue.heroinfo[j].union_info.Count; k++) {
							if(checkFormationValue.heroinfo[j].union_info[k] == mainGroupList[i].id && !mainGroupList[i].isActive) {
								mainGroupList[i].isActive = true;
							}
						}
					}
				}
			}
			List<UnionValue> mainDisplayData;
			// With more than six unions, entry i-6 pairs with entry i. The later one is shown only
			// when it has no lock message and the earlier one is inactive. For example, 9 unions
			// give 3 shown entries, taken from the pairs 0/6, 1/7 and 2/8.
			if(mainGroupList.Count <= 6) {
				mainDisplayData = mainGroupList;
			} else {
				mainDisplayData = new List<UnionValue>();
				for(int i = 6; i < mainGroupList.Count; i++) {
					UnionValue tempUnion = mainGroupList[i - 6];
					if(string.IsNullOrEmpty(mainGroupList[i].msg) && !tempUnion.isActive) {
						mainDisplayData.Add(mainGroupList[i]);
					} else {
						mainDisplayData.Add(tempUnion);
					}
				}
			}
			for (int i = 0; i < mainDisplayData.Count; i++) {
				XmlUnion unionEle = XmlModel.Get<XmlUnion>(mainDisplayData[i].id);
				string color = string.Empty;
				// Yellow marks an active union, gray an inactive one.
				color = mainDisplayData[i].isActive ? ColorConfig.YellowString : ColorConfig.GrayString2;
				result += color + unionEle.name + " ";
			}
		} else {
			for (int i = 0; i < unionStrings.Length; i++) {
				string actString = string.Empty;
				// Ids that do not resolve to an XmlUnion add nothing to the result.
				XmlUnion union = XmlModel.Get<XmlUnion>(unionStrings[i]);
				if(union != null) {
					for(int j = 0; j < checkFormationValue.heroinfo.Count; j++) {
						if(checkFormationValue.heroinfo[j].hero_id == selectHero.hero.hero_id) {
							if(checkFormationValue.heroinfo[j].union_info != null) {
								for(int k = 0; k < checkFormationValue.heroinfo[j].union_info.Count; k++) {
									// Compared as strings, because unionStrings holds the raw text
									// from the XML field.
									if(unionStrings[i] == checkFormationValue.heroinfo[j].union_info[k].ToString()) {
										actString = ColorConfig.YellowString + union.name + "[-]";
									}
								}
							}
						}
					}
					// A union that no heroinfo entry lists is written in gray.
					result += actString == string.Empty ? ColorConfig.GrayString2 + union.name + "[-]" + " " : actString + " ";
				}
			}
		}
		
		return result;
	}

	// 出戰物件更新
	public void UpdateSelected(FormationItemValue value) {
		// Passing the item that is already selected does nothing. Otherwise both the old item and
		// the new item get UpdateItem calls so the list redraws them; a null value throws at the
		// next assignment.
		if(selectHero != value) {
			if (selectHero != null) {
				selectHero.isSelected = false;
				mLineupHeroCollection.UpdateItem(selectHero);
			}
			selectHero = value;
			selectHero.isSelected = true;
			mLineupHeroCollection.UpdateItem(selectHero);
		}
	}

	// 返回指定武將身上神器List
	public List<EquipValue> GetEquipsByHPos(int hpos) {
		List<EquipValue> equips = new List<EquipValue>();
		// An hpos of 0 or less returns an empty list.
		if (hpos > 0) {
			for (int i = 0; i < checkFormationValue.item.Count; i++) {
				if (checkFormationValue.item[i].hpos == hpos) {
					equips.Add(checkFormationValue.item[i]);
				}
			}
		}
		
		return equips;
	}
	// 返回指定武將身上法寶列表
	public List<TreasureValue> GetTreasuresByHPos(int hpos) {
		// Same hpos filter as GetEquipsByHPos, applied to the treasure list.
		List<TreasureValue> treasures = new List<TreasureValue>();
		if (hpos > 0) {
			for (int i = 0; i < checkFormationValue.treasure.Count; i++) {
				if (checkFormationValue.treasure[i].hpos == hpos) {
					treasures.Add(checkFormationValue.treasure[i]);
				}
			}
		}
		
		return treasures;
	}
	
	// 回傳武將真氣
	public List<GenuineValue> GetGenuinesByHPos(int hpos) {
		// Same hpos filter, applied to the energy list.
		List<GenuineValue> genuines = new List<GenuineValue>();
		if (hpos > 0) {
			for (int i = 0; i < checkFormationValue.energy.Count; i++) {
				if (checkFormationValue.energy[i].hpos == hpos) {
					genuines.Add(checkFormationValue.energy[i]);
				}
			}
		}
		return genuines;
	}

	//--------------------------------------------------------------------
	
	public void InitGenuineItemData() {
		// Creates eight slots with hpos 1 to 8; a slot is locked when its index is at least the
		// count OpenGenuineCount gives for the main hero's level.
		int level = OpenGenuineCount(MainHero().hero_level);
		mHeroGenuineCollection = new ListCollection();
		
		for(int i = 0; i < 8; i++) {
			FormationGenuineItemValue itemValue = new FormationGenuineItemValue();
			itemValue.hpos = i + 1;
			// Each branch of this chain gives 100, so every slot gets lockLevel 100.
			itemValue.lockLevel = i == 0 ? 100 : i == 1 ? 100 : i == 2 ? 100 : i == 3 ? 100 : i == 4 ? 100 : i == 5 ? 100 : i == 6 ? 100 : 100;
			if(i >= level) {
				itemValue.isLock = true;
			}
			itemValue.isEmpty = false;
			mHeroGenuineCollection.Add(itemValue);
		}
	}
	// 列出出戰武將身上真氣
	public ListCollection GetNowLineUpHeroGenuineData() {
		// Requires InitGenuineItemData to have run and selectHero to be set.
		List<GenuineValue> genuines = GetGenuinesByHPos(selectHero.hpos);
		
		for (int i = 0; i < genuines.Count; i++) {
			// A genuine's position is 1-based, so position 3 fills slot index 2; a position
			// outside 1 to 8 throws.
			FormationGenuineItemValue itemValue = (FormationGenuineItemValue)mHeroGenuineCollection[genuines[i].position - 1];
			itemValue.genuine = genuines[i];
			mHeroGenuineCollection.UpdateItem(itemValue);
		}
		
		return mHeroGenuineCollection;
	}
	
	//--------------------------------------------------------------------
	
	// 候選武將(不包含出戰月仙)
	public List<HeroValue> GetPartnerHeroes() {
		List<HeroValue> partnerHeroes = new List<HeroValue>();
		for (int i = 0; i < checkFormationValue.parner.Count; i++) {
			// Only entries with is_on == 4 count as candidates.
			if (checkFormationValue.parner[i].is_on == 4) {
				partnerHeroes.Add(checkFormationValue.parner[i]);
			}
		}
		return partnerHeroes;
	}

	// 出戰武將的夥伴
	public ListCollection GetLineUpHerosPartnerData() {
		// For each lineup hero except upform[0], builds an item with its union counts and one list
		// of partner heads per union that names type-1 heroes.
		if(mPartnerUnionCollection != null) {
			mPartnerUnionCollection.Clear();
			mPartnerUnionCollection = null;
		}
		List<HeroValue> heoresValue = GetLineupHeroesByList();
		
		mPartnerUnionCollection = new ListCollection();
		for (int i = 0; i < heoresValue.Count; i++) {
			FormationPartnerItemValue itemValue = new FormationPartnerItemValue();
			List<List<ParnerHeadItemValue>> parnerHeadItemDatas = new List<List<ParnerHeadItemValue>>();
			string hasUnionAllOnLine = string.Empty;
			
			itemValue.hero = heoresValue[i];
			List<UnionValue> StringUnionIds = HeroHelper.GetHeroUnions(itemValue.hero);
			itemValue.maxUnion = StringUnionIds.Count;
			for (int k = 0; k < checkFormationValue.heroinfo.Count; k++ ) {
				if (checkFormationValue.heroinfo[k].hero_id == heoresValue[i].hero_id) {
					// Stays at its default when no heroinfo entry matches the hero.
					itemValue.nowAcitveUnions = checkFormationValue.heroinfo[k].union_info.Count;
				}
			}
			
			for (int j = 0; j < StringUnionIds.Count; j++) {
				XmlUnion union = XmlModel.Get<XmlUnion>(StringUnionIds[j].id);
				List<ParnerHeadItemValue> parnerHeadItemData = new List<ParnerHeadItemValue>();
				
				// 類型 武將ID  都必須>0  並且讀id組合
				string[] parnerIds = union.group_heros_id.Split('|');
				if (parnerIds[0] == string.Empty) { // 沒有2~6個夥伴
					continue;
				}
				// 夥伴全部上陣
				string[] unionSplitString = parnerIds[0].Split(',');
				// Union ids whose first pair is type 1 are joined with "|", so unions 12 and 15
				// give "12|15".
				if (unionSplitString.Length > 1 && int.Parse(unionSplitString[0]) == 1) {
					if (hasUnionAllOnLine == string.Empty) {
						hasUnionAllOnLine = StringUnionIds[j].id.ToString();
					} else {
						hasUnionAllOnLine = hasUnionAllOnLine + "|" + StringUnionIds[j].id.ToString();
					}
				}
				for (int k = 0; k < parnerIds.Length; k++) {
					string[] idTypeString = parnerIds[k].Split(',');
					if (idTypeString.Length > 1) { // 必須是武將Id
						int type = int.Parse(idTypeString[0]);
						int id = int.Parse(idTypeString[1]);
						
						if (type == 1) {// id 為 武將 Id
							// A partner head is online when its hero is in the lineup or in the
							// candidate list; both lists are rebuilt for each pair.
							List<HeroValue> heoresOnLine = GetLineupHeroesByList();
							ParnerHeadItemValue parnerHeadItem = new ParnerHeadItemValue();
							
							parnerHeadItem.hero = XmlModel.Get<XmlHero>(id);
							
							for (int l = 0; l < heoresOnLine.Count; l++) {
								if (heoresOnLine[l].hero_id == id) {
									parnerHeadItem.isOnLine = true;
									break;
								}
							}
							List<HeroValue> partnerHeores = GetPartnerHeroes();
							
							for (int m = 0; m < partnerHeores.Count; m++) {
								if (partnerHeores[m].hero_id == id) {
									parnerHeadItem.isOnLine = true;
									break;
								}
							}
							
							parnerHeadItemData.Add(parnerHeadItem);
						}
					}
				}
				
				
				// A union with no type-1 pairs adds no list.
				if (parnerHeadItemData.Count > 0) {
					parnerHeadItemDatas.Add(parnerHeadItemData);
				}
			}
			// The main hero (upform[0]) is left out of the collection.
			if(itemValue.hero.hero_id != checkFormationValue.upform[0].hero_id) {
				itemValue.parnerHeadItemData = parnerHeadItemDatas;
				itemValue.unions = hasUnionAllOnLine;
				mPartnerUnionCollection.Add(itemValue);
			}
		}
		
		return mPartnerUnionCollection;
	}
	
	// 候選武將
	public void InitPartnerHeroItemData() {
		// Creates one empty slot per XmlLittleFriend row, with hpos i + 7. With 8 rows, hpos 7 to
		// 12 go to the main collection and hpos 13 and 14 to the extra collection.
		mPartnerHeroCollection = new ListCollection();
		mExtraPartnerHeroCollection = new ListCollection();
		List<XmlLittleFriend> xmlLtfs = XmlModel.GetAll<XmlLittleFriend>();
		
		for (int i = 0; i < xmlLtfs.Count; i++) {
			FormationItemValue itemValue = new FormationItemValue();
			itemValue.hpos = i + 7;
			itemValue.lockLevel = xmlLtfs[i].type;
			itemValue.isLock = false;
			itemValue.isEmpty = true;
			
			if(itemValue.hpos > 12) {
				mExtraPartnerHeroCollection.Add(itemValue);
			} else {
				mPartnerHeroCollection.Add(itemValue);
			}
		}
	}
	
	// 列出出戰武將身上候選武將
	public ListCollection GetPartnerHerosData() {
		List<HeroValue> partnerHeroes = GetPartnerHeroes();
		
		// Fills each slot whose hpos matches a candidate with hpos up to 12. Requires
		// InitPartnerHeroItemData to have run first.
		for (int i = 0; i < mPartnerHeroCollection.Count; i++) {
			FormationItemValue itemValue = (FormationItemValue)mPartnerHeroCollection[i];
			for (int j = 0; j < partnerHeroes.Count; j++) {
				if(partnerHeroes[j].hpos <= 12) {
					if (itemValue.hpos == partnerHeroes[j].hpos) {
						itemValue.hero = partnerHeroes[j];
						itemValue.hpos = partnerHeroes[j].hpos;
						itemValue.isEmpty = false;
						mPartnerHeroCollection.UpdateItem(itemValue);
					}
				}
			}
		}
		// Walks backward so removing an unfilled slot does not skip the next one.
		for (int i = mPartnerHeroCollection.Count - 1; i >= 0; i--) {
			FormationItemValue itemVal = (FormationItemValue)mPartnerHeroCollection[i];
			if (itemVal.hero == null || itemVal.isEmpty == true) {
				mPartnerHeroCollection.Remove(itemVal);
			}
		}
		
		return mPartnerHeroCollection;
	}
	
	// 列出出戰武將身上候選武將
	public ListCollection GetExtraPartnerHerosData() {
		List<HeroValue> partnerHeroes = GetPartnerHeroes();
		
		// Same filling as GetPartnerHerosData, for candidates with hpos 13 or more.
		for (int i = 0; i < mExtraPartnerHeroCollection.Count; i++) {
			FormationItemValue itemValue = (FormationItemValue)mExtraPartnerHeroCollection[i];
			for (int j = 0; j < partnerHeroes.Count; j++) {
				if(partnerHeroes[j].hpos >= 13) {
					if (itemValue.hpos == partnerHeroes[j].hpos) {
						itemValue.hero = partnerHeroes[j];
						itemValue.hpos = partnerHeroes[j].hpos;
						itemValue.isEmpty = false;
						mExtraPartnerHeroCollection.UpdateItem(itemValue);
					}
				}
			}
		}
		// Removes unfilled slots, walking backward for the same reason.
		for (int i = mExtraPartnerHeroCollection.Count - 1; i >= 0; i--) {
			FormationItemValue itemVal = (FormationItemValue)mExtraPartnerHeroCollection[i];
			if (itemVal.hero == null || itemVal.isEmpty == true) {
				mExtraPartnerHeroCollection.Remove(itemVal);
			}
		}
		
		return mExtraPartnerHeroCollection;
	}

	public CheckFormationHeroValue GetCheckHeroValue() {
		// Returns the heroinfo entry whose hero_id matches selectHero, or null when none does.
		for (int i = 0; i < checkFormationValue.heroinfo.Count; i++) {
			if (selectHero.hero.hero_id == checkFormationValue.heroinfo[i].hero_id) {
				CheckFormationHeroValue result = checkFormationValue.heroinfo[i];
				return result;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Reads comma-separated ids from union_id_group, then "|"-separated new_union groups shaped
	/// "kind,id,id…". Kind "1" unlocks at relive_level 7. Any other kind unlocks at a fate level
	/// set by the XmlFate table. When checkUnion is false, every entry is inactive and has an empty
	/// message.
	/// </summary>
	public List<UnionValue> GetHeroUnions(HeroValue hero, bool checkUnion = true) {
		List<UnionValue> result = new List<UnionValue>();
		XmlHero element = XmlModel.Get<XmlHero>(hero.hero_id);
		string[] unionStrings = element.union_id_group.Split(',');
		// Splitting an empty field gives one empty string, so that case adds no unions.
		if(unionStrings[0] != string.Empty) {
			for (int i = 0; i < unionStrings.Length; i++) {
				UnionValue union = new UnionValue();
				union.id = int.Parse(unionStrings[i]);
				union.msg = string.Empty;
				union.isActive = checkUnion ? CheckUnion(union.id, hero.hpos) : false;
				result.Add(union);
			}
		}		
		
		string[] newUnionStrings = element.new_union.Split('|');
		if(newUnionStrings[0] != string.Empty) {
			for(int i = 0; i < newUnionStrings.Length; i++) {
				string[] splitNewUnionStrings = newUnionStrings[i].Split(',');
				// Starts at index 1 because index 0 holds the kind.
				for(int j = 1; j < splitNewUnionStrings.Length; j++) {
					if(splitNewUnionStrings[0] == "1") {
						UnionValue union = new UnionValue();
						union.id = int.Parse(splitNewUnionStrings[j]);
						if(hero.relive_level < 7) {
							union.msg = checkUnion ? "進階+7解鎖" : string.Empty;
							union.isActive = false;
						} else {
							union.msg = string.Empty;
							union.isActive = checkUnion ? CheckUnion(union.id, hero.hpos) : false;
						}
						result.Add(union);
					} else {
						List<XmlFate> allDestinyXml = XmlModel.GetAll<XmlFate>();
						int destinyLv = 0;
						int destinyXmlPos = 0;
						// The last row whose fate_supply_c is "80" wins: the required level is
						// that row's fate_level plus 1, and its 1-based row position goes into the
						// message. With no such row the required level is 0.
						for(int k = 0; k < allDestinyXml.Count; k++) {
							if(allDestinyXml[k].fate_supply_c == "80") {
								destinyLv = allDestinyXml[k].fate_level + 1;
								destinyXmlPos = k + 1;
							}
						}
						UnionValue union = new UnionValue();
						union.id = int.Parse(splitNewUnionStrings[j]);
						if(checkFormationValue.fate_level < destinyLv) {
							union.msg = checkUnion ? destinyXmlPos + "次天命解鎖" : string.Empty;
							union.isActive = false;
						} else {
							union.msg = string.Empty;
							union.isActive = checkUnion ? CheckUnion(union.id, hero.hpos) : false;
						}
						result.Add(union);
					}
				}
			}
		}
		
		return result;
	}

	/// <summary>
	/// Returns true when any heroinfo entry whose hero_id equals the second argument lists id in
	/// union_info.
	/// </summary>
	public bool CheckUnion(int id, int hero_id) {
		for(int i = 0; i < checkFormationValue.heroinfo.Count; i++) {
			if(checkFormationValue.heroinfo[i].hero_id == hero_id) {
				for(int j = 0; j < checkFormationValue.heroinfo[i].union_info.Count; j++) {
					if(checkFormationValue.heroinfo[i].union_info[j] == id) {
						return true;
					}
				}
			}
		}
		return false;
	}


	private void InsertTreasureStone() {
		// When itemgem is null, no stones are attached.
		if (checkFormationValue.itemgem == null) {
			return;
		}
		foreach (TreasureStoneValue value in checkFormationValue.itemgem) {
			foreach (TreasureValue tv in checkFormationValue.treasure) {
				// A stone's hpos is matched against a treasure's etid, so a stone goes to every
				// treasure with that etid.
				if (value.hpos == tv.etid) {
					tv.listStone.Add(value);
				}
			}
		}
	}
	
	public List<HeroValue> GetPartnerAttribute() {
		mListPartnerAttribute.Clear();
		List<HeroValue> templist = GetPartnerHeroes();
		for(int k = 0; k< templist.Count; k++){
			// Keeps candidates with hpos above 6 and qua above 3.
			if(templist[k].hpos > 6 && templist[k].qua > 3) {
				mListPartnerAttribute.Add(templist[k]);
			}
		}
		return mListPartnerAttribute;
	}
	// --------------------------------------------------------------------
	public int OpenGenuineCount(int level) {
		// Every branch tests level >= 100, so the result is 8 for level 100 or more and 0 below
		// that.
		if (level >= 100) {
			return 8;
		} else if (level >= 100) {
			return 7;
		} else if (level >= 100) {
			return 6;
		} else if (level >= 100) {
			return 5;
		} else if (level >= 100) {
			return 4;
		} else if (level >= 100) {
			return 3;
		} else if (level >= 100) {
			return 2;
		}
		return 0;
	}
	
	public int LineupPartnerCount(int level) {
		// For example, level 55 gives 4 and any level below 25 gives 0.
		if (level >= 80) {
			return 6;
		} else if (level >= 60) {
			return 5;
		} else if (level >= 50) {
			return 4;
		} else if (level >= 40) {
			return 3;
		} else if (level >= 30) {
			return 2;
		} else if (level >= 25) {
			return 1;
		}
		return 0;
	}
	
	//-------------------------------------------------------------------
	
	public void DoCheckOthersFormation(int userId) {
		// Each request uses its own key for the user id, and the reply arrives through the
		// callback registered for the same message pair.
		ASObject data = new ASObject();
		data["check_user_id"] = userId;
		mSocketManager.PushMessage(2, 11,
		                           	data);
	}
	public void DoCheckOthersCollection(int userId) {
		ASObject data = new ASObject();
		data["userid"] = userId;
		mSocketManager.PushMessage(36, 6,
		                           	data);
	}	

	
	// 點選查看他人陣法 action.
	public void DoCheckOthersTactics(int userId) {
		ASObject data = new ASObject();
		data["cuserid"] = userId;
		mSocketManager.PushMessage(31, 11,
		                              	data);
	}
	
	public void DoCheckOthersStone(int userId) {
		ASObject data = new ASObject();
		data["cuserid"] = userId;
		mSocketManager.PushMessage(31, 12,
		                             	data);
	}
}
