// Stand-in for NGUI's UISprite: an atlas sprite widget whose atlas and sprite name are kept as state.
using UnityEngine;

public class UISprite : UIBasicSprite
{
    [SerializeField] private UIAtlas m_atlas;
    [SerializeField] private string m_spriteName;

    public UIAtlas atlas
    {
        get { return m_atlas; }
        set { m_atlas = value; MarkAsChanged(); }
    }

    public string spriteName
    {
        get { return m_spriteName; }
        set { m_spriteName = value; MarkAsChanged(); }
    }

    public override Material material
    {
        get { return m_atlas != null ? m_atlas.spriteMaterial : base.material; }
        set { base.material = value; }
    }
}
