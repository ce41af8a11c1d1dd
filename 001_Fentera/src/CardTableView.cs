/*
 * Holds inspector references to hand transforms and offers a helper that reparents a transform and
 * resets its local pose.
 */
using UnityEngine;

public class CardTableView : MonoBehaviour
{
	#region private members

	[SerializeField]
	private Transform m_statHand;
	[SerializeField]
	private Transform m_equipmentHand;
	[SerializeField]
	private Transform m_modifierHand;
	[SerializeField]
	private Transform m_companionHand;
	#endregion

	#region methods
	public static void Set( CardTableView a_view )
	{
	}

	/// <summary>
	/// After reparenting, local position, rotation and scale are reset, so the child sits at the
	/// parent's origin with the parent's orientation and scale.
	/// </summary>
	public static void SetParent( Transform a_transform, Transform a_parent )
	{
		a_transform.parent = a_parent;
		a_transform.localPosition = Vector3.zero;
		a_transform.localRotation = Quaternion.identity;
		a_transform.localScale = Vector3.one;
	}
	#endregion
}
