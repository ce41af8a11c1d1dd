/*
 * Plays a sprite-sheet animation by switching the renderer's MaterialPropertyBlock between
 * precomputed tiling and offset values, one per cell of a framesW by framesH grid. Awake builds
 * every block and shows frame 0. A coroutine started in OnEnable advances the frame and wraps to
 * 0, and OnDisable stops it. The current frame is kept across a disable and re-enable.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class UVFrameCycle : MonoBehaviour
{
    [SerializeField] private float m_framesPerSecond;

    [SerializeField] private int m_framesW = 1;
    [SerializeField] private int m_framesH = 1;

    private int m_frame;
    private int m_totalFrames;
    private Renderer m_renderer;
    private	MaterialPropertyBlock[] m_propertyBlock;
    private Coroutine m_updateFrame;

    private void Awake()
    {
        m_totalFrames = m_framesH * m_framesW;

        m_propertyBlock = new MaterialPropertyBlock[m_totalFrames];

        var scaleX = 1.0f / (float)m_framesW;
        var scaleY = 1.0f / (float)m_framesH;
        var offset = 0;

        for (var y = 0; y < m_framesH; y++)
        {
            for (var x = 0; x < m_framesW; x++)
            {
                m_propertyBlock[offset] = new MaterialPropertyBlock();
                // _MainTex_ST holds scale x, scale y, offset x and offset y. In a 4x2 grid the
                // scale is (0.25, 0.5), and frame index 5 (x 1, y 1) gets offset (0.25, 0.5).
                // Frames run across a row, and rows run upward from UV y = 0.
                m_propertyBlock[offset].SetVector("_MainTex_ST", new Vector4(scaleX, scaleY, scaleX * x, scaleY * y));
                offset++;
            }
        }

        m_renderer = GetComponent<Renderer>();
        m_renderer.SetPropertyBlock(m_propertyBlock[m_frame]);
    }

    private void OnEnable()
    {
        m_updateFrame = StartCoroutine(UpdateFrame());
    }

    private void OnDisable()
    {
        StopCoroutine(m_updateFrame);
        m_updateFrame = null;
    }

    private IEnumerator UpdateFrame()
    {
        // A single WaitForSeconds is reused. Its delay is fixed when the coroutine starts, so 10
        // frames per second gives 0.1 s, and later changes apply only after re-enabling.
        var frameDelay = new WaitForSeconds(1.0f / m_framesPerSecond);
        while (true)
        {
            yield return frameDelay;

            m_frame++;

            // Wraps from the last cell back to the first.
            if (m_frame == m_totalFrames)
            {
                m_frame = 0;	
            }

            m_renderer.SetPropertyBlock(m_propertyBlock[m_frame]);
        }
    }
}
