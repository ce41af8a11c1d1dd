/*
 * Holds health, gold and food icon textures assigned in the Unity inspector.
 */
using UnityEngine;

public class DevUI : MonoBehaviour
{
    [SerializeField]
    private Texture2D m_healthIcon = null;
    [SerializeField]
    private Texture2D m_goldIcon = null;
    [SerializeField]
    private Texture2D m_foodIcon = null;
}
