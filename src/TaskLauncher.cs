/*
 * Starts the client from a scene object. It waits for the streaming-asset preprocessing to finish,
 * then starts every Task named in taskList through reflection, and then sets up the loading UI and
 * the shared tips box.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Tasks;
using Quaterex.ProjectM.LogicData;

public class TaskLauncher : MonoBehaviour
{
    public List<string> taskList;

    private IEnumerator Start()
    {
        IEnumerator iter = ResourceManager.instance.DealWithStreamingAssetPreProcess();
        while (iter.MoveNext())
        {
            // Runs the preprocessing one step per frame and ignores the values it yields.
            yield return null;
        }

        GameClient gameClient = GameClient.instance;

        for (int i = 0; i < taskList.Count; ++i)
        {
            string taskName = taskList[i];
            if (string.IsNullOrEmpty(taskName))
            {
                continue;
            }
            // Entries must be bare class names inside Quaterex.ProjectM.Tasks. Empty entries, names
            // that cannot be created and non-Task types are skipped with a warning.
            string className = "Quaterex.ProjectM.Tasks." + taskName;
            System.Runtime.Remoting.ObjectHandle ctrl = null;
            try
            {
                // A null assembly name makes the lookup search the executing assembly; any failure
                // becomes a null handle.
                ctrl = Activator.CreateInstance(null, className);
            }
            catch (Exception)
            {
                ctrl = null;
            }
            if (ctrl == null)
            {
                Debug.LogWarning(string.Format("Can't create {0} class instance from string.", className), gameObject);
                continue;
            }
            Task task = ctrl.Unwrap() as Task;
            if (task == null)
            {
                Debug.LogWarning(string.Format("Can't convert {0} class instance to a Task class instance.", className), gameObject);
                continue;
            }
            task.Start();
        }

        UITaskManager.Instance.InitLoadingUI();

        // TipsBoxTask.Show works only from here on, so the tasks started in the loop above cannot
        // use it while that loop runs.
        Quaterex.ProjectM.Tasks.TipsBoxTask.InitTipBoxTaskInstance();

    }
}
