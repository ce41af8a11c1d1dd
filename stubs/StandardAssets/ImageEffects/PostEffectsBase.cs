// Stand-in for Standard Assets' PostEffectsBase: support checks answer from plain state and materials are made from their shader; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class PostEffectsBase : MonoBehaviour
    {
        protected bool isSupported = true;

        public virtual bool CheckResources()
        {
            return isSupported;
        }

        protected Material CheckShaderAndCreateMaterial(Shader a_shader, Material a_material)
        {
            if (a_shader == null)
            {
                Debug.Log("Missing shader in " + ToString());
                enabled = false;
                return null;
            }
            if (a_material != null && a_material.shader == a_shader)
            {
                return a_material;
            }
            return new Material(a_shader);
        }

        /// <summary>
        /// The depth flag is ignored here, unlike Standard Assets, where asking for depth also
        /// turns on the camera's depth texture.
        /// </summary>
        protected bool CheckSupport(bool a_needDepth)
        {
            return isSupported;
        }

        protected void ReportAutoDisable()
        {
            Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
        }

        protected void Start()
        {
            CheckResources();
        }

        protected void OnEnable()
        {
            isSupported = true;
        }
    }
}
