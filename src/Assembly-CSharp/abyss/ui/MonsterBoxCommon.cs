/*
 * Fills in the parts of a monster icon in the monster box screens: portrait sprite and atlas,
 * corner badges, lock mark, level or sort-value readout, tap-skill badge, highlight colour, and a
 * standalone model for the detail view. Each method takes the target GameObjects and a Monster,
 * reads NGUI components off them and writes sprite names, depths, visibility or numbers. The only
 * fields are two sprite-name tables indexed by a count or an id. Overloads sharing a name differ
 * in whether they also set depth or position, or consult a SceneMonsterBox about power-up or party
 * use.
 */
using UnityEngine;
using Pluto.Model;
using Pluto.Menu;
using static gv;
using Pluto.Engine;

namespace Pluto.Menu
{
	public class MonsterBoxCommon : MonoBehaviour
	{
		// パワーアップアイコンのファイル名リスト
		private	string[]				right_icon_name = { string.Empty, "icon_powerup_1", "icon_powerup_2", "icon_powerup_3", "icon_powerup_4", "icon_fav" };

		// タップスキルアイコンのファイル名リスト
		private	string[]				_tapSkillName = { string.Empty, "icon_tap_1", "icon_tap_2", "icon_tap_3", "icon_tap_4", "icon_tap_5", "icon_tap_6", "icon_tap_7", "icon_tap_8", "icon_tap_9" };

		/// <summary>
		/// モンスターアイコン情報の設定
		/// </summary>
		/// <param name="goIcon">モンスターボックス左側モンスターアイコン画像</param>
		/// <param name="monster">表示するモンスター情報</param>
		/// <param name="depth">z方向</param>
		public void MonsterIconSetSprite(GameObject goIcon, Monster monster, int depth)
		{
	            UISprite sprite      = goIcon.GetComponent<UISprite>();
	            UIButton nomalSprite = goIcon.GetComponent<UIButton>();

	            // The atlas is replaced only when one exists for the model id, and the sprite name
	            // is set only if the sprite has some atlas, possibly the one it already had. The
	            // name is then copied to the button's normalSprite so the button shows it in its
	            // normal state.
	            GameObject atlasObj = GameHelper.GetMonsetrIconAtlas(monster.MonsterModelId);
	            if (atlasObj != null)
	            {
	                sprite.atlas = atlasObj.GetComponent<UIAtlas>();
	            }
	            if (sprite.atlas != null)
	            {
	                sprite.spriteName = GameHelper.GenerateMonsterIconName(monster.MonsterModelId, true);
	            }
	            if(nomalSprite != null)
	            {
	                nomalSprite.normalSprite = sprite.spriteName;
	            }
		}
		public void MonsterIconSetSprite(GameObject icon , Monster monster)
		{
			UISprite sprite      = icon.GetComponent<UISprite>();
			UIButton nomalSprite = icon.GetComponent<UIButton>();
			
			GameObject atlasObj = GameHelper.GetMonsetrIconAtlas(monster.MonsterModelId);
			if (atlasObj != null)
			{
				sprite.atlas = atlasObj.GetComponent<UIAtlas>();
			}
			if (sprite.atlas != null)
			{
				sprite.spriteName = GameHelper.GenerateMonsterIconName(monster.MonsterModelId, true);
			}

			if(nomalSprite != null)
			{
				nomalSprite.normalSprite = sprite.spriteName;
			}

		}

