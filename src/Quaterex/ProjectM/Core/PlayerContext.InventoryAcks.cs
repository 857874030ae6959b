/*
 * Keeps the client's cached cards, battle team, equipment, kongfu, fragments, items and shop lists
 * in step with server acknowledgements and notifications. A handler does one of three things:
 * rebuilds a collection from a full list ack, applies an incremental add, remove or update
 * notification, or patches one record after an action ack whose Result is 0. It then stamps the
 * matching Last...UpdateTime field and raises the matching event if it has subscribers. The battle
 * team ack looks up cards, equips and kongfu by instance id in clientCardInfoDict, clientEquipDict
 * and clientKongfuDict, so the list acks that fill those dictionaries must come first. The unset
 * and reform handlers read pending request state (kongfuUnSet, equipUnSet,
 * currentEquipReformResult, currReformKongfuInstanceId) that must be stored before their ack
 * arrives.
 */
#region Using region

using System;
using System.Collections.Generic;
using System.Linq;
using Quaterex.ProjectM.Protocol;
using System.Threading;

using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.LibClient;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Timer;
using Timer = Quaterex.ProjectM.Timer.Timer;


#endregion

namespace Quaterex.ProjectM.Core
{
    public partial class PlayerContext : IClientEventHandler
    {
		
		
		
		
#region 卡牌阵法系统
		/// <summary>
		/// Replaces the whole battle team from the ack. Cards already in the team are detached with
		/// ClearForLeaveBattleTeam before both lists are cleared, so a card left out of the new
		/// team keeps no team state.
		/// </summary>
		protected void OnCardBattleTeamInfoAck(CardBattleTeamInfoAck msg)
		{
            Debug.Log(string.Format("PlayerContext OnCardBattleTeamInfoAck"));
            battleTeamCardList.ForEach(c => { c.ClearForLeaveBattleTeam(); });
            battleTeamCardList.Clear();
            battleTeamGridList.Clear();

            foreach (var battleSlotCard in msg.Cards)
            {
                // A slot whose card instance id is not in clientCardInfoDict is logged and
                // skipped. That card then appears in neither the card list nor the grid list.
                ClientCardInfo card = null;
                ulong cardInstanceId = battleSlotCard.Card.Card.InstanceId;
                clientCardInfoDict.TryGetValue(cardInstanceId, out card);
                if (card == null)
                {
                    Debug.LogError(string.Format("OnCardBattleTeamInfoAck can not find card in clientCardInfoDict CardInstanceId={0}", cardInstanceId));
                    continue;
                }

                // The slot index is taken from the message as is; the list order below follows
                // message order, not this index.
                card.BattleTeamSlotIndex = (int)battleSlotCard.Index;

                // An equip id missing from clientEquipDict still adds a null entry. This keeps
                // each position equal to the message's equip order, and InitEquip receives those
                // nulls.
                List<ClientEquipInfo> clientEquipList = new List<ClientEquipInfo>();
                foreach(ProEquipInfo equip in battleSlotCard.Card.Equip) 
                {
                    ClientEquipInfo clientEquip = null;
                    clientEquipDict.TryGetValue(equip.InstanceId, out clientEquip);
                    clientEquipList.Add(clientEquip);
                }
                card.InitEquip(clientEquipList);

                // Built the same way as the equip list: unknown kongfu ids become null entries at
                // their message position before InitKongfu.
                List<ClientKongfuInfo> clientKongfuList = new List<ClientKongfuInfo>();
                foreach (ProKongfuInfo kongfu in battleSlotCard.Card.Kongfu)
                {
                    ClientKongfuInfo clientKongfu = null;
                    clientKongfuDict.TryGetValue(kongfu.InstanceId, out clientKongfu);
                    clientKongfuList.Add(clientKongfu);
                }
                card.InitKongfu(clientKongfuList);

                battleTeamCardList.Add(card);
                // Only slots below ConstDefine.BattleTeamFightingCount add a grid position, so
                // battleTeamGridList can be shorter than battleTeamCardList. For example, if the
                // count is 5, cards at indexes 0..4 add grids and a card at index 6 adds none.
                // Grid entries therefore line up with fighting cards in message order, not with
                // slot index.
                if (card.BattleTeamSlotIndex < ConstDefine.BattleTeamFightingCount)
                {
                    battleTeamGridList.Add(new Vector2D() { X = battleSlotCard.Grid.X, Y = battleSlotCard.Grid.Y });
                }
            }

            LastBattleTeamInfoUpdateTime = DateTime.Now;
		    if(EventOnCardBattleTeamInfoAck!=null)
			{
			    EventOnCardBattleTeamInfoAck ();
			}
		}
		
		/// <summary>
		/// Only stamps the team time and forwards the result code. The team lists stay as they were
		/// until the next CardBattleTeamInfoAck rebuilds them.
		/// </summary>
		protected void OnBattleTeamChangeCardAck(BattleTeamChangeAck msg)
		{
			Debug.Log ("OnBattleTeamChangeCardAck");
			LastBattleTeamInfoUpdateTime = System.DateTime.Now;
		    if(EventOnBattleTeamChangeCardAck!=null)
			{
				EventOnBattleTeamChangeCardAck(msg.Result);
			}
		}
		
