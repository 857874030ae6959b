using System;
using System.Linq;
using ProjectM.Server;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Xunit;
using Xunit.Abstractions;

namespace ProjectM.Tests
{
    /// <summary>
    /// An instance level's fight as PveBattleTask runs it, committed through PlayerContext to the
    /// server stand-in, which replays it.
    /// </summary>
    [Collection("Engine")]
    public class PveBattleTests
    {
        readonly ITestOutputHelper _out;

        public PveBattleTests(ITestOutputHelper output)
        {
            _out = output;
        }

        /// <summary>
        /// Fights the level on the client's team as PveBattleTask does, without input, to its end.
        /// </summary>
        static PveBattleSimCtx Fight(PveInstanceTests.Client c, ClientPveLevelInfo level, int seed)
        {
            var simCtx = new PveBattleSimCtx();
            var battle = new PveBattle(1, ConstDefine.BattleTickFrameTime, seed, level.ConfPveLevelInfo.MonsterLevel, simCtx, null, level.LevelId, c.Pc.GetPlayerBattleTeamInfo(), false);
            while (!battle.IsBattleEnd && battle.CurrTime < GameServer.PveReplayMaxTime)
            {
                battle.TickFrame();
            }
            return simCtx;
        }

        [Fact]
        public void Scratch()
        {
            using (var c = new PveInstanceTests.Client(a => a.Level = 5))
            {
                ClientPveInstanceInfo instance = c.Pc.GetInstanceInfoById(1);
                ClientPveLevelInfo level = instance.DifficultEasyInfo.LevelList[0];
                for (int seed = 1; seed < 2; seed++)
                {
                    var simCtx = new PveBattleSimCtx();
                    var battle = new PveBattle(1, ConstDefine.BattleTickFrameTime, seed, level.ConfPveLevelInfo.MonsterLevel, simCtx, null, level.LevelId, c.Pc.GetPlayerBattleTeamInfo(), false);
                    var seen = new System.Collections.Generic.HashSet<int>(); int wave = -1;
                    while (!battle.IsBattleEnd && battle.CurrTime < GameServer.PveReplayMaxTime)
                    {
                        battle.TickFrame();
                        if (battle.CurrWaveIndex != wave) { wave = battle.CurrWaveIndex; _out.WriteLine("wave " + wave + " at " + battle.CurrTime); }
                        foreach (var t in new[]{0,1}) foreach (var x in battle.GetTeamActorList(t)) { if (x.IsDead && seen.Add(x.ActorId)) _out.WriteLine("dead " + t + "/" + x.ActorId + " at " + battle.CurrTime);
                          if (battle.CurrTime % 10000 == 0) _out.WriteLine("  " + battle.CurrTime + " actor " + t + "/" + x.ActorId + " hp " + x.CurrHP + " loc " + x.CurrLocation + " state " + x.CurrState); }
                    }
                    _out.WriteLine("seed " + seed + " win " + simCtx.WinTeam + " time " + battle.CurrTime + " dead " + battle.GetTeamActorList(0).Count(x => x.IsDead));
                }
            }
        }
    }
}
