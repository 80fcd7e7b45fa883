/*
 * On Awake, plays this object's UITweener forward only when the previous scene was HomeMenu.
 */
using UnityEngine;

public class FromHomeTween : MonoBehaviour
{
	void Awake()
	{
		if ( Director.PrevScene == "HomeMenu" ) {

			UITweener	tweener = this.transform.GetComponent<UITweener>();
			tweener.enabled = true;
			tweener.PlayForward();
			return;
		}
	}

	void Update()
	{
	}
}
