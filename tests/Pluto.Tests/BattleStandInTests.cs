using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Pluto.Tests
{
    // What the battle rests on in the engine's stand-in and the SpriteStudio stand-in.
    public class BattleStandInTests
    {
        public class Holder : MonoBehaviour
        {
            [SerializeField] private GameObject _child = null;
            [SerializeField] private List<int> _numbers = new List<int>();
            private int _notSerialized = 7;
            public GameObject Outside;

            public GameObject Child { get { return _child; } set { _child = value; } }
            public List<int> Numbers { get { return _numbers; } }
            public int NotSerialized { get { return _notSerialized; } set { _notSerialized = value; } }
        }

        // A copy gets the serialized fields; references inside the copied hierarchy point at the copies,
        // references outside stay, lists are copied, other fields start anew.
        [Fact]
        public void InstantiateCopiesSerializedFieldsAndPointsInsideReferencesAtTheCopies()
        {
            var outside = new GameObject("Outside");
            var root = new GameObject("Root");
            var child = new GameObject("Child");
            child.transform.parent = root.transform;
            child.transform.localPosition = new Vector3(1f, 2f, 3f);
            var holder = root.AddComponent<Holder>();
            holder.Child = child;
            holder.Outside = outside;
            holder.Numbers.Add(5);
            holder.NotSerialized = 99;

            var copy = (GameObject)UnityEngine.Object.Instantiate(root);
            var copied = copy.GetComponent<Holder>();

            Assert.Equal("Root(Clone)", copy.name);
            Assert.NotSame(child, copied.Child);
            Assert.Same(copy.transform.FindChild("Child").gameObject, copied.Child);
            Assert.Equal(new Vector3(1f, 2f, 3f), copied.Child.transform.localPosition);
            Assert.Same(outside, copied.Outside);
            Assert.NotSame(holder.Numbers, copied.Numbers);
            Assert.Equal(new List<int> { 5 }, copied.Numbers);
            Assert.Equal(7, copied.NotSerialized);
        }

        [Fact]
        public void DestroyRemovesTheObjectAndItsChildrenAtTheEndOfTheFrame()
        {
            var root = new GameObject("Doomed");
            var child = new GameObject("DoomedChild");
            child.transform.parent = root.transform;
            var error = new StringWriter();
            TextWriter old = Console.Error;
            Console.SetError(error);
            try
            {
                UnityEngine.Object.Destroy(root);
                Assert.True(root);
                PlayerLoop.RunFrame();
            }
            finally
            {
                Console.SetError(old);
            }
            Assert.False(root);
            Assert.False(child);
            Assert.Equal(string.Empty, error.ToString());
        }

        [Fact]
        public void ForcesChangeTheVelocityOfABody()
        {
            var body = new GameObject("Ball").AddComponent<Rigidbody2D>();
            body.mass = 0.5f;
            body.AddForce(new Vector2(1f, 2f), ForceMode2D.Impulse);
            Assert.Equal(new Vector2(2f, 4f), body.velocity);
            body.AddForce(new Vector2(50f, 0f), ForceMode2D.Force);
            Assert.Equal(new Vector2(4f, 4f), body.velocity);
            body.isKinematic = true;
            body.AddForce(new Vector2(1f, 1f), ForceMode2D.Impulse);
            Assert.Equal(new Vector2(4f, 4f), body.velocity);
            Assert.False(Physics2D.Raycast(Vector2.zero, -Vector2.up, float.PositiveInfinity, 1));
        }

        [Fact]
        public void RotationsAndCurvesFollowUnitysMaths()
        {
            var t = new GameObject("Turned").transform;
            t.localEulerAngles = new Vector3(0f, 0f, 30f);
            Assert.Equal(30f, t.localEulerAngles.z, 3);
            t.localEulerAngles = new Vector3(0f, 0f, -90f);
            Assert.Equal(270f, t.eulerAngles.z, 3);
            Assert.Equal(90f, Vector3.Angle(Vector3.up, new Vector3(1f, 0f, 0f)), 3);

            var curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            Assert.Equal(0f, curve.Evaluate(-1f));
            Assert.Equal(0.5f, curve.Evaluate(0.5f), 3);
            Assert.Equal(1f, curve.Evaluate(2f));
            Assert.Equal(0f, new AnimationCurve().Evaluate(0.5f));

            var box = new Bounds(Vector3.zero, new Vector3(2f, 2f, 0f));
            box.Encapsulate(new Bounds(new Vector3(3f, 0f, 0f), Vector3.zero));
            Assert.Equal(new Vector3(1f, 0f, 0f), box.center);
            Assert.True(box.Intersects(new Bounds(new Vector3(3f, 1f, 0f), Vector3.one)));
        }

        // A one-shot SpriteStudio effect plays its times, then the effect is gone; a sojourning one stays and reports.
        [Fact]
        public void OneShotEffectsGoAfterTheirPlaysAndSojourningOnesStay()
        {
            var prefab = new GameObject("SEF_test");
            var parts = prefab.AddComponent<Script_SpriteStudio_PartsRoot>();
            parts.FrameNoEnd = 5;

            OneShotSSA once = OneShotSSA.Factory(prefab);
            once.PlayTimes = 2;
            Assert.NotNull(once.SSRoot);
            Assert.NotNull(once.SSView);
            PlayerLoop.RunFrames(8);
            Assert.True(once);
            PlayerLoop.RunFrames(8);
            Assert.False(once);

            bool played = false, stopped = false;
            OneShotSSA late = OneShotSSA.Factory(prefab);
            late.DelayTime = 0.05f;
            late.PlayCallback = () => { played = true; };
            late.StopFrame = 3;
            late.StopCallback = () => { stopped = true; };
            PlayerLoop.RunFrames(3);
            Assert.False(played);
            Assert.Equal(0, late.SSRoot.FrameNoNow);
            PlayerLoop.RunFrames(6);
            Assert.True(played);
            Assert.True(stopped);
            Assert.Equal(3, late.SSRoot.FrameNoNow);
            PlayerLoop.RunFrames(5);
            Assert.True(late);
            late.ApplyReplaySSA(1);
            PlayerLoop.RunFrames(5);
            Assert.False(late);

            bool exited = false;
            SojournSSA stay = SojournSSA.Factory(prefab);
            stay.ExitCallback = () => { exited = true; return false; };
            PlayerLoop.RunFrames(10);
            Assert.True(exited);
            Assert.True(stay);
        }

        // The digits show the value from the right, leading zeros hidden.
        [Fact]
        public void SimpleNumberShowsItsValueWithDigits()
        {
            var digitPrefab = new GameObject("Digit");
            digitPrefab.AddComponent<SpriteRenderer>();
            digitPrefab.AddComponent<SimpleDigit>();
            var number = new GameObject("Number").AddComponent<SimpleNumber>();
            typeof(SimpleNumber).GetField("_digitPrefab", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(number, digitPrefab);
            number.Digits = 3;
            number.Value = 42;
            PlayerLoop.RunFrame();

            var digits = number.GetComponentsInChildren<SimpleDigit>(true);
            Assert.Equal(3, digits.Length);
            Assert.Equal(2, digits[0].Number);
            Assert.Equal(4, digits[1].Number);
            Assert.True(digits[1].IsVisible);
            Assert.False(digits[2].IsVisible);
            Assert.True(digits[0].transform.localPosition.x > digits[1].transform.localPosition.x);
        }
    }
}
