/*
 * Base for slot sprites: a subclass picks the sprite name, which is applied on enable and whenever
 * Set is called.
 */
using UnityEngine;

public abstract class UIInventorySlotSprite : MonoBehaviour
{
    [SerializeField]
    private UISprite m_sprite = null;

    protected abstract string GetSpriteName();

    private void OnEnable()
    {
        Set();
    }

    public void Set()
    {
        m_sprite.spriteName = GetSpriteName();
    }
}
