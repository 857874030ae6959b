// Stands in for the game's server: one client connection, framed as Ice.LibClient frames.
using System;
using System.Net.Sockets;
using Ice.LibClient;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    /// <summary>
    /// A connection: whole frames from its MessageBlock go to the server's handlers; Send writes one frame.
    /// </summary>
    public class Session
    {
        readonly GameServer _server;
        readonly Socket _socket;
        readonly MessageBlock _recvBlock = new MessageBlock(ProtoConst.MAX_PACKAGE_LENGTH);
        bool _closed;

        /// <summary>
        /// Set by a successful login; until then only login requests are handled.
        /// </summary>
        public bool LoggedIn;

        internal Session(GameServer server, Socket socket)
        {
            _server = server;
            _socket = socket;
            _socket.NoDelay = true;
        }

        internal async void Receive()
        {
            byte[] buffer = new byte[ProtoConst.MAX_PACKAGE_LENGTH];
            try
            {
                int len;
                while ((len = await _socket.ReceiveAsync(new ArraySegment<byte>(buffer, 0, _recvBlock.Space), SocketFlags.None)) > 0)
                {
                    _recvBlock.Write(buffer, len);
                    object msg;
                    while (!_closed && (msg = ProtoHelper.DecodeMessage(_recvBlock, ProtoProvider.Instance)) != null)
                    {
                        _server.Dispatch(this, msg);
                    }
                    _recvBlock.Crunch();
                }
            }
            catch (Exception e)
            {
                if (!_closed)
                {
                    GameServer.Log("connection dropped: " + e.Message);
                }
            }
            Close();
        }

        public void Send(object msg)
        {
            if (_closed)
            {
                return;
            }
            try
            {
                ArraySegment<byte> frame = ProtoHelper.EncodeMessage(msg, ProtoProvider.Instance);
                _socket.Send(frame.Array, frame.Offset, frame.Count, SocketFlags.None);
                _server.Sent(this, msg);
            }
            catch (Exception e)
            {
                GameServer.Log("send " + msg.GetType().Name + " failed: " + e.Message);
                Close();
            }
        }

        public void Close()
        {
            if (_closed)
            {
                return;
            }
            _closed = true;
            _socket.Close();
            _server.Remove(this);
        }
    }
}
