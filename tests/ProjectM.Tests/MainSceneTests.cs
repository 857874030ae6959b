/*
 * Checks main scene features through the game's PlayerContext against a GameServer signed into by
 * GameSession: renaming, strength and energy purchases, the login announcements and the user guide
 * chain. Rename and Buy wrap their requests in Ask and return only the ack's Result, where 0 is
 * success and negative codes distinguish the refusals. Each test shapes the server account with a
 * setup delegate before sign-in. The guide test clears the static UserGuideUITask data before and
 * after, because that state outlives the session.
 */
using System.Linq;
using ProjectM.Server;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.Tasks;
using Xunit;
using Client = ProjectM.Tests.GameSession;

namespace ProjectM.Tests
{
    /// <summary>
    /// Main scene: renaming, strength and energy purchases, the login announcements and the user
    /// guide, through the game's PlayerContext against the server stand-in.
    /// </summary>
    [Collection("Engine")]
    public class MainSceneTests
    {
        /// <summary>
        /// Item id the server uses up on a rename with needItem; the tests count and remove it by
        /// this id.
        /// </summary>
        const int RenameItem = 4002;

        static int Rename(Client c, string name, bool needItem)
        {
            return c.Ask<PlayerNameChangeAck>(h => c.Pc.EventOnPlayerNameChangeAck += h, () => c.Pc.OnPlayerNameChangeReq(name, needItem)).Result;
        }

        static int Buy(Client c, bool strength, bool energy)
        {
            return c.Ask<StrengthEnergySupplementAck>(h => c.Pc.EventOnStrengthEnergySupplementAck += h, () => c.Pc.OnStrengthEnergySupplementReq(strength, energy)).Result;
        }

        [Fact]
        public void ARenameWithTheItemChangesTheNameAndUsesTheItemUp()
        {
            using (var c = new Client())
            {
                uint items = c.Pc.GetItemCountById(RenameItem);

                // needItem true asks the server to use up one RenameItem, so the count must drop
                // by exactly one.
                Assert.Equal(0, Rename(c, "Hero7", true));

                Assert.Equal("Hero7", c.Pc.bjName);
                Assert.Equal("Hero7", c.Server.Account.Name);
                Assert.Equal(items - 1, c.Pc.GetItemCountById(RenameItem));
            }
        }

        [Fact]
        public void ABadNameOrAMissingItemIsRefusedAndTheFirstNamingNeedsNoItem()
        {
            // The account starts without the rename item so the item-required case can be refused.
            using (var c = new Client(a => a.Items.Remove(RenameItem)))
            {
                string name = c.Pc.bjName;
                // Codes traced here: -1 for an empty name or one containing a space and '!', -4
                // for NameMaxLength + 1 characters, -2 for the current name, -3 when the item is
                // required but missing; none of them changes the name.
                Assert.Equal(-1, Rename(c, "", false));
                Assert.Equal(-1, Rename(c, "Bad name!", false));
                Assert.Equal(-4, Rename(c, new string('a', GameServer.NameMaxLength + 1), false));
                Assert.Equal(-2, Rename(c, name, false));
                Assert.Equal(-3, Rename(c, "Hero7", true));
                Assert.Equal(name, c.Pc.bjName);

                // The same name without needItem is accepted, showing the first naming needs no
                // item.
                Assert.Equal(0, Rename(c, "Hero7", false));
                Assert.Equal("Hero7", c.Pc.bjName);
            }
        }

