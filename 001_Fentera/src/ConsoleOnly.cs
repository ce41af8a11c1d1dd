/*
 * Deactivates its GameObject unconditionally as soon as Awake runs.
 */
using UnityEngine;

public class ConsoleOnly : MonoBehaviour {
    private void Awake() {
        gameObject.SetActive(false);
    }
}
