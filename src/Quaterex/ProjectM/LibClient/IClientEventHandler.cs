namespace Quaterex.ProjectM.LibClient
{
	/// <summary>
	/// Receives what the network client reports: connection changes, errors (NetWorkErrorCode:
	/// connect, send and receive failures), the login answers and every other decoded message.
	/// </summary>
	public interface IClientEventHandler
	{
		void OnConnected();
		void OnDisconnected();
		void OnError(int err);
		void OnLoginByAuthTokenAck(int result, bool needRedirect, string sessionToken);
		void OnLoginBySessionTokenAck(int result);
		void OnMessage(object msg, int msgId);
	}
}
