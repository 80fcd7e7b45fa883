/*
 * Opens a detail view of a friend's leader monster on top of the result menu, with a shade tween
 * played before and after each visibility swap. StartDetailsSet hides every detail widget and
 * pushes StateInit. StateInit starts "ShadeIn", queues the leader model id, runs
 * StateMonsterLoader and hands the loaded units to the result menu's asset controller; once the
 * tween finishes it fills the widgets through SetData and reveals them. EndDetails pushes
 * StateEnd, which undoes the layer and visibility changes, destroys the detail model and calls the
 * result menu's monsterDetailsEnd. Each phase in both states waits on isTweenEnd, which
 * PlayTweenWithTagId clears and only TweenEnd sets.
 */
using System;
using UnityEngine;
using Pluto.Engine;
using Pluto.Model;

namespace Pluto.Menu
{
	public class ResultMenuDetailsSetBase : ScenePlutoBase
	{
		/// <summary>
		/// fadeCallBack gets START from StateInit and END from StateEnd, each time right after the
		/// widgets are toggled and before "ShadeOut" starts.
		/// </summary>
		public enum ActionBack {
			START,
			END,
		}
	  	/// <summary>
	  	/// SetData multiplies this by a label's character count to shift a neighbouring label; for
	  	/// a level text of "25" the shift is 16 * 2 = 32.
	  	/// </summary>
	  	private int _fontXOfs = 16;						// LVフォントのX座標のオフセット位置
		/// <summary>
		/// Used twice: as the display limit given to the leader skill icon, and as the limit passed
		/// to GetLeaderSkillTextPartNum, whose result sets where SetData cuts the description.
		/// </summary>
		private int _leaderSkillExpMax = 84;			// リーダースキル説明文の最大表示文字数
		private int _leaderSkillLineMax = 2;			// リーダースキル説明文の最大表示行数
		private Vector3 _leaderSkillIconPos = new Vector3(414f, -72f, 0f);	// リーダースキルアイコンの位置
			
		/// <summary>
		/// Both references are looked up by GameObject name in Awake, so objects named
		/// "ResultMenuData" and "ResultMenu" must be active in the scene by then.
		/// </summary>
		private ResultMenuData				_monsterData = null;
		private SceneResultMenu				_resultMenu = null;
		private AssetsController			assetsControl;											// アセットコントローラ
		/// <summary>
		/// The serialized templates are never shown directly; Awake instantiates these clones, and
		/// only the clones are switched on and off.
		/// </summary>
		private GameObject					_monsterDetailsBgCloneObj;								// 雲背景表示用オブジェクト(インスタンス用)
		private GameObject					_monsterDetailsBaseCloneObj;							// 基本情報表示用オブジェクト(インスタンス用)
		private GameObject					_monsterDetailsMainContentObj;							// 詳細関係のコンテンツ(フォント)
		private GameObject					_monsterDetailsMainBackBtnObj;							// 戻るボタン関係のコンテンツ
		private GameObject					_monsterDetailsMainBackButton;							// 戻るボタン
		private GameObject				 	_friendRequestObj;										// フレンド承認ダイアログ
		
		/// <summary>
		/// 雲背景表示用オブジェクト
		/// シーンから参照を書けるように、Unityエディタ上で、用意
		/// </summary>
		[SerializeField]
		private GameObject _monsterDetailsBgObj;

		/// <summary>
		/// 基本情報表示用オブジェクト
		/// シーンから参照を書けるように、Unityエディタ上で、用意
		/// </summary>
		[SerializeField]
		private GameObject _monsterDetailsBaseObj;
		
		/// <summary>
		/// ルートオブジェクトの参照
		/// </summary>
		[SerializeField]
		private GameObject _rootObj;
		
		[SerializeField]
		private GameObject	detailsCamera;
		
		[SerializeField]
		private UITexture backGround;
		[SerializeField]
		private Texture	backTexture;
		
		[SerializeField]
		private GameObject	shadeObject;
		
		/// <summary>
		/// Polled by every waiting phase of StateInit and StateEnd; it is cleared when a tween with
		/// the requested tag starts and set again only through TweenEnd.
		/// </summary>
		private bool		isTweenEnd = false;
		private UITweener[]	shadeTween;
		
