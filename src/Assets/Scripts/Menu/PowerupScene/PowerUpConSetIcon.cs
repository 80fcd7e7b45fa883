/*
 * Redraws the selected monster's panel on the power-up screen. At Start it finds the scene's
 * SceneMonsterBox and makes one copy of the panel prefab under this object. Each frame it checks
 * SceneMonsterBox.IconUpdateFlag, which other code sets as a one-shot request. When that flag is
 * set and a monster is selected, it clears the flag and rewrites that one copy: the icon and its
 * markers, the stat labels, the level layout, the bonus values, the level-up arrow and the
 * predicted HP/ATK gain. The copy is reused on every redraw, so each optional element is
 * explicitly shown or hidden each time.
 */
using UnityEngine;
using Pluto;
using Pluto.Model;

/// <summary>
/// Pluto.PowerUpConSetIcon
/// モンスター強化画面・モンスター選択状態によるアイコン描画
/// </summary>
/// 
namespace Pluto.Menu
{
    public class PowerUpConSetIcon : MonoBehaviour
    {
        /// <summary>
        /// Null until Start runs, so Update does nothing before then.
        /// </summary>
        private SceneMonsterBox _monsterData = null;
        /// <summary>
        /// Every FindChild path in Update is resolved relative to this instance, not the prefab.
        /// </summary>
        private GameObject _powerUpConBaseMonsterCloneObj = null;
        /// <summary>
        /// Horizontal shift per character of the level number, in local units; a level of "25" (two
        /// characters) moves the "Lv" label 36 units left of the number.
        /// </summary>
        private int _fontXOfs = 18;
        /// <summary>
        /// Local position given to the whole InfoLv group when the level has a single digit; longer
        /// levels put the group back at zero.
        /// </summary>
        private Vector3 _lvFontPosOfs = new Vector3(-16.0f, 0.0f, 0.0f);

        /// <summary>
        /// Must contain every child path named in Update; a missing child makes FindChild return
        /// null, and the following .gameObject access throws.
        /// </summary>
        [SerializeField]
        private GameObject _powerUpConBaseMonsterObj = null;

        void Start()
        {
            // GetComponent is called on the result of GameObject.Find, so a scene without an
            // object named "MonsterBox" throws here.
            _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
            // NGUITools.AddChild instantiates the prefab as a child of this object.
            _powerUpConBaseMonsterCloneObj = NGUITools.AddChild(gameObject, _powerUpConBaseMonsterObj);
            _powerUpConBaseMonsterCloneObj.name = _powerUpConBaseMonsterObj.name;
        }

