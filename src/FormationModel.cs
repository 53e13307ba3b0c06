/*
 * Keeps client-side slot lists for placing heroes, equipment, treasures and genuines, and relays
 * the player's changes to the server. Each public Do method builds an ASObject request and pushes
 * it through SocketManager. The constructor registers a callback for the same message pair, and
 * that callback checks the action result, stores returned values in GlobalModel, patches the
 * matching slot item and raises a string-named observer event. Get and Init methods rebuild the
 * slot collections from GlobalModel. InitPartnerHeroItemData reads mListPartnersPos, which only
 * the reply to DoGetPartnerPosState fills, so that reply must arrive first. Public flags set by
 * the callbacks, such as isShowAttributeChange and setdownPosition, are shared state that views
 * read later.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using LitJson;
using UnityEngine;
public class FormationModel:Model
{
		public static int openType = 0; 

        /// <summary>
        /// The lineup slot currently selected. GetLineupHeroes sets it to the slot at hpos 1, and
        /// UpdateSelected changes it. GetNowLineUpHeroGenuineData and GetChangeAttributeByEquip
        /// read its hpos, so it must be non-null before either runs.
        /// </summary>
        public FormationItemValue selectHero;
        /// <summary>
        /// Backing field for ForgeEquipFormationPos. This class only stores the value and returns
        /// it.
        /// </summary>
        private int mForgeEquipFormationPos = 0;
		/// <summary>
		/// Partner slot states from the server, replaced whole by GetHeroFromListCallback. Entry i
		/// pairs with config row i in InitPartnerHeroItemData, where a value of 0 makes that slot
		/// locked.
		/// </summary>
		private List<FormationStatusValue> mListPartnersPos;
		//上阵英雄
        private ListCollection mLineupHeroCollection;
        //隐侠英雄
        private ListCollection mPartnerHeroCollection;
        //额外列侠英雄
        private ListCollection mExtraPartnerHeroCollection;
		//武将英雄
		private ListCollection mPartnerUnionCollection;
		//武将珍品
		private ListCollection mHeroGenuineCollection;

		/// <summary>
		/// Both references are fetched once in the constructor and kept for the model's lifetime.
		/// </summary>
		private SocketManager mSocketManager;
		private GlobalModel mGlobalModel;
		
		/// <summary>
		/// Orders two lineup slots by ascending hpos. It casts with as, so an item that is not a
		/// FormationItemValue becomes null and throws when its hpos is read.
		/// </summary>
		public static int HPosCompare(object itemA, object itemB)
        {
            FormationItemValue a = itemA as FormationItemValue;
            FormationItemValue b = itemB as FormationItemValue;
            return a.hpos.CompareTo(b.hpos);
        }
        #region 武将缘分相关
        /// <summary>
        /// The reply comes back asynchronously to ChooseUpAssociationCallback, which the
        /// constructor registers for the same pair (2, 21).
        /// </summary>
        public void DoChooseUpAssociation(int htid,int ctype)
        {
            ASObject req = new ASObject();
            req["htid"] = htid;
            req["ctype"] = ctype;
            this.mSocketManager.PushMessage(2, 21, req);
        }
        /// <summary>
        /// On success it parses heroinfo as one HeroValue and hands it straight to observers.
        /// Unlike ResetAssociationCallback, it does not store the hero in GlobalModel.
        /// </summary>
        private void ChooseUpAssociationCallback(ASObject response, ASObject request)
        {
            if (ActionResult.Check(response["actionResult"]))
            {
                HeroValue value = ObjectHelper.Get<HeroValue>(response["heroinfo"]);
                this.NotifyAnObserver("ChooseUpAssociation", value);
            }
        }
        public void DoResetAssociation(int htid)
        {
            ASObject req = new ASObject();
            req["htid"] = htid;
            this.mSocketManager.PushMessage(2, 22, req);
        }
        /// <summary>
        /// The hero is stored in GlobalModel before observers are told, so a listener that reads
        /// GlobalModel already sees the reset data.
        /// </summary>
        private void ResetAssociationCallback(ASObject response, ASObject request)
        {
            if (ActionResult.Check(response["actionResult"]))
            {
                HeroValue value = ObjectHelper.Get<HeroValue>(response["heroinfo"]);
                this.mGlobalModel.UpdateHero(value);
                this.NotifyAnObserver("ResetAssociation", value);
            }
        }
        #endregion
        /// <summary>
        /// Reply to DoGetPartnerPosState. On success the whole partner-state list is replaced and
        /// observers are told it is ready. On failure the previous list, which may still be null,
        /// is kept.
        /// </summary>
        private void GetHeroFromListCallback(ASObject response, ASObject request)
		{
			if (ActionResult.Check(response["actionResult"]) == true)
			{
				mListPartnersPos = ObjectHelper.Get<List<FormationStatusValue>>(response["parnerpos"]);
				NotifyAnObserver("GET_HERO_FROM_LIST_SUCCEED", null);
			}
		}
		/// <summary>
		/// Reply for pair (2, 5), which DoLineupHero sends when hpos is 6 or less. A failed reply
		/// raises LineupHeroFailed instead of updating anything.
		/// </summary>
		private void LineupHeroCallback(ASObject response, ASObject request)
		{
			if (ActionResult.Check(response["actionResult"]) == true)
			{
				List<HeroValue> cur = ObjectHelper.Get<List<HeroValue>>(response["heroinfo"]);
				for (int i=0;i<cur.Count;i++){
					// UpdateHero returns the stored hero, or null. Only heroes with hpos above 0
					// are written into lineup slots; others are updated in GlobalModel alone.
					HeroValue heroValue = mGlobalModel.UpdateHero(cur[i]);
					if (heroValue != null && heroValue.hpos > 0)
						UpdateLineupHero(heroValue);
				}
				// A reply with exactly one hero clears isNewPartner and removes the Formation
				// navigation flag. Replies carrying several heroes leave both as they are.
				if(cur.Count == 1){
					isNewPartner = false;
					NavigationHelper.RemoveFlag("Formation");
				}
				NotifyAnObserver("LineupHeroSucceed", null);
			}
			else
				NotifyAnObserver("LineupHeroFailed", null);
		}
		//换位置
		private void ChangePositionCallback(ASObject response, ASObject request)
		{
			// Copies only form_id onto heroes GlobalModel already knows by htid, and skips unknown
			// htids. It raises no observer event and leaves the slot collections untouched.
			if (ActionResult.Check(response["actionResult"]) == true)
			{
				List<HeroValue> value = ObjectHelper.Get<List<HeroValue>>(response["heroinfo"]);
				for (int i = 0; i < value.Count; i++)
				{
					HeroValue cur = mGlobalModel.GetHeroByTID(value[i].htid);
					if (cur != null)
					{
						cur.form_id = value[i].form_id;
					}
				}
			}
		}
		//兼容的英雄装备,多件传一次
        private void SetupItemCallback(ASObject response, ASObject request)
        {
            // Shared by the setup (3, 17), setdown (3, 18) and one-key equip (3, 19) replies. The
            // ActionResult is parsed up front because its result and msg are reported at the end
            // whether or not the check passes.
            ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
            if (ActionResult.Check(result,false, true))
            {
                // A passing reply carries both an itemvo list and a treasurevo list. Each entry
                // that GlobalModel accepts, a non-null return, gets its own update event.
                List<EquipValue> equipValues = ObjectHelper.Get<List<EquipValue>>(response["itemvo"]);
                for (int i = 0; i < equipValues.Count; i++)
                {
                    EquipValue currentValue = mGlobalModel.UpdateEquip(equipValues[i]);
                    if (currentValue != null)
                    {
                        NotifyAnObserver("UpdateSetupEquip", currentValue);
                    }
                }

                List<TreasureValue> treasureValues = ObjectHelper.Get<List<TreasureValue>>(response["treasurevo"]);
                for (int i = 0; i < treasureValues.Count; i++)
                {
                    TreasureValue currentValue = mGlobalModel.UpdateTreasure(treasureValues[i]);
                    if (currentValue != null)
                    {
                        NotifyAnObserver("UpdateSetupTreasure", currentValue);
                    }
                }
                // Both flags are only raised here. Views read them to decide whether to show
                // attribute comparisons.
                isShowAttributeChange = true;
                isAfterOneKeyIntensify = true;//一键强化和一键装备之前调用的都是一个接口，每次调用之前重制下
            }
            // Sent on success and on failure, with true only when result equals 1. The server
            // message is shown in both cases.
            NotifyAnObserver("SetupItemSucceed", result.result == 1);
            LabelAlert.Show(result.msg);
        }
        
        /// <summary>
        /// Builds display text for the net attribute change on selectHero. Items whose hpos is 0
        /// subtract their totals, items on selectHero.hpos add theirs, and items elsewhere are
        /// ignored. Example: removing an equip with hp 100 and putting on one with hp 150 leaves
        /// hpValue at 50, which prints as "[00FF00]生命: + 50[-]".
        /// </summary>
        private string GetChangeAttributeByEquip(List<EquipValue> equips,List<TreasureValue> treasures)
        {
            string attributeMsg = string.Empty;

            float hpValue = 0;
            float damageValue = 0;
            float phyDefendValue = 0;
            float magDefendValue = 0;
            float hpPerValue = 0;//生命
            float damagePerValue =0;//攻击
            float phyDefendPerValue = 0;//物防
            float magDefendPerValue = 0;//法防

            for (int i = 0; i < equips.Count; i++)
            {
                // EquipHelper supplies the equip's summed attributes, so the equip branch only
                // needs to pick the sign.
                AttributeValue temp =  EquipHelper.CalculateCurrentSumAttribute(equips[i]);

                if (equips[i].hpos == 0)
                {//卸下装备
                    hpValue -= temp.hp;
                    damageValue -= temp.damage;
                    phyDefendValue -= temp.phyDefend;
                    magDefendValue -= temp.magDefend;
                }
                else if (equips[i].hpos == selectHero.hpos)
                {//穿上装备
                    hpValue += temp.hp;
                    damageValue += temp.damage;
                    phyDefendValue += temp.phyDefend;
                    magDefendValue += temp.magDefend;                    
                }
            }

            for (int i = 0; i < treasures.Count; i++)
            {//宝物属性加成
                    // The treasure map is keyed by attribute config id. Config num_type 1 adds to
                    // the flat totals, and num_type 2 or 3 goes to the percent totals scaled by
                    // 1000. Example: a value of 0.02 becomes 20 and prints as "20%". Ids not named
                    // in a switch contribute nothing.
                    Dictionary<int, float> temp = TreasureHelper.CalculateAttribute(treasures[i]);
                    foreach (var current in temp)
                    {
                        if (treasures[i].hpos == 0)
                        {//卸下
						   // The config is dereferenced straight away, so every attribute key must
						   // have an XmlNumericBaseCell entry.
						   XmlNumericBaseCell config = XmlModel.Get<XmlNumericBaseCell>(current.Key);
						   if(config.num_type==1)
                            {
                                switch(config.id)
                                {
                                    case 1://血量生命
                                        hpValue -= current.Value;
                                        break;
                                    case 2://物攻
                                        damageValue -= current.Value;
                                        break;
                                    case 6://物防
                                        phyDefendValue -= current.Value;
                                        break;
                                    case 7://法攻
                                        damageValue -= current.Value;
                                        break;
                                }
                            }
						   else if ((config.num_type == 2) || (config.num_type == 3))
                            {
                                switch (config.id)
                                {
                                    case 11://血量生命
                                        hpPerValue -= current.Value * 1000;
                                        break;
                                    case 12://物攻
                                        damagePerValue -= current.Value * 1000;
                                        break;
                                    case 16://物防
                                        phyDefendPerValue -= current.Value * 1000;
                                        break;
                                    case 17://法攻
                                        magDefendPerValue -= current.Value * 1000;
                                        break;
                                }
                            }
                        }
                        else if (treasures[i].hpos == selectHero.hpos)
                        {//穿上
                            // Same mapping as the removal branch above with the sign flipped, so
                            // removing and re-adding an identical treasure nets to zero.
                            XmlNumericBaseCell config = XmlModel.Get<XmlNumericBaseCell>(current.Key);
                            if (config.num_type == 1)
                            {
                                switch (config.id)
                                {
                                    case 1://血量生命
                                        hpValue += current.Value;
                                        break;
                                    case 2://物攻
                                        damageValue += current.Value;
                                        break;
                                    case 6://物防
                                        phyDefendValue += current.Value;
                                        break;
                                    case 7://法攻
                                        damageValue += current.Value;
                                        break;
                                }
                            }
                            else if ((config.num_type == 2) || (config.num_type == 3))
                            {
                                switch (config.id)
                                {
                                    case 11://血量生命
                                        hpPerValue += current.Value * 1000;
                                        break;
                                    case 12://物攻
                                        damagePerValue += current.Value * 1000;
                                        break;
                                    case 16://物防
                                        phyDefendPerValue += current.Value * 1000;
                                        break;
                                    case 17://法攻
                                        magDefendPerValue += current.Value * 1000;
                                        break;
                                }
                            }
                        }
                    }
            }

            // Each total makes a line only when it is non-zero. A positive total gets an explicit
            // "+" inside the [00FF00] tag, and a negative one goes inside [FF0000] with its own
            // minus sign. If every total is zero the result stays empty.
            if (hpValue > 0)
                attributeMsg = attributeMsg + "[00FF00]生命: + " + hpValue + "[-]\n";
            else if (hpValue < 0)
                attributeMsg = attributeMsg + "[FF0000]生命: " + hpValue + "[-]\n";

            if (damageValue > 0)
                attributeMsg = attributeMsg + "[00FF00]攻擊: + " + damageValue + "[-]\n";
            else if (damageValue < 0)
                attributeMsg = attributeMsg + "[FF0000]攻擊: " + damageValue + "[-]\n";

            if (phyDefendValue > 0)
                attributeMsg = attributeMsg + "[00FF00]物防: + " + phyDefendValue + "[-]\n";
            else if (phyDefendValue < 0)
                attributeMsg = attributeMsg + "[FF0000]物防: " + phyDefendValue + "[-]\n";

            if (magDefendValue > 0)
                attributeMsg = attributeMsg + "[00FF00]法防: + " + magDefendValue + "[-]\n";
            else if (magDefendValue < 0)
                attributeMsg = attributeMsg + "[FF0000]法防: " + magDefendValue + "[-]\n";

            // The percent totals follow the same rule, with "%" appended after the scaled number.
            if (hpPerValue > 0)
                attributeMsg = attributeMsg + "[00FF00]生命: + " + hpPerValue + "%[-]\n";
            else if (hpPerValue < 0)
                attributeMsg = attributeMsg + "[FF0000]生命: " + hpPerValue + "%[-]\n";

            if (damagePerValue > 0)
                attributeMsg = attributeMsg + "[00FF00]攻擊: + " + damagePerValue + "%[-]\n";
            else if (damagePerValue < 0)
                attributeMsg = attributeMsg + "[FF0000]攻擊: " + damagePerValue + "%[-]\n";

            if (phyDefendPerValue > 0)
                attributeMsg = attributeMsg + "[00FF00]物防: + " + phyDefendPerValue + "%[-]\n";
            else if (phyDefendPerValue < 0)
                attributeMsg = attributeMsg + "[FF0000]物防: " + phyDefendPerValue + "%[-]\n";

            if (magDefendPerValue > 0)
                attributeMsg = attributeMsg + "[00FF00]法防: + " + magDefendPerValue + "%[-]\n";
            else if (magDefendPerValue < 0)
                attributeMsg = attributeMsg + "[FF0000]法防: " + magDefendPerValue + "%[-]\n";

            return attributeMsg;
        }
        /// <summary>
        /// Shared by the genuine setup (6, 8), one-key (6, 9) and setdown (6, 10) replies. Each
        /// accepted genuine gets its own event before the success event.
        /// </summary>
        private void SetupGenuineCallback(ASObject response, ASObject request)
        {
			if (ActionResult.Check(response["actionResult"]) == true)
			{
                List<GenuineValue> genuineValues = ObjectHelper.Get<List<GenuineValue>>(response["listvo"]);
                for (int i = 0; i < genuineValues.Count; i++)
                {
                    GenuineValue current = mGlobalModel.UpdateGenuine(genuineValues[i]);
                    if (current != null)
                    {
                        NotifyAnObserver("UpdateSetupGenuine", current);
                    }
                }
				isShowAttributeChange = true;
                NotifyAnObserver("SetupGenuineSucceed", null);
			}
            // Reset after every genuine reply, pass or fail. The value DoSetdownGenuine records
            // can only be read between sending the request and the next genuine reply.
            setdownPosition = 0;
        }
        /// <summary>
        /// Shared by pairs (2, 6) and (2, 7). The branch depends on the request's pos, not on which
        /// pair replied: pos above 6 takes the lineup branch.
        /// </summary>
        private void ParnerUpFormCallback(ASObject response, ASObject request)
        {
            if (ActionResult.Check(response["actionResult"]) == true)
            {
                // The cast needs an int under "pos", which the Do methods store.
                int pos = (int) request["pos"];
                if(pos > 6)
                {//上阵列侠
                    bool isDeleted = false;
                    List<HeroValue> heroValues = ObjectHelper.Get<List<HeroValue>>(response["heroinfo"]);
                    for (int i = 0; i < heroValues.Count; i++)
                    {
                        HeroValue heroValue = mGlobalModel.UpdateHero(heroValues[i]);
                        if (heroValue != null && heroValue.hpos > 0)
                            UpdateLineupHero(heroValue);
                        // isDeleted is set when any returned hero comes back with hpos 0.
                        if(heroValue != null && heroValue.hpos == 0)
                        {
                            isDeleted = true;
                        }
                    }
                    // The new-partner flag clears only when it is set, no returned hero has hpos
                    // 0, and exactly one hero came back.
                    if(isNewPartner && !isDeleted && heroValues.Count == 1){
                        isNewPartner = false;
                        NavigationHelper.RemoveFlag("Formation");
                }
                    // The event carries the request's pos, so views know which partner slot
                    // changed.
                    NotifyAnObserver("lineupPartnerSucceed", (int)request["pos"]);
                }
                else
                {//下阵列侠
			        if (ActionResult.Check(response["actionResult"]) == true)
				    {
					    List<HeroValue> heroValues = ObjectHelper.Get<List<HeroValue>>(response["heroinfo"]);
					    for (int i = 0; i < heroValues.Count; i++)
					    {
						    HeroValue heroValue = mGlobalModel.UpdateHero(heroValues[i]);
						    // In this branch, heroes whose is_on equals 8 are cleared from the
						    // lineup slot that matches their hpos.
						    if (heroValue != null && heroValue.is_on == 8)
							    DeleteLineupHero(heroValue);
					    }
					    // Unlike the branch above, any single-hero reply clears the flag here,
					    // without the isNewPartner or deletion checks.
					    if(heroValues.Count == 1){
						    isNewPartner = false;
						    NavigationHelper.RemoveFlag("Formation");
					    }
					    NotifyAnObserver("LineupHeroSucceed", null);
				    }
                }
            }
        }


        /// <summary>
        /// Reply to DoOneKeyIntensify. Returned equips are stored and announced, intensifyType goes
        /// back to 1, and the level-up event carries whether any equip came back.
        /// </summary>
        private void OneKeyIntensifyCallback(ASObject response, ASObject request)
        {
			if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL) == true)
			{
				List<EquipValue> cur = ObjectHelper.Get<List<EquipValue>>(response["itemvo"]);
				for (int i = 0; i < cur.Count; i++)
				{
					EquipValue current = mGlobalModel.UpdateEquip(cur[i]);
					if (current != null)
					{
						NotifyAnObserver("UpdateSetupEquip", current);
					}
				}
                isShowAttributeChange = true;
                isAfterOneKeyIntensify = true;//一键强化和一键装备之前调用的都是一个接口，每次调用之前重制下
                intensifyType = 1;
                NotifyAnObserver("ShowIntensifyMasterLevelUp", cur.Count > 0);
                LabelAlert.Show("一鍵強化成功");
			}
        }

        /// <summary>
        /// The event carries the parsed value, not the object UpdateEquip returns, unlike
        /// SetupItemCallback.
        /// </summary>
        private void OnEquipStrengthCallback(ASObject response, ASObject request)
        {
			if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL) == true)
			{
				EquipValue value = ObjectHelper.Get<EquipValue>(response["itemvo"]);
				mGlobalModel.UpdateEquip(value);
				if (value != null)
				{
					NotifyAnObserver("UpdateSetupEquip", value);
				}
			}
        }
        
        /// <summary>
        /// Reply to DoBuyPartnerPos. The whole response is parsed as an ActionResult for its
        /// message.
        /// </summary>
        private void OnBuyPartnerPosCallback(ASObject response, ASObject request)
        {
            ActionResult value = ObjectHelper.Get<ActionResult>(response);
            if (ActionResult.Check(response, ActionResult.Type.LABEL))
            {
                LabelAlert.Show(value.msg);
                int pos = (int)request["pos"];
                FormationItemValue itemValue=new FormationItemValue();
                // pos picks the slot: up to 12 maps to index pos - 7 in the main partner list (7 →
                // 0, 12 → 5), and 13 or more maps to index pos - 13 in the extra list. Together
                // the two conditions cover every int, so the item created above is always
                // replaced. Both lists must already be built by InitPartnerHeroItemData.
                if (pos <= 12)
                {
                    itemValue = (FormationItemValue)mPartnerHeroCollection[pos - 7];
                }
                else if (pos>=13)
                {
                    itemValue = (FormationItemValue)mExtraPartnerHeroCollection[pos - 13];
                }
                // The existing slot object is unlocked in place, so any view holding it sees the
                // change.
                itemValue.isLock = false;
                NotifyAnObserver("BUY_PARTNER_POS_SUCCESS", itemValue);
            }
        }


        #region 本地数据刷新逻辑
        
        //更新上阵位置上的信息
        private void UpdateLineupHero(HeroValue value)
        {
            // Fills the first slot whose hpos matches the hero, which can include the trailing
            // lock placeholder. If no slot matches, nothing changes and no event is raised.
            for (int i = 0; i < mLineupHeroCollection.Count; i++)
            {
                FormationItemValue item = mLineupHeroCollection[i] as FormationItemValue;
                if (item.hpos == value.hpos)
                {
                    item.hero = value;
                    item.isEmpty = false;
                    mLineupHeroCollection.UpdateItem(item);
                    NotifyAnObserver("UpdateLineupHero", item);
                    break;
                }
            }
        }
		
		//删除上阵位置信息
        private void DeleteLineupHero(HeroValue value)
        {
            // Mirror of UpdateLineupHero: the matching slot is emptied and announced. If no slot
            // matches, nothing happens.
            for (int i = 0; i < mLineupHeroCollection.Count; i++)
            {
                FormationItemValue item = mLineupHeroCollection[i] as FormationItemValue;
                if (item.hpos == value.hpos)
                {
                    item.hero = null;
                    item.isEmpty = true;
                    mLineupHeroCollection.UpdateItem(item);
                    NotifyAnObserver("DeleteLineupHero", item);
                    break;
                }
            }
        }
        /** 
         * 获得上阵英雄的列表
         * */

        public ListCollection LineupHeroesList
        { get
            {
                // Null until GetLineupHeroes first runs. Each later call replaces the collection,
                // so a reference kept from an earlier call goes stale.
                return mLineupHeroCollection;
            }
        }
        /// <summary>
        /// Rebuilds the lineup slots from GlobalModel. It creates one empty slot per unlocked
        /// count, drops each lineup hero into its slot, selects the hpos 1 hero, sorts, and may
        /// append a locked placeholder.
        /// </summary>
        public ListCollection GetLineupHeroes()
        {
            if (mLineupHeroCollection != null)
            {
                // The old collection is cleared before it is dropped, so anyone still holding it
                // sees it empty.
                mLineupHeroCollection.Clear();
                mLineupHeroCollection = null;
            }
            List<HeroValue> values = mGlobalModel.GetLineupHeroes();
            mLineupHeroCollection = new ListCollection();
            // Slots are created with hpos 1 to heroCount, so slot index equals hpos - 1.
            int heroCount = mGlobalModel.User.GetLineupHeroCount();
            for (int i = 0; i < heroCount; i++)
            {
                FormationItemValue item = new FormationItemValue();
                item.isEmpty = true;
                item.hpos = i + 1;
                mLineupHeroCollection.Add(item);
            }
            //赋值
            for (int i = 0; i < values.Count; i++)
            {
                // Indexed by hpos - 1, so every lineup hero's hpos must be between 1 and
                // heroCount, or the indexer fails.
                FormationItemValue temp = mLineupHeroCollection[values[i].hpos-1] as FormationItemValue;
                temp.hero = values[i];
                temp.hpos = values[i].hpos;
                temp.isEmpty = false;
				
                // Only the hero at hpos 1 becomes the selection and is pushed to
                // GlobalModel.SelectedHero. If no hero sits at hpos 1, selectHero is left as it
                // was.
                if(temp.hpos == 1)
                {
                    temp.isSelected = true;
                    selectHero = temp;
                    mGlobalModel.SelectedHero = temp.hero;
                    NotifyAnObserver("UpdateSeletedHero", null);
                }
                mLineupHeroCollection.UpdateItem(temp);
            }
            // The slots were created in hpos order, so the sort keeps that order before the
            // placeholder is added.
            mLineupHeroCollection.Sort(HPosCompare);

			//添加占位item
            if (heroCount < 6)
            {
                // With fewer than 6 slots, one locked placeholder is appended at the next hpos.
                // Its lockLevel is 9 for a count of 2, 12 for 3 and 20 for 4, and any other count
                // under 6 gives 30. Example: heroCount 3 gives a placeholder at hpos 4 with
                // lockLevel 12.
                FormationItemValue item = new FormationItemValue();
                item.isLock = true;
                item.lockLevel = (heroCount == 2 ? 9 : (heroCount == 3 ? 12 : (heroCount == 4 ? 20 : 30)));//预留,不需要添加新的开启等级规则了
                item.hpos = heroCount + 1;
                mLineupHeroCollection.Add(item);
            }
            return mLineupHeroCollection;
        }
        /// <summary>
        /// Builds one partner slot per XmlLittleFriend config row, with hpos i + 7: row 0 is hpos
        /// 7, row 5 is hpos 12 and row 6 is hpos 13. Slots up to hpos 12 go to the main list and
        /// later ones to the extra list.
        /// </summary>
        public void InitPartnerHeroItemData()//初始化后备侠客数据
        {
            mPartnerHeroCollection = new ListCollection();//前6个列侠
            mExtraPartnerHeroCollection=new ListCollection();//列侠修炼功能加的12个额外位置
            List<XmlLittleFriend> values = XmlModel.GetAll<XmlLittleFriend>();
            for (int i = 0; i < values.Count; i++)
            {
                FormationItemValue item = new FormationItemValue();
                item.hpos = i + 7;
                item.lockLevel = values[i].type;
				// mListPartnersPos is indexed for every config row, so it must be loaded and hold
				// at least as many entries as there are rows.
				if(mListPartnersPos[i].value == 0)
                    item.isLock = true;
                item.isEmpty = true;
                if (item.hpos > 12)
                {
                    mExtraPartnerHeroCollection.Add(item);
                }
                else
                {
                    mPartnerHeroCollection.Add(item);
                }
            }
        }
        /// <summary>
        /// Creates 8 genuine slots, with hpos 1 to 8 used as the slot number. Slots at index
        /// OpenGenuineCount and above start locked; with a count of 3, slots 4 to 8 are locked.
        /// </summary>
        public void InitGenuineItemData()//初始化上阵英雄珍品数据
        {
            int openGenuineCount = mGlobalModel.User.OpenGenuineCount;

            mHeroGenuineCollection = new ListCollection();
            //预置上阵英雄珍品数8个数据
            for (int i = 0; i < 8; i++)
            {
                // Slot levels by index 0 to 7 are 35, 35, 40, 45, 50, 60, 70 and 80, so index 5
                // gets 60.
                FormationGenuineItemValue item = new FormationGenuineItemValue();
                item.hpos = i + 1;
				//珍品格子等级
				item.lockLevel = (i == 0 ? 35 : (i == 1 ? 35 : (i == 2 ? 40 : (i == 3 ? 45 : (i == 4 ? 50 : (i == 5 ? 60 : (i == 6 ? 70 : 80)))))));
                if (i >= openGenuineCount)
                    item.isLock = true;
                item.isEmpty = true;
                mHeroGenuineCollection.Add(item);
            }
        }
        /// <summary>
        /// 获得当前选中的上阵英雄的珍品
        /// </summary>
        /// <returns></returns>
        public ListCollection GetNowLineUpHeroGenuineData()
        {
            // The slot is found by position - 1, so each genuine's position must be between 1 and
            // 8. Slots that get no genuine keep whatever content they had before this call, so the
            // caller runs InitGenuineItemData first, which builds all eight slots empty.
            List<GenuineValue> values = mGlobalModel.GetGenuinesByHPos(selectHero.hpos);
            for (int i = 0; i < values.Count; i++)
            {
                FormationGenuineItemValue item = (FormationGenuineItemValue)mHeroGenuineCollection[values[i].position-1];
                item.genuine = values[i];
                item.isEmpty = false;
                mHeroGenuineCollection.UpdateItem(item);
            }
            return mHeroGenuineCollection;
        }

        

        /// <summary>
        /// 获得后备英雄(隐侠)数据，适用于下阵列侠
        /// </summary>
        /// <returns></returns>
        public ListCollection GetPartnerHerosData()
        {
            // Empties every main partner slot first, so heroes that have left do not linger. It
            // then places each partner hero with hpos 12 or less at index hpos - 7, which needs
            // hpos of at least 7. InitPartnerHeroItemData must have run.
            List<HeroValue> values = mGlobalModel.GetPartnerHeroes();
            //赋值
            for (int i = 0; i < mPartnerHeroCollection.Count; i++)
            {
                FormationItemValue item = (FormationItemValue)mPartnerHeroCollection[i];
                item.hero = null;
                item.isEmpty = true;
                mPartnerHeroCollection.UpdateItem(item);
            }
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i].hpos <= 12)
                {
                    // Example: a hero at hpos 9 lands at index 2, and the slot's hpos is rewritten
                    // from the hero.
                    FormationItemValue item = (FormationItemValue)mPartnerHeroCollection[values[i].hpos - 7];
                    item.hero = values[i];
                    item.hpos = values[i].hpos;
                    item.isEmpty = false;
                    mPartnerHeroCollection.UpdateItem(item);
                }
            }

            return mPartnerHeroCollection;
        }
        
        /// <summary>
        /// 获得后备英雄(隐侠)数据，适用于下阵列侠
        /// </summary>
        /// <returns></returns>
        public ListCollection GetExtraPartnerHerosData()
        {
            // Same reset-then-fill steps for the extra list, using heroes with hpos 13 or more at
            // index hpos - 13.
            List<HeroValue> values = mGlobalModel.GetPartnerHeroes();
            //赋值
            for (int i = 0; i < mExtraPartnerHeroCollection.Count; i++)
            {
                FormationItemValue item = (FormationItemValue)mExtraPartnerHeroCollection[i];
                item.hero = null;
                item.isEmpty = true;
                mExtraPartnerHeroCollection.UpdateItem(item);
            }
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i].hpos >= 13)
                {
                    FormationItemValue item = (FormationItemValue)mExtraPartnerHeroCollection[values[i].hpos - 13];
                    item.hero = values[i];
                    item.hpos = values[i].hpos;
                    item.isEmpty = false;
                    mExtraPartnerHeroCollection.UpdateItem(item);
                }
            }
            return mExtraPartnerHeroCollection;
        }
        
        /// <summary>
        /// 获得武将联盟界面的英雄数据集
        /// </summary>
        public ListCollection GetLineUpHerosPartnerData()
        {
            // Builds one union view item per lineup hero except the user's own hero. It then
            // rebuilds allPartnersCollection from the result.
            if (mPartnerUnionCollection != null)
            {
                mPartnerUnionCollection.Clear();
                mPartnerUnionCollection = null;
            }
            List<HeroValue> values = mGlobalModel.GetLineupHeroes();
            mPartnerUnionCollection = new ListCollection();
        
            for (int i = 0; i < values.Count; i++)
            {
                FormationPartnerItemValue itemValue = new FormationPartnerItemValue();
                List<List<ParnerHeadItemValue>> parnerHeadItemData = new List<List<ParnerHeadItemValue>>();
                string fontColor = string.Empty;
                itemValue.hero = values[i];
                List<UnionValue> unions =HeroHelper.GetHeroUnions(itemValue.hero);
                int iAcitveCount = 0;
                itemValue.maxUnion = unions.Count;
                for (int j = 0; j < unions.Count; j++)
                {
                    XmlUnion config = XmlModel.Get<XmlUnion>(unions[j].id);
                    List<ParnerHeadItemValue> itemParnerHeadItemValues = new List<ParnerHeadItemValue>();
                    // group_heros_id is split on '|' into entries of the form "type,id". Unions
                    // whose first entry is empty are neither counted nor given head items.
                    string[] groupHerosId = config.group_heros_id.Split('|');
                    if (groupHerosId[0] != string.Empty)
                    {
                        string[] lifeTypeArr = groupHerosId[0].Split(',');
                        if (unions[j].isActive)
                            iAcitveCount++;//计算激活的羁绊个数
                        // When the first entry has at least two fields and its type is 1, the
                        // union id is appended to fontColor, joined by '|'. Example: two such
                        // unions 101 and 205 give "101|205".
                        if (lifeTypeArr.Length > 1 && int.Parse(lifeTypeArr[0]) == 1)
                        {
                            if (fontColor == string.Empty)
                            {
                                fontColor = unions[j].id.ToString();
                            }
                            else
                            {
                                fontColor = fontColor + "|" + unions[j].id.ToString();
                            }
                        }
                        // Every entry with two or more fields and type 1 becomes a head item for
                        // that XmlHero id. int.Parse throws on a non-numeric field.
                        for (int n = 0; n < groupHerosId.Length; n++)
                        {
                            string[] legHeroType = groupHerosId[n].Split(',');
                            if (legHeroType.Length > 1)
                            {
                                int type = int.Parse(legHeroType[0]);
                                int id = int.Parse(legHeroType[1]);
                                if (type == 1)
                                {
                                    //需要的伙伴或者武将
                                    List<HeroValue> onLineHero = mGlobalModel.GetLineupHeroes();

                                    ParnerHeadItemValue headItemValue = new ParnerHeadItemValue();
                                    headItemValue.hero = XmlModel.Get<XmlHero>(id);

                                    // The head is marked online when any lineup hero, or any
                                    // partner hero, has the same hero_id.
                                    for (int k = 0; k < onLineHero.Count; k++)
                                    {
                                        if (onLineHero[k].hero_id == id)
                                        {
                                            //在线
                                            headItemValue.isOnLine = true;
                                            break;
                                        }
                                    }
                                    List<HeroValue> partnerValues = mGlobalModel.GetPartnerHeroes();
                                    for (int k = 0; k < partnerValues.Count; k++)
                                    {
                                        if (partnerValues[k].hero_id == id)
                                        {
                                            //在线
                                            headItemValue.isOnLine = true;
                                            break;
                                        }
                                    }
                                    itemParnerHeadItemValues.Add(headItemValue);
                                }
                            }
                        }
                        // A union joins the list only when it produced head items, so
                        // parnerHeadItemData can hold fewer lists than maxUnion.
                        if (itemParnerHeadItemValues.Count > 0)//只有初始化的伙伴才能在武将玩法中显示,其他的伙伴直接改变状态就行
                            parnerHeadItemData.Add(itemParnerHeadItemValues);
                    }
                }
                itemValue.nowAcitveUnions = iAcitveCount;
                // The count of active unions is still recorded, but the user's own hero is never
                // added to the collection.
                if (itemValue.hero.hero_id != GlobalModel.GetUser().hero_id)
                {
                    itemValue.parnerHeadItemData = parnerHeadItemData;
                    itemValue.unions = fontColor;
                    mPartnerUnionCollection.Add(itemValue);
                }
        
            }
            // Runs last because GetAllPartners walks the collection just built.
            GetAllPartners();
            return mPartnerUnionCollection;
        }
        /// <summary>
        /// Wraps GlobalModel's backup heroes in a new collection, sorted by HeroUnionComparer.
        /// </summary>
        public ListCollection GetBackupHeroes()
        {
            List<HeroValue> values = mGlobalModel.GetBackupHeroes();
            ListCollection heroValues = new ListCollection(values);
            heroValues.Sort(HeroUnionComparer.Instance);//上阵上已经按羁绊排序了
            return heroValues;
        }
        /// <summary>
        /// Same wrapping as GetBackupHeroes, but sorted with HeroComparer.
        /// </summary>
        public ListCollection GetBackupHeroesNoFri()
        {
            List<HeroValue> values = mGlobalModel.GetBackupHeroesNoFri();
            ListCollection heroValues = new ListCollection(values);
            heroValues.Sort(HeroComparer.Instance);//准备侠客页面按照等级/进阶排序
            return heroValues;
        }

        /// <summary>
        /// Returns every equip of the given minor type except those whose hpos equals the one
        /// passed in, sorted with EquipUnionComparer.
        /// </summary>
        public ListCollection GetBackupEquips(int hpos, int minorType)
        {
            List<EquipValue> values = mGlobalModel.GetEquipsByMinorType(minorType);
            ListCollection equipValues = new ListCollection();
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i].hpos != hpos)
                {
                    equipValues.Add(values[i]);

                }
            }
            equipValues.Sort(EquipUnionComparer.Instance);
            return equipValues;
        }
        /// <summary>
        /// Treasure counterpart of GetBackupEquips, sorted with TreasureUnionComparer.
        /// </summary>
        public ListCollection GetBackupTreasure( int hpos, int minorType)
        {
            List<TreasureValue> values = mGlobalModel.GetTreasuresByMinorType(minorType);
            ListCollection treasureValues = new ListCollection();
            for (int i = 0; i < values.Count; i++)
            {
                if (values[i].hpos != hpos)
                {
                    treasureValues.Add(values[i]);
                }
            }
            treasureValues.Sort(TreasureUnionComparer.Instance);
            return treasureValues;
        }


         /// <summary>
         /// Collects the backup heroes that union heads ask for, once each, skipping any hero_id
         /// already in the lineup or among partners. It walks mPartnerUnionCollection, so that
         /// collection must already be built.
         /// </summary>
         public void GetAllPartners()
         {
             if(allPartnersCollection!=null)
             {
                 allPartnersCollection.Clear();
                 allPartnersCollection = null;

             }
             allPartnersCollection=new ListCollection();
             List<HeroValue> heroValues = mGlobalModel.GetLineupAndPartnerHeroes();
             

             FormationPartnerItemValue curr;
             List<ParnerHeadItemValue> arr1;
             List<List<ParnerHeadItemValue>> arr2;
             ParnerHeadItemValue parnerHeadItemValue;
             HeroValue item;
             for (int i = 0; i < mPartnerUnionCollection.Count; i++)
             {
                 curr = (FormationPartnerItemValue)mPartnerUnionCollection[i];
                 arr2 = curr.parnerHeadItemData;
                 int unionCount = arr2.Count;
                 for (int j = 0; j < unionCount; j++)
                 {
                     arr1 = arr2[j];
                     int leg = arr1.Count;
                     for (int k = 0; k < leg; k++)
                     {
                         parnerHeadItemValue = arr1[k];
                         if (parnerHeadItemValue.hero != null)
                         {
                             // The helper returns null when no backup hero matches, or when that
                             // hero_id is already collected, which keeps duplicates out.
                             item = CheckHavePartnerAtBackupHero(parnerHeadItemValue, allPartnersCollection);
                             if (item != null)
                             {
                                 bool hasHave = false;
                                 // A hero_id that is already placed in the lineup or among
                                 // partners is not offered again.
                                 for (int l = 0; l < heroValues.Count; l++)
                                 {
                                     if (heroValues[l].hero_id == item.hero_id)
                                     {
                                         hasHave = true;
                                         break;
                                     }
                                 }
                                 if (!hasHave)
                                 {
                                     allPartnersCollection.Add(item);
                                 }
                             }
                         }

                     }
                 }
             }

         }

         /// <summary>
         /// Returns the first backup hero whose hero_id equals the head's config id, or null. It
         /// stops at that first match, so another backup hero with the same id is not considered
         /// when the first one is already in the collection.
         /// </summary>
         private HeroValue CheckHavePartnerAtBackupHero( ParnerHeadItemValue data, ListCollection allPartnersCollection)
         {
             List<HeroValue> values = mGlobalModel.GetBackupHeroes();
             HeroValue heroItemValue;
             for (int i = 0; i < values.Count; i++)
             {
                 if (values[i].hero_id == data.hero.id)
                 {
                     for (int j = 0; j < allPartnersCollection.Count; j++)
                     {
                         heroItemValue = (HeroValue)allPartnersCollection[j];
                         if (values[i].hero_id == heroItemValue.hero_id)
                         {
                             return null;
                         }
                     }
                     return values[i];
                 }
             }
             return null;
         }

         /// <summary>
         /// GlobalModel filters the genuines by hpos, and the result is sorted with
         /// GenuineReverseComparer.
         /// </summary>
         public ListCollection GetBackupGenuines(int hpos)
         {
             List<GenuineValue> values = mGlobalModel.GetBackupGenuinesExceptExp(hpos);
             ListCollection genuineValues = new ListCollection(values);
             genuineValues.Sort(GenuineReverseComparer.Instance);
             return genuineValues;
         }

        /// <summary>
        /// Does nothing when the same slot instance is passed again. Otherwise it clears the old
        /// selection, marks the new one, syncs GlobalModel.SelectedHero and pushes both items
        /// through UpdateItem. value must be non-null.
        /// </summary>
        public void UpdateSelected(FormationItemValue value)
        {
            if (selectHero != value)
            {
                if (selectHero != null)
                {
                    selectHero.isSelected = false;
                    mLineupHeroCollection.UpdateItem(selectHero);
                }
                selectHero = value;
                mGlobalModel.SelectedHero = value.hero;

                selectHero.isSelected = true;
                mLineupHeroCollection.UpdateItem(selectHero);
                NotifyAnObserver("UpdateSeletedHero", null);
            }
        }
		public string changeAttribute;
		public AttributeByHtidValue nowAttribute=new AttributeByHtidValue();
		public AttributeByHtidValue newAttribute=new AttributeByHtidValue();
		/// <summary>
		/// Set true by the equip, one-key intensify and genuine callbacks. This class never sets it
		/// back to false.
		/// </summary>
		public bool isShowAttributeChange;//是否显示属性对比，装备变化和珍品变化了才进行显示
		public bool isAfterOneKeyIntensify;//一键强化和一键装备是调用同一个接口，记录当前操作的类型二者默认为false如果为真表示是
		
		/// <summary>
		/// The lineup callbacks clear it together with the Formation navigation flag. Nothing in
		/// this class sets it to true.
		/// </summary>
		public bool isNewPartner=false;
		public bool isNeedShowIntensifyAttribute;
		/// <summary>
		/// Rebuilt by GetAllPartners, and null until that first runs.
		/// </summary>
		public ListCollection allPartnersCollection;
		
        /// <summary>
        /// Genuine slot position recorded by DoSetdownGenuine, and set back to 0 by
        /// SetupGenuineCallback.
        /// </summary>
        public int setdownPosition;
        /// <summary>
        /// The reply goes to SetupItemCallback. The item id travels under the key "etid" and the
        /// hero position under "pos".
        /// </summary>
        public void DoSetupItem(int hpos, int tid,int minorType)
        {
            ASObject req = new ASObject();
            req["pos"] = hpos;
            req["etid"] = tid;
            req["minor_type"] = minorType;
            mSocketManager.PushMessage(3, 17, req);
        }
        /// <summary>
        /// Same request shape as DoSetupItem on pair (3, 18), which also replies to
        /// SetupItemCallback.
        /// </summary>
        public void DoSetdownItem(int hpos, int tid, int minorType)
        {
            ASObject req = new ASObject();
            req["pos"] = hpos;
            req["etid"] = tid;
            req["minor_type"] = minorType;
            mSocketManager.PushMessage(3, 18, req);
        }
        /// <summary>
        /// hpos above 6 goes out as (2, 6) and lower values as (2, 5). Example: hpos 7 is routed to
        /// ParnerUpFormCallback, and hpos 3 to LineupHeroCallback.
        /// </summary>
        public void DoLineupHero(int hpos, int tid)
        {
            ASObject req = new ASObject();
            req["pos"] = hpos;
            req["htid"] = tid;
            if(hpos > 6)//列侠
                mSocketManager.PushMessage(2, 6, req);
            else//武将
                mSocketManager.PushMessage(2, 5, req);
        }

        /// <summary>
        /// The reply is handled by ParnerUpFormCallback, which picks its branch from this hpos, so
        /// its removal branch runs only for hpos 6 or less.
        /// </summary>
        public void DoLineDownParner(int hpos, int tid)
        {
            ASObject req = new ASObject();
            req["pos"] = hpos;
            req["htid"] = tid;
            mSocketManager.PushMessage(2, 7, req);
        }

		/// <summary>
		/// The caller builds the request. The reply only updates form_id on known heroes.
		/// </summary>
		public void DoChangePosition(ASObject args)
		{
			mSocketManager.PushMessage(2, 8, args);
		}
		
        /// <summary>
        /// Starts at 1, and OneKeyIntensifyCallback sets it back to 1 after each success.
        /// </summary>
        public int intensifyType = 1;
        public void DoOneKeyIntensify(int pos)
        {
            ASObject req = new ASObject();
            req["pos"] = pos;
            mSocketManager.PushMessage(3, 23, req);
        }

        /// <summary>
        /// Sends an empty request. Its reply fills mListPartnersPos, which InitPartnerHeroItemData
        /// needs.
        /// </summary>
        public void DoGetPartnerPosState()
        {
			ASObject req = new ASObject();
			mSocketManager.PushMessage(2, 4, req);
        }
        /// <summary>
        /// pos must be 7 or more for the callback's index math. Example: pos 9 unlocks main partner
        /// slot index 2.
        /// </summary>
        public void DoBuyPartnerPos(int pos)
        {
            ASObject req = new ASObject();
            req["pos"] = pos;
            mSocketManager.PushMessage(2, 20, req);
        }
        /// <summary>
        /// Genuine requests use the key "hpos", not "pos". minorType is sent as the slot
        /// "position".
        /// </summary>
        public void DoSetupGenuine(int hpos, int tid, int minorType)
        {
            ASObject req = new ASObject();
            req["hpos"] = hpos;
            req["etid"] = tid;
            req["position"] = minorType;
            mSocketManager.PushMessage(6, 8, req);
        }
        /// <summary>
        /// The reply goes to SetupGenuineCallback like the other genuine requests.
        /// </summary>
        public void DoOneSetGenuine(int hpos)
        {
            ASObject req = new ASObject();
            req["hpos"] = hpos;
            mSocketManager.PushMessage(6, 9, req);
        }
        /// <summary>
        /// One-key equip uses pair (3, 19) and shares SetupItemCallback with single setup and
        /// setdown.
        /// </summary>
        public void DoOneSetEquip(int hpos)
        {
            ASObject req = new ASObject();
            req["pos"] = hpos;
            mSocketManager.PushMessage(3, 19, req);
        }
        /// <summary>
        /// setdownPosition is recorded before sending so it is already set when the reply resets
        /// it.
        /// </summary>
        public void DoSetdownGenuine(int hpos, int tid, int minorType)
        {
            setdownPosition = minorType;
            ASObject req = new ASObject();
            req["hpos"] = hpos;
            req["etid"] = tid;
            req["position"] = minorType;
            mSocketManager.PushMessage(6, 10, req);
        }

        public int ForgeEquipFormationPos
        {
            set { mForgeEquipFormationPos = value; }
            get { return mForgeEquipFormationPos; }
        }




        /// <summary>
        /// Fetches the shared socket manager and GlobalModel, then registers one callback per
        /// message pair. Each Do method's reply therefore reaches a handler on this instance.
        /// </summary>
        public FormationModel()
        {
			mSocketManager = SocketManager.GetInstance();
			mGlobalModel = ModelManager.GetModel<GlobalModel>();
			//属性
			nowAttribute = new AttributeByHtidValue();
			newAttribute = new AttributeByHtidValue();
			mListPartnerAttribute = new List<HeroValue>();
			//添加
			mSocketManager.RegisterCallback(2, 4, GetHeroFromListCallback, true);
			//上阵
			mSocketManager.RegisterCallback(2, 5, LineupHeroCallback, true);
            // Both the partner lineup and the removal reply use one handler that branches on the
            // request's pos.
            mSocketManager.RegisterCallback(2, 6, ParnerUpFormCallback, true);
            mSocketManager.RegisterCallback(2, 7, ParnerUpFormCallback, true);
			//换位置
			mSocketManager.RegisterCallback(2, 8, ChangePositionCallback, true);
			//装备
			mSocketManager.RegisterCallback(3, 17, SetupItemCallback, true);
            // Setup, setdown and one-key equip replies all share SetupItemCallback.
            mSocketManager.RegisterCallback(3, 18, SetupItemCallback, true);
            mSocketManager.RegisterCallback(3 ,19, SetupItemCallback, true);

			//珍品
			mSocketManager.RegisterCallback(6, 8, SetupGenuineCallback, true);
            // All three genuine replies share SetupGenuineCallback, so each of them resets
            // setdownPosition.
            mSocketManager.RegisterCallback(6, 9, SetupGenuineCallback, true);
            mSocketManager.RegisterCallback(6, 10, SetupGenuineCallback, true);
			
            mSocketManager.RegisterCallback(3, 23, OneKeyIntensifyCallback, true);

            mSocketManager.RegisterCallback(2, 20, OnBuyPartnerPosCallback, true);


            mSocketManager.RegisterCallback(3, 2, OnEquipStrengthCallback, true);
            mSocketManager.RegisterCallback(2, 21, ChooseUpAssociationCallback, true);
            mSocketManager.RegisterCallback(2, 22, ResetAssociationCallback, true);
        }

        /// <summary>
        /// One list reused across calls. GetPartnerAttribute clears it, so a list returned earlier
        /// changes on the next call.
        /// </summary>
        public List<HeroValue> mListPartnerAttribute;
        /// <summary>
        /// 从后备英雄中获得属性信息
        /// </summary>
        /// <returns></returns>
        public List<HeroValue> GetPartnerAttribute()
        {
            mListPartnerAttribute.Clear();
            List<HeroValue> values = mGlobalModel.GetPartnerHeroes();
            for (int i = 0; i < values.Count;i++ )
            {
                XmlHero config = XmlModel.Get<XmlHero>(values[i].hero_id);
                // Keeps partner heroes with hpos above 6, qua above 3 and a config qualifications
                // of at least 10. Every hero_id must have an XmlHero config.
                if (values[i].hpos > 6 && values[i].qua > 3 && config.qualifications >= 10)
                {
                    mListPartnerAttribute.Add(values[i]);
                }
            }
            return mListPartnerAttribute;
        }


        #endregion

        /// <summary>
        /// Recomputes four red-dot flags on each lineup slot. Every flag is reset first, and slots
        /// without a hero, including the lock placeholder, stop there. GetLineupHeroes must have
        /// run.
        /// </summary>
        public void UpdateLineUpHeroRedDot()
        {
            for (int i = 0; i < mLineupHeroCollection.Count; i++)
            {
                FormationItemValue fiv = mLineupHeroCollection[i] as FormationItemValue;
                fiv.isLevelUpRedDot = false;
                fiv.isReliveRedDot = false;
                fiv.isEquipRedDot = false;
                fiv.isFriendShipRedDot = false;
                if (fiv.hero == null)
                    continue;
                // The level-up dot shows when the hero is below the user's level, or when it is
                // the user's own hero and GlobalModel allows equip dressing.
                fiv.isLevelUpRedDot = fiv.hero.hero_level < mGlobalModel.User.level || (fiv.hero.hero_id == GlobalModel.GetUser().hero_id && mGlobalModel.IsCanEquipDress);
                XmlHero hero = XmlModel.Get<XmlHero>(fiv.hero.hero_id);
                if (hero.awake_consume > 0)
                {
                    XmlAwakeLevelUp xmlawakelevelup = XmlModel.Get<XmlAwakeLevelUp>(hero.awake_consume);
                    for (int j = 0; j < xmlawakelevelup.level_limit_lv.Length; j++)
                    {
                        // The dot appears when some index j has a non-zero threshold, relive_level
                        // is j or less, and the hero level reaches that threshold. Example:
                        // relive_level 1, thresholds [0, 40, 60] and level 45 lights it at j = 1.
                        if (fiv.hero.relive_level <= j && fiv.hero.hero_level >= xmlawakelevelup.level_limit_lv[j] && xmlawakelevelup.level_limit_lv[j] != 0)
                        {
                            fiv.isReliveRedDot = true;
                            break;
                        }
                    }
                }
                // Checked only when the "HeroEquip" open condition exists and the user has reached
                // it. Equip types 1 to 4 are tested, then treasure types 5 and 6, and an empty
                // slot passes item id 0.
                XmlOpenConditions dressOpen = XmlModel.Get<XmlOpenConditions>("HeroEquip");
                if (dressOpen != null && GlobalModel.GetUser().level >= dressOpen.open_point)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        EquipValue equipValue = mGlobalModel.GetEquipsByHPosAndType(fiv.hpos, k + 1);
                        bool isBetter = mGlobalModel.GetHigherQuality(equipValue == null ? 0 : equipValue.item_id, k + 1);
                        if (isBetter)
                        {
                            fiv.isEquipRedDot = true;
                            break;
                        }
                    }
                    for (int j = 0; j < 2; j++)
                    {
                        TreasureValue treasureValue = mGlobalModel.GetTreasureByHPosAndType(fiv.hpos, j + 5);
                        bool isBetter = mGlobalModel.GetTreasureHigherQuality(treasureValue == null ? 0 : treasureValue.item_id, j + 5);
                        if (isBetter)
                        {
                            fiv.isEquipRedDot = true;
                            break;
                        }
                    }
                }
                // Skipped for the slot at hpos 1. It needs the "DaoHeng" condition met, some
                // DaoHengFood entry with num above 0, daoheng_lv under 100 and an improvement
                // config.
                if (fiv.hpos != 1)
                {
                    XmlOpenConditions daoHengOpen = XmlModel.Get<XmlOpenConditions>("DaoHeng");
                    if (daoHengOpen != null && GlobalModel.GetUser().level >= daoHengOpen.open_point)
                    {
                        DaoHengModel dhm = ModelManager.GetModel<DaoHengModel>();
                        if (dhm.DaoHengFood != null && dhm.DaoHengFood.Count > 0)
                        {
                            bool flag = false;
                            for (int j = 0; j < dhm.DaoHengFood.Count; j++)
                            {
                                if (dhm.DaoHengFood[j].num > 0)
                                {
                                    flag = true;
                                    break;
                                }
                            }
                            XmlImprovement improve = XmlModel.Get<XmlImprovement>(XmlModel.Get<XmlHero>(fiv.hero.hero_id).improvement);
                            if (fiv.hero.daoheng_lv < 100 && flag && improve != null)
                            {
                                fiv.isFriendShipRedDot = true;
                            }
                        }

                    }
                }
                // Sent once for each slot that holds a hero, because continue skips it for empty
                // slots.
                NotifyAnObserver("UPDATE_FORMATION_REDDOT");
            }
        }

        /// <summary>
        /// Recomputes every lineup red dot and ignores its argument.
        /// </summary>
        private void StrengthHeroCallback(object data)
        {
            UpdateLineUpHeroRedDot();
        }
    }