		/// <summary>
		/// Awake assigns a do-nothing handler, so the states can call this without checking whether
		/// FadeCallBack was ever set.
		/// </summary>
		private Action<ActionBack> fadeCallBack;
		public Action<ActionBack> FadeCallBack { set { fadeCallBack = value; }}

		/// <summary>
		/// The lookups here use GameObject.Find, which only finds active objects, so
		/// "FriendRequest" and the result menu must be active when this runs.
		/// </summary>
		protected override void Awake()
		{
			backGround.mainTexture = backTexture;
			
			// アクセスしておく
			shadeTween = gameObject.GetComponentsInChildren<UITweener>();
			fadeCallBack = r => { };
			
			_monsterData = GameObject.Find("ResultMenuData").GetComponent<ResultMenuData>();
			_resultMenu = GameObject.Find("ResultMenu").GetComponent<SceneResultMenu>();
			_friendRequestObj = GameObject.Find("FriendRequest").gameObject;
			
			// リザルト画面の詳細ダイアログの表示ルートを参照する
			GameObject monsterDetailsObj = _resultMenu.transform.Find("MonsterDetails").gameObject;
			
			_monsterDetailsMainContentObj = monsterDetailsObj.transform.Find("MainContent").gameObject;
			
			_monsterDetailsMainBackBtnObj = monsterDetailsObj.transform.Find("MainBackBtn").gameObject;
			_monsterDetailsMainBackButton = _monsterDetailsMainBackBtnObj.transform.Find("BackButton").gameObject;
			
			// NGUITools.AddChild instantiates the template under this object; the name is copied
			// back because instantiated objects get a "(Clone)" suffix.
			_monsterDetailsBgCloneObj = NGUITools.AddChild(this.gameObject, _monsterDetailsBgObj);
			_monsterDetailsBgCloneObj.name = _monsterDetailsBgObj.name;
			
			_monsterDetailsBaseCloneObj = NGUITools.AddChild(this.gameObject, _monsterDetailsBaseObj);
			_monsterDetailsBaseCloneObj.name = _monsterDetailsBaseObj.name;

			// プレハブ用
			assetsControl = SingletonBase<AssetsController>.Instance;
		}
		/// <summary>
		/// Entry point for opening the view: everything starts hidden so nothing appears until
		/// StateInit has filled the data while the screen is shaded.
		/// </summary>
		public void StartDetailsSet()
		{
			// ResultMenuDetails自体は表示する
			this.gameObject.SetActive(true);
			
			// デフォルトは隠す
			backGround.gameObject.SetActive(false);
			_monsterDetailsBgCloneObj.SetActive(false);
			_monsterDetailsBaseCloneObj.SetActive(false);
			_monsterDetailsMainBackButton.SetActive(false);
			shadeObject.SetActive(false);

			// UILayer以下を変えることで、全てのシャドウが正しく動作する
			GameHelper.SetLayerToAllGameObjects(shadeObject, GameHelper.UILayer);
			
			State.Push(StateInit);
		}
		/// <summary>
		/// Always returns Yield; after phase 3 sees the tween end it moves to phase 4, where no
		/// branch matches and the state idles.
		/// </summary>
		private StateStack.Result StateInit()
		{
			var result = StateStack.Result.Yield;

			if (State.Begin)
			{
				// シェイド
				PlayTweenWithTagId("ShadeIn", true);
				// The phase is raised before StateMonsterLoader is pushed so that, when control
				// returns here, the Phase 1 branch runs instead of Begin again.
				State.Phase++;
				
				// モンスターロード
				_requestUnits.Clear();
				AddRequestUnit(_monsterData.DetailsFriend.LeaderMonsterModelId);
				_stateCache.ClearResources();
				State.Push(StateMonsterLoader);
			}
			else if (State.Phase == 1)
			{
				// ロードしたモンスターをアセットコントローラに登録
				_resultMenu.assetsController.MonsterPrefabs.Clear();
				_resultMenu.assetsController.MonsterPrefabs.AddRange(this.CachedUnits);
				this.CachedUnits.Clear();
				State.Phase+=1;
			}
			else if (State.Phase == 2)
			{
				// Tween終了待ち
				if (isTweenEnd)
				{
					// SetData runs before the widgets are activated, so they become visible
					// already filled; it does nothing unless PowerUpResultFlag is set.
					SetData();
					_friendRequestObj.SetActive(false);
					backGround.gameObject.SetActive(true);
					_monsterDetailsBgCloneObj.SetActive(true);
					_monsterDetailsBaseCloneObj.SetActive(true);
					_monsterDetailsMainBackButton.SetActive(true);
					detailsCamera.SetActive(true);
					
					fadeCallBack(ActionBack.START);
					
					// Phase 3 waits for this fade to finish before the state goes idle.
					PlayTweenWithTagId("ShadeOut", true);
					State.Phase +=1;
				}
			}
			else if(State.Phase == 3)
			{
				// Tween終了待ち
				if (isTweenEnd)
				{
					State.Phase +=1;
				}
			}

			return result;
		}
		
