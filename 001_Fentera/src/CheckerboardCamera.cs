/*
 * Holds one public integer field, checkerboardDebugView, which starts at zero.
 */
using Fentera.Data;
using UnityEngine;

public class CheckerboardCamera : MonoBehaviour
{
    public int checkerboardDebugView = 0;
}
