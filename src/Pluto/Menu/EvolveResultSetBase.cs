/*
 * Fills a cloned evolve-result layout with the currently selected monster's data whenever the
 * shared SceneMonsterBox raises its PowerUpResultFlag. Start finds the "MonsterBox" object and
 * instantiates the background and info templates as children of this object. Update polls the
 * flag, clears it, and writes attack, name, cost, HP, level, stat additions, leader skill and
 * rarity stars into named children of the info clone. UpdateLeaderSkillIcon configures the leader
 * skill dialog icon and returns the character count that Update then uses to truncate the
 * description label.
 */
using UnityEngine;

namespace Pluto.Menu
{
	public class EvolveResultSetBase : MonoBehaviour
	{
		private SceneMonsterBox _monsterData = null;
		
		// 経験値･攻撃力･体力数字ずらし量(上級レア度基準)
		private int _fontXOfs2 = 18;
		
		private GameObject _evolveResultBgCloneObj = null; // 進化結果背景レイアウトのクローン
		private GameObject _evolveResultBaseCloneObj = null; // 進化結果情報のクローン
		
		/// <summary>
		/// Templates assigned in the inspector; only their clones made in Start are written to, and
		/// each clone is given its template's name.
		/// </summary>
		[SerializeField] private GameObject _evolveResultBgObj = null;
		[SerializeField] private GameObject _evolveResultBaseObj = null;
		
		// リーダースキル追加
		private const int _leaderSkillExpMax = 85; // リーダースキル説明文の文字制限数
		private const int _leaderSkillLineMax = 2; // リーダースキルダイアログの説明文表示行数
		/// <summary>
		/// Handed to the leader skill dialog as its GoRoot.
		/// </summary>
		[SerializeField] private GameObject _rootObj = null;
		private readonly Vector3 _leaderSkillIconPos = new Vector3(417f, -38f, 0f); // リーダースキルダイアログ座標

		/// <summary>
		/// Start must run before Update, because Update dereferences _monsterData and the info
		/// clone without null checks.
		/// </summary>
		private void Start()
		{
			// モンスターのデータ取得用
			_monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
			
			_evolveResultBgCloneObj = NGUITools.AddChild( gameObject, _evolveResultBgObj );
			_evolveResultBgCloneObj.name = _evolveResultBgObj.name;
			_evolveResultBaseCloneObj = NGUITools.AddChild( gameObject, _evolveResultBaseObj );
			_evolveResultBaseCloneObj.name = _evolveResultBaseObj.name;
		}
		