        [Fact]
        public void EachPurchaseCostsItsRowsGoldUpToTheVipAllowance()
        {
            // Setup: strength 10, energy 0, 170 gold, and both regeneration timers an hour ahead
            // so no point is added while the test runs.
            using (var c = new Client(a => { a.Strength = 10; a.Energy = 0; a.GoldMoney = 170; a.StrengthIncTime = a.EnergyIncTime = System.DateTime.Now.AddHours(1); }))
            {
                ServerConfigDataLoader conf = c.Server.Config;
                int allowed = conf.GetVIPPrivilege(0).StrengthSupplementCount;
                int first = conf.GetStrengthEnergySupplement(1).StrengthSupplementCost, second = conf.GetStrengthEnergySupplement(2).StrengthSupplementCost;
                // VIP 0 allows two strength purchases; rows 1 and 2 must rise in cost and fit
                // together in 170 gold, e.g. 50 then 100 leaves 20.
                Assert.Equal(2, allowed);
                Assert.True(first < second && first + second <= 170);
                Assert.Equal(first, c.Pc.GetStrengthSupplementCost());

                Assert.Equal(0, Buy(c, true, false));
                Assert.Equal(10 + conf.Const(ConfigableConstId.StrengthSupplementNum), c.Pc.strength);
                Assert.Equal(170 - first, c.Pc.goldMoney);
                // After one purchase the quoted cost moves to row 2 and one allowance is left.
                Assert.Equal(second, c.Pc.GetStrengthSupplementCost());
                Assert.Equal(allowed - 1, c.Pc.GetReleaseStrengthSupplementCount());

                Assert.Equal(0, Buy(c, true, false));
                Assert.Equal(170 - first - second, c.Pc.goldMoney);
                // The third purchase exceeds the VIP 0 allowance and returns -1.
                Assert.Equal(-1, Buy(c, true, false));

                // Energy has its own count; too little gold is refused and nothing is spent.
                int gold = c.Pc.goldMoney;
                Assert.True(gold < conf.GetStrengthEnergySupplement(1).EnergySupplementCost);
                // -2 means not enough gold for the energy row; gold and energy stay unchanged,
                // showing nothing is spent on a refusal.
                Assert.Equal(-2, Buy(c, false, true));
                Assert.Equal(gold, c.Pc.goldMoney);
                Assert.Equal(0, c.Pc.energy);
            }
        }

        [Fact]
        public void LoginBringsTheAnnouncementsAndANamedPlayerResumesTheGuideToTheGuidedBattle()
        {
            // Guide progress is static and shared by the engine tests, so it is cleared here and
            // again in finally.
            UserGuideUITask.ClearUserGuideCommonData();
            try
            {
                // The account starts at guide id 1, and the announcements are read from the login
                // data.
                using (var c = new Client(a => a.UserGuideId = 1))
                {
                    var notices = c.Pc.proLoginAnnouncementInfo;
                    Assert.Equal(3, notices.Count);
                    Assert.Equal("New", notices[0].Tag);
                    string[] locked = c.Server.Config.All<ConfMainSceneUIFunctionLevelRequirement>().Where(f => f.NeedLevel > 1).Select(f => f.LowerLevelInfo).ToArray();
                    // The second announcement joins, with newlines, the LowerLevelInfo text of
                    // every main scene function whose NeedLevel is above 1.
                    Assert.Equal(string.Join("\n", locked), notices[1].Content);

                    // The guide's chain from the config: main scene, adventure map, first level.
                    ConfUserGuideData step = UserGuideUITask.QueryUserGuide("MainUI");
                    // The main UI step is guide 2, and the login location triggers no step for
                    // this account.
                    Assert.Equal(2, step.UserGuideId);
                    Assert.Null(UserGuideUITask.TriggerUserGuide("LoginIn"));
                    UserGuideUITask.OnUserGuideComplete(step.UserGuideId);
                    // Completing a step removes it, so querying the same location again yields
                    // null.
                    Assert.Null(UserGuideUITask.QueryUserGuide("MainUI"));
                    step = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName("PveInstanceTask"));
                    UserGuideUITask.OnUserGuideComplete(step.UserGuideId);
                    step = UserGuideUITask.QueryUserGuide(UserGuideUITask.GetLocationByUITaskName("PveInstanceLevelsTask"));
                    // The level-list step carries the parameter naming the guided battle;
                    // completing that step clears it.
                    Assert.Equal("TriggerSpecialBattle1", UserGuideUITask.GetUserGuideParamInfo());
                    UserGuideUITask.OnUserGuideComplete(step.UserGuideId);
                    Assert.Null(UserGuideUITask.GetUserGuideParamInfo());

                    // The first won level starts its story.
                    step = UserGuideUITask.TriggerUserGuide(UserGuideUITask.CreateTriggerCondByPveLevel(1, 1));
                    Assert.NotEmpty((LogicDataHelper.ConfigDataLoader as Quaterex.ProjectM.ConfigDataLoader.ClientConfigDataLoader).GetStoryBoardListWithStartId(step.StoryBoardId));
                }
            }
            finally
            {
                UserGuideUITask.ClearUserGuideCommonData();
            }
        }
    }
}