		public void EndDetails()
		{
			State.Push(StateEnd);
		}
		/// <summary>
		/// Mirrors StateInit: shade in, swap visibility back to the friend request dialog, shade
		/// out, then return control to the result menu.
		/// </summary>
		private StateStack.Result StateEnd()
		{
			var result = StateStack.Result.Yield;

			if (State.Begin)
			{
				// シャドウのレイヤーをPartyLayerに戻す
				GameHelper.SetLayerToAllGameObjects(shadeObject, GameHelper.PartyLayer);
				
				// シェイド
				PlayTweenWithTagId("ShadeIn", true);
				State.Phase+=1;
			}
			else if (State.Phase == 1)
			{
				// Tween終了待ち
				if (isTweenEnd)
				{
					// The reference is nulled after DestroyImmediate (with asset destruction
					// allowed) so a later close does not touch the destroyed object.
					if(_monsterData.DetaileMonsterObj != null)
					{
						UnityEngine.Object.DestroyImmediate(_monsterData.DetaileMonsterObj, true);
						_monsterData.DetaileMonsterObj = null;
					}
					// 表示元に表示を切り替える
					_friendRequestObj.SetActive(true);
					backGround.gameObject.SetActive(false);
					_monsterDetailsBgCloneObj.SetActive(false);
					_monsterDetailsBaseCloneObj.SetActive(false);
					_monsterDetailsMainBackButton.SetActive(false);
					detailsCamera.SetActive(false);
					
					fadeCallBack(ActionBack.END);
					
					PlayTweenWithTagId("ShadeOut", true);
					State.Phase+=1;
				}
			}
			else if(State.Phase == 2)
			{
				// Tween終了待ち
				if (isTweenEnd)
				{
					// Runs only after "ShadeOut" has finished, so the result menu is told to
					// resume only once the shade has faded out.
					_monsterData.SetMaskDisp(false);
					
					// リザルトシーンの表示
					SceneResultMenu result_menu_scene = GameObject.Find("ResultMenu").GetComponent<SceneResultMenu>();
					result_menu_scene.monsterDetailsEnd();
					
					State.Phase+=1;
				}
			}

			return result;
		}

		
		/// <summary>
		/// Every tween whose tweenTagId matches is restarted, and each match clears isTweenEnd; if
		/// no tween matches, the flag keeps its previous value and the waiting phase may never
		/// advance.
		/// </summary>
		private void PlayTweenWithTagId(string tagId, bool reset = false)
		{
			shadeObject.SetActive(true);

			foreach (var tween in shadeTween)
			{
				if (tween.tweenTagId == tagId)
				{
					if (reset)
					{
						tween.ResetToBeginning();
					}
					
					isTweenEnd = false;
					tween.enabled = true;
					tween.PlayForward();
				}
			}
		}
		
		// Tween終了
		public void TweenEnd()
		{
			isTweenEnd = true;
		}
		
		// MonoBehaviourの機能
		protected override void Update()
		{
			base.Update();
		}
		
