/*
 * Runs the title-movie scene as a small state machine. Start pushes a menu state that at once
 * swaps itself for the movie state. The movie state shows the movie object, waits until another
 * component writes root_id, then loads either the title menu or the home menu and pulls itself.
 * root_id is the only hand-off between the movie player and this scene, and NONE means no choice
 * has been made yet. The screen is kept awake during the movie and set back to the system setting
 * just before a level load. Errors take two calls: SetErrorCode stores a code and
 * SetErrorCodeDialog shows it later.
 */
using Dalledex.Movie;
using Pluto.Network;
using Dalledex;

namespace Dalledex.Movie {
public class SceneTitleMovie: ScenePlutoBase {

    //--------------------
    //define
    public enum SCENE_MODE {
        FadeIn,
        MainLoop,
        FadeOut,
    }

    public enum TitleMenu_ROOT_ID {
        Title_ROOT,
        Title_MOVIE,
        Title_HOME,
        Title_TITLE,
        NONE,
    }

    //--------------------
    //field
    UnityEngine.GameObject _titlermenu_root;
    UnityEngine.GameObject _titlemenu_movie;

    int _title_next_root_id;    //次にどこのROOTに行くか

    public UIRoot _uiRoot;  //リサイズに使う

    ErrorCode _severErrorCode;    //サーバエラーを保存しておく

    //-------------------
    //OverrideAwake
    protected override void Awake() {
        if( _uiRoot != null ) {
            _uiRoot.fitHeight = true;
            _uiRoot.manualHeight = Director.UIHeight;
        }

        // Both objects are looked up by name and hidden here, so the movie object does nothing
        // until phase 0 of StateTitleMovie_ activates it.
        _titlermenu_root = UnityEngine.GameObject.Find( "TitleMenuRoot" );
        _titlemenu_movie = UnityEngine.GameObject.Find( "TitleMenuMovie" );
        _titlermenu_root.SetActive(false);
        _titlemenu_movie.SetActive(false);
        // Starting at NONE keeps phase 1 of StateTitleMovie_ waiting until some other code writes
        // a destination.
        _title_next_root_id = (int)TitleMenu_ROOT_ID.NONE;
    }

    //-------------------
    //OverrideStart
    protected override void Start() {
        //スリープモード解除
        UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;

        if( _uiRoot != null ) {
            _uiRoot.fitHeight = true;
            _uiRoot.manualHeight = Director.UIHeight;
        }
        State.Push( StateTitleMenu_ );
    }

    //-------------------
    //OverrideUpdate
    protected override void Update() {
        base.Update();
    }

    //-------------------
    //property
    public int root_id {
        get{
            return this._title_next_root_id;
        }
        set{
            if( this._title_next_root_id != value ) {
                this._title_next_root_id = value;
            }
        }
    }

    //引数のエラーを保存して、ダイアログを出す
    public void SetErrorCode(ErrorCode code){
        _severErrorCode = code;
    }
    /// <summary>
    /// Call this after SetErrorCode; otherwise it shows whatever code was stored last, or the
    /// field's default. It resets the current phase to 0 and shows the stored code through the
    /// connection-error state.
    /// </summary>
    public void SetErrorCodeDialog() {
        State.Phase = 0;
        SetServerError(_severErrorCode);
        State.Push(StateConnectionError);
    }
    /// <summary>
    /// True when no dialog exists, or when the dialog has any result other than None.
    /// </summary>
    public bool GetDialogEnd() {
        if( _dialog == null ) { return true; }
        if( _dialog.Result != DialogCommon.Results.None ) {
            return true;
        }
        return false;
    }


    //--------------------
    //State----
    //ステートタイトルメニュー
    StateStack.Result StateTitleMenu_() {
        StateStack.Result result = StateStack.Result.Yield;
        State.Swap(StateTitleMovie_);
        return result;
    }
    //ステートタイトルムービー
    StateStack.Result StateTitleMovie_() {
        StateStack.Result result = StateStack.Result.Yield;
        // Phase 0 shows the movie, phase 1 polls root_id each frame, and any later phase acts once
        // on the chosen id.
        if(_stateStack.Phase == 0) {
            _titlemenu_movie.SetActive(true);   //ムービー再生
            _stateStack.Phase++;
        }else if(_stateStack.Phase == 1){
            if( root_id != (int)TitleMenu_ROOT_ID.NONE ) {
                _stateStack.Phase++;
            } 
        }else{
            _titlemenu_movie.SetActive(false);
            // Only Title_TITLE and Title_HOME load a level and pull this state. Title_ROOT and
            // Title_MOVIE skip the switch and only reach the reset below.
            switch( root_id ) {
            case ((int)TitleMenu_ROOT_ID.Title_TITLE):
                UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.SystemSetting;
                Director.LoadLevel( "TitleMenu", 0.5f, true );
                GameHelper.Log( "TitleMenu" );
                _stateStack.Pull();
                break;
            case ((int)TitleMenu_ROOT_ID.Title_HOME):
                UnityEngine.Screen.sleepTimeout = UnityEngine.SleepTimeout.SystemSetting;
                Director.TransitionBase.LoadLevel("HomeMenu", 0.5f, 1.0f, true);
                _stateStack.Pull();
                break;
      
            }
            result = StateStack.Result.Continue;
            // The reset means a later return to phase 1 waits for a fresh choice instead of
            // reusing this one.
            root_id = (int)TitleMenu_ROOT_ID.NONE;
      
        }

        return result;
    }
    



};

}
