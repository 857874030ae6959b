/*
 * Places a buf's attach name on screen over a character and starts a timed coroutine that raises
 * OnBuffUIDestroyEvent with this controller; the object itself is left active.
 */
using System;
using System.Collections;
using Quaterex.ProjectM.Config;
using UnityEngine;

/// <summary>
/// The name of a buf just attached, shown over its character for ShowTime seconds; then it asks
/// its owner to remove it.
/// </summary>
public class BuffEffectUIController : UIControllerBase
{
    private const float ShowTime = 1.5f;

    [AutoBind("LabelBuffName")]
    public UILabel labelBuffName;

    public event Action<BuffEffectUIController> OnBuffUIDestroyEvent;

    public PMCharacterController CharController { get; private set; }

    public void ShowBuffEffectUI(Camera mainCamera, float screenScaleFactor, PMCharacterController charCtrl, ConfBufInfo buffInfo)
    {
        CharController = charCtrl;
        labelBuffName.text = buffInfo.BuffAttachName;
        if (mainCamera != null)
        {
            Vector3 screenPos = mainCamera.WorldToScreenPoint(charCtrl.transform.position);
            // Screen pixels become offsets from the screen centre, then scaled: on a 1280-wide
            // screen, a point at x 960 with factor 1 lands at local x 320.
            transform.localPosition = new Vector3((screenPos.x - Screen.width * 0.5f) * screenScaleFactor, (screenPos.y - Screen.height * 0.5f) * screenScaleFactor, 0f);
        }
        // Each call starts another coroutine, so the event fires once per call.
        StartCoroutine(DestroyAfterShow());
    }

    private IEnumerator DestroyAfterShow()
    {
        yield return new WaitForSeconds(ShowTime);
        if (OnBuffUIDestroyEvent != null)
        {
            OnBuffUIDestroyEvent(this);
        }
    }
}
