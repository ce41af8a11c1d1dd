// Stand-in for NGUI's UIBasicSprite: sprite type, fill and flip kept as state.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
        Advanced,
    }

    public enum Flip
    {
        Nothing,
        Horizontally,
        Vertically,
        Both,
    }

    [SerializeField] protected Type m_type = Type.Simple;
    [SerializeField] protected float m_fillAmount = 1f;
    [SerializeField] protected Flip m_flip = Flip.Nothing;
    [SerializeField] protected Color m_gradientTop = Color.white;
    [SerializeField] protected Color m_gradientBottom = new Color(0.7f, 0.7f, 0.7f);

    public Type type
    {
        get { return m_type; }
        // Setting the type marks the widget changed even when the value is unchanged in this stub;
        // NGUI's UIBasicSprite does so only when the type differs.
        set { m_type = value; MarkAsChanged(); }
    }

    public float fillAmount
    {
        get { return m_fillAmount; }
        set { m_fillAmount = Mathf.Clamp01(value); MarkAsChanged(); }
    }

    public Flip flip
    {
        get { return m_flip; }
        set { m_flip = value; MarkAsChanged(); }
    }

    public Color gradientTop
    {
        get { return m_gradientTop; }
        set { m_gradientTop = value; MarkAsChanged(); }
    }

    public Color gradientBottom
    {
        get { return m_gradientBottom; }
        set { m_gradientBottom = value; MarkAsChanged(); }
    }
}
