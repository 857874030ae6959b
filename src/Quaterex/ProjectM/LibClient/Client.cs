/*
 * Keeps one TCP connection. A login call stores the request and starts a connect, then Tick,
 * called repeatedly by the owner, finishes the connect and sends the stored login request. After
 * that, each Tick reads the bytes that have arrived into a frame buffer and decodes whole frames.
 * Login answers go to their own methods through _procDict, and other messages go to OnMessage.
 * Close resets the connection state and is used by the connect and receive failure paths before
 * they report to the handler.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Ice.LibClient;
using Ice.LibClient.Protocol;
using Quaterex.ProjectM.Protocol;

namespace Quaterex.ProjectM.LibClient
{
	/// <summary>
	/// TCP连接服务器的客户端。连接、收发都不阻塞调用者，结果在Tick中交给IClientEventHandler。
	/// </summary>
	public class Client : IClient
	{
		IClientEventHandler _handler;
		IProtoProvider _protoProvider;
		Socket _socket;
		/// <summary>
		/// Set only between StartConnect and the Tick that sees it complete; while it is set,
		/// SendMessage refuses and Tick reads nothing.
		/// </summary>
		System.Threading.Tasks.Task _connectTask;
		/// <summary>
		/// The request that is sent once the pending connect succeeds.
		/// </summary>
		object _loginReq;
		string _serverAddress;
		int _serverPort;
		/// <summary>
		/// Holds received bytes until whole frames are decoded; Close replaces it with an empty
		/// block, so a new connection starts from an empty buffer.
		/// </summary>
		MessageBlock _recvBlock = new MessageBlock(ProtoConst.MAX_PACKAGE_LENGTH);
		byte[] _recvBuffer = new byte[ProtoConst.MAX_PACKAGE_LENGTH];
		Dictionary<int, MessageProc> _procDict = new Dictionary<int, MessageProc>();

		public Client(IClientEventHandler handler, IProtoProvider protoProvider)
		{
			_handler = handler;
			_protoProvider = protoProvider;
			_procDict[MsgId.LoginByAuthTokenAck] = OnLoginByAuthTokenAck;
			_procDict[MsgId.LoginBySessionTokenAck] = OnLoginBySessionTokenAck;
		}

		public bool LoginByAuthToken(string serverAddress, int serverPort, string authToken, string clientVersion, string clientDeviceId)
		{
			_serverAddress = serverAddress;
			_serverPort = serverPort;
			return StartConnect(new LoginByAuthTokenReq() { AuthToken = authToken, ClientVersion = clientVersion, DeviceId = clientDeviceId });
		}

		/// <summary>
		/// Reuses the server address from the last LoginByAuthToken; before any such call it
		/// returns false without connecting.
		/// </summary>
		public bool LoginBySessionToken(string sessionToken, string clientVersion)
		{
			if (string.IsNullOrEmpty(_serverAddress))
			{
				return false;
			}
			return StartConnect(new LoginBySessionTokenReq() { SessionToken = sessionToken, ClientVersion = clientVersion });
		}

		bool StartConnect(object loginReq)
		{
			// Any earlier socket or pending connect is dropped first, with no handler callback.
			if (_socket != null || _connectTask != null)
			{
				Close();
			}
			try
			{
				_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				_socket.NoDelay = true;
				// Returns at once; Tick checks completion, and the login request waits in
				// _loginReq until then.
				_connectTask = _socket.ConnectAsync(_serverAddress, _serverPort);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError("Client connect fail " + e.Message);
				Close();
				return false;
			}
			_loginReq = loginReq;
			return true;
		}

		public bool Disconnect()
		{
			if (_socket == null)
			{
				return false;
			}
			Close();
			_handler.OnDisconnected();
			return true;
		}

		public bool SendMessage(object msg)
		{
			if (_socket == null || _connectTask != null)
			{
				return false;
			}
			try
			{
				ArraySegment<byte> frame = ProtoHelper.EncodeMessage(msg, _protoProvider);
				// A failed send reports SEND_DATA_FAIL and returns false, but the socket is kept.
				_socket.Send(frame.Array, frame.Offset, frame.Count, SocketFlags.None);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError("Client send fail " + e.Message);
				_handler.OnError((int)NetWorkErrorCode.SEND_DATA_FAIL);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Finishes a pending connect, then hands on every whole frame that has arrived.
		/// </summary>
		public void Tick()
		{
			if (_connectTask != null)
			{
				if (!_connectTask.IsCompleted)
				{
					return;
				}
				// A faulted connect and a cancelled connect both count as failure and end in
				// CONNECT_FAIL.
				bool connected = _connectTask.Status == System.Threading.Tasks.TaskStatus.RanToCompletion;
				_connectTask = null;
				if (!connected)
				{
					Close();
					_handler.OnError((int)NetWorkErrorCode.CONNECT_FAIL);
					return;
				}
				_handler.OnConnected();
				// Sent only after _connectTask is cleared, because SendMessage refuses while a
				// connect is pending.
				SendMessage(_loginReq);
				_loginReq = null;
			}
			if (_socket == null)
			{
				return;
			}

			try
			{
				while (_socket != null && _socket.Available > 0 && _recvBlock.Space > 0)
				{
					// Reads no more than the block can still hold, so Write cannot overflow it;
					// DispatchMessages then frees space for the next pass of the loop.
					int len = _socket.Receive(_recvBuffer, 0, Math.Min(_recvBlock.Space, _recvBuffer.Length), SocketFlags.None);
					_recvBlock.Write(_recvBuffer, len);
					DispatchMessages();
				}
				// A readable socket with nothing to read has been closed by the server.
				if (_socket != null && _socket.Poll(0, SelectMode.SelectRead) && _socket.Available == 0)
				{
					Close();
					_handler.OnDisconnected();
				}
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError("Client receive fail " + e.Message);
				Close();
				_handler.OnError((int)NetWorkErrorCode.RECV_DATA_FAIL);
			}
		}

		void DispatchMessages()
		{
			// The socket check stops dispatching once a handler call has closed the connection.
			while (_socket != null)
			{
				int msgId = 0;
				if (_recvBlock.Length >= 8)
				{
					// The id follows the length; it is peeked so that DecodeMessage reads the whole frame.
					_recvBlock.ReadPtr(4);
					msgId = _recvBlock.PeekInt32();
					_recvBlock.ReadPtr(-4);
				}
				// Null means no whole frame is buffered yet; the rest of the bytes stay for a
				// later Tick.
				object msg = ProtoHelper.DecodeMessage(_recvBlock, _protoProvider);
				if (msg == null)
				{
					break;
				}
				MessageProc proc;
				// A registered proc that returns true consumes the message; a missing proc or a
				// false result passes it on to OnMessage.
				if (!_procDict.TryGetValue(msgId, out proc) || !proc(msgId, msg))
				{
					_handler.OnMessage(msg, msgId);
				}
			}
			_recvBlock.Crunch();
		}

		bool OnLoginByAuthTokenAck(int msgId, object msgObj)
		{
			var ack = (LoginByAuthTokenAck)msgObj;
			_handler.OnLoginByAuthTokenAck(ack.Result, ack.NeedRedirect, ack.SessionToken);
			return true;
		}

		bool OnLoginBySessionTokenAck(int msgId, object msgObj)
		{
			_handler.OnLoginBySessionTokenAck(((LoginBySessionTokenAck)msgObj).Result);
			return true;
		}

		public void Close()
		{
			// Calls no handler; callers that need OnDisconnected or OnError raise it themselves.
			_connectTask = null;
			_loginReq = null;
			if (_socket != null)
			{
				try { _socket.Close(); }
				catch (Exception) { }
				_socket = null;
			}
			_recvBlock = new MessageBlock(ProtoConst.MAX_PACKAGE_LENGTH);
		}
	}
}
