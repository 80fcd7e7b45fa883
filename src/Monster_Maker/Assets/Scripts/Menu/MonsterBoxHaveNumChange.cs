/*
 * Shows the player's monster count against the box limit on two labels and refreshes them whenever
 * either value changes. While the count is over the limit, Update alternates colour tweens on the
 * count label every 0.4 seconds, going pink to white and then white to pink. When the count drops
 * back within the limit, the label is reset to white and its TweenColor components are removed.
 * Start sets the cached values that Update compares against.
 */
using UnityEngine;


namespace Pluto.Menu
{
	public class MonsterBoxHaveNumChange : MonoBehaviour {

		int _monsterNum;
		int _monsterMaxNum;
		bool _costOverFlag;
		GameObject _costOverObj;
		/// <summary>
		/// Counts down to the next tween swap. A value of zero or below means the label is not
		/// blinking.
		/// </summary>
		float _delayTime;
		/// <summary>
		/// Picks the direction of the next tween and flips on every swap.
		/// </summary>
		bool _delayFlag;
		float _switchTime = 0.4f;


		// Use this for initialization
		void Start () {
			_monsterMaxNum = (int)UniqueComponent<gv>.Instance.My.MaxMonsterBoxCount;
			_monsterNum = Director.GameData.Monsters.Count;
			GameObject obj = transform.FindChild("MonsterHaveNumFont").gameObject;
			UILabel label;
			label = obj.GetComponent<UILabel>();
			_costOverFlag = false;
			_delayTime = 0;
			
		  
			label.text = _monsterNum.ToString();
			if(_monsterNum > _monsterMaxNum)
			{
				_costOverFlag = true;
				_costOverObj = obj;
				_delayTime = _switchTime;
			}
			obj = transform.FindChild("MonsterHaveMaxFont").gameObject;
			label = obj.GetComponent<UILabel>();
			label.text = "/" + _monsterMaxNum.ToString();

			// A length of 3 means the limit has two digits, as in "/50". The count label is then
			// placed 46 units left of the max label and the background 89 units left. Only Start
			// does this.
			if(label.text.Length == 3)
			{
				GameObject bonusObj;
				Vector3 vec3;
				bonusObj = transform.FindChild("MonsterHaveNumFont").gameObject;
				vec3 = bonusObj.transform.localPosition;
				vec3.x = obj.transform.localPosition.x - 46;
				bonusObj.transform.localPosition = vec3;
				bonusObj = transform.parent.FindChild("MemberNumBg2").gameObject;
				vec3 = bonusObj.transform.localPosition;
				vec3.x = obj.transform.localPosition.x - 89;
				bonusObj.transform.localPosition = vec3;
			}


		}
		
		// Update is called once per frame
		void Update () {
			// Comparing cached values with current ones limits label rewrites to frames where
			// something changed.
			if(_monsterMaxNum != (int)UniqueComponent<gv>.Instance.My.MaxMonsterBoxCount ||
				_monsterNum != Director.GameData.Monsters.Count)
			{

				GameObject obj;
				UILabel label;
				_monsterMaxNum = (int)UniqueComponent<gv>.Instance.My.MaxMonsterBoxCount;
				_monsterNum = Director.GameData.Monsters.Count;
				obj = transform.FindChild("MonsterHaveNumFont").gameObject;
				label = obj.GetComponent<UILabel>();
				label.text = _monsterNum.ToString();
				
				_costOverFlag = false;
				_delayTime = 0;
				// This is set on every change so that the else branch can strip tweens from the
				// label.
				_costOverObj = obj;
				if(_monsterNum > _monsterMaxNum)
				{
					_costOverFlag = true;
					_delayTime = _switchTime;
				}
				else
				{
					label.color = new Color(1.0f, 1.0f, 1.0f);
					if(_costOverObj.GetComponents<TweenColor>() != null)
					{
						TweenColor[] tw = _costOverObj.GetComponents<TweenColor>();
						foreach (TweenColor t in tw) {
							DestroyImmediate( t, true );
						}
					}
				}
				obj = transform.FindChild("MonsterHaveMaxFont").gameObject;
				label = obj.GetComponent<UILabel>();
				label.text = "/" + _monsterMaxNum.ToString();
			}
			if(_delayTime > 0)
			{
				_delayTime -= Director.DeltaTime;
				if(_delayTime <= 0)
				{
					if(_costOverFlag)
					{
						if(_delayFlag)
						{
							TweenColor twColor;
							// The duration is just under the switch interval (0.39 against 0.4),
							// so each tween ends before the next one starts.
							twColor = TweenColor.Begin(_costOverObj, _switchTime - 0.01f, new Color(1.0f, 1.0f, 1.0f));
							twColor.from = new Color(1.0f, 0.6f, 0.6f);
							twColor.method = UITweener.Method.BounceIn;
							

						}
						else
						{
							TweenColor twColor;
							twColor = TweenColor.Begin(_costOverObj, _switchTime - 0.01f, new Color(1.0f, 0.6f, 0.6f));
							twColor.from = new Color(1.0f, 1.0f, 1.0f);
							twColor.method = UITweener.Method.BounceIn;
							
						}
					}
					_delayFlag = !_delayFlag;
		
					// Rearming the timer keeps the blink cycling until Update finds the count back
					// within the limit.
					_delayTime = _switchTime;
				}
			}
		
		}
	}
}
