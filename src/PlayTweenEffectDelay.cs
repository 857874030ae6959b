/*
 * Replays the inherited effects automatically 0.05 seconds after the component starts.
 */
using UnityEngine;
using System.Collections;

public class PlayTweenEffectDelay : PlayTweenEffect
{
	// Use this for initialization
	IEnumerator Start ()
	{
	    yield return new WaitForSeconds(0.05f);
        Resume();
	}
}