		/// <summary>
		/// Same steps as MonsterIconSetSprite, keyed on EvolutionMonsterModelId instead of
		/// MonsterModelId.
		/// </summary>
		public void MonsterEvolveIconSetSprite(GameObject icon , Monster monster)
		{
			UISprite sprite      = icon.GetComponent<UISprite>();
			UIButton nomalSprite = icon.GetComponent<UIButton>();
			
			GameObject atlasObj = GameHelper.GetMonsetrIconAtlas(monster.EvolutionMonsterModelId);
			if (atlasObj != null)
			{
				sprite.atlas = atlasObj.GetComponent<UIAtlas>();
			}
			if (sprite.atlas != null)
			{
				sprite.spriteName = GameHelper.GenerateMonsterIconName(monster.EvolutionMonsterModelId, true);
			}
			
			if(nomalSprite != null)
			{
				nomalSprite.normalSprite = sprite.spriteName;
			}

		}
		/// <summary>
		/// モンスターアイコンの左側アイコンの設定
		/// </summary>
		/// <param name="data">親データ</param>
		/// <param name="monster">表示するモンスター情報</param>
		/// <param name="x">x位置</param>
		/// <param name="y">y位置</param>
		/// <param name="depth">z方向</param>
	    public void MonsterIconLeftSetSprite(SceneMonsterBox data , GameObject icon , Monster monster , float x, float y, int depth)
	    {
			UISprite	chara	= icon.GetComponent<UISprite>();
			chara.depth = depth;

			// Three outcomes. A monster in power-up use that IsNew shows "icon_new". One in use
			// but not new is hidden, though its sprite name is still set to "icon_deck". Any other
			// monster shows "icon_deck".
			if(data.PowerUpUseMonster(monster.Id))	{
				icon.SetActive( false );
				if(monster.IsNew)
				{
					chara.spriteName = "icon_new";
					icon.SetActive( true );
				}else{
					chara.spriteName = "icon_deck";
				}
			}else{
				icon.SetActive( true );
				chara.spriteName = "icon_deck";
			}
			
	    }
		public void MonsterIconLeftSetSprite(SceneMonsterBox data , GameObject icon , Monster monster , float x, float y, int depth , int party)
		{
			UISprite	chara	= icon.GetComponent<UISprite>();
			chara.depth = depth;
			
			// Same three outcomes, with use tested by PartyUseMonster for the given party.
			if(data.PartyUseMonster(monster.Id , party))	{
				icon.SetActive( false );
				if(monster.IsNew)
				{
					chara.spriteName = "icon_new";
					icon.SetActive( true );
				}else{
					chara.spriteName = "icon_deck";
				}
			}else{
				icon.SetActive( true );
				chara.spriteName = "icon_deck";
			}
		}
		public void MonsterIconLeftSetSprite(SceneMonsterBox data , GameObject icon ,Monster monster)
		{
			// Visibility only: hidden while the monster is in power-up use, shown otherwise;
			// sprite and depth are untouched.
			if(data.PowerUpUseMonster(monster.Id))	{
				icon.SetActive( false );
			}else{
				icon.SetActive( true );
			}
		}

		public void MonsterIconLeftSetSprite(SceneMonsterBox data , GameObject icon ,Monster monster,int party)
		{
			if(data.PartyUseMonster(monster.Id , party))	{
				icon.SetActive( false );
			}else{
				icon.SetActive( true );
			}
		}
		/// <summary>
		/// モンスターアイコンの右側アイコンの設定
		/// </summary>
		/// <param name="monster">モンスター情報</param>
		/// <param name="x">x位置</param>
		/// <param name="y">y位置</param>
		/// <param name="depth">z方向</param>
		public void MonsterIconRightSetSprite(GameObject icon, Monster monster, float x, float y, int depth)
		{
			long SkillUpCount = monster.SkillUpCount;

			UISprite   iconSprite  = icon.GetComponent<UISprite>();
			iconSprite.depth = depth;

	        // パワーアップ値が4以上の場合は4とする
			if (SkillUpCount > 4) {		// お気に入りの値は４なので、特別処理。お気に入り別管理に変更
				SkillUpCount = 4;
			}

			// Zero or negative hides the badge; otherwise the clamped count selects icon_powerup_1
			// to icon_powerup_4, e.g. 7 becomes 4.
			if (SkillUpCount > 0) {
				icon.SetActive( true );

				// パワーアップアイコンを取得する
				iconSprite.spriteName = right_icon_name[SkillUpCount];
			}else{
				icon.SetActive( false );
			}
		}
		public void MonsterIconRightSetSprite(GameObject icon, Monster monster)
		{
			long SkillUpCount = monster.SkillUpCount;

			// パワーアップ値が4以上の場合は4とする
			if (SkillUpCount > 4) {		// お気に入りの値は４なので、特別処理。お気に入り別管理に変更
				SkillUpCount = 4;
			}

			if (SkillUpCount > 0) {
				icon.SetActive( true );
				UISprite   iconSprite  = icon.GetComponent<UISprite>();	
				
				// パワーアップアイコンを取得する
				iconSprite.spriteName = right_icon_name[ SkillUpCount ];
			}else{
				icon.SetActive( false );
			}
		}
		public void MonsterIconRightSetSprite(GameObject icon, int count)
		{
			// Same rule for a raw count, clamped after the positive test: 9 shows icon_powerup_4
			// and -1 hides the icon.
			if (count > 0) 
			{
				if (count > 4) 
				{		// お気に入りの値は４なので、特別処理。お気に入り別管理に変更
					count = 4;
				}

				icon.SetActive( true );
				UISprite   iconSprite  = icon.GetComponent<UISprite>();	
				
				// パワーアップアイコンを取得する
				iconSprite.spriteName = right_icon_name[ count ];
			}
			else
			{
				icon.SetActive( false );
			}
		}