		/// <summary>
		/// Like the change-card ack, no formation or grid data is applied here; only the time is
		/// stamped and the result forwarded.
		/// </summary>
		protected void OnBattleTeamChangeFormationAck(CardEmbattleAck msg)
		{
			Debug.Log ("OnBattleTeamChangeFormationAck");
			LastBattleTeamInfoUpdateTime = System.DateTime.Now;
		    if(EventOnBattleTeamChangeFormationAck!=null)
			{
				EventOnBattleTeamChangeFormationAck (msg.Result);
			}
		}
		
#endregion
		
#region 功法系统
		/// <summary>
		/// Forwards the whole ack without changing any cached kongfu or card state.
		/// </summary>
		protected void OnKongfuSetAck(KongfuSetAck msg)
		{
		
			if(EventOnKongfuSetAck != null)
			{
				EventOnKongfuSetAck(msg);
			}	
		}
		
		 
		
		/// <summary>
		/// Applies the pending unset stored in kongfuUnSet only when the server answers Result 0
		/// and the team slot resolves to a card. The pending request is cleared on every path, so a
		/// later ack cannot reuse it.
		/// </summary>
		protected void OnKongfuUnSetAck(KongfuUnSetAck msg)
		{
            if (kongfuUnSet != null && msg.Result == 0)
            {
                ClientCardInfo card = GetCardInfoByBattleTeamIndex((int)kongfuUnSet.BattleTeamSlotIndex);
                if (card != null)
                {
                    // The kongfu record is detached (IsEquip false, OwnerCard null) while the slot
                    // still references it, and only then is the slot nulled. Both kongfuList and
                    // CardKongfuList are nulled at the same index so the two stay aligned.
                    card.kongfuList[(int)kongfuUnSet.KongfuSlotIndex].IsEquip = false;
                    card.kongfuList[(int)kongfuUnSet.KongfuSlotIndex].OwnerCard = null;
                    card.kongfuList[(int)kongfuUnSet.KongfuSlotIndex] = null;
                    card.CardKongfuList[(int)kongfuUnSet.KongfuSlotIndex] = null;
                    // Marks the card's kongfu data as changed after the slot is emptied.
                    card.SetKongfuDirtyFlag();
                }
            }
            kongfuUnSet = null;
			if(EventOnKongfuUnSetAck != null)
			{
				EventOnKongfuUnSetAck(msg);
			}
		}
		
 
#endregion
		
#region 装备系统
		/// <summary>
		/// Forwards the ack unchanged; equip ownership is not updated in this handler.
		/// </summary>
		protected void OnEquipSetAck(EquipSetAck msg)
		{
			if(EventOnEquipSetAck != null)
			{
				EventOnEquipSetAck(msg);
			}	
		}
		
		/// <summary>
		/// clientEquipDict is not touched here; only the equip list time is stamped before the
		/// event.
		/// </summary>
		protected void OnEquipSellAck(EquipSellAck msg)
		{
		    LastEquipListUpdateTime = DateTime.Now;
			if(EventOnEquipSellAck != null)
			{
				EventOnEquipSellAck (msg);
			}	
		}
		
		/// <summary>
		/// Mirrors the kongfu unset: the pending equipUnSet is applied only on Result 0 and is
		/// cleared whatever the outcome.
		/// </summary>
		protected void OnEquipUnSetAck(EquipUnSetAck msg)
		{
            if (equipUnSet != null && msg.Result == 0)
            {
                ClientCardInfo card = GetCardInfoByBattleTeamIndex((int)equipUnSet.BattleTeamSlotIndex);
                if (card != null)
                {
                    // The equip is detached before its slot is nulled, and equipList and
                    // CardEquipList are cleared at the same index to keep them in step.
                    card.equipList[(int)equipUnSet.EquipSlotIndex].IsEquip = false;
                    card.equipList[(int)equipUnSet.EquipSlotIndex].OwnerCard = null;
                    card.equipList[(int)equipUnSet.EquipSlotIndex] = null;
                    card.CardEquipList[(int)equipUnSet.EquipSlotIndex] = null;
                    card.SetEquipDirtyFlag();
                }
            }
            equipUnSet = null;
			if(EventOnEquipUnSetAck != null)
			{
				EventOnEquipUnSetAck (msg);
			}
		}

        /// <summary>
        /// Removes each listed equip id from the cache; Dictionary.Remove ignores ids that are
        /// absent. Cards that hold a removed equip are not updated by this handler.
        /// </summary>
        protected void OnEquipRemoveNtf(EquipRemoveNtf msg)
        {
            foreach (ulong equipInstanceId in msg.EquipInstanceId)
            {
                clientEquipDict.Remove(equipInstanceId);
            }
            LastEquipListUpdateTime = DateTime.Now;
            if (EventOnEquipRemoveNtf != null)
            {
                EventOnEquipRemoveNtf(); 
            }
        }

