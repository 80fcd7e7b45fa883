// Stand-in for SpriteStudio's Library_SpriteStudio: the shared types of the player (the end-of-play callback,
// the draw queues). Nothing is drawn.
using UnityEngine;

public static class Library_SpriteStudio
{
    /// <summary>Called when an animation has played all its times: return true to keep the object, false to destroy it.</summary>
    public delegate bool FunctionCallBackPlayEnd(GameObject ObjectControl);

    public static class DrawManager
    {
        /// <summary>Which render queue a view's parts would be drawn in.</summary>
        public enum KindDrawQueue
        {
            SHADER_SETTING = 0,
            USER_SETTING,
            BACKGROUND,
            GEOMETRY,
            ALPHATEST,
            TRANSPARENT,
            OVERLAY,
        }
    }
}