		/// <summary>
		/// ロックアイコンの設定
		/// </summary>
		/// <param name="icon">アイコンデータ</param>
		/// <param name="monster">モンスターデータ</param>
		public void MonsterIconLockedSetSprite(GameObject icon, Monster monster)
		{
			icon.SetActive( monster.Locked );
		}

		/// <summary>
		/// レベルアイコンの設定 (Cost・HP・Attackなどのソート時用)
		/// </summary>
		/// <param name="data">SceneMonsterBox</param>
		/// <param name="icon">アイコンデータ</param>
		/// <param name="icon2">アイコンデータ</param>
		/// <param name="monster">モンスターデータ</param>
		/// <param name="x">x配置位置</param>
		/// <param name="y">y配置位置</param>
		/// <param name="depth">奥行</param>
		public void MonsterIconLevelSet(SceneMonsterBox data, GameObject icon, GameObject icon2, Monster monster, float x, float y, int depth)
		{
			NguiSimpleNumber nnum = icon2.GetComponent<NguiSimpleNumber>();
			UISprite sprite = icon.GetComponent<UISprite>();
			
			// Each call first hides the BlueArrow sibling under the icon's parent and the MaxLevel
			// child, then the sort mode decides what to show. BlueArrow must exist here, while
			// MaxLevel is optional.
			GameObject BlueArrow = icon.transform.parent.FindChild("BlueArrow").gameObject;
			BlueArrow.SetActive( false );

			Transform MaxLevel = icon.transform.FindChild("MaxLevel");
			if (MaxLevel != null)
			{
				MaxLevel.gameObject.SetActive(false);
			}
			
			// Level, get, element and rare sorts show the level. Cost, attack and HP sorts hide
			// the icon and show only the number. The type sort hides the number and shows a type
			// badge.
			switch((SceneMonsterBox.SORT_MODE)data.GetSortFlagId()) 
			{
				case SceneMonsterBox.SORT_MODE.GET:
				case SceneMonsterBox.SORT_MODE.LEVEL:
				case SceneMonsterBox.SORT_MODE.ELEMENT:
				case SceneMonsterBox.SORT_MODE.RARE:
				{
					// Below the cap, the level appears as a two-digit white number beside
					// "icon_lv". At the cap, the number is hidden and "icon_lvmax2" is shown with
					// its MaxLevel child.
					if (monster.Level < monster.MaxLevel)
					{
						sprite.spriteName = "icon_lv";
						sprite.width = 35;
						nnum.Digits = 2;
						nnum.Color = Color.white;
						nnum.Value = (int)monster.Level;
						nnum.UpdateNum();
						icon2.transform.localScale = (Vector3.one * 0.85f);
						icon2.SetActive( true );
					}
					else
					{
						if (MaxLevel != null)
						{
							MaxLevel.gameObject.SetActive(true);
						}
						sprite.spriteName = "icon_lvmax2";
						icon2.transform.localScale = (Vector3.one * 0.85f);
						icon2.SetActive( false );
					}
					break;
				}
				case SceneMonsterBox.SORT_MODE.COST:
				{
					icon.SetActive( false );
					icon2.transform.localScale = (Vector3.one * 0.85f);
					icon2.SetActive( true );
					// Digit counts widen with the stat (3 for cost, 6 for attack and HP), each
					// with its own colour.
					nnum.Digits = 3;
					nnum.Color = new Color(1f , 1f , 1f);
					nnum.Value = (int)monster.Cost;
					break;
				}
				case SceneMonsterBox.SORT_MODE.ATK://攻撃
				{
					icon.SetActive( false );
					icon2.transform.localScale = (Vector3.one * 0.85f);
					icon2.SetActive( true );
					nnum.Digits = 6;
					nnum.Color = new Color(1f , 0.4f , 0.4f);
					nnum.Value = (int)monster.Attack;
					break;
				}
				case SceneMonsterBox.SORT_MODE.HP://HP
				{
					icon.SetActive( false );
					// HP is squeezed to 0.75 horizontally, while the other modes scale evenly by
					// 0.85.
					icon2.transform.localScale = new Vector3(0.75f , 0.85f , 0.85f);
					icon2.SetActive( true );
					nnum.Digits = 6;
					nnum.Color = new Color(0.6f , 1f , 0f);
					nnum.Value = (int)monster.Hp;
					break;
				}
				case SceneMonsterBox.SORT_MODE.TYPE:
				{
					icon2.SetActive( false );
					icon.transform.localPosition = new Vector3(-20.000f , -39.000f , 1.000f);
					MonsterType type = monster.Type;
					// The badge follows the type's offset from MonsterType.Attack. Offsets 0–3 get
					// their own sprites and widths, and 4–9 share "icon_type_sp". An offset with
					// no case leaves the icon as it was.
					if ((type >= MonsterType.Attack) && (type <= MonsterType.Normal)) 
					{
						switch ((int)(type - MonsterType.Attack))
						{
							case 0:
							{
								icon.SetActive( true );
								sprite.spriteName = "icon_type_atk";
								sprite.width = 44;
								break;
							}
							case 1:
							{
								icon.SetActive( true );
								sprite.spriteName = "icon_type_hp";
								sprite.width = 41;
								break;
							}
							case 2:
							{
								icon.SetActive( true );
								sprite.spriteName = "icon_type_combo";
								sprite.width = 59;
								break;
							}
							case 3:
							{
								icon.SetActive( true );
								sprite.spriteName = "icon_type_chain";
								sprite.width = 68;
								break;
							}
							case 4:
							case 5:
							case 6:
							case 7:
							case 8:
							case 9:
							{
								icon.SetActive( true );
								sprite.spriteName = "icon_type_sp";
								sprite.width = 46;
								break;
							}
						}
					}

					break;
				}
			}
		}	