		/// <summary>
		/// Same pattern as the equip removal, applied to clientKongfuDict and the kongfu list time.
		/// </summary>
		protected void OnKongfuRemoveNtf(KongfuRemoveNtf msg)
		{
			foreach(ulong kongfuInstanceId in msg.KongfuInstanceId)
			{
				clientKongfuDict.Remove(kongfuInstanceId);
			}
			this.lastKongfuListUpdateTime = DateTime.Now;
			if(EventOnKongfuRemoveNtf != null)
			{
				EventOnKongfuRemoveNtf();
			}
		}

        /// <summary>
        /// Adds each new kongfu by instance id. Dictionary.Add throws ArgumentException if the id
        /// is already cached.
        /// </summary>
        protected void OnKongfuGetNtf(KongfuGetNtf msg)
        {
            foreach (ProKongfuInfo kongfu in msg.Kongfus)
            {
                this.clientKongfuDict.Add(kongfu.InstanceId, new ClientKongfuInfo(kongfu));
            }
            this.lastKongfuListUpdateTime = DateTime.Now;
            if (EventOnKongfuGetNtf != null)
            {
                EventOnKongfuGetNtf();
            }
        }
#endregion
		
#region 卡牌包系统
	
		/// <summary>
		/// Full reload of the card package. Both collections are cleared first. Within the message,
		/// a repeated instance id is skipped whenever clientCardInfoDict already holds it, so the
		/// first occurrence wins.
		/// </summary>
		protected void OnCardsListAck(CardsListAck msg)
		{
			Debug.Log (string.Format ("PlayerContext OnCardsListAck"));
			clientCardInfoList.Clear ();
			clientCardInfoDict.Clear ();
			foreach (ProCardInfo card in msg.Cards)
			{
				if (clientCardInfoDict.ContainsKey (card.InstanceId))
				{
					continue;
				}
				ClientCardInfo clientCardInfo = new ClientCardInfo (card);
				this.AddCard (clientCardInfo);
			}
			// Both the battle team time and the package time are stamped, so readers of either one
			// see that the card objects were replaced.
			LastBattleTeamInfoUpdateTime = System.DateTime.Now;
			LastCardPackageUpdateTime = System.DateTime.Now;
            if (EventOnCardsListAck != null)
			{
				EventOnCardsListAck ();
			}
		}
		
		/// <summary>
		/// Rebuilds the card fragment list from scratch; unlike many handlers here, no event is
		/// raised.
		/// </summary>
		private void OnCardFragmentsInfoAck(CardFragmentsInfoAck cardFragmentsInfoAck)
		{
			clientCardFragmentList.Clear ();
			foreach (ProCardFragmentInfo fragInfo in cardFragmentsInfoAck.Fragment)
			{
				ClientCardFragmentInfo clientCardFragmentInfo = new ClientCardFragmentInfo (fragInfo);
				clientCardFragmentList.Add (clientCardFragmentInfo);
			}
			LastCardFragmentListUpdateTime = System.DateTime.Now;
		}
		
		/// <summary>
		/// Adds every card through AddCard. Unlike OnCardsListAck, there is no check here for an
		/// instance id that is already present.
		/// </summary>
		private void OnCardGetNtf(CardGetNtf msg)
		{
		
		    foreach (ProCardInfo card in msg.Cards)
		    {
		        ClientCardInfo clientCardInfo = new ClientCardInfo(card);
		        this.AddCard(clientCardInfo);
		    }
		    LastCardPackageUpdateTime = System.DateTime.Now;
		}

        /// <summary>
        /// Removes through RemoveCard for each id, then stamps the package time; no event is
        /// raised.
        /// </summary>
        private void OnCardRemoveNtf(CardRemoveNtf msg)
        {
            foreach (ulong instanceId in msg.CardInstanceId)
            {
                this.RemoveCard(instanceId);
            }
            LastCardPackageUpdateTime = System.DateTime.Now;
        }
		
		/// <summary>
		/// Updates one fragment, matched by CardId. A count of 0 removes an existing entry, and any
		/// other count overwrites CurrCount. An unknown id is added only if its count is nonzero.
		/// Example: with CardId 7 at 3, a message of 7/0 removes it, 7/5 sets it to 5, and 9/0
		/// changes nothing.
		/// </summary>
		private void OnCardFragmentUpdateNtf(CardFragmentUpdateNtf msg)
		{
			bool isFind = false;
			foreach (ClientCardFragmentInfo clientCardFragment in clientCardFragmentList)
			{
				if (clientCardFragment.CardId == msg.Fragment.CardId)
				{
					isFind = true;
					if (msg.Fragment.CollectCount == 0)
					{
						// Removing while enumerating is followed at once by break, so the
						// enumerator is never advanced after the list changes.
						clientCardFragmentList.Remove (clientCardFragment);
					}
					else
					{
						clientCardFragment.CurrCount = msg.Fragment.CollectCount;
					}
					break;
				}
			}
			if (!isFind && msg.Fragment.CollectCount != 0)
			{
				ClientCardFragmentInfo clientCardFragment = new ClientCardFragmentInfo (msg.Fragment);
				clientCardFragmentList.Add (clientCardFragment);
			}
			LastCardFragmentListUpdateTime = System.DateTime.Now;
		}
		
