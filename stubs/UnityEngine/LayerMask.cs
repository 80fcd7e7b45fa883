// Stand-in for the Unity engine: LayerMask. Unity's built-in layers keep their numbers; the game's own layers
// (set in the project's settings, which are not here) get the free user layers from 8 on, in the order asked.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> Layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

        public static int NameToLayer(string layerName)
        {
            int layer = Layers.IndexOf(layerName);
            if (layer >= 0) return layer;
            if (Layers.Count >= 32) return -1;
            Layers.Add(layerName);
            return Layers.Count - 1;
        }
    }
}
