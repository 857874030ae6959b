/*
 * Destroys its own GameObject four seconds after Start, because Unity runs an IEnumerator Start as
 * a coroutine.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using Quaterex.ProjectM.Core;
using Quaterex.ProjectM.Protocol;
using Quaterex.ProjectM;
using Quaterex.ProjectM.LogicData;
using UnityEngine;
using System.Collections.Generic;

public class GappTipsUIController : MonoBehaviour
{
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(4f);
        Destroy(gameObject);
    }
}
