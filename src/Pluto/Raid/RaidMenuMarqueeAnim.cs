/*
 * Scrolls a ticker label across the raid menu in a loop. After a 2.5 s delay the text slides from
 * x 310 to -298 in 0.5 s, rests 2.5 s, slides out to -1008 in 0.5 s, then waits 3 s before the
 * next message. Messages come from RaidMenuData.BravoLog in order, or the localized RD_35 text
 * when that log was empty at Awake. Each step chains to the next through tween onFinished
 * callbacks and coroutines started by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pack = GameHelper;	// 変更時は必ずファイル内でReplace ( PackName -> Pack )これがないとサバイバル側にコピーした時不正なクラス参照となる

namespace Pluto.Raid{
	public class RaidMenuMarqueeAnim : MonoBehaviour {
		
		RaidMenuData _raidmenuData;
		
		GameObject Marquee;
		
		TweenPosition _position;
		
		UILabel MarqueeText;
		
		/// <summary>
		/// BravoLog size is captured once in Awake, so entries added later are never reached;
		/// isBravo stays false when it is 0, so the log is never indexed.
		/// </summary>
		int maxnum;
		
		int num;
		
		string str;
		
		bool isBravo = false;
		
		void Awake() {
			_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
			str = Localized.Text("RD_35");
			Marquee =  gameObject;
			_position = Marquee.GetComponent<TweenPosition>();
			_position.enabled = false;
			MarqueeText = Marquee.GetComponent<UILabel>();
			maxnum = _raidmenuData.BravoLog.Count;
			if(0<maxnum){
				isBravo = true;
			}
			
		}
		
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}
		
		void OnEnable() {
			// Each enable restarts from the first message with an empty label.
			MarqueeText.text = null;
			num = 0;
			FirstWait();
		}
		
		void FirstWait() {
			StartCoroutine("SleepFirst");
		}
		
		IEnumerator SleepFirst() {
			yield return new WaitForSeconds(2.5f);
			StartAnimation();
		}
		
		public void StartAnimation() {
			if(isBravo){
				MarqueeText.text = _raidmenuData.BravoLog[num].Message;
			}else{
				MarqueeText.text = str;
			}

			
			Vector3 basePos = new Vector3(310f,0,0);
			Vector3 Pos = new Vector3(-298f,0,0);
			
			_position.from = basePos;
			_position.to = Pos;
			// Setting value first puts the label at the start point, so TweenPosition.Begin tweens
			// from there to Pos; EventDelegate.Set replaces the previous callback, so callbacks do
			// not pile up over loops.
			_position.value = basePos;
			
			TweenPosition tp = TweenPosition.Begin (Marquee, 0.5f, Pos);
			EventDelegate.Set (tp.onFinished,this.AnimWait);
		}
		void AnimWait() {
			StartCoroutine("SleepAnimation");
		}
		IEnumerator SleepAnimation() {
			yield return new WaitForSeconds(2.5f);
			_position.enabled = true;
			EndAnimation();
		}
		void EndAnimation() {
			_position.ResetToBeginning();
			
			Vector3 basePos = new Vector3(-298f,0,0);
			Vector3 Pos = new Vector3(-1008.0f,0,0);
			
			_position.from = basePos;
			_position.to = Pos;
			_position.value = basePos;
			
			TweenPosition tp =TweenPosition.Begin (Marquee, 0.5f, Pos);
			EventDelegate.Set (tp.onFinished,this.AnimFinish);
		}
		
		void AnimFinish() {
			StartCoroutine("FinishAnimation");
		}
		IEnumerator FinishAnimation() {
			yield return new WaitForSeconds(3.0f);
			_position.enabled = true;
			_position.ResetToBeginning();
			if(isBravo){
				num++;
				// Wraps to 0 after the last entry; with 3 messages, num runs 0, 1, 2, then 3
				// exceeds 2 and resets to 0.
				if((maxnum-1)<num){
					num	=	0;
				}
			}
			StartAnimation();
		}
	}
}
