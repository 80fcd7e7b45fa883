/*
 * Plays the gacha reveal effect after a draw, driven by a per-frame state machine. SetStart
 * records the drawn monster and starts a coroutine that loads the "ui_gatsha" asset bundle. On
 * success the coroutine sets the Init state, and Update then builds three SpriteStudio layers
 * (near, a rarity-dependent box, far) and runs a sound timeline against an overall timer. That
 * timer leads to a one-second end wait, which a tap can cut short, and then to NextWait. NextWait
 * destroys the layers, optionally shows the fade object and deactivates this GameObject. A load
 * failure or OnClickDirectSkip jumps straight to NextWait without the fade.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Menu{
	/// <summary>
	/// The _timeLineId and _seTimeId fields advance two independent timelines in the same Update
	/// call, each counting down its own delay field.
	/// </summary>
	public class ShakeGachaEffect : MonoBehaviour {
		/// <summary>
		/// ガチャエフェクトの時間軸制御
		/// </summary>
		
		public enum DrawGatshaTimeLine
		{
			LoadAssets,
			LoadAssetsFail,
			Init,
			End,
			EndLoop,
			NextWait,
			None,
		};

		/// <summary>
		/// The values without a prefix form one sound chain, entered by InitCheck at Start. The Pre
		/// values form a longer chain that uses the _timeLineDrum* durations instead of the
		/// _timeLineOther* ones.
		/// </summary>
		public enum DrawGatshaSeTimeLine
		{
			Start,
			Drumroll1,
			Drumroll2,
			Drumroll21,
			Drumroll22,
			Open,

			PreStart,
			PreDrumroll1,
			PreDrumroll2,
			PreDrumroll21,
			PreDrumroll22,
			PreDrumroll31,
			PreDrumroll32,
			PreOpen,
			None,
		};
		
		/// <summary>
		/// Total length in seconds of the effect, from InitCheck until EndCheck stops the
		/// animations and moves to EndLoop.
		/// </summary>
		private float _timeLineOtherEnd = 7.3333f;
		private float _timeLineDrum1 = 0.5f * 3;
		private float _timeLineDrum2 = 0.5f;
		private float _timeLineDrum21 = 0.5f * 1.6f;
		private float _timeLineDrum22 = 0.5f;
		private float _timeLineDrum31 = 0.5f * 3;
		private float _timeLineDrum32 = 0.1f * 2;
		private float _timeLineOpen = 0.5f * 2;
		
		/// <summary>
		/// Seconds from the start sound until the first drumroll. With the Other durations the
		/// sound events land at 2.8 s, 4.1 s, 4.6 s, 5.8 s and 6.4 s (box open), all before the
		/// 7.3333 s end.
		/// </summary>
		private float _timeLineOtherStart = 0.5f * 5.6f;
		private float _timeLineOtherDrum1 = 0.5f * 2.6f;
		private float _timeLineOtherDrum2 = 0.5f;
		private float _timeLineOtherDrum21 = 0.5f * 2.4f;
		private float _timeLineOtherDrum22 = 0.5f * 1.2f;
		private float _timeLineOtherOpen = 0.5f * 2;
		
		/// <summary>
		/// Length of the EndLoop wait, which a tap can end early.
		/// </summary>
		private float _timeLineEndWait = 1.0f;

		// se ファイル名
		private string _seGachaStart = "se_gacha_start"; 
		private string _seGachaBoxopen = "se_gacha_boxopen"; 
		private string _seGachaDrumroll1 = "se_gacha_drumroll_1"; 
		private string _seGachaDrumroll2 = "se_gacha_drumroll_2"; 

		private GameObject _nearObj = null;	
		private GameObject _boxObj = null;	
		private GameObject _farObj = null;	

		private SojournSSA _nearSSA = null;	
		private SojournSSA _boxSSA = null;	
		private SojournSSA _farSSA = null;	
		
		/// <summary>
		/// The view and parts-root references are taken from each SojournSSA. The views set
		/// draw-queue offsets, and the parts roots stop the animations at the end.
		/// </summary>
		private Script_SpriteStudio_DrawManagerView _nearDMV = null;
		private Script_SpriteStudio_DrawManagerView _boxDMV = null;
		private Script_SpriteStudio_DrawManagerView _farDMV = null;
		
		private Script_SpriteStudio_PartsRoot _nearSSPR = null;
		private Script_SpriteStudio_PartsRoot _boxSSPR = null;
		private Script_SpriteStudio_PartsRoot _farSSPR = null;

		// ドラムロールの AudioSource
		private AudioSource _drumAudioSource = null;
		
		private DrawGatshaTimeLine    _timeLineId = DrawGatshaTimeLine.None;
		private DrawGatshaSeTimeLine  _seTimeId = DrawGatshaSeTimeLine.None;
		
		/// <summary>
		/// _delayTime is reused: first it counts down _timeLineOtherEnd in End, then
		/// _timeLineEndWait in EndLoop.
		/// </summary>
		private float _delayTime = 0;
		private float _delaySeTime = 0;

		private Monster _getMonster = null;
		private bool _isSkip = false;
		private WWW _www = null;

		public GameObject _fadeObj;		// フェード用素材

		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
			// LoadAssets and None have no case, so nothing happens while the bundle is loading or
			// once the effect has finished.
			switch (_timeLineId) {
			case DrawGatshaTimeLine.LoadAssetsFail:
					OnClickDirectSkip();
					break;
				case DrawGatshaTimeLine.Init:
					InitCheck ();
					break;
				case DrawGatshaTimeLine.End:
					EndCheck ();
					break;
				case DrawGatshaTimeLine.EndLoop:
					EndLoop ();
					break;
				case DrawGatshaTimeLine.NextWait:
					NextWaitCheck ();
					break;
			}
		}
		void onDestroy()
		{
			releaseWWW(true);
		}
		/// <summary>
		/// エフェクト開始
		/// </summary>
		/// <param name="monster">獲得モンスター</param>
		public void SetStart(Monster monster)
		{
			// The GameObject is activated first so that StartCoroutine and Update can run on it.
			this.gameObject.SetActive(true);
			
			_getMonster = monster;
			// The skip flag is cleared so that a skip from an earlier run does not suppress this
			// run's fade.
			_isSkip = false;
			StartCoroutine(LoadAssets());
		}

		/// <summary>
		/// Lets outside code end the effect. On the next Update, NextWaitCheck tears everything
		/// down whatever state it was in.
		/// </summary>
		public void SetNextWait()
		{
			_timeLineId = DrawGatshaTimeLine.NextWait;
		}

		/// <summary>
		/// 読み込んだデータの解放
		/// </summary>
		private void releaseWWW(bool unloadAllLoadedObjects = false)
		{
			// Can be called when nothing is loaded. The argument is passed to AssetBundle.Unload,
			// where true also unloads objects already loaded from the bundle.
			if(_www != null) {
				if (_www.assetBundle != null) {
					_www.assetBundle.Unload(unloadAllLoadedObjects);
				}
				_www.Dispose();
			}
			_www = null;	
		}

		/// <summary>
		/// データ読み込みのコルーチン
		/// </summary>
		private IEnumerator LoadAssets()
		{
			// Any bundle left from a previous run is dropped before a new request replaces _www.
			releaseWWW(true);
			// コルーチンの開始 時刻
			float startTime = Time.realtimeSinceStartup;

			string path;
			string url;
			List<GameData.AssetInfo> result = Director.GameData.CollectAssetInfoWithStrings(new string[] { "ui_gatsha" });
			
			// Only the first matching asset info is used. Its Path and Version pick the bundle,
			// and its State records the outcome.
			GameData.AssetInfo info = result[0];
			url = string.Empty;
			// In local-file mode the bundle is read from the android asset-bundles folder beside
			// the working directory. Otherwise it goes through Unity's versioned cache,
			// downloading only when this version isn't cached.
			if (ResourceCache.loadLocalFiles)
			{
				string currentDir = System.IO.Directory.GetCurrentDirectory();
				path = info.Path.ToLower();
				// 「file:///」から始まるパス指定
				url = "file:///" + Path.GetFullPath(currentDir + "/../asset-bundles/android/" + path);
				_www = new WWW(url);
			}
			else
			{
				path = info.Path.ToLower();
				url = Director.RelativeToAssetBundlePath(path);
				_www = WWW.LoadFromCacheOrDownload(url, info.Version);
			}

			// データ読み込みが完了するまで待機
			while (!_www.isDone)
			{
				// タイムアウトしてたらエラー
				float pastTime = Time.realtimeSinceStartup - startTime;
				// The timeout uses real time, so it is not affected by Time.timeScale. On a
				// timeout or error the state becomes LoadAssetsFail, and Update then routes it
				// through OnClickDirectSkip.
				if (pastTime >= Director.TimeOutSeconds)
				{
					info.State = GameData.AssetInfo.Status.Error;
					GameHelper.Error(url + " timed out\n");
					releaseWWW(true);
					_timeLineId = DrawGatshaTimeLine.LoadAssetsFail;
					yield break;
				}
				
				yield return null;
			}
			
			// エラーが無かったらちゃんと読み込めてる
			if (_www.error != null)
			{
				info.State = GameData.AssetInfo.Status.Error;
				GameHelper.Error(url + " error.\n" + _www.error);
				releaseWWW(true);
				_timeLineId = DrawGatshaTimeLine.LoadAssetsFail;
				yield break;
			}
			
			info.State = GameData.AssetInfo.Status.Done;
			
			float loadTime = Time.realtimeSinceStartup - startTime;
			
			GameHelper.LogWithColor("Asset bundle load done..." + url + "\ntime " + loadTime, "#FFFF00");

			// Init is handled by Update on a later frame, not inside this coroutine.
			_timeLineId = DrawGatshaTimeLine.Init;
		}

		/// <summary>
		/// データ読み込み後の初期化の処理
		/// </summary>
		private void InitCheck()
		{

			// The rarity picks the box variant: 5 or more gives 4, 4 gives 3, 3 gives 2, anything
			// lower gives 1. For example, rarity 4 loads "SEF_gacha_other_middle_03".
			int lv = 1;
			if (_getMonster.Rarity >= 5) {
				lv = 4;
			}
			else if (_getMonster.Rarity >= 4) {
				lv = 3;
			}
			else if (_getMonster.Rarity >= 3) {
				lv = 2;
			}

			// Each layer is instantiated, wrapped by SojournSSA.Factory and scaled to 0.01. Then
			// the instantiated object is destroyed at once, and only the SojournSSA is kept and
			// destroyed later in NextWaitCheck.
			GameObject nearEffect = _www.assetBundle.Load("SEF_gacha_other_near") as GameObject;
			if(nearEffect != null){
				_nearObj = GameObject.Instantiate(nearEffect) as GameObject;
				_nearObj.name = nearEffect.name;
				_nearSSA = SojournSSA.Factory(_nearObj, null, true);
				if(_nearSSA != null)
				{
					_nearSSA.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
					_nearSSPR = _nearSSA.SSRoot;
					_nearDMV = _nearSSA.SSView;
					// The draw offsets 20, 10 and 1 stack the layers with near highest, then box,
					// then far.
					_nearDMV.OffsetDrawQueue = 20;
				}
				if (_nearObj != null)
				{
					UnityEngine.Object.DestroyImmediate(_nearObj, true);
					_nearObj = null;
				}
			}

			// If a layer's prefab fails to load, that layer is skipped. Later code null-checks
			// each layer's references.
			GameObject boxEffect = _www.assetBundle.Load("SEF_gacha_other_middle_0" + lv.ToString()) as GameObject;
			if(boxEffect != null){
				_boxObj = GameObject.Instantiate(boxEffect) as GameObject;
				_boxObj.name = boxEffect.name;
				_boxSSA = SojournSSA.Factory(_boxObj, null, true);
				if(_boxSSA != null)
				{
					_boxSSA.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
					_boxSSPR = _boxSSA.SSRoot;
					_boxDMV = _boxSSA.SSView;
					_boxDMV.OffsetDrawQueue = 10;
				}
				if (_boxObj != null)
				{
					UnityEngine.Object.DestroyImmediate(_boxObj, true);
					_boxObj = null;
				}
			}

			GameObject farEffect = _www.assetBundle.Load("SEF_gacha_other_far") as GameObject;
			if(farEffect != null){
				_farObj = GameObject.Instantiate(farEffect) as GameObject;
				_farObj.name = farEffect.name;
				_farSSA = SojournSSA.Factory(_farObj, null, true);
				if(_farSSA != null)
				{
					_farSSA.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
					_farSSPR = _farSSA.SSRoot;
					_farDMV = _farSSA.SSView;
					_farDMV.OffsetDrawQueue = 1;
				}
				if (_farObj != null)
				{
					UnityEngine.Object.DestroyImmediate(_farObj, true);
					_farObj = null;
				}
			}
			
			// The sound timeline and the overall timer both start now, alongside the start sound.
			_delaySeTime = _timeLineOtherStart;
			_seTimeId = DrawGatshaSeTimeLine.Start;
			
			_delayTime = _timeLineOtherEnd;

			Director.SoundManager.Play(_seGachaStart, 1.0f, 1.0f);

			_timeLineId = DrawGatshaTimeLine.End;
			
			// 不要になったデータは開放する
			releaseWWW();
		}

		/// <summary>
		/// 演出中の時系列処理
		/// </summary>
		private void EndCheck()
		{
			// Once the chain reaches None, this delay keeps falling, but no case matches, so
			// nothing more plays.
			_delaySeTime -= Director.DeltaTime;
			if (_delaySeTime <= 0.0f)
			{
				switch (_seTimeId) {
					case DrawGatshaSeTimeLine.Start:
						_seTimeId = DrawGatshaSeTimeLine.Drumroll1;
						_delaySeTime = _timeLineOtherDrum1;
						// While a drumroll source plays, the music is lowered to half volume. The
						// next step removes the source and restores full volume.
						Director.MusicManager.Volume = 0.5f;
						_drumAudioSource = Director.SoundManager.AppendSource(_seGachaDrumroll1, false, 1.0f);
						break;
					case DrawGatshaSeTimeLine.Drumroll1:
						_seTimeId = DrawGatshaSeTimeLine.Drumroll2;
						_delaySeTime = _timeLineOtherDrum2;
						DrumAudioSourceStop();
						Director.MusicManager.Volume = 1.0f;
						Director.SoundManager.Play(_seGachaDrumroll2, 1.0f, 1.0f);
						break;
					case DrawGatshaSeTimeLine.Drumroll2:
						_seTimeId = DrawGatshaSeTimeLine.Drumroll21;
						_delaySeTime = _timeLineOtherDrum21;
						Director.MusicManager.Volume = 0.5f;
						_drumAudioSource = Director.SoundManager.AppendSource(_seGachaDrumroll1, false, 1.0f);
						break;
					// This step does not stop the drum, so the drumroll 1 sound started at
					// Drumroll2 keeps playing through Drumroll21 and Drumroll22, about 1.8 s in
					// total.
					case DrawGatshaSeTimeLine.Drumroll21:
						_seTimeId = DrawGatshaSeTimeLine.Drumroll22;
						_delaySeTime = _timeLineOtherDrum22;
						break;
					case DrawGatshaSeTimeLine.Drumroll22:
						DrumAudioSourceStop();
						_seTimeId = DrawGatshaSeTimeLine.Open;
						_delaySeTime = _timeLineOtherOpen;
						Director.SoundManager.Play(_seGachaBoxopen, 1.0f, 1.0f);
						break;
					// Both chains end here. With the Other durations, Open would end at 7.4 s,
					// after the 7.3333 s end timer, so EndCheck has usually stopped running by
					// then.
					case DrawGatshaSeTimeLine.Open:
					case DrawGatshaSeTimeLine.PreOpen:
						_seTimeId = DrawGatshaSeTimeLine.None;
						break;
					case DrawGatshaSeTimeLine.PreStart:
						_seTimeId = DrawGatshaSeTimeLine.PreDrumroll1;
						_delaySeTime = _timeLineDrum1;
						Director.MusicManager.Volume = 0.5f;
						_drumAudioSource = Director.SoundManager.AppendSource(_seGachaDrumroll1, false, 1.0f);
						break;
					case DrawGatshaSeTimeLine.PreDrumroll1:
						_seTimeId = DrawGatshaSeTimeLine.PreDrumroll2;
						_delaySeTime = _timeLineDrum2;
						DrumAudioSourceStop();
						Director.MusicManager.Volume = 1.0f;
						Director.SoundManager.Play(_seGachaDrumroll2, 1.0f, 1.0f);
						break;
					case DrawGatshaSeTimeLine.PreDrumroll2:
						_seTimeId = DrawGatshaSeTimeLine.PreDrumroll21;
						_delaySeTime = _timeLineDrum21;
						Director.MusicManager.Volume = 0.5f;
						_drumAudioSource = Director.SoundManager.AppendSource(_seGachaDrumroll1, false, 1.0f);
						break;
					case DrawGatshaSeTimeLine.PreDrumroll21:
						DrumAudioSourceStop();
						_seTimeId = DrawGatshaSeTimeLine.PreDrumroll22;
						_delaySeTime = _timeLineDrum22;
						Director.MusicManager.Volume = 1.0f;
						Director.SoundManager.Play(_seGachaDrumroll2, 1.0f, 1.0f);
						break;
					case DrawGatshaSeTimeLine.PreDrumroll22:
						_seTimeId = DrawGatshaSeTimeLine.PreDrumroll31;
						_delaySeTime = _timeLineDrum31;
						Director.MusicManager.Volume = 0.5f;
						_drumAudioSource = Director.SoundManager.AppendSource(_seGachaDrumroll1, false, 1.0f);
						break;
					case DrawGatshaSeTimeLine.PreDrumroll31:
						_seTimeId = DrawGatshaSeTimeLine.PreDrumroll32;
						_delaySeTime = _timeLineDrum32;
						break;
					case DrawGatshaSeTimeLine.PreDrumroll32:
						DrumAudioSourceStop();
						Director.MusicManager.Volume = 1.0f;
						_seTimeId = DrawGatshaSeTimeLine.PreOpen;
						_delaySeTime = _timeLineOpen;
						Director.SoundManager.Play(_seGachaBoxopen, 1.0f, 1.0f);
						break;
				}
			}

			// The overall timer runs separately from the sound chain. When it expires it resets
			// the music volume and stops all three animations.
			_delayTime -= Director.DeltaTime;
			if (_delayTime <= 0.0f)
			{
				// 終わりのループ時系列へ
				Director.MusicManager.Volume = 1.0f;
				_timeLineId = DrawGatshaTimeLine.EndLoop;
				_delayTime = _timeLineEndWait;
				if(_nearSSPR != null){
					_nearSSPR.AnimationStop();
				}
				if(_farSSPR != null){
					_farSSPR.AnimationStop();
				}
				if(_boxSSPR != null){
					_boxSSPR.AnimationStop();
				}

			}
		}

		/// <summary>
		/// Safe to call repeatedly, because the reference is cleared after the source is removed.
		/// </summary>
		private void DrumAudioSourceStop()
		{
			if (_drumAudioSource != null) {
				Director.SoundManager.RemoveSource(_drumAudioSource);
				_drumAudioSource = null;
			}
		}		

		/// <summary>
		/// 終わりループ
		/// </summary>
		private void EndLoop()
		{
			// After the one-second wait the effect ends on its own, just as a tap would end it.
			_delayTime -= Director.DeltaTime;
			if (_delayTime <= 0.0f)
			{
				_timeLineId = DrawGatshaTimeLine.NextWait;
			}
		}

		/// <summary>
		/// 画面（エフェクト部分）をタップを検知
		/// </summary>
		void OnPress(bool isDown)
		{
			// Only press-down events count, and only during EndLoop, so taps during loading or the
			// main effect are ignored.
			if (!isDown) return;
			if (_timeLineId != DrawGatshaTimeLine.EndLoop) return;

			_timeLineId = DrawGatshaTimeLine.NextWait;
		}
		
		/// <summary>
		/// エフェクトを破棄して終了する
		/// </summary>
		private void NextWaitCheck()
		{

			// Each layer is null-checked, because a failed load or a missing prefab leaves it
			// null.
			if ((_nearSSA != null)) {
				UnityEngine.Object.DestroyImmediate(_nearSSA.gameObject, true);
				_nearSSA = null;
			}
			if ((_farSSA != null)) {
				UnityEngine.Object.DestroyImmediate(_farSSA.gameObject, true);
				_farSSA = null;
			}
			if ((_boxSSA != null)) {
				UnityEngine.Object.DestroyImmediate(_boxSSA.gameObject, true);
				_boxSSA = null;
			}
			
			// Setting the state to None first means this teardown runs only once.
			_timeLineId = DrawGatshaTimeLine.None;

			// The fade is shown at full alpha only when the effect ended normally. A skip or load
			// failure leaves the fade object alone.
			if (!_isSkip) {
				// フェードさせる
				UISprite shade = _fadeObj.transform.FindChild ("shade").gameObject.GetComponent<UISprite> ();
				var c = shade.color;
				c.a = 1.0f;
				shade.color = c;
				_fadeObj.SetActive (true);
			}
			
			this.gameObject.SetActive(false);

			// Asks Unity to free assets that nothing references any more.
			Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// 演出をスキップ
		/// </summary>
		public void OnClickDirectSkip()
		{
			// Can be called in any state. It stops the drumroll and restores the music at once,
			// and NextWaitCheck destroys the layers on the next Update.
			_isSkip = true;
			DrumAudioSourceStop();
			Director.MusicManager.Volume = 1.0f;

			_timeLineId = DrawGatshaTimeLine.NextWait;
		}
	}
}
