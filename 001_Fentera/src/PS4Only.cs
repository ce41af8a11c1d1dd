/*
 * Deactivates its GameObject unconditionally as soon as Awake runs.
 */
using UnityEngine;

public class PS4Only : MonoBehaviour {
    private void Awake() {
        gameObject.SetActive(false);
    }
}
