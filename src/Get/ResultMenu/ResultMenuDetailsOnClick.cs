/*
 * Back button on the monster details screen. A tap plays the button's release tween, shows the
 * mask and plays the sound; when the tween finishes, ResultMenuDetailsSetBase on the BaseData
 * object is asked to close the details. _btnOn ignores further taps until that close has been
 * requested.
 */
using UnityEngine;
using Pluto.Menu;

namespace Pluto.Menu
{
	public class ResultMenuDetailsOnClick : MonoBehaviour
	{
		private	ResultMenuData	_resultMenuData = null;
		private bool			_btnOn = false;
		
		[SerializeField]
		private string _seName;
		
		void Start ()
		{
			// GameObject.Find only returns active objects, so ResultMenuData must be active when
			// this starts.
			_resultMenuData = GameObject.Find("ResultMenuData").GetComponent<ResultMenuData>();
		}
		
		/// <summary>
		/// 戻るボタンをタッチしたときの処理です。
		/// </summary>
		public void OnBackBtnClick()
		{
			if (_btnOn)
			{
				return;
			}
			
			// 遷移アニメを行います。
			TweenScale tween = _resultMenuData.SetBtnClickAnime(this.gameObject);
			tween.ResetToBeginning();
			tween.PlayForward();
			
			// アニメ終了後のcallbackを設定します。
			EventDelegate.Add(tween.onFinished, OnBackBtnClickEnd);
			
			// 決定音
			_resultMenuData.SePlay(_seName);
			//タッチスタート後二度押し防止のためボタンフラグをセットする。
			_btnOn = true;

		}
		
		/// <summary>
		/// 画面遷移アニメ終了後に実行する処理です。
		/// </summary>
		private void OnBackBtnClickEnd()
		{
			if (!_btnOn)
			{
				return;
			}
			
			// マスク表示
			_resultMenuData.SetMaskDisp(true);
			
			ResultMenuDetailsSetBase base_obj = GameObject.Find("BaseData").GetComponent<ResultMenuDetailsSetBase>();
			base_obj.EndDetails();
			
			_btnOn = false;

		}
	}
}
