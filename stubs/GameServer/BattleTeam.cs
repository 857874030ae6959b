// Stands in for the game's server: the battle team: a card into a slot, the formation and auto equip.
using System.Collections.Generic;
using System.Linq;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    public partial class GameServer
    {
        /// <summary>
        /// The result of a refused card change, formation or auto equip.
        /// </summary>
        public const int BattleTeamRefused = -1;

        /// <summary>
        /// The auto equip result when no free equipment fits an empty slot (the client's NoneOfFreeEquip).
        /// </summary>
        public const int NoneOfFreeEquip = -2;

        const int FormationColumns = BattleFieldDefine.GridColumnCount / 2;

        /// <summary>
        /// Puts the entering card into the slot in place of the leaving one (0 for an empty slot); the
        /// slot keeps its formation cell and what it wears, a new fighting slot takes the first free
        /// cell. Refused for a slot that ConfBattleTeamSlotUnlock keeps locked at the player's level,
        /// a leaving card that is not the slot's, and an entering card that is unknown, already in the
        /// team or the same character as another slot's card. The team goes before the ack.
        /// </summary>
        void Handle(Session s, BattleTeamChangeCardReq req)
        {
            Account a = Account;
            ConfBattleTeamSlotUnlock unlock = req.Index < ConstDefine.BattleTeamSize ? Config.GetBattleTeamSlotUnlock((int)req.Index) : null;
            TeamSlot slot = a.Team.FirstOrDefault(t => t.Index == req.Index);
            ProCardInfo enter = FindCard(req.EnterCardInstanceId);
            if (unlock == null || unlock.UnlockPlayerLevel > a.Level || (slot == null ? 0 : slot.CardInstanceId) != req.LeaveCardInstanceId
                || enter == null || InTeam(enter) || a.Team.Any(t => t != slot && Character(t.CardInstanceId) == Character(enter.InstanceId)))
            {
                s.Send(new BattleTeamChangeAck { Result = BattleTeamRefused });
                return;
            }
            if (slot == null)
            {
                slot = new TeamSlot { Index = req.Index, Grid = req.Index < ConstDefine.BattleTeamFightingCount ? FreeCell() : new ProVector2D() };
                a.Team.Insert(a.Team.Count(t => t.Index < req.Index), slot);
            }
            slot.CardInstanceId = enter.InstanceId;
            s.Send(BattleTeamInfo());
            s.Send(new BattleTeamChangeAck { Result = 0 });
        }

        string Character(ulong cardInstanceId)
        {
            return Config.GetCardInfo(FindCard(cardInstanceId).CardId).CharacterNameSpell;
        }

        /// <summary>
        /// The first formation cell, column by column, that no fighting slot stands on.
        /// </summary>
        ProVector2D FreeCell()
        {
            for (int x = 0; ; x++)
            {
                for (int y = 0; y < BattleFieldDefine.GridRowCount; y++)
                {
                    if (!Account.Team.Any(t => t.Index < ConstDefine.BattleTeamFightingCount && t.Grid.X == x && t.Grid.Y == y))
                        return new ProVector2D { X = x, Y = y };
                }
            }
        }

        /// <summary>
        /// Moves the fighting cards to the given cells. Refused unless it names each fighting slot once,
        /// with its card, and different cells of the team's formation (FormationColumns by GridRowCount).
        /// </summary>
        void Handle(Session s, CardEmbattleReq req)
        {
            List<TeamSlot> fighting = Account.Team.Where(t => t.Index < ConstDefine.BattleTeamFightingCount).ToList();
            int n = req.CardInstanceId.Count;
            if (n != fighting.Count || req.BattleTeamIndex.Count != n || req.CardGrid.Count != n || req.BattleTeamIndex.Distinct().Count() != n
                || req.CardGrid.Select(g => g.X * BattleFieldDefine.GridRowCount + g.Y).Distinct().Count() != n
                || req.CardGrid.Any(g => g.X < 0 || g.X >= FormationColumns || g.Y < 0 || g.Y >= BattleFieldDefine.GridRowCount)
                || Enumerable.Range(0, n).Any(i => !fighting.Any(t => t.Index == req.BattleTeamIndex[i] && t.CardInstanceId == req.CardInstanceId[i])))
            {
                s.Send(new CardEmbattleAck { Result = BattleTeamRefused });
                return;
            }
            for (int i = 0; i < n; i++)
            {
                fighting.First(t => t.Index == req.BattleTeamIndex[i]).Grid = new ProVector2D { X = req.CardGrid[i].X, Y = req.CardGrid[i].Y };
            }
            s.Send(BattleTeamInfo());
            s.Send(new CardEmbattleAck { Result = 0 });
        }

        /// <summary>
        /// Fills each empty equipment slot of the team slot (slot index SubType - 1) with the free
        /// equipment of that kind with the most stars, then enhance level; NoneOfFreeEquip when none fits.
        /// </summary>
        void Handle(Session s, AutoEquipReq req)
        {
            Account a = Account;
            TeamSlot slot = a.Team.FirstOrDefault(t => t.Index == req.BattleTeamSlotIndex);
            if (slot == null)
            {
                s.Send(new AutoEquipAck { Result = BattleTeamRefused });
                return;
            }
            int worn = 0;
            for (int i = 0; i < slot.Equip.Length; i++)
            {
                ProEquipInfo best = slot.Equip[i] != 0 ? null : a.Equips
                    .Where(e => (int)Config.GetEquipInfo(e.EquipId).SubType - 1 == i && !a.Team.Any(t => t.Equip.Contains(e.InstanceId)))
                    .OrderByDescending(e => Config.GetEquipInfo(e.EquipId).Star).ThenByDescending(e => e.EnhanceLevel).FirstOrDefault();
                if (best != null)
                {
                    slot.Equip[i] = best.InstanceId;
                    worn++;
                }
            }
            if (worn == 0)
            {
                s.Send(new AutoEquipAck { Result = NoneOfFreeEquip });
                return;
            }
            s.Send(BattleTeamInfo());
            s.Send(new AutoEquipAck { Result = 0 });
        }
    }
}
