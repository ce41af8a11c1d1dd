/*
 * Links a collider to its Targetable for cast queries and forces the collider to be non-trigger.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class TargetableShape : MonoBehaviour {
    public Targetable targetable;

    private void Awake() {
        GetComponent<Collider>().isTrigger = false;
    }
}
