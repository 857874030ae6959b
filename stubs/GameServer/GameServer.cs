// Stands in for the game's server: listens on 127.0.0.1, speaks the project's framing and protocol,
// and answers each request from the one account it keeps in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    /// <summary>
    /// The server. A request is answered by the method <c>void Handle(Session s, XxxReq req)</c> of
    /// this partial class (one file per module: Login.cs, Player.cs, ...), found by reflection; a
    /// request without one is logged and gets no answer. Handlers run one at a time.
    /// </summary>
    public partial class GameServer
    {
        readonly Dictionary<Type, MethodInfo> _handlers = new Dictionary<Type, MethodInfo>();
        readonly List<Session> _sessions = new List<Session>();
        readonly object _lock = new object();
        TcpListener _listener;
        PatchHttpServer _http;

        public string AssetsPath { get; private set; }
        public string ConfigDataPath { get; private set; }
        /// <summary>
        /// The folder served as the client's DataRoot: it holds ConfigData/ as the client's data root does.
        /// </summary>
        public string PatchRoot { get; private set; }
        public ServerConfigDataLoader Config { get; private set; }
        public Account Account { get; private set; }

        /// <summary>
        /// Ports and server-list path named by the client's settings (Resources/ClientPref.json).
        /// </summary>
        public int PrefPort { get; private set; }
        public int PrefHttpPort { get; private set; }
        public string ServerListPath { get; private set; }

        public int Port { get; private set; }
        public int HttpPort { get { return _http.Port; } }

        public GameServer(string assetsPath = null, string patchRoot = null)
        {
            AssetsPath = Path.GetFullPath(assetsPath ?? typeof(GameServer).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "AssetsPath").Value);
            ConfigDataPath = Path.Combine(AssetsPath, "StreamingAssets", "ConfigData");
            PatchRoot = Path.GetFullPath(patchRoot ?? Path.Combine(AssetsPath, "StreamingAssets"));
            Config = new ServerConfigDataLoader();
            Config.Load(ConfigDataPath);
            Account = Account.Create(Config);
            SeedRobDefenceRecords();
            ReadClientPref();
            foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ParameterInfo[] p = m.GetParameters();
                if (m.Name == "Handle" && p.Length == 2 && p[0].ParameterType == typeof(Session))
                {
                    _handlers.Add(p[1].ParameterType, m);
                }
            }
        }

        void ReadClientPref()
        {
            PrefPort = 9527;
            PrefHttpPort = 9528;
            ServerListPath = "/ServerList.json";
            string file = Path.Combine(AssetsPath, "Resources", "ClientPref.json");
            if (!File.Exists(file))
            {
                return;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                JsonElement e;
                Uri uri;
                if (doc.RootElement.TryGetProperty("ServerPort", out e) && e.ValueKind == JsonValueKind.Number && e.GetInt32() > 0)
                    PrefPort = e.GetInt32();
                if (doc.RootElement.TryGetProperty("DownloadRootURL", out e) && Uri.TryCreate(e.GetString(), UriKind.Absolute, out uri))
                    PrefHttpPort = uri.Port;
                if (doc.RootElement.TryGetProperty("ServerListUrl", out e) && Uri.TryCreate(e.GetString(), UriKind.Absolute, out uri))
                    ServerListPath = Uri.UnescapeDataString(uri.AbsolutePath);
            }
        }

        /// <summary>
        /// Starts both listeners on 127.0.0.1 (0 picks a free port) and returns the game port.
        /// </summary>
        public int Start(int port, int httpPort)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _http = new PatchHttpServer(this);
            _http.Start(httpPort);
            AcceptLoop();
            return Port;
        }

        public void Stop()
        {
            _listener.Stop();
            _http.Stop();
            lock (_lock)
            {
                foreach (Session s in _sessions.ToArray())
                {
                    s.Close();
                }
            }
        }

        async void AcceptLoop()
        {
            while (true)
            {
                Socket socket;
                try
                {
                    socket = await _listener.AcceptSocketAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                var session = new Session(this, socket);
                lock (_lock)
                {
                    _sessions.Add(session);
                }
                session.Receive();
            }
        }

        internal void Dispatch(Session s, object msg)
        {
            lock (_lock)
            {
                MethodInfo handler;
                if (!_handlers.TryGetValue(msg.GetType(), out handler))
                {
                    Log("unhandled request " + msg.GetType().Name);
                }
                else if (!s.LoggedIn && !(msg is LoginByAuthTokenReq) && !(msg is LoginBySessionTokenReq))
                {
                    Log(msg.GetType().Name + " before login, dropped");
                }
                else
                {
                    try
                    {
                        handler.Invoke(this, new object[] { s, msg });
                    }
                    catch (TargetInvocationException e)
                    {
                        Log(msg.GetType().Name + " failed: " + e.InnerException);
                    }
                }
            }
        }

        internal void Remove(Session s)
        {
            lock (_lock)
            {
                _sessions.Remove(s);
            }
        }

        public static void Log(string text)
        {
            Console.WriteLine("[GameServer] " + text);
        }
    }
}
