using System;
using System.Collections.Generic;
using System.IO;
using Pluto.Model;
using Pluto.Network;
using UnityEngine;
using UnityLibs;
using Xunit;
using Object = UnityEngine.Object;

namespace Pluto.Tests
{
    // The client's requests against the game server's stand-in on this machine (NetworkConfig's "Local Sandbox").
    public class NetworkTests : KeepAliveListener.IEventListener
    {
        readonly List<object> _answers = new List<object>();

        public NetworkTests()
        {
            Placeholders.NewDevice();
        }

        // Sends the request and runs frames until a callback has come (the requests go over real HTTP).
        object Answer(Action request)
        {
            int count = _answers.Count;
            request();
            var deadline = DateTime.Now.AddSeconds(20);
            while (_answers.Count == count && DateTime.Now < deadline) PlayerLoop.RunFrame();
            Assert.True(_answers.Count > count, "no answer from the server");
            return _answers[_answers.Count - 1];
        }

        [Fact]
        public void ConnectingStoresLaunchLoginAndTheNewCharacter()
        {
            Director.Reboot();
            var scene = new GameObject("Scene").AddComponent<ConnectingScene>();
            var deadline = DateTime.Now.AddSeconds(20);
            do PlayerLoop.RunFrame(); while (!scene.IsConnected && !scene.HasServerError() && DateTime.Now < deadline);
            while (scene.IsConnecting && DateTime.Now < deadline) PlayerLoop.RunFrame();

            Assert.False(scene.HasServerError());
            Assert.NotEmpty(Director.GameData.LaunchData.AssetBundle);
            Assert.True(Director.GameData.LoginData.IsNewUser);
            Assert.True(Director.IsLoggedIn);
            Assert.Equal("怪物劇團", UniqueComponent<gv>.Instance.My.Name); // Strings.DEFAULT_USER_NAME, sent by create_character
            Assert.True(UniqueComponent<gv>.Instance.Config.KeepAliveInterval > 0);
            List<Monster> monsters = null;
            Database.Instance.getList<Monster>(r => monsters = r);
            Assert.NotEmpty(monsters);
            UpdateTime time = null;
            Database.Instance.get<UpdateTime>(r => time = r, new Column("name", "server_time"));
            Assert.NotNull(time);
            Object.DestroyImmediate(scene.gameObject);
        }

        [Fact]
        public void ARefusedRequestReachesTheFailedCallbackWithTheErrorCode()
        {
            UniqueComponent<gv>.Instance.SessionId = "not-a-session";
            Assert.Equal((int)ErrorCode.Error_Session_Time_Out, Answer(() => RequestHelper.keepAlive(this)));
        }

        void KeepAliveListener.IEventListener.onKeepAlive() { _answers.Add("alive"); }
        void KeepAliveListener.IEventListener.onKeepAliveFailed(int errorCode) { _answers.Add(errorCode); }
    }
}