		protected void OnCardSellAck(CardSellAck msg)
		{
			if(EventOnCardSellAck!=null)
			{
				EventOnCardSellAck (msg);
			}	
		}
		
		/// <summary>
		/// The lock flag is copied only if the card is cached and not null; the event fires either
		/// way.
		/// </summary>
		protected void OnCardSetLockAck(CardSetLockAck msg)
		{
			ClientCardInfo ownerCard = null;
			if (clientCardInfoDict.TryGetValue (msg.InstanceId, out ownerCard) && ownerCard != null)
			{
				ownerCard.IsLock = msg.IsLock;
			}
			if(EventOnCardSetLockAck != null)
			{
				EventOnCardSetLockAck(msg);
			}
		}
		
		protected void OnCardFragmentCombineAck(CardFragmentCombineAck msg)
		{
		    if(EventOnCardFragmentCombineAck != null)
			{
				EventOnCardFragmentCombineAck ();
			}
		}

		/// <summary>
		/// On success, Level is cast to ushort and written only when it differs, and Exp is always
		/// written. legacyPoint is updated even when the card is not cached. The event fires for
		/// every result code.
		/// </summary>
		protected void OnCardEnhanceAck(CardEnhanceAck ack)
        {
            if (ack.Result == 0)
            {
                ClientCardInfo ownerCard;
                if (clientCardInfoDict.TryGetValue(ack.CardInstanceId, out ownerCard))
                {
                    if (ownerCard.Level != ack.Level)
                    {
                        ownerCard.Level = (ushort)ack.Level;					
                    }
                    ownerCard.Exp = ack.Exp;
                }
                legacyPoint = ack.LegacyPoint;
            }
            if (EventOnCardEnhanceAck != null)
            {
                EventOnCardEnhanceAck(ack);
            }
        }

        /// <summary>
        /// On success only EvolutionLevel is changed; a card that is not cached is skipped
        /// silently.
        /// </summary>
        protected void OnCardEvolutionAck(CardEvolutionAck ack)
        {
            if (ack.Result == 0)
            {
                ClientCardInfo ownerCard;
                if (clientCardInfoDict.TryGetValue(ack.CardInstanceId, out ownerCard))
                {
                    ownerCard.EvolutionLevel = (ushort)ack.EvolutionLevel;
                }
            }
            if (EventOnCardEvolutionAck != null)
            {
                EventOnCardEvolutionAck(ack); 
            }
        }

		protected void OnCardSacrificeAck(CardSacrificeAck ack)
		{
            if (EventOnCardDecomposeAck != null)
            {
                EventOnCardDecomposeAck(ack);
            }
		}

        /// <summary>
        /// Reborn writes evolution, over-fly, level and exp together from the ack, each level cast
        /// to ushort.
        /// </summary>
        void OnCardRebornAck(CardRebornAck ack)
        {
            if (ack.Result == 0)
            {
                ClientCardInfo ownerCard;
                if (clientCardInfoDict.TryGetValue(ack.CardInstanceId, out ownerCard))
                {
                    ownerCard.EvolutionLevel = (ushort)ack.EvolutionLevel;
                    ownerCard.OverFlyLevel = (ushort)ack.OverFlyLevel;
                    ownerCard.Level = (ushort)ack.Level;
                    ownerCard.Exp = ack.Exp;
                }
            }
            if (EventOnCardRebornAck != null)
            {
                EventOnCardRebornAck(ack);
            }
        }

        /// <summary>
        /// Only OverFlyLevel is applied, and only on Result 0 for a cached card.
        /// </summary>
        void OnCardOverFlyAck(CardOverFlyAck ack)
        {
            if (ack.Result == 0)
            {
                ClientCardInfo ownerCard;
                if (clientCardInfoDict.TryGetValue(ack.CardInstanceId, out ownerCard))
                {
                    ownerCard.OverFlyLevel = (ushort)ack.OverFlyLevel;
                }
            }
            if (EventOnCardOverFlyAck != null)
            {
                EventOnCardOverFlyAck(ack);
            }
        }

		private void OnStrengthEnergySupplementAck(StrengthEnergySupplementAck ack)
		{
			if(EventOnStrengthEnergySupplementAck !=null)
			{
				EventOnStrengthEnergySupplementAck(ack);
			}
		}
		
		
#endregion
		
#region 装备挂包系统
		/// <summary>
		/// Full rebuild of the equip cache. A repeated instance id in the message makes
		/// Dictionary.Add throw, which leaves the cache partly filled.
		/// </summary>
		private void OnEquipListAck(EquipListAck equipListAck)
		{
			clientEquipDict.Clear ();
			foreach (ProEquipInfo equip in equipListAck.Equip)
			{
				clientEquipDict.Add (equip.InstanceId, new ClientEquipInfo (equip));
			}
			LastEquipListUpdateTime = System.DateTime.Now;
		}
		
