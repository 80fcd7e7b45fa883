/*
 * Handles a click on the gem shop's follow-up notice by passing it to the main scene's warning
 * display.
 */
using UnityEngine;
using Pluto.Gatsha;

namespace Pluto.Gatsha
{
	//お知らせ画面の購入確認画面の次のお知らせ画面制御.
	public class GemShopEnd : MonoBehaviour
	{
		/// <summary>
		/// Looks up GatshaMain by name on every click; if it is absent, Find returns null and the
		/// call throws.
		/// </summary>
		public void OnDelClick()
		{
			//お知らせ画面の処理をコール.
			SceneGatsha scene = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();
			scene.WarningDisp(false, "GemShopDisp");
		}
	}

}
