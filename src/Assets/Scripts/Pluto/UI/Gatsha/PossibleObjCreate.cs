/*
 * Builds a vertical list of candidate monster entries for the gacha tab selected in the shared
 * GatshaData object, which Start finds by name. Update polls that object's IconUpdateFlag; when it
 * is set, the flag is cleared, every previously created row is destroyed, and IconCreate rebuilds
 * the rows. Each monster from the list chosen by UnderBtnId becomes a copy of _iconObject filled
 * with sprite, level, tap-skill icon, type label, stats, name and rarity stars. Copies of
 * _hitObject are then appended as filler rows below.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pluto.Gatsha
{
	public class PossibleObjCreate : MonoBehaviour
	{
		private GatshaData _gatshaData;
		
		public GameObject _iconObject;

		public GameObject _hitObject;

		/// <summary>
		/// Holds both the monster rows and the filler rows, so IconDel can destroy all of them in
		/// one pass.
		/// </summary>
		private List<GameObject> _possibleIconList = new List<GameObject>();//表示しているアイコン
		Vector3 _iconStartPos = new Vector3(0,196,0);
		/// <summary>
		/// Indexed by the parsed TapSkillId, so index 0 is unused and only ids 1 to 9 get a sprite.
		/// </summary>
		string[] _tapSkillName = new string[]
			{ "", "icon_tap_1", "icon_tap_2", "icon_tap_3", "icon_tap_4", "icon_tap_5",
			"icon_tap_6", "icon_tap_7", "icon_tap_8", "icon_tap_9" };
		
		
		/// <summary>
		/// Vertical distance between consecutive rows; each new row sits this far below the
		/// previous one.
		/// </summary>
		private float _iconYOfs = 144f;
		
		// Use this for initialization
		void Start () 
		{
			_gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();
		}

		//ガシャの候補のアイコンの生成
		private void IconCreate()
		{
			GameObject go = gameObject;
			Vector3 iconStatrPos = _iconStartPos;
			// Resetting the parent position and the panel clip offset on every rebuild brings the
			// list back to its starting scroll position.
			go.transform.parent.localPosition = new Vector3(-67, -104, 0);
			UIPanel panel = go.transform.parent.gameObject.GetComponent<UIPanel>();
			panel.clipOffset = new Vector2(0, -59);
			
			_possibleIconList.Clear();
		
			GameObject iconObject = _iconObject;
			GameObject copy;
			Pluto.Model.Monster[] plist = null;
			int j = 0;
			int i = 0;
	
			// If UnderBtnId matches no case, plist stays null and j stays 0, so only filler rows
			// are built.
			switch(_gatshaData.UnderBtnId) {
				case GatshaData.UnderBtnIdType.Premium:
					j = _gatshaData.GatshaPreMonsters.Count;
					plist = _gatshaData.GatshaPreMonsters.ToArray();
					break;
				case GatshaData.UnderBtnIdType.Friend:
					j = _gatshaData.GatshaFriMonsters.Count;
					plist = _gatshaData.GatshaFriMonsters.ToArray();
					break;
				case GatshaData.UnderBtnIdType.Special:
					j = _gatshaData.GatshaSpMonsters.Count;
					plist = _gatshaData.GatshaSpMonsters.ToArray();
					break;
				case GatshaData.UnderBtnIdType.Raid:
					j = _gatshaData.GatshaRaidMonsters.Count;
					plist = _gatshaData.GatshaRaidMonsters.ToArray();
					break;
				case GatshaData.UnderBtnIdType.Limited:
					j = _gatshaData.GatshaLimMonsters.Count;
					plist = _gatshaData.GatshaLimMonsters.ToArray();
					break;
			}
				
			if(plist != null) {
				for ( i=0; i < j; i++) {
					Pluto.Model.Monster _tmpitem = plist[i];
					
					copy = NGUITools.AddChild(gameObject, iconObject);
					copy.name = "PossobleIcon"+i;
					//移動させる所(座標を変更するのは親のみ)
					copy.transform.localPosition = iconStatrPos;
					
					//アイコン
					GameObject monstericon = copy.transform.FindChild("MonsterIcon").gameObject;
					monstericon.GetComponent<Pluto.Menu.MonsterIconData>().BaseMonster = _tmpitem;
					
					MonsterIconSetSprite(monstericon, _tmpitem);
					
					GameObject lvConGo = copy.transform.FindChild("MonsterIcon/LevelFont").gameObject;
					GameObject tmp = copy.transform.FindChild("MonsterIcon/LevelNumFont").gameObject;
					MonsterIconLevelSet(lvConGo, tmp, _tmpitem);
					
					GameObject tapicon = copy.transform.FindChild("TapIcon").gameObject;
					// int.Parse throws on a non-numeric TapSkillId; an id of 0 or 10 or more hides
					// the tap icon.
					if( 0 < int.Parse(_tmpitem.TapSkillId) && int.Parse(_tmpitem.TapSkillId) < _tapSkillName.Length ){
						tapicon.SetActive(true);
						MonsterTapIconSetSprite(tapicon, _tmpitem);
					}
					else {
						tapicon.SetActive(false);
					}
					
					UILabel label = copy.transform.FindChild("ComboTypeFont").gameObject.GetComponent<UILabel>();
					UILocalize localize = copy.transform.FindChild("ComboTypeFont").gameObject.GetComponent<UILocalize>();
					gv.MonsterType val = _tmpitem.Type;
					// A type outside Attack..Normal leaves the key already on the prefab's
					// UILocalize. Inside the range, the offset from Attack picks the key, e.g.
					// Attack+2 gives "GA_10".
					if( gv.MonsterType.Attack <= val && val <= gv.MonsterType.Normal) {
						switch( val - gv.MonsterType.Attack ){
						case 0:
							localize.key = "GA_08";//組み合わせ職人
							break;
						case 1:
							localize.key = "GA_09";//組み合わせ平民
							break;
						case 2:
							localize.key = "GA_10";//組み合わせファイター
							break;
						case 3:
							localize.key = "GA_11";//組み合わせヒーロー
							break;
						case 4:
							localize.key = "MO_68";//聖母
							break;
						case 5:
							localize.key = "MO_69";//神格者
							break;
						case 6:
							localize.key = "MO_70";//主神
							break;
						case 7:
							localize.key = "MO_71";//神族
							break;
						case 8:
							localize.key = "MO_72";//神の子
							break;
						case 9:
							localize.key = "MO_73";
							break;
						}
					}
					localize.value = Localized.Text(localize.key);
					
					label = copy.transform.FindChild("HpFont").gameObject.GetComponent<UILabel>();
					label.text = _tmpitem.Hp.ToString();
					
					label = copy.transform.FindChild("AtkFont").gameObject.GetComponent<UILabel>();
					label.text = _tmpitem.Attack.ToString();
					
					label = copy.transform.FindChild("MonsterNameFont").gameObject.GetComponent<UILabel>();
					label.text = Localized.Text(_tmpitem.Name);
					
					//レア度
					int r = 1;
					// r carries over into the second loop: Rarity 4 activates StarIcon1..4, then
					// deactivates StarIcon5..9.
					for(; r<_tmpitem.Rarity+1; r++) {
						copy.transform.FindChild("StarIcon"+r).gameObject.SetActive(true);
					}
					for(; r<=9; r++) {//星表示最大9個
						copy.transform.FindChild("StarIcon"+r).gameObject.SetActive(false);
					}
					
					_possibleIconList.Add (copy);
					iconStatrPos.y -= _iconYOfs;//iconStatrPos.yの値を加算
				}
			}
			
			iconObject = _hitObject;
			
			// Filler rows continue from index i, which equals j here. The total row count is
			// max(j,3)+2: for j=1 this adds 4 filler rows, for j=6 it adds 2. So there are always
			// at least two filler rows and at least five rows in all.
			int hitnum = j;
			if(hitnum < 3) {
				hitnum = 3;
			}
			hitnum = hitnum+2;
			
			iconObject = _hitObject;
			for(;i<hitnum; i++) {
				copy = NGUITools.AddChild(gameObject, iconObject);
				copy.name = "PossobleMaskIcon";
				copy.transform.localPosition = iconStatrPos;
				_possibleIconList.Add (copy);
				iconStatrPos.y -= _iconYOfs;
			}
		}
		
		/// <summary>
		/// The atlas is replaced only when a lookup succeeds. The sprite name is set only when the
		/// sprite has an atlas, and the button's normal sprite copies whatever name results.
		/// </summary>
		public void MonsterIconSetSprite(GameObject icon, Pluto.Model.Monster monster)
		{
			UISprite sprite = icon.GetComponent<UISprite>();
			
			GameObject tmpatlas = GameHelper.GetMonsetrIconAtlas(monster.MonsterModelId);
			if(tmpatlas != null) {
				sprite.atlas = tmpatlas.GetComponent<UIAtlas>();
			}
			
			if(sprite.atlas != null) {
				sprite.spriteName = GameHelper.GenerateMonsterIconName(monster.MonsterModelId, true);
			}
			
			UIButton btn = icon.GetComponent<UIButton>();
			if(btn != null) {
				btn.normalSprite = sprite.spriteName;
			}
		}
		
		/// <summary>
		/// Below MaxLevel, the level shows as a two-digit white number. At or above it, the
		/// max-level sprite and any "MaxLevel" child are shown and the number object is hidden.
		/// </summary>
		public void MonsterIconLevelSet(GameObject icon, GameObject icon2, Pluto.Model.Monster monster)
		{
			NguiSimpleNumber lv =  icon2.transform.FindChild("NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
			UISprite sprite = icon.GetComponent<UISprite>();
			if(monster.Level < monster.MaxLevel) {
				sprite.spriteName = "icon_lv";
				sprite.width = 35;
				lv.Digits = 2;
				lv.Color = new Color(1, 1, 1);
				lv.Value = (int)monster.Level;
				icon2.transform.localScale = Vector3.one * 0.85f;
				icon2.SetActive(true);
			}
			else {
				Transform trans = icon.transform.FindChild("MaxLevel");
				if(trans != null) {
					trans.gameObject.SetActive(true);
				}
				sprite.spriteName = "icon_lvmax2";
				icon2.transform.localScale = Vector3.one * 0.85f;
				icon2.SetActive(false);
			}
		}
		
		public void MonsterTapIconSetSprite(GameObject icon, Pluto.Model.Monster monster)
		{
			UISprite sprite = icon.GetComponent<UISprite>();
			sprite.spriteName = _tapSkillName[ int.Parse(monster.TapSkillId) ];
		}
		
		void IconDel()
		{
			//大元のアイコンの削除
			
		    foreach(GameObject go in _possibleIconList) {
				// allowDestroyingAssets is true, so these objects are removed at once rather than
				// at the end of the frame.
				DestroyImmediate(go, true);
		    }
			//大元のアイコンの削除(終わり)
			
			_possibleIconList.Clear();
		}

		void Update()
		{
			// The flag is cleared before rebuilding, so each request triggers exactly one rebuild.
			// Before Start has found GatshaData, nothing happens.
			if(_gatshaData != null && _gatshaData.IconUpdateFlag) {
				_gatshaData.IconUpdateFlag = false;
				IconDel();
				IconCreate();
			}
		}
	}
}