		/// <summary>
		/// Runs the refresh only on frames where the flag is set, so each raise of the flag
		/// produces one rewrite of the labels.
		/// </summary>
		private void Update()
		{
			if( _monsterData.PowerUpResultFlag )
			{
				// Cleared first, so the layout is not rebuilt again on the next frame unless the
				// flag is set again.
				_monsterData.PowerUpResultFlag = false;
				
		        GameObject leaderSkillFontObj;
		        UILabel fontText;
		        Vector3 fontPos = new Vector3(0.0f, 0.0f, 0.0f);
		        Vector3 fontPos2 = new Vector3(0.0f, 0.0f, 0.0f);

            	// Every label is located by child name under the info clone, so renaming a child
            	// in the template breaks the matching lookup.
            	GameObject attackNowFontObj = _evolveResultBaseCloneObj.transform.FindChild( "AtkFont1" ).gameObject;
				UILabel nowFontText = attackNowFontObj.GetComponent<UILabel>();
				nowFontText.text = _monsterData.SelectMonster.Attack.ToString();

            	GameObject MonsterNameFontObj = _evolveResultBaseCloneObj.transform.FindChild( "EvolveName" ).gameObject;
				nowFontText = MonsterNameFontObj.GetComponent<UILabel>();
				nowFontText.text = Localized.Text( _monsterData.SelectMonster.Name );

				GameObject costNowFontObj = _evolveResultBaseCloneObj.transform.FindChild( "CostFont1" ).gameObject;
				nowFontText = costNowFontObj.GetComponent<UILabel>();
				nowFontText.text = _monsterData.SelectMonster.Cost.ToString();

				GameObject hpNowFontObj = _evolveResultBaseCloneObj.transform.FindChild( "HpFont1" ).gameObject;
				nowFontText = hpNowFontObj.GetComponent<UILabel>();
				nowFontText.text = _monsterData.SelectMonster.Hp.ToString();

		        GameObject monsterKindIconBgObj = _evolveResultBaseCloneObj.transform.FindChild( "Tapicon1" ).gameObject;
				MonsterBoxCommon boxCommon = _monsterData.GetComponent<MonsterBoxCommon>();
                boxCommon.MonsterTapIconSetSprite( monsterKindIconBgObj, _monsterData.SelectMonster );

		        GameObject nowFontObj = _evolveResultBaseCloneObj.transform.FindChild( "LvNowNumFont" ).gameObject;
				nowFontText = nowFontObj.GetComponent<UILabel>();
				nowFontText.text = _monsterData.SelectMonster.Level.ToString();
				
            	// The level caption is shifted left by 18 units per digit of the level number; for
            	// level 25 the text has 2 characters, so LvNowFont gets an x of LvNowNumFont's x
            	// minus 36, keeping its own y and z.
            	int fontWNum;
				fontWNum = nowFontText.text.Length;
              	leaderSkillFontObj = _evolveResultBaseCloneObj.transform.FindChild( "LvNowFont" ).gameObject;
				fontPos = nowFontObj.transform.localPosition;
				fontPos2 = leaderSkillFontObj.transform.localPosition;
				fontPos.x -= _fontXOfs2 * fontWNum;
				fontPos2.x = fontPos.x;
				leaderSkillFontObj.transform.localPosition = fontPos2;
				
				GameObject nowMaxFontObj = _evolveResultBaseCloneObj.transform.FindChild( "LvMaxFont" ).gameObject;
				nowFontText = nowMaxFontObj.GetComponent<UILabel>();
				nowFontText.text = "/" + _monsterData.SelectMonster.MaxLevel.ToString();

				// A bonus label is shown with a leading "+" only when the addition is above zero;
				// otherwise it is hidden.
				if( _monsterData.SelectMonster.AttackAddition > 0L )
				{
					GameObject nextFontObj = _evolveResultBaseCloneObj.transform.FindChild( "AtkAddFont1" ).gameObject;
					nextFontObj.SetActive( true );
					nowFontText = nextFontObj.GetComponent<UILabel>();
					nowFontText.text = "+" + _monsterData.SelectMonster.AttackAddition.ToString();		
				}
				else
				{
		            _evolveResultBaseCloneObj.transform.FindChild( "AtkAddFont1" ).gameObject.SetActive( false );
				}
				
				if( _monsterData.SelectMonster.HpAddition > 0L )
				{
					GameObject nextFontObj = _evolveResultBaseCloneObj.transform.FindChild( "HpAddFont1" ).gameObject;
					nextFontObj.SetActive( true );
					nowFontText = nextFontObj.GetComponent<UILabel>();
					nowFontText.text = "+" + _monsterData.SelectMonster.HpAddition.ToString();		
				}
				else
				{
		            _evolveResultBaseCloneObj.transform.FindChild( "HpAddFont1" ).gameObject.SetActive( false );
				}
				
				// リーダースキル追加
				if(_monsterData.SelectMonster.LeaderSkillName != System.String.Empty &&
					_monsterData.SelectMonster.LeaderSkillName != "0") {
					// A leader skill name that is empty or exactly "0" counts as none and shows
					// the localized text for key MO_95.
					leaderSkillFontObj = _evolveResultBaseCloneObj.transform.FindChild( "LeaderSkillTitleFont" ).gameObject;
					fontText = leaderSkillFontObj.GetComponent<UILabel>();
					fontText.text = Localized.Text(_monsterData.SelectMonster.LeaderSkillName);
				}
				else {
					leaderSkillFontObj = _evolveResultBaseCloneObj.transform.FindChild( "LeaderSkillTitleFont" ).gameObject;
					fontText = leaderSkillFontObj.GetComponent<UILabel>();
					fontText.text = Localized.Text("MO_95");
				}
				// fontWNum is reused here: it no longer holds the level digit count but the
				// truncation length returned by the dialog icon setup.
				fontWNum = this.UpdateLeaderSkillIcon(this._evolveResultBaseCloneObj, this._monsterData.SelectMonster);
				// 更新後フォントWNum格納
				
				// リーダースキル説明文の表示
				leaderSkillFontObj = _evolveResultBaseCloneObj.transform.FindChild( "LeaderSkillExpFont" ).gameObject;
				fontText = leaderSkillFontObj.GetComponent<UILabel>();
				if(_monsterData.SelectMonster.LeaderSkillDescription != System.String.Empty &&
					_monsterData.SelectMonster.LeaderSkillDescription != "0") {
					// The localized description is formatted with the skill's effect value and has
					// its newline characters stripped before display.
					fontText.text = Localized.TextFormat(_monsterData.SelectMonster.LeaderSkillDescription,_monsterData.SelectMonster.LeaderSkillEffectValue).Replace("\n", string.Empty);
				}
				else {
					fontText.text = Localized.Text("MO_95");
				}
				
				// 以下のリーダースキル説明文の文字数制限は重要
				// 文字数があまり大きくならないように制限
				if(fontText.text.Length > fontWNum) {
					fontText.text = fontText.text.Substring(0, fontWNum);
					fontText.text += Localized.Text("MO_96");
				}
				// リーダースキル追加ここまで
				
				long j;
				// With Rarity 4, IconStar1 to IconStar4 are shown; the second loop continues from
				// j = 5 and hides IconStar5 to IconStar9.
				for(j = 1; j < _monsterData.SelectMonster.Rarity + 1; j++) {
					_evolveResultBaseCloneObj.transform.FindChild("IconStar" + j.ToString()).gameObject.SetActive(true);
				}
				for(;j <= 9; j++) {
					_evolveResultBaseCloneObj.transform.FindChild("IconStar" + j.ToString()).gameObject.SetActive(false);
				}
			}
		}
		
