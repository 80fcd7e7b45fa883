/*
 * Poster button that plays the shared scale tween and then opens the scene's web view.
 */
using UnityEngine;

namespace Pluto.Raid
{
	public class RaidPosterBtn : MonoBehaviour
	{
		private bool _btnOn										// ボタンON
		= false;

		private RaidMenuData _raidmenuData;					// 共有データクラス
		
		[SerializeField]
		private string _seName;
		
		// Use this for initialization
		private void Awake()
		{
			_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
		}
		
		/// <summary>
		/// ボタンクリック時のアニメーション
		/// </summary>
		public void BtnClickAnim()
		{
			// _btnOn stays true from the first click until BtnClick runs, so taps during the tween
			// add no second callback.
			if( _btnOn )
			{
				return;
			}
			
			TweenScale btnClickAnime = _raidmenuData.SetBtnClickAnime( this.gameObject );
			btnClickAnime.ResetToBeginning();
			btnClickAnime.PlayForward();
			EventDelegate.Add( btnClickAnime.onFinished, this.BtnClick );
			_btnOn = true;
		}
		
		/// <summary>
		/// ボタンクリック時
		/// </summary>
		public void BtnClick()
		{
			_raidmenuData.SePlay( this._seName );
			_raidmenuData.SetMaskDisp( false );
			// The sound and the mask change happen even when this guard returns early.
			if(!_btnOn)
			{
				return;
			}
			
			GameObject scene_obj = GameObject.Find("RaidMenu");
			SceneRaidMenu scene = scene_obj.GetComponent<SceneRaidMenu>();
			scene.ShowWebView_();
			_btnOn = false;
		}
	}
}
