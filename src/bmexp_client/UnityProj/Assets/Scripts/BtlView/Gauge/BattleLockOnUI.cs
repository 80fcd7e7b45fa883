/*
 * Wraps a lock-on effect that Start builds from the asset pool as a hidden child. ApplyLockOn
 * restarts the effect and shows it, while ApplyLockOff plays another tagged segment once. Every
 * method does nothing if the effect could not be created.
 */
using Pluto.Engine;
using UnityEngine;

namespace Pluto.Battle {
  public class BattleLockOnUI : MonoBehaviour {
    public SojournSSA SSA {
      get { return _ssa; }
    }

    [SerializeField]
    private AssetsController _assetsPool;

    private SojournSSA _ssa;

    private void Start() {
      _ssa = SojournSSA.Factory(_assetsPool, "sef_lockon", this.gameObject, true);
      if (_ssa != null) {
        _ssa.transform.parent = this.transform;
        _ssa.PlayTimes = 0;
        _ssa.SetActive(false);
      }
    }

    private void Update() {
    }

    public void SetActive(bool value) {
      if (_ssa == null) {
        return;
      }
      _ssa.SetActive(value);
    }

    /// ロックオンします
    public void ApplyLockOn() {
      if (_ssa == null) {
        return;
      }

      _ssa.PlayTimes = 0;
      _ssa.PlayWithTag(0, 20, -9);
      this.SetActive(true);
    }

    /// ロックオフします
    public void ApplyLockOff() {
      if (_ssa == null) {
        return;
      }

      // Leaves the effect visible; SetActive(false) hides it.
      _ssa.PlayTimes = 1;
      _ssa.PlayWithTag(0, 230, 0);
    }
  }
}
