/*
 * Turns a long press on an icon into opening the details view. OnPress records the press time and
 * the scroll view's position and widens the collider. Update then calls
 * ReturnSortieDetailsBtnClickHp once the press has lasted _IntervalAction seconds without the list
 * scrolling. The tween callback fills SortieData with the icon's monster or helper and routes the
 * sortie menu to DETAILS. Scrolling more than two units during the press cancels the long press,
 * and SortieData.ForeignGoFlag, once set here, blocks this class's press handling and details
 * opening.
 */
namespace Pluto.Sortie {
	using Pluto;
	using UnityEngine;



	/**
	 * 長押し対策込みのボタン
	 *
	 * 押している間はボタンのコライダーのサイズを広げ、
	 * スクロールしたり離したりしたら元のサイズに戻しています
	 */
	[RequireComponent(typeof(UIButton))]
	public class SortieHoldPressBtn : MonoBehaviour {
		/// <summary>
		/// Realtime moment at which a still-held press counts as a long press.
		/// </summary>
		private float _NextTime;
		private SortieData _sortieData;
		private bool _Pressed;

		/// <summary>
		/// True while the current press has not turned into a scroll.
		/// </summary>
		private bool _pressNotScroll = true;
		/// <summary>
		/// Scroll view's local x and y captured at press time. z stays at zero.
		/// </summary>
		private Vector3 _scrollPos = new Vector3();

		[SerializeField]
		private float _IntervalAction = 0.5f;

		[SerializeField]
		private BoxCollider _frameCollider;

		[SerializeField]
		private string _seName;				// タップしたときになるSEの名前


		private bool _btnOn = false;

		public bool Pressed{
			get{ return _Pressed; }
		}

		private void Start () {
			_sortieData = GameObject.Find("SortieData").GetComponent<SortieData>();
		}


		private void Update () {
			if(_Pressed && _pressNotScroll)
			{
				// Example: pressed at realtime 10.0 with the default 0.5 interval, _NextTime is
				// 10.5, and the first Update after 10.5 opens the details. _Pressed is cleared
				// first, so this fires once per press.
				if( _NextTime < Time.realtimeSinceStartup ) {
					_NextTime = Time.realtimeSinceStartup + _IntervalAction;
					_Pressed = false;
					ReturnSortieDetailsBtnClickHp ();
				}
				else
				{
					UIDragScrollView dragScrollView = (UIDragScrollView)GetComponent<UIDragScrollView>();
					if(dragScrollView != null && dragScrollView.scrollView != null)
					{
						Vector3 scrollPos = _scrollPos;
						Vector3 panelPos = dragScrollView.scrollView.transform.localPosition;

						scrollPos.z = 0;
						panelPos.z = 0;
		
						// z is zeroed above so only x and y movement counts. Once the panel has
						// moved more than 2 units, the press is treated as a scroll and the
						// collider goes back to its normal 100 by 100.
						if((scrollPos - panelPos).magnitude > 2)
						{
							_pressNotScroll = false;
							
							BoxCollider boxCollider = this.gameObject.GetComponent<BoxCollider>();
							if(boxCollider != null)
							{
								Vector3 size = boxCollider.size;
								size.x = 100;
								size.y = 100;
								boxCollider.size = size;
							}
						}
					}
				}
			}
		}
		private void OnPress(bool pressed)
		{
			// While ForeignGoFlag is set, both press and release are ignored, so the collider size
			// and press state stay as they were.
			if(_sortieData.ForeignGoFlag)
			{
				return;
			}


			UIDragScrollView dragScrollView = (UIDragScrollView)GetComponent<UIDragScrollView>();
			if(pressed) {
				// 押した

				if(dragScrollView != null && dragScrollView.scrollView != null)
				{
					_pressNotScroll = true;
					_scrollPos.x = dragScrollView.scrollView.transform.localPosition.x;
					_scrollPos.y = dragScrollView.scrollView.transform.localPosition.y;
				}
				else
				{
					_pressNotScroll = true;
				}

				// リアクション
				TapReaction reaction = transform.gameObject.GetComponent<TapReaction>();
				if(reaction != null)
				{
					reaction.SetTap();
				}
				BoxCollider boxCollider = this.gameObject.GetComponent<BoxCollider>();
				if(boxCollider != null)
				{
					Vector3 size = boxCollider.size;
					// The collider is enlarged to 200 by 150 while held, so a finger drifting
					// slightly off the icon does not end the press.
					size.x = 200;
					size.y = 150;
					boxCollider.size = size;
				}

			}
			else {
				// A press that turned into a scroll gets its release reaction here. An unscrolled
				// long press gets it in ReturnSortieDetailsBtnClickHp instead.
				if(!_pressNotScroll)
				{
					// リアクション
					TapReaction reaction = transform.gameObject.GetComponent<TapReaction>();
					if(reaction != null)
					{
						reaction.SetRelease();
					}
				}

				_pressNotScroll = false;
				
				BoxCollider boxCollider = this.gameObject.GetComponent<BoxCollider>();
				if(boxCollider != null)
				{
					Vector3 size = boxCollider.size;
					size.x = 100;
					size.y = 100;
					boxCollider.size = size;
				}
			}
			// A release sets _Pressed to false, which stops Update from firing, so letting go
			// before the interval opens nothing.
			_Pressed = pressed;
			_NextTime = Time.realtimeSinceStartup + _IntervalAction;
		}

