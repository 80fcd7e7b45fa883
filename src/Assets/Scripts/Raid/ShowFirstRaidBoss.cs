/*
 * Fills the raid challenge plate for a boss taken from the summon response held in the scene's
 * RaidMenuData. It sets the attack button, name, level, summoner, HP gauge and text, the time
 * left, and an instantiated, scaled boss model. Awake looks up RaidMenuData, OnEnable writes the
 * remaining seconds and status to the plate's RaidFirstInfoPlate, and Start caches the
 * AssetsController. On the first LateUpdate where RaidMenuData.ShowBossFlag is false, the flag is
 * set and Boss builds the plate, writing seconds and status again from other fields. Boss also
 * stores the boss name and level in the shared RaidWork.
 */
using UnityEngine;
using Pluto.Engine;
namespace Pluto.Raid
{
    /// <summary>
    /// RAIDレイドバトル詳細：画像読み込み
    /// ShowFirstRaidBoss
    /// 
    /// ボスのステータス画像データの読み込みを行う。
    /// class ShowFirstRaidBoss
    /// </summary>
    public class ShowFirstRaidBoss :MonoBehaviour
    {
        AssetsController assetsControl;
        private GameObject monsObj;
        private RaidMenuData _raidmenuData;

        UISprite Gauge;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ShowFirstRaidBoss() {
        }

        /// <summary>
        /// レイドデータ
        /// </summary>
        void Awake()
        {
            // The object is found by name. If no RaidMenuData object exists, GetComponent is
            // called on null and throws, which leaves _raidmenuData null for every later method.
            _raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
        }

