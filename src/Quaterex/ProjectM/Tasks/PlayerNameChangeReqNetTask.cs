/*
 * Sends a rename request with the wanted name and whether a rename item is used, and ends on the
 * PlayerNameChangeAck. It exposes the raw result code alongside isSuccess, plus the name taken
 * from the reply.
 */
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using System;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Renames the player, using a rename item if needItem; result is the server's code (0
    /// success) and NewName the name it kept.
    /// </summary>
    class PlayerNameChangeReqNetTask : NetworkTransactionTask
    {
        private string _newName;
        private bool _needItem;
        public int result { get; private set; }
        public string NewName { get; private set; }

        public PlayerNameChangeReqNetTask(string newName, bool needItem) : base(typeof(PlayerNameChangeReqNetTask).Name, 0, 10f, false, null)
        {
            _newName = newName;
            _needItem = needItem;
        }

        protected override void RegisterNetworkEvent()
        {
            base.RegisterNetworkEvent();
            GameClient.instance.playerContext.EventOnPlayerNameChangeAck += new Action<PlayerNameChangeAck>(this.OnPlayerNameChangeAck);
        }

        protected override void UnregisterNetworkEvent()
        {
            GameClient.instance.playerContext.EventOnPlayerNameChangeAck -= new Action<PlayerNameChangeAck>(this.OnPlayerNameChangeAck);
            base.UnregisterNetworkEvent();
        }

        protected override void StartNetWorking()
        {
            base.StartNetWorking();
            // Both arguments go to the server unchanged; nothing here checks the name for null or
            // emptiness.
            GameClient.instance.playerContext.OnPlayerNameChangeReq(_newName, _needItem);
        }

        private void OnPlayerNameChangeAck(PlayerNameChangeAck msg)
        {
            // isSuccess and result come from the same code: a Result of 3 gives result 3 and
            // isSuccess false.
            isSuccess = (msg.Result == 0);
            result = msg.Result;
            // NewName is read from the reply, not from _newName, so it stays null until the ack
            // and then holds what the server returned.
            NewName = msg.NewName;
            base.Stop();
        }
    }
}
