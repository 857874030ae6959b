/*
 * Drives a test login flow into a PvE battle. OnStart initializes the game client, begins a fake
 * auth login against the server address in preferences, and subscribes to two player-context
 * events. When the login-by-token ack arrives, the task asks the server for player info. When the
 * player-init-end notification follows, it builds a PveBattleTask, picks a level for it, and
 * starts it. OnStop removes both handlers.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM.LogicData;
using Quaterex.ProjectM.Config;
using Quaterex.ProjectM.CommonUtility;
using Quaterex.ProjectM;
using Quaterex.ProjectM.ClientLogicData;
using System.Collections.Generic;


namespace Quaterex.ProjectM.Tasks
{
    class EldaVoTestTask:Task
    {

        public EldaVoTestTask() : base("EldaVoTestTask")
        {
        }

        protected override bool OnStart()
        {
            Debug.Log("StartGameAuthLogin in EldaVoTestTask.");
            GameClient.instance.InitlizeForGameStart();
            GameClient.instance.playerContext.StartFakeGameAuthLogin(GameClient.instance.preferences.ServerIP, GameClient.instance.preferences.ServerPort, "haha");

            // The handlers are attached here and detached in OnStop, so they stop firing once this
            // task stops.
            GameClient.instance.playerContext.EventOnPlayerInitEndNtf += OnPlayerInitEnd;
            GameClient.instance.playerContext.EventOnLoginByAuthTokenAck += OnLoginByAuthToenAck;
            return true;
        }

        private void OnPlayerInitEnd()
        {
            Debug.Log("OnPlayerInitEnd");
            PveBattleTask pveBattleTask = new PveBattleTask();
            // If no level matches, SetupForStart is never called, yet the battle task is still
            // started below.
            SetupBattleLevel(pveBattleTask);
            pveBattleTask.Start();
        }

        /// <summary>
        /// The level of the settings' TestPveLevelId, else the last open easy level of the first chapter.
        /// </summary>
        private void SetupBattleLevel(PveBattleTask pveBattleTask)
        {
            List<ClientPveInstanceInfo> instances = new List<ClientPveInstanceInfo>();
            GameClient.instance.playerContext.GetSortedClientInstanceList(instances);
            int levelId = GameClient.instance.preferences.TestPveLevelId;
            // Instances are walked in the order the player context sorts them, and each difficulty
            // is checked in turn. The first level that resolves to non-null wins. For example,
            // with TestPveLevelId 0, each difficulty is asked for the id its GetLastUnlockedLevel
            // returns, and the first difficulty where that id resolves is used.
            foreach (ClientPveInstanceInfo instance in instances)
            {
                foreach (ClientPveInstanceDifficultInfo difficult in instance.DifficultList)
                {
                    // A nonzero TestPveLevelId forces that exact id for every difficulty.
                    // Otherwise each difficulty supplies its own last unlocked id.
                    ClientPveLevelInfo level = difficult.GetLevelById(levelId != 0 ? levelId : difficult.GetLastUnlockedLevel());
                    if (level != null)
                    {
                        pveBattleTask.SetupForStart(instance, difficult, level);
                        return;
                    }
                }
            }
        }


        private void OnLoginByAuthToenAck(int result)
        {
            // Sent whatever result value the ack carries. A send failure is only logged, so the
            // flow stalls without the init-end notification.
            PlayerInfoReq req = new PlayerInfoReq();
            if (!GameClient.instance.serverConnection.SendMessage(req))
            {
                Debug.LogError("EldaVoTestTask SendMessage PlayerInfoReq fail");
            }
        }

        protected override void OnStop()
        {
            GameClient.instance.playerContext.EventOnPlayerInitEndNtf -= OnPlayerInitEnd;
            GameClient.instance.playerContext.EventOnLoginByAuthTokenAck -= OnLoginByAuthToenAck;
        }

    }

}
