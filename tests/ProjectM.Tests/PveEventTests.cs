using System;
using System.Linq;
using ProjectM.Server;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.LogicData;
using Xunit;
using Xunit.Abstractions;

namespace ProjectM.Tests
{
    [Collection("Engine")]
    public class PveEventTests
    {
        readonly ITestOutputHelper _out;
        public PveEventTests(ITestOutputHelper o) { _out = o; }

        [Fact]
        public void Scratch()
        {
            using (var c = new PveInstanceTests.Client(a => a.Level = 10))
            {
                foreach (int lv in new[] { 1201, 1202, 1203, 1211, 1212, 1221, 1222, 1223, 1231, 1232 })
                foreach (int ml in new[] { 2, 4, 6, 8, 10 })
                {
                    string r = "";
                    for (int seed = 1; seed < 4; seed++)
                    {
                        var simCtx = new PveBattleSimCtx();
                        var battle = new PveBattle(1, ConstDefine.BattleTickFrameTime, seed, ml, simCtx, null, lv, c.Pc.GetPlayerBattleTeamInfo(), false);
                        while (!battle.IsBattleEnd && battle.CurrTime < GameServer.PveReplayMaxTime) battle.TickFrame();
                        r += " " + (battle.IsBattleEnd ? simCtx.WinTeam.ToString() : "-") + "/" + battle.CurrTime / 1000;
                    }
                    _out.WriteLine(lv + " ml " + ml + ":" + r);
                }
            }
        }
    }
}
