/*
 * Drives the boot scene. Awake resets the message box table and makes the UI root fit
 * Director.UIHeight. Start plays the theme music and pushes states chosen by
 * Director.RebootReason, along with half-second real-time waits. Update holds back the base update
 * until analytics is ready and logs the app-init event once. A normal boot pushes the title
 * transition and a device ID check; update, account lock and maintenance boots show a web page or
 * a dialog instead.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pluto.Menu
{
    // Start by going to the Title screen.
    public class SceneBoot : ScenePlutoBase
    {
        [SerializeField]
        private UIRoot _uiRoot;

        [SerializeField]
        private BootWebView _webView;

        private bool _analyticsInited;

        protected override void Awake()
        {
            base.Awake();

            // Reset Message box table.
            var models = new List<UnityLibs.IModel>();
            models.Add(new Model.MessageBox());

            Network.RequestHelper.resetTable(models);

            _analyticsInited = false;
            var analytics = AnalyticsManager.Instance;

            if (_uiRoot != null)
            {
                _uiRoot.fitHeight = true;
                _uiRoot.manualHeight = Director.UIHeight;
            }
        }

        protected override void Start()
        {
            base.Start();

            Director.MusicManager.SetThemeBGM();
            Director.MusicManager.Play("bgm_theme");

            // Each error reboot pushes its state and a wait, and one more wait is pushed after the
            // switch in every case. The None case pushes the title transition first and the
            // permission check after it; unknown reasons push only the title transition.
            switch (Director.RebootReason)
            {
                case Director.RebootReasons.None:
                    State.Push(StateToTitle_);
                    State.Push(StateCheckPermission_);
                    break;
                case Director.RebootReasons.AppUpdate:
                    State.Push(StateAppUpdate_);
                    PushStateWaitForRealSeconds(0.5f);
                    break;
                case Director.RebootReasons.AccountLock:
                    State.Push(StateAccountLock_);
                    PushStateWaitForRealSeconds(0.5f);
                    break;
                case Director.RebootReasons.Maintenance:
                    State.Push(StateMaintenance_);
                    PushStateWaitForRealSeconds(0.5f);
                    break;
                default:
                    State.Push(StateToTitle_);
                    break;
            }

            PushStateWaitForRealSeconds(0.5f);
        }

        protected override void Update()
        {
            // Until analytics reports it is initialized, base.Update is skipped on every frame.
            if (!AnalyticsManager.Instance.IsInited())
            {
                return;
            }
            if (!_analyticsInited)
            {
                // The flag makes INIT_APP log only on the first ready frame.
                _analyticsInited = true;
                AnalyticsManager.LogEvent(AnalyticsManager.INIT_APP);
            }

            base.Update();
        }

        private StateStack.Result StateToTitle_()
        {
            var result = StateStack.Result.Yield;

            // LoadLevel is called only on this state's first run; after that the state just
            // yields.
            if (State.Begin)
            {
                Director.LoadLevel("TitleMenu", Director.TransitionModes.Transparent);
            }

            return result;
        }

        private StateStack.Result StateAppUpdate_()
        {
            var result = StateStack.Result.Yield;

            // Only called once on start.
            if (State.Begin)
            {
                Director.TransitionBase.WakeUpFlag = true;

                // A new version must be downloaded before using the app, so this is an error case.
                GameHelper.Error("Needs application update!");

                Director.MusicManager.Play("bgm_theme");

                // Show WebView for AppUpdate.
                _webView.Show(BootWebView.WebPages.AppUpdate);
                // No later branch leaves this state, so the boot stays on the update page.
                return result;
            }

            return result;
        }

        private StateStack.Result StateAccountLock_()
        {
            var result = StateStack.Result.Yield;

            // Only called once on start.
            if (State.Begin)
            {
                Director.TransitionBase.WakeUpFlag = true;

                // Without a dialog, the state logs an error, removes itself and returns Continue
                // instead of Yield.
                if (_dialog == null)
                {
                    GameHelper.Error("Missing dialog in StateConnectionError.");
                    State.Pull();

                    return StateStack.Result.Continue;
                }

                // Account is locked
                GameHelper.Error("Accout lock!");

                Director.MusicManager.Play("bgm_theme");

                // The server error code is shown as eight zero-padded digits; for example, 1234
                // becomes 00001234.
                _dialog.SetMessageArgs(new string[] { string.Format("{0:D8}", (int)ServerError) });
                _dialog.Id = "ErrorAccountLock";
                _dialog.YesBtnDisp = false;
                _dialog.NoBtnDisp = false;
                // Show dialog window.
                State.Swap(StateDialog);
            }

            return result;
        }

        private StateStack.Result StateMaintenance_()
        {
            var result = StateStack.Result.Yield;

            // Only called once on start.
            if (State.Begin)
            {
                Director.TransitionBase.WakeUpFlag = true;

                GameHelper.Error("Maintenance!");

                Director.MusicManager.Play("bgm_theme");

                // Show WebView for maintenance.
                _webView.Show(BootWebView.WebPages.Maintenance);
                return result;
            }

            // After the first run, phase 0 waits until the maintenance page is no longer visible,
            // then phase 1 waits for a tap before swapping to the title transition.
            if (State.Phase == 0)
            {
                if(!_webView.IsVisible)
                {
                    State.Phase = 1;
                }
            }
            else if (State.Phase == 1)
            {
                if(IsMouseDown)
                {
                    State.Swap(StateToTitle_);
                }
            }

            return result;
        }

        private StateStack.Result StateCheckPermission_()
        {
            const string kErrorDeviceId = "cd9e459ea708a948d5c2f5a6ca8838cf";

            StateStack.Result result = StateStack.Result.Yield;
            if (State.Begin)
            {
                // A device whose UID equals the fixed constant goes to phase 1 and gets a
                // boot-fail dialog with both buttons hidden; any other device goes to phase 2,
                // which removes this state.
                if (kErrorDeviceId == SystemInfo.GetDeviceUID())
                {
                    State.Phase = 1;
                }
                else
                {
                    State.Phase = 2;
                }
            }

            if(State.Phase == 1)
            {
                _dialog.SetCustomTitleAndMessage(Strings.BOOT_FAIL_TITLE, Strings.INVALID_DEVICE_ID_MESSAGE);
                _dialog.MessageYPivot = -18.0f;
                _dialog.NoBtnDisp = false;
                _dialog.YesBtnDisp = false;
                State.Push(StateDialog);
            }
            else if(State.Phase == 2)
            {
                State.Pull();
            }

            return result;
        }
    }
}
