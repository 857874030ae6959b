using System;
using System.Collections.Generic;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.LibClient;

namespace Quaterex.ProjectM.Core
{
    public partial class PlayerContext : IClientEventHandler
    {
        #region fields - 红点与活动
        /// <summary>
        /// 竞技场有新的战报
        /// </summary>
        public bool IsExistNewArenaRecord { get; private set; }

        /// <summary>
        /// 劫镖有新的战报
        /// </summary>
        public bool IsExistNewKongfuRobRecord { get; private set; }

        /// <summary>
        /// 今日月卡奖励已领取
        /// </summary>
        public bool IsTodayMonthVIPBonusTaken { get; private set; }

        /// <summary>
        /// 至尊抽卡保底计数
        /// </summary>
        public int SuperRareGachaOutBurstCount { get; private set; }
        #endregion

        #region 藏宝图
        /// <summary>
        /// Never null: a reset hunt is cleared, not dropped.
        /// </summary>
        public TreasureHuntContext treasureHuntContext { get { return _treasureHuntCtx; } }

        /// <summary>
        /// 藏宝图当前进度
        /// </summary>
        public class TreasureHuntContext
        {
            public DateTime StartTime;
            public DateTime EndTime;
            public int RewardItemId;
            public ItemType RewardItemType;
            /// <summary>
            /// 0 is the start square; step n stands on StepList[n - 1].
            /// </summary>
            public int CurrentStep;
            public int CurrentFood;
            public List<ConfTreasureHuntCheckerboardInfo> StepList = new List<ConfTreasureHuntCheckerboardInfo>();

            /// <summary>
            /// Null for the start square or a step past the board.
            /// </summary>
            public ConfTreasureHuntCheckerboardInfo GetCheckerboardInfoByStep(int step)
            {
                if (step < 1 || step > StepList.Count)
                {
                    return null;
                }
                return StepList[step - 1];
            }

            public void ClernContex()
            {
                StartTime = DateTime.MinValue;
                EndTime = DateTime.MinValue;
                RewardItemId = 0;
                RewardItemType = default(ItemType);
                CurrentStep = 0;
                CurrentFood = 0;
                StepList.Clear();
            }
        }
        #endregion
    }
}
