/*
 * Drives one party member's icon: its sprite and tint, a down mark, slide tweens and leader-skill
 * effects. Trigger queues a named move; Update starts it after the delay, choosing a tween by the
 * icon's current height and a target height by the trigger name. SSAOnceDestroy plays a one-shot
 * leader-skill effect and builds a number inside it. On exit it calls SetContinuedLeaderSkill,
 * which keeps persistent attack and HP effects while the unit's ratios call for them.
 */
using UnityEngine;
using Pluto.Engine;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace Pluto.Battle {

  public class BattlePartyIcon : MonoBehaviour {
    public enum LeaderSkillType {
      AttackUP,
      Heal,
    }

    public int Index {
      get { return _index; }
      set { _index = value; }
    }

    public Pluto.Engine.PLBtlUnit OwnerUnit {
      get { return _ownerUnit; }
      set { _ownerUnit = value; }
    }

    public GameObject NavelObject {
      get { return _navel; }
    }

    public GameObject ImageObject {
      get { return _image; }
    }

    [SerializeField]
    private int _index;

    [SerializeField]
    private GameObject _navel;

    [SerializeField]
    private GameObject _image;

    [SerializeField]
    private GameObject _downMark;

    [SerializeField]
    private AssetsController _assetsController;

    [SerializeField]
    private GameObject _oneShotSSA;
    
    [SerializeField]
    private GameObject _changeBallPrefab;

    /// <summary>
    /// While true, Update does nothing: pending triggers wait, and the tint and down mark are not
    /// refreshed.
    /// </summary>
    [SerializeField]
    private bool _slideFlg;

    private Pluto.Engine.PLBtlUnit _ownerUnit;
    private Color _reqColor = Color.white;
    private Color _curColor = Color.white;
    private float _delay = 0f;
    /// <summary>
    /// Empty means no pending move. Trigger sets it, and Update clears it once the tween starts.
    /// </summary>
    private string _trigger = string.Empty;

    /// <summary>
    /// Both lists are filled in Start, and the tag lookups read them.
    /// </summary>
    private TweenPosition[] _tweenList;
    private UITweener[] _tweenersList;

    /// <summary>
    /// Persistent leader-skill effects, created and destroyed by SetContinuedLeaderSkill; null when
    /// not shown.
    /// </summary>
    private GameObject _atkConSSA;
    private GameObject _hpConSSA;

    private void Start() {
      _tweenList = gameObject.GetComponentsInChildren<TweenPosition>();
      _tweenersList = gameObject.GetComponentsInChildren<UITweener>();
    }

    private void Update() {
      if (_ownerUnit == null || _slideFlg) {
        return;
      }

      // The down mark is hidden every frame and shown again below only while the unit is dead.
      _downMark.SetActive(false);
      if (_trigger != string.Empty) {
        // The delay only counts down on frames that reach here, so it pauses while there is no
        // owner or _slideFlg is set.
        _delay -= Time.deltaTime;
        if (_delay <= 0f) {
          var tweenPos = GetTweenWithTagId("NormalTween");
          var tweenerPos = GetTweenerWithTagId("NormalTween");

          // Below y -1.7 and at or above 0.2, NormalTween is used; in between, WavyTween.
          if (this.transform.localPosition.y < -1.7f) {
            tweenPos = GetTweenWithTagId("NormalTween");
            tweenerPos = GetTweenerWithTagId("NormalTween");
          } else if (this.transform.localPosition.y < 0.2f) {
            tweenPos = GetTweenWithTagId("WavyTween");
            tweenerPos = GetTweenerWithTagId("WavyTween");
          }

          // Each trigger keeps x and z and only changes the target y: Entry and Home go to 0,
          // Select to 0.125, Leave and Stay to -1.5. Any other name replays the tween with its
          // previous endpoints.
          if (_trigger == "Entry") {
            tweenPos.from = this.transform.localPosition;
            tweenPos.to = new Vector3(tweenPos.from.x, 0, tweenPos.from.z);
          } else if (_trigger == "Leave") {
            tweenPos.from = this.transform.localPosition;
            tweenPos.to = new Vector3(tweenPos.from.x, -1.5f, tweenPos.from.z);
          } else if (_trigger == "Select") {
            tweenPos.from = this.transform.localPosition;
            tweenPos.to = new Vector3(tweenPos.from.x, 0.125f, tweenPos.from.z);
          } else if (_trigger == "Home") {
            tweenPos.from = this.transform.localPosition;
            tweenPos.to = new Vector3(tweenPos.from.x, 0f, tweenPos.from.z);
          } else if (_trigger == "Stay") {
            tweenPos.from = this.transform.localPosition;
            tweenPos.to = new Vector3(tweenPos.from.x, -1.5f, tweenPos.from.z);
          }
          
          tweenerPos.ResetToBeginning();
          tweenerPos.enabled = true;
          tweenerPos.PlayForward();
          _trigger = string.Empty;
          _delay = 0;
        }
      }
      

      // Dead and spawned units share the same grey tint; only dead units also get the down mark.
      if (_ownerUnit.IsDead) {
        _reqColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        _downMark.SetActive(true);
      }
      else if (_ownerUnit.IsSpawned) {
        _reqColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
      }
      else {
        _reqColor = Color.white;
      }

      _curColor = _reqColor;
      _image.GetComponent<SpriteRenderer>().color = _curColor;
      
    }

    public void SetSprite(Sprite sprite) {
      _image.GetComponent<SpriteRenderer>().sprite = sprite;
    }

    /// <summary>
    /// Replaces any pending trigger and its delay.
    /// </summary>
    public void Trigger(string trigger, float delay = 0f) {
      _trigger = trigger;
      _delay = delay;
    }

    /// <summary>
    /// Returns false and shows nothing when type is empty, equals the AttackUP value as text ("0"),
    /// or matches no leader-skill pattern. Attack and HP types load the "_s" prefab and set their
    /// digit sprite names; healing types load the "_i" prefab.
    /// </summary>
    public bool SSAOnceDestroy(string type, int effectPar = -1, float delayTime = 0f) {
      if (string.IsNullOrEmpty(type)) {
        return false;
      }
      if (type == ((int)LeaderSkillType.AttackUP).ToString()) {
        return false;
      }

      GameObject prefab = null;
      RegexOptions regOpt = new RegexOptions();

      Regex AtkReg = new Regex("^SEF_leaderskill_atkup", regOpt);
      Regex HpReg = new Regex("^SEF_leaderskill_hpup", regOpt);
      Regex HealReg = new Regex("^SEF_leaderskill_healing", regOpt);

      // Indexed by digit value 0-9; it stays empty for healing effects, which draw no number.
      string[] SimpleDigitName = {};

      if (AtkReg.IsMatch(type)) {
        prefab = _assetsController.GetSSAPrefab(type + "_s");
        SimpleDigitName = new[] { 
          "atkup_num_10.png", "atkup_num_01.png", "atkup_num_02.png", "atkup_num_03.png"
          , "atkup_num_04.png", "atkup_num_05.png", "atkup_num_06.png", "atkup_num_07.png"
          , "atkup_num_08.png", "atkup_num_09.png"
        };
      }

      if (HpReg.IsMatch(type)) {
        prefab = _assetsController.GetSSAPrefab(type + "_s");
        SimpleDigitName = new[] { 
          "hpup_num_10.png", "hpup_num_01.png", "hpup_num_02.png", "hpup_num_03.png"
          , "hpup_num_04.png", "hpup_num_05.png", "hpup_num_06.png", "hpup_num_07.png"
          , "hpup_num_08.png", "hpup_num_09.png"
        };
      }

      if (HealReg.IsMatch(type)) {
        prefab = _assetsController.GetSSAPrefab(type + "_i");
      }

      if (prefab == null) {
        GameHelper.Error("leaderskill prefab not found {" + type + "}", this.gameObject);
        return false;
      }

      var obj = Instantiate(_oneShotSSA) as GameObject;
      var ssa = obj.GetComponent<OneShotSSA>();

      var trans = obj.transform;
      trans.parent = this.transform;
      // Same local placement and scale as the persistent effects from CreateEffect.
      trans.localPosition = new Vector3(0f, -0.5f, -0.1f);
      trans.localScale = new Vector3(0.01f, 0.01f, 1f);

      ssa.RenderMode = OneShotSSA.RenderModes.Overlay;
      ssa.Prefab = prefab;
      ssa.DelayTime = delayTime;

      // Runs when the one-shot effect plays. For an atkup or hpup prefab, it attaches a number
      // container under a named child, then moves the whole effect to the UI layer.
      ssa.PlayCallback = () => {
        // 数値を生成.
        var objects = GameHelper.CollectGameObjects(ssa.gameObject);
        var dMatch = new Regex("poppoint$", regOpt);

        var dMark = objects.FindAll((item) => {
          return dMatch.IsMatch(item.name);
        });
        if (dMark != null) {
          Regex atkM = new Regex("_atkup_", regOpt);
          Regex hpM = new Regex("_hpup_", regOpt);
          if (atkM.IsMatch(prefab.name)) {
            GameObject parcent = new GameObject("skill_parcent");
            // The container is hidden 0.95 seconds later by DeleateText.
            StartCoroutine(DeleateText(parcent));

            dMatch = new Regex("^atkup_a_1_1$", regOpt);
            var skillA = objects.FindAll((item) => {
              return dMatch.IsMatch(item.name);
            });
            parcent.transform.parent = skillA[0].transform;
            parcent.transform.localPosition = new Vector3(63f, 0f, 0f);
            parcent.transform.localScale = new Vector3(55f, 55f, 55f);

            // Digits are taken from the lowest up, and digit i sits i steps to the left. For 15
            // (even length), the 5 sits at x 0.2 and the 1 at -0.14. For 125 (odd length), the 5,
            // 2 and 1 sit at 0.3, 0 and -0.3, because st.Length / 2 is integer division.
            int j = effectPar;
            string st = j.ToString();
            var resourceCache = Director.EffectResource;

            for (int i = 0; i < st.Length; i++) {
              int tempInt = j % 10;

              GameObject temp = new GameObject("number" + i);
              SpriteRenderer tempSprite = temp.AddComponent<SpriteRenderer>();
              tempSprite.sprite = resourceCache.GetResource<Sprite>(SimpleDigitName[tempInt]);
              tempSprite.transform.parent = parcent.transform;

              float pos = 0.2f;
              if (st.Length % 2 == 0) {
                tempSprite.transform.localPosition = new Vector3(pos * (-1.7f) * i + pos, 0.0f, 0.0f);
              }
              else {
                tempSprite.transform.localPosition = new Vector3(pos * (-1.5f) * i + pos * (0.5f + st.Length / 2), 0.0f, 0.0f);
              }
              j /= 10;
            }

          }
          else if (hpM.IsMatch(prefab.name)) {
            GameObject parcent = new GameObject("skill_percent");
            StartCoroutine(DeleateText(parcent));

            dMatch = new Regex("^hpup_h_1_1$", regOpt);
            var skillA = objects.FindAll((item) => {
              return dMatch.IsMatch(item.name);
            });
            // Anchors to the first child named hpup_h_1_1, 45 to the right, where the attack
            // branch uses 63 on atkup_a_1_1.
            parcent.transform.parent = skillA[0].transform;
            parcent.transform.localPosition = new Vector3(45f, 0f, 0f);
            parcent.transform.localScale = new Vector3(55f, 55f, 55f);

            int j = effectPar;
            string st = j.ToString();
            var resourceCache = Director.EffectResource;

            for (int i = 0; i < st.Length; i++) {
              int tempInt = j % 10;

              GameObject temp = new GameObject("number" + i);
              SpriteRenderer tempSprite = temp.AddComponent<SpriteRenderer>();
              tempSprite.sprite = resourceCache.GetResource<Sprite>(SimpleDigitName[tempInt]);
              tempSprite.transform.parent = parcent.transform;

              float pos = 0.2f;
              if (st.Length % 2 == 0) {
                tempSprite.transform.localPosition = new Vector3(pos * (-1.7f) * i + pos, 0.0f, 0.0f);
              }
              else {
                tempSprite.transform.localPosition = new Vector3(pos * (-1.5f) * i + pos * (0.5f + st.Length / 2), 0.0f, 0.0f);
              }
              j /= 10;
            }
          }


        }
        // Applied after the numbers are built, so they land on the UI layer too.
        GameHelper.SetLayerToAllGameObjects(obj, GameHelper.UILayer);

      };

      // When the one-shot ends, the persistent effects are shown if the unit's ratios call for
      // them.
      ssa.ExitCallback = () => {
        SetContinuedLeaderSkill(true);
        return false;
      };

      return true;
    }

    /// <summary>
    /// Returns null without spawning when no prefab is set. With no owner, the ball is thrown with
    /// element 0.
    /// </summary>
    public BattleChangeBall ChangeBallThrow() {
      if (_changeBallPrefab == null) {
        return null;
      }
      var obj = Instantiate(_changeBallPrefab) as GameObject;
      var changeBall = obj.GetComponent<BattleChangeBall>();
      if (_ownerUnit != null) {
        changeBall.ChangeBallThrow(this.transform.position, (int)_ownerUnit.MonsterData.Element);
      }
      else {
        changeBall.ChangeBallThrow(this.transform.position, 0);
      }
      return changeBall;
    }

    /// <summary>
    /// Returns the first entry with a matching tag, or null.
    /// </summary>
    private TweenPosition GetTweenWithTagId(string tagId) {
      foreach (var current in _tweenList) {
        if (current.tweenTagId == tagId) {
          return current;
        }
      }
      return null;
    }

    private UITweener GetTweenerWithTagId(string tagId) {
      foreach (var current in _tweenersList) {
        if (current.tweenTagId == tagId) {
          return current;
        }
      }
      return null;
    }

    /// <summary>
    /// Creates each persistent effect at most once and destroys it when its condition fails or
    /// _view is false. The attack effect needs OffenceRatio above 1 or TapRatio or ChainRatio above
    /// 0; the HP effect needs HpRatio above 1.
    /// </summary>
    public void SetContinuedLeaderSkill(bool _view = true) {

      if ((_ownerUnit.OffenceRatio > 1.0f || _ownerUnit.TapRatio > 0.0f || _ownerUnit.ChainRatio > 0.0f) && _view) {
        if (_atkConSSA == null) {
          _atkConSSA = CreateEffect("SEF_leaderskill_atkup_b");
        }
      } else {
        if (_atkConSSA != null) {
          Destroy(_atkConSSA);
          _atkConSSA = null;
        }
      }

      if (_ownerUnit.HpRatio > 1.0f && _view) {
        if (_hpConSSA == null) {
          _hpConSSA = CreateEffect("SEF_leaderskill_hpup_b");
        }
      } else {
        if (_hpConSSA != null) {
          Destroy(_hpConSSA);
          _hpConSSA = null;
        }
      }
    }

    /// <summary>
    /// Loads the named effect, parents it under the icon at the one-shot effect's spot and moves it
    /// to the UI layer. The caller keeps and destroys the returned object.
    /// </summary>
    private GameObject CreateEffect(string ssaName) {
      var ssaPrefab = _assetsController.GetSSAPrefab(ssaName);

      SojournSSA leaderS = SojournSSA.Factory(ssaPrefab, null, false);
      var leaderTs = leaderS.transform;
      leaderTs.parent = this.transform;
      leaderTs.localPosition = new Vector3(0f, -0.5f, -0.1f);
      leaderTs.localScale = new Vector3(0.01f, 0.01f, 1f);
      leaderS.PlayTimes = 0;
      GameHelper.SetLayerToAllGameObjects(leaderS.gameObject, GameHelper.UILayer);
      return leaderS.gameObject;
    }

    /// <summary>
    /// Hides, rather than destroys, the given number container after 0.95 seconds.
    /// </summary>
    private IEnumerator DeleateText(GameObject obj) {
      yield return new WaitForSeconds(0.95f);
      obj.SetActive(false);
    }
  }
}