		// リーダースキルアイコンの表示更新
		/// <summary>
		/// Updates the leader skill icon.
		/// </summary>
		/// <param name='parent_obj'>
		/// Parent_obj.
		/// </param>
		/// <param name='leader'>
		/// Leader.
		/// </param>
		/// <return>
		/// リーダースキル説明文を文頭から指定文字数内に納める際の文字数カウント数
		/// </return>
		private int UpdateLeaderSkillIcon(GameObject parent_obj, Pluto.Model.Monster leader)
		{
			// Assigns the root object, title, text, position, line limit and character limit to
			// the dialog icon component found under parent_obj, then refreshes it.
			LeaderSkillDialogIconInfo leaderSkillInfo = parent_obj.transform.FindChild( "LeaderSkillDialogIcon" ).GetComponent<LeaderSkillDialogIconInfo>();
			leaderSkillInfo.GoRoot = this._rootObj;
            if(leader != null)
	            {
	                // Unlike Update, this check treats only an empty string as no skill; a name of
	                // "0" is still passed to Localized.Text.
	                if(leader.LeaderSkillName != System.String.Empty)
	                {
	                    leaderSkillInfo.LeaderSkillTitleText = Localized.Text(leader.LeaderSkillName);
	                }
	                else
	                {
	                    leaderSkillInfo.LeaderSkillTitleText = System.String.Empty;
	                }
	                if(leader.LeaderSkillDescription != System.String.Empty)
	                {
	                    leaderSkillInfo.LeaderSkillText = Localized.TextFormat(leader.LeaderSkillDescription, leader.LeaderSkillEffectValue).Replace("\n", string.Empty);
	                }
	                else
	                {
	                    leaderSkillInfo.LeaderSkillText = Localized.Text("MO_95");
	                }
	            }
	            else
	            {
		            // With no monster, both title and text are set to the empty string.
		            leaderSkillInfo.LeaderSkillText = leaderSkillInfo.LeaderSkillTitleText = System.String.Empty;
	            }
			// リーダースキルダイアログ座標
			leaderSkillInfo.IconPos = this._leaderSkillIconPos;
			// リーダースキル説明文最大表示行数
			leaderSkillInfo.LeaderSkillMaxLine = _leaderSkillLineMax;
			// リーダースキル説明文の文字数制限
			leaderSkillInfo.LeaderSkillMaxDispNum = _leaderSkillExpMax;
			// All properties are assigned before Invalidate and IconUpdate are called, and the
			// returned count is computed from the description text set above with the 85-character
			// limit.
			leaderSkillInfo.Invalidate();
			// 強制リーダースキルダイアログ更新
			leaderSkillInfo.IconUpdate();
			// 更新後フォントWNum出力
			return leaderSkillInfo.GetLeaderSkillTextPartNum(leaderSkillInfo.LeaderSkillText, _leaderSkillExpMax);
		}
		// リーダースキル追加ここまで
	}
}