        void Update()
        {
            if (_monsterData != null)
            {
                // The flag is cleared before drawing, so one request produces exactly one redraw,
                // even if no monster change follows.
                if (_monsterData.IconUpdateFlag && _monsterData.SelectMonster != null)
                {
                    _monsterData.IconUpdateFlag = false;
                    GameObject obj;
                    UILabel font;

                    // Looked up on every redraw from the same "MonsterBox" object, because no
                    // field caches it.
                    MonsterBoxCommon monsterBoxCommon = GameObject.Find("MonsterBox").GetComponent<MonsterBoxCommon>();

                    //基本アイコン表示
                    obj = _powerUpConBaseMonsterCloneObj.transform.FindChild("MonsterBaseIcon").gameObject;
                    monsterBoxCommon.MonsterIconSetSprite(obj, _monsterData.SelectMonster);
                    // Stores the selected monster on the icon's own component, so later reads of
                    // the icon see the monster it now shows.
                    obj.GetComponent<MonsterIconData>().BaseMonster = _monsterData.SelectMonster;
                    
                    //進化素材マーカー表示
                    obj = _powerUpConBaseMonsterCloneObj.transform.FindChild("MonsterBaseIcon/RightIcon").gameObject;
                    monsterBoxCommon.MonsterIconRightSetSprite(obj, _monsterData.SelectMonster);
                    //ロックマーカー表示
                    obj = _powerUpConBaseMonsterCloneObj.transform.FindChild("MonsterBaseIcon/LockedIcon").gameObject;
                    monsterBoxCommon.MonsterIconLockedSetSprite(obj, _monsterData.SelectMonster);

                    //ATK基本値
                    obj = _powerUpConBaseMonsterCloneObj.transform.FindChild("AtkFont1").gameObject;
                    font = obj.GetComponent<UILabel>();
                    font.text = _monsterData.SelectMonster.Attack.ToString();

                    //COST基本値
                    obj = _powerUpConBaseMonsterCloneObj.transform.FindChild("CostFont1").gameObject;
                    font = obj.GetComponent<UILabel>();
                    font.text = _monsterData.SelectMonster.Cost.ToString();

                    //HP基本値
                    obj = _powerUpConBaseMonsterCloneObj.transform.FindChild("HpFont1").gameObject;
                    font = obj.GetComponent<UILabel>();
                    font.text = _monsterData.SelectMonster.Hp.ToString();

                    //レベル
                    obj = _powerUpConBaseMonsterCloneObj.transform.FindChild("InfoLv/LvNowNumFont").gameObject;
                    font = obj.GetComponent<UILabel>();
                    font.text = _monsterData.SelectMonster.Level.ToString();
                    
                    // Counts the characters of the level just written and uses that count to place
                    // the "Lv" caption.
                    int lLength = font.text.Length;
                    GameObject afterObj = _powerUpConBaseMonsterCloneObj.transform.FindChild("InfoLv/LvNowFont").gameObject;
                    Vector3 pos = obj.transform.localPosition;
                    Vector3 afterPos = afterObj.transform.localPosition;
                    // Puts "Lv" to the left of the number by the number's width. For example,
                    // level 7 with the number at x = 0 puts LvNowFont at x = -18, and level 12
                    // puts it at x = -36. Only LvNowFont moves; the number label keeps its
                    // position.
                    pos.x -= _fontXOfs*lLength;
                    afterPos.x = pos.x;
                    afterObj.transform.localPosition = afterPos;
                    
                    //「Lv」情報全体
                    obj = _powerUpConBaseMonsterCloneObj.transform.FindChild("InfoLv").gameObject;
                    // A one-digit level shifts the whole group by _lvFontPosOfs. The else branch
                    // must reset the group to zero, because the same copy may still hold the shift
                    // from a previous one-digit monster.
                    if (lLength == 1)
                    {
                        obj.transform.localPosition = _lvFontPosOfs; // 微調整
                    }
                    else
                    {
                        obj.transform.localPosition = Vector3.zero;
                    }
                    
                    //MAXレベル
                    obj = _powerUpConBaseMonsterCloneObj.transform.FindChild("InfoLv/LvMaxFont").gameObject;
                    font = obj.GetComponent<UILabel>();
                    font.text = "/" + _monsterData.SelectMonster.MaxLevel.ToString();

                    //強化ATK
                    if (_monsterData.SelectMonster.AttackAddition > 0)
                    {
                        obj = _powerUpConBaseMonsterCloneObj.transform.FindChild("AtkAddFont1").gameObject;
                        obj.SetActive(true);
                        font = obj.GetComponent<UILabel>();
                        font.text = "+" + _monsterData.SelectMonster.AttackAddition.ToString();
                    }
                    else
                    {
                        _powerUpConBaseMonsterCloneObj.transform.FindChild("AtkAddFont1").gameObject.SetActive(false);
                    }
                    
                    //強化HP
                    if (_monsterData.SelectMonster.HpAddition > 0)
                    {
                        obj = _powerUpConBaseMonsterCloneObj.transform.FindChild("HpAddFont1").gameObject;
                        obj.SetActive(true);
                        font = obj.GetComponent<UILabel>();
                        font.text = "+" + _monsterData.SelectMonster.HpAddition.ToString();
                    }
                    else
                    {
                        _powerUpConBaseMonsterCloneObj.transform.FindChild("HpAddFont1").gameObject.SetActive(false);
                    }


                    //Tapアイコン（突撃精度）
                    obj = _powerUpConBaseMonsterCloneObj.transform.FindChild("Tapicon1").gameObject;
                    monsterBoxCommon.MonsterTapIconSetSprite(obj, _monsterData.SelectMonster);

                    //レベル上昇アロー
                    if ((int)(_monsterData.SelectMonster.Experience + _monsterData.GetExpNum) >= (int)_monsterData.SelectMonster.NextExperience
                        && _monsterData.SelectMonster.Level < _monsterData.SelectMonster.MaxLevel)
                    {
                        _powerUpConBaseMonsterCloneObj.transform.FindChild("InfoLv/LvArrow").gameObject.SetActive(true);
                        _powerUpConBaseMonsterCloneObj.transform.FindChild("InfoLv/LabelLvPowerUp").gameObject.SetActive(true);
                        
                        obj = _powerUpConBaseMonsterCloneObj.transform.FindChild("InfoLv/LabelLvNumPowerUp").gameObject;
                        obj.SetActive(true);
                        font = obj.GetComponent<UILabel>();
                        font.text = _monsterData.GetMonsterNextLv().ToString();
                    }
                    else
                    {
                        _powerUpConBaseMonsterCloneObj.transform.FindChild("InfoLv/LvArrow").gameObject.SetActive(false);
                        _powerUpConBaseMonsterCloneObj.transform.FindChild("InfoLv/LabelLvNumPowerUp").gameObject.SetActive(false);
                        _powerUpConBaseMonsterCloneObj.transform.FindChild("InfoLv/LabelLvPowerUp").gameObject.SetActive(false);
                    }
                    
                    //HP表示更新
                    obj = _powerUpConBaseMonsterCloneObj.transform.FindChild("HpUpFont").gameObject;
                    // The predicted gains start from GetHpUp and GetAtkUp. If the next level is
                    // above the current one, the growth-table difference between those two levels
                    // is added. For example, a table HP of 500 at the current level and 560 at the
                    // next level, plus GetHpUp 30, gives 90 and the label "90UP".
                    long valHp = _monsterData.GetHpUp;
                    long valAtk = _monsterData.GetAtkUp;
                    if (_monsterData.SelectMonster.Level < _monsterData.GetMonsterNextLv())
                    {
                        MonsterGrowth nowData = _monsterData.GetMonsterLvUpData(_monsterData.GetMonsterNextLv());
                        MonsterGrowth baseData = _monsterData.GetMonsterLvUpData(_monsterData.SelectMonster.Level);
                        valHp += (nowData.Hp - baseData.Hp);
                        valAtk += (nowData.Attack - baseData.Attack);
                    }
                    
                    // A total of zero or less hides the label rather than showing "0UP".
                    if (valHp > 0)
                    {
                        font = obj.GetComponent<UILabel>();
                        font.text = valHp.ToString() + "UP";
                        obj.SetActive(true);
                    }
                    else
                    {
                        obj.SetActive(false);
                    }

                    //ATK表示更新
                    obj = _powerUpConBaseMonsterCloneObj.transform.FindChild("AtkUpFont").gameObject;
                    if (valAtk > 0)
                    {
                        font = obj.GetComponent<UILabel>();
                        font.text = valAtk.ToString() + "UP";
                        obj.SetActive(true);
                    }
                    else
                    {
                        obj.SetActive(false);
                    }
                }
            }
        }
    }
}
