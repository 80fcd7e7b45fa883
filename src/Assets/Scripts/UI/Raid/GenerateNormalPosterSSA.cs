/*
 * Starts the poster SSA on the serialized base object: it activates the base and passes the
 * RaidMenuData bundle cache, a fixed icon position and a draw offset of 20 to RaidNormalPosterSSA;
 * Generate does nothing when no base is assigned.
 */
using UnityEngine;

namespace Pluto.Raid
{
	public class GenerateNormalPosterSSA : MonoBehaviour {

		RaidMenuData _raidMenuData;
		[SerializeField]GameObject _ssaBase;
		Vector3 _ssaIconPos = new Vector3(-100,53,0);
		int _ssaIconDrawOfs = 20;


		void Awake()
		{
			_raidMenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
		}
	

		public void Generate()
		{
			if(_ssaBase != null)
			{
				_ssaBase.SetActive(true);
				RaidNormalPosterSSA rsssa = _ssaBase.GetComponent<RaidNormalPosterSSA>();
				rsssa.SetClearSSAStart(_raidMenuData.RaidBundle.GetCache(),_ssaIconPos,_ssaIconDrawOfs);
			}
		}


		void Start () {

			 
		
		}
		

		void Update () {

		
		}
	}
}
