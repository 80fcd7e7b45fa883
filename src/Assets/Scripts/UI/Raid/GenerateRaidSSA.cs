/*
 * Starts the RaidSSA on the serialized base object: Generate activates it and passes the shared
 * bundle cache, an origin icon position and offset 100, and Destroy asks the same component to
 * tear down.
 */
using UnityEngine;

namespace Pluto.Raid
{
	public class GenerateRaidSSA : MonoBehaviour {
		
		RaidMenuData _raidMenuData;
		[SerializeField]GameObject _ssaBase;
		Vector3 _ssaIconPos = new Vector3(0,0,0);
		int _ssaIconDrawOfs = 100;


		void Awake()
		{
			// RaidMenuData is found by object name only here, so Generate must not run before
			// Awake.
			_raidMenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
		}
		

		public void Generate()
		{
			if(_ssaBase != null)
			{
				_ssaBase.SetActive(true);
				RaidSSA rssa = _ssaBase.GetComponent<RaidSSA>();
				rssa.SetRaidSSAStart(_raidMenuData.RaidBundle.GetCache(),_ssaIconPos,_ssaIconDrawOfs);
			}
		}


		public void Destroy()
		{
			if(_ssaBase != null)
			{
				RaidSSA rssa = _ssaBase.GetComponent<RaidSSA>();
				rssa.DestroyRaidSSA();
			}

		}

		void Start () {
			 
		
		}
		

		void Update () {

		
		}
	}
}
