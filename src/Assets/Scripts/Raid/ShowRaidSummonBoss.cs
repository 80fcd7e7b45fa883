/*
 * Shows the selected boss's localized name and level on the RaidSummonInfoPlate child, read from
 * RaidInfo at RaidMenuData.SelectRaidMonster. Awake finds RaidMenuData by object name. The first
 * Update that sees ShowBossFlag false sets the flag and runs Boss once.
 */
using UnityEngine;
namespace Pluto.Raid
{
    /// <summary>
    /// RAIDレイドバトル詳細：画像読み込み
    /// ShowRaidSummonBoss
    /// 
    /// ボスのステータス画像データの読み込みを行う。
    /// class ShowRaidSummonBoss
    /// </summary>
    public class ShowRaidSummonBoss :MonoBehaviour
    {
        private RaidMenuData _raidmenuData;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ShowRaidSummonBoss() {
        }

        /// <summary>
        /// レイドデータ
        /// </summary>
        void Awake()
        {
            _raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
        }

        void Start()
        {
            
        }




        void Boss()
        {
            //選択しているのをとってきます
            int SelectMonster = _raidmenuData.SelectRaidMonster;

            //選択ボスのレベル、スプライト、プレートの位置情報をセッティングする
            GameObject Field = this.gameObject;
            // A missing RaidSummonInfoPlate child throws here when .gameObject is read.
            GameObject BossInfoPlateObj = Field.transform.FindChild("RaidSummonInfoPlate").gameObject;

            UILabel BossNameFont = BossInfoPlateObj.transform.FindChild("BossNameFont").GetComponent<UILabel>();
            BossNameFont.text = Localized.Text(_raidmenuData.RaidInfo[SelectMonster].Name);

            UILabel BossLevelFont = BossInfoPlateObj.transform.FindChild("BossLevelFont").GetComponent<UILabel>();
            BossLevelFont.text = "Lv." + _raidmenuData.RaidInfo[SelectMonster].Level.ToString();
            GameHelper.Log("ボスレベル:" + _raidmenuData.RaidInfo[SelectMonster].Level);

        }

        /// <summary>
        /// Update runs before LateUpdate within a frame. So on a shared RaidMenuData, this
        /// component claims ShowBossFlag ahead of any LateUpdate-based boss component in the same
        /// frame.
        /// </summary>
        void Update()
        {
            //終了後にボスを表示するフラグがたっていない場合にのみ表示する
            if (!_raidmenuData.ShowBossFlag)
            {
                //ボスを表示したのでフラグを立てる
                _raidmenuData.ShowBossFlag = true;
                Boss();
            }

        }
    }
}
