/*
 * Draws a unit's floating HP gauge with its level number, a defeated mark and an optional
 * challenge-target mark. Assigning OwnerUnit runs Invalidate_, which lays out the level text and
 * picks the bar sprite. Update recomputes the HP fraction every frame and, for active non-boss
 * gauges, asks the field camera to call back OnCameraFixed, which places and scales the gauge over
 * the unit. Boss gauges start hidden and frozen in Awake and are brought in through
 * ApplySetPositionTween, which ends by starting the PopScale tween.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pluto.Battle {

  public class BattleLifeGauge : MonoBehaviour {

    public bool IsBoss {
      get { return _isBoss; }
      private set { _isBoss = value; }
    }

    public Pluto.Engine.PLBtlUnit OwnerUnit {
      get { return _ownerUnit; }
      set {
        _ownerUnit = value;
        Invalidate_();
      }
    }
    public bool IsReset {
      get { return _isReset; }
      set { _isReset = value; }
    }
    public bool IsIconUI {
      get { return _isIconUI; }
      set { _isIconUI = value; }
    }

    /// <summary>
    /// Write-only. Update skips all HP work while this is true, and Awake sets it for bosses, so a
    /// boss bar stays at zero until this is cleared.
    /// </summary>
    public bool IsHpBarStop { set { _isHpBarStop = value; } }

    /// <summary>
    /// True when the bar's target value is 100, the value Update writes for full HP.
    /// </summary>
    public bool IsHpMax { get { return Mathf.Approximately(_bar.EndGauge, 100f); } }

    [SerializeField]
    private bool _isBoss;

    [SerializeField]
    private SpriteGauge _bar;

    [SerializeField]
    private SpriteRenderer _levelSprite;

    [SerializeField]
    private SimpleNumber _levelNumber;

    [SerializeField]
    private List<Sprite> _barSprites = new List<Sprite>();

    [SerializeField]
    private GameObject _defeatedMark;

    [SerializeField]
    private SpriteRenderer _targetSprite;

    private BattleController _controller;

    /// <summary>
    /// When set, Update copies EndGauge into StartGauge each frame so both gauge values match.
    /// </summary>
    private bool _isReset;
    private bool _isHpBarStop;

    private Pluto.Engine.PLBtlUnit _ownerUnit;

    private bool _isIconUI;

    /// <summary>
    /// Gathered once in Awake; the Apply*Tween methods pick entries from it by tag.
    /// </summary>
    private UITweener[] _tweeners;

    private void Awake() {

      _tweeners = gameObject.GetComponentsInChildren<UITweener>();

      // 対象マーク非表示
      if (_targetSprite != null) {
        _targetSprite.gameObject.SetActive(false);
      }

      // Bosses begin inactive, with a zero-width bar and HP updates frozen.
      if (_isBoss) {
        gameObject.SetActive(false);

        // ボスのHPバー伸ばす量はゼロ
        var bar_scala = _bar.transform.localScale;
        bar_scala.x = 0.0f;
        _bar.transform.localScale = bar_scala;
        _bar.StartGauge = 0.0f;
        _bar.EndGauge = 0.0f;
        _isHpBarStop = true;
      }

      // コントローラ参照
      _controller = SingletonBase<BattleController>.Instance;
    }

    private void Update() {

      if (_ownerUnit == null) {
        return;
      }
      if (_bar == null) {
        return;
      }
      if(_isHpBarStop) {
        return;
      }

      // 体力設定
      var ownerUnit = OwnerUnit;
      // Full and empty HP are set exactly so the ends don't depend on float division. Otherwise,
      // for example, Hp 30 of HpMax 120 gives 0.25, so EndGauge becomes 25.
      var px = 0.0f;
      if (ownerUnit.Hp == ownerUnit.HpMax) {
        // 最大値であることを担保
        px = 1.0f;
      }
      else if (ownerUnit.Hp == 0) {
        // 最小値であることを担保
        px = 0.0f;
      }
      else {
        // 比率算出
        px = Mathf.Clamp01((float)ownerUnit.Hp / (float)ownerUnit.HpMax);
      }

      if(_defeatedMark != null) {
        _defeatedMark.SetActive(ownerUnit.IsRetired);
      }

      // HPメータ設定
      _bar.EndGauge = 100.0f * px;
      if (_isReset) {
        _bar.StartGauge = _bar.EndGauge;
      }

      // Sent again every frame while the gauge is active. DontRequireReceiver avoids an error if
      // the camera has no RegisterCallback handler.
      if (!_isBoss && gameObject.activeSelf) {
        // カメラのコールバックを登録
        _controller.FieldCamera.SendMessage("RegisterCallback", this.gameObject, SendMessageOptions.DontRequireReceiver);
      }
    }

    /// <summary>
    /// Counts decimal digits, plus one for a minus sign: 0 and 7 give 1, 42 gives 2, -5 gives 2.
    /// The do-while makes 0 count as one digit.
    /// </summary>
    private int GetLength_(int value) {

      var length = 0;
      if (value < 0) {
        ++length;
        value *= -1;
      }

      do {
        value /= 10;
        ++length;

      } while (value > 0);
      return length;
    }
    
    /// <summary>
    /// Runs only when OwnerUnit is assigned, so IsIconUI must already be set for the icon layout to
    /// apply. The target mark and bar sprite are also decided only here; the sprite is
    /// _barSprites[0] for party units and [1] otherwise, so the list needs two entries.
    /// </summary>
    private void Invalidate_() {
      if (_ownerUnit == null) {
        return;
      }

      var length = GetLength_((int)_ownerUnit.MonsterData.Level);

      // Offsets are relative to a two-digit level. For a boss with a one-digit level, the Lv
      // sprite moves to -0.85 and the number to -0.64. For other gauges, one digit puts the sprite
      // at -0.02 and three digits at -0.32.
      if (_isBoss) {
        // Lvテキストと数値の位置を調整
        var pos = _levelSprite.transform.localPosition;
        pos.x = -0.925f + 0.075f * (2 - length);
        _levelSprite.transform.localPosition = pos;

        pos = _levelNumber.transform.localPosition;
        pos.x = -0.565f - 0.075f * (2 - length);
        _levelNumber.transform.localPosition = pos;
      } else {
        // Lvテキストと数値の位置を調整
        var pos = _levelSprite.transform.localPosition;
        pos.x = -0.17f + 0.15f * (2 - length);
        _levelSprite.transform.localPosition = pos;
      }

      _levelNumber.Value = (int)_ownerUnit.MonsterData.Level;

      // Icon gauges are forced full with a tenfold x scale. Update still overwrites EndGauge from
      // HP unless IsHpBarStop is set.
      if (_isIconUI) {
        // アイコンの場合、バーの伸びる量は最大
        var mulX = _bar.transform.localScale;
        mulX.x = 10.0f;
        _bar.transform.localScale = mulX;
        _bar.StartGauge = 100.0f;
        _bar.EndGauge = 100.0f;
      }

      if (_ownerUnit.IsEnemyMonster) {
        if(_targetSprite != null) {
          // 対象パネル在席判定
          _targetSprite.gameObject.SetActive(_controller.GetChallengeTarget() == _ownerUnit.PopId);
        }
      }
      // スプライト差し替え
      _bar.GetComponent<SpriteRenderer>().sprite = _barSprites[(_ownerUnit.IsPartyUnit == true ? 0 : 1)];

    }

    /// カメラのコールバックから呼ばれます
    private void OnCameraFixed() {
      // Boss and icon gauges are not moved over the unit; they keep their own layout.
      if (_isBoss) {
        return;
      }
      if(_isIconUI) {
        return;
      }

      var unit = this.OwnerUnit;
      if (unit == null) {
        return;
      }

      // Anchors to the unit's overhead locator when it has one, else to the unit's root object.
      var locator = unit.FindObject("LocatorOverhead");
      if (locator == null) {
        locator = unit.gameObject;
      }

      // 対象のユニットの位置
      var pos = locator.transform.position;

      // 他の敵と重ならないように Z値 にユニット配置番号で加算.
      pos.z = 1.0f + (unit.UnitIndex * 0.05f);
      // Z separates gauges by unit index and pushes enemies one unit further. An enemy with
      // UnitIndex 2 gets 1.0 + 0.1 + 1.0 = 2.1.
      if (!unit.IsPartyUnit) {
        ++pos.z;  // エネミーは 1.0f 加算.
      }
      transform.position = pos;

      // カメラのズーム率でゲージのサイズを微調整
      var scale = _controller.CameraController.CurrentScale;
      // X and y follow the camera's current scale; z stays 1.
      transform.localScale = new Vector3(scale, scale, 1.0f);
    }

    /// <summary>
    /// Restarts every PopScale-tagged tweener from its beginning after the given delay in seconds.
    /// </summary>
    public void ApplyPopScaleTween(float delay = 0f) {
      // uitweenを取得してタグ別に振る舞いを切り替える
      foreach (UITweener current in _tweeners) {
        if (current.tweenTagId == "PopScale") {
          current.delay = delay;   // ディレイ秒指定
          current.ResetToBeginning();
          current.enabled = true;
          current.PlayForward();
        }
      }
    }

    /// <summary>
    /// Plays the BossRotation tween, then the BossPosition tween starting from the gauge's present
    /// local position, then PopScale half a second later.
    /// </summary>
    public void ApplySetPositionTween() {
      // uitweenを取得してタグ別に振る舞いを切り替える
      foreach (UITweener current in _tweeners) {
        if (current.tweenTagId == "BossRotation") {
          current.ResetToBeginning();
          current.enabled = true;
          current.PlayForward();
        }
        if (current.tweenTagId == "BossPosition") {
          // Reads the TweenPosition on the same object as the tagged tweener, so its start point
          // can be overwritten before replay.
          var thisTween = current.transform.GetComponent<TweenPosition>();
          thisTween.from = this.gameObject.transform.localPosition;
          current.ResetToBeginning();
          current.enabled = true;
          current.PlayForward();
        }
      }
      ApplyPopScaleTween(0.5f);
    }
  }
}
