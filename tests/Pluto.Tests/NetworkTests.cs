using System;
using System.Collections.Generic;
using System.IO;
using Pluto.Model;
using Pluto.Network;
using UnityEngine;
using UnityLibs;
using Xunit;

namespace Pluto.Tests
{
    // The client's requests against the game server's stand-in on this machine (NetworkConfig's "Local Sandbox").
    public class NetworkTests : LaunchListener.IEventListener, LoginListener.IEventListener,
        CreateCharacterListener.IEventListener, KeepAliveListener.IEventListener
    {
        readonly List<object> _answers = new List<object>();

        public NetworkTests()
        {
            PlutoServer.Server.Start();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "pluto-tests-" + Guid.NewGuid().ToString("N"));
            NetworkConfig.changeServer("Local Sandbox");
        }

        // Runs frames until a callback has come (the requests go over real HTTP).
        object Answer()
        {
            int count = _answers.Count;
            var deadline = DateTime.Now.AddSeconds(20);
            while (_answers.Count == count && DateTime.Now < deadline) PlayerLoop.RunFrame();
            Assert.True(_answers.Count > count, "no answer from the server");
            return _answers[_answers.Count - 1];
        }

        [Fact]
        public void LaunchLoginAndCreateCharacterStoreTheServersAnswers()
        {
            RequestHelper.launch(this);
            var launch = Assert.IsType<LaunchResponse>(Answer());
            Assert.NotEmpty(launch.AssetBundle);

            RequestHelper.login(this);
            var login = Assert.IsType<LoginResponse>(Answer());
            Assert.True(login.IsNewUser);
            Assert.False(string.IsNullOrEmpty(UniqueComponent<gv>.Instance.SessionId));
            Assert.True(UniqueComponent<gv>.Instance.Config.KeepAliveInterval > 0);

            RequestHelper.createCharacter(this, "Tester");
            Assert.IsType<CreateCharacterResponse>(Answer());
            Assert.Equal("Tester", UniqueComponent<gv>.Instance.My.Name);
            List<Monster> monsters = null;
            Database.Instance.getList<Monster>(r => monsters = r);
            Assert.NotEmpty(monsters);
            UpdateTime time = null;
            Database.Instance.get<UpdateTime>(r => time = r, new Column("name", "server_time"));
            Assert.NotNull(time);
        }

        [Fact]
        public void ARefusedRequestReachesTheFailedCallbackWithTheErrorCode()
        {
            UniqueComponent<gv>.Instance.SessionId = "not-a-session";
            RequestHelper.keepAlive(this);
            Assert.Equal((int)ErrorCode.Error_Session_Time_Out, Answer());
        }

        void LaunchListener.IEventListener.OnLaunch(LaunchResponse response) { _answers.Add(response); }
        void LaunchListener.IEventListener.OnLaunchFailed(int errorCode) { _answers.Add(errorCode); }
        void LoginListener.IEventListener.OnLogin(LoginResponse response) { _answers.Add(response); }
        void LoginListener.IEventListener.OnLoginFailed(int errorCode) { _answers.Add(errorCode); }
        void CreateCharacterListener.IEventListener.OnCreateCharacter(CreateCharacterResponse response) { _answers.Add(response); }
        void CreateCharacterListener.IEventListener.OnCreateCharacterFailed(int errorCode) { _answers.Add(errorCode); }
        void KeepAliveListener.IEventListener.onKeepAlive() { _answers.Add("alive"); }
        void KeepAliveListener.IEventListener.onKeepAliveFailed(int errorCode) { _answers.Add(errorCode); }
    }
}
