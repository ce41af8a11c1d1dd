/*
 * Pairs a component prefab with a parent; each CreateComponent call instantiates a new copy under
 * that parent.
 */
using UnityEngine;

public class CardInfoComponentInfo : MonoBehaviour
{
	[SerializeField]
	private CardInfoComponent m_prefab;

	[SerializeField]
	private Transform m_parent;

	public CardInfoComponent CreateComponent()
	{
		return ObjectUtils.Instantiate(m_prefab, m_parent);
	}
}
