/*
 * Once at start, stretches the in-game friend list's clip region if its bottom edge sits above the
 * bottom of the screen.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public class FriendMenuUI : MonoBehaviour {

	    void Awake()
	    {
	    }

	    // Use this for initialization
		void Start () {
			Camera cam = GameObject.Find("Camera").GetComponent<Camera>();
			GameObject go = GameObject.Find("FriendListInGameScrollView").gameObject;
			UIPanel panel = go.GetComponent<UIPanel>();
			Vector4 region = panel.baseClipRegion;
			Vector3 pos = go.transform.localPosition;
			pos.y = -((region.w / 2.0f) - region.y - panel.clipOffset.y);
			Vector3 underPos = cam.WorldToScreenPoint(go.transform.TransformPoint(pos));
			GameHelper.Log("underPos : " + underPos);
			if (underPos.y > 0f)
			{
				// For example, a underPos.y of 80 adds 40 to the height and moves the center down
				// 20, which keeps the top edge fixed.
				region.y -= underPos.y / 4;
				region.w += underPos.y / 2.0f;
				panel.baseClipRegion = region;
				GameHelper.Log("resize FriendListInGameScrollView : " + region);
			}

	    }

		void Update () {
		}
	}
}
