/*
 * Serializable record pairing an InputButton with a float TimeSince.
 */
using System;
using UnityEngine;

[Serializable]
public class InputEvent
{
    public InputButton Button;
    public float TimeSince;
}
