/*
 * Adds no behaviour, because its only method, Awake, is empty.
 */
using UnityEngine;

namespace Fentera.Graphics
{
	public class LightQualityController : MonoBehaviour
	{
		private void Awake()
		{
		}
	}
}