		/// <summary>
		/// Incremental add; Dictionary.Add throws if an equip id is already cached.
		/// </summary>
		protected void OnEquipGetNtf(EquipGetNtf msg)
		{
		
		    foreach (ProEquipInfo equip in msg.Equips)
		    {		    
		        clientEquipDict.Add (equip.InstanceId, new ClientEquipInfo (equip));
		    }
		    LastEquipListUpdateTime = System.DateTime.Now;
		    
		    if(EventOnEquipGetNtf != null)
		    {
		    	EventOnEquipGetNtf ();
		    }	
		}
		
		/// <summary>
		/// Full rebuild of equip fragments; no event is raised.
		/// </summary>
		private void OnEquipFragmentListAck(EquipFragmentListAck equipFragmentListAck)
		{
			clientEquipFragmentList.Clear ();
			foreach (ProEquipFragmentInfo fragInfo in equipFragmentListAck.Fragment)
			{
				ClientEquipFragmentInfo clientEquipFragmentInfo = new ClientEquipFragmentInfo (fragInfo);
				clientEquipFragmentList.Add (clientEquipFragmentInfo);
			}
			LastEquipFragmentListUpdateTime = System.DateTime.Now;
		}
		
		/// <summary>
		/// Same update rules as card fragments, keyed by EquipId: 0 removes, nonzero sets or adds,
		/// and unknown plus zero is ignored.
		/// </summary>
		private void OnEquipFragmentUpdateNtf(EquipFragmentUpdateNtf msg)
		{
			bool isFind = false;
			foreach (ClientEquipFragmentInfo clientEquipFragment in clientEquipFragmentList)
			{
				if (clientEquipFragment.EquipId == msg.Fragment.EquipId)
				{
					isFind = true;
					if (msg.Fragment.CollectCount == 0)
					{
						clientEquipFragmentList.Remove (clientEquipFragment);
					}
					else
					{
						clientEquipFragment.CurrCount = msg.Fragment.CollectCount;
					}
					break;
				}
			}
			if (!isFind && msg.Fragment.CollectCount != 0)
			{
				ClientEquipFragmentInfo clientEquipFragment = new ClientEquipFragmentInfo (msg.Fragment);
				clientEquipFragmentList.Add (clientEquipFragment);
			}
			LastEquipFragmentListUpdateTime = System.DateTime.Now;
		}
		
		protected void OnEquipFragmentCombineAck(EquipFragmentCombineAck msg)
		{
			if(EventOnEquipFragmentCombineAck!=null)
			{
				EventOnEquipFragmentCombineAck(msg);
			}	
		}
		
		protected void OnEquipDecomposeAck(EquipDecomposeAck msg)
		{
			if(EventOnEquipDecomposeAck != null)
			{
				EventOnEquipDecomposeAck (msg);
			}
		}
		
		/// <summary>
		/// Builds the deltas passed to the event by reading HPAdd and AttackAdd before EnhanceLevel
		/// is changed and again after. This relies on those properties following EnhanceLevel.
		/// Example: level 3 to 5 with HPAdd going from 30 to 50 gives deltaLevel 2 and deltaHP 20.
		/// On failure or an uncached equip, all three deltas stay 0.
		/// </summary>
		private void OnEquipEnhanceAck(EquipEnhanceAck equipEnhanceAck)
		{
            int deltaLevel = 0;
            int deltaHP = 0;
            int deltaAttack = 0;
            if (equipEnhanceAck.Result == 0)
            {
                ClientEquipInfo equip = null;
                if (clientEquipDict.TryGetValue(equipEnhanceAck.EquipInstanceId, out equip))
                {
                    deltaLevel = (int)(equipEnhanceAck.EnhanceLevel - equip.EnhanceLevel);
                    deltaHP =  equip.HPAdd;
                    deltaAttack = equip.AttackAdd;
   
                    equip.EnhanceLevel = equipEnhanceAck.EnhanceLevel;
                    equip.EnhanceGameMoney = equipEnhanceAck.EnhanceGameMoney;
                    LastEquipListUpdateTime = System.DateTime.Now;

                    deltaHP = equip.HPAdd - deltaHP;
                    deltaAttack = equip.AttackAdd - deltaAttack;

                    // If the equip sits on a card, that card's equip data is flagged as changed so
                    // the new bonuses are picked up.
                    var card = equip.GetOwner();
                    if (card != null)
                    {
                        card.SetEquipDirtyFlag();
                    }
                }
            }
            if (EventOnEquipEnhanceAck != null)
            {
                 EventOnEquipEnhanceAck(equipEnhanceAck, deltaLevel, deltaHP, deltaAttack);
            }
		}

