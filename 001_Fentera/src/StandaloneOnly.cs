/*
 * Component whose Awake does nothing, so its GameObject stays active.
 */
using UnityEngine;

public class StandaloneOnly : MonoBehaviour {
    private void Awake() {
    }
}