        /// <summary>
        /// データ読み込み開始
        /// </summary>
        void OnEnable()
        {
            //残り時間表示
            ShowLimitTime();
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        void Start()
        {
            // Unity runs Start before the first LateUpdate, so assetsControl is already set when
            // Boss asks it for the monster prefab.
            assetsControl = SingletonBase<AssetsController>.Instance;
        }




        /// <summary>
        /// 討伐終了間近詳細表示
        /// </summary>
        void ShowLimitTime()
        {
            GameObject Field = this.gameObject;
            GameObject limitObj = Field.transform.FindChild("RaidChallengeInfoPlate").gameObject;

            //現在時間取得
            System.DateTime now = NxDateTime.TaipeiNow();
            // Formatting to whole seconds and parsing back drops the fraction of a second from the
            // current time, so the difference below is counted from the start of the current
            // second.
            string TaipeiTimeNow = now.ToString("yyyy-MM-dd HH:mm:ss");
            System.DateTime datenow = System.DateTime.Parse(TaipeiTimeNow);
            //ご褒美指定開始終了時間取得
            System.DateTime timelast = _raidmenuData.SummonRaidResponse.SummonRaid.LastTime;

            //差分時間取得
            System.TimeSpan datespan = timelast - datenow;
            
            //プレートの残り時間ぶち込み
            RaidFirstInfoPlate SetSec = limitObj.GetComponent<RaidFirstInfoPlate>();
            // If the plate has no RaidFirstInfoPlate, nothing is written and no error is raised.
            if (SetSec != null)
            {
                // The cast truncates toward zero. With LastTime 12:00:00 and a truncated now of
                // 11:58:30, sec becomes 90; a LastTime in the past gives a negative count.
                SetSec.sec = (long)datespan.TotalSeconds;

                // Status here comes from the summon response. Boss later overwrites both sec and
                // raidStatus, using SummonLastTime and RaidInfo[SelectRaidMonster].
                SetSec.raidStatus = (long)_raidmenuData.SummonRaidResponse.SummonRaid.SummonStatus;
            }

        }


        /// <summary>
        /// Runs once, from LateUpdate. SelectRaidMonster must be a valid index into RaidInfo,
        /// because the status is read from there below.
        /// </summary>
        void Boss()
        {
            //選択しているのをとってきます
            int SelectMonster = _raidmenuData.SelectRaidMonster;

            //選択ボスのレベル、スプライト、プレートの位置情報をセッティングする
            GameObject Field = this.gameObject;


            GameObject FullAttackObj = Field.transform.FindChild("FullAttackBtn").gameObject;
            GameObject NonFullAttackObj = Field.transform.FindChild("NonFullAttackBtn").gameObject;
                // Exactly one of the two buttons stays active. The full attack button shows when
                // the full-power cost is within the ticket count (cost 3 with 3 tickets shows it);
                // otherwise the non-full one shows.
                if (_raidmenuData.SummonRaidResponse.SummonRaid.FullPowerCost <= _raidmenuData.CheckInfoRaidResponse.TicketNum){
                    FullAttackObj.SetActive(true);
                    NonFullAttackObj.SetActive(false);
                }
                else{
                    FullAttackObj.SetActive(false);
                    NonFullAttackObj.SetActive(true);
                }
            

            GameObject BossInfoPlateObj =  Field.transform.FindChild("RaidChallengeInfoPlate").gameObject;

            UILabel BossNameFont = BossInfoPlateObj.transform.FindChild("BossNameFont").GetComponent<UILabel>();
            BossNameFont.text = Localized.Text(_raidmenuData.SummonRaidResponse.SummonRaid.Name);

            //遷移のためにボスの名前を保存しておく
            GameData.RaidWork raidWork = Director.GameData.GetRaidWork();
            raidWork.BossName = Localized.Text(_raidmenuData.SummonRaidResponse.SummonRaid.Name);

            UILabel BossLevelFont = BossInfoPlateObj.transform.FindChild("BossLevelFont").GetComponent<UILabel>();
            BossLevelFont.text = "LV."+ _raidmenuData.SummonRaidResponse.SummonRaid.Level.ToString();
            GameHelper.Log("ボスレベル:" + _raidmenuData.SummonRaidResponse.SummonRaid.Level);
            raidWork.BossLevel = _raidmenuData.SummonRaidResponse.SummonRaid.Level.ToString();

            UILabel SummonPlayerFont = BossInfoPlateObj.transform.FindChild("SummonPlayerFont").GetComponent<UILabel>();
            SummonPlayerFont.text = _raidmenuData.SummonRaidResponse.SummonRaid.SummonerName;

            //基本ステータス
            long MaxHp = _raidmenuData.SummonRaidResponse.SummonRaid.MaxHp;

            //現在のＨＰ
            long HP = _raidmenuData.SummonRaidResponse.SummonRaid.Hp;

            //ゲージの増減処理
            Gauge = BossInfoPlateObj.transform.FindChild("GaugeBar").GetComponent<UISprite>();
            // Gauge must be assigned just above, because SetGaugeBar reads the field rather than
            // taking the sprite as a parameter. HP 0 is not special-cased here, so the bar is
            // sized to zero width.
            SetGaugeBar(MaxHp,HP);

            //HP文字表示
            NumberOfSprites BossHP = BossInfoPlateObj.transform.FindChild("BossHP").GetComponent<NumberOfSprites>();
            BossHP.text = HP.ToString() + "/" + MaxHp.ToString();


            //現在時間取得
            System.DateTime now = NxDateTime.TaipeiNow();
            string TaipeiTimeNow = now.ToString("yyyy-MM-dd HH:mm:ss");
            System.DateTime datenow = System.DateTime.Parse(TaipeiTimeNow);
            //ご褒美指定開始終了時間取得
            System.DateTime timelast = _raidmenuData.SummonLastTime;

            //差分時間取得
            System.TimeSpan datespan = timelast - datenow;

            //プレートの残り時間ぶち込み
            RaidFirstInfoPlate SetSec = BossInfoPlateObj.GetComponent<RaidFirstInfoPlate>();
            if (SetSec != null)
            {
                SetSec.sec = (long)datespan.TotalSeconds;

                // The status index uses SelectRaidMonster, while the rest of the plate reads the
                // summon response.
                SetSec.raidStatus = (long)_raidmenuData.RaidInfo[SelectMonster].SummonStatus;
            }


            //ボスモンスターのプレハブ取得
            monsObj = assetsControl.GetMonsterPrefab(_raidmenuData.SummonRaidResponse.SummonRaid.MonsterModelId);
            
            //モンスターが見つからない場合、無する
            //見つかった場合は、参照をさして、スプライトを作る
            if (monsObj != null) { 
                MonsterSetSprite(_raidmenuData, monsObj);
            }
        }

        /// <summary>
        /// ゲージバー増減処理
        /// </summary>
        void SetGaugeBar(long baseHP,long nowHP)
        {
            //最大が310
            long bardot = (310 * nowHP) / baseHP;

            // bardot scales 310 units by the HP ratio using integer division. MaxHp 1000 with HP
            // 250 gives 77 (77.5 truncated), full HP gives 310 and HP 0 gives 0. A MaxHp of 0
            // throws DivideByZeroException.
            UIRect drect = Gauge.GetComponent<UIRect>();
            Vector3 localPos = drect.transform.localPosition;
            drect.SetRect(0, 0, bardot, 16);
            // The local position read before SetRect is written back after it, so the bar keeps
            // its placement and only its size changes.
            drect.transform.localPosition = localPos;
        }




        //終了間近のモンスターセッティング
        public void MonsterSetSprite(RaidMenuData data,GameObject monster)
        {
            //詳細ボスオブジェクトのセットアップ＾＾
            if (monster != null)
            {
                // Each call creates a new instance, and the reference in RaidMenuData is replaced
                // with it.
                data.DetaileMonsterObj = Instantiate(monster) as GameObject;

                // GameObject.Find only finds active objects. If no active FirstChallengeLocator
                // exists, the parent assignment below throws.
                GameObject detaileChallenge = GameObject.Find("FirstChallengeLocator");
                //ボスの大きさを変えるためのスケール疑似計算method
                data.DetaileMonsterObj.transform.parent = detaileChallenge.transform;

                PLBtlUnit setMonsterInfo = data.DetaileMonsterObj.GetComponent<PLBtlUnit>();
                //詳細ボスの移動とシナリオモードを禁止
                setMonsterInfo.rigidbody2D.isKinematic = true;
                setMonsterInfo.IsStandalone = true;
                setMonsterInfo.ApplyAttachSequence(PLObjUnit.SkillEnter, true);

                //スケール計算
                //下限値（ここでは、プレートの幅が基準）
                float lowerlimit = 0.6f;
                //今回の相手の幅が、設定幅以上の場合は、下限値を適用
                if (lowerlimit <= setMonsterInfo.ShapeBounds.extents.x)
                {
                    // Models whose half-width is at least 0.6 are shrunk to that width. For
                    // example, extents.x 1.2 with MonsterScale 1 gives 1 × 0.6 / 1.2 = 0.5, while
                    // narrower models keep MonsterScale unchanged.
                    setMonsterInfo.Scale = data.MonsterScale * (lowerlimit / setMonsterInfo.ShapeBounds.extents.x);
                }

                else
                {
                    //親から指定されたスケールで当てはめる
                    setMonsterInfo.Scale = data.MonsterScale;
                }
                // Set after parenting, so this position is relative to the locator, not to the
                // world.
                data.DetaileMonsterObj.transform.localPosition = new Vector3(-1.5f, 0.5f, 0);
                GameHelper.Log(setMonsterInfo.ShapeBounds);

            }
            else
            {
                // The callers in this class only pass a non-null prefab, so this branch runs only
                // when the public method is called with null.
                data.DetaileMonsterObj = null;
            }

        }




        /// <summary>
        /// The flag is set before Boss runs, so if Boss throws it is not retried. Any other
        /// component sharing this RaidMenuData also sees the flag as already set.
        /// </summary>
        void LateUpdate()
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
