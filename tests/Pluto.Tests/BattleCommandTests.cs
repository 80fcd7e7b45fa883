using System;
using System.Collections.Generic;
using System.Linq;
using Pluto.Engine;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Pluto.Tests
{
    // A battle unit's sequences, as their prefabs hold them (an object with PLSeqCtrl, its steps as children carrying
    // the commands, the fields the stage data sets), played by the unit under the player loop.
    public class BattleCommandTests : IDisposable
    {
        /// <summary>
        /// Every object a test builds, destroyed in Dispose. Spawned copies are not in it; Dispose
        /// finds those instead.
        /// </summary>
        readonly List<GameObject> _made = new List<GameObject>();

        public BattleCommandTests() { Placeholders.NewDevice(); }

        /// <summary>
        /// Keys (0,0) and (1,1), each with a slope of 1, make a straight line. A step's progress is
        /// therefore the share of its frames that has run: 15 of 30 gives 0.5.
        /// </summary>
        static AnimationCurve Linear { get { return new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f)); } }

        GameObject Sequence(string name)
        {
            var seq = new GameObject(name);
            seq.AddComponent<PLSeqCtrl>();
            seq.SetActive(false);
            _made.Add(seq);
            return seq;
        }

        // A step of the sequence (or of a layer or loop in it), starting at its frame, with its fields set.
        static T Step<T>(GameObject parent, int runFrame, params object[] fields) where T : PLCmdBase
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.parent = parent.transform;
            // Fields come as name, value pairs. An odd count throws at the missing value.
            T command = Placeholders.Set(go.AddComponent<T>(), "_runFrame", runFrame);
            for (int i = 0; i < fields.Length; i += 2) Placeholders.Set(command, (string)fields[i], fields[i + 1]);
            return command;
        }

        // A unit as its prefab holds it: a body, its image under Offset, its hit box (Collision, from which it makes
        // its solid Shape), its sight; its sequences and spawn aliases by name. Live unless it is a prefab.
        PLBtlUnit Unit(string name, PLObject.UnitGroups group, Vector3 position, bool live, params GameObject[] sequences)
        {
            var go = new GameObject(name);
            // Built inactive so the unit wakes only once its parts, group and sequences are in
            // place.
            go.SetActive(false);
            go.transform.position = position;
            go.AddComponent<Rigidbody2D>();
            var offset = Placeholders.Add(go, "Offset");
            Placeholders.Add(offset, "Image", typeof(SpriteRenderer));
            Placeholders.Add<BoxCollider2D>(go, "Collision").isTrigger = true;
            Placeholders.Add(go, "Shape");
            Placeholders.Add(go, "Sight", typeof(PLSight));
            var unit = go.AddComponent<PLBtlUnit>();
            unit.UnitGroup = group;
            // Each sequence is keyed by its object's name, the name a branch or a request uses.
            foreach (var s in sequences) unit.SeqList.GetList().Add(new PLObjSeqPair(s.name, s));
            if (live) go.SetActive(true);
            _made.Add(go);
            return unit;
        }

        GameObject Field(Vector3 center, Vector2 size)
        {
            var go = new GameObject("Field") { layer = GameHelper.FieldLayer };
            go.transform.position = center;
            go.AddComponent<BoxCollider2D>().size = size;
            _made.Add(go);
            return go;
        }

        static PLBtlUnit[] Spawned()
        {
            // Only units made by a spawn step count. Neither the spawning unit nor an enemy does.
            return ((PLBtlUnit[])Object.FindObjectsOfType(typeof(PLBtlUnit))).Where(u => u.IsSpawn).ToArray();
        }

        public void Dispose()
        {
            // Spawned copies are in no list, so every unit in the scene goes first, then what the
            // test made.
            foreach (PLBtlUnit unit in (PLBtlUnit[])Object.FindObjectsOfType(typeof(PLBtlUnit))) Object.DestroyImmediate(unit.gameObject);
            foreach (GameObject go in _made) Object.DestroyImmediate(go);
        }

        [Fact]
        public void UnitSequenceMovesTweensSpawnsAndKills()
        {
            var enter = Sequence("Enter");
            var bullet = Unit("Bullet", PLObject.UnitGroups.Party, Vector3.zero, false, enter);
            var idle = Sequence("Idle");
            Step<PLCmdMoveTo>(idle, 0, "_lifeFrame", 30, "_destination", new Vector2(3f, 0f), "_curve", Linear);
            Step<PLCmdTween>(idle, 0, "_attachNode", "Offset", "_isS", true, "_s1", new Vector3(2f, 2f, 2f), "_lifeFrame", 60, "_curve", Linear);
            Step<PLCmdSpawn>(idle, 10, "_aliasName", "Bullet");
            // Kill at frame 90. The runs below add up to 15 + 15 + 30 + 31 = 91 frames, one past
            // it.
            Step<PLCmdKill>(idle, 90);
            var unit = Unit("Unit", PLObject.UnitGroups.Party, Vector3.zero, false, idle);
            // The alias is added while the unit is still asleep, before the next line wakes it.
            unit.Aliases.GetList().Add(new PLObjAliasPair("Bullet", bullet.gameObject));
            unit.gameObject.SetActive(true);
            Transform offset = unit.OffsetObject.transform;

            PlayerLoop.RunFrames(15);
            // A move of 3 over 30 frames: 15 frames in, 1.5.
            Assert.Equal(1.5f, unit.transform.position.x, 2);
            // Scale from 1 to 2 over 60 frames: 15 frames in, 1 + 15/60 = 1.25.
            Assert.Equal(1.25f, offset.localScale.x, 2);
            PLBtlUnit spawned = Assert.Single(Spawned());
            // Frame 10 of the 30-frame move, so the Offset stood at 3 × 10/30 = 1.
            Assert.Equal(1.0f, spawned.transform.position.x, 1); // made where the Offset stood at frame 10
            Assert.Equal("Enter", spawned.RequestSeq.Name); // played when the battle ticks its spawns
            Assert.True(spawned.Exists);

            PlayerLoop.RunFrames(15);
            Assert.Equal(new Vector3(3f, 0f, 0f), unit.transform.position);
            PlayerLoop.RunFrames(30);
            // Frame 60, the tween's end, so the full scale of 2.
            Assert.Equal(2f, offset.localScale.y, 3);
            Assert.True(unit.gameObject.activeSelf);
            PlayerLoop.RunFrames(31);
            Assert.False(unit.Exists);
            Assert.False(unit.gameObject.activeSelf);
        }

        // A loop rewinds its steps at the end of each block: as many rounds as its count, or for ever with none.
        [Fact]
        public void LoopRepeatsItsStepsForItsCountOrForEver()
        {
            // A count of 3 stops after 3 blocks. A count of 0 never stops: 100 frames hold five
            // 20-frame blocks, spawning at frames 5, 25, 45, 65 and 85.
            foreach (var (count, rounds) in new[] { (3, 3), (0, 5) })
            {
                var enter = Sequence("Enter");
                var bullet = Unit("Bullet", PLObject.UnitGroups.Party, Vector3.zero, false, enter);
                var idle = Sequence("Idle");
                var loop = Step<PLCmdLoop>(idle, 0, "_blockFrame", 20, "_loopCount", count);
                Step<PLCmdSpawn>(loop.gameObject, 5, "_aliasName", "Bullet", "_attachNode", "");
                var unit = Unit("Unit", PLObject.UnitGroups.Party, Vector3.zero, false, idle);
                unit.Aliases.GetList().Add(new PLObjAliasPair("Bullet", bullet.gameObject));
                unit.gameObject.SetActive(true);

                PlayerLoop.RunFrames(100);
                Assert.Equal(rounds, Spawned().Length);
                // Dispose does not empty the list, so it is cleared here before the next round
                // builds again.
                Dispose();
                _made.Clear();
            }
        }

        // A contact step watches what the unit touches: an enemy before the field, only the sides it checks, only
        // for its frames. An enemy branch to a layer wakes that layer and puts the step's own to sleep; a field
        // branch to a sequence asks for it and slows the unit by the force ratio.
        [Fact]
        public void ContactBranchesOnWhatTheUnitTouches()
        {
            (PLBtlUnit unit, PLCmdLayer watch, PLCmdLayer hit) Touching(bool enemy, Vector3? field, int fieldFrame = 0, int lifeFrame = 0)
            {
                var idle = Sequence("Idle");
                var watch = Step<PLCmdLayer>(idle, 0, "_isSleep", false);
                watch.name = "Watch";
                Step<PLCmdContact>(watch.gameObject, 0, "_enemyCheck", true, "_fieldCheck", true, "_sideCheck", true, "_tailCheck", true,
                    "_enemyBranch", "Hit", "_fieldBranch", "Land", "_forceRatio", 50f, "_lifeFrame", lifeFrame);
                Step<PLCmdLayer>(idle, 0).name = "Hit";
                var unit = Unit("Unit", PLObject.UnitGroups.Party, Vector3.zero, true, idle, Sequence("Land"));
                // Falling at 4, so that halving by the force ratio shows as -2.
                unit.rigidbody2D.velocity = new Vector2(0f, -4f);
                // At the unit's side, one across. The field, 10 wide and 1 high, comes later.
                if (enemy) Unit("Enemy", PLObject.UnitGroups.Enemy, new Vector3(1f, 0f, 0f), true);
                // With a fieldFrame, the field appears only after that many frames have run.
                PlayerLoop.RunFrames(fieldFrame);
                if (field.HasValue) Field(field.Value, new Vector2(10f, 1f));
                PlayerLoop.RunFrames(10);
                Transform played = unit.transform.Find("Idle");
                // The steps read are those under the unit's own Idle, not the sequence built here.
                // The result is null when no Idle is found.
                return (unit, played?.Find("Watch").GetComponent<PLCmdLayer>(), played?.Find("Hit").GetComponent<PLCmdLayer>());
            }

            // An enemy at the side and the ground below: the enemy's branch, a layer.
            var both = Touching(true, new Vector3(0f, -1f, 0f));
            Assert.False(both.hit.IsSleep);
            Assert.True(both.watch.IsSleep);
            Assert.Equal("Idle", both.unit.CurrentSeq);
            Dispose();

            // Landing on the field: its branch, a sequence, the fall slowed by half.
            var landing = Touching(false, new Vector3(0f, -1f, 0f));
            Assert.Equal("Land", landing.unit.CurrentSeq);
            // -4 slowed by a ratio of 50, halved to -2.
            Assert.Equal(-2f, landing.unit.rigidbody2D.velocity.y, 3);
            Dispose();

            // The field overhead touches the head, which the step does not check.
            var head = Touching(false, new Vector3(0f, 1f, 0f));
            Assert.Equal("Idle", head.unit.CurrentSeq);
            Dispose();

            // The ground reached after the step's 10 frames.
            var late = Touching(false, new Vector3(0f, -1f, 0f), fieldFrame: 20, lifeFrame: 10);
            // The field appears at frame 20, past the step's 10 frames.
            Assert.Equal("Idle", late.unit.CurrentSeq);
        }

        // A raycast step looks along its angle (turned with the unit) for its length: an enemy on the way stops it;
        // the field reached asks for its branch and slows the unit by the force ratio.
        [Fact]
        public void RaycastBranchesOnTheFieldUnlessAnEnemyStandsBefore()
        {
            (string seq, float speed) Casting(Vector3 wall, bool enemy = false, bool flipped = false)
            {
                Field(wall, new Vector2(1f, 10f));
                var idle = Sequence("Idle");
                // Cast from frame 2, 5 long, along +x unless the unit is flipped.
                Step<PLCmdRaycast>(idle, 2, "_length", 5f, "_branch", "Bounce", "_forceRatio", 50f);
                var unit = Unit("Unit", PLObject.UnitGroups.Party, Vector3.zero, false, idle, Sequence("Bounce"));
                unit.IsFlipped = flipped;
                unit.gameObject.SetActive(true);
                // Moving at 4 along x, so the ratio of 50 leaves 2.
                unit.rigidbody2D.velocity = new Vector2(4f, 0f);
                if (enemy) Unit("Enemy", PLObject.UnitGroups.Enemy, new Vector3(2f, 0f, 0f), true);
                PlayerLoop.RunFrames(10);
                var seen = (unit.CurrentSeq, unit.rigidbody2D.velocity.x);
                // Everything goes before the next call builds its own field and unit.
                Dispose();
                return seen;
            }

            // A wall 1 wide, centred at 4, has its face at 3.5, within the ray's 5.
            Assert.Equal(("Bounce", 2f), Casting(new Vector3(4f, 0f, 0f)));
            // The enemy at 2 stands before the wall.
            Assert.Equal("Idle", Casting(new Vector3(4f, 0f, 0f), enemy: true).seq);
            // The wall's face at 7.5 lies past the ray's 5.
            Assert.Equal("Idle", Casting(new Vector3(8f, 0f, 0f)).seq);
            // Flipped, the ray looks towards -x. It misses the wall at +4 and meets the one at -4.
            Assert.Equal("Idle", Casting(new Vector3(4f, 0f, 0f), flipped: true).seq);
            Assert.Equal("Bounce", Casting(new Vector3(-4f, 0f, 0f), flipped: true).seq);
        }
    }
}
