// Stand-in for SpriteStudio's Script_SpriteStudio_DrawManagerView, the object that draws the animations under
// it: it holds its render queue setting and draws nothing.
using UnityEngine;

public class Script_SpriteStudio_DrawManagerView : MonoBehaviour
{
    public Library_SpriteStudio.DrawManager.KindDrawQueue KindRenderQueueBase = Library_SpriteStudio.DrawManager.KindDrawQueue.SHADER_SETTING;

    public int OffsetDrawQueue;

    /// <summary>The meshes the view draws: none, as nothing is drawn.</summary>
    public Script_SpriteStudio_DrawMeshAll ArrayListMeshDraw { get { return null; } }
}

/// <summary>The meshes a view draws, in their render queue.</summary>
public class Script_SpriteStudio_DrawMeshAll
{
    /// <summary>Puts the meshes in a render queue (nothing is drawn, so nothing changes).</summary>
    public void RenderQueueSet(Library_SpriteStudio.DrawManager.KindDrawQueue Kind, int Offset) { }
}
