/*
 * Click handlers for the raid rescue dialog that hand every action to the RaidMenuData found by
 * name at Awake. Each animation method plays a scale tween taken from RaidMenuData and then runs
 * the matching click handler when it finishes. Both handlers hide the mask and play the sound
 * named in the inspector. One then sends a rescue request, and the other sets the retry flag and
 * fetches the rescue list again.
 */
using UnityEngine;

using Pluto;
using Pluto.Network;


namespace Pluto
{
	namespace Raid
	{
		public class ReliefBtnClick : MonoBehaviour
		{
			private RaidMenuData _raidmenuData;
			[SerializeField]
			private string _seName;

			void Awake()
			{
				//起動時に参照するコンポーネントの関係で、Awake時に取得。
				// raidmenuDataの取得.
				this._raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
			}

			void Start()
			{
			}

			void Update()
			{
			}

			public void AgreeBtnClickAnim()
			{
				TweenScale _scale = this._raidmenuData.SetBtnClickAnime(this.gameObject);
				// Resetting first makes each click replay the tween from its starting scale.
				_scale.ResetToBeginning();
				_scale.PlayForward();
				// The handler is called from onFinished, so the click effect completes before the
				// request is sent.
				EventDelegate.Add(_scale.onFinished, this.AgreeBtnClick);
			}

			// はいボタンを押下時.
			public void AgreeBtnClick()
			{
				this._raidmenuData.SetMaskDisp(false);

				this._raidmenuData.SePlay(this._seName);

				// 救援要請を送信する.
				this._raidmenuData.OnServerSendRescueConnector_();
			}

			public void RetryBtnClickAnim()
			{
				TweenScale _scale = this._raidmenuData.SetBtnClickAnime(this.gameObject);
				_scale.ResetToBeginning();
				_scale.PlayForward();
				EventDelegate.Add(_scale.onFinished, this.RetryBtnClick);
			}

			// 再試行ボタンを押下時.
			public void RetryBtnClick()
			{
				this._raidmenuData.SetMaskDisp(false);
				this._raidmenuData.SePlay(this._seName);

				// 再帰動作フラグをON.
				this._raidmenuData.RescueListRetryFlag = true;

				// 最新の救援リストを再度受信する.
				this._raidmenuData.OnServerRescueListConnector_();
			}
		}
	}
}
