namespace Quaterex.ProjectM.LibClient
{
	/// <summary>
	/// 不连接服务器的客户端：登录在本地立即成功，消息不发出。
	/// </summary>
	public class FakeLibClient : IClient
	{
		IClientEventHandler _handler;

		public FakeLibClient(IClientEventHandler handler)
		{
			_handler = handler;
		}

		public bool LoginByAuthToken(string serverAddress, int serverPort, string authToken, string clientVersion, string clientDeviceId)
		{
			_handler.OnConnected();
			_handler.OnLoginByAuthTokenAck(0, false, authToken);
			return true;
		}

		public bool LoginBySessionToken(string sessionToken, string clientVersion)
		{
			_handler.OnConnected();
			_handler.OnLoginBySessionTokenAck(0);
			return true;
		}

		public bool Disconnect()
		{
			_handler.OnDisconnected();
			return true;
		}

		public bool SendMessage(object msg)
		{
			return true;
		}

		public void Tick() { }

		public void Close() { }
	}
}
