/*
 * Tests the PVE events, meaning JuXianZhuang challenges, sweeps and challenge refreshes and the
 * active instances, by sending requests through PlayerContext and taking the matching ack from the
 * session's Ask. Fights are simulated on the client's team and then sent for replay by the
 * GameServer. The rules checked are the daily challenge count, sweeps allowed only on completed
 * levels, refreshes paid in gold from the VIP privilege table, and the result codes for each
 * refusal. Two further tests drive the JuXianZhuang screen and the event list through the UI.
 */
using System;
using System.Linq;
using ProjectM.Server;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Tasks;
using UnityEngine;
using Xunit;
using Client = ProjectM.Tests.GameSession;

namespace ProjectM.Tests
{
    /// <summary>
    /// PVE events: the treasure (active) instances and the JuXianZhuang event, through PlayerContext
    /// and the event screens against the server stand-in, which replays the fights.
    /// </summary>
    [Collection("Engine")]
    public class PveEventTests
    {
        /// <summary>
        /// BanditChief is a JuXianZhuang instance id; GoldVault and TrainingGrounds are
        /// active-instance ids.
        /// </summary>
        const int BanditChief = 1251, GoldVault = 1, TrainingGrounds = 2;

        /// <summary>
        /// Fights the level on the client's team as PveBattleTask does, without input, to its end.
        /// </summary>
        static PveBattleSimCtx Fight(Client c, int levelId, int monsterLevel)
        {
            var simCtx = new PveBattleSimCtx();
            // Uses a fixed seed of 7 and no input commands. The monster level is passed in, so
            // JuXianZhuang fights can use the event's raised level.
            var battle = new PveBattle(1, ConstDefine.BattleTickFrameTime, 7, monsterLevel, simCtx, null, levelId, c.Pc.GetPlayerBattleTeamInfo(), false);
            while (!battle.IsBattleEnd && battle.CurrTime < GameServer.PveReplayMaxTime)
            {
                battle.TickFrame();
            }
            // Only the sim context is returned, because that is what the verify requests carry.
            return simCtx;
        }

        static ProJuxianzhuangActiveInfo Info(Client c)
        {
            return c.Ask<JuxianzhuangActiveInfoAck>(h => c.Pc.EventOnJuXianZhuangActiveInfoAck += h, () => c.Pc.OnJuxianzhuangActiveInfoReq()).DefaultActive;
        }

        static JuxianzhuangFightResultVerifyAck Verify(Client c, ProJuxianzhuangLevelInfo level, PveBattleSimCtx simCtx, bool isDefault = true)
        {
            // isDefault is passed straight to the request; the tests use false to get
            // InstanceUnknown.
            return c.Ask<JuxianzhuangFightResultVerifyAck>(h => c.Pc.EventOnJuxianzhuangFightResultVerifyAck += h, () => c.Pc.OnJuxianzhuangFightResultVerifyReq(level.InstanceId, level.LevelId, simCtx, isDefault));
        }

        static JuxianzhuangSweepAck Sweep(Client c, ProJuxianzhuangLevelInfo level)
        {
            return c.Ask<JuxianzhuangSweepAck>(h => c.Pc.EventOnJuxianzhuangSweepAck += h, () => c.Pc.OnJuxianzhuangSweepReq(level.InstanceId, level.LevelId, true));
        }

        static JuxianzhuangChallengeNumRefreshAck Refresh(Client c, bool isDefault = true)
        {
            return c.Ask<JuxianzhuangChallengeNumRefreshAck>(h => c.Pc.EventOnJuxianzhuangChallengeNumRefreshAck += h, () => c.Pc.OnJuxianzhuangChallengeNumRefreshReq(isDefault));
        }

        static PVEActiveFightResultVerifyAck VerifyActive(Client c, int instanceId, int levelId)
        {
            // Each call runs a full fight, using the monster level from the server's config for
            // that level, before it sends the result.
            PveBattleSimCtx simCtx = Fight(c, levelId, c.Server.Config.GetPveLevelInfo(levelId).MonsterLevel);
            return c.Ask<PVEActiveFightResultVerifyAck>(h => c.Pc.EventOnPVEActiveFightResultVerifyAck += h, () => c.Pc.OnPveActiveFightResultVerify(instanceId, levelId, simCtx));
        }