        /// <summary>
        /// Writes the rolled reform values onto currentEquipReformResult. This happens only on
        /// Result 0 with a pending reform and a property in the ack. A ReformInfo is created first
        /// if the pending object has none.
        /// </summary>
        private void OnEquipReformAck(EquipReformAck equipReformAck)
        {
            if (equipReformAck.Result == 0 && currentEquipReformResult != null && equipReformAck.ReformProperty != null)
            {
                if (currentEquipReformResult.ReformInfo == null)
                {
                    currentEquipReformResult.ReformInfo = new EquipReformPropertyInfo();
                }
                currentEquipReformResult.ReformInfo.Attack = equipReformAck.ReformProperty.Attack;
                currentEquipReformResult.ReformInfo.HP = equipReformAck.ReformProperty.HP;
                currentEquipReformResult.ReformInfo.DamageRecvAdd = equipReformAck.ReformProperty.DamageRecvAdd;
                currentEquipReformResult.ReformInfo.DamageAdd = equipReformAck.ReformProperty.DamageAdd;
                var card = currentEquipReformResult.GetOwner(); 
                if (card != null)
                {
                    card.SetEquipDirtyFlag();
                }
            }
            if (EventOnEquipReformAck != null)
            {
                EventOnEquipReformAck(equipReformAck);
            }
        }

        /// <summary>
        /// Applies the saved reform only when the ack's equip id matches the pending reform. It
        /// then copies the count and the four property values into the clientEquipDict entry. The
        /// pending reform is cleared after a match even if the equip is not cached, so a later ack
        /// cannot match it again.
        /// </summary>
        private void OnEquipReformSaveResultAck(EquipReformSaveResultAck equipReformSaveResultAck)
        {
            if (currentEquipReformResult != null && currentEquipReformResult.InstanceId == equipReformSaveResultAck.EquipInstanceId)
            {
                ClientEquipInfo equip = null;
                if (clientEquipDict.TryGetValue(equipReformSaveResultAck.EquipInstanceId, out equip))
				{
					equip.ReformCount = equipReformSaveResultAck.ReformCount;
                    if (equip.ReformInfo == null)
                    {
                        equip.ReformInfo = new EquipReformPropertyInfo();
                    }
                    equip.ReformInfo.Attack = equipReformSaveResultAck.ReformProperty.Attack;
                    equip.ReformInfo.HP = equipReformSaveResultAck.ReformProperty.HP;
                    equip.ReformInfo.DamageRecvAdd = equipReformSaveResultAck.ReformProperty.DamageRecvAdd;
                    equip.ReformInfo.DamageAdd = equipReformSaveResultAck.ReformProperty.DamageAdd;
                    LastEquipListUpdateTime = System.DateTime.Now;
                }
                currentEquipReformResult = null;
            }
            if (EventOnEquipReformSaveResultAck != null)
            {
                EventOnEquipReformSaveResultAck(equipReformSaveResultAck);
            }
        }

        /// <summary>
        /// Forwards the ack only; no card or equip state is changed here.
        /// </summary>
        private void OnAutoEquipAck(AutoEquipAck ack)
        {
            if (EventOnAutoEquipAck != null)
            {
                EventOnAutoEquipAck(ack);
            }
        }
		
#endregion
		
#region 功法挂包系统
		
		/// <summary>
		/// Full rebuild of the kongfu cache; a repeated id in the message makes Dictionary.Add
		/// throw.
		/// </summary>
		private void OnKongfuListAck(KongfuListAck kongfuListAck)
		{
			clientKongfuDict.Clear ();
			foreach (ProKongfuInfo kongfu in kongfuListAck.Kongfu)
			{
				clientKongfuDict.Add (kongfu.InstanceId, new ClientKongfuInfo (kongfu));
			}
			lastKongfuListUpdateTime = System.DateTime.Now;
		}
		
		/// <summary>
		/// Also stores avoidBattleEndTime from the ack. Entries with CurrCount 0 are dropped. Then
		/// each kongfu from GetKeepExistKongfuList(true) with no kept entry gets a placeholder that
		/// has only KongfuId set. Example: keep list {101, 102} with a message holding 101 at count
		/// 2 yields 101 from the message plus an empty 102.
		/// </summary>
		private void OnKongfuFragmentListAck(KongfuFragmentListAck kongfuFragmentListAck)
		{
			clientKongfuFragmentList.Clear ();
			avoidBattleEndTime = kongfuFragmentListAck.AvoidFightEndTime;
			// Only message entries whose config has IsFragmentKeepExsit are recorded here. That
			// set is what stops the keep-list pass from adding a duplicate placeholder.
			HashSet<int> existKongfuFragmentList = new HashSet<int>(); 
			foreach (ProKongfuFragmentInfo fragInfo in kongfuFragmentListAck.Fragment)
			{
				ClientKongfuFragmentInfo clientKongfuFragmentInfo = new ClientKongfuFragmentInfo (fragInfo);
			
				if (clientKongfuFragmentInfo.CurrCount == 0)
				{
					continue;
				}
				this.clientKongfuFragmentList.Add (clientKongfuFragmentInfo);
				if (clientKongfuFragmentInfo.ConfKongfuInfo.IsFragmentKeepExsit)
				{
					existKongfuFragmentList.Add(clientKongfuFragmentInfo.KongfuId);
				}
			}

            List<ConfKongfu> keepExistKongfuList = LogicDataHelper.ConfigDataLoader.GetKeepExistKongfuList(true);
            
            foreach (ConfKongfu confKongfu in keepExistKongfuList)
            {
                if (!existKongfuFragmentList.Contains(confKongfu.ID))
                { 
                    ProKongfuFragmentInfo zeroFragmentInfo = new ProKongfuFragmentInfo();
                    zeroFragmentInfo.KongfuId = confKongfu.ID;
                    clientKongfuFragmentList.Add(new ClientKongfuFragmentInfo(zeroFragmentInfo));
                }
            }

            if(EventOnKongfuFragmentListAck!=null)
			{
				this.EventOnKongfuFragmentListAck(kongfuFragmentListAck);
			}
		}
		
