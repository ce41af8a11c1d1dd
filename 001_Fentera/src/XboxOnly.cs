/*
 * Deactivates its GameObject unconditionally as soon as Awake runs.
 */
using UnityEngine;

public class XboxOnly : MonoBehaviour {
    private void Awake() {
        gameObject.SetActive(false);
    }
}
