/*
 * Shows a fixed monster prefab as the raid boss and then plays the smash effect on the result
 * mark. Awake caches RaidMenuData before Start runs Boss. MonsterSetSprite instantiates the prefab
 * as a standalone, kinematic unit in its skill-enter sequence at the menu's monster scale, and
 * stores it on RaidMenuData.
 */
using UnityEngine;

namespace Pluto.Raid
{
	public class RaidBossView : MonoBehaviour
	{
		Pluto.Engine.AssetsController assetsControl;

		GameObject monsObj;

		public GameObject ResultMark;

		RaidMenuData _raidmenuData;

		void Awake()
		{
			_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
		}

		void Start()
		{
			assetsControl = SingletonBase<Pluto.Engine.AssetsController>.Instance;

			Boss();
		}

		private void Boss()
		{
			monsObj = assetsControl.GetMonsterPrefab("M5000_2_r4");
			if (monsObj != null)
			{
				MonsterSetSprite(_raidmenuData, monsObj);
			}
			ResultMark.GetComponent<RaidMenuResultMark>().result_smash();
		}

		void Update()
		{

		}

		public void MonsterSetSprite(RaidMenuData data, GameObject monster)
		{
			if (monster != null)
			{
				// The copy has no parent, so this local position is also its world position.
				data.DetaileMonsterObj = Object.Instantiate(monster) as GameObject;
				data.DetaileMonsterObj.transform.localPosition = new Vector3(-2f, 0f, 0f);
				Pluto.Engine.PLBtlUnit btlUnit = data.DetaileMonsterObj.GetComponent<Pluto.Engine.PLBtlUnit>();
				btlUnit.rigidbody2D.isKinematic = true;
				btlUnit.IsStandalone = true;
				btlUnit.ApplyAttachSequence(Pluto.Engine.PLObjUnit.SkillEnter, true);
				btlUnit.Scale = data.MonsterScale;
			}
			else
			{
				// A null prefab clears any stored monster reference.
				data.DetaileMonsterObj = null;
			}
		}

	}
}
