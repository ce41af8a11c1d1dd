/*
 * A coroutine that yields once per frame until Game.RealTime has advanced by a_seconds. A
 * non-positive duration ends without yielding.
 */
using UnityEngine;
using System.Collections;

public class TimeUtils : MonoBehaviour
{

    public static IEnumerator WaitTimeScaleIndependant(float a_seconds)
    {
        var time = Game.RealTime;
        while (Game.RealTime - time < a_seconds)
        {
            yield return null;
        }
    }
}
