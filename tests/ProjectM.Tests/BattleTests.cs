/*
 * Runs whole PVE battles on the config data under the repository's StreamingAssets folder and
 * checks the winner, replay determinism and timed buf expiry. Each test builds a team with
 * MakeTeam and creates a PveBattle through StartBattle, which also gives the battle to a Recorder.
 * The Recorder stamps each callback with Battle.CurrTime. RunToEnd then ticks frames until
 * IsBattleEnd or a frame cap. The constructor sets the static LogicDataHelper.ConfigDataLoader, so
 * it has to run before any battle is built. The Recorder's Trace list is what the replay test
 * compares between two runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.BattleSimulater.Buf;
using Quaterex.ProjectM.BattleSimulater.FightActorNs;
using Quaterex.ProjectM.BattleSimulater.Process;
using Quaterex.ProjectM.BattleSimulater.Skill;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.ConfigDataLoader;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Xunit;

namespace ProjectM.Tests
{
    /// <summary>
    /// Runs PVE fights on the shipped config data, built as PveBattleTask builds them.
    /// </summary>
    public class BattleTests
    {
        private const int LevelId = 101;
        /// <summary>
        /// Card config ids from the shipped data; MakeTeam gives them slots in argument order.
        /// </summary>
        private const int AttackerCard = 1001;
        private const int DefenderCard = 1002;
        private const int ShooterCard = 1003;

        /// <summary>
        /// Writes down what the battle reports, with the battle time of each report.
        /// </summary>
        private class Recorder : IPveBattleListener
        {
            /// <summary>
            /// StartBattle sets this right after constructing the battle; every recording callback
            /// reads its CurrTime.
            /// </summary>
            public BattleBase Battle;
            /// <summary>
            /// One line per recorded event, as "time event actorId value". Two equal lists mean the
            /// same events, at the same times, in the same order.
            /// </summary>
            public List<string> Trace = new List<string>();
            /// <summary>
            /// Wave indexes in the order OnPveWaveEnd reports them; the tests compare the count
            /// with WaveCount.
            /// </summary>
            public List<int> WavesEnded = new List<int>();
            /// <summary>
            /// Counted so a test can check that the end is reported exactly once.
            /// </summary>
            public int BattleEndCount;
            /// <summary>
            /// Pairs of battle time and buf instance. Expired below is read the same way to measure
            /// how long each buf lasted.
            /// </summary>
            public List<KeyValuePair<int, FightBuf>> Attached = new List<KeyValuePair<int, FightBuf>>();
            public List<KeyValuePair<int, FightBuf>> Expired = new List<KeyValuePair<int, FightBuf>>();
            /// <summary>
            /// Keyed by buf instance, so attaching the same instance again overwrites the earlier
            /// value.
            /// </summary>
            public Dictionary<FightBuf, int> DefendWithBuf = new Dictionary<FightBuf, int>();
            public Dictionary<FightBuf, int> DefendAfterBuf = new Dictionary<FightBuf, int>();

            /// <summary>
            /// A null actor is written as id 0, and events without an amount write value 0. For
            /// example, actor 5 entering at time 0 gives "0 enter 5 0".
            /// </summary>
            private void Add(string what, FightActor actor, int value = 0)
            {
                Trace.Add(string.Format("{0} {1} {2} {3}", Battle.CurrTime, what, actor == null ? 0 : actor.ActorId, value));
            }

            public void OnBattleStart() { }
            public void OnBattleEnd() { BattleEndCount++; }
            public void OnFightActorEnter(FightActor actor) { Add("enter", actor); }
            public void OnFightActorDead(FightActor fightActor) { Add("dead", fightActor); }
            public void OnFightActorLeave(FightActor actor) { }
            public void OnFightActorStateEnter(FightActor actor, FightActor.StateId stateId) { }
            public void OnFightActorStateLeave(FightActor actor, FightActor.StateId stateId) { }
            public void OnFightActorSkillCast(FightActor actor, ActiveSkill skill) { }
            public void OnFightActorProcessStart(FightActor actor, ProcessBase process) { }
            public void OnFightActorProcessEnd(FightActor actor, ProcessBase process) { }
            public void OnFightActorProcessCancel(FightActor actor, ProcessBase process) { }
            /// <summary>
            /// Only the target and the damage are kept; the source actor and isCritical are not
            /// part of the trace.
            /// </summary>
            public void OnFightActorOnHit(FightActor srcActor, FightActor destActor, ActiveSkill skill, int damage, bool isCritical) { Add("hit", destActor, damage); }
            public void OnFightActorOnDodge(FightActor dstActor, ProcessSource source) { Add("dodge", dstActor); }
            /// <summary>
            /// A damage-over-time tick is logged against the buf's owner, because no actor argument
            /// is passed.
            /// </summary>
            public void OnFightActorOnHitByBuf(FightBuf buf, int damage) { Add("dot", buf.OwnerActor, damage); }
            public void OnFightActorOnHeal(FightActor srcActor, FightActor destActor, ActiveSkill skill, int heal) { Add("heal", destActor, heal); }
            public void OnFightActorDetachBuf(FightActor fightActor, ActiveSkill skill, FightBuf buf) { }
            public void OnFightActorOnHealByBuf(FightActor destActor, FightBuf buf, int heal) { Add("hot", destActor, heal); }
            public void OnFightActorAttachBufByBuf(FightActor fightActor, FightBuf buf) { }
            public void OnBufAddSkillBallOnKill(ProfessionType collor, bool isTake, FightActor fightActor) { }
            public void OnFightActorPassiveSkillActive(FightActor actor, FightBuf buf) { }

            /// <summary>
            /// The defence test relies on Defend already including the new buf when this callback
            /// runs.
            /// </summary>
            public void OnFightActorAttachBuf(FightActor fightActor, ActiveSkill skill, FightBuf buf)
            {
                Attached.Add(new KeyValuePair<int, FightBuf>(Battle.CurrTime, buf));
                DefendWithBuf[buf] = fightActor.Defend;
            }

            /// <summary>
            /// The owner's Defend is read after the timed detach, so it should no longer include
            /// the buf's bonus.
            /// </summary>
            public void OnFightActorDetachBufByTime(FightBuf buf)
            {
                Expired.Add(new KeyValuePair<int, FightBuf>(Battle.CurrTime, buf));
                DefendAfterBuf[buf] = buf.OwnerActor.Defend;
            }

            public void OnPveWaveStart(int index, ConfBattleWaveInfo confWaveInfo) { }
            public void OnPveWaveEnd(int index) { WavesEnded.Add(index); }
            public void OnWaveEndDropItem(MonsterFightActor deadActor, bool isBossDrop) { }
            public void OnPveWaveStartDelayEnd(List<ProfessionType> skillBallRandomRecord, int skillBallTakeCount) { }
            public void OnPveTakeSkillBallOnBattleStart(List<ProfessionType> skillBallRandomRecord, int skillBallTakeCount) { }
            public void OnPveMonsterPreEnterBattle(int startLine) { }
            public void OnPveDecreaseTeamSkillBall(ProfessionType professionType, int cost) { }
            public void OnRandomBallStart() { }
            public void OnRandomBallEnd(ProfessionType endColor, bool isFullBallCapacity) { }
            public void OnRandomBallDisappear() { }
            public void OnRandomBallChangeColor(ProfessionType newColor) { }
        }

        /// <summary>
        /// xUnit creates a new instance for each test, so the config is loaded again before every
        /// test.
        /// </summary>
        public BattleTests()
        {
            var loader = new ClientConfigDataLoader();
            loader.Load(ConfigFolder());
            LogicDataHelper.ConfigDataLoader = loader;
        }

        /// <summary>
        /// CallerFilePath is filled in at compile time with this source file's path. For example,
        /// tests/ProjectM.Tests/BattleTests.cs resolves to src/Assets/StreamingAssets/ConfigData at
        /// the repository root, so the source tree must be present when the tests run.
        /// </summary>
        private static string ConfigFolder([CallerFilePath] string testFile = "")
        {
            return Path.Combine(Path.GetDirectoryName(testFile), "../../src/Assets/StreamingAssets/ConfigData");
        }

        /// <summary>
        /// Cards in the first slots, on formation cells (0, row).
        /// </summary>
        private static PlayerBattleTeamInfo MakeTeam(int level, params int[] cardIds)
        {
            // Instance ids start at 1, one per card. The grid cell is (0, i % 3), so three cards
            // take rows 0, 1 and 2, and a fourth card would share row 0 with the first.
            var team = new PlayerBattleTeamInfo();
            for (int i = 0; i < cardIds.Length; ++i)
            {
                var card = new ClientCardInfo(new ProCardInfo { CardId = cardIds[i], InstanceId = (ulong)(i + 1), Level = level });
                card.BattleTeamSlotIndex = i;
                team.CardInfoList.Add(card);
                team.ActorInitGridIndex.Add(new Vector2D(0, i % 3));
            }
            return team;
        }

        private static PveBattle StartBattle(Recorder recorder, PveBattleSimCtx simCtx, int seed, int pveLevel, PlayerBattleTeamInfo team, bool isReplay = false)
        {
            // Every battle uses the same tick length, so CurrTime values from a live run and from
            // its replay can be compared directly.
            var battle = new PveBattle(1, ConstDefine.BattleTickFrameTime, seed, pveLevel, simCtx, recorder, LevelId, team, isReplay);
            recorder.Battle = battle;
            return battle;
        }

        private static void RunToEnd(BattleBase battle)
        {
            // The 100000-frame cap stops a battle that never ends; the callers then assert
            // IsBattleEnd themselves.
            for (int i = 0; i < 100000 && !battle.IsBattleEnd; ++i)
            {
                battle.TickFrame();
            }
        }

        [Fact]
        public void StrongTeamClearsEveryWaveAndWins()
        {
            var recorder = new Recorder();
            var simCtx = new PveBattleSimCtx();
            // Level 60 cards against pveLevel 1 with seed 7; the outcome is fixed by the seed and
            // the data.
            PveBattle battle = StartBattle(recorder, simCtx, 7, 1, MakeTeam(60, AttackerCard, DefenderCard, ShooterCard));

            RunToEnd(battle);

            Assert.True(battle.IsBattleEnd);
            Assert.Equal(TeamId.ARMY, simCtx.WinTeam);
            Assert.Equal(1, recorder.BattleEndCount);
            // Winning means every wave reported its end, not only the last one.
            Assert.Equal(battle.WaveCount, recorder.WavesEnded.Count);
            // At least one ARMY actor must still be alive at the end.
            Assert.Contains(battle.GetTeamActorList(TeamId.ARMY), actor => !actor.IsDead);
        }

        [Fact]
        public void WeakTeamFallsAndLoses()
        {
            var recorder = new Recorder();
            var simCtx = new PveBattleSimCtx();
            // Level 1 cards against pveLevel 80 with the same seed, so the ARMY side is expected
            // to be wiped out.
            PveBattle battle = StartBattle(recorder, simCtx, 7, 80, MakeTeam(1, AttackerCard, DefenderCard, ShooterCard));

            RunToEnd(battle);

            Assert.True(battle.IsBattleEnd);
            Assert.Equal(TeamId.BANDIT, simCtx.WinTeam);
            Assert.All(battle.GetTeamActorList(TeamId.ARMY), actor => Assert.True(actor.IsDead));
            // The loss has to come before the final wave ends.
            Assert.True(recorder.WavesEnded.Count < battle.WaveCount);
        }

        /// <summary>
        /// What the server does to check a result: the same fight again from the seed and the
        /// recorded commands.
        /// </summary>
        [Fact]
        public void ReplayFromSeedAndCommandsGivesTheSameFight()
        {
            var live = new Recorder();
            var liveCtx = new PveBattleSimCtx();
            PveBattle battle = StartBattle(live, liveCtx, 12345, 3, MakeTeam(30, AttackerCard, DefenderCard, ShooterCard));
            // Commands are pushed at frames 30 and 500. The battle must last past frame 500,
            // otherwise the count check below fails.
            for (int i = 0; i < 100000 && !battle.IsBattleEnd; ++i)
            {
                if (i == 30)
                {
                    battle.PushPlayerInputCmd(new PlayerInputCmd { CmdType = PlayerInputCmdType.WaveStartDelayStop });
                }
                if (i == 500)
                {
                    battle.PushPlayerInputCmd(new PlayerInputCmd { CmdType = PlayerInputCmdType.ChangeAutoFightState });
                }
                battle.TickFrame();
            }

            var replay = new Recorder();
            // The replay shares the live run's recorded command list and pushes nothing itself, so
            // any input it sees comes only from the recorded commands.
            var replayCtx = new PveBattleSimCtx { PlayerInputCmdList = liveCtx.PlayerInputCmdList };
            // The seed is read back from the live context, and isReplay is set so the battle
            // follows PlayerInputCmdList instead of live pushes.
            PveBattle replayBattle = StartBattle(replay, replayCtx, liveCtx.RandomSeed, 3, MakeTeam(30, AttackerCard, DefenderCard, ShooterCard), true);
            RunToEnd(replayBattle);

            // Both pushed commands ended up in the context list.
            Assert.Equal(2, liveCtx.PlayerInputCmdList.Count);
            Assert.Equal(liveCtx.WinTeam, replayCtx.WinTeam);
            // Equal end times show that the replay ended on the same frame.
            Assert.Equal(battle.CurrTime, replayBattle.CurrTime);
            Assert.Equal(live.Trace, replay.Trace);
        }

        /// <summary>
        /// The defender's skill puts a timed defence buf on its team: it holds for its Duration,
        /// then goes and takes its defence with it.
        /// </summary>
        [Fact]
        public void SkillBufRaisesDefendUntilItsDurationEnds()
        {
            var recorder = new Recorder();
            // A single defender card with seed 3, so any ARMY-sourced buf comes from that one
            // actor.
            PveBattle battle = StartBattle(recorder, new PveBattleSimCtx(), 3, 1, MakeTeam(30, DefenderCard));
            // Pushed before the first tick, so the auto-fight toggle applies from the start of the
            // battle.
            battle.PushPlayerInputCmd(new PlayerInputCmd { CmdType = PlayerInputCmdType.ChangeAutoFightState });

            RunToEnd(battle);

            // Only bufs whose source is on the ARMY side are kept; bufs that monsters put on the
            // card are ignored.
            List<KeyValuePair<int, FightBuf>> expiredSkillBufs = recorder.Expired.FindAll(e => e.Value.SrcActor.TeamId == TeamId.ARMY);
            Assert.NotEmpty(expiredSkillBufs);
            foreach (KeyValuePair<int, FightBuf> expired in expiredSkillBufs)
            {
                FightBuf buf = expired.Value;
                // The attach time is looked up by buf instance, which pairs each expiry with its
                // own attach.
                int attachTime = recorder.Attached.Find(a => a.Value == buf).Key;
                Assert.True(buf.BufInfo.Duration > 0);
                // Expiry must come exactly Duration after attach. For example, a buf attached at
                // 1000 with Duration 5000 must expire at 6000, which requires Duration to be in
                // CurrTime units.
                Assert.Equal(attachTime + buf.BufInfo.Duration, expired.Key);
                // Defence while the buf is on must be higher than after it expires.
                Assert.True(recorder.DefendWithBuf[buf] > recorder.DefendAfterBuf[buf]);
            }
        }
    }
}
