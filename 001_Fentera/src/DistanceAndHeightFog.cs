/*
 * Applies a full-screen fog pass for deferred-shading cameras, combining two height-and-distance
 * fog layers, optional sun tinting and the scene's RenderSettings fog. Awake caches shader
 * property IDs. Each OnRenderImage calls CheckResources to build the material, works out the
 * camera's far-plane corner rays and the fog parameters, uploads them to the material, then draws
 * a full-screen quad through CustomGraphicsBlit with a chosen pass. A non-deferred camera, the
 * static DisableFog switch, unsupported resources, or having neither height fog nor scene fog
 * falls back to a plain copy of the source.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityStandardAssets.ImageEffects;
using Fentera;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[ImageEffectAllowedInSceneView]
public class DistanceAndHeightFog : PostEffectsBase
{
	[Tooltip("Push fog away from the camera by this amount")]
	public float startDistance;
	
	/// <summary>
	/// Second fog layer's start distance; this and the other fields ending in 1 go to the shader
	/// properties ending in 1, in the same form as the first layer.
	/// </summary>
	public float startDistance1;

	[Tooltip("Apply height-based fog?")]
	public bool heightFog = true;

	[Tooltip("Fog top Y coordinate")]
	public float height = 1.0f;
	
	public float height1 = 1.0f;

	[Range(0.001f, 10.0f)]
	public float heightDensity = 2.0f;
	
	[Range(0.001f, 10.0f)]
	public float heightDensity1 = 2.0f;

	/// <summary>
	/// Values serialized under globalFogColor load into this field.
	/// </summary>
	[FormerlySerializedAs("globalFogColor")]
	public Color heightFogColor;
	
	public Color heightFogColor1;
	
	/// <summary>
	/// Its forward vector is sent as the sun direction; sun values are uploaded only while this is
	/// set and sunContribution is true.
	/// </summary>
	public Transform SunTransform;
	public Color SunColor;
	[Range(0f, 1f)]
	public float SunSpread = 0.5f;
	public bool sunContribution = true;

	public Shader fogShader = null;
	Material fogMaterial = null;

	/// <summary>
	/// Shader property IDs filled in Awake, so the per-frame Set calls skip string lookups.
	/// </summary>
	int m_sunDirectionWSID;
	int m_sunColorID;
    int m_sunSpreadID;

	int m_frustumCornersWSID;
	int m_cameraWSID;

	int m_heightParamsID;
	int m_heightParams1ID;
	int m_distanceParamsID;
	int m_distanceParams1ID;
	int m_sceneFogParamsID;
	int m_sceneFogModeID;
	int m_fogColorID;
	int m_fogColor1ID;

	/// <summary>
	/// Static, so it turns fog off for every instance at once, and OnRenderImage then copies the
	/// image unchanged.
	/// </summary>
	[Fentera.Debug("Disables fog completely", "")]
	[DebugCategory("Experiments")]
	public static bool DisableFog { get; set; }
	
	void Awake()
	{
		m_sunDirectionWSID = Shader.PropertyToID("_SunDirectionWS");
		m_sunColorID = Shader.PropertyToID("_SunColor");
		m_sunSpreadID = Shader.PropertyToID("_SunSpread");
		m_frustumCornersWSID = Shader.PropertyToID("_FrustumCornersWS");
		m_cameraWSID = Shader.PropertyToID("_CameraWS");
		m_heightParamsID = Shader.PropertyToID("_HeightParams");
		m_heightParams1ID = Shader.PropertyToID("_HeightParams1");
		m_distanceParamsID = Shader.PropertyToID("_DistanceParams");
		m_distanceParams1ID = Shader.PropertyToID("_DistanceParams1");
		m_sceneFogParamsID = Shader.PropertyToID("_SceneFogParams");
		m_sceneFogModeID = Shader.PropertyToID("_SceneFogMode");
		m_fogColorID = Shader.PropertyToID("_FogColor");
		m_fogColor1ID = Shader.PropertyToID("_FogColor1");
	}

	/// <summary>
	/// Creates or reuses fogMaterial from fogShader, which OnRenderImage needs before touching the
	/// material; CheckSupport(true) also asks for depth texture support, and an unsupported result
	/// reports auto-disable.
	/// </summary>
	public override bool CheckResources()
	{
		CheckSupport(true); // depth

		fogMaterial = CheckShaderAndCreateMaterial(fogShader, fogMaterial);

		if (!isSupported)
			ReportAutoDisable();
		return isSupported;
	}

    /// <summary>
    /// ImageEffectOpaque runs this after opaque geometry and before transparent objects, so
    /// transparent surfaces are not fogged.
    /// </summary>
    [ImageEffectOpaque]
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		var cam = GetComponent<Camera>();
		var isDeferred = cam.actualRenderingPath == RenderingPath.DeferredShading;
		
		// Forward-rendered cameras and the global switch get an unchanged copy.
		if (!isDeferred || DisableFog)
		{
			Graphics.Blit(source, destination);
			return;
		}

		var sceneMode = RenderSettings.fogMode;
		var sceneDensity = RenderSettings.fogDensity;
		var sceneStart = RenderSettings.fogStartDistance;
		var sceneEnd = RenderSettings.fogEndDistance;

		// Non-deferred cameras returned above, so isDeferred is true here; useSceneFog also needs
		// the object active, the component enabled, resources ready and RenderSettings.fog on.
		bool useRadialDistance = isDeferred;
		bool useSceneFog = (isDeferred && gameObject.activeInHierarchy && enabled && CheckResources() && RenderSettings.fog);

		// With height fog off and scene fog unused there is nothing to add.
		if (!CheckResources() || (!heightFog && !useSceneFog))
		{
			Graphics.Blit(source, destination);
			return;
		}

		var cameraTr = cam.transform;
		var cameraPos = cameraTr.position;
		var cameraNear = cam.nearClipPlane;
		var cameraFar = cam.farClipPlane;
		var cameraFov = cam.fieldOfView;
		var cameraAspect = cam.aspect;
		
		Matrix4x4 frustumCorners = Matrix4x4.identity;

		// fieldOfView is vertical, so toTop uses tan(fov/2) directly and toRight scales it by the
		// aspect ratio.
		float fovWHalf = cameraFov * 0.5f;

		Vector3 toRight = cameraTr.right * cameraNear * Mathf.Tan(fovWHalf * Mathf.Deg2Rad) * cameraAspect;
		Vector3 toTop = cameraTr.up * cameraNear * Mathf.Tan(fovWHalf * Mathf.Deg2Rad);

		// Far-plane corner rays come from stretching the near-plane corner by far/near. With fov
		// 60, aspect 1, near 1 and far 100, tan 30° ≈ 0.577, topLeft ≈ (-0.577, 0.577, 1) of
		// length 1.291, so camScale ≈ 129.1. The four corners are symmetric, so that one length
		// serves all of them.
		Vector3 topLeft = (cameraTr.forward * cameraNear - toRight + toTop);
		float camScale = topLeft.magnitude * cameraFar/cameraNear;

		topLeft.Normalize();
		topLeft *= camScale;

		Vector3 topRight = (cameraTr.forward * cameraNear + toRight + toTop);
		topRight.Normalize();
		topRight *= camScale;

		Vector3 bottomRight = (cameraTr.forward * cameraNear + toRight - toTop);
		bottomRight.Normalize();
		bottomRight *= camScale;

		Vector3 bottomLeft = (cameraTr.forward * cameraNear - toRight - toTop);
		bottomLeft.Normalize();
		bottomLeft *= camScale;

		// Rows run top-left, top-right, bottom-right, bottom-left; CustomGraphicsBlit gives each
		// quad vertex a z equal to its corner's row.
		frustumCorners.SetRow(0, topLeft);
		frustumCorners.SetRow(1, topRight);
		frustumCorners.SetRow(2, bottomRight);
		frustumCorners.SetRow(3, bottomLeft);

		var camPos = cameraTr.position;
		// Camera height above each fog top, and paramK is 1 when the camera is at or below that
		// top, 0 above it: camera y 3 and height 1 give FdotC 2 and paramK 0.
		float FdotC = camPos.y - height;
		
		float FdotC1 = camPos.y - height1;
		
		float paramK = (FdotC <= 0.0f ? 1.0f : 0.0f);
		
		float paramK1 = (FdotC1 <= 0.0f ? 1.0f : 0.0f);

		if (SunTransform != null && sunContribution)
		{
			fogMaterial.EnableKeyword("SUN_CONTRIBUTION");
			fogMaterial.SetVector(m_sunDirectionWSID, SunTransform.forward);
			fogMaterial.SetColor(m_sunColorID, SunColor);
			fogMaterial.SetFloat(m_sunSpreadID, SunSpread);
		}
		else
		{
			fogMaterial.DisableKeyword("SUN_CONTRIBUTION");
		}
				
		fogMaterial.SetMatrix(m_frustumCornersWSID, frustumCorners);
		fogMaterial.SetVector(m_cameraWSID, camPos);				
		fogMaterial.SetVector(m_heightParamsID, new Vector4(height, FdotC, paramK, heightDensity * 0.5f));
		fogMaterial.SetVector(m_heightParams1ID, new Vector4(height1, FdotC1, paramK1, heightDensity1 * 0.5f));
		// Start distances are clamped at zero and negated: startDistance 10 sends -10, and -5
		// sends 0.
		fogMaterial.SetVector(m_distanceParamsID, new Vector4(-Mathf.Max(startDistance, 0.0f), 0, 0, 0));
		fogMaterial.SetVector(m_distanceParams1ID, new Vector4(-Mathf.Max(startDistance1, 0.0f), 0, 0, 0));

		var sceneParams = new Vector4();
		bool linear = (sceneMode == FogMode.Linear);
		// For linear fog, z*d + w equals (end - d)/(end - start). With start 10 and end 50,
		// invDiff is 0.025, z is -0.025 and w is 1.25, giving 1 at distance 10 and 0 at 50. Equal
		// start and end leave invDiff, z and w at 0.
		float diff = linear ? sceneEnd - sceneStart : 0.0f;
		float invDiff = Mathf.Abs(diff) > 0.0001f ? 1.0f / diff : 0.0f;
		sceneParams.x = sceneDensity * 1.2011224087f; // density / sqrt(ln(2)), used by Exp2 fog mode
		sceneParams.y = sceneDensity * 1.4426950408f; // density / ln(2), used by Exp fog mode
		sceneParams.z = linear ? -invDiff : 0.0f;
		sceneParams.w = linear ? sceneEnd * invDiff : 0.0f;
		fogMaterial.SetVector(m_sceneFogParamsID, sceneParams);

		// The FogMode enum value goes into x as a float; the other components stay zero.
		var sceneMode4 = new Vector4();
		sceneMode4[0] = (int)sceneMode;
		sceneMode4[1] = 0;
		sceneMode4[2] = 0;
		sceneMode4[3] = 0;
		fogMaterial.SetVector(m_sceneFogModeID, sceneMode4);
		fogMaterial.SetColor(m_fogColorID, heightFogColor);
		fogMaterial.SetColor(m_fogColor1ID, heightFogColor1);

		// Pass 0 when height fog is on, otherwise pass 1 for scene fog alone, since
		// useRadialDistance is true on this path.
		int pass = 0;
		
		if (useRadialDistance && heightFog)
		{
			pass = 0;
		}
		else if (useRadialDistance)
		{
			pass = 1;
		}
		else
		{
			pass = 2;
		}
		
		CustomGraphicsBlit(source, destination, fogMaterial, pass);
	}
	
	/// <summary>
	/// Draws a full-screen quad into dest with pass passNr of fxMaterial, reading source as
	/// _MainTex. SetTexture comes before SetPass because SetPass applies the material state at that
	/// moment. PushMatrix and PopMatrix restore the GL matrices that LoadOrtho replaces with a
	/// 0-to-1 view in x and y.
	/// </summary>
	static void CustomGraphicsBlit(RenderTexture source, RenderTexture dest, Material fxMaterial, int passNr) {
        RenderTexture.active = dest;
     
        fxMaterial.SetTexture("_MainTex", source);
     
        GL.PushMatrix();
        GL.LoadOrtho(); // Note: z value of vertices don't make a difference because we are using ortho projection
     
        fxMaterial.SetPass(passNr);

        GL.Begin(GL.QUADS);
     
        // UVs run 0 to 1 across the quad; the z values 3, 2, 1, 0 on BL, BR, TR, TL match the
        // frustumCorners rows of bottomLeft, bottomRight, topRight and topLeft.
        GL.MultiTexCoord2(0, 0.0f, 0.0f);
        GL.Vertex3(0.0f, 0.0f, 3.0f); // BL
     
        GL.MultiTexCoord2(0, 1.0f, 0.0f);
        GL.Vertex3(1.0f, 0.0f, 2.0f); // BR
     
        GL.MultiTexCoord2(0, 1.0f, 1.0f);
        GL.Vertex3(1.0f, 1.0f, 1.0f); // TR
     
        GL.MultiTexCoord2(0, 0.0f, 1.0f);
        GL.Vertex3(0.0f, 1.0f, 0.0f); // TL
     
        GL.End();
        GL.PopMatrix();
    }
}
