/*
 * Holds an inspector reference to one card container and has no behaviour of its own.
 */
using UnityEngine;

public class UIDeckBuilderCompanionSlot : MonoBehaviour
{
    [SerializeField]
    CardContainer m_container;
}