        [Fact]
        public void AWonJuXianZhuangLevelPaysAndCanBeSweptUntilARefreshBuysChallengesAgain()
        {
            using (var c = new Client(a => a.Level = 10))
            {
                ProJuxianzhuangActiveInfo info = Info(c);
                // The start and end are tick counts, and the current time must fall inside that
                // window.
                Assert.True(new DateTime(info.ActiveStartTime) <= DateTime.Now && DateTime.Now < new DateTime(info.ActiveEndTime));
                Assert.Equal(new[] { BanditChief, 1252 }, info.InstanceIdList);
                Assert.Equal(new[] { 1221, 1222, 1223 }, info.LevelInfo.Where(l => l.InstanceId == BanditChief).Select(l => l.LevelId));
                ProJuxianzhuangLevelInfo level = info.LevelInfo[0];
                // The event's monster level is the configured one plus 2.
                Assert.Equal(c.Server.Config.GetPveLevelInfo(level.LevelId).MonsterLevel + 2, level.MonsterLevel);
                Assert.False(level.IsCompleted);
                Assert.Equal(GameServer.JuxianzhuangChallengesADay, c.Pc.JuXianZhuangRemainChallengeCount);

                // The first win uses one challenge. With GameServer.JuxianzhuangChallengesADay at
                // 3, the count goes 3 to 2 here, and then to 1 and 0 with the two sweeps below.
                JuxianzhuangFightResultVerifyAck won = Verify(c, level, Fight(c, level.LevelId, level.MonsterLevel));
                Assert.Equal(0, won.Result);
                Assert.Equal(2, c.Pc.JuXianZhuangRemainChallengeCount);
                Assert.Contains(won.DropInfo.ItemDrop, d => d.Type == (int)ItemType.CardFragment && d.Id == 1002);
                Assert.True(Info(c).LevelInfo[0].IsCompleted);

                // Sweeping is allowed once the level is completed. Each sweep uses a challenge, a
                // sweep of one run returns a single drop entry, and a third sweep at 0 challenges
                // is refused.
                Assert.Equal(0, Sweep(c, level).Result);
                JuxianzhuangSweepAck last = Sweep(c, level);
                Assert.Equal(0, last.Result);
                Assert.Single(last.DropInfo);
                Assert.Equal(0, c.Pc.JuXianZhuangRemainChallengeCount);
                Assert.Equal(GameServer.InstanceRefused, Sweep(c, level).Result);

                int gold = c.Pc.goldMoney;
                // The refresh costs the first entry of VIP 0's refresh cost list and restores the
                // full daily count. After one refresh, VIP 0 has no refreshes left.
                JuxianzhuangChallengeNumRefreshAck refresh = Refresh(c);
                Assert.Equal(0, refresh.Result);
                Assert.Equal(gold - c.Server.Config.GetVIPPrivilege(0).JuxianzhuangChallengeRefreshCost[0], c.Pc.goldMoney);
                Assert.Equal(GameServer.JuxianzhuangChallengesADay, c.Pc.JuXianZhuangRemainChallengeCount);
                Assert.Equal(1, c.Pc.JuXianZhuangUsedRefreshCount);
                Assert.Equal(0, c.Pc.JuXianZhuangRemainRefreshCount);
            }
        }

