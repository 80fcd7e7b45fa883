/*
 * Turns a long press on a gacha-result monster icon into a request to show that monster's details.
 * OnPress records the press time and the scroll view position. Update fires once when the press
 * has lasted _IntervalAction seconds, and cancels the press if the scroll view has moved more than
 * 0.5 units on either axis. Firing plays the shared click tween and a sound. When the tween
 * finishes, the End callback hides the mask and hands the monster to GatshaData with
 * DetailsUpdateFlag raised, switching the scene root to DETAILS.
 */
using UnityEngine;
using Pluto.Menu;
using Pluto.Gatsha;

namespace Pluto.Gatsha
{
/// <summary>
/// ガチャ結果モンスター詳細ボタン　長押し制御
/// </summary>
[RequireComponent(typeof(UIButton))]
public class WhGatshaHoldPressBtn : MonoBehaviour
{
/*******************************************************************************************
 * メンバー
 *******************************************************************************************/
	[SerializeField]	private float	_IntervalAction = 0.5f;		///< ボタン状態に応じて更新を行う間隔
	/// <summary>
	/// Passed to GatshaData.SePlay; played only when the icon holds a monster.
	/// </summary>
	[SerializeField]	private string	_seName;					///< SE名

						/// <summary>
						/// Real-time deadline. It is reset on every press and release, and moved
						/// forward after firing.
						/// </summary>
						private float	_NextTime;					///< 次の時間
						private GatshaData	_gatshaData;			///< ガチャデータ
						/// <summary>
						/// Cleared on firing, so one hold triggers at most once until the next
						/// press.
						/// </summary>
						private bool	_Pressed;					///< 押されているかどうか

						/// <summary>
						/// Despite its name, true means no scroll has been seen; it is cleared on
						/// release or on scroll movement.
						/// </summary>
						private bool	_pressNotScroll = true;				///< スクロール中かどうか
						/// <summary>
						/// Scroll view local position captured at press; only x and y are compared.
						/// </summary>
						private Vector3	_scrollPos = new Vector3();			///< スクロール位置

/*******************************************************************************************
 * プロパティ
 *******************************************************************************************/
	/// ボタンが押されたかどうか
	public bool Pressed
	{
		get { return _Pressed; }
	}


/*******************************************************************************************
 * Monoberhviarー
 *******************************************************************************************/
	/*************************************************
	 * Start
	 *************************************************/
	void Start()
	{
		// Throws if no object named GatshaData exists.
		_gatshaData		= GameObject.Find("GatshaData").GetComponent<GatshaData>();
	}

	/*************************************************
	 * Update
	 *************************************************/
	void Update()
	{
		// 長押し処理
		if(_Pressed && _pressNotScroll && _NextTime < Time.realtimeSinceStartup)
		{
			// The hold check runs before the scroll check, so a scroll in the same frame the
			// deadline passes does not stop firing. Example: pressed at 10.0 with a 0.5 interval
			// fires on the first frame after 10.5.
			_NextTime = Time.realtimeSinceStartup + _IntervalAction;
			_Pressed = false;
			ReturnMonsterDetailsBtnClick();
		}


		// スクロール中かどうか
		if(_Pressed && _pressNotScroll)
		{
			// スクロールは抜ける
			UIDragScrollView drag = GetComponent<UIDragScrollView>();
			if(drag != null && drag.scrollView != null)
			{
				// Movement beyond 0.5 units on x or y from the recorded position counts as a
				// scroll and blocks firing for the rest of this press.
				if( _scrollPos.x > drag.scrollView.transform.localPosition.x + 0.5f
				 || _scrollPos.x < drag.scrollView.transform.localPosition.x - 0.5f
				 || _scrollPos.y > drag.scrollView.transform.localPosition.y + 0.5f
				 || _scrollPos.y < drag.scrollView.transform.localPosition.y - 0.5f
				)
				{
					_pressNotScroll = false;
				}
			}
		}
	}

	/*************************************************
	 * OnPress
	 *************************************************/
	void OnPress( bool pressed )
	{
		UIDragScrollView scroll = GetComponent<UIDragScrollView>();

		// Both press branches set _pressNotScroll to true; only the scroll branch records a
		// position.
		if(pressed)
		{
			// スクロールの影響を受ける場合の制御
			if(scroll != null && scroll.scrollView != null)
			{
				_pressNotScroll = true;		// 最初は許可
				
				//スクロール位置を記録
				_scrollPos.x = scroll.scrollView.transform.localPosition.x;
				_scrollPos.y = scroll.scrollView.transform.localPosition.y;
			}
			else
			{
				// スクロールの影響がない場合は常時許可
				_pressNotScroll = true;
			}
		}
		else
		{
			_pressNotScroll = false;
		}


		_Pressed = pressed;
		// Also reset on release, so a quick re-press waits the full interval again.
		_NextTime   = Time.realtimeSinceStartup + _IntervalAction;
	}



	/*************************************************
	 * ReturnBtnClick
	 *************************************************/
	public void ReturnMonsterDetailsBtnClick()
	{
		// Resets TapReaction, if present, before the scale tween plays on the same object.
		TapReaction reaction = GetComponent<TapReaction>();
		if (reaction != null)
		{
			// ぷにょーんみたいな動きの場合は、初期化させないと誤作動する
			reaction.SetRelease();
		}

		// ボタン拡縮演出
		TweenScale scale = _gatshaData.SetBtnClickAnime(this.gameObject);
		scale.ResetToBeginning();
		scale.PlayForward();
		EventDelegate.Add(scale.onFinished, ReturnMonsterDetailsBtnClickEnd);

		// SE再生
		if(GetComponent<MonsterIconData>().BaseMonster != null)
		{
			_gatshaData.SePlay(_seName);
		}
	}

	/*************************************************
	 * ReturnBtnClickEnd
	 *************************************************/
	private void ReturnMonsterDetailsBtnClickEnd()
	{
		// The mask is hidden for every icon; the details hand-off needs a monster.
		_gatshaData.SetMaskDisp(false);

		if(GetComponent<MonsterIconData>().BaseMonster != null)
		{
			SceneGatsha		scena = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();

			// The icon object and monster are stored before DetailsUpdateFlag is raised, so the
			// reader sees complete data.
			_gatshaData.DetaileMonsterIconObj = this.gameObject;

			scena.root_id = SceneGatsha.GATSHA_ROOT_ID.DETAILS;
			_gatshaData.DetailsMonster			= GetComponent<MonsterIconData>().BaseMonster;
			_gatshaData.DetailsUpdateFlag		= true;
		}
	}
}
}