		/// <summary>
		/// Matches by KongfuId and replaces that entry's fragment pieces with the ones in the
		/// message. An unknown KongfuId is added even when all its pieces are zero, which differs
		/// from the card and equip fragment handlers.
		/// </summary>
		private void OnKongfuFragmentUpdateNtf(KongfuFragmentUpdateNtf msg)
		{
			bool isFind = false;
			foreach (ClientKongfuFragmentInfo clientKongfuFragment in this.clientKongfuFragmentList)
			{
				if (clientKongfuFragment.KongfuId == msg.Fragment.KongfuId)
				{
					isFind = true;
                    bool isAllZero = true;
                    // Cleared before refilling, so pieces missing from the message do not linger.
                    // isAllZero starts true, so a message with no pieces counts as all zero.
                    clientKongfuFragment.Fragment.Clear();
                    foreach (ProKongfuFragmentInfo.KongfuFragment fragment in msg.Fragment.Fragment)
                    {
                        clientKongfuFragment.Fragment.Add(new KongfuFragment((short)fragment.Index, fragment.Num));
                        if (fragment.Num != 0)
                        {
                            isAllZero = false;
                        }
                    }
                    
                    // An emptied entry is removed only if its config does not keep it; kept
                    // entries stay as zero-count rows, matching the placeholders from the list
                    // ack.
                    if (isAllZero && !clientKongfuFragment.ConfKongfuInfo.IsFragmentKeepExsit)
                    {
                        this.clientKongfuFragmentList.Remove(clientKongfuFragment);
                    }
					break;
				}
			}
			if (!isFind)
			{
				ClientKongfuFragmentInfo clientKongfuFragment = new ClientKongfuFragmentInfo(msg.Fragment);
				this.clientKongfuFragmentList.Add (clientKongfuFragment);
			}
			this.LastKongfuFragmentListUpdateTime = System.DateTime.Now;
            if (EventOnKongfuFragmentUpdateNtf != null)
            {
                this.EventOnKongfuFragmentUpdateNtf();
            }
		}
		
		protected void OnKongfuFragmentCombineAck(KongfuFragmentCombineAck msg)
		{
		   if(this.EventOnKongfuFragmentCombineAck!=null)
		  	{
		  		this.EventOnKongfuFragmentCombineAck(msg);
		  	}
		}
		

		/// <summary>
		/// On success, copies enhance level, reform level and both exp values from the ack. The
		/// lookup goes through GameClient.instance.playerContext rather than this instance. The
		/// owning card, if any, is flagged afterwards.
		/// </summary>
		protected void OnKongfuEnhanceAck(KongfuEnhanceAck msg)
		{
			if(msg.Result == 0)
			{
                ClientKongfuInfo kongfu = GameClient.instance.playerContext.GetClientKongfuInfoById(msg.Kongfu.InstanceId);
				kongfu.EnhanceLevel = msg.Kongfu.EnhanceLevel;
				kongfu.ReformLevel = msg.Kongfu.ReformLevel;
				kongfu.CurrentExp = msg.Kongfu.CurrentExp;
				kongfu.TotalExp = msg.Kongfu.TotalExp;
	
				var card = kongfu.GetOwner();
				if (card != null)
				{
					card.SetKongfuDirtyFlag();
				}
			}
			
			if(EventOnKongfuEnhanceAck != null)
			{
				this.EventOnKongfuEnhanceAck(msg);
			}
		}
		
		/// <summary>
		/// The ack carries only ReformLevel, so the target kongfu is found through
		/// currReformKongfuInstanceId, which must be set when the reform request is sent.
		/// </summary>
		protected void OnKongfuReformAck(KongfuReformAck msg)
		{
			if(msg.Result == 0)
			{
                ClientKongfuInfo kongfu = GameClient.instance.playerContext.GetClientKongfuInfoById(currReformKongfuInstanceId);
				kongfu.ReformLevel = msg.ReformLevel;
                
                var card = kongfu.GetOwner();
                if (card != null)
                {
                    card.SetKongfuDirtyFlag();
                }
            }
            if (EventOnKongfuReformAck != null)
            {
                this.EventOnKongfuReformAck(msg);
            }
		}
		
		/// <summary>
		/// Forwards the ack only; removed kongfu arrive separately through OnKongfuRemoveNtf.
		/// </summary>
		protected void OnKongfuDecomposeAck(KongfuDecomposeAck msg)
		{
			if(this.EventOnKongfuDecomposeAck!=null)
			{
				this.EventOnKongfuDecomposeAck(msg);
			}
		}
		
#endregion
		
#region 道具系统

