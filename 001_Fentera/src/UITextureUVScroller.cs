/*
 * Scrolls a UITexture's UV rectangle at a random per-axis speed chosen each time the component is
 * enabled. It uses real time, so the scrolling ignores Time.timeScale.
 */
using UnityEngine;

public class UITextureUVScroller : MonoBehaviour
{
    public Vector2 minMaxSpeedX = new Vector2(0, .1f);
    public Vector2 minMaxSpeedY = new Vector2(0, .1f);

    private UITexture m_texture;
    private float m_lastTime = 0f;
    private Vector2 m_speed;

    private void OnEnable()
    {
        m_texture = GetComponent<UITexture>();
        m_lastTime = Time.realtimeSinceStartup;
        m_speed = new Vector2(Random.Range(minMaxSpeedX.x, minMaxSpeedX.y), Random.Range(minMaxSpeedY.x, minMaxSpeedY.y));
    }

    private void Update()
    {
        float thisTime = Time.realtimeSinceStartup;
        float timeDif = thisTime - m_lastTime;
        Vector2 uvVelocity = m_speed * timeDif;
        Rect textureUV = m_texture.uvRect;
        
        // The modulo keeps each offset inside (-1, 1). For example, x = 0.95 plus a step of 0.1
        // gives 1.05, which becomes 0.05.
        textureUV.x = (textureUV.x + uvVelocity.x) % 1f;
        textureUV.y = (textureUV.y + uvVelocity.y) % 1f;
        m_texture.uvRect = textureUV;

        m_lastTime = thisTime;
    }
}
