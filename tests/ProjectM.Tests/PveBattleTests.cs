/*
 * Runs instance-level fights with the battle simulator in the same way as the battle task, commits
 * them through PlayerContext to the GameServer held by the session, and checks what is paid or
 * refused and what the client's data shows afterwards. Fight ticks a seeded PveBattle, built from
 * the client's battle team, to its end. Commit optionally announces the level start and then sends
 * the completion, returning the verify ack that the session's Ask receives. Payment is checked
 * through exp and level-up, strength, items, card exp, stars, the next level's lock and the
 * chapter box state. The last test drives the real screens through the guided first battle.
 */
using System;
using System.Linq;
using ProjectM.Server;
using Quaterex.ProjectM.BattleSimulater;
using Quaterex.ProjectM.ClientLogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Tasks;
using UnityEngine;
using Xunit;
using Client = ProjectM.Tests.GameSession;

namespace ProjectM.Tests
{
    /// <summary>
    /// An instance level's fight as PveBattleTask runs it, committed through PlayerContext to the
    /// server stand-in, which replays it.
    /// </summary>
    [Collection("Engine")]
    public class PveBattleTests
    {
        /// <summary>
        /// Fights the level on the client's team as PveBattleTask does, skipping each wave's ball
        /// draw, to its end.
        /// </summary>
        static PveBattle Fight(Client c, ClientPveLevelInfo level, int seed)
        {
            // The seed and the client's team fix the run, and the tests rely on the server's
            // replay reaching the same end: a changed WinTeam is reported as not reproduced.
            var battle = new PveBattle(1, ConstDefine.BattleTickFrameTime, seed, level.ConfPveLevelInfo.MonsterLevel, new PveBattleSimCtx(), null, level.LevelId, c.Pc.GetPlayerBattleTeamInfo(), false);
            int wave = -1;
            // Capped at GameServer.PveReplayMaxTime of battle time, so a fight that never ends
            // still stops.
            while (!battle.IsBattleEnd && battle.CurrTime < GameServer.PveReplayMaxTime)
            {
                // wave starts at -1, so the first wave also counts as new. Each new wave index
                // gets exactly one WaveStartDelayStop command before the next tick.
                if (battle.CurrWaveIndex != wave)
                {
                    wave = battle.CurrWaveIndex;
                    battle.PushPlayerInputCmd(new PlayerInputCmd { CmdType = PlayerInputCmdType.WaveStartDelayStop });
                }
                battle.TickFrame();
            }
            return battle;
        }

        /// <summary>
        /// Starts the level's fight on the server and commits the fight's record as the battle task does.
        /// </summary>
        static PVECommonFightResultVerifyAck Commit(Client c, ClientPveInstanceDifficultInfo difficulty, ClientPveLevelInfo level, PveBattleSimCtx simCtx, bool start = true)
        {
            if (start)
            {
                // Registers the level start with the server; passing start false is how a test
                // commits a fight that was never started.
                c.Pc.OnPveInstanceLevelStart(1, difficulty.diffcultType, level);
            }
            // Ask is given a way to subscribe to EventOnPVECommonFightResultVerifyAck and the call
            // that sends the completion, and returns the ack delivered to that event.
            return c.Ask<PVECommonFightResultVerifyAck>(h => c.Pc.EventOnPVECommonFightResultVerifyAck += h, () => c.Pc.OnPveInstanceLevelComplete(1, difficulty.diffcultType, level, simCtx));
        }

