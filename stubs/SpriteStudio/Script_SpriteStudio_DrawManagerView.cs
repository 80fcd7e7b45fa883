// Stand-in for SpriteStudio's Script_SpriteStudio_DrawManagerView, the object that draws the animations under
// it: it holds its render queue setting and draws nothing.
using UnityEngine;

public class Script_SpriteStudio_DrawManagerView : MonoBehaviour
{
    public Library_SpriteStudio.DrawManager.KindDrawQueue KindRenderQueueBase = Library_SpriteStudio.DrawManager.KindDrawQueue.SHADER_SETTING;

    public int OffsetDrawQueue;
}