		public void ReturnSortieDetailsBtnClickHp()
		{
			if(_sortieData.ForeignGoFlag)
			{
				return;
			}

			if(_btnOn)
			{
				return;
			}
			// Details are not opened while the SortieData mask is displayed.
			if(_sortieData.GetMaskDisp())
			{
				return;
			}


			// リアクション
			TapReaction reaction = transform.gameObject.GetComponent<TapReaction>();
			if(reaction != null)
			{
				reaction.SetRelease();
			}

			TweenScale btnScale = _sortieData.SetBtnClickAnime(transform.gameObject);
			btnScale.ResetToBeginning();
			btnScale.PlayForward();

			EventDelegate.Add(btnScale.onFinished, this.ReturnSortieDetailsBtnClickHpEnd);
			_sortieData.SePlay(_seName);

			// The end callback does not clear ForeignGoFlag, so presses and opens stay blocked
			// until other code clears it.
			_sortieData.ForeignGoFlag = _btnOn = true;
		}
		private void ReturnSortieDetailsBtnClickHpEnd()
		{
			if(!_btnOn)
			{
				return;
			}


			BoxCollider boxCollider = this.gameObject.GetComponent<BoxCollider>();
			if(boxCollider != null)
			{
				Vector3 size = boxCollider.size;
				size.x = 100;
				size.y = 100;
				boxCollider.size = size;
			}
			if(_frameCollider != null)
			{
				_frameCollider.enabled = true;
			}

			SceneSortieMenu sortie = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();
			_sortieData.DetaileMonsterIconObj = this.transform.gameObject;
			sortie.root_id = SceneSortieMenu.SORTIE_ROOT_ID.DETAILS;
			// An icon without MonsterData is treated as a helper: its OtherUserData becomes
			// SelectAssistant and SelectMonster is cleared. Otherwise the icon's monster is
			// selected and SelectAssistant is cleared.
			if (this.GetComponent<OtherUserIconData> ().MonsterData == null) {
				_sortieData.SelectMonster = null;
				_sortieData.SelectAssistant = this.GetComponent<OtherUserIconData> ().OtherUserData;
			} else {
				_sortieData.SelectMonster = this.GetComponent<OtherUserIconData>().MonsterData;
				_sortieData.SelectAssistant = null;
			}

			// Raised only after both selections and the source icon are stored.
			_sortieData.DetailsBaseUpdateFlag = true;

			_btnOn = false;
		}
	}
}
