/*
 * Shows the player's own friend code in the MyIDFont label, refreshing it every frame once player
 * data exists.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public class FriendMenuSearchUI : MonoBehaviour
	{
		
		private UILabel MyIDFont;
		
		private void Awake()
		{
			MyIDFont = GameObject.Find("MyIDFont").GetComponent<UILabel>();
		}

		private void Start()
		{
			
		}
		
		private void LateUpdate()
		{
			//バグ回避
			if(gv.Instance.My != null)
			{
				MyIDFont.text = gv.Instance.My.FriendCode;
			}
		}
	}
}
