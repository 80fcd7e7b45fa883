/*
 * Shows an advert banner animation as a child of this object, loops it, and passes press and
 * drag-out input to the attached TapReaction. SetAdvertStart builds or reuses the banner, Update
 * restarts it at its end frame, and DestroyAdvert removes it.
 */
using Pluto.Model;
using UnityEngine;

namespace Pluto.Menu
{
	/// <summary>
	/// ガチャ宣伝バナーの制御
	/// </summary>
	public class ShakeGachaAdvert : MonoBehaviour
	{
		[SerializeField]
		private GameObject _maskLayer;
		/// <summary>
		/// 表示宣伝バナー
		/// </summary>
		private SojournSSA _advertSSA;
		/// <summary>
		/// 宣伝DMV
		/// </summary>
		private Script_SpriteStudio_DrawManagerView _advertDMV;
		/// <summary>
		/// 宣伝SSPR
		/// </summary>
		private Script_SpriteStudio_PartsRoot _advertSSPR;
		/// <summary>
		/// ボタン入力on
		/// </summary>
		private bool _btnOn = false;
			
		/// <summary>
		/// 初期化処理
		/// </summary>
		void Start ()
		{

		}
		
		/// <summary>
		/// フレーム更新
		/// </summary>
		void Update ()
		{
			// Only _advertSSA is tested, because _advertSSPR is assigned together with it in
			// SetAdvertStart.
			if (_advertSSA != null)
			{
				// Replays from frame 0 once the end frame is reached, so the banner loops.
				if (_advertSSPR.FrameNoNow >= _advertSSPR.FrameNoEnd)
				{
					_advertSSPR.AnimationPlay(0);
				}
			}
		}

		/// <summary>
		/// 宣伝生成
		/// </summary>
		public void SetAdvertStart(ResourceCache cache, int drawOfs, string sef, string agency, EventInfo eventInfo)
		{
			// A new banner is built only when none exists or the current object's name matches
			// neither sef nor agency; otherwise only the draw offset changes.
			if (_advertSSA == null || (_advertSSA != null && _advertSSA.gameObject.name != sef && _advertSSA.gameObject.name != agency))
			{
				if (_advertSSA != null)
				{
					DestroyAdvert();
				}
				GameObject obj = null;
				// The sef resource is tried first, and agency is the fallback when sef is null or
				// not found.
				if (sef != null)
				{
					obj = cache.GetResource(sef, typeof(GameObject)) as GameObject;
				}
				if (obj == null)
				{
					obj = cache.GetResource(agency, typeof(GameObject)) as GameObject;
				}
				if (obj != null)
				{
					_advertSSA = SojournSSA.Factory(obj, null, true);
					if (_advertSSA != null)
					{
						_advertSSA.transform.parent = this.transform;
						_advertSSA.gameObject.layer = LayerMask.NameToLayer("UI");
						// Places the banner at this object's origin, offset by -1 on z.
						_advertSSA.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
						_advertSSA.transform.localScale = this.gameObject.transform.localScale;
						_advertSSPR = _advertSSA.SSRoot;
						_advertDMV = _advertSSA.SSView;
						_advertDMV.OffsetDrawQueue = drawOfs;
					}
				}
			}
			else
			{
				_advertDMV.OffsetDrawQueue = drawOfs;
			}
		}
		/// <summary>
		/// 宣伝破棄
		/// </summary>
		public void DestroyAdvert()
		{
			if (_advertSSA != null)
			{
				Object.DestroyImmediate(_advertSSA.gameObject, true);
				// Clearing _advertSSA makes Update stop looping and the next SetAdvertStart build
				// a new banner.
				_advertSSA = null;		
			}
		}

		/// <summary>
		/// バナータップ時
		/// </summary>
		public void OnWebViewBtnClick()
		{
		}
		public void OnWebViewBtnClickEnd()
		{
		}

		private TweenScale SetBtnClickAnime()
		{
			// Turns on the mask layer before handing back the TapReaction release tween.
			_maskLayer.SetActive(true);
			TapReaction UIButton = this.GetComponent<TapReaction>();
			
			return UIButton.ReleaseTween;
		}
		public void OnNoTapCheck(bool isPressed)
		{
			TapReaction UIButton = this.GetComponent<TapReaction>();

			if (_btnOn) {
				return;
			}
			
			UIButton.SetPressCheck(isPressed);
		}	
		public void OnNoGragOutCheck()
		{
			TapReaction UIButton = this.GetComponent<TapReaction>();
			
			if (_btnOn) {
				return;
			}
			
			UIButton.SetDragOut();
		}
	}
}
