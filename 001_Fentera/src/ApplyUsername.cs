/*
 * Component with no members or behaviour; it only marks its GameObject.
 */
using UnityEngine;

public class ApplyUsername : MonoBehaviour {
}
