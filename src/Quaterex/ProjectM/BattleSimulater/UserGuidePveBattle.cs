/*
 * Runs a PVE battle that walks a tutorial script in order, raising each step through the listener
 * once its wave's fight has run the step's time. OnTick looks only at the step at mScriptIndex, so
 * the script must be sorted by wave and then by time. A raised step holds the script until
 * OnUserGuideEnd clears it. While a UserGuide or CastSkillUserGuide step waits, only commands that
 * IsGuideInput matches get through.
 */
using System.Collections.Generic;
using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.Config;

namespace Quaterex.ProjectM.BattleSimulater
{
    /// <summary>
    /// One guide step: at timeInWave ms into wave waveIndex's fight. UserGuide and
    /// CastSkillUserGuide steps wait for the command pveUserGuideInput names, made by card
    /// pveUserGuideCardId (on monster pveUserGuideDestMonsterId for an attack).
    /// </summary>
    public class UserGuidePveBattleScriptItem
    {
        public enum Type
        {
            StartXiaoman,
            UserGuide,
            CastSkillUserGuide,
        }

        public Type type;
        public int waveIndex;
        public int timeInWave;
        public int xiaomanId;
        public int pveUserGuideId;
        public int pveUserGuideCardId;
        public int pveUserGuideDestMonsterId;
        public PlayerInputCmd pveUserGuideInput;
    }

    /// <summary>
    /// The tutorial fight: a PVE battle that raises its script's steps. While a step waits, only
    /// the command it asks for is taken; OnUserGuideEnd closes the step.
    /// </summary>
    public class UserGuidePveBattle : PveBattle
    {
        private IUserGuidePveBattleListener mListener;
        private List<UserGuidePveBattleScriptItem> mGuideScript;
        /// <summary>
        /// Index of the next step to check; it only moves forward, past steps that were raised or
        /// whose wave is over.
        /// </summary>
        private int mScriptIndex;
        /// <summary>
        /// Raised step not yet closed. While it is set, OnTick raises nothing more; a StartXiaoman
        /// step holds the script this way but does not filter input.
        /// </summary>
        private UserGuidePveBattleScriptItem mWaitingItem;

        public UserGuidePveBattle(ulong battleId, int tickDeltaTime, int randSeed, int pveLevel, PveBattleSimCtx simCtx,
            IUserGuidePveBattleListener listener, int levelId, PlayerBattleTeamInfo team, bool isReplay, int autoFight,
            List<UserGuidePveBattleScriptItem> guideScript)
            : base(battleId, tickDeltaTime, randSeed, pveLevel, simCtx, listener, levelId, team, isReplay)
        {
            mListener = listener;
            mGuideScript = guideScript;
            // This goes through the override below, but mWaitingItem is still null here, so the
            // command reaches the base queue unfiltered.
            if (autoFight != 0)
            {
                PushPlayerInputCmd(new PlayerInputCmd { CmdType = PlayerInputCmdType.ChangeAutoFightState });
            }
        }

        public override bool PushPlayerInputCmd(PlayerInputCmd cmd)
        {
            // Returns false without queueing when a waiting step rejects the command.
            if (mWaitingItem != null && mWaitingItem.type != UserGuidePveBattleScriptItem.Type.StartXiaoman && !IsGuideInput(cmd))
            {
                return false;
            }
            return base.PushPlayerInputCmd(cmd);
        }

        public void OnUserGuideEnd()
        {
            mWaitingItem = null;
        }

        protected override void OnTick()
        {
            base.OnTick();
            // A negative WaveFightStartTime means the current wave's fight has not started, so no
            // step time can be measured.
            if (mWaitingItem != null || mScriptIndex >= mGuideScript.Count || WaveFightStartTime < 0)
            {
                return;
            }
            UserGuidePveBattleScriptItem item = mGuideScript[mScriptIndex];
            // A step for a wave already passed is dropped without being raised, one step per tick.
            if (item.waveIndex < CurrWaveIndex)
            {
                ++mScriptIndex;
                return;
            }
            // For example, with the fight started at 3000 and timeInWave 1500, the step fires on
            // the first tick where CurrTime reaches 4500. A step for a later wave waits here.
            if (item.waveIndex != CurrWaveIndex || CurrTime < WaveFightStartTime + item.timeInWave)
            {
                return;
            }
            // The index advances before the listener is called, so each step is raised at most
            // once.
            ++mScriptIndex;
            mWaitingItem = item;
            if (item.type == UserGuidePveBattleScriptItem.Type.StartXiaoman)
            {
                mListener?.OnUserGuidePveBattleStartXiaoman(item);
                return;
            }
            if (item.type == UserGuidePveBattleScriptItem.Type.CastSkillUserGuide)
            {
                GiveSkillBallsForCast(item.pveUserGuideCardId);
            }
            mListener?.OnUserGuidePveBattleUserGuideStart(item);
        }

        /// <summary>
        /// Fills the pool with the balls the guided card's skill costs, so the cast can be made.
        /// </summary>
        private void GiveSkillBallsForCast(int cardId)
        {
            CardFightActor actor = FindCard(cardId);
            if (actor == null || actor.ActiveSkill == null)
            {
                return;
            }
            // The card's own kind is cleared first and then Cost balls of it are added, so the
            // pool ends with exactly Cost of that kind. For example, pool [A, B, A] for an A card
            // with Cost 3 becomes [B, A, A, A].
            SkillBallPool.RemoveAll(ball => ball == actor.ProfessionType);
            for (int i = 0; i < actor.ActiveSkill.ConfActiveSkillInfo.Cost; ++i)
            {
                SkillBallPool.Add(actor.ProfessionType);
            }
            mListener?.OnUserGuidePveBattleResetSkillBall(new List<ProfessionType>(SkillBallPool));
        }

        private CardFightActor FindCard(int cardId)
        {
            // Returns the first card actor with that config card id that is on the field and
            // alive, or null.
            return mActorList.Find(a => a is CardFightActor && ((CardFightActor)a).CardInfo.CardId == cardId && a.IsOnField && !a.IsDead) as CardFightActor;
        }

        private bool IsGuideInput(PlayerInputCmd cmd)
        {
            PlayerInputCmd expected = mWaitingItem.pveUserGuideInput;
            // A step with no expected command accepts nothing.
            if (expected == null || cmd.CmdType != expected.CmdType)
            {
                return false;
            }
            CardFightActor card = FindCard(mWaitingItem.pveUserGuideCardId);
            // If the guided card is not found, the source actor is not checked.
            if (card != null && cmd.SrcActor != card.ActorId)
            {
                return false;
            }
            switch (cmd.CmdType)
            {
                case PlayerInputCmdType.ActorMove2Grid:
                    return cmd.DestGridIndex == expected.DestGridIndex;
                case PlayerInputCmdType.ActorAttack:
                    // Param holds the target's actor id. A step monster id of 0 accepts any
                    // target.
                    MonsterFightActor monster = GetFightActorByActorId((ushort)cmd.Param) as MonsterFightActor;
                    return mWaitingItem.pveUserGuideDestMonsterId == 0
                        || (monster != null && monster.ConfMonsterInfo.MonsterId == mWaitingItem.pveUserGuideDestMonsterId);
                default:
                    return true;
            }
        }
    }
}
