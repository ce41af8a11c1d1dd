/*
 * Blurs the camera image at quarter resolution and blends the blur over the unblurred frame.
 * OnRenderImage downsamples into one of two temporary buffers and ping-pongs FourTapCone passes
 * between them for the configured iteration count. It then draws the source and the last-written
 * buffer into the destination through the blend material, whose _Alpha comes from blendAmount.
 * Both materials are static and built lazily from the shaders, so every instance shares them, and
 * Start disables the component when image effects or the blur shader are unsupported.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Blur Ramp")]
public class BlurRampEffect : MonoBehaviour
{
	public Shader blurShader;
	public Shader blendShader;
    static Material m_Material;
    static Material m_BlendMaterial;
    public int iterations = 3;
    [SerializeField]
    float blurSpread = 0.6f;
    [SerializeField]
    float blendAmount = 0.5f;
    
    public float BlurSpread { get { return blurSpread; } set { blurSpread = value; } }
    public float BlendAmount { get { return blendAmount; } set { blendAmount = value; } }

    protected Material material
    {
        get
        {
            // Built on first use; HideFlags.DontSave keeps the material out of saved scenes.
            if (m_Material == null)
            {
                m_Material = new Material(blurShader);
                m_Material.hideFlags = HideFlags.DontSave;
            }
            return m_Material;
        }
    }

    protected Material blendMaterial
    {
        get
        {
            if (m_BlendMaterial == null)
            {
                m_BlendMaterial = new Material(blendShader);
                m_BlendMaterial.hideFlags = HideFlags.DontSave;
            }
            return m_BlendMaterial;
        }
    }

    protected void OnDisable()
    {
        if (m_Material)
        {
            DestroyImmediate(m_Material);
        }
    }

    protected void Start()
    {
        // Disable if we don't support image effects
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }

        // Disable the image effect if the shader can't
        // run on the users graphics card
        if (!blurShader || !material.shader.isSupported)
        {
            enabled = false;
            return;
        }
    }

    // Performs one blur iteration.
    public void FourTapCone(RenderTexture source, RenderTexture dest, int iteration)
    {
        // The offset widens with each pass: with blurSpread 0.6, pass 0 samples at 0.5 texels and
        // pass 2 at 1.7.
        float l_off = 0.5f + iteration * blurSpread;
        Graphics.BlitMultiTap(source, dest, material,
           new Vector2(-l_off, -l_off),
           new Vector2(-l_off, l_off),
           new Vector2(l_off, l_off),
           new Vector2(l_off, -l_off)
       );
    }

    // Downsamples the texture to a quarter resolution.
    private void DownSample4x(RenderTexture source, RenderTexture dest)
    {
        float l_off = 1.0f;
        Graphics.BlitMultiTap(source, dest, material,
           new Vector2(-l_off, -l_off),
           new Vector2(-l_off, l_off),
           new Vector2(l_off, l_off),
           new Vector2(l_off, -l_off)
       );
    }

    //  Postprocess the image
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Both buffers are a quarter of each dimension, e.g. a 1920x1080 source gives 480x270.
        RenderTexture l_buffer = RenderTexture.GetTemporary(source.width / 4, source.height / 4, 0);
        RenderTexture l_buffer2 = RenderTexture.GetTemporary(source.width / 4, source.height / 4, 0);
        blendMaterial.SetFloat("_Alpha", blendAmount);

        DownSample4x(source, l_buffer);

        bool l_oddEven = true;

        // Pass 0 reads l_buffer and writes l_buffer2, and each later pass swaps the roles,
        // flipping l_oddEven after every pass.
        for (int i = 0; i < iterations; i++)
        {
            if (l_oddEven)
            {
                FourTapCone(l_buffer, l_buffer2, i);
            }
            else
            {
                FourTapCone(l_buffer2, l_buffer, i);
            }
            l_oddEven = !l_oddEven;
        }

        // True here means an even number of passes ran, so l_buffer holds the newest result, or
        // the plain downsample when iterations is 0.
        if (l_oddEven)
        {
            // The source is drawn only below 1.0 and the blur only above 0.0, so 0 shows the
            // source alone and 1 shows only the blurred buffer.
            if (blendAmount < 1.0f) Graphics.Blit(source, destination);
            if (blendAmount > 0.0f) Graphics.Blit(l_buffer, destination, blendMaterial);
        }
        else
        {
            if (blendAmount < 1.0f) Graphics.Blit(source, destination);
            if (blendAmount > 0.0f) Graphics.Blit(l_buffer2, destination, blendMaterial);
        }

        // Both temporaries are returned every frame, after the final blit has read from them.
        RenderTexture.ReleaseTemporary(l_buffer);
        RenderTexture.ReleaseTemporary(l_buffer2);
    }
}
