/*
 * Waits timerLimit seconds after the object starts, then plays its attached Animation component.
 */
using System.Collections.Generic;
using UnityEngine;

public class DelayAnimation : MonoBehaviour
{
    public float timerLimit;

    // Use this for initialization
    private System.Collections.IEnumerator Start()
    {
        yield return new WaitForSeconds(timerLimit);
        GetComponent<Animation>().Play();
    }
}
