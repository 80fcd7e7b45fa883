using UnityEngine;

public class BattleDisposable : MonoBehaviour {

	// Use this for initialization
	void Start () {
		var tweener = GetComponent<UITweener>();
		tweener.enabled = true;
		tweener.PlayForward();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void TweenDisposable() {
		Destroy(gameObject);
	}
}
