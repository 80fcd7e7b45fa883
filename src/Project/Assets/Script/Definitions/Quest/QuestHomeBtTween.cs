/*
 * Starts off-screen right and plays tagged enter or leave tweens; a flag keeps repeated show calls
 * from replaying enter.
 */
using UnityEngine;

/// <summary>
/// 右から左に出て下から上に来る
/// </summary>
public class QuestHomeBtTween : QuestTweenBase 
{
	private bool	_viewFlg;

	private void Awake()
	{
		transform.localPosition = new Vector3(1500, 0, 0);
	}

	public void SetView(bool view)
	{
		if(view) {
			if(!_viewFlg) {
				PlayTweenWithTagId("HomeBtEnter",true);
				_viewFlg = true;
			}
		}else {
			// Unlike enter, leave has no guard and replays on every hide call.
			PlayTweenWithTagId("HomeBtLeave",true);
			_viewFlg = false;
		}
	}

}
