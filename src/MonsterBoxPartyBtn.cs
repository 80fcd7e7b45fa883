/*
 * Handles a button that, when its carousel is near the screen centre, plays a click animation and
 * sound. When that animation finishes, it recentres a UICenterOnChild on a target object. Every
 * referenced object is looked up by name in Start.
 */
using UnityEngine;

namespace Pluto
{
namespace Menu
{
	public class MonsterBoxPartyBtn : MonoBehaviour
	{
		[SerializeField] string _seName;
		public string targetCenterName;
		public string CenterName;
		
		private UICenterOnChild center;
		private GameObject targetCenter;
		private SceneMonsterBox _monsterData;
		private bool _btnOn;
		
		void Start ()
		{
			_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
			
			center = GameObject.Find(CenterName).GetComponent<UICenterOnChild>();
			
			targetCenter = GameObject.Find(targetCenterName);
		}
		
		public void CenterOn()
		{
			Vector3 p = center.transform.parent.localPosition;
			
			// The tap counts only when the parent's local x lies strictly within half the screen
			// width either side of zero. For example, a width of 1280 gives the range -640 to 640.
			if (p.x < Director.ScreenSize.x / 2 && p.x > (Director.ScreenSize.x / -2))
			{
				// _btnOn blocks repeat taps until CenterOnEnd runs from the tween's onFinished.
				if (_btnOn == true){return;}
				
				TweenScale ts = _monsterData.SetBtnClickAnime(this.gameObject, true);
				EventDelegate.Add(ts.onFinished, CenterOnEnd);
					
				_monsterData.SePlay(_seName);
				
				_btnOn = true;
			}
		}
		
		private void CenterOnEnd()
		{
			if (_btnOn == true)
			{
				_monsterData.SetMaskDisp(false);
				center.CenterOn(targetCenter.transform);
				_btnOn = false;
			}
		}
	}
}
}
