using UnityEngine;
using Pluto.Network;
using Pluto.Network.DB;
using Pluto.Model;

namespace Pluto.Menu {
	public class SceneMessageBox : ScenePlutoBase {

		protected override void Start()
		{

		}

		protected override void Update()
		{

		}

	}
}