		/// <summary>
		/// Type selects the mode: 1 replaces everything, 2 subtracts, and 3 adds. Any other type
		/// changes nothing, but the item list time is still stamped.
		/// </summary>
		private void OnItemUpdateNtf(ItemUpdateNtf itemUpdateNtf)
		{
			switch (itemUpdateNtf.Type)
			{
			case 1://全量更新
			    this.clientItemDict.Clear ();
				foreach (var itemInfo in itemUpdateNtf.ItemList) {
					// A repeated ItemId in a full update makes Dictionary.Add throw.
					this.clientItemDict.Add (itemInfo.ItemId, new ClientItemInfo (itemInfo.ItemId, itemInfo.ItemNum));
				}
				break;
			case 2://删除
				foreach (var itemInfo in itemUpdateNtf.ItemList) {
					if (this.clientItemDict.ContainsKey (itemInfo.ItemId))
                    {
                        // Strictly greater is required to keep the entry. Example: with 5 held,
                        // deleting 3 leaves 2, while deleting 5 or more removes the item entirely.
                        if (this.clientItemDict[itemInfo.ItemId].Count > itemInfo.ItemNum)
                        {
                            this.clientItemDict[itemInfo.ItemId].Count -= itemInfo.ItemNum;
                        }
                        else
                        {
                            this.clientItemDict.Remove(itemInfo.ItemId);
                        }
					}
				}
				break;
			case 3://增量
				foreach (var itemInfo in itemUpdateNtf.ItemList) {
					if (this.clientItemDict.ContainsKey (itemInfo.ItemId)) {
                        // An existing entry's Count is increased in place; a new ItemId is added
                        // with the message count.
                        this.clientItemDict[itemInfo.ItemId].Count += itemInfo.ItemNum;
					} else {
						this.clientItemDict.Add (itemInfo.ItemId, new ClientItemInfo (itemInfo.ItemId, itemInfo.ItemNum));
					}
				}
				break;
			default:
				break;
			}
			this.lastItemListUpdateTime = DateTime.Now;
		}
		
		private void OnItemUseAck(ItemUseAck itemUseAck)
		{
			if(EventOnItemUseAck != null)
			{
				EventOnItemUseAck(itemUseAck);
			}
		}
		
#endregion

        private void OnGalleryInfoAck(GalleryInfoAck ack)
        {
            if (EventOnGalleryInfoAck != null)
            {
                EventOnGalleryInfoAck(ack);
            }
		}

        /// <summary>
        /// Shop type 1 lists every configured arena shop item, in config dictionary order. Items
        /// present in the message are built with server data and the rest from config alone. Type 2
        /// lists only the message's items, each matched to its mystery shop config. Other types
        /// leave both lists alone, but the event still fires.
        /// </summary>
        protected void OnShopListAck(ShopListAck msg)
        {
            if (msg.ShopType == 1)
            {
                this.PvpCreditShopItemList.Clear();
                // A currency value sent with the list is applied before the items are built.
                if (msg.NeedCurrency != null)
                {
				    SetCurrencyValue (msg.NeedCurrency.Type, msg.NeedCurrency.Value);	
			    }
                Dictionary<int, ConfArenaShop> confMap = LogicDataHelper.ConfigDataLoader.GetArenaShopMap();
                foreach (var confInfo in confMap)
                {
                    bool isFind = false;
                    // Each configured item scans the message items linearly; the first match is
                    // used and the scan stops.
                    foreach (var item in msg.Item)
                    {
                        if (confInfo.Key == item.ShopItemId)
                        {
                            ClientShopItemInfo shopItem = new ClientShopItemInfo(confInfo.Value, item);
                            this.PvpCreditShopItemList.Add(shopItem);
                            isFind = true;
                            break;
                        }
                    }
                    if (!isFind)
                    {
                        ClientShopItemInfo shopItem = new ClientShopItemInfo(confInfo.Value);
                        this.PvpCreditShopItemList.Add(shopItem);
                    }
                }

                this.LastPvpCreditShopListUpdateTime = DateTime.Now;
            }
            else if (msg.ShopType == 2)
            {
                this.CardSoulShopItemList.Clear();
                if (msg.NeedCurrency != null)
                {
                    SetCurrencyValue(msg.NeedCurrency.Type, msg.NeedCurrency.Value);
                }
                foreach (var item in msg.Item)
                {
                    ConfMysteryShop confMysteryShopItem = LogicDataHelper.ConfigDataLoader.GetMysteryShopItem(item.ShopItemId);
                    ClientShopItemInfo shopItem = new ClientShopItemInfo(confMysteryShopItem, item);
                    CardSoulShopItemList.Add(shopItem);
                } 
                CardSoulShopFreeRefreshCount = msg.FreeRefreshNum;
                CardSoulShopGoldRefreshCount = msg.GoldRefreshNum;
                // NextFreeRefreshTime is read as a tick count through the DateTime(long)
                // constructor.
                CardSoulShopNextFreeRefreshTime = new DateTime(msg.NextFreeRefreshTime);
                LastCardSoulShopListUpdateTime = DateTime.Now;
            }
            
		    if(EventOnShopListAck != null)
			{
				EventOnShopListAck (msg);
			}
        }
	 
    }
		
}
