// Stand-in for NGUI's UITexture: a texture widget whose texture, material and UV rect are kept as state.
using UnityEngine;

public class UITexture : UIBasicSprite
{
    [SerializeField] private Texture m_texture;
    [SerializeField] private Rect m_rect = new Rect(0f, 0f, 1f, 1f);

    public override Texture mainTexture
    {
        get { return m_texture != null ? m_texture : base.mainTexture; }
        set { m_texture = value; MarkAsChanged(); }
    }

    public Rect uvRect
    {
        get { return m_rect; }
        set { m_rect = value; MarkAsChanged(); }
    }
}
