/*
 * Shows either the stage info child or the raid info child, depending on whether the previous
 * scene was RaidMenu. Awake finds both children so Start can switch them, and exactly one is
 * active afterwards.
 */
namespace Pluto.Sortie {
	using UnityEngine;
	using Pluto;

	// ステージ情報とレイド情報の表示の切り替え処理
	public class SortieShowInfomation : MonoBehaviour {
		private GameObject StageInfo;
		private GameObject RaidInfo;

		void Awake()
		{
			GameObject main = this.gameObject;
			StageInfo = main.transform.FindChild("StageInfo").gameObject;
			RaidInfo = main.transform.FindChild("RaidInfo").gameObject;
		}

		void Start() {
			// PrevSceneがRaidの時
			if(Director.PrevScene == "RaidMenu")
			{
				StageInfo.SetActive(false);
				RaidInfo.SetActive(true);
			}
			else
			{
				StageInfo.SetActive(true);
				RaidInfo.SetActive(false);
			}
		}

		void Update() {
		}

	}
}
