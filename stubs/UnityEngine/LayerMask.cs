// Stand-in for UnityEngine's LayerMask (the engine is absent here): layer names (Unity's built-in ones, the game's, and names a host adds) and masks.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            // The game's own layers, as its tag manager names them.
            names[8] = "CEngine - UI 2D"; names[9] = "CEngine - UI World";
        }

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        /// <summary>Stand-in only: names a user layer (8..31 in a Unity project; any 0..31 accepted), as the project's tag manager would.</summary>
        public static void SetLayerName(int layer, string name)
        {
            if (layer < 0 || layer > 31) throw new System.ArgumentOutOfRangeException(nameof(layer));
            names[layer] = string.IsNullOrEmpty(name) ? null : name;
        }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++) if (names[i] != null && names[i] == layerName) return i;
            return -1;
        }
    }
}
