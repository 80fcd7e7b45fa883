/*
 * Shows the collected and total monster counts from the shared SceneMonsterBox as zero-padded
 * labels, for example 37 as "0037" and a total of 250 as "/0250". Start writes both labels once.
 * Update rewrites them only when either count differs from the stored copy.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public class IllustratedHave : MonoBehaviour
	{		private int _monsterNum;
		private int _monsterMaxNum;
		
		private SceneMonsterBox _monsterData = null;
		
		void Start()
		{
			// モンスターのデータ取得用
			_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
       		_monsterMaxNum = _monsterData.MonsterIllustratedMaxNum;
       		_monsterNum = _monsterData.MonsterIllustratedNum;
	        
            GameObject MonsterHaveNumObj = this.transform.FindChild( "MonsterGetNumFont" ).gameObject;
			UILabel MonsterHaveNumText = MonsterHaveNumObj.GetComponent<UILabel>();
			// The {0:D4} format pads to at least four digits; a count of 12345 is still shown in
			// full.
			MonsterHaveNumText.text = string.Format("{0:D4}", _monsterNum);

            GameObject MonsterHaveMaxNumObj = this.transform.FindChild( "MonsterGetMaxFont" ).gameObject;
			MonsterHaveNumText = MonsterHaveMaxNumObj.GetComponent<UILabel>();
			MonsterHaveNumText.text = "/" + string.Format("{0:D4}", _monsterMaxNum);
		}
		
		void Update()
		{
			if(_monsterMaxNum != _monsterData.MonsterIllustratedMaxNum || 
				_monsterNum != _monsterData.MonsterIllustratedNum) {
				
				_monsterMaxNum = _monsterData.MonsterIllustratedMaxNum;
				_monsterNum = _monsterData.MonsterIllustratedNum;
				
	            GameObject MonsterHaveNumObj = this.transform.FindChild( "MonsterGetNumFont" ).gameObject;
				UILabel MonsterHaveNumText = MonsterHaveNumObj.GetComponent<UILabel>();
				MonsterHaveNumText.text = string.Format("{0:D4}", _monsterNum);

	            GameObject MonsterHaveMaxNumObj = this.transform.FindChild( "MonsterGetMaxFont" ).gameObject;
				MonsterHaveNumText = MonsterHaveMaxNumObj.GetComponent<UILabel>();
				MonsterHaveNumText.text = "/" + string.Format("{0:D4}", _monsterMaxNum);
			}
		}
	}
}
