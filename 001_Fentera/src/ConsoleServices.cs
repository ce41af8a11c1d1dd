/*
 * Holds an inspector-assigned text asset reference and has no behaviour of its own.
 */
using UnityEngine;

public class ConsoleServices : MonoBehaviour {
    public TextAsset m_eventManifest;
}
