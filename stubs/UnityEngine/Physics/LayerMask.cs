// Stand-in for UnityEngine.LayerMask and the project's layer names (Unity's built-in names; Host.NameLayer adds more).
using System;
using UnityEngine;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;

        static readonly string[] s_names = new string[32];
        static LayerMask() { ResetStandIn(); }

        internal static void ResetStandIn()
        {
            Array.Clear(s_names, 0, s_names.Length);
            s_names[0] = "Default"; s_names[1] = "TransparentFX"; s_names[2] = "Ignore Raycast"; s_names[4] = "Water"; s_names[5] = "UI";
        }
        internal static void SetName(int layer, string name) { s_names[layer] = name; }

        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? s_names[layer] ?? "" : ""; }
        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_names, layerName); }
        /// <summary>
        /// A null array here fails in the foreach with a NullReferenceException, while Unity's
        /// GetMask checks first and throws ArgumentNullException.
        /// </summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}

namespace StandIn
{
    public static partial class Host
    {
        // Names a user layer (8-31 in Unity's settings), as the project's tag manager would.
        public static void NameLayer(int layer, string name) { LayerMask.SetName(layer, name); }
    }
}
