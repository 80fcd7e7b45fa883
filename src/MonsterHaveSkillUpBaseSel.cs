/*
 * Shows the number of owned monsters against the box limit. While the count exceeds the limit, the
 * count label blinks between white and (1, 0.6, 0.6). Start sets both labels up once, and Update
 * rebuilds them only when the owned count changes. A shared timer, _delayTime, drives the blink:
 * it restarts every 0.4 s as long as it is above zero.
 */
using UnityEngine;
using System;

namespace Pluto
{
namespace Menu
{
	public class MonsterHaveSkillUpBaseSel : MonoBehaviour
	{
		private int _monsterNum;
		private int _monsterMaxNum;
		private bool _costOverFlag = false;
		private GameObject _costOverObj;
		private float _delayTime = 0.0f;
		private bool _delayFlag = false;
		/// <summary>
		/// One blink phase in seconds. Each colour tween lasts 0.01 s less than this, so it ends
		/// before the next one starts.
		/// </summary>
		private float _switchTime = 0.4f;
		
		void Start ()
		{
			_monsterNum = Director.GameData.Monsters.Count;
			_monsterMaxNum = (int)UniqueComponent<gv>.Instance.My.MaxMonsterBoxCount;
			
			GameObject obj = transform.FindChild("MonsterHaveNumFont").gameObject;
			UILabel text = obj.GetComponent<UILabel>();
			text.text = _monsterNum.ToString();
			
			_costOverFlag = false;
			_delayTime = 0.0f;
			
			if (_monsterNum > _monsterMaxNum)
			{
				_costOverFlag = true;
				_costOverObj = obj;
				// A non-zero timer is what starts the blink cycle in Update. When the count is
				// within the limit, the timer stays 0 and no blinking happens.
				_delayTime = _switchTime;
			}
			
			obj = transform.FindChild("MonsterHaveMaxFont").gameObject;
			text = obj.GetComponent<UILabel>();
			text.text = "/" + _monsterMaxNum.ToString();
			
			// A three-character max label such as "/99" moves the count label to 46 units and
			// MemberNumBg2 to 89 units left of the max label. The code sets no other layout.
			if (text.text.Length == 3)
			{
				GameObject obj2 = transform.FindChild("MonsterHaveNumFont").gameObject;
				Vector3 pos = obj2.transform.localPosition;
				pos.x = obj.transform.localPosition.x - 46.0f;
				obj2.transform.localPosition = pos;
				
				obj2 = transform.parent.FindChild("MemberNumBg2").gameObject;
				pos = obj2.transform.localPosition;
				pos.x = obj.transform.localPosition.x - 89.0f;
				obj2.transform.localPosition = pos;
			}
		}
		
		void Update ()
		{
			if (_monsterNum != Director.GameData.Monsters.Count)
			{
				_monsterMaxNum = (int)UniqueComponent<gv>.Instance.My.MaxMonsterBoxCount;
				_monsterNum = Director.GameData.Monsters.Count;
				
				GameObject obj = transform.FindChild("MonsterHaveNumFont").gameObject;
				UILabel text = obj.GetComponent<UILabel>();
				text.text = _monsterNum.ToString();
				
				_costOverFlag = false;
				_delayTime = 0.0f;
				_costOverObj = obj;
				
				if (_monsterNum > _monsterMaxNum)
				{
					_costOverFlag = true;
					_delayTime = _switchTime;
				}
				
				else
				{
					// Back within the limit: the label is reset to white and every TweenColor on
					// it is destroyed immediately, so a running blink cannot leave it tinted.
					text.color = new Color(1.0f, 1.0f, 1.0f);
					if (_costOverObj.GetComponents<TweenColor>() != null)
					{
						TweenColor[] obj2 = _costOverObj.GetComponents<TweenColor>();
						foreach (TweenColor component in obj2)
						{
							UnityEngine.Object.DestroyImmediate(component, true);
						}
					}
				}
				obj = transform.FindChild("MonsterHaveMaxFont").gameObject;
				text = obj.GetComponent<UILabel>();
				text.text = "/" + _monsterMaxNum.ToString();
			}
			
			if (_delayTime > 0.0f)
			{
				_delayTime -= Director.DeltaTime;
				
				if (_delayTime <= 0.0f)
				{
					if (_costOverFlag)
					{
						// _delayFlag flips on every phase, so the tweens alternate between
						// white→pink and pink→white.
						if (_delayFlag)
						{
							TweenColor tc = TweenColor.Begin(_costOverObj, _switchTime - 0.01f, new Color(1.0f, 1.0f, 1.0f));
							tc.from = new Color(1.0f, 0.6f, 0.6f);
							tc.method = UITweener.Method.BounceIn;
						}
						else
						{
							TweenColor tc = TweenColor.Begin(_costOverObj, _switchTime - 0.01f, new Color(1.0f, 0.6f, 0.6f));
							tc.from = new Color(1.0f, 1.0f, 1.0f);
							tc.method = UITweener.Method.BounceIn;
						}
					}
					
					_delayFlag = !_delayFlag;
					_delayTime = _switchTime;
				}
			}
		}
	}
}
}