        [Fact]
        public void JuXianZhuangResultsAreReplayedOnTheEventsMonsterLevelAndRulesRefuseTheRest()
        {
            // GoldMoney 10 is set so that the refresh below cannot be afforded.
            using (var c = new Client(a => { a.Level = 10; a.GoldMoney = 10; }))
            {
                ProJuxianzhuangLevelInfo hard = Info(c).LevelInfo[1];
                // The second level, at the event's raised monster level, is lost by this team.
                PveBattleSimCtx lost = Fight(c, hard.LevelId, hard.MonsterLevel);
                Assert.Equal(TeamId.BANDIT, lost.WinTeam);
                // The honest loss is reported as PveFightLost, the same context flipped to ARMY as
                // not reproduced, and the non-default request as unknown. None of the three uses a
                // challenge or completes the level.
                Assert.Equal(GameServer.PveFightLost, Verify(c, hard, lost).Result);
                lost.WinTeam = TeamId.ARMY;
                Assert.Equal(GameServer.PveFightNotReproduced, Verify(c, hard, lost).Result);
                Assert.Equal(GameServer.InstanceUnknown, Verify(c, hard, lost, false).Result);
                Assert.Equal(GameServer.JuxianzhuangChallengesADay, c.Pc.JuXianZhuangRemainChallengeCount);
                Assert.False(Info(c).LevelInfo[1].IsCompleted);
                Assert.Equal(GameServer.InstanceRefused, Sweep(c, hard).Result);

                // A refresh is refused while challenges remain. The server's count is then set to
                // 0 directly, so a verify is refused for lack of challenges and a default refresh
                // fails as InstanceNotEnough, with the 10 gold untouched.
                Assert.Equal(GameServer.InstanceRefused, Refresh(c).Result);
                c.Server.Account.JuxianzhuangChallengeNumLeft = 0;
                Assert.Equal(GameServer.InstanceRefused, Verify(c, hard, lost).Result);
                Assert.Equal(GameServer.InstanceUnknown, Refresh(c, false).Result);
                Assert.Equal(GameServer.InstanceNotEnough, Refresh(c).Result);
                Assert.Equal(10, c.Server.Account.GoldMoney);
            }
        }

        [Fact]
        public void ActiveInstancesOpenInTheirBonusTimeAndAreFoughtByLevelUpToTheirWinsADay()
        {
            using (var c = new Client(a => a.Level = 7))
            {
                ActiveInstanceInfoAck info = c.Ask<ActiveInstanceInfoAck>(h => c.Pc.EventOnActiveInstanceInfoAck += h, () => c.Pc.OnActiveInstanceReq());
                ProPVEActiveInstanceInfo gold = info.InstanceInfo.Single(i => i.ActiveInstanceId == GoldVault);
                // GoldVault is open now and TrainingGrounds is not. The client copies GoldVault's
                // 3 challenges and records its id as ChuangWangBaoZangInstanceId.
                Assert.True(gold.IsOpen);
                Assert.False(info.InstanceInfo.Single(i => i.ActiveInstanceId == TrainingGrounds).IsOpen);
                Assert.Equal(3, gold.ChallengeCountLeft);
                Assert.Equal(3, c.Pc.MoneyInstanceChallengeCount);
                Assert.Equal(GoldVault, c.Pc.ChuangWangBaoZangInstanceId);

                // A closed instance, level 1202 in GoldVault and level 1211 in GoldVault each get
                // a refusal code, without a challenge being used.
                Assert.Equal(GameServer.InstanceRefused, VerifyActive(c, TrainingGrounds, 1211).Result);
                Assert.Equal(GameServer.InstanceRefused, VerifyActive(c, GoldVault, 1202).Result);
                Assert.Equal(GameServer.InstanceUnknown, VerifyActive(c, GoldVault, 1211).Result);
                int money = c.Pc.gameMoney;
                // Three wins take the count from 2 down to 0, and ack and client agree each time.
                // Money goes up, and a fourth fight is refused.
                for (int left = 2; left >= 0; left--)
                {
                    PVEActiveFightResultVerifyAck ack = VerifyActive(c, GoldVault, 1201);
                    Assert.Equal(0, ack.Result);
                    Assert.Equal(left, ack.ChallengeCountLeft);
                    Assert.Equal(left, c.Pc.MoneyInstanceChallengeCount);
                }
                Assert.True(c.Pc.gameMoney > money);
                Assert.Equal(GameServer.InstanceRefused, VerifyActive(c, GoldVault, 1201).Result);
            }
        }

