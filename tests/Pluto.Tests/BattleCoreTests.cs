using Pluto.Battle;
using Pluto.Engine;
using UnityEngine;
using Xunit;

namespace Pluto.Tests
{
    // The battle core under the stand-in's player loop: a unit plays its sequences from its list and takes damage.
    public class BattleCoreTests
    {
        static GameObject SequencePrefab(string name)
        {
            var prefab = new GameObject(name + "Prefab");
            prefab.SetActive(false);
            prefab.AddComponent<PLSeqCtrl>();
            var layer = new GameObject("LayerNormal");
            layer.transform.parent = prefab.transform;
            layer.AddComponent<PLCmdLayer>();
            return prefab;
        }

        [Fact]
        public void AStandaloneUnitPlaysIdleAndTakesDamageUntilDefeated()
        {
            var source = new GameObject("Monster");
            source.SetActive(false);
            source.AddComponent<Rigidbody2D>();
            var sourceUnit = source.AddComponent<PLBtlUnit>();
            sourceUnit.SeqList.GetList().Add(new PLObjSeqPair(PLObjUnit.SkillIdle, SequencePrefab("Idle")));
            sourceUnit.SeqList.GetList().Add(new PLObjSeqPair(PLBtlUnit.SkillDamage, SequencePrefab("Damage")));

            var go = (GameObject)Object.Instantiate(source);
            go.SetActive(true);
            var unit = go.GetComponent<PLBtlUnit>();
            unit.HpBase = 100;
            unit.Hp = 100;
            PlayerLoop.RunFrames(2);

            Assert.True(unit.Exists);
            PLSeqCtrl idle = go.transform.FindChild(PLObjUnit.SkillIdle).GetComponent<PLSeqCtrl>();
            Assert.Same(unit, idle.Owner);
            Assert.Equal(PLObjUnit.SkillIdle, unit.CurrentSeq);

            Assert.False(unit.ApplyDamage(30, false));
            Assert.Equal(70, unit.Hp);
            Assert.Equal(PLBtlUnit.SkillDamage, unit.RequestSeq.Name);
            PlayerLoop.RunFrames(2);
            Assert.Equal(PLBtlUnit.SkillDamage, unit.CurrentSeq);

            Assert.True(unit.ApplyDamage(500, true));
            Assert.Equal(0, unit.Hp);
            Assert.True(unit.IsDefeated);
        }

        // Elements 1 to 3 go round (2 beats 1, 3 beats 2, 1 beats 3); the others do not mix with them.
        [Fact]
        public void ElementsGiveTheAffinityOfAnAttack()
        {
            var first = new GameObject("First").AddComponent<PLBtlUnit>();
            var second = new GameObject("Second").AddComponent<PLBtlUnit>();
            var fourth = new GameObject("Fourth").AddComponent<PLBtlUnit>();
            first.Element = 1;
            second.Element = 2;
            fourth.Element = 4;
            Assert.Equal(1, BattleUtils.GetAttributeAffinity(first, second));
            Assert.Equal(-1, BattleUtils.GetAttributeAffinity(second, first));
            Assert.Equal(0, BattleUtils.GetAttributeAffinity(fourth, first));
            Assert.Equal(1.5f, BattleUtils.GetAttributeMagnification(first, second));
            Assert.Equal(PLObject.UnitGroups.Enemy, PLObject.ConvertUnitGroups(
                Unit(PLObject.UnitGroups.Party), Unit(PLObject.UnitGroups.Enemy)));
        }

        static PLObjUnit Unit(PLObject.UnitGroups group)
        {
            var unit = new GameObject("Unit").AddComponent<PLObjUnit>();
            unit.UnitGroup = group;
            return unit;
        }
    }
}
