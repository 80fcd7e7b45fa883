/*
 * Shows the child "EnterButton" only while the current monster selection differs from the stored
 * comparison list. The comparison is redone every frame.
 */
using UnityEngine;
using System;
using Pluto.Model;

namespace Pluto
{
namespace Menu
{
	public class MonsterEnterBtn : MonoBehaviour
	{
		private SceneMonsterBox _monsterData;
		
		void Start ()
		{
			_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
		}
		
		void Update()
		{
			if (SelectMonsterCheck() == true)
			{
				transform.FindChild("EnterButton").gameObject.SetActive(true);
			}
			else
			{
				transform.FindChild("EnterButton").gameObject.SetActive(false);
			}
		}
		
		private bool SelectMonsterCheck()
		{
			// The lists differ if their counts differ. With equal counts, the Ids are compared
			// position by position: order matters, so [3,7] against [7,3] returns true.
			if (_monsterData.SelectMonsters.Count != _monsterData.SelectMonstersDummy.Count)
			{
				return true;
			}
			
			Monster[] selMonsters = _monsterData.SelectMonsters.ToArray();
			int i = 0;
			
			foreach (Monster monster in _monsterData.SelectMonstersDummy)
			{
				if (monster.Id != selMonsters[i].Id)
				{
					return true;
				}
				++i;
			}
			
			return false;
		}
	}
}
}
