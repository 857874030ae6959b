/*
 * Offers two logins, one with server address and port and one with only a session token. Most
 * calls report success as a bool.
 */
namespace Quaterex.ProjectM.LibClient
{
	/// <summary>
	/// 客户端与服务端通讯的对象
	/// </summary>
	public interface IClient
	{
		bool LoginByAuthToken(string serverAddress, int serverPort, string authToken, string clientVersion, string clientDeviceId);
		bool LoginBySessionToken(string sessionToken, string clientVersion);
		bool Disconnect();
		bool SendMessage(object msg);
		void Tick();
		void Close();
	}
}
