// Stand-in for SpriteStudio's Script_SpriteStudio_DrawManagerView, the object that draws the animations under
// it: nothing is drawn, so it holds nothing.
using UnityEngine;

public class Script_SpriteStudio_DrawManagerView : MonoBehaviour
{
}
