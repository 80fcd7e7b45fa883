// Stand-in for the Unity engine: GUI, the immediate-mode drawing. Nothing is drawn; the colour is held.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawTexture(Rect position, Texture image) { }
    }
}