		public void MonsterIconLevelSet(GameObject icon, Monster monster, float x, float y, int depth)
		{
			Vector3 pos = icon.transform.localPosition;
			// Places the label 44 right and 38 below the given origin, e.g. x 100, y 50 gives
			// (144, 12).
			pos.x = (x + 44f);
			pos.y = (y - 38f);
			icon.transform.localPosition = pos;
			
			UILabel shadow = icon.GetComponent<UILabel>();
			shadow.depth = depth;
			
			if (monster.Level < monster.MaxLevel) {
				shadow.text = "Lv." + monster.Level.ToString();
			} else {
				// At the cap, the label uses NGUI colour markup: [FFFF00] turns the text yellow
				// and [-] ends the colour. These are the same tags that LeaderSkillDialogIconInfo
				// skips when measuring text.
				shadow.text = "[FFFF00]Lv.最大[-]";
			}
		}

		public void MonsterIconLevelSet(GameObject icon, GameObject icon2, Monster monster, float x, float y, int depth)
		{
		}

		public void MonsterIconLevelSet(SceneMonsterBox data, GameObject icon, Monster monster)
		{
		}

		public void MonsterIconLevelSet(GameObject icon, Monster monster)
		{
			UILabel hyouji   = icon.GetComponent<UILabel>();
			
			if (monster.Level < monster.MaxLevel) 
			{
				hyouji.text = "Lv." + monster.Level.ToString();
			}
			else 
			{
				hyouji.text = "[FFFF00]Lv.最大[-]";
			}
		}

