/*
 * Long-press icon for party selection. A press held for _IntervalAction seconds without the scroll
 * view moving plays the click tween and sound effect, then routes the sortie menu to DETAILS with
 * SortieData.SelectMonster taken from the icon. Any change in the scroll view's x or y during the
 * press cancels it. Unlike SortieHoldPressBtn, it does not resize its collider, uses only its own
 * _btnOn as a guard, and leaves SelectAssistant untouched.
 */
namespace Pluto.Sortie {
	using Pluto;
	using UnityEngine;


	/**
	 * 長押し対策込みのボタン
	 *
	 * 押したままスクロールした場合は長押しとして扱いません
	 */
	[RequireComponent(typeof(UIButton))]
	public class SortiePartySelHoldIcon : MonoBehaviour {
		private float _NextTime;
		private SortieData _sortieData;
		private bool _Pressed;

		private bool _pressNotScroll = true;
		private Vector3 _scrollPos = new Vector3();

		[SerializeField]
		private float _IntervalAction = 0.5f;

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
				// Example: pressed at 3.0 with the 0.5 interval, this fires on the first frame
				// after 3.5. _Pressed is cleared, so it fires once and the scroll check below is
				// skipped for that press.
				if( _NextTime < Time.realtimeSinceStartup ) {
					_NextTime = Time.realtimeSinceStartup + _IntervalAction;
					_Pressed = false;
					ReturnSortieDetailsBtnClickHp ();
				}
			}
			
			if(_Pressed && _pressNotScroll)
			{
				UIDragScrollView dragScrollView = (UIDragScrollView)GetComponent<UIDragScrollView>();
				if(dragScrollView != null && dragScrollView.scrollView != null)
				{
					// Exact comparison: any movement at all counts as scrolling, unlike the 2-unit
					// tolerance in SortieHoldPressBtn.
					if(_scrollPos.x != dragScrollView.scrollView.transform.localPosition.x
					   || _scrollPos.y != dragScrollView.scrollView.transform.localPosition.y)
					{
						_pressNotScroll = false;
					}
				}
			}
		}
		private void OnPress(bool pressed)
		{
			// Presses and releases are ignored while a tween is pending.
			if(_btnOn)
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
				TapReaction reaction = GetComponent<TapReaction>();
				if(reaction != null)
				{
					reaction.SetTap();
				}
			}
			else {
				// A release ends the hold, so a press shorter than the interval opens nothing.
				_pressNotScroll = false;
			}
			_Pressed = pressed;
			_NextTime = Time.realtimeSinceStartup + _IntervalAction;
		}

		public void ReturnSortieDetailsBtnClickHp()
		{
			if(_btnOn)
			{
				return;
			}


			// リアクション
			TapReaction reaction = GetComponent<TapReaction>();
			if(reaction != null)
			{
				reaction.SetRelease();
			}

			TweenScale btnScale = _sortieData.SetBtnClickAnime(this.gameObject);
			btnScale.ResetToBeginning();
			btnScale.PlayForward();

			EventDelegate.Add(btnScale.onFinished, this.ReturnSortieDetailsBtnClickHpEnd);
			_sortieData.SePlay(_seName);

			_btnOn = true;
		}
		private void ReturnSortieDetailsBtnClickHpEnd()
		{
			if(!_btnOn)
			{
				return;
			}


			SceneSortieMenu sortie = GameObject.Find("SortieMain").GetComponent<SceneSortieMenu>();
			// DetaileMonsterIconObj is cleared, so no source icon is recorded on this path.
			_sortieData.DetaileMonsterIconObj = null;
			sortie.root_id = SceneSortieMenu.SORTIE_ROOT_ID.DETAILS;
			// Both branches end up storing MonsterData as it is, including null.
			if (this.GetComponent<OtherUserIconData> ().MonsterData == null) {
				_sortieData.SelectMonster = null;
			} else {
				_sortieData.SelectMonster = this.GetComponent<OtherUserIconData>().MonsterData;
			}
			_sortieData.DetailsBaseUpdateFlag = true;

			_btnOn = false;
		}
	}
}
