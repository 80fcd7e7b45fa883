/*
 * Sets DisabledScene when the loaded scene's name is in IgnoreScenes; a null list leaves it false.
 */
using UnityEngine;

namespace Pluto.Network
{
	public partial class RegularHttpRequest
	{
		/// <summary>
		/// 今のシーンが生存確認をしないシーン (IgnoreScenes) か
		/// </summary>
		private void setValidScene()
		{
			DisabledScene = IgnoreScenes != null && IgnoreScenes.Contains(Application.loadedLevelName);
		}
	}
}
