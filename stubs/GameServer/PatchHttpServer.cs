// Stands in for the game's download web server: the server list and the patch files, over plain
// HTTP on 127.0.0.1, in the formats that LavaDownloadManager fetches and compares.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quaterex.ProjectM.Core;

namespace ProjectM.Server
{
    /// <summary>
    /// GET only, one request per connection. Answers the server list at the settings' ServerListUrl
    /// path and, under any &lt;root&gt;/&lt;platform&gt;/, MD5ForMD5File.txt, FileMD5List.json and
    /// DataRoot/&lt;file&gt; from the patch root.
    /// </summary>
    public class PatchHttpServer
    {
        readonly GameServer _server;
        TcpListener _listener;

        public PatchHttpServer(GameServer server)
        {
            _server = server;
        }

        public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        public void Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            AcceptLoop();
        }

        public void Stop()
        {
            _listener.Stop();
        }

        async void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await _listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                Serve(client);
            }
        }

        async void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    var head = new StringBuilder();
                    byte[] buffer = new byte[4096];
                    int len;
                    while (head.Length < 16384 && !head.ToString().Contains("\r\n\r\n") && (len = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        head.Append(Encoding.ASCII.GetString(buffer, 0, len));
                    }
                    string[] requestLine = head.ToString().Split("\r\n")[0].Split(' ');
                    byte[] body = requestLine.Length > 1 && requestLine[0] == "GET" ? Answer(requestLine[1]) : null;
                    GameServer.Log("HTTP GET " + (requestLine.Length > 1 ? requestLine[1] : "?") + (body == null ? " 404" : " 200"));
                    string header = string.Format("HTTP/1.1 {0}\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n", body == null ? "404 Not Found" : "200 OK", body == null ? 0 : body.Length);
                    await stream.WriteAsync(Encoding.ASCII.GetBytes(header));
                    await stream.WriteAsync(body ?? new byte[0]);
                }
                catch (Exception e)
                {
                    GameServer.Log("HTTP request failed: " + e.Message);
                }
            }
        }

        byte[] Answer(string target)
        {
            string path = Uri.UnescapeDataString(target.Split('?')[0]);
            while (path.Contains("//"))
            {
                path = path.Replace("//", "/"); // the client joins its URLs with an extra '/'
            }
            if (path == _server.ServerListPath)
            {
                return Encoding.UTF8.GetBytes(ServerListJson());
            }
            if (path.EndsWith("/" + LavaDownloadManager.MD5ForMD5FileName))
            {
                return Encoding.UTF8.GetBytes(Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(MD5ListJson()))));
            }
            if (path.EndsWith("/" + LavaDownloadManager.MD5FileName))
            {
                return Encoding.UTF8.GetBytes(MD5ListJson());
            }
            int i = path.IndexOf("/DataRoot/");
            if (i >= 0 && MD5List().Exists(kv => kv.Key == path.Substring(i + "/DataRoot/".Length)))
            {
                return File.ReadAllBytes(Path.Combine(_server.PatchRoot, path.Substring(i + "/DataRoot/".Length)));
            }
            return null;
        }

        /// <summary>
        /// This server alone, open and new, with no announcements.
        /// </summary>
        string ServerListJson()
        {
            var info = new ServerListInfo { CommonServerAnnouncement = string.Empty };
            info.ServerItemList.Add(new ServerListItem
            {
                ServerId = 1,
                ServerName = "127.0.0.1:" + _server.Port,
                State = ServerListItem.ServerListItemState.OpenedNew,
                IP = "127.0.0.1",
                Port = _server.Port,
                Announcement = string.Empty,
            });
            return JsonConvert.SerializeObject(info);
        }

        /// <summary>
        /// The patch root's files as LavaDownloadManager.UpdateMD5ListFile lists its data root:
        /// every file but *.meta by '/'-separated relative path, with MD5 and size, in ordinal order.
        /// </summary>
        List<KeyValuePair<string, KeyValuePair<string, long>>> MD5List()
        {
            var files = new List<string>();
            foreach (string file in Directory.GetFiles(_server.PatchRoot, "*", SearchOption.AllDirectories))
            {
                if (!file.EndsWith(".meta"))
                {
                    files.Add(file.Replace("\\", "/"));
                }
            }
            List<string> md5s = LavaDownloadManager.CreateMD5FromFileList(files);
            var list = new List<KeyValuePair<string, KeyValuePair<string, long>>>();
            for (int i = 0; i < files.Count; i++)
            {
                string relativePath = Path.GetRelativePath(_server.PatchRoot, files[i]).Replace("\\", "/");
                list.Add(new KeyValuePair<string, KeyValuePair<string, long>>(relativePath, new KeyValuePair<string, long>(md5s[i], new FileInfo(files[i]).Length)));
            }
            list.Sort((e1, e2) => string.CompareOrdinal(e1.Key, e2.Key));
            return list;
        }

        /// <summary>
        /// The text the client writes as its FileMD5List.json, so that its MD5 matches when the
        /// client's data root holds the same files.
        /// </summary>
        string MD5ListJson()
        {
            return JsonConvert.SerializeObject(MD5List(), Formatting.Indented).Replace("\r\n", "\n");
        }
    }
}
