/*
 * Exposes OnWebViewCreate as a handler with an empty body.
 */
using UnityEngine;

namespace Pluto.Gatsha {

	public class GatshaTopWebViewCreate : MonoBehaviour {

		public void OnWebViewCreate() {
		}
	}
}
