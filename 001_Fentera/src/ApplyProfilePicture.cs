/*
 * Empty component whose only effect is requiring a UITexture on its GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class ApplyProfilePicture : MonoBehaviour {
}
