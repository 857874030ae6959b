/*
 * Runs a scripted PVP fight. The battle turns off auto-casting and overrides UseSkillBall to
 * false. On every tick, OnTick runs each script entry whose time has come. An entry either tells
 * the listener to open a story board or fade out, or asks a given card to cast its active skill.
 * mScriptIndex only moves forward, so each entry runs at most once.
 */
using System.Collections.Generic;
using Quaterex.ProjectM.BattleSimulater.FightActorNs;

namespace Quaterex.ProjectM.BattleSimulater
{
    /// <summary>
    /// One step of the demo fight's script, at time ms of battle time.
    /// </summary>
    public class DemoPvpBattleScriptItem
    {
        public enum Type
        {
            StartStroyBoard,
            CastSkill,
            Fadeout,
        }

        public Type type;
        /// <summary>
        /// Battle time in ms. The script must be sorted by time: the loop stops at the first entry
        /// not yet due, so times 500 then 300 would hold both entries back until 500.
        /// </summary>
        public int time;
        /// <summary>
        /// team and cardId pick the caster, and only CastSkill entries use them.
        /// </summary>
        public int team;
        public int cardId;
        public int stroyBoardId;
    }

    /// <summary>
    /// The opening demo: a PVP fight whose active skills come only from its script, at no ball
    /// cost, and whose script also opens story boards and the fade-out.
    /// </summary>
    public class DemoPvpBattle : PvpBattle
    {
        private IDemoPvpBattleListener mListener;
        private List<DemoPvpBattleScriptItem> mBattleScript;
        /// <summary>
        /// Index of the next script entry still to run.
        /// </summary>
        private int mScriptIndex;

        public DemoPvpBattle(int tickDeltaTime, int randSeed, PvpBattleSimCtx simCtx, IDemoPvpBattleListener listener,
            PlayerBattleTeamInfo team0, PlayerBattleTeamInfo team1, List<DemoPvpBattleScriptItem> battleScript)
            : base(0, tickDeltaTime, randSeed, simCtx, listener, team0, team1)
        {
            mListener = listener;
            mBattleScript = battleScript;
        }

        protected override bool UseSkillBall
        {
            get { return false; }
        }

        protected override void OnTick()
        {
            // A while loop, so every entry due in the same tick runs. TickFrame calls OnTick
            // before the actor ticks, so a cast request is seen by that same tick's actor tick.
            while (mScriptIndex < mBattleScript.Count && mBattleScript[mScriptIndex].time <= CurrTime)
            {
                DemoPvpBattleScriptItem item = mBattleScript[mScriptIndex++];
                switch (item.type)
                {
                    case DemoPvpBattleScriptItem.Type.StartStroyBoard:
                        mListener?.OnDemoPvpBattleStartStroyBoard(item.stroyBoardId);
                        break;
                    case DemoPvpBattleScriptItem.Type.CastSkill:
                        // Finds the first living card of that team on the field with the given
                        // card id. If there is none, the entry is skipped and never retried.
                        FightActor actor = mActorList.Find(a => a.TeamId == item.team && a.IsOnField && !a.IsDead
                            && a is CardFightActor && ((CardFightActor)a).CardInfo.CardId == item.cardId);
                        if (actor != null)
                        {
                            // The request only sets a flag. The actor's next Tick clears it
                            // whether or not the skill can start, so a cast blocked by cooldown,
                            // stun or a running cast is lost.
                            actor.RequestCastActiveSkill();
                        }
                        break;
                    case DemoPvpBattleScriptItem.Type.Fadeout:
                        mListener?.OnDemoPvpBattleFadeout();
                        break;
                }
            }
        }

        internal override bool CanAutoCastActiveSkill(FightActor actor)
        {
            // With auto-casting off, active skills start only from script requests.
            return false;
        }
    }
}