        [Fact]
        public void AWonFightIsReplayedAndPaysTheLevelWithItsStars()
        {
            // The account starts one exp point below level 5's LevelUpExp, so any exp reward
            // raises it to level 6.
            int levelUpExp = PveInstanceTests.Conf.GetPlayerLevelInfo(5).LevelUpExp;
            using (var c = new Client(a => { a.Level = 5; a.Exp = levelUpExp - 1; }))
            {
                ClientPveInstanceDifficultInfo easy = c.Pc.GetInstanceInfoById(1).DifficultEasyInfo;
                ClientPveLevelInfo level = easy.LevelList[0];
                ConfPveLevelInfo conf = level.ConfPveLevelInfo;
                PveBattle battle = Fight(c, level, 4242);
                Assert.Equal(TeamId.ARMY, battle.SimCtx.WinTeam);
                // Expected stars are 3 minus the dead army actors, but at least 1. For example,
                // none dead gives 3, two dead give 1, and four dead still give 1.
                uint stars = (uint)Math.Max(1, 3 - battle.GetTeamActorList(TeamId.ARMY).Count(x => x.IsDead));
                int strength = c.Pc.strength;
                uint stones = c.Pc.GetItemCountById(4001);
                ClientCardInfo card = c.Pc.battleTeamCardList[0];

                PVECommonFightResultVerifyAck ack = Commit(c, easy, level, battle.SimCtx);

                Assert.Equal(0, ack.Result);
                Assert.Equal(stars, ack.StarNum);
                // The player exp paid equals the level's strength cost.
                Assert.Equal(conf.StrengthCost, ack.DropInfo.PlayerExp);
                Assert.True(ack.DropInfo.IsPlayerLevelUp);
                Assert.Equal(5, ack.DropInfo.OrgPlayerLevel);
                Assert.Equal(6, ack.DropInfo.NewPlayerLevel);
                Assert.Equal(6, c.Pc.bjLevel);
                // Worked through: (LevelUpExp - 1) + StrengthCost - LevelUpExp leaves StrengthCost
                // - 1 exp at level 6.
                Assert.Equal(conf.StrengthCost - 1, c.Pc.bjExp);
                Assert.Equal(strength - conf.StrengthCost, c.Pc.strength);
                // Exactly one more of item 4001 after the win.
                Assert.Equal(stones + 1, c.Pc.GetItemCountById(4001));
                Assert.Equal(c.Pc.battleTeamCardList.Count, ack.DropInfo.CardExp.Count);
                // Every team card gets an exp entry, and the first card's Exp afterwards equals
                // CardExpPerMonsterLevel times the level's monster level.
                Assert.Equal(GameServer.CardExpPerMonsterLevel * conf.MonsterLevel, card.Exp);
                Assert.True(level.IsCompleted);
                Assert.Equal(stars, level.StarNum);
                Assert.False(easy.LevelList[1].IsLock);
                // Chapter box 0 is marked 1 only when the stars reach the first reward's StarNum.
                // The next line checks that the server account's chapter holds the same value.
                Assert.Equal(stars >= easy.ConfPveLevelListInfo.Reward[0].StarNum ? 1 : 0, easy.boxState[0]);
                Assert.Equal(easy.boxState[0], c.Server.Account.Chapters.Single().DifficultList.Single().BoxState[0]);
            }
        }

        /// <summary>
        /// Only a started fight of an open level whose end the replay reproduces is paid.
        /// </summary>
        [Fact]
        public void AFightNotStartedOnALockedLevelOrNotReproducedIsNotPaid()
        {
            using (var c = new Client(a => a.Level = 5))
            {
                ClientPveInstanceDifficultInfo easy = c.Pc.GetInstanceInfoById(1).DifficultEasyInfo;
                ClientPveLevelInfo level = easy.LevelList[0];
                PveBattle battle = Fight(c, level, 7);
                int exp = c.Pc.bjExp, strength = c.Pc.strength;

                // The first commit skips the start; the second targets the second level, which is
                // still locked; the third reports a BANDIT win that the replay does not reach.
                // Each gets its own refusal code.
                Assert.Equal(GameServer.InstanceRefused, Commit(c, easy, level, battle.SimCtx, false).Result);
                Assert.Equal(GameServer.InstanceRefused, Commit(c, easy, easy.LevelList[1], battle.SimCtx).Result);
                battle.SimCtx.WinTeam = TeamId.BANDIT;
                Assert.Equal(GameServer.PveFightNotReproduced, Commit(c, easy, level, battle.SimCtx).Result);

                // None of the refused commits changed exp, strength or completion, or created a
                // server record for the level.
                Assert.Equal(exp, c.Pc.bjExp);
                Assert.Equal(strength, c.Pc.strength);
                Assert.False(level.IsCompleted);
                Assert.Null(c.Server.Account.InstanceLevel(1, 1, level.LevelId));
            }
        }

