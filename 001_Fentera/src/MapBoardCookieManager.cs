/*
 * Drives a spot light's cookie from a render texture that can be replaced at once or cross-faded
 * to a new texture. Awake forces the light to spot, creates two square ARGB32 textures and makes
 * the current one the cookie. SetCookie and BlendToCookie both stop any running blend first.
 * BlendToCookie copies the current result into the start texture, and Blend redraws the current
 * texture each frame from the start and target textures with a rising _Alpha.
 */
using System.Collections;
using Fentera.Graphics;
using UnityEngine;

[RequireComponent(typeof(Light))]
public class MapBoardCookieManager : MonoBehaviour
{
    [SerializeField]
    private Shader m_blendShader;

    public Light Light
    {
        get { return m_light; }
    }

    private Light m_light;

    private RenderTexture m_currentblendedCookieRenderTexture;
    private RenderTexture m_startBlendedCookieRenderTexture;

    private Material m_blendMaterial;

    /// <summary>
    /// Read only in Awake, where 256 gives 256×256 textures.
    /// </summary>
    [SerializeField]
    private int m_blendedResultResolution = 256;

    public bool IsBlending { get; private set; }

    private void Awake()
    {
        m_light = GetComponent<Light>();
        m_light.type = LightType.Spot;

        m_currentblendedCookieRenderTexture = new RenderTexture(m_blendedResultResolution, m_blendedResultResolution, 0,
                                                                RenderTextureFormat.ARGB32);
        m_currentblendedCookieRenderTexture.wrapMode = TextureWrapMode.Clamp;
        m_currentblendedCookieRenderTexture.filterMode = FilterMode.Bilinear;
        m_currentblendedCookieRenderTexture.Create();

        m_startBlendedCookieRenderTexture = new RenderTexture(m_blendedResultResolution, m_blendedResultResolution, 0,
                                                              RenderTextureFormat.ARGB32);
        m_startBlendedCookieRenderTexture.wrapMode = TextureWrapMode.Clamp;
        m_startBlendedCookieRenderTexture.filterMode = FilterMode.Bilinear;
        m_startBlendedCookieRenderTexture.Create();

        m_light.cookie = m_currentblendedCookieRenderTexture;

        m_blendMaterial = new Material(m_blendShader);
    }

    public void SetCookie(Texture2D a_cookie)
    {
        StopAllCoroutines();

        Graphics.Blit(a_cookie, m_currentblendedCookieRenderTexture);

        IsBlending = false;
    }

    public void BlendToCookie(Texture2D a_cookie, float a_time)
    {
        StopAllCoroutines();

        // This copy is needed because the blend writes into the current texture and so cannot also
        // read it as its start.
        Graphics.Blit(m_currentblendedCookieRenderTexture, m_startBlendedCookieRenderTexture);
        m_blendMaterial.SetTexture("_StartTexture", m_startBlendedCookieRenderTexture);

        m_blendMaterial.SetTexture("_TargetTexture", a_cookie);

        StartCoroutine(Blend(a_time));
    }

    private IEnumerator Blend(float a_time)
    {
        // IsBlending stays false until the frame after BlendToCookie.
        yield return null;

        IsBlending = true;

        // An a_time of zero or less skips the loop, so no blit runs and the cookie keeps its old
        // content.
        float elapsedTime = 0;
        while (elapsedTime < a_time)
        {
            // Time does not advance while paused, and each frame adds at most 0.1 s, so a 0.5 s
            // hitch moves a 2 s blend on by only 5%.
            if (Time.timeScale > 0)
            {
                elapsedTime += Mathf.Clamp(Time.deltaTime, 0, 0.1f);
            }
            float alpha = Mathf.Clamp01(elapsedTime / a_time);

            m_blendMaterial.SetFloat("_Alpha", alpha);

            Graphics.Blit(null, m_currentblendedCookieRenderTexture, m_blendMaterial);

            yield return null;
        }

        IsBlending = false;
    }
}