        [Fact]
        public void TheJuXianZhuangScreenHidesTheLoadingOverlayAndShowsTheEventsCountsAndDifficulties()
        {
            using (var c = new Client(a => a.Level = 10))
            {
                ProJuxianzhuangActiveInfo info = Info(c);
                // As the launcher does: the overlay loads once and waits paused.
                UITaskManager.Instance.InitLoadingUI();
                // Waits until the loading task has loaded and is paused, before the screen is
                // started.
                Client.RunUntil(() => UITaskManager.Instance.GetUITask("LoadingUITask").state == TaskState.Paused);
                JuXianZhuangWeiRenUITask task = UITaskManager.Instance.StartUITask<JuXianZhuangWeiRenUITask>(typeof(JuXianZhuangWeiRenUITask).Name, t => t.SetupForStart(info, true));
                JuXianZhuangWeiRenUIController ui = null;
                // Waits, with a limit of 200, for the screen to show at least three instance rows.
                Client.RunUntil(() => (ui = UnityEngine.Object.FindObjectOfType<JuXianZhuangWeiRenUIController>()) != null && ui.InstanceGrid.transform.childCount >= 3, 200);
                try
                {
                    // Opening the screen leaves the loading overlay not running.
                    Assert.NotEqual(TaskState.Running, UITaskManager.Instance.GetUITask("LoadingUITask").state);
                    Assert.Equal("3", ui.ChallengeCountLabel.text);
                    Assert.False(string.IsNullOrEmpty(ui.FreshTimeLabel.text));
                    Transform row = ui.InstanceGrid.transform.Find("Item000");
                    Assert.Equal("Bandit Chief", row.Find("NameLabel").GetComponent<UILabel>().text);

                    // Calls the button's onClick listener directly with null rather than
                    // simulating a click, then runs one frame of 0.02 before looking for the
                    // difficulty selector.
                    UIEventListener.Get(row.Find("ChallengeButton").gameObject).onClick(null);
                    EngineHost.RunFrame(0.02f);
                    JuXianZhuangDifficultSelectUIController select = UnityEngine.Object.FindObjectOfType<JuXianZhuangDifficultSelectUIController>();
                    // The first three levels' fight powers appear on the three selectors in order,
                    // and the fourth selector is hidden.
                    Assert.Equal(info.LevelInfo.Take(3).Select(l => l.FightPower.ToString()), new[] { select.LevelSelect0, select.LevelSelect1, select.LevelSelect2 }.Select(d => d.FightPowerLabel.text));
                    Assert.False(select.LevelSelect3.gameObject.activeSelf);
                }
                finally
                {
                    task.Stop();
                }
            }
        }

        /// <summary>
        /// Entering the invasion event, which opens no screen, leaves the event list answering clicks.
        /// </summary>
        [Fact]
        public void EnteringTheInvasionEventLeavesTheEventListAnsweringClicks()
        {
            using (var c = new Client(a => a.Level = 10))
            {
                // The tips box instance is set up before the main scene starts.
                TipsBoxTask.InitTipBoxTaskInstance();
                Task main = UITaskManager.Instance.StartUITask(typeof(MainSceneUITask).Name, null);
                AnnouncementUIController announcement = null;
                // The click on Confirm is part of the wait condition, so it is retried on each
                // check until the announcement exists and the click succeeds.
                Client.RunUntil(() => (announcement = UnityEngine.Object.FindObjectOfType<AnnouncementUIController>()) != null && UICamera.Click(announcement.ConfirmButton.gameObject), 300);
                Client.RunFrames(10);
                // The main scene's PVEEx button opens the event list, and the wait ends once an
                // item is selected.
                Assert.True(UICamera.Click(UnityEngine.Object.FindObjectOfType<MainSceneUIController>().PVEExButton.gameObject));
                PVEEventUIController ui = null;
                Client.RunUntil(() => (ui = UnityEngine.Object.FindObjectOfType<PVEEventUIController>()) != null && ui.currentSelectedItem != null, 300);
                try
                {
                    // The invasion item is clicked twice, and 60 frames are run. A click on
                    // another item must then still select it.
                    Assert.True(UICamera.Click(ui.moJiaoRuQinController.unlockObj));
                    Assert.True(UICamera.Click(ui.moJiaoRuQinController.unlockObj));
                    Client.RunFrames(60);
                    Assert.True(UICamera.Click(ui.jieBiaoController.unlockObj));
                    Assert.Same(ui.jieBiaoController, ui.currentSelectedItem);
                }
                finally
                {
                    // Both tasks are stopped even if an assert failed.
                    UITaskManager.Instance.GetUITask("PVEEventUITask").Stop();
                    main.Stop();
                }
            }
        }
    }
}
