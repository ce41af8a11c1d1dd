/*
 * On Awake, sets the required particle renderer to generate motion vectors from camera movement
 * only.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystemRenderer))]
public class ParticleRendererMotionVectors : MonoBehaviour
{
	private void Awake()
	{
		ParticleSystemRenderer component = GetComponent<ParticleSystemRenderer>();
		component.motionVectorGenerationMode = MotionVectorGenerationMode.Camera;
	}
}
