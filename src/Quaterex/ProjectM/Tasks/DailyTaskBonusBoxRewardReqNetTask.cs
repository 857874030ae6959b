/*
 * Sends a reward claim request for one daily task bonus box and waits for the server's
 * acknowledgement. The box index is fixed when the task is built. When the ack arrives, its
 * handler keeps the message in Msg, sets the success flag from the result code, and stops the
 * task.
 */
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.Tasks
{
    class DailyTaskBonusBoxRewardReqNetTask : NetworkTransactionTask
    {

        #region Properties

        public DailyTaskBonusBoxAck Msg
        {
            get;
            private set;
        }
        #endregion Properties


        #region Methods

        public DailyTaskBonusBoxRewardReqNetTask(int boxIndex) : base(typeof(DailyTaskBonusBoxRewardReqNetTask).Name)
        {
            _boxIndex = boxIndex;
        }
        #endregion Methods


        #region Overrides

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();

            // The ack handler is attached to the player context event here, and
            // UnregisterNetworkEvent removes the same handler, so a finished task no longer reacts
            // to later acks.
            GameClient.instance.playerContext.EventOnDailyTaskBonusBoxAck += OnDailyTaskBonusBoxAck;
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnDailyTaskBonusBoxAck -= OnDailyTaskBonusBoxAck;
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            GameClient.instance.playerContext.OnDailyTaskBonusBoxReq(_boxIndex);
        }

        void OnDailyTaskBonusBoxAck(DailyTaskBonusBoxAck msg)
        {
            Msg = msg;

            // Only a Result of zero counts as success. Any other code sets isSuccess to false, but
            // Msg is still stored before Stop runs.
            isSuccess = (msg.Result == 0);

            Stop();
        }

        #endregion Overrides

        #region Fields
        int _boxIndex;
        #endregion Fields
    }
}
