using System.Collections;
using System.Runtime.CompilerServices;
using Lava;
using LavaFramework;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM;
using Quaterex.ProjectM.LogicData;
using UnityEngine;
using Quaterex.ProjectM.Agent;
using System.Collections.Generic;
using Lava.Common;

/// <summary>
/// Destroys its own GameObject four seconds after Start, so each instance is a self-removing tip.
/// </summary>
public class GappTipsUIController : MonoBehaviour
{
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(4f);
        Destroy(gameObject);
    }
}
