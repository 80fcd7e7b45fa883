/*
 * Shows the serialized base object and starts its RaidNormalSSA with the RaidMenuData bundle
 * cache, an icon position at the origin and a draw offset of 100. Destroy hands teardown to the
 * same component but leaves the base active. Both calls do nothing when no base is assigned.
 */
using UnityEngine;

namespace Pluto.Raid
{
	public class GenerateNormalSSA : MonoBehaviour {
		
		RaidMenuData _raidMenuData;
		[SerializeField]GameObject _ssaBase;
		Vector3 _ssaIconPos = new Vector3(0,0,0);
		int _ssaIconDrawOfs = 100;


		void Awake()
		{
			_raidMenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
		}
		

		public void Generate()
		{
			if(_ssaBase != null)
			{
				_ssaBase.SetActive(true);
				RaidNormalSSA rsssa = _ssaBase.GetComponent<RaidNormalSSA>();
				rsssa.SetNormalSSAStart(_raidMenuData.RaidBundle.GetCache(),_ssaIconPos,_ssaIconDrawOfs);
			}
		}

		//退避
		public void Destroy()
		{
			if(_ssaBase != null)
			{
				RaidNormalSSA rsssa = _ssaBase.GetComponent<RaidNormalSSA>();
				rsssa.DestroyNormalSSA();
			}

		}


		void Start () {
			 
		
		}
		

		void Update () {

		
		}
	}
}
