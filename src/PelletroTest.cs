/*
 * Drives LavaDownloadManager by hand: it initializes the manager with the configured download
 * root, starts the download, ticks it every frame, logs each state change at error level and
 * starts the data file download when the manager reports it is waiting for that step.
 */
using UnityEngine;
using Quaterex.ProjectM.Core;

public class PelletroTest : MonoBehaviour
{
    LavaDownloadManager.StateId state = LavaDownloadManager.StateId.Inited;

    void Awake()
    {
        LavaDownloadManager.Instance.Initlize(GameClient.instance.preferences.DownloadRootURL);
    }

    // Use this for initialization
    void Start()
    {
        LavaDownloadManager.Instance.StartDownload();
    }

    // Update is called once per frame
    void Update()
    {
        LavaDownloadManager.Instance.Tick();

        if (state != LavaDownloadManager.Instance.State)
        {
            state = LavaDownloadManager.Instance.State;
            Debug.LogError("LavaDownloadManager State = " + state);

            if (state == LavaDownloadManager.StateId.WaitForStartDownLoadDataFiles)
            {
                LavaDownloadManager.Instance.StartDownloadDataFiles();
            }
        }
    }
}
