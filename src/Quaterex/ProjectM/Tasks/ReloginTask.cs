using Quaterex.ProjectM.Core;

namespace Quaterex.ProjectM.Tasks
{
    /// <summary>
    /// Logs in again with the session token after the connection failed. It stops when the server
    /// answers, the connection fails or the timeout passes; isLoginOK tells whether it worked.
    /// </summary>
    class ReloginTask : Task
    {
        const float Timeout = 10f;
        float _startTime;
        PlayerContext _playerContext;

        public bool isLoginOK { get; private set; }

        public ReloginTask() : base(typeof(ReloginTask).Name, (int)TaskPriority.Network)
        {
        }

        /// <summary>
        /// Fails at once (and so stops) when no session login can be sent.
        /// </summary>
        protected override bool OnStart()
        {
            _playerContext = GameClient.instance.playerContext;
            if (_playerContext == null)
            {
                return false;
            }
            _playerContext.EventOnLoginBySessionTokenAck += OnLoginBySessionTokenAck;
            _playerContext.EventOnConnectFail += Stop;
            _playerContext.EventOnDisconnected += Stop;
            _startTime = Timer.realTime;
            return _playerContext.StartGameSessionLogin() == 0;
        }

        protected override void OnStop()
        {
            if (_playerContext != null)
            {
                _playerContext.EventOnLoginBySessionTokenAck -= OnLoginBySessionTokenAck;
                _playerContext.EventOnConnectFail -= Stop;
                _playerContext.EventOnDisconnected -= Stop;
            }
        }

        protected override bool OnTick()
        {
            return Timer.realTime <= _startTime + Timeout;
        }

        void OnLoginBySessionTokenAck(int result)
        {
            isLoginOK = result == 0;
            Stop();
        }
    }
}