        /// <summary>
        /// The first level, opened while the guide stands at it, starts the guided battle; its
        /// script holds the fight at the move prompt until a hero is dragged onto the scripted cell.
        /// </summary>
        [Fact]
        public void TheGuidedFirstBattleWaitsForTheScriptedMove()
        {
            // Guide data is process-wide, so it is cleared before the test and again in the outer
            // finally.
            UserGuideUITask.ClearUserGuideCommonData();
            // Created here and destroyed in the outer finally, after everything that uses it has
            // stopped.
            GameObject uiRoot = new GameObject("UIRoot", typeof(UIRoot)); // the scene's, as example/Player makes it
            try
            {
                // UserGuideId 1 puts the account at the start of the user guide.
                using (var c = new Client(a => a.UserGuideId = 1))
                {
                    // The main scene's and the adventure map's guide steps, as their screens end them.
                    UserGuideUITask.OnUserGuideComplete(2);
                    // Guide steps 2 and 3 are marked complete so that the guide stands at the
                    // first level.
                    UserGuideUITask.OnUserGuideComplete(3);
                    UITaskManager.Instance.InitLoadingUI();
                    // The level list is started for instance 1 after the loading UI is set up.
                    PveInstanceLevelsTask levels = UITaskManager.Instance.StartUITask<PveInstanceLevelsTask>(typeof(PveInstanceLevelsTask).Name, t => t.SetupForStart(1));
                    PveInstanceLevelsUIController levelsUI = null;
                    // RunUntil keeps checking, with a limit of 200, until the list has a cloned
                    // level item; that item is then clicked.
                    Client.RunUntil(() => (levelsUI = UnityEngine.Object.FindObjectOfType<PveInstanceLevelsUIController>()) != null && levelsUI.transform.Find("Levels/ScrollView/Grid/LevelItemSource(Clone)") != null, 200);
                    Assert.True(UICamera.Click(levelsUI.transform.Find("Levels/ScrollView/Grid/LevelItemSource(Clone)").gameObject));

                    UserGuideBattleUIController guide = null;
                    // The guided battle has a far larger limit, 1500, before its controller exists
                    // with the touch collider active.
                    Client.RunUntil(() => (guide = UnityEngine.Object.FindObjectOfType<UserGuideBattleUIController>()) != null && guide.touchCollider.activeInHierarchy, 1500);
                    try
                    {
                        Assert.Equal(UserGuideBattleUIController.GuideType.Xiaoman, guide.currentGuideType);
                        // Clicks the touch collider at most 10 times, running one frame after
                        // each, until the collider goes inactive and the Xiaoman guide is past.
                        for (int i = 0; i < 10 && guide.touchCollider.activeInHierarchy; i++)
                        {
                            UICamera.Click(guide.touchCollider);
                            Client.RunFrames(1);
                        }
                        Client.RunUntil(() => guide.userGuide02.activeInHierarchy, 300);
                        Assert.Equal(UserGuideBattleUIController.GuideType.TouchGuide, guide.currentGuideType);

                        BattleSceneController field = UnityEngine.Object.FindObjectOfType<BattleSceneController>();
                        GameObject hero = field.GetComponentsInChildren<PMCharacterController>().First(x => x.IsArmy()).gameObject;
                        // Cell 4,0 is not the scripted cell: the prompt stays up and time stays
                        // stopped at timeScale 0.
                        Assert.True(UICamera.Drag(hero, field.transform.Find("ArmyArea/4,0").gameObject));
                        Client.RunFrames(2);
                        Assert.True(guide.userGuide02.activeInHierarchy);
                        Assert.Equal(0f, Time.timeScale);

                        // Dragging to 3,0 ends the prompt, and the battle resumes at timeScale
                        // 1.5.
                        Assert.True(UICamera.Drag(hero, field.transform.Find("ArmyArea/3,0").gameObject));
                        Client.RunFrames(2);
                        Assert.False(guide.userGuide02.activeInHierarchy);
                        Assert.Equal(1.5f, Time.timeScale);
                    }
                    finally
                    {
                        // Time.timeScale is global, so it is restored to 1 whatever the asserts
                        // did. The guided battle task is stopped only if it exists, and the level
                        // list is stopped as well.
                        Time.timeScale = 1f;
                        UITaskManager.Instance.GetUITask("UserGuidePveBattleTask")?.Stop();
                        levels.Stop();
                    }
                }
            }
            finally
            {
                UnityEngine.Object.Destroy(uiRoot);
                UserGuideUITask.ClearUserGuideCommonData();
            }
        }
    }
}