		// モンスター詳細表示情報更新
		private void SetData()
		{
			// The flag is consumed here, so a second call without it being set again leaves the
			// widgets as they were last filled.
			if((_monsterData != null) && _monsterData.PowerUpResultFlag)
			{
				_monsterData.PowerUpResultFlag = false;
				
				// UI更新用オブジェクト取得
				GameObject monsterBaseObj = _monsterDetailsBaseCloneObj;

				GameObject detailsMonster = assetsControl.GetMonsterPrefab(_monsterData.DetailsFriend.LeaderMonsterModelId);				// モンスターモデル取得
				_monsterData.MonsterSetSprite(detailsMonster);
				
				// 攻撃力表示
				GameObject parameterObj = monsterBaseObj.transform.FindChild("AtkFont1").gameObject;	// 攻撃フォント
				UILabel parameterLabel = parameterObj.GetComponent<UILabel>();
				parameterLabel.text = _monsterData.DetailsFriend.LeaderAttack.ToString();

				// コスト表示
				parameterObj = monsterBaseObj.transform.FindChild("CostFont1").gameObject;			// コストフォント
				parameterLabel = parameterObj.GetComponent<UILabel>();
				parameterLabel.text = _monsterData.DetailsFriend.LeaderCost.ToString();
				
				// HP表示
				parameterObj = monsterBaseObj.transform.FindChild("HpFont1").gameObject;				// HPフォント
				parameterLabel = parameterObj.GetComponent<UILabel>();
				parameterLabel.text = _monsterData.DetailsFriend.LeaderHp.ToString();
				
				// 攻撃力上昇値表示
				if(_monsterData.DetailsFriend.LeaderAttackAddition >0)
				{
					parameterObj = monsterBaseObj.transform.FindChild("AtkAddFont1").gameObject;		// 攻撃上昇値フォント
					parameterObj.SetActive(true);
					parameterLabel = parameterObj.GetComponent<UILabel>();
					parameterLabel.text = "+" + _monsterData.DetailsFriend.LeaderAttackAddition.ToString();
				}
				else
				{
					monsterBaseObj.transform.FindChild("AtkAddFont1").gameObject.SetActive(false);
				}
				
				// HP上昇値表示
				if(_monsterData.DetailsFriend.LeaderHpAddition >0)
				{
					parameterObj = monsterBaseObj.transform.FindChild("HpAddFont1").gameObject;		// HP上昇値フォント
					parameterObj.SetActive(true);
					parameterLabel = parameterObj.GetComponent<UILabel>();
					parameterLabel.text = "+" + _monsterData.DetailsFriend.LeaderHpAddition.ToString();
				}
				else
				{
					monsterBaseObj.transform.FindChild("HpAddFont1").gameObject.SetActive(false);
				}
				

				// リーダースキル名取得
				parameterObj = monsterBaseObj.transform.FindChild("LeaderSkillTitleFont").gameObject;			// リーダースキル名
				parameterLabel = parameterObj.GetComponent<UILabel>();
				if(_monsterData.DetailsFriend.LeaderSkillName != string.Empty)
				{
					parameterLabel.text = Localized.Text(_monsterData.DetailsFriend.LeaderSkillName);
				}
				else
				{
					parameterLabel.text = Localized.Text("MO_95");
				}

				// リーダースキル説明文取得
				int needLine = UpdateLeaderSkillIcon(monsterBaseObj, _monsterData.DetailsFriend);
				parameterObj = monsterBaseObj.transform.FindChild("LeaderSkillExpFont").gameObject;			// リーダースキル説明文
				parameterLabel = parameterObj.GetComponent<UILabel>();
				if(_monsterData.DetailsFriend.LeaderSkillDescription != string.Empty)
				{
					// 表示のための改行除去とリーダースキル倍率適応
					parameterLabel.text = Localized.TextFormat(_monsterData.DetailsFriend.LeaderSkillDescription,_monsterData.DetailsFriend.LeaderSkillEffectValue).Replace("\n",string.Empty);
				}
				else
				{
					parameterLabel.text = Localized.Text("MO_95");
				}
				
				// 文字数が２行を超えているなら省略の記号をつける
				if(parameterLabel.text.Length > needLine)
				{
					// Example: with needLine 40 and a 50-character text, the first 38 characters
					// are kept and the MO_96 text is appended.
					parameterLabel.text = parameterLabel.text.Substring(0, (needLine-2));	// 記号分縮める
					parameterLabel.text += Localized.Text("MO_96"); // (省略記号)
				}
				
				// タップスキル名取得
				parameterObj = monsterBaseObj.transform.FindChild("TapSkillTitleFont").gameObject;		// タップスキル名タイトル	
				parameterLabel = parameterObj.GetComponent<UILabel>();
				parameterLabel.text = Localized.Text(_monsterData.DetailsFriend.TapSkillName);
				
				// タップスキル説明文取得
				parameterObj = monsterBaseObj.transform.FindChild("TapSkillExpFont").gameObject;		// タップスキル説明文
				parameterLabel = parameterObj.GetComponent<UILabel>();
				parameterLabel.text = Localized.Text(_monsterData.DetailsFriend.TapSkillDescription);
				
				// タップスキルアイコン取得
				parameterObj = monsterBaseObj.transform.FindChild("Tapicon1").gameObject;				// タップアイコン
				
				// タップスキルが存在しない場合は非表示
				if(0 < int.Parse(_monsterData.DetailsFriend.TapSkillId) && int.Parse(_monsterData.DetailsFriend.TapSkillId) < 10)
				{
					parameterObj.SetActive(true);
					_monsterData.MonsterTapIconSetSprite(parameterObj, _monsterData.DetailsFriend);
				}
				else
				{
					parameterObj.SetActive(false);
				}
				

				// モンスター属性固定
				UILocalize getLocalize = monsterBaseObj.transform.FindChild("TypeFont1").gameObject.GetComponent<UILocalize>();
				// A type not listed leaves the label's previous key in place, and that key is
				// localized again below.
				switch (_monsterData.DetailsFriend.LeaderType)
				{
					case gv.MonsterType.Attack:		getLocalize.key = "MO_28"; break;
					case gv.MonsterType.PhysicalFitness:	getLocalize.key = "MO_29"; break;
					case gv.MonsterType.combo:		getLocalize.key = "MO_31"; break;
					case gv.MonsterType.chain:	getLocalize.key = "MO_30"; break;
					case gv.MonsterType.HpAddition:		getLocalize.key = "MO_68"; break;
					case gv.MonsterType.AtkAddition:		getLocalize.key = "MO_69"; break;
					case gv.MonsterType.HpAndAtkAddition:		getLocalize.key = "MO_70"; break;
					case gv.MonsterType.Ring:		getLocalize.key = "MO_71"; break;
					case gv.MonsterType.Material:		getLocalize.key = "MO_72"; break;
					case gv.MonsterType.Normal:		getLocalize.key = "MO_73"; break;
				}
				getLocalize.value = Localized.Text(getLocalize.key);
				
				// モンスターの星の数分だけ表示(星の数は変わらないけど一応動くように)
				long num;
				// With rarity 4, StarIcon1 to StarIcon4 are shown and the second loop hides
				// StarIcon5 to StarIcon9.
				for(num=1; num < _monsterData.DetailsFriend.LeaderRarity+1; num++)
				{
					monsterBaseObj.transform.FindChild("StarIcon" + num).gameObject.SetActive(true);
				}

				for(; num <= 9; num++)
				{
					monsterBaseObj.transform.FindChild("StarIcon" + num).gameObject.SetActive(false);
				}
				
				// モンスター属性アイコン取得
				GameObject getMonsterIconO = monsterBaseObj.transform.FindChild("MonsterIcon").gameObject;
				_monsterData.MonsterIconSetSprite(getMonsterIconO, _monsterData.DetailsFriend);
				
				// モンスターのレベル取得
				GameObject getLvNowFontO = monsterBaseObj.transform.FindChild("LvNowFont").gameObject;
				UILabel getLvNowFont = getLvNowFontO.GetComponent<UILabel>();
				getLvNowFont.text = _monsterData.DetailsFriend.LeaderLevel.ToString();

				int iCharacter = getLvNowFont.text.Length;

				// モンスターの最大レベル取得
				GameObject getLvMaxFontO = monsterBaseObj.transform.FindChild("LvMaxFont").gameObject;
				UILabel getLvMaxFont = getLvMaxFontO.GetComponent<UILabel>();

				// モンスターレベルの文字数により座標を変更
				Vector3 getLocalPosN = getLvNowFontO.transform.localPosition;
				Vector3 getLocalPosM = getLvMaxFontO.transform.localPosition;
				
				// Only the max-level label moves; for level "25" it lands 32 units right of the
				// current level's x.
				getLocalPosN.x += (_fontXOfs * iCharacter);
				getLocalPosM.x = getLocalPosN.x;
				getLvMaxFontO.transform.localPosition = getLocalPosM;
				getLvMaxFont.text = "/" + _monsterData.DetailsFriend.LeaderMaxLevel.ToString();					// 最大レベル表示

				// 進化回数アイコン表示
				_monsterData.MonsterIconRightSetSprite(monsterBaseObj.transform.FindChild("SkillCountIcon").gameObject, _monsterData.DetailsFriend);
				
				// Expフォント
				GameObject getExpFont = monsterBaseObj.transform.FindChild("ExpFont1").gameObject;
				getExpFont.SetActive(true);
				
				// Expフォント背景
				getExpFont = monsterBaseObj.transform.FindChild("MonsterDetailsBg8").gameObject;
				getExpFont.SetActive(true);

				// Exp/(スラッシュ)フォント
				getExpFont = monsterBaseObj.transform.FindChild("ExpNowGaugeSlash").gameObject;
				getExpFont.SetActive(true);
				
				// モンスター現在取得EX表示
				getExpFont = monsterBaseObj.transform.FindChild("ExpNowGaugeNum").gameObject;
				getExpFont.SetActive(true);
				// モンスター次レベル必要EX表示
				getExpFont = monsterBaseObj.transform.FindChild("ExpNextGaugeNum").gameObject;
				getExpFont.SetActive(true);

				// モンスター現在取得EX画像分母表示
				NguiSimpleNumber parameterNum = monsterBaseObj.transform.FindChild("ExpNowGaugeNum/NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
				// モンスター次レベル必要EX画像分子表示
				NguiSimpleNumber parameterNumMaxLevel = monsterBaseObj.transform.FindChild("ExpNextGaugeNum/NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
				// Both number widgets are set to nine digits before their values are assigned.
				parameterNum.Digits = 9;
				parameterNumMaxLevel.Digits = 9;
				
				parameterNum.Value = (int)_monsterData.DetailsFriend.LeaderExperience;
				// At or above the max level both numbers show the current experience, so the pair
				// reads as full.
				if(_monsterData.DetailsFriend.LeaderLevel >= _monsterData.DetailsFriend.LeaderMaxLevel)
				{
					// 最大レベルでストップ
					parameterNumMaxLevel.Value = (int)_monsterData.DetailsFriend.LeaderExperience;
				}
				else
				{
					parameterNumMaxLevel.Value = (int)_monsterData.DetailsFriend.LeaderNextExperience;
				}

				// モンスター次レベル必要EX取得
				GameObject getLvNextFontN = monsterBaseObj.transform.FindChild("ExpNextNumFont").gameObject;
				getLvNextFontN.SetActive(true);

				UILabel getLvNextFont = getLvNextFontN.GetComponent<UILabel>();
				// At exactly the max level the remaining amount is "0"; otherwise it is next minus
				// current, e.g. 1200 - 300 = "900".
				if(_monsterData.DetailsFriend.LeaderLevel == _monsterData.DetailsFriend.LeaderMaxLevel)
				{
					// 最大レベルならば＋0
					getLvNextFont.text = "0";
				}
				else
				{
					// 最大レベルじゃなければ
					getLvNextFont.text = (_monsterData.DetailsFriend.LeaderNextExperience - _monsterData.DetailsFriend.LeaderExperience).ToString();
				}
				iCharacter = getLvNextFont.text.Length;

				// Nextフォント
				GameObject getNextFont = monsterBaseObj.transform.FindChild("ExpNextFont").gameObject;

				// モンスター次レベル必要EX数とNextフォントを、かぶらないように表示
				getLocalPosM = getLvNextFontN.transform.localPosition;
				getLocalPosN = getNextFont.transform.localPosition;

				// The "Next" label is placed left of the number by 16 per character, so "900" puts
				// it 48 units left of the number's x.
				getLocalPosM.x -= (_fontXOfs * iCharacter);
				getLocalPosN.x = getLocalPosM.x;
				getNextFont.transform.localPosition = getLocalPosN;
				
				// ゲージ表示
				GameObject getGaugeObj = monsterBaseObj.transform.FindChild("Gauge").gameObject;
				getGaugeObj.SetActive(true);
				
				// ゲージ取得(スターティング位置に注意)
				ExpGauge getGauge = getGaugeObj.GetComponent<ExpGauge>();
				
				// Zero experience gives Start 1 and End 0; max level gives 99.9 to 100; otherwise
				// the gauge is experience as a percent of next, e.g. 300 / (1200 / 100) = 25,
				// started from 24.9.
				if (_monsterData.DetailsFriend.LeaderExperience == 0)
				{
					// 取得EXが0ならば0にする
					getGauge.StartGauge = 1;
					getGauge.EndGauge = 0;
				}
				else if (_monsterData.DetailsFriend.LeaderLevel == _monsterData.DetailsFriend.LeaderMaxLevel)
				{
					// モンスターレベルが最大ならば満タンに近づける
					getGauge.StartGauge = 99.9f; 					// 増減基準(曖昧)
					getGauge.EndGauge = 100;														// 終了ゲージ値
				}
				else
				{
					getGauge.StartGauge = getGauge.EndGauge = (float)(_monsterData.DetailsFriend.LeaderExperience / (_monsterData.DetailsFriend.LeaderNextExperience / 100d)); 
					getGauge.StartGauge -= 0.1f; 								// 増減基準(曖昧)
				}
				

				// モンスター番号フォント表示
				GameObject getMonstrNumberObj = monsterBaseObj.transform.FindChild("MonsterNumberFont").gameObject;
				UILabel getMonstrNumber = getMonstrNumberObj.GetComponent<UILabel>();
				// D4 pads to four digits, so index 7 shows "0007".
				getMonstrNumber.text = String.Format("{0:D4}", (int)_monsterData.DetailsFriend.LibraryIndex);

				// モンスター名取得
				GameObject parameterNameObj = monsterBaseObj.transform.FindChild("MonsterNameFont1").gameObject; // モンスター名フォント
				parameterLabel = parameterNameObj.GetComponent<UILabel>();
				parameterLabel.text = Localized.Text(_monsterData.DetailsFriend.LeaderName);

				// マスク解除
				_monsterData.SetMaskDisp(false);
				
				// リザルト画面の詳細ダイアログのコンテンツ部分(フォント系は表示されている)を表示させる
				_monsterDetailsMainContentObj.GetComponent<ResultMenuMainContent>().StartMainContent();
				_monsterDetailsMainBackBtnObj.GetComponent<ResultMenuMainContent>().StartMainContent();
			}
		}

		/// <summary>
		/// Repeats SetData's leader skill text rules on the icon (name, formatted description with
		/// newlines removed, or the MO_95 text), clears both texts for a null leader, applies the
		/// fixed position and limits, refreshes the icon and returns the part count for the
		/// description.
		/// </summary>
		private int UpdateLeaderSkillIcon(GameObject parent_obj, OtherUser leader)
		{
			// LeaderSkillDialogIconを介して、ShowTextPanelを更新
			LeaderSkillDialogIconInfo battle_bar_icon = parent_obj.transform.FindChild("LeaderSkillDialogIcon").GetComponent<LeaderSkillDialogIconInfo>();
			
			// UIRootにChildをAddしたりするので、起点となるこちらにRootオブジェクトの参照を設定しておく
			battle_bar_icon.GoRoot = this._rootObj;
			
			// ダイアログかリスト経由で、データ設定
			if (leader != null)
			{
				// リーダースキル名
				if(leader.LeaderSkillName != string.Empty)
				{
					battle_bar_icon.LeaderSkillTitleText = Localized.Text(leader.LeaderSkillName);
				}
				else
				{
					battle_bar_icon.LeaderSkillTitleText = string.Empty; 
				}

				// リーダースキル説明
				if(leader.LeaderSkillDescription != string.Empty)
				{
					// 表示のための改行除去とリーダースキル倍率適応
					battle_bar_icon.LeaderSkillText = Localized.TextFormat(leader.LeaderSkillDescription,leader.LeaderSkillEffectValue).Replace("\n",string.Empty);
				}
				else
				{
					battle_bar_icon.LeaderSkillText = Localized.Text("MO_95");
				}
			}
			else
			{
				// 消去
				battle_bar_icon.LeaderSkillText
					= battle_bar_icon.LeaderSkillTitleText
					= string.Empty;
			}
			
			// Iconを表示座標に固定
			battle_bar_icon.IconPos = _leaderSkillIconPos;

			// 制限値設定
			battle_bar_icon.LeaderSkillMaxLine = _leaderSkillLineMax;
			battle_bar_icon.LeaderSkillMaxDispNum = _leaderSkillExpMax;
			
			// 部分テキストが存在するか
			battle_bar_icon.Invalidate();
			
			// テクスチャとかはとにかくメッシュ更新を行う
			battle_bar_icon.IconUpdate();
			// SetData compares this count with the label's length to decide whether to truncate.
			return battle_bar_icon.GetLeaderSkillTextPartNum(battle_bar_icon.LeaderSkillText, _leaderSkillExpMax);
		}
	}
}
