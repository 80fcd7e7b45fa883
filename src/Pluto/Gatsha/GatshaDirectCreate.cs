/*
 * Plays the gacha draw presentation: it loads the "ui_gatsha" asset bundle, builds three layered
 * SpriteStudio animations (near, box, far) chosen by the draw id and the best rarity drawn, times
 * sound effects against them, then hands control back to the scene for the monster list. SetStart
 * starts the LoadAssets coroutine, and Update then drives a state machine through _timeLineId,
 * normally Init → End → EndLoop → NextWait → None. While in End, EndCheck runs two countdowns:
 * _delaySeTime steps the sound timeline in _seTimeId, and _delayTime ends the animation. A load
 * failure, a press during EndLoop or OnClickDirectSkip jumps to NextWait, which tears down the
 * layers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pluto.Model;

namespace Pluto.Gatsha
{
	public class GatshaDirectCreate : MonoBehaviour
	{
		/// <summary>
		/// Main states polled by Update. None, the initial value, and LoadAssets have no case
		/// there, so nothing runs per frame in them; the LoadAssets coroutine itself moves the
		/// state to Init or LoadAssetsFail.
		/// </summary>
		public enum DrawGatshaTimeLine
		{
			LoadAssets = 0,
			LoadAssetsFail,
			Init,
			End,
			EndLoop,
			NextWait,
			None,
		};
		/// <summary>
		/// Sound steps for EndCheck. The unprefixed values serve the draw ids 1, 2, 71 and 72, and
		/// the Pre values serve every other id. Each case sets the next id and its wait, and None
		/// matches no case, so the sequence stops there.
		/// </summary>
		public enum DrawGatshaSeTimeLine
		{
			Start = 0,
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
			None
		};
		/// <summary>
		/// Each of these holds an instantiated prefab only until SojournSSA.Factory has run on it;
		/// it is then destroyed and nulled, so afterwards only the SojournSSA fields refer to what
		/// is shown, until NextWaitCheck destroys their game objects.
		/// </summary>
		GameObject _nearObj;
		GameObject _boxObj;
		GameObject _farObj;
		SojournSSA _nearSSA;
		SojournSSA _boxSSA;
		SojournSSA _farSSA;

		/// <summary>
		/// Draw managers of the three layers; InitCheck gives them queue offsets 20 (near), 10
		/// (box) and 1 (far) to order them against each other.
		/// </summary>
		Script_SpriteStudio_DrawManagerView _nearDMV;
		Script_SpriteStudio_DrawManagerView _boxDMV;
		Script_SpriteStudio_DrawManagerView _farDMV;

		/// <summary>
		/// Part roots, kept so EndCheck can stop all three animations when _delayTime runs out; all
		/// three must be set by then.
		/// </summary>
		Script_SpriteStudio_PartsRoot _nearSSPR;
		Script_SpriteStudio_PartsRoot _boxSSPR;
		Script_SpriteStudio_PartsRoot _farSSPR;

		/// <summary>
		/// Looping drum roll source from AppendSource; DrumAudioSourceStop removes it and nulls the
		/// field.
		/// </summary>
		AudioSource _drumAudioSource;

		/// <summary>
		/// Durations in seconds. Premium trace, counted from init: start 2.8, drum 1.5 (4.3), 0.5
		/// (4.8), 0.8 (5.6), 0.5 (6.1), 1.5 (7.6), 0.2, so the box-open sound plays at about 7.8 s,
		/// just before _timeLineEnd at 8.6666. Each step resets its wait rather than carrying the
		/// frame overshoot, so real times run a little later.
		/// </summary>
		float _timeLineEnd = 8.6666f;
		float _timeLineOtherEnd = 7.3333f;
		float _timeLineStart = 2.8f;
		float _timeLineDrum1 = 1.5f;
		float _timeLineDrum2 = 0.5f;
		float _timeLineDrum21 = 0.8f;
		float _timeLineDrum22 = 0.5f;
		float _timeLineDrum31 = 1.5f;
		float _timeLineDrum32 = 0.2f;
		float _timeLineOpen = 1.0f;
		float _timeLineOtherStart = 2.8f;
		/// <summary>
		/// Timings for the draw-id path: 2.8, then 1.3 (4.1), 0.5 (4.6), 1.2 (5.8), 0.6, so the
		/// box-open sound plays at about 6.4 s, before _timeLineOtherEnd at 7.3333.
		/// </summary>
		float _timeLineOtherDrum1 = 1.3f;
		float _timeLineOtherDrum2 = 0.5f;
		float _timeLineOtherDrum21 = 1.2f;
		float _timeLineOtherDrum22 = 0.6f;
		float _timeLineOtherOpen = 1.0f;
		/// <summary>
		/// _delayTime is reused: first as the length of End, then as the EndLoop hold.
		/// </summary>
		float _delayTime = 0f;
		float _delaySeTime = 0f;
		/// <summary>
		/// Hold after the animations stop before moving on by itself; a press in OnPress cuts it
		/// short.
		/// </summary>
		float _timeLineEndWait = 1.0f;

		string _seGachaStart = "se_gacha_start";
		string _seGachaBoxopen = "se_gacha_boxopen";
		string _seGachaDrumroll1 = "se_gacha_drumroll_1";
		string _seGachaDrumroll2 = "se_gacha_drumroll_2";
		DrawGatshaTimeLine _timeLineId = DrawGatshaTimeLine.None;
		DrawGatshaSeTimeLine _seTimeId = DrawGatshaSeTimeLine.None;

		GatshaData _gatshaData;
		/// <summary>
		/// Kept from LoadAssets to InitCheck because InitCheck loads its prefabs from this bundle.
		/// </summary>
		WWW _www;
		/// <summary>
		/// Set from outside; it needs a child named "shade" with a UISprite, which NextWaitCheck
		/// makes fully opaque.
		/// </summary>
		public GameObject _fadeObj;

		void Awake()
		{
			// Requires an object named "GatshaData" with a GatshaData component in the scene;
			// without one the GetComponent call throws.
			_gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();
		}

		void Update()
		{
			// LoadAssetsFail calls OnClickDirectSkip, which moves to NextWait with SkipFlag set,
			// so the next frame tears down without the fade.
			switch (_timeLineId) {
			case DrawGatshaTimeLine.LoadAssetsFail:
				OnClickDirectSkip();			// 引き分け演出中止
				break;
			case DrawGatshaTimeLine.Init:
				InitCheck();		// 表示初期化
				break;
			case DrawGatshaTimeLine.End:
				EndCheck();			// 演出終了
				break;
			case DrawGatshaTimeLine.EndLoop:
				EndLoop();			// 演出終了長尺
				break;
			case DrawGatshaTimeLine.NextWait:
				NextWaitCheck();	// 次演出
				break;
			}
		}
		void OnDestroy()
		{
			// Passing true also unloads objects already loaded from the bundle.
			releaseWWW(true);
		}

		/// <summary>
		/// SkipFlag is reset first so that a skip from an earlier draw does not suppress this
		/// draw's fade.
		/// </summary>
		public void SetStart()
		{
			_gatshaData.SkipFlag = false;
			StartCoroutine(LoadAssets());
		}
		/// <summary>
		/// Unload(false) leaves assets already loaded from the bundle alive for the objects that
		/// use them, while true unloads them too. With no download held it only sets _www to null,
		/// so it can be called at any time.
		/// </summary>
		void releaseWWW(bool unloadAllLoadedObjects = false)
		{
			if(_www != null){
				if(_www.assetBundle != null){
					_www.assetBundle.Unload(unloadAllLoadedObjects);
				}
				_www.Dispose();
			}
			_www = null;
		}

		IEnumerator LoadAssets()
		{
			// Releases any earlier download and its bundle before starting another.
			releaseWWW(true);
			float startTime = Time.realtimeSinceStartup;
			List<GameData.AssetInfo> assetInfos = Director.GameData.CollectAssetInfoWithStrings(new string[]{ "ui_gatsha"});
			// Only the first entry is used, so the lookup must return at least one.
			GameData.AssetInfo info = assetInfos[0];
			string url = string.Empty;
			string path = info.Path.ToLower();
			
			// ダウンロード
			if(ResourceCache.loadLocalFiles){
				string dir = System.IO.Directory.GetCurrentDirectory();
				url = "file:///" + System.IO.Path.GetFullPath(dir + "/../asset-bundles/android/" + path);
				_www = new WWW(url);
			}else{
				url = Director.RelativeToAssetBundlePath(path);
				// Otherwise the bundle comes from the cache or is downloaded, keyed by
				// info.Version.
				_www = WWW.LoadFromCacheOrDownload(url, info.Version);
			}

			// Polled once per frame; realtimeSinceStartup measures the timeout in real time,
			// unaffected by Time.timeScale.
			while (!_www.isDone) {
				float pastTime = Time.realtimeSinceStartup - startTime;
				// 時間切れ
				if (pastTime >= Director.TimeOutSeconds) {
					// On timeout the asset is marked Error, logged and released, and the state set
					// to LoadAssetsFail so Update skips to the end.
					info.State = GameData.AssetInfo.Status.Error;
					GameHelper.Error(url + " timed out\n");
					releaseWWW(true);
					_timeLineId = DrawGatshaTimeLine.LoadAssetsFail;
					yield break;
				}
				yield return null;
			}
			if (_www.error != null) {
				info.State = GameData.AssetInfo.Status.Error;
				GameHelper.Error(url + " error.\n" + _www.error);
				releaseWWW(true);
				_timeLineId = DrawGatshaTimeLine.LoadAssetsFail;
				yield break;
			}

			// Success: the next Update runs InitCheck, which still needs _www's bundle.
			info.State = GameData.AssetInfo.Status.Done;
			float loadTime = Time.realtimeSinceStartup - startTime;
			GameHelper.LogWithColor("Asset bundle load done..." + url + "\ntime " + loadTime, "#FFFF00");
			
			_timeLineId = DrawGatshaTimeLine.Init;
		}
		/// <summary>
		/// Chooses the animation set by draw id, works out starUpper from the rarities drawn,
		/// builds the three layers, sets both timers and the first sound step, plays the start
		/// sound and moves to End.
		/// </summary>
		void InitCheck()
		{
			// Picks the box prefab suffix; with no monsters it stays 1, giving "_01".
			int starUpper = 1;
			const long Drywood1 = 1;				// 木箱1
			const long Drywood2 = 2;				// 木箱2
			const long Meisai1 = 71;				// 引き分け
			const long Meisai2 = 72;				// 引き分け
			long id = _gatshaData.DrawGatshaId;


			///////////////////////////////////////////////////////////////////////////

			// パーツ構築
			//====================================================================
			// ★☆★☆★☆ 木箱1・木箱2, 引き分け演出 ★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆
			//====================================================================
			if( id == Drywood1 || id == Drywood2 ||
					id == Meisai1 || id == Meisai2 ){
				starUpper = 1;			// 星4以下は、レア演出なし・星3レア演出なし
				// A rarity of 5 or more gives 4 and stops the loop; otherwise the last 4 or 3 seen
				// decides. Rarities [3, 5] give 2 then 4, so "SEF_gacha_other_middle_04" loads;
				// [4, 3] end at 2.
				foreach (Pluto.Model.Monster _monster in _gatshaData.GatshaGetMonsters) {
					if(_monster.Rarity >= 5){		// ★5以上 
						starUpper = 4;
						break;	// 他のを見る必要無い
					} else if(_monster.Rarity == 4){		// ★4以上 
						starUpper = 3;		// 前回のためにあるのだから、なんでもいいけど、なんとなく３
					} else if(_monster.Rarity == 3){		// ★3以上 
						starUpper = 2;
					}
				}
				///////////////////////////////////////////////////////////////////////////
	
				// パーツ構築
				//====================================================================
				// ★☆★☆★☆ near ★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆
				//====================================================================
				{
					// 木箱start
					GameObject _prefabobj = _www.assetBundle.Load("SEF_gacha_other_near") as GameObject;
					if (_prefabobj != null) {
						// Each layer follows the same steps: instantiate, copy the prefab name,
						// wrap with SojournSSA.Factory, scale to 0.01 and cache its root and view.
						// If a prefab fails to load, that layer's fields keep their earlier
						// values.
						_nearObj = (GameObject)GameObject.Instantiate(_prefabobj);
						_nearObj.name = _prefabobj.name;
						
						_nearSSA = SojournSSA.Factory(_nearObj, null, true);
						if (_nearSSA != null) {
							_nearSSA.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
							_nearSSPR = _nearSSA.SSRoot;
							_nearDMV = _nearSSA.SSView;
							_nearDMV.OffsetDrawQueue = 20;	// 木箱始点　距離が近いものに配置する
						}
	
						if (_nearObj != null) {
							DestroyImmediate(_nearObj, true);
							_nearObj = null;
						}
					}
					//====================================================================
					// ★☆★☆★☆ box ★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆
					//====================================================================
					// 木箱
					_prefabobj = _www.assetBundle.Load("SEF_gacha_other_middle_0" + starUpper.ToString()) as GameObject;
					if (_prefabobj != null) {
						_boxObj = (GameObject)GameObject.Instantiate(_prefabobj);
						_boxObj.name = _prefabobj.name;
						
						_boxSSA = SojournSSA.Factory(_boxObj, null, true);
						if (_boxSSA != null) {
							_boxSSA.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
							_boxSSPR = _boxSSA.SSRoot;
							_boxDMV = _boxSSA.SSView;
							_boxDMV.OffsetDrawQueue = 10;		// 木箱背後
						}
	
						if (_boxObj != null) {
							DestroyImmediate(_boxObj, true);
							_boxObj = null;
						}
					}
					//====================================================================
					// ★☆★☆★☆ far ★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆
					//====================================================================
					// 木箱
					_prefabobj = _www.assetBundle.Load("SEF_gacha_other_far") as GameObject;
					if (_prefabobj != null) {
						_farObj = (GameObject)GameObject.Instantiate(_prefabobj);
						_farObj.name = _prefabobj.name;
						
						_farSSA = SojournSSA.Factory(_farObj, null, true);
						if (_farSSA != null) {
							_farSSA.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
							_farSSPR = _farSSA.SSRoot;
							_farDMV = _farSSA.SSView;
							_farDMV.OffsetDrawQueue = 1;		// 何も無したでSP画像
						}
	
						if (_farObj != null) {
							DestroyImmediate(_farObj, true);
							_farObj = null;
						}
					}
				}
				// The sound timeline starts from Start, so EndCheck follows the unprefixed steps.
				_delaySeTime = _timeLineOtherStart;		// 木箱演出前SEタイマー
				_seTimeId = DrawGatshaSeTimeLine.Start;
				_delayTime = _timeLineOtherEnd;			// 木箱演出後タイマー
			// フロント カテゴリ別
			} else {
				// Here rarity 3 and below leave starUpper alone, so it stays between 1 and 3; [4,
				// 2] gives 2, loading "SEF_gacha_premium_middle_02".
				foreach (Pluto.Model.Monster _monster in _gatshaData.GatshaGetMonsters) {
					if(_monster.Rarity >= 5){		// ★5以上 
						starUpper = 3;
						break;	// 他のを見る必要無い
					} else if(_monster.Rarity == 4){		// ★4以上 
						starUpper = 2;
					}
				}
				
				// パーツ構築
				//====================================================================
				// ★☆★☆★☆ near ★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆
				//====================================================================
				// プレミアム始点
				{
					GameObject _prefabobj = _www.assetBundle.Load("SEF_gacha_premium_near") as GameObject;
					if (_prefabobj != null) {
						_nearObj = (GameObject)GameObject.Instantiate(_prefabobj);
						_nearObj.name = _prefabobj.name;
						
						_nearSSA = SojournSSA.Factory(_nearObj, null, true);
						if (_nearSSA != null) {
							_nearSSA.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
							_nearSSPR = _nearSSA.SSRoot;
							_nearDMV = _nearSSA.SSView;
							_nearDMV.OffsetDrawQueue = 20;	// 木箱始点　距離が近いものに配置する
						}
	
						if (_nearObj != null) {
							DestroyImmediate(_nearObj, true);
							_nearObj = null;
						}
					}
				}
				//====================================================================
				// ★☆★☆★☆ box ★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆
				//====================================================================
				// プレミアム
				{
					var _prefabobj = _www.assetBundle.Load("SEF_gacha_premium_middle_0" + starUpper.ToString()) as GameObject;
					if (_prefabobj != null) {
						_boxObj = (GameObject)GameObject.Instantiate(_prefabobj);
						_boxObj.name = _prefabobj.name;
						
						_boxSSA = SojournSSA.Factory(_boxObj, null, true);
						if (_boxSSA != null) {
							_boxSSA.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
							_boxSSPR = _boxSSA.SSRoot;
							_boxDMV = _boxSSA.SSView;
							_boxDMV.OffsetDrawQueue = 10;	// 背後
						}
	
						if (_boxObj != null) {
							DestroyImmediate(_boxObj, true);
							_boxObj = null;
						}
					}
				}
				//====================================================================
				// ★☆★☆★☆ far ★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆
				//====================================================================
				// プレミアム
				{
					var _prefabobj = _www.assetBundle.Load("SEF_gacha_premium_far") as GameObject;
					if (_prefabobj != null) {
						_farObj = (GameObject)GameObject.Instantiate(_prefabobj);
						_farObj.name = _prefabobj.name;
						
						_farSSA = SojournSSA.Factory(_farObj, null, true);
						if (_farSSA != null) {
							_farSSA.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
							_farSSPR = _farSSA.SSRoot;
							_farDMV = _farSSA.SSView;
							_farDMV.OffsetDrawQueue = 1;	// SP木箱
						}
	
						if (_farObj != null) {
							DestroyImmediate(_farObj, true);
							_farObj = null;
						}
					}
				}
				// The premium path starts from PreStart, so EndCheck follows the Pre steps.
				_delaySeTime = _timeLineStart;		// プレミアム演出前SEタイマー
				_seTimeId = DrawGatshaSeTimeLine.PreStart;
				_delayTime = _timeLineEnd;			// プレミアム演出後タイマー
			}
			// The start sound plays at once; later sounds come from EndCheck as _delaySeTime runs
			// out.
			Director.SoundManager.Play(_seGachaStart, 1f, 1f);
			_timeLineId = DrawGatshaTimeLine.End;
			// false keeps the loaded assets the new layers draw from while freeing the bundle.
			releaseWWW(false);
		}
		void EndCheck()
		{
			// 演出中SE.
			_delaySeTime -= Director.DeltaTime;
			// At most one step advances per frame. While a looping drum roll plays, music volume
			// is 0.5, and it returns to 1.0 when the second drum roll or box-open sound plays.
			if(_delaySeTime <= 0){
				switch (_seTimeId) {
				case DrawGatshaSeTimeLine.Start:
					_seTimeId = DrawGatshaSeTimeLine.Drumroll1;
					_delaySeTime = _timeLineOtherDrum1;
					Director.MusicManager.Volume = 0.5f;			// ドラムロールが大きすぎるから、下げちゃおう
					_drumAudioSource = Director.SoundManager.AppendSource(_seGachaDrumroll1, false, 1.0f);
					break;
				case DrawGatshaSeTimeLine.Drumroll1:
					_seTimeId = DrawGatshaSeTimeLine.Drumroll2;
					_delaySeTime = _timeLineOtherDrum2;
					DrumAudioSourceStop();
					Director.MusicManager.Volume = 1.0f;
					Director.SoundManager.Play(_seGachaDrumroll2, 1f, 1f);
					break;
				case DrawGatshaSeTimeLine.Drumroll2:
					_seTimeId = DrawGatshaSeTimeLine.Drumroll21;
					_delaySeTime = _timeLineOtherDrum21;
					Director.MusicManager.Volume = 0.5f;			// ドラムロールが大きすぎるから、下げちゃおう
					_drumAudioSource = Director.SoundManager.AppendSource(_seGachaDrumroll1, false, 1.0f);
					break;
				case DrawGatshaSeTimeLine.Drumroll21:
					_seTimeId = DrawGatshaSeTimeLine.Drumroll22;
					_delaySeTime = _timeLineOtherDrum22;
					break;
				case DrawGatshaSeTimeLine.Drumroll22:
					DrumAudioSourceStop();
					_seTimeId = DrawGatshaSeTimeLine.Open;
					_delaySeTime = _timeLineOtherOpen;
					Director.SoundManager.Play(_seGachaBoxopen, 1f, 1f);
					break;
				case DrawGatshaSeTimeLine.Open:
				// After None no case matches, so _delaySeTime keeps falling with no further
				// effect.
				case DrawGatshaSeTimeLine.PreOpen:
					_seTimeId = DrawGatshaSeTimeLine.None;
					break;
				case DrawGatshaSeTimeLine.PreStart:
					_seTimeId = DrawGatshaSeTimeLine.PreDrumroll1;
					_delaySeTime = _timeLineDrum1;
					Director.MusicManager.Volume = 0.5f;			// ドラムロールが大きすぎるから、下げちゃおう
					_drumAudioSource = Director.SoundManager.AppendSource(_seGachaDrumroll1, false, 1.0f);
					break;
				case DrawGatshaSeTimeLine.PreDrumroll1:
					_seTimeId = DrawGatshaSeTimeLine.PreDrumroll2;
					_delaySeTime = _timeLineDrum2;
					DrumAudioSourceStop();
					Director.MusicManager.Volume = 1.0f;
					Director.SoundManager.Play(_seGachaDrumroll2, 1f, 1f);
					break;
				case DrawGatshaSeTimeLine.PreDrumroll2:
					_seTimeId = DrawGatshaSeTimeLine.PreDrumroll21;
					_delaySeTime = _timeLineDrum21;
					Director.MusicManager.Volume = 0.5f;			// ドラムロールが大きすぎるから、下げちゃおう
					_drumAudioSource = Director.SoundManager.AppendSource(_seGachaDrumroll1, false, 1.0f);
					break;
				case DrawGatshaSeTimeLine.PreDrumroll21:
					DrumAudioSourceStop();
					_seTimeId = DrawGatshaSeTimeLine.PreDrumroll22;
					_delaySeTime = _timeLineDrum22;
					Director.MusicManager.Volume = 1.0f;
					Director.SoundManager.Play(_seGachaDrumroll2, 1f, 1f);
					break;
				case DrawGatshaSeTimeLine.PreDrumroll22:
					_seTimeId = DrawGatshaSeTimeLine.PreDrumroll31;
					_delaySeTime = _timeLineDrum31;
					Director.MusicManager.Volume = 0.5f;			// ドラムロールが大きすぎるから、下げちゃおう
					_drumAudioSource = Director.SoundManager.AppendSource(_seGachaDrumroll1, false, 1.0f);
					break;
				case DrawGatshaSeTimeLine.PreDrumroll31:
					_seTimeId = DrawGatshaSeTimeLine.PreDrumroll32;
					_delaySeTime = _timeLineDrum32;
					break;
				case DrawGatshaSeTimeLine.PreDrumroll32:
					DrumAudioSourceStop();
					// ファンファーレ開始タイミングは演出終了前
					Director.MusicManager.Volume = 1f;
					_seTimeId = DrawGatshaSeTimeLine.PreOpen;
					_delaySeTime = _timeLineOpen;
					Director.SoundManager.Play(_seGachaBoxopen, 1f, 1f);
					break;
				}
			}
			
			_delayTime -= Director.DeltaTime;
			// The whole animation ends here whichever sound step is current; later sound steps
			// never play.
			if(_delayTime <= 0f){
				Director.MusicManager.Volume = 1f;
				_timeLineId = DrawGatshaTimeLine.EndLoop;	// モンスター一覧リストシーンセットへ
				_delayTime = _timeLineEndWait;
				// Requires all three layers to have been built by InitCheck.
				_nearSSPR.AnimationStop();
				_farSSPR.AnimationStop();
				_boxSSPR.AnimationStop();
			
			}
		}
		/// <summary>
		/// With no active source it does nothing, so both the timeline and the skip can call it.
		/// </summary>
		void DrumAudioSourceStop()
		{
			if(_drumAudioSource != null){
				Director.SoundManager.RemoveSource(_drumAudioSource);
				_drumAudioSource = null;
			}
		}
		/// <summary>
		/// Counts down the _timeLineEndWait hold set by EndCheck before moving on.
		/// </summary>
		void EndLoop()
		{
			_delayTime -= Director.DeltaTime;

			// 長尺終了たいみんぐ
			if(_delayTime <= 0f){
				_timeLineId = DrawGatshaTimeLine.NextWait;	// モンスター一覧リストシーンセットへ
			}
		}
		/// <summary>
		/// Only a press during EndLoop acts; presses during the animation itself are ignored here.
		/// </summary>
		void OnPress(bool isDown)
		{
			if (isDown) {
				if(_timeLineId == DrawGatshaTimeLine.EndLoop){
					_timeLineId = DrawGatshaTimeLine.NextWait;	// モンスター一覧リストシーンセットへ
				}
			}
		}

		/// <summary>
		/// Runs once: it destroys the three layers, flags GatshaData for an update, points the
		/// scene object "GatshaMain" at the monster list, and sets None so Update stops calling it.
		/// </summary>
		void NextWaitCheck()
		{
			var _root = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();
			if(_nearSSA != null){
				DestroyImmediate(_nearSSA.gameObject, true);
				_nearSSA = null;
			}
			if(_farSSA != null){
				DestroyImmediate(_farSSA.gameObject, true);
				_farSSA = null;
			}
			if(_boxSSA != null){
				DestroyImmediate(_boxSSA.gameObject, true);
				_boxSSA = null;
			}
			_gatshaData.GatshaUpdateFlag = true;
			_root.root_id = SceneGatsha.GATSHA_ROOT_ID.GET_MONSTERLIST;	// モンスター一覧リストシーンセットへ
			_timeLineId = DrawGatshaTimeLine.None;
			
			// フェードイン
			if(!_gatshaData.SkipFlag){
				var fadeInSprite = _fadeObj.transform.FindChild("shade").gameObject.GetComponent<UISprite>();
				Color color =fadeInSprite.color;
				color.a = 1f;
				fadeInSprite.color = color;				
				_fadeObj.SetActive(true);
			}

			// Runs after the layers are destroyed, so their now unused assets can be freed.
			Resources.UnloadUnusedAssets();
		}
		/// <summary>
		/// Can be called from any state; it stops the drum roll, restores music volume and jumps
		/// straight to NextWait, so pending sound steps never play.
		/// </summary>
		public void OnClickDirectSkip()
		{
			_gatshaData.SkipFlag = true;
			DrumAudioSourceStop();
			Director.MusicManager.Volume = 1f;
			_timeLineId = DrawGatshaTimeLine.NextWait;	// モンスター一覧リストシーンセットへ
		}
	}
}
