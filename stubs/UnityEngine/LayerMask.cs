// Stand-in for the engine's UnityEngine.LayerMask: a 32-bit layer mask and the project's layer-name table.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private const int k_firstUserLayer = 8;

        // The engine's built-in layers, and the team layers the game's Targetable maps TeamType bits onto (11 up).
        private static readonly string[] s_names = CreateTable();

        private int m_mask;

        public int value
        {
            get { return m_mask; }
            set { m_mask = value; }
        }

        private static string[] CreateTable()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[11] = "Neutral";
            names[12] = "Enemy";
            names[13] = "Player";
            return names;
        }

        public static string LayerToName(int a_layer)
        {
            if (a_layer < 0 || a_layer >= 32)
            {
                return string.Empty;
            }
            return s_names[a_layer] ?? string.Empty;
        }

        // A name the table does not hold yet is given the first free user layer, standing for the project's own layer settings.
        public static int NameToLayer(string a_layerName)
        {
            if (string.IsNullOrEmpty(a_layerName))
            {
                return -1;
            }
            lock (s_names)
            {
                int index = Array.IndexOf(s_names, a_layerName);
                if (index >= 0)
                {
                    return index;
                }
                for (int i = k_firstUserLayer; i < 32; i++)
                {
                    if (s_names[i] == null)
                    {
                        s_names[i] = a_layerName;
                        return i;
                    }
                }
            }
            return -1;
        }

        public static int GetMask(params string[] a_layerNames)
        {
            int mask = 0;
            foreach (string name in a_layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        public static implicit operator int(LayerMask a_mask) { return a_mask.m_mask; }

        public static implicit operator LayerMask(int a_intVal)
        {
            LayerMask mask;
            mask.m_mask = a_intVal;
            return mask;
        }
    }
}
