// Stand-in for SpriteStudio's Library_SpriteStudio: the shared types of the player (the end-of-play callback).
using UnityEngine;

public static class Library_SpriteStudio
{
    /// <summary>Called when an animation has played all its times: return true to keep the object, false to destroy it.</summary>
    public delegate bool FunctionCallBackPlayEnd(GameObject ObjectControl);
}
