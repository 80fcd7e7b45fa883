/*
 * Plays a rotation tween on this object when the scene starts. Each time Onfinished is called, it
 * rewinds the tween and plays it again after a 2.5 s pause.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pack = GameHelper;	// 変更時は必ずファイル内でReplace ( PackName -> Pack )これがないとサバイバル側にコピーした時不正なクラス参照となる

namespace Pluto.Raid{
	public class RaidMenuPlayerSummonAnim : MonoBehaviour {
		
		GameObject Summon;
		
		TweenRotation rotation;
		
		void Awake() {
			
			Summon =  gameObject;
			rotation = Summon.GetComponent<TweenRotation>();
			// Disabled in Awake so the tween does not run until Start enables it.
			rotation.enabled = false;
		}
		
		
		// Use this for initialization
		void Start () {
			StartAnimation();
		}
		
		// Update is called once per frame
		void Update () {
		}
		
		public void StartAnimation() {
			
			rotation.enabled = true;
			
		}
		
		public void Onfinished() {
			rotation.ResetToBeginning();
			AnimSeq();
		}
	    
	    void AnimSeq() {
			StartCoroutine("SleepAnimation");
		}
		
		IEnumerator SleepAnimation() {
			yield return new WaitForSeconds(2.5f);
			rotation.enabled = true;
			rotation.PlayForward();
		}
	}
}