		public void MonsterIconLevelSet(GameObject icon, GameObject icon2, Monster monster)
		{
			// Here the number component sits on icon2's child "NguiNumberPrefab", not on icon2
			// itself as in the sort-aware overload.
			NguiSimpleNumber nnum = icon2.transform.FindChild("NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
			UISprite sp = icon.GetComponent<UISprite>();
			
			Transform BlueArrow = icon.transform.parent.FindChild("BlueArrow");
			if (BlueArrow != null)
			{
				BlueArrow.gameObject.SetActive(false);
			}
			
			// Same level rule as the level-style sorts. Below the cap the number is shown; at the
			// cap, icon_lvmax2 and MaxLevel replace it.
			if (monster.Level < monster.MaxLevel)
			{
				sp.spriteName = "icon_lv";
				sp.width = 35;
				nnum.Value = (int)monster.Level;
				nnum.UpdateNum();
				
				Vector3 pos = nnum.NumEndPos;
				Vector3 tt = icon2.transform.localPosition;
				pos.x += tt.x;
				
				Vector3 tt2 = icon2.transform.localPosition;
				tt2.x = ((50) - (nnum.FirstDiditsSizeX / 2));
				
				Transform MaxLevel = icon.transform.FindChild("MaxLevel");
				if (MaxLevel != null)
				{
					MaxLevel.gameObject.SetActive(false);
				}
				icon2.SetActive( true );
			}
			else
			{
				sp.spriteName = "icon_lvmax2";
				Transform MaxLevel = icon.transform.FindChild("MaxLevel");
				if (MaxLevel != null)
				{
					MaxLevel.gameObject.SetActive(true);
				}
				
				icon2.SetActive( false );
			}
		}
		
		/// <summary>
		/// モンスターアイコンのデフォルト化(_iconコンポ毎対応)
		/// </summary>
		/// <param name="obj">モンスターアイコン画像</param>
		public void MonsterIconSetDefault(GameObject obj)
		{
			//背景等設定のデフォルト化(_iconコンポ毎対応)
			MonsterIconData icon = obj.GetComponent<MonsterIconData>();
			// Objects without MonsterIconData are left untouched. Otherwise the selection
			// background and number are hidden, and every button and tween colour is reset to
			// white, which requires UIButtonColor and TweenColor to be present.
			if( icon == null ) return;
			if( icon.GoSelectBG != null ) icon.GoSelectBG.SetActive( false );
			if( icon.GoSelectNo != null ) icon.GoSelectNo.SetActive( false );

			//選択中解除
			TweenColor tweenColor = obj.GetComponent<TweenColor>();
			UIButtonColor bkColor = obj.GetComponent<UIButtonColor>();
			bkColor.defaultColor = bkColor.hover = bkColor.pressed = tweenColor.to = tweenColor.from = Color.white;
		}
		
		/// <summary>
		/// ロック・解除アイコン設定
		/// </summary>
		/// <param name="icon">アイコンオブジェクト</param>
		/// <param name="monster">モンスター情報</param>
		/// <param name="x">x位置</param>
		/// <param name="y">y位置</param>
		/// <param name="depth">深さz</param>
		public void MonsterIconLockedSetSprite(GameObject icon , Monster monster ,float x, float y, int depth)
		{
			// Places the lock mark 30 right and 18 above the given origin, sets its depth and
			// shows it only for locked monsters.
			Vector3 pos = icon.transform.localPosition;
			pos.x = (x + 30f);
			pos.y = (y + 18f);
			icon.transform.localPosition = pos;
			
			UISprite sprite = icon.GetComponent<UISprite>();
			sprite.depth   = depth;
			
			if (monster.Locked) {
				icon.SetActive( true );
			} else {
				icon.SetActive( false );
			}
		}
		
		/// <summary>
		/// iconの色設定
		/// </summary>
		/// <param name="obj">Iconオブジェクト</param>
		/// <param name="color">色</param>
		public void IconSetColor(GameObject obj , Color color)
		{
			// Applies one colour to the button states, the tween end points and the sprite itself,
			// so hover, press or a replayed tween keep the tint. The button and tween components
			// are optional; the UISprite is not.
			UIButtonColor bkColor = obj.GetComponent<UIButtonColor>();
			if (bkColor != null) {
				bkColor.defaultColor = color;
	            bkColor.hover = color;
	            bkColor.pressed = color;
			}

			TweenColor tweenColor = obj.GetComponent<TweenColor>();
	        if (tweenColor != null)
			{
	            tweenColor.to = color;
	            tweenColor.from = color;
	        }

			UISprite tex = obj.GetComponent<UISprite>();
			UIWidget color2 = tex.GetComponent<UIWidget>();
			color2.color = color;
		}
		
		/// <summary>
		/// モンスターアイコン情報の設定
		/// </summary>
		/// <param name="icon">モンスターボックス左側モンスターアイコン画像</param>
		/// <param name="monster">表示するモンスター情報</param>
		public void MonsterTapIconSetSprite(GameObject icon, Monster monster)
		{
			UISprite skillIcon = icon.GetComponent<UISprite>();

			// TapSkillId is a string that must parse as a decimal integer from 0 to 9, e.g. "3"
			// gives icon_tap_3.
			skillIcon.spriteName = _tapSkillName[int.Parse(monster.TapSkillId)];
		}
		
		/// <summary>
		/// 編成パーティアイコンのデフォルト設定
		/// </summary>
		/// <param name="data">SceneMonsterBox</param>
		public void MonsterSetSprite(SceneMonsterBox data , GameObject monster)
		{
			if(monster != null){
				// Clones the given prefab as the detail-view model at a fixed position. Its 2D
				// rigidbody is made kinematic so forces and gravity don't move it, and its scale
				// is taken from the box. Passing null only clears the reference.
				data.DetaileMonsterObj = (GameObject)GameObject.Instantiate(monster);
				data.DetaileMonsterObj.transform.localPosition = new Vector3(-2.4f , -1.6f , -10.0f);
				var com = data.DetaileMonsterObj.GetComponent<PLBtlUnit>();
				com.rigidbody2D.isKinematic = true;
				com.IsStandalone            = true;
				com.ApplyAttachSequence(PLObjUnit.SkillEnter , true);
				com.Scale = data.MonsterScale;
			}else{
				data.DetaileMonsterObj = null;
			}
		}

	}
}
