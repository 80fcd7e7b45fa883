/*
 * Handles a click on a locked-monster button. The click starts a scale tween from the MonsterBox
 * scene and plays a sound. Once the tween finishes, it hides the mask and asks the scene to apply
 * the lock for this button.
 */
using UnityEngine;

public class MonsterLocked : MonoBehaviour {
    private Pluto.Menu.SceneMonsterBox _monsterData;
    [SerializeField] string _seName;

	// Use this for initialization
	void Start () {
        // Finds the object by the exact name "MonsterBox". OnBtnClick and OnBtnClickEnd both
        // depend on this lookup having run first.
        _monsterData = GameObject.Find( "MonsterBox" ).GetComponent<Pluto.Menu.SceneMonsterBox>();
    }

    public void OnBtnClick()
    {
        TweenScale ts = _monsterData.SetBtnClickAnime(gameObject, true);
        EventDelegate.Add(ts.onFinished, OnBtnClickEnd);
        
        
        _monsterData.SePlay(_seName);
    }
    void OnBtnClickEnd()
    {
        _monsterData.SetMaskDisp(false);
        // The scene is given this button before ApplyLockMonster runs, so that call can see which
        // button was pressed.
        _monsterData.LockedBtnObj = gameObject;
        _monsterData.ApplyLockMonster();
    }
}
