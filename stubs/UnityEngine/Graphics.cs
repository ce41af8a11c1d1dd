// Stand-in for the engine's UnityEngine.Graphics and GL: draw and blit calls accepted and dropped; nothing is rendered.
namespace UnityEngine
{
    public static class Graphics
    {
        /// <summary>
        /// Empty in this stub, so a_dest keeps its contents, whereas Unity renders a_source into
        /// it, through a_material when one is given.
        /// </summary>
        public static void Blit(Texture a_source, RenderTexture a_dest)
        {
        }

        public static void Blit(Texture a_source, RenderTexture a_dest, Material a_material)
        {
        }

        public static void BlitMultiTap(Texture a_source, RenderTexture a_dest, Material a_material, params Vector2[] a_offsets)
        {
        }
    }

    public static class GL
    {
        public const int QUADS = 7;

        public static void PushMatrix()
        {
        }

        public static void PopMatrix()
        {
        }

        public static void LoadOrtho()
        {
        }

        public static void Begin(int a_mode)
        {
        }

        public static void End()
        {
        }

        public static void MultiTexCoord2(int a_unit, float a_x, float a_y)
        {
        }

        public static void Vertex3(float a_x, float a_y, float a_z)
        {
        }
    }
}
