using UnityEngine;

namespace Pluto.Raid
{
	public class RaidMenuRaidSummonsBtn : MonoBehaviour
	{
		[SerializeField]
		private string _seName;
		
		private RaidMenuData _raidmenuData;					// 共有データクラス
		
		// Use this for initialization
		private void Awake()
		{
			_raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
		}
		
		// Use this for initialization
		private void Start()
		{
		}
		
		// Update is called once per frame
		private void Update()
		{
		}
		
		// レイドリストボタンクリック
		public void RaidListBtnClick()
		{
					// Alive
					// レイドリストボタンクリックアニメーション
			TweenScale btnClickAnime = _raidmenuData.SetBtnClickAnime( this.gameObject );
			btnClickAnime.ResetToBeginning();
			btnClickAnime.PlayForward();
			EventDelegate.Add( btnClickAnime.onFinished, this.ChallengeBtnClick );
		}
		
		// マストボタン
		public void ChallengeBtnClick()
		{
			_raidmenuData.SePlay( _seName );						// SE再生
			_raidmenuData.SelectRaidMonster	= 0;					// 選択ボスを保持
			GameObject scene_obj = GameObject.Find("RaidMenu");
			SceneRaidMenu scene = scene_obj.GetComponent<SceneRaidMenu>();
			scene.OnServerBossSummonsConnector_();
		}
	}
}
