// Stands in for the game's server: sign-in by auth token, and sign-in again by session token.
using System;
using System.Collections.Generic;
using System.IO;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;

namespace ProjectM.Server
{
    public partial class GameServer
    {
        /// <summary>
        /// The result of a refused login (the client's "unknown" failure).
        /// </summary>
        public const int LoginRefused = -1;

        /// <summary>
        /// Any non-empty auth token signs in to the account and gets a new session token, then the
        /// MD5s of the server's config files, for the client to compare with its own.
        /// </summary>
        void Handle(Session s, LoginByAuthTokenReq req)
        {
            if (string.IsNullOrEmpty(req.AuthToken))
            {
                Log("login refused: empty auth token");
                s.Send(new LoginByAuthTokenAck { Result = LoginRefused });
                return;
            }
            Account.SessionToken = Guid.NewGuid().ToString("N");
            s.LoggedIn = true;
            Log("login by auth token, client " + req.ClientVersion);
            s.Send(new LoginByAuthTokenAck { Result = (int)RetCode.OK, SessionToken = Account.SessionToken });
            var md5Ntf = new ConfigDataMD5Ntf();
            var files = new List<string>(Directory.GetFiles(ConfigDataPath));
            files.RemoveAll(f => f.EndsWith(".meta"));
            files.Sort(string.CompareOrdinal);
            foreach (string f in files)
            {
                md5Ntf.FileList.Add(Path.GetFileName(f));
            }
            md5Ntf.MD5List.AddRange(LavaDownloadManager.CreateMD5FromFileList(files));
            s.Send(md5Ntf);
        }

        /// <summary>
        /// Only the session token of the last auth-token login is accepted.
        /// </summary>
        void Handle(Session s, LoginBySessionTokenReq req)
        {
            bool ok = Account.SessionToken != null && req.SessionToken == Account.SessionToken;
            s.LoggedIn = s.LoggedIn || ok;
            Log("login by session token " + (ok ? "accepted" : "refused"));
            s.Send(new LoginBySessionTokenAck { Result = ok ? (int)RetCode.OK : LoginRefused });
        }
    }
}
