/*
 * Fills the free material slots automatically when the recommend button is clicked. After the
 * click animation ends, OnRecommnedEnd runs one round for each free slot up to 5. Each round scans
 * every owned monster, filters out the ones that are excluded, and adds the best remaining one to
 * SelectMonsters while adding its experience to a running total. If no round finds a match, a
 * warning is shown.
 */
using UnityEngine;
using Pluto.Model;

namespace Pluto.Menu
{
	public class PowerUpRecSelect : MonoBehaviour
	{
		[SerializeField] private string _seName;
		private SceneMonsterBox _monsterData;
		private bool _btnOn = false;
		/// <summary>
		/// This slot limit matches the 5 used by PowerUpMatSelSetIcon.
		/// </summary>
		private int _materialNum = 5;

		void Start()
		{
			_monsterData = GameObject.Find( "MonsterBox" ).GetComponent< SceneMonsterBox >();
		}

        public void OnRecommned()
        {
            if (_btnOn)
                return;

            TweenScale tempTween = _monsterData.SetBtnClickAnime(gameObject, true);
            // EventDelegate.Add keeps earlier handlers, and the _btnOn check in the handler stops
            // it from running when no click is pending.
            EventDelegate.Add(tempTween.onFinished, OnRecommnedEnd);

            _monsterData.SePlay(_seName);
            _btnOn = true;
        }

        private void OnRecommnedEnd()
		{
			if( !_btnOn )return;
			_btnOn = false;
			// When the slots are already full, only the mask is hidden.
			if( _monsterData.SelectMonsters.Count >= _materialNum )
			{
				_monsterData.SetMaskDisp( false );
				return;
			}

			bool retryFlag = false;
            // masterExp is the base monster's NextExperience when its LibraryIndex appears in
            // IllustratedMonsters, and 0 otherwise. totalExp starts from the pending experience.
            long masterExp = GetMonsterMasterExp(_monsterData.SelectMonster);
            long totalExp = _monsterData.GetExpNum;

            for (int i = _monsterData.SelectMonsters.Count; i < _materialNum; i++)
            {
                GameHelper.Log("Count " + i);
                int nonReferable = 0;
                bool materialExist = false;
                Monster matchMonster = null;
                // A base monster at MaxLevel gets no candidates, so no round matches.
                if (_monsterData.SelectMonster.Level < _monsterData.SelectMonster.MaxLevel)
                {
                    foreach (Monster monster in Director.GameData.Monsters)
                    {
                        if (monster.Id == _monsterData.SelectMonster.Id)
                        {
                            nonReferable++;
                            // 自分自身は参照禁止
                        }
                        else if (monster.SkillUpCount > 0)   // インベントリ上で所持する進化スキル成長の怪物
                        {
                            nonReferable++;
                        }
                        else if (monster.Locked)   // インベントリ上でロックされた怪物
                        {
                            nonReferable++;
                        }
                        else if (monster.Rarity >= 3 && monster.Type != gv.MonsterType.Material)   // レア度3以上の素材以外はダメ
                        {
                            nonReferable++;
                        }
                        else if (!_monsterData.PowerUpUseMonster(monster.Id))   // 他で配合素材に使用中のモンスターはダメ
                        {
                            nonReferable++;
                        }
                        else if (masterExp > totalExp + monster.MaterialExperience)
                        {
                            // This skips monsters whose raw experience still leaves the total
                            // below masterExp. With masterExp 0, nothing is skipped here.
                            nonReferable++;
                        }
                        else if (UniqueComponent< gv >.Instance.My.Coin < ( long )global::System.Math.Ceiling( ( totalExp + monster.MaterialExperience ) / 2d ) )
                        {
                            // The cost uses the same rule as the selection screen: a totalExp of
                            // 300 plus 101 needs ceil(401/2) = 201 coins.
                            nonReferable++;
                        }
                        else
                        {
                            // 絞り込んでいく
                            foreach (Monster selectMonster in _monsterData.SelectMonsters)
                            {
                                // Monsters already chosen, including those added by earlier
                                // rounds, are skipped, so each round picks a different monster.
                                if (monster.Id == selectMonster.Id)
                                {
                                    materialExist = true;
                                    break;
                                }
                            }
                            if (materialExist)
                            {
                                nonReferable++;
                                materialExist = false;
                            }
                            else if (matchMonster == null)
                            {
                                matchMonster = monster;
                                nonReferable++;
                            }
                            else
                            {
                                // A monster with the base's element wins over other elements.
                                // Within a group, the higher MaterialExperience divided by Level
                                // (integer division) wins, so 300/3 = 100 beats 250/5 = 50.
                                if (monster.Element == _monsterData.SelectMonster.Element)
                                {
                                    if (matchMonster.MaterialExperience / matchMonster.Level < monster.MaterialExperience / monster.Level ||
                                        matchMonster.Element != _monsterData.SelectMonster.Element)
                                    {
                                        matchMonster = monster;
                                    }
                                }
                                else if (matchMonster.Element != _monsterData.SelectMonster.Element &&
                                    matchMonster.MaterialExperience / matchMonster.Level < monster.MaterialExperience / monster.Level)
                                {
                                    matchMonster = monster;
                                }

                                nonReferable++;
                            }
                        }
                    }
                }

                if (matchMonster != null)
                {
                    // The match feeds totalExp, so later rounds check coins and masterExp against
                    // the larger sum.
                    _monsterData.SelectMonsters.Add(matchMonster);
                    totalExp += matchMonster.MaterialExperience;
                    _monsterData.MonsterMatUpdateFlag = true;
                    _monsterData.PowerUpMatSelUpdateFlag = true;
                    _monsterData.EnterBtnUpdateFlag = true;
                    retryFlag = true;
                }
            }

            // retryFlag stays false only when every round found nothing.
            if( !retryFlag )
            {
                SceneMonsterBox tempScript = GameObject.Find( "MonsterBox" ).GetComponent< SceneMonsterBox >();
                tempScript.WarningDisp( true, "WarningRecommend" );
            }

            _monsterData.SetMaskDisp(false);
        }

		private long GetMonsterMasterExp( Monster monster )
		{
			// On the first LibraryIndex match, this returns the argument's NextExperience rather
			// than the illustrated entry's.
			foreach( Monster illustratedMonster in _monsterData.IllustratedMonsters )
			{
				if( illustratedMonster.LibraryIndex == monster.LibraryIndex )
				{
					return monster.NextExperience;
				}
			}
			return 0;
		}
	}
}
