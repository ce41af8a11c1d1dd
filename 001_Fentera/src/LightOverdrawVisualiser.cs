/*
 * Turns the attached camera into a light-overdraw debug view while enabled. OnEnable swaps scene
 * shaders for a replacement matched by RenderType tag and adds a command buffer after lighting.
 * The buffer passes the camera image through the visualiser material into a temporary half-float
 * texture and back, and OnEnable also sets the global DEBUG_LIGHT_OVERDRAW keyword. OnDisable
 * undoes these steps and clears the debug menu flag.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class LightOverdrawVisualiser : MonoBehaviour
{
    private CommandBuffer m_commandBuffer;
    private Material m_material;

    void OnEnable()
    {
        Camera cam = GetComponent<Camera>();

        Shader visualiserShader = Shader.Find("Hidden/Light Overdaw Visualiser");
        Shader debugViewMaterialShader = Shader.Find("Hidden/Debug View Light Overdraw Base");

        // Setting enabled to false here makes Unity call OnDisable, where the null buffer stops it
        // right after the keyword is turned off.
        if (!visualiserShader || !cam || !debugViewMaterialShader)
        {
            m_commandBuffer = null;
            this.enabled = false;
            return;
        }

        cam.SetReplacementShader(debugViewMaterialShader, "RenderType");

        m_material = new Material(visualiserShader);

        m_commandBuffer = new CommandBuffer();
        m_commandBuffer.Clear();
        int tempBufferId = Shader.PropertyToID("_TempRT");
        // Width and height of -1 take the camera's pixel size.
        m_commandBuffer.GetTemporaryRT(tempBufferId, -1, -1, 0, FilterMode.Bilinear, RenderTextureFormat.ARGBHalf);
        m_commandBuffer.Blit(BuiltinRenderTextureType.CameraTarget, tempBufferId, m_material);
        m_commandBuffer.Blit(tempBufferId, BuiltinRenderTextureType.CameraTarget);
        cam.AddCommandBuffer(CameraEvent.AfterLighting, m_commandBuffer);

        Shader.EnableKeyword("DEBUG_LIGHT_OVERDRAW");
    }

    void OnDisable()
    {
        Shader.DisableKeyword("DEBUG_LIGHT_OVERDRAW");
        Camera cam = GetComponent<Camera>();
        if (!cam || m_commandBuffer == null)
            return;
        cam.ResetReplacementShader();
        cam.RemoveCommandBuffer(CameraEvent.AfterLighting, m_commandBuffer);
        DebugMenu_Graphics.DebugLightOverdraw = false;
    }
}
