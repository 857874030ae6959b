/*
 * Keeps a local data folder in step with a server copy and also fetches a JSON server list. The
 * work is driven by a caller that calls Tick repeatedly. StartDownload fetches one checksum of the
 * remote manifest and compares it with the hash of the local manifest file. If they differ, it
 * fetches the JSON manifest of relative path to (md5, size), deletes local files missing from it,
 * queues new or changed ones and waits until StartDownloadDataFiles runs DownloadThreadCount
 * download chains. Downloads are IEnumerator routines stepped by Tick, follow-up steps are
 * deferred with ExecNextTick, and progress shows only through State, ErrCode and the byte
 * counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

namespace Quaterex.ProjectM.Core
{
    public class LavaDownloadManager
    {
        /// <summary>
        /// Number of parallel download chains. They are not OS threads: every chain runs inside
        /// Tick on the caller's thread and pulls paths from the shared queue. OnDownloadThreadEnd
        /// expects exactly this many chain endings.
        /// </summary>
        public static int DownloadThreadCount = 2;
        /// <summary>
        /// Name of the manifest file, used both for the remote copy and for the local file at
        /// MD5FilePath.
        /// </summary>
        public static string MD5FileName = "FileMD5List.json";
        /// <summary>
        /// Remote text file holding the hash of the manifest, fetched first so an unchanged
        /// manifest needs no further downloads.
        /// </summary>
        public static string MD5ForMD5FileName = "MD5ForMD5File.txt";
        
        public enum ErrorCode
        {
            None,
            DownloadMD5ForMD5FileFail,
            DownloadMD5ListFileFail,
            DownloadDataFilesFail,
            DownloadServerListFail,
        }
        public enum StateId
        {
            None,
            Inited,
            DownloadMD5ForMD5File,
            DownloadMD5ListFile,
            WaitForStartDownLoadDataFiles,
            DownLoadDataFiles,
            DataUpdateComplete,

            DownloadServerList,
            DownloadServerListOk,
        }

        private static LavaDownloadManager _instance;

        /// <summary>
        /// Local manifest: relative path to (md5 hex, size in bytes). UpdateMD5ListFile rebuilds
        /// it, GetConfigFileMD5 loads it lazily, and completion sets it to null so the next lookup
        /// rereads the file.
        /// </summary>
        private Dictionary<string, KeyValuePair<string, long>> MD5Dict;  //filename-md5code

        private string _dataRoot;
        private string _md5FilePath;
        private string _downloadUrl;
        private string _downloadedMD5ForMD5File;
        /// <summary>
        /// Remote manifest in the same shape as MD5Dict, filled from the downloaded JSON.
        /// </summary>
        Dictionary<string, KeyValuePair<string, long>> _downloadedMD5List;
        /// <summary>
        /// Relative paths still to download. GetFileForDownload takes them from the end.
        /// </summary>
        List<string> WaitForDownloadList = new List<string>();
        
        /// <summary>
        /// MinValue means the data download has not started; the speed query then returns 0.
        /// </summary>
        System.DateTime _DataFilesDownloadStartTime = DateTime.MinValue;

        private LavaDownloadManager()
        {
            State = StateId.None;
        }

        public static LavaDownloadManager Instance
        {
            get
            {
                // Created on first access and kept for the rest of the run.
                if (_instance == null)
                {
                    _instance = new LavaDownloadManager();
                }
                return _instance;
            }
        }

        public string DataRootPath
        {
            get
            {
                if (_dataRoot == null)
                {
                    _dataRoot = Utils.GetFilePersistentPath("DataRoot/");
                }
                return _dataRoot;
            }
        }
        public string DownloadDataRootPath
        {
            get
            {
                return DataRootPath;
            }
        }
        public string MD5FilePath
        {
            get
            {
                if (_md5FilePath == null)
                {
                    // The manifest sits one level above DataRoot. That keeps it out of the
                    // recursive scan in UpdateMD5ListFile, so it never lists itself.
                    _md5FilePath = DataRootPath + "../" + MD5FileName;
                }
                return _md5FilePath;
            }
        }
        public string DownloadMD5FilePath
        {
            get
            {
                return MD5FilePath;
            }
        }


        public bool Initlize(string downloadUrl)
        {
            _downloadUrl = downloadUrl + "/" + Utils.GetCurrentPlatform() + "/";
            if (!_downloadUrl.StartsWith("http://"))
            {
                Debug.LogError("LavaDownloadManager init failed: downloadUrl is not illegal");
                return false;
            }
            _downloadUrl = _downloadUrl.Substring("http://".Length).Replace("\\", "/").Replace("//", "/").Insert(0, "http://");
            State = StateId.Inited;
            ErrCode = ErrorCode.None;

            Utils.PrepareDirectory(DataRootPath);
            Utils.PrepareDirectory(DownloadDataRootPath);
            return true;
        }

        /// <summary>
        /// Resets progress, the queue and the routine bookkeeping and puts State back to Inited.
        /// The URL and MD5Dict are kept.
        /// </summary>
        public void Clear()
        {
            _downloadedMD5ForMD5File = null;
            _downloadedMD5List = null;
            _DataFilesDownloadStartTime = DateTime.MinValue;
            ByteWaitForDownload = 0;
            ByteDownloaded = 0;
            WaitForDownloadList.Clear();
            State = StateId.Inited;
            ErrCode = ErrorCode.None;
            _cancelAllCorutine = false;
            _stopedDownloadThread = 0;
            _corutineList.Clear();
            _corutineList2Remove.Clear();
        }

        /// <summary>
        /// Always returns true. It only queues the first request, which does nothing until Tick
        /// runs, and failures show later through ErrCode.
        /// </summary>
        public bool StartDownload()
        {
            Clear();
            StartDownloadMD5ForMD5File();
            return true;
        }
        void StartDownloadMD5ForMD5File()
        {
            State = StateId.DownloadMD5ForMD5File;
            string uri = string.Format("{0}/{1}", _downloadUrl, MD5ForMD5FileName);
            Debug.Log("DownloadMD5ForMD5File url=" + uri);

            IEnumerator downloader = StartDownloadFile(uri,
                (WWW www) =>
                {
                    if (!www.isDone)
                    {
                        ErrCode = ErrorCode.DownloadMD5ForMD5FileFail;
                        return;
                    }
                    if (string.IsNullOrEmpty(www.text))
                    {
                        Debug.LogError("_downloadedMD5ForMD5File is IsNullOrEmpty");
                        ErrCode = ErrorCode.DownloadMD5ForMD5FileFail;
                        return;
                    }
                    _downloadedMD5ForMD5File = www.text;
                    Debug.Log(string.Format("_downloadedMD5ForMD5File = {0}", _downloadedMD5ForMD5File));
                    
                    string md5 = CreateMD5FromFile(DownloadMD5FilePath);
                    // CreateMD5FromFile gives uppercase hex, hence the case-insensitive compare. A
                    // missing local manifest hashes to an empty string, which never matches the
                    // non-empty downloaded value.
                    if(string.Compare(_downloadedMD5ForMD5File, md5, true) == 0)
                    {
                        State = StateId.DataUpdateComplete; //不用下载了
                        return;
                    }

                    // The next request is deferred because this callback runs inside Tick's
                    // foreach over _corutineList. Adding to that list there would make the
                    // enumeration throw.
                    ExecNextTick(() =>
                        {
                            StartDownloadMD5ListFile();
                        });
                });
            _corutineList.Add(downloader);
        }
        void StartDownloadMD5ListFile()
        {
            State = StateId.DownloadMD5ListFile;
            string uri = string.Format("{0}/{1}", _downloadUrl, MD5FileName);
            Debug.Log("StartDownloadMD5ListFile url=" + uri);
            IEnumerator downloader = StartDownloadFile(uri,
                (WWW www) =>
                {
                    if (!www.isDone)
                    {
                        ErrCode = ErrorCode.DownloadMD5ListFileFail;
                        return;
                    }
                    if (string.IsNullOrEmpty(www.text))
                    {
                        Debug.LogError("_downloadedMD5File is IsNullOrEmpty");
                        ErrCode = ErrorCode.DownloadMD5ListFileFail;
                        return;
                    }
                    string downloadedMD5Data = www.text;
                    Debug.Log(string.Format("_downloadedMD5File.length = {0}", downloadedMD5Data.Length));

                    try
                    {
                        _downloadedMD5List = new Dictionary<string, KeyValuePair<string, long>>();
                        // A duplicate path in the JSON makes Dictionary.Add throw, and the catch
                        // below turns that into DownloadMD5ListFileFail.
                        var list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<KeyValuePair<string, KeyValuePair<string, long>>>>(downloadedMD5Data);
                        foreach (var item in list)
                        {
                            _downloadedMD5List.Add(item.Key, item.Value);
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("DownloadMD5ListFile DeserializeObject fail");
                        Debug.LogError(ex.ToString());
                        ErrCode = ErrorCode.DownloadMD5ListFileFail;
                        return;
                    }
                    // Rescans the local folder so MD5Dict matches the disk before the two
                    // manifests are compared.
                    UpdateMD5ListFile(true);

                    //delete
                    foreach (KeyValuePair<string, KeyValuePair<string, long>> item in MD5Dict)
                    {
                        KeyValuePair<string, long> md5;
                        if(!_downloadedMD5List.TryGetValue(item.Key, out md5))
                        {
                            // Keys are relative, so the file is found by prefixing the data root.
                            string file = DownloadDataRootPath + item.Key;
                            File.Delete(file);
                            Debug.Log("LavaDownloadManager Delete " + file);
                        }
                    }

                    //download
                    ByteWaitForDownload = 0;
                    WaitForDownloadList.Clear();
                    foreach (KeyValuePair<string, KeyValuePair<string, long>> item in _downloadedMD5List)
                    {
                        KeyValuePair<string, long> md5;
                        bool ok = MD5Dict.TryGetValue(item.Key, out md5);
                        if(!ok)
                        {
                            ByteWaitForDownload += item.Value.Value;
                            WaitForDownloadList.Add(item.Key);
                        }
                        else
                        {
                            // Case-insensitive because local hashes come out uppercase and the
                            // remote case is not fixed here.
                            if(string.Compare(item.Value.Key, md5.Key, true) != 0)
                            {
                                ByteWaitForDownload += item.Value.Value;
                                WaitForDownloadList.Add(item.Key);
                            }
                        }
                    }
                    State = StateId.WaitForStartDownLoadDataFiles;
                });
            _corutineList.Add(downloader);
        }
        public void StartDownloadDataFiles()
        {
            // Runs only after the manifest step has finished; any other state is logged and
            // ignored.
            if (State != StateId.WaitForStartDownLoadDataFiles)
            {
                Debug.LogError("StartDownloadDataFiles State error " + State.ToString());
                return;
            }
            State = StateId.DownLoadDataFiles;
            ByteDownloaded = 0;
            _DataFilesDownloadStartTime = System.DateTime.Now;
            // With an empty queue each chain ends at once, so the update completes inside this
            // call.
            for (int i = 0; i < DownloadThreadCount; i++)
            {
                StartDownloadOneDataFile();
            }
        }
        public float GetDataFilesDownLoadSpeed()
        {
            if (_DataFilesDownloadStartTime == DateTime.MinValue)
                return 0;
            // Kilobytes per second since the start, e.g. 2,048,000 bytes in 10 seconds gives 200.
            float speed = ((float)ByteDownloaded)/1024/(float)(System.DateTime.Now - _DataFilesDownloadStartTime).TotalSeconds;
            return speed;
        }
        /// <summary>
        /// One chain step: take a path, download it, write it, then schedule the next step for the
        /// following Tick. An empty queue ends the chain with one OnDownloadThreadEnd call.
        /// </summary>
        void StartDownloadOneDataFile()
        {
            string path = GetFileForDownload();
            if (!string.IsNullOrEmpty(path))
            {
                // Remote data files sit under DataRoot/ with the same relative path used locally.
                string uri = string.Format("{0}/DataRoot/{1}", _downloadUrl, path);
                Debug.Log("StartDownloadDataFiles " + uri);
                IEnumerator downloader = StartDownloadFile(uri,
                    (WWW www) =>
                    {
                        if (!www.isDone || !string.IsNullOrEmpty(www.error))
                        {
                            ErrCode = ErrorCode.DownloadDataFilesFail;
                            // Sets the cancel flag, so Tick discards every pending request. The
                            // other chains then never report their end, and ErrCode stays set.
                            CancelAllCorutine();
                            OnDownloadThreadEnd();
                            return;
                        }
                        if (www.bytes == null || www.bytes.Length == 0)
                        {
                            Debug.LogError("www.bytes is IsNullOrEmpty " + path);
                            ErrCode = ErrorCode.DownloadDataFilesFail;
                            CancelAllCorutine();
                            OnDownloadThreadEnd();
                            return;
                        }
                        string filePath = DownloadDataRootPath + path;
                        // Rejects a manifest path that resolves outside the data root, such as one
                        // containing "../".
                        if (!IsPathInsideDataRoot(filePath))
                        {
                            Debug.LogError("Download file path is outside data root " + path);
                            ErrCode = ErrorCode.DownloadDataFilesFail;
                            CancelAllCorutine();
                            OnDownloadThreadEnd();
                            return;
                        }
                        try {
                            Utils.PrepareDirectory(Path.GetDirectoryName(filePath));
                            File.WriteAllBytes(filePath, www.bytes);
                        } catch (Exception ex) {
                            Debug.LogError("Save download file fail " + filePath);
                            Debug.LogError(ex.ToString());
                            ErrCode = ErrorCode.DownloadDataFilesFail;
                            CancelAllCorutine();
                            OnDownloadThreadEnd();
                            return;
                        }
                        // Counted only after the file is written, so the speed reflects saved
                        // data.
                        this.ByteDownloaded += www.bytes.Length;
                        ExecNextTick(()=>
                        {
                            StartDownloadOneDataFile();
                        });
                    });
                _corutineList.Add(downloader);
            }
            else
            {
                OnDownloadThreadEnd();
            }
        }
        private bool IsPathInsideDataRoot(string filePath)
        {
            try
            {
                string root = Path.GetFullPath(DownloadDataRootPath);
                // A trailing separator is added so a sibling folder such as "DataRootX" cannot
                // pass the prefix test. Any exception from GetFullPath makes the check return
                // false.
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                {
                    root += Path.DirectorySeparatorChar;
                }
                string full = Path.GetFullPath(filePath);
                return full.StartsWith(root, StringComparison.Ordinal);
            }
            catch (Exception)
            {
                return false;
            }
        }
        int _stopedDownloadThread = 0;
        /// <summary>
        /// Counts finished chains. After an error it only logs. When every chain has ended cleanly
        /// it rewrites the manifest from disk, drops MD5Dict so GetConfigFileMD5 reloads it, and
        /// marks completion.
        /// </summary>
        void OnDownloadThreadEnd()
        {
            _stopedDownloadThread++;
            if (ErrCode != ErrorCode.None)
            {
                Debug.LogError("OnDownloadThreadEnd download end with errcode " + ErrCode.ToString());
                return;
            }
            if (_stopedDownloadThread == DownloadThreadCount)
            {
                UpdateMD5ListFile(true);
                MD5Dict = null;
                State = StateId.DataUpdateComplete;
            }
        }
        public string GetFileForDownload()
        {
            if (WaitForDownloadList.Count > 0)
            {
                // Takes from the end of the list, so files download in reverse manifest order
                // without shifting the list.
                string s = WaitForDownloadList[WaitForDownloadList.Count - 1];
                WaitForDownloadList.RemoveAt(WaitForDownloadList.Count - 1);
                return s;
            }
            return null;
        }

        /// <summary>
        /// Advances only when Tick calls MoveNext. It polls once per Tick until the request is done
        /// or has an error, and calls onComplete in both cases.
        /// </summary>
        IEnumerator StartDownloadFile(string url, System.Action<WWW> onComplete)
        {
            WWW down = new WWW(url);
            while (!down.isDone && string.IsNullOrEmpty(down.error))
            {
                yield return null;
            }
            if (!string.IsNullOrEmpty(down.error))
            {
                Debug.LogError(down.error);
            }
            if (onComplete != null)
            {
                onComplete(down);
            }
        }

        public ServerListInfo DownloadedServerListInfo
        {
            get;
            private set;
        }
        public void StartDownloadServerList()
        {
            State = StateId.DownloadServerList;
            // Uses the preferences URL as given, without the platform folder, turning only
            // backslashes into slashes.
            string uri = GameClient.instance.preferences.ServerListUrl.Replace("\\", "/");
            Debug.Log("StartDownloadServerList " + uri);
            IEnumerator downloader = StartDownloadFile(uri,
                (WWW www) =>
                {
                    if (!www.isDone)
                    {
                        ErrCode = ErrorCode.DownloadServerListFail;
                        return;
                    }
                    if (string.IsNullOrEmpty(www.text))
                    {
                        Debug.LogError("downloadedServerList is IsNullOrEmpty");
                        ErrCode = ErrorCode.DownloadServerListFail;
                        return;
                    }

                    string downloadedServerList = www.text;

                    try
                    {
                        // A JSON text that parses to null makes the next line throw, which the
                        // catch reports as DownloadServerListFail.
                        DownloadedServerListInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<ServerListInfo>(downloadedServerList);
                        Debug.Log(string.Format("DownloadedServerListInfo.ServerItemList.Count = {0}", DownloadedServerListInfo.ServerItemList.Count));
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("DownloadedServerList DeserializeObject fail");
                        Debug.LogError(ex.ToString());
                        ErrCode = ErrorCode.DownloadServerListFail;
                        return;
                    }
                    State = StateId.DownloadServerListOk;

                });
            _corutineList.Add(downloader);
        }
        internal ServerListItem GetServerListItem(int loginServerId)
        {
            if (DownloadedServerListInfo == null)
                return null;
            foreach (ServerListItem item in DownloadedServerListInfo.ServerItemList)
            {
                if (item.ServerId == loginServerId)
                    return item;
            }
            return null;
        }
        internal ServerListItem GetRecommendServerListItem()
        {
            if (DownloadedServerListInfo.ServerItemList.Count == 0)
                return null;
            if (DownloadedServerListInfo.ServerItemList.Count == 1)
                return DownloadedServerListInfo.ServerItemList[0];
            //找新区，没新区直接顶头
            List<ServerListItem> newServerItemList = new List<ServerListItem>();
            foreach (ServerListItem item in DownloadedServerListInfo.ServerItemList)
            {
                if(item.State == ServerListItem.ServerListItemState.OpenedNew)
                    newServerItemList.Add(item);
            }
            if (newServerItemList.Count == 0)
                return DownloadedServerListInfo.ServerItemList[0];
            else
            {
                // Seeded from the current ticks, so repeated calls can pick different new servers.
                return newServerItemList[new System.Random((int)System.DateTime.Now.Ticks).Next(newServerItemList.Count)];
            }
        }
        public string GetCommonServerListAnnouncement()
        {
            if (DownloadedServerListInfo == null)
                return null;
            return DownloadedServerListInfo.CommonServerAnnouncement;
        }

        /// <summary>
        /// Total size from the manifest of files queued for download, set when the manifest step
        /// finishes.
        /// </summary>
        public long ByteWaitForDownload { get; private set; }

        public long ByteDownloaded { get; private set; }

        /// <summary>
        /// Callers poll this to follow progress; DataUpdateComplete is set either when the
        /// manifests already match or when every chain has finished.
        /// </summary>
        public StateId State { get; private set; }

        public ErrorCode ErrCode { get; private set; }


        private bool _cancelAllCorutine;
        private List<IEnumerator> _corutineList = new List<IEnumerator>();
        /// <summary>
        /// Finished routines are collected here and removed after the loop, because a List cannot
        /// be changed while it is being enumerated.
        /// </summary>
        private List<IEnumerator> _corutineList2Remove = new List<IEnumerator>();

        void CancelAllCorutine()
        {
            _cancelAllCorutine = true;
        }

        /// <summary>
        /// Multicast delegate of actions queued during one Tick and run at the start of the next.
        /// </summary>
        private event Action _execNextTick;
        protected void ExecNextTick(Action action)
        {
            _execNextTick += action;
        }

        public void Tick()
        {
            if (_execNextTick != null)
            {
                // The queue is copied and cleared before running, so actions queued by these
                // actions wait for the following Tick.
                Action d = _execNextTick.Clone() as Action;
                _execNextTick = null;
                d();
            }
            // Routines added by the deferred actions above get their first MoveNext in this same
            // Tick.
            foreach (IEnumerator corutine in _corutineList)
            {
                if (_cancelAllCorutine)
                {
                    break;
                }
                if (!corutine.MoveNext())
                {
                    _corutineList2Remove.Add(corutine);
                }
            }
            foreach (IEnumerator corutine in _corutineList2Remove)
            {
                _corutineList.Remove(corutine);
            }
            _corutineList2Remove.Clear();
            // A cancel drops all routines, including unfinished ones, and then clears the flag so
            // new requests can run.
            if (_cancelAllCorutine)
            {
                _corutineList.Clear();
                _cancelAllCorutine = false;
            }
        }

        public void UpdateMD5ListFile(bool inDownloadPath = false)
        {
            string directory = null;
            directory = DataRootPath;

            // Recursive scan of the data root; ".meta" files are skipped and separators are
            // normalised to "/".
            string[] fileList = Directory.GetFiles(directory, "*", SearchOption.AllDirectories);
            List<string> filtedFileList = new List<string>();
            foreach (var filePath in fileList)
            {
                if(filePath.EndsWith(".meta"))
                    continue;
                filtedFileList.Add(filePath.Replace("\\", "/"));
            }
            
            //计算md5
            List<string> md5CodeList = CreateMD5FromFileList(filtedFileList);
            Dictionary<string, KeyValuePair<string, long>> newMD5Dict = new Dictionary<string, KeyValuePair<string, long>>();
            for (int i = 0; i < filtedFileList.Count; i++)
            {
                string filePath = filtedFileList[i];
                string md5 = md5CodeList[i];
                //写绝对地址很久不太好，写相对路径
                string relativePath = filePath.Replace(directory, string.Empty);
                KeyValuePair<string, long> md5Size = new KeyValuePair<string, long>(md5, new FileInfo(filePath).Length);
                newMD5Dict.Add(relativePath, md5Size);
            }
            
            MD5Dict = newMD5Dict;

            List<KeyValuePair<string, KeyValuePair<string, long>>> list = new List<KeyValuePair<string, KeyValuePair<string, long>>>();
            foreach (KeyValuePair<string, KeyValuePair<string, long>> kv in newMD5Dict)
            {
                list.Add(new KeyValuePair<string, KeyValuePair<string, long>>(kv.Key, kv.Value));
            }
            // Ordinal sorting makes the JSON text, and so its hash, the same for the same set of
            // files.
            list.Sort((e1, e2) =>
                {
                    return string.CompareOrdinal(e1.Key, e2.Key);
                });

            string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(list, Newtonsoft.Json.Formatting.Indented);
            jsonString = jsonString.Replace("\r\n", "\n");   //bug: 换行符问题. Unity内部保存jsonString换行符是\n,直接保存到文件里是 \r\n
            
            // DownloadMD5FilePath returns MD5FilePath, so either branch writes the same file.
            if (inDownloadPath)
            {
                File.WriteAllText(DownloadMD5FilePath, jsonString);
            }
            else
            {
                File.WriteAllText(MD5FilePath, jsonString);
            }
            Debug.Log("UpdateMD5ListFile complete");
        }
        /// <summary>
        /// Returns one entry per input path in order. A missing file gives an empty string;
        /// otherwise the result is uppercase hex without dashes, e.g. bytes 0x0A 0xFF give "0AFF".
        /// </summary>
        public static List<string> CreateMD5FromFileList(List<string> fileList)
        {
            List<string> result = new List<string>();
            var md5 = new MD5CryptoServiceProvider();
            foreach (var filePath in fileList)
            {
                if (!File.Exists(filePath))
                {
                    result.Add(string.Empty);
                }
                else
                {
                    FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                    var retVal = md5.ComputeHash(file);
                    file.Close();
                    var md5Code = System.BitConverter.ToString(retVal).Replace("-", string.Empty);
                    result.Add(md5Code);
                }
            }
            return result;
        }
        /// <summary>
        /// Hashes the file by streaming it. A missing file gives an empty string, which is what the
        /// manifest check relies on.
        /// </summary>
        public static string CreateMD5FromFile(string filePath)
        {
            var md5 = new MD5CryptoServiceProvider();
            if (!File.Exists(filePath))
            {
                return string.Empty;
            }
            FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            var retVal = md5.ComputeHash(file);
            file.Close();
            var md5Code = System.BitConverter.ToString(retVal).Replace("-", string.Empty);
            return md5Code;
        }

        public string GetConfigFileMD5(string fileName)
        {
            // Loads the manifest on first use or after completion cleared it. Without a manifest
            // file the dictionary stays empty and every lookup returns null.
            if(MD5Dict == null)
            {
                if (File.Exists(MD5FilePath))
                {
                    MD5Dict = new Dictionary<string, KeyValuePair<string, long>>();
                    string strMd5File = File.ReadAllText(MD5FilePath);
                    List<KeyValuePair<string, KeyValuePair<string, long>>> list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<KeyValuePair<string, KeyValuePair<string, long>>>>(strMd5File);
                    foreach (var item in list)
                    {
                        MD5Dict.Add(item.Key, item.Value);
                    }
                }
                else
                {
                    MD5Dict = new Dictionary<string, KeyValuePair<string, long>>();
                }
            }
            KeyValuePair<string, long> md5size;
            // fileName must be the relative key form written by UpdateMD5ListFile, such as
            // "cfg/a.json".
            if(MD5Dict.TryGetValue(fileName, out md5size))
            {
                return md5size.Key;
            }
            else
            {
                return null;
            }
        }

        internal string GetDownloadClientVersion()
        {
            // Reads a version text file from the data root; returns null when it is absent.
            string file = DownloadDataRootPath + "ClientVersion.txt";
            if (File.Exists(file))
            {
                return File.ReadAllText(file);
            }
            return null;
        }
        internal string GetDownloadClientVersionSeq()
        {
            string file = DownloadDataRootPath + "ClientVersionSeq.txt";
            if (File.Exists(file))
            {
                return File.ReadAllText(file);
            }
            return null;
        }
    }

    /// <summary>
    /// Shape of the server list JSON: a shared announcement and the list of servers.
    /// </summary>
    public class ServerListInfo
    {
        public string CommonServerAnnouncement;
        public List<ServerListItem> ServerItemList = new List<ServerListItem>();
    }
    /// <summary>
    /// One server entry; State is what GetRecommendServerListItem uses to prefer OpenedNew servers.
    /// </summary>
    public class ServerListItem
    {
        public enum ServerListItemState
        {
            NotOpen,
            OpenForTest,
            OpenedNew,
            OpenedNormal,
            OpenedFull,
        }
        public int ServerId;
        public string ServerName;
        public ServerListItemState State;
        public string IP;
        public int Port;
        public string Announcement;
    }
}
