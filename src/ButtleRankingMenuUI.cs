/*
 * At start, stretches the ranking scroll view's clip region downward when its lower edge sits
 * above the screen bottom.
 */
using UnityEngine;
using Pluto.Battle;
using Pluto.Engine;
using Pluto.UI;

namespace Pluto.Menu
{
	public class ButtleRankingMenuUI : MonoBehaviour
	{
		void Awake()
		{
		}

		// Use this for initialization
		void Start()
		{
			Camera camera = GameObject.Find("Camera").GetComponent<Camera>();

			GameObject bal = GameObject.Find("RankingScrollView").gameObject;
			UIPanel up = bal.GetComponent<UIPanel>();
			Vector4 va = up.baseClipRegion;

			Vector3 vec = bal.transform.localPosition;
			vec.y = -(va.w / 2f - va.y - up.clipOffset.y);

			Vector3 underPos = camera.WorldToScreenPoint(bal.transform.TransformPoint(vec));

			GameHelper.Log("underPos : " + underPos);

			if (underPos.y > 0)
			{
				// Lowering the center a quarter and growing the height a half keeps the top edge
				// fixed; underPos.y 100 moves the bottom down 50.
				va.y -= underPos.y / 4;
				va.w += underPos.y / 2;
				up.baseClipRegion = va;

				GameHelper.Log("resize RankingScrollView : " + va);
			}

		}

		// Update is called once per frame
		void Update()
		{
		}
	}
}
