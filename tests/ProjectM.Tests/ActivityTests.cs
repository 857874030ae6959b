/*
 * Drives the activity features through the game's PlayerContext on a GameSession and checks each
 * answer against the state held by c.Server. It covers the activity screen's meal buttons and
 * limited-gacha tab, mess hall meals, treasure hunt moves, limited gacha draws and score boxes,
 * and recharge gift boxes. Each small helper below wraps one request in Ask, pairing the
 * PlayerContext event that carries the acknowledgement with the request method, so each test reads
 * as a run of calls and asserts. Meal hours are written as config constants relative to the
 * current hour, so the outcome does not depend on when the tests run. The "Engine" collection
 * keeps these tests from running in parallel with the other classes in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProjectM.Server;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.ConfigDataLoader;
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
    /// The activities: the game's activity screen, and the time-limited gacha, treasure hunt,
    /// recharge event and mess hall through PlayerContext against the server stand-in.
    /// </summary>
    [Collection("Engine")]
    public class ActivityTests
    {
        /// <summary>
        /// Sets a meal's hours in a config loader.
        /// </summary>
        static void MealHours(IConfigDataLoader conf, bool lunch, int start, int end)
        {
            // The hours go straight into the ConfigableConst values of the given loader, so they
            // stay changed for that loader until written again; lunch true picks the lunch pair,
            // false the supper pair.
            conf.GetConfigableConst(lunch ? ConfigableConstId.MessHallLunchStartTime : ConfigableConstId.MessHallSupperStartTime).Value = start;
            conf.GetConfigableConst(lunch ? ConfigableConstId.MessHallLunchEndTime : ConfigableConstId.MessHallSupperEndTime).Value = end;
        }

        /// <summary>
        /// Asks for lunch (true) or supper (false) and returns the whole MesshallMealAck; Result 0
        /// means the meal was given, otherwise it is a GameServer code such as MealNotYet or
        /// MealEaten.
        /// </summary>
        static MesshallMealAck Meal(Client c, bool lunch)
        {
            return c.Ask<MesshallMealAck>(h => c.Pc.EventOnMesshallMealAck += h, () => c.Pc.OnMesshallHaveMealReq(lunch));
        }

        /// <summary>
        /// ten picks the ten-card draw; the whole ack is returned so callers can read the result
        /// code, the card instance ids and the burst count.
        /// </summary>
        static TimeLimitedGachaAck Draw(Client c, bool ten)
        {
            return c.Ask<TimeLimitedGachaAck>(h => c.Pc.EventOnTimeLimitedGachaAck += h, () => c.Pc.OnTimeLimitedGachaReq(ten));
        }

        /// <summary>
        /// Claims the score box at index and keeps only the Result code, which is 0 when the box
        /// was given.
        /// </summary>
        static int ScoreBox(Client c, int index)
        {
            return c.Ask<TimeLimitedScoreRewardAck>(h => c.Pc.EventOnTimeLimitedScoreRewardAck += h, () => c.Pc.OnTimeLimitedScoreRewardReq(index)).Result;
        }

        /// <summary>
        /// Requests a move of the given number of steps; the ack's CheckerboardList and ItemList
        /// carry a new board on a wrap and the items given otherwise.
        /// </summary>
        static TreasureHuntStepMoveAck Move(Client c, int steps)
        {
            return c.Ask<TreasureHuntStepMoveAck>(h => c.Pc.EventOnTreasureHuntStepMoveAck += h, () => c.Pc.OnTreasureHuntStepMoveReq(steps));
        }

        /// <summary>
        /// achieveNum names the box by its recharge threshold, not by its place in the list.
        /// </summary>
        static RechargeActiveGiftBoxOpenAck OpenBox(Client c, int achieveNum)
        {
            return c.Ask<RechargeActiveGiftBoxOpenAck>(h => c.Pc.EventOnRechargeActiveGiftBoxOpenAck += h, () => c.Pc.OnRechargeActiveInfoGiftBoxOpenReq(achieveNum));
        }

        /// <summary>
        /// Loads the brief and the detail hunt info, which is called before the first move in each
        /// hunt test so that treasureHuntContext holds the board and reward.
        /// </summary>
        static void TreasureHuntInfo(Client c)
        {
            c.Ask<TreasureHuntBriefInfoAck>(h => c.Pc.EventOnTreasureHuntBriefInfoAck += h, () => c.Pc.OnTreasureHuntBriefInfoReq());
            c.Ask<TreasureHuntDetailInfoAck>(h => c.Pc.EventOnTreasureHuntDetailInfoAck += h, () => c.Pc.OnTreasureHuntDetailInfoReq());
        }

        [Fact]
        public void TheActivityScreenRefusesAMealBeforeItsHourTakesItInItsHourAndShowsTheLimitedGacha()
        {
            // The current hour anchors every meal window below: hour to hour + 1 is open now,
            // while hour + 1 to hour + 2 has not begun.
            int hour = DateTime.Now.Hour;
            using (var c = new Client())
            {
                // Loads the recharge, monthly VIP, limited gacha and level profit info into the
                // PlayerContext before the screen is started.
                c.Ask<RechargeActiveInfoAck>(h => c.Pc.EventOnRechargeActiveInfoAck += h, () => c.Pc.OnRechargeActiveInfoReq());
                c.Ask<MonthVIPInfoAck>(h => c.Pc.EventOnMonthVIPInfoAck += h, () => c.Pc.OnMonthVIPInfoReq());
                c.Ask<TimeLimitedGachaInfoAck>(h => c.Pc.EventOnTimeLimitedGachaInfoAck += h, () => c.Pc.OnTimeLimitedGachaInfoReq());
                c.Ask<PlayerLevelProfitInfoAck>(h => c.Pc.EventOnPlayerLevelProfitInfoAck += h, () => c.Pc.OnPlayerLevelProfitInfoReq());
                // The client's loader and the server's config are set apart on purpose: the client
                // sees lunch as an hour away while the server already serves it, so a meal
                // recorded on the server would show that the screen sent the request anyway.
                IConfigDataLoader client = LogicDataHelper.ConfigDataLoader;
                // The loader's lunch hours as found are kept so finally can write them back, since
                // the loader is shared with the rest of the tests.
                int start = client.GetConfigableConst(ConfigableConstId.MessHallLunchStartTime).Value, end = client.GetConfigableConst(ConfigableConstId.MessHallLunchEndTime).Value;
                MealHours(client, true, hour + 1, hour + 2);
                MealHours(c.Server.Config, true, hour, hour + 1);
                TipsBoxTask.InitTipBoxTaskInstance();
                GameActivityUITask task = null;
                try
                {
                    task = UITaskManager.Instance.StartUITask<GameActivityUITask>(typeof(GameActivityUITask).Name);
                    GameActivityUIController ui = null;
                    // Polls until the controller exists and is active in the hierarchy, with 100
                    // passed as RunUntil's limit; ui is assigned inside the condition so it can be
                    // used afterwards.
                    Client.RunUntil(() => (ui = UnityEngine.Object.FindObjectOfType<GameActivityUIController>()) != null && ui.gameObject.activeInHierarchy, 100);

                    // Before the hour the screen only tells so: the server, which would serve it, is not asked.
                    Assert.Equal(GameActivityUIController.MealState.NonArrival, ui.LunchState);
                    // The disabled button is clicked; after 20 frames LunchDay still holds
                    // default(DateTime), so the server recorded no lunch.
                    ui.OnHaveMealButtonClick(ui.eatDisableButton1.gameObject);
                    Client.RunFrames(20);
                    Assert.Equal(default(DateTime), c.Server.Account.LunchDay);

                    // With the client's window moved to the current hour, UpdateLunchState is
                    // called so the controller reads the new hours and switches to Arrive.
                    MealHours(client, true, hour, hour + 1);
                    ui.UpdateLunchState();
                    Assert.Equal(GameActivityUIController.MealState.Arrive, ui.LunchState);
                    // Strength is read before the click so the gain can be checked as exactly
                    // MealStrength.
                    int strength = c.Pc.strength;
                    ui.OnHaveMealButtonClick(ui.eatButton1.gameObject);
                    // The answer comes back over later frames, so the test waits for the state to
                    // turn Eated before checking the server's LunchDay and the strength.
                    Client.RunUntil(() => ui.LunchState == GameActivityUIController.MealState.Eated, 100);
                    Assert.Equal(GameActivityUIController.MealState.Eated, ui.LunchState);
                    Assert.Equal(DateTime.Now.Date, c.Server.Account.LunchDay);
                    Assert.Equal(strength + GameServer.MealStrength, c.Pc.strength);

                    // The tab is compared with the server's current gacha: card names in pool
                    // order, the end time in yyyy-MM-dd HH:mm:ss form, and the rank label showing
                    // the string table's not-on-rank-list text.
                    ui.OnEventTabItemClick(ui.timeLimitedGachaTabItem.gameObject);
                    ConfTimeLimitedGachaInfo gacha = c.Server.Config.GetCurrentTimeLimitedGachaInfo(DateTime.Now);
                    Assert.True(ui.timeLimitedGachaRoot.activeSelf);
                    // Take limits the comparison to as many labels as the pool has cards.
                    Assert.Equal(gacha.CardList.Select(id => c.Server.Config.GetCardInfo(id).CharacterName),
                        ui.cardListGrid.GetComponentsInChildren<UILabel>().Take(gacha.CardList.Count).Select(l => l.text));
                    Assert.Equal(gacha.EndTime.ToString("yyyy-MM-dd HH:mm:ss"), ui.labelTLGEndTIme.text);
                    Assert.Equal(client.GetStringTableInfo("GameActivityUI_NotOnRankList").Value, ui.labelMyRank.text);
                }
                finally
                {
                    // Runs even when an assert fails, so the shared loader gets its lunch hours
                    // back and the screen task is stopped.
                    MealHours(client, true, start, end);
                    if (task != null)
                        task.Stop();
                }
            }
        }

        [Fact]
        public void AMealIsRefusedBeforeItsHourAndOnceEatenAndIsPackedFromItsEndHour()
        {
            int hour = DateTime.Now.Hour;
            // The account starts at strength 10, the base for every strength check below.
            using (var c = new Client(a => { a.Strength = 10; a.StrengthIncTime = DateTime.Now.AddHours(1); }))
            {
                // Lunch starts next hour, while supper ran from 0 up to the current hour and has
                // ended.
                MealHours(c.Server.Config, true, hour + 1, hour + 2);
                MealHours(c.Server.Config, false, 0, hour);

                // The lunch before its hour is refused with MealNotYet and strength stays 10.
                Assert.Equal(GameServer.MealNotYet, Meal(c, true).Result);
                Assert.Equal(10, c.Pc.strength);

                // A supper asked for after its end hour is still given, but packed: Result 0,
                // IsSupper and IsPacked both set, and strength 10 + MealStrength.
                MesshallMealAck supper = Meal(c, false);
                Assert.Equal(0, supper.Result);
                Assert.True(supper.IsSupper && supper.IsPacked);
                Assert.True(c.Pc.IsSupperFinished);
                Assert.Equal(10 + GameServer.MealStrength, c.Pc.strength);
                // A second supper the same day is refused with MealEaten.
                Assert.Equal(GameServer.MealEaten, Meal(c, false).Result);

                // Moving lunch to the current hour opens it now, so it is eaten in its hour and
                // not packed; strength reaches 10 + 2 * MealStrength and the mess hall info
                // reports FinishedLunch.
                MealHours(c.Server.Config, true, hour, hour + 1);
                MesshallMealAck lunch = Meal(c, true);
                Assert.Equal(0, lunch.Result);
                Assert.False(lunch.IsPacked);
                Assert.Equal(10 + 2 * GameServer.MealStrength, c.Pc.strength);
                Assert.True(c.Ask<MesshallInfoAck>(h => c.Pc.EventOnMesshallInfoAck += h, () => c.Pc.OnMesshallInfoReq()).FinishedLunch);
            }
        }

        [Fact]
        public void EachMoveAdvancesByTheServersRollAndGivesWhatTheStepLandedOnHolds()
        {
            // A large gold balance lets the moves go on paying once the food is used up.
            using (var c = new Client(a => a.GoldMoney = 100000))
            {
                TreasureHuntInfo(c);
                PlayerContext.TreasureHuntContext hunt = c.Pc.treasureHuntContext;
                ConfTreasureHuntInfo conf = c.Server.Config.GetTreasureHuntInfoByTime(DateTime.Now);
                // The client must agree with the server: the reward item of the hunt running now,
                // and the board as the account's TreasureBoard ids in order.
                Assert.Equal(conf.RewardItemId, hunt.RewardItemId);
                Assert.Equal(c.Server.Account.TreasureBoard, hunt.StepList.Select(s => s.ID));
                // price is the gold taken for a step made without food; multiple is the
                // DoubleReward factor waiting for the next item square, 1 when none is pending.
                int price = c.Server.Config.Const(ConfigableConstId.StrengthSupplementNum), multiple = 1;
                var rolls = new HashSet<int>();
                var given = new List<ProDropItemInfo>();
                bool wrapped = false;
                // Forty single-step moves, each checked against a model built from the state
                // before the move.
                for (int i = 0; i < 40; i++)
                {
                    // The state before the move is kept, with the board copied, because a wrap
                    // replaces hunt.StepList.
                    int step = hunt.CurrentStep, food = hunt.CurrentFood, gold = c.Pc.goldMoney;
                    List<ConfTreasureHuntCheckerboardInfo> board = hunt.StepList.ToList();

                    TreasureHuntStepMoveAck ack = Move(c, 1);

                    Assert.Equal(0, ack.Result);
                    Assert.Equal(c.Server.Account.TreasureStep, hunt.CurrentStep);
                    // A move uses one food while any is left and costs price gold only without
                    // food; e.g. with food 0 and price 5 the move takes 5 gold and food stays 0.
                    int paid = food > 0 ? 0 : price;
                    food -= food > 0 ? 1 : 0;
                    // Step 0 after a move means the hunt wrapped: the roll of at most 6 ran past
                    // the board from step, nothing is given, and the ack carries a new board that
                    // the client adopts.
                    if (hunt.CurrentStep == 0)
                    {
                        wrapped = true;
                        Assert.True(step + 6 > board.Count);
                        Assert.Empty(ack.ItemList);
                        Assert.Equal(ack.CheckerboardList, hunt.StepList.Select(s => s.ID));
                    }
                    else
                    {
                        // Otherwise the roll is the distance moved, in 1..6, and the square landed
                        // on is board[CurrentStep - 1], since steps count from 1 and 0 sits before
                        // the first square; e.g. from step 3 to 7 the roll is 4 and the square is
                        // board[6].
                        rolls.Add(hunt.CurrentStep - step);
                        Assert.InRange(hunt.CurrentStep - step, 1, 6);
                        Assert.Empty(ack.CheckerboardList);
                        ConfTreasureHuntCheckerboardInfo landed = board[hunt.CurrentStep - 1];
                        switch (landed.EventType)
                        {
                            // AddFood adds ItemNum to the food model and gives no item.
                            case CheckerboardType.AddFood:
                                food += landed.ItemNum;
                                Assert.Empty(ack.ItemList);
                                break;
                            // DoubleReward gives nothing now and sets the factor for the next item
                            // square; a second one replaces the factor rather than multiplying it.
                            case CheckerboardType.DoubleReward:
                                multiple = landed.ItemNum;
                                Assert.Empty(ack.ItemList);
                                break;
                            // Any other square gives exactly one item of ItemNum times the pending
                            // factor, after which the factor returns to 1; FinalPrize gives the
                            // hunt's reward type and id in place of the square's.
                            default:
                                bool prize = landed.EventType == CheckerboardType.FinalPrize;
                                ProDropItemInfo item = Assert.Single(ack.ItemList);
                                Assert.Equal((int)(prize ? conf.RewardItemType : landed.ItemType), item.Type);
                                Assert.Equal(prize ? conf.RewardItemId : landed.ItemId, item.Id);
                                Assert.Equal(landed.ItemNum * multiple, (int)item.Num);
                                multiple = 1;
                                break;
                        }
                    }
                    Assert.Equal(food, hunt.CurrentFood);
                    // Gold must equal the balance before, less the step's price, plus any gold the
                    // square gave.
                    Assert.Equal(gold - paid + ack.ItemList.Where(d => d.Type == (int)ItemType.GoldMoney).Sum(d => (int)d.Num), c.Pc.goldMoney);
                    given.AddRange(ack.ItemList);
                }
                // The 40 moves must have wrapped at least once and shown more than one distinct
                // roll.
                Assert.True(wrapped);
                Assert.True(rolls.Count > 1);

                // The day's item list from the server must hold the sum of all items given,
                // grouped by Type * 100000 + Id so equal ids of different types stay apart.
                TreasureHuntItemListAck today = c.Ask<TreasureHuntItemListAck>(h => c.Pc.EventOnTreasureHuntItemListAck += h, () => c.Pc.TreasureHuntItemListReq());
                Assert.Equal(given.GroupBy(d => d.Type * 100000 + d.Id).ToDictionary(g => g.Key, g => g.Sum(d => (int)d.Num)),
                    today.ItemList.ToDictionary(d => d.Type * 100000 + d.Id, d => (int)d.Num));
            }
        }

        [Fact]
        public void AMoveIsRefusedWithoutTheGoldForItsStepsOrWithoutAHuntAndChangesNothing()
        {
            using (var c = new Client(a => a.GoldMoney = 100))
            {
                int price = c.Server.Config.Const(ConfigableConstId.StrengthSupplementNum);
                // price <= 100 < 10 * price means one paid step is affordable but ten are not.
                Assert.True(price <= 100 && 10 * price > 100);
                TreasureHuntInfo(c);
                // The ten-step move is refused as a whole: step stays 0 and gold stays 100.
                Assert.Equal(GameServer.TreasureHuntNoGold, Move(c, 10).Result);
                Assert.Equal(0, c.Server.Account.TreasureStep);
                Assert.Equal(100, c.Server.Account.GoldMoney);

                // Ending the current hunt an hour ago closes it: a move returns TreasureHuntClosed
                // without charging, the brief info answers with Id 0 and the client's board is
                // emptied.
                c.Server.Config.GetTreasureHuntInfoByTime(DateTime.Now).EndTime = DateTime.Now.AddHours(-1);
                Assert.Equal(GameServer.TreasureHuntClosed, Move(c, 1).Result);
                Assert.Equal(100, c.Pc.goldMoney);
                Assert.Equal(0, c.Ask<TreasureHuntBriefInfoAck>(h => c.Pc.EventOnTreasureHuntBriefInfoAck += h, () => c.Pc.OnTreasureHuntBriefInfoReq()).Id);
                Assert.Empty(c.Pc.treasureHuntContext.StepList);
            }
        }

        [Fact]
        public void TheLimitedGachaDrawsItsPoolForAFreeDrawThenGoldAndItsScoreOpensEachBoxOnce()
        {
            using (var c = new Client(a => a.GoldMoney = 700))
            {
                // The info request fills the PlayerContext fields checked next: open, the pool,
                // one free draw left, and rank ushort.MaxValue before any score.
                c.Ask<TimeLimitedGachaInfoAck>(h => c.Pc.EventOnTimeLimitedGachaInfoAck += h, () => c.Pc.OnTimeLimitedGachaInfoReq());
                ConfTimeLimitedGachaInfo conf = c.Server.Config.GetCurrentTimeLimitedGachaInfo(DateTime.Now);
                Assert.True(c.Pc.IsTimeLimitedGachaOpen);
                Assert.Equal(conf.CardList, c.Pc.TimeLimitedGachaCardList);
                Assert.Equal(1, c.Pc.TimeLimitedGachaCountLeft);
                Assert.Equal(ushort.MaxValue, c.Pc.TimeLimitedPlayerRank);
                // Box 0 is refused while the score is 0.
                Assert.NotEqual(0, ScoreBox(c, 0));

                // The free draw gives one card from the pool, costs no gold, uses up the free
                // count and adds DrawScore, which puts the player at rank 1.
                TimeLimitedGachaAck free = Draw(c, false);
                Assert.Equal(0, free.Result);
                Assert.Contains(c.Pc.GetClientCardInfoById(ulong.Parse(Assert.Single(free.CardInsIdList))).CardId, conf.CardList);
                Assert.Equal(700, c.Pc.goldMoney);
                Assert.Equal(0, c.Pc.TimeLimitedGachaCountLeft);
                Assert.Equal(conf.DrawScore, c.Pc.TimeLimitedPlayerScore);
                Assert.Equal(1, c.Pc.TimeLimitedPlayerRank);

                // The next single draw costs the super rare gacha's NeedGold; the ten draw after
                // it is refused with GachaNoGold and adds no cards.
                Assert.Equal(0, Draw(c, false).Result);
                Assert.Equal(700 - c.Server.Config.GetGachaInfo((int)GachaType.SuperRareGacha).NeedGold, c.Pc.goldMoney);
                int cards = c.Pc.clientCardInfoList.Count;
                Assert.Equal(GameServer.GachaNoGold, Draw(c, true).Result);
                Assert.Equal(cards, c.Pc.clientCardInfoList.Count);

                // Two draws' score reaches box 0's threshold but not box 1's; e.g. DrawScore 10
                // with thresholds 20 and 50 gives score 20, so box 0 opens once and box 1 is
                // refused.
                Assert.True(2 * conf.DrawScore >= conf.ScoreReward[0].Score && 2 * conf.DrawScore < conf.ScoreReward[1].Score);
                int gold = c.Pc.goldMoney;
                Assert.Equal(0, ScoreBox(c, 0));
                Assert.True(c.Ask<TimeLimitedGachaInfoAck>(h => c.Pc.EventOnTimeLimitedGachaInfoAck += h, () => c.Pc.OnTimeLimitedGachaInfoReq()).BonusBox[0].IsTaken);
                // Taking box 0 adds the gold entries of the box's static content to the balance.
                Assert.Equal(gold + (int)c.Server.Config.GetStaticBoxInfo(conf.ScoreReward[0].BoxId).Content.Where(x => x.Type == ItemType.GoldMoney).Sum(x => x.Num), c.Pc.goldMoney);
                Assert.NotEqual(0, ScoreBox(c, 0));
                Assert.NotEqual(0, ScoreBox(c, 1));
            }
            // The draw that reaches the threshold gives one of the pool's top star.
            using (var c = new Client(a => a.GoldMoney = 0))
            {
                // A second session with no gold: the draw count is set one short of the burst
                // threshold, so the free draw is the one that reaches it.
                ConfTimeLimitedGachaInfo conf = c.Server.Config.GetCurrentTimeLimitedGachaInfo(DateTime.Now);
                int threshold = c.Server.Config.Const(ConfigableConstId.SRGachaOutBurstThreshold);
                c.Server.Account.TimeLimitedGacha(c.Server.Config, DateTime.Now);
                c.Server.Account.TLGachaDrawCount = threshold - 1;
                // top is the highest star in the pool, and the pool must also hold a lower star,
                // else a top-star card would show nothing.
                int top = conf.CardList.Max(id => c.Server.Config.GetCardInfo(id).Star);
                Assert.Contains(conf.CardList, id => c.Server.Config.GetCardInfo(id).Star < top);

                TimeLimitedGachaAck ack = Draw(c, false);

                Assert.Equal(0, ack.Result);
                // The ack reports the count that set off the burst and the card has the top star;
                // with the free draw spent and no gold, the next draw is refused.
                Assert.Equal(threshold, ack.SuperRareGachaOutBurstCount);
                Assert.Equal(top, c.Pc.GetClientCardInfoById(ulong.Parse(ack.CardInsIdList[0])).Star);
                Assert.Equal(GameServer.GachaNoGold, Draw(c, false).Result);
            }
        }

        [Fact]
        public void ARechargeBoxOpensOnceAndOnlyForRechargeMadeInTheEvent()
        {
            using (var c = new Client())
            {
                // Without event recharge the client takes the current event's id, a total of 0 and
                // the event's box thresholds in order, and even the first box is refused.
                c.Ask<RechargeActiveInfoAck>(h => c.Pc.EventOnRechargeActiveInfoAck += h, () => c.Pc.OnRechargeActiveInfoReq());
                ConfRechargeActiveInfo conf = c.Server.Config.GetRechargeActiveInfoByTime(DateTime.Now);
                Assert.Equal(conf.ID, c.Pc.CurrentActiveId);
                Assert.Equal(0, c.Pc.TotalRechargeNum);
                Assert.Equal(c.Server.Config.GetRechargeActiveRewardList(conf.ID).Select(r => r.AchieveNum), c.Pc.ActiveGiftBoxInfoList.Select(b => b.AchieveNum));
                int first = c.Pc.ActiveGiftBoxInfoList[0].AchieveNum;
                Assert.NotEqual(0, OpenBox(c, first).Result);
                Assert.False(c.Pc.ActiveGiftBoxInfoList[0].IsOpen);
            }
            // 300 matches the second box's threshold exactly and stays below the third, so boxes 0
            // and 1 can be claimed and the new tag shows.
            using (var c = new Client(a => a.ActiveRechargeNum = 300))
            {
                c.Ask<RechargeActiveInfoAck>(h => c.Pc.EventOnRechargeActiveInfoAck += h, () => c.Pc.OnRechargeActiveInfoReq());
                List<RechargeActiveInfoAck.GiftBoxInfo> boxes = c.Pc.ActiveGiftBoxInfoList;
                Assert.True(boxes[1].AchieveNum == 300 && boxes[2].AchieveNum > 300);
                Assert.True(c.Pc.HasNewTag_TotalRecharge());
                // Item 4003 is counted before opening so the box's 4003 entries can be checked as
                // added.
                uint items = c.Pc.GetItemCountById(4003);

                RechargeActiveGiftBoxOpenAck ack = OpenBox(c, boxes[0].AchieveNum);

                Assert.Equal(0, ack.Result);
                Assert.True(boxes[0].IsOpen);
                Assert.Equal(boxes[0].BoxContent.Select(d => d.Type * 100000 + d.Id), ack.BoxContent.Select(d => d.Type * 100000 + d.Id));
                Assert.Equal(items + boxes[0].BoxContent.Where(d => d.Id == 4003).Sum(d => d.Num), c.Pc.GetItemCountById(4003));
                // A second opening is refused, 300 opens as an exact threshold, and the third box
                // and 301, which names no box, are refused; with both reachable boxes taken the
                // new tag is gone.
                Assert.NotEqual(0, OpenBox(c, boxes[0].AchieveNum).Result);
                Assert.Equal(0, OpenBox(c, 300).Result);
                Assert.NotEqual(0, OpenBox(c, boxes[2].AchieveNum).Result);
                Assert.NotEqual(0, OpenBox(c, 301).Result);
                Assert.False(c.Pc.HasNewTag_TotalRecharge());
            }
        }
    }
}
