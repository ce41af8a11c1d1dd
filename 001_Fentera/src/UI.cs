/*
 * Base for UI roots: Awake caches the UIRoot on this object, and subclasses supply the camera.
 */
using UnityEngine;

public abstract class UI : MonoBehaviour
{
    UIRoot m_root;

    public UIRoot UIRoot { get { return m_root; } }

    public abstract UICamera UICamera { get; }

    protected virtual void Awake()
    {
        m_root = GetComponent<UIRoot>();
    }
}
