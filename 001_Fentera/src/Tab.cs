/*
 * Exposes the serialized UISelectable to other code through a read-only property.
 */
using UnityEngine;

public class Tab : MonoBehaviour
{
	[SerializeField]
	private UISelectable m_selectable;

	public UISelectable Selectable => m_selectable;
}
