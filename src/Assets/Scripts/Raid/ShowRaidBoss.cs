/*
 * Fills the raid challenge plate for the selected boss, in one of two modes chosen by the
 * serialized _challengemode. Mode 0 reads the challenge list RaidInfoChallengeTmp and RaidInfo at
 * SelectRaidMonster; any other value reads the single RaidResult. Awake finds RaidMenuData and
 * caches the gauge object, and Start caches the AssetsController and writes remaining seconds and
 * status to the plate's RaidInfoPlate. The first LateUpdate that sees RaidMenuData.ShowBossFlag
 * false sets the flag and runs Boss or AfterBoss. Those choose the attack buttons from ticket
 * counts, fill the plate, store name and level in RaidWork, and instantiate the scaled boss model
 * under a mode-specific locator.
 */
using UnityEngine;
using Pluto.Engine;
namespace Pluto.Raid
{
    /// <summary>
    /// RAIDレイドバトル詳細：画像読み込み
    /// ShowRaidBoss
    /// 
    /// ボスのステータス画像データの読み込みを行う。
    /// class ShowRaidBoss
    /// </summary>
    public class ShowRaidBoss :MonoBehaviour
    {
        AssetsController assetsControl;
        private GameObject monsObj;
        private RaidMenuData _raidmenuData;

        UISprite Gauge;

        /// <summary>
        /// Set in the inspector. A value of 0 selects Boss, ChallengeLocator and the
        /// RaidInfoChallengeTmp data; every other value selects AfterBoss, ReChallengeLocator and
        /// RaidResult.
        /// </summary>
        [SerializeField]
        private int _challengemode;

        /// <summary>
        /// Cached in Awake so that Boss and AfterBoss can hide the whole gauge when HP is 0.
        /// </summary>
        GameObject GaugeObj;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ShowRaidBoss() {
        }

        /// <summary>
        /// レイドデータ
        /// </summary>
        void Awake()
        {
            // RaidMenuData must exist before this Awake runs. Start, LateUpdate and every plate
            // method read _raidmenuData.
            _raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
            GameObject Field = this.gameObject;
            GameObject BossInfoPlateObj = Field.transform.FindChild("RaidChallengeInfoPlate").gameObject;
            // A missing plate or GaugeBar child throws here, because the found transform is
            // dereferenced directly.
            GaugeObj = BossInfoPlateObj.transform.FindChild("GaugeBar").gameObject;
        }

        void Start()
        {
            // ShowLimitTime runs only after assetsControl and _raidmenuData are set. It runs once
            // per component, not on every enable.
            assetsControl = SingletonBase<AssetsController>.Instance;
            //表示する時に秒の処理がするので、ここに置く
            ShowLimitTime();

        }

        /// <summary>
        /// The flag is set before the plate is built, so a throw inside Boss or AfterBoss is not
        /// retried on later frames.
        /// </summary>
        void LateUpdate()
        {
            //終了後にボスを表示するフラグがたっていない場合にのみ表示する
            if (!_raidmenuData.ShowBossFlag)
            {
                //ボスを表示したのでフラグを立てる
                _raidmenuData.ShowBossFlag = true;
                // The mode branch matches the one in ShowLimitTime and MonsterSetSprite, so the
                // data source, time source and locator always agree.
                if (_challengemode == 0)
                {
                    Boss();
                }
                else
                {
                    AfterBoss();
                }
            }
        }


        /// <summary>
        /// Both branches compute whole seconds left as LastTime minus the current time, with the
        /// fraction of a second dropped by the format-and-parse round trip. The result and a status
        /// are then written to RaidInfoPlate. There is no null check on that component, so a plate
        /// without it throws.
        /// </summary>
        void ShowLimitTime()
        {
            //芳香なので、モードによる処理を振り分けます


            if (_challengemode == 0)
            {

                GameObject Field = this.gameObject;
                GameObject limitObj = Field.transform.FindChild("RaidChallengeInfoPlate").gameObject;

                //indexGet

                int idx = _raidmenuData.SelectRaidMonster;
                //プレートの残り時間ぶち込み
                RaidInfoPlate SetSec = limitObj.GetComponent<RaidInfoPlate>();


                //現在時間取得
                System.DateTime now = NxDateTime.TaipeiNow();
                string TaipeiTimeNow = now.ToString("yyyy-MM-dd HH:mm:ss");
                System.DateTime datenow = System.DateTime.Parse(TaipeiTimeNow);
                //ご褒美指定開始終了時間取得
                System.DateTime timelast = _raidmenuData.RaidInfoChallengeTmp[idx].LastTime;

                //差分時間取得
                System.TimeSpan datespan = timelast - datenow;


                // The cast truncates toward zero. For example, a LastTime 45 seconds ahead gives
                // 45, and an expired one gives a negative value.
                SetSec.sec = (long)datespan.TotalSeconds;

                // In mode 0 the status comes from RaidInfo. Boss later replaces it with the status
                // from RaidInfoChallengeTmp at the same index.
                SetSec.raidStatus = (long)_raidmenuData.RaidInfo[idx].SummonStatus;
            }
            else
            {
                GameObject Field = this.gameObject;
                GameObject limitObj = Field.transform.FindChild("RaidChallengeInfoPlate").gameObject;

                //プレートの残り時間ぶち込み
                RaidInfoPlate SetSec = limitObj.GetComponent<RaidInfoPlate>();


                //現在時間取得
                System.DateTime now = NxDateTime.TaipeiNow();
                string TaipeiTimeNow = now.ToString("yyyy-MM-dd HH:mm:ss");
                System.DateTime datenow = System.DateTime.Parse(TaipeiTimeNow);
                //ご褒美指定開始終了時間取得
                System.DateTime timelast = _raidmenuData.RaidResult.LastTime;

                //差分時間取得
                System.TimeSpan datespan = timelast - datenow;


                SetSec.sec = (long)datespan.TotalSeconds;

                SetSec.raidStatus = (long)_raidmenuData.RaidResult.SummonStatus;
            }
        }

        /// <summary>
        /// SelectRaidMonster must be a valid index into both RaidInfoChallengeTmp and RaidInfo,
        /// since the labels, HP and time read from both.
        /// </summary>
        void Boss()
        {
            //選択しているのをとってきます
            int SelectMonster = _raidmenuData.SelectRaidMonster;



            //遷移のためにボスの名前を保存しておく
            GameData.RaidWork raidWork = Director.GameData.GetRaidWork();

            //まずは、初回か通常かを分岐する
            if ((int)_raidmenuData.RaidInfoChallengeTmp[SelectMonster].NormalCost == 0)
            {
                // Any NormalCost that casts to int 0 marks the first raid. This flag drives the
                // button choice below and stays in RaidWork for later screens.
                raidWork.IsFirstRaid = true;
            }
            else
            {
                raidWork.IsFirstRaid = false;
            }

           

            GameHelper.Log("NormalCost:" + _raidmenuData.RaidInfoChallengeTmp[SelectMonster].NormalCost);

     
            //選択ボスのレベル、スプライト、プレートの位置情報をセッティングする
            GameObject Field = this.gameObject;


            // Each FindChild(...).gameObject throws if the named child is missing. All seven
            // buttons must therefore exist under this object, even the ones that end up hidden.
            GameObject FullAttackObj = Field.transform.FindChild("FullAttackBtn").gameObject;
            GameObject NonFullAttackObj = Field.transform.FindChild("NonFullAttackBtn").gameObject;
            GameObject NormalAttackObj = Field.transform.FindChild("NormalAttackBtn").gameObject;
            GameObject NoTicketObj = Field.transform.FindChild("NoTicket").gameObject;

            //ボタン非表示達
            GameObject FirstFullAttackObj = Field.transform.FindChild("FirstFullAttackBtn").gameObject;
            GameObject FirstNonFullAttackObj = Field.transform.FindChild("FirstNonFullAttackBtn").gameObject;
            GameObject FirstNormalAttackObj = Field.transform.FindChild("FirstNormalAttackBtn").gameObject;


            //初回の場合と初回出ない場合で分岐させる
            //分析
            if (Director.GameData.GetRaidWork().IsFirstRaid)
            {

                GameHelper.Log(_raidmenuData.RaidInfoChallengeTmp[SelectMonster].FullPowerCost);
                GameHelper.Log(_raidmenuData.CheckInfoRaidResponse.TicketNum);
                // On a first raid only the First* buttons appear. FirstNormalAttackBtn is always
                // shown, and either FirstFullAttackBtn or FirstNonFullAttackBtn depending on
                // whether FullPowerCost fits TicketNum; NormalCost is not compared.
                if (_raidmenuData.RaidInfoChallengeTmp[SelectMonster].FullPowerCost <= _raidmenuData.CheckInfoRaidResponse.TicketNum)
                {
                    FirstFullAttackObj.SetActive(true);
                    FirstNonFullAttackObj.SetActive(false);
                    FirstNormalAttackObj.SetActive(true);
                    FullAttackObj.SetActive(false);
                    NonFullAttackObj.SetActive(false);
                    NormalAttackObj.SetActive(false);
                    NoTicketObj.SetActive(false);
                }
                else
                {
                    FirstFullAttackObj.SetActive(false);
                    FirstNonFullAttackObj.SetActive(true);
                    FirstNormalAttackObj.SetActive(true);
                    FullAttackObj.SetActive(false);
                    NonFullAttackObj.SetActive(false);
                    NormalAttackObj.SetActive(false);
                    NoTicketObj.SetActive(false);
                }
            }
            else
            {
                //比較による表示分け
                if (_raidmenuData.RaidInfoChallengeTmp[SelectMonster].FullPowerCost <= _raidmenuData.CheckInfoRaidResponse.TicketNum)
                {
                    // The costs are checked in order, full-power cost first and then normal cost.
                    // With FullPowerCost 3, NormalCost 1 and 2 tickets, the second branch shows
                    // NonFullAttackBtn and NormalAttackBtn; with 0 tickets only NoTicket is shown.
                    FirstFullAttackObj.SetActive(false);
                    FirstNonFullAttackObj.SetActive(false);
                    FirstNormalAttackObj.SetActive(false);
                    FullAttackObj.SetActive(true);
                    NonFullAttackObj.SetActive(false);
                    NormalAttackObj.SetActive(true);
                    NoTicketObj.SetActive(false);
                }
                else if (_raidmenuData.RaidInfoChallengeTmp[SelectMonster].NormalCost <= _raidmenuData.CheckInfoRaidResponse.TicketNum)
                {
                    FirstFullAttackObj.SetActive(false);
                    FirstNonFullAttackObj.SetActive(false);
                    FirstNormalAttackObj.SetActive(false);
                    FullAttackObj.SetActive(false);
                    NonFullAttackObj.SetActive(true);
                    NormalAttackObj.SetActive(true);
                    NoTicketObj.SetActive(false);
                }
                else
                {
                    FirstFullAttackObj.SetActive(false);
                    FirstNonFullAttackObj.SetActive(false);
                    FirstNormalAttackObj.SetActive(false);
                    FullAttackObj.SetActive(false);
                    NonFullAttackObj.SetActive(false);
                    NormalAttackObj.SetActive(false);
                    NoTicketObj.SetActive(true);
                }
            }



            GameHelper.Log("選択:" +SelectMonster +"番目");

            GameObject BossInfoPlateObj =  Field.transform.FindChild("RaidChallengeInfoPlate").gameObject;

            UILabel BossNameFont = BossInfoPlateObj.transform.FindChild("BossNameFont").GetComponent<UILabel>();
            // The same localized name is shown on the plate and kept in RaidWork for use after
            // this screen.
            BossNameFont.text = Localized.Text(_raidmenuData.RaidInfoChallengeTmp[SelectMonster].Name);
            raidWork.BossName = Localized.Text(_raidmenuData.RaidInfoChallengeTmp[SelectMonster].Name);

            UILabel BossLevelFont = BossInfoPlateObj.transform.FindChild("BossLevelFont").GetComponent<UILabel>();
            BossLevelFont.text = "Lv." + _raidmenuData.RaidInfoChallengeTmp[SelectMonster].Level.ToString();
            raidWork.BossLevel = _raidmenuData.RaidInfoChallengeTmp[SelectMonster].Level.ToString();

            UILabel SummonPlayerFont = BossInfoPlateObj.transform.FindChild("SummonPlayerFont").GetComponent<UILabel>();
            SummonPlayerFont.text = _raidmenuData.RaidInfoChallengeTmp[SelectMonster].SummonerName;

            //基本ステータス
            long MaxHp = _raidmenuData.RaidInfo[SelectMonster].MaxHp;

            //現在のＨＰ
            long HP = _raidmenuData.RaidInfo[SelectMonster].Hp;


            // HP and MaxHp come from RaidInfo, while the labels use RaidInfoChallengeTmp at the
            // same index. HP 0 hides the whole gauge instead of sizing it to zero width. A MaxHp
            // of 0 with nonzero HP still throws in SetGaugeBar.
            if (HP == 0)
            {
                GaugeObj.SetActive(false);
            }
            else
            {
                GaugeObj.SetActive(true);
                //ゲージの増減処理
                Gauge = BossInfoPlateObj.transform.FindChild("GaugeBar").GetComponent<UISprite>();
                // Gauge is assigned just before this call because SetGaugeBar resizes whatever
                // sprite the field holds.
                SetGaugeBar(MaxHp, HP);
            }



            //HP文字表示
            NumberOfSprites BossHP = BossInfoPlateObj.transform.FindChild("BossHP").GetComponent<NumberOfSprites>();
            BossHP.text = HP.ToString() + "/" +MaxHp.ToString();

            //プレートの残り時間ぶち込み
            RaidInfoPlate SetSec = BossInfoPlateObj.GetComponent<RaidInfoPlate>();


            //現在時間取得
            System.DateTime now = NxDateTime.TaipeiNow();
            string TaipeiTimeNow = now.ToString("yyyy-MM-dd HH:mm:ss");
            System.DateTime datenow = System.DateTime.Parse(TaipeiTimeNow);
            //ご褒美指定開始終了時間取得
            System.DateTime timelast = _raidmenuData.RaidInfoChallengeTmp[SelectMonster].LastTime;

            //差分時間取得
            System.TimeSpan datespan = timelast - datenow;


            // Overwrites the value that ShowLimitTime wrote in Start with a fresh count taken from
            // the same LastTime.
            SetSec.sec = (long)datespan.TotalSeconds;

            // Status here comes from RaidInfoChallengeTmp, replacing the RaidInfo status that
            // ShowLimitTime wrote.
            SetSec.raidStatus = (long)_raidmenuData.RaidInfoChallengeTmp[SelectMonster].SummonStatus;

            GameHelper.Log("raidStatus:" + SetSec.raidStatus);

            //ボスモンスターのプレハブ取得
            monsObj = assetsControl.GetMonsterPrefab(_raidmenuData.RaidInfoChallengeTmp[SelectMonster].MonsterModelId);

            //モンスターが見つからない場合、無する
            //見つかった場合は、参照をさして、スプライトを作る
            if (monsObj != null)
            {
                // A model id with no prefab leaves the locator empty and DetaileMonsterObj
                // unchanged.
                MonsterSetSprite(_raidmenuData, monsObj);
            }
        }



        /// <summary>
        /// Fills the same plate as Boss, but from RaidResult. There is no first-raid case, and the
        /// First* buttons are not touched, so they keep whatever state they already have in the
        /// scene.
        /// </summary>
        void AfterBoss()
        {
    
            //選択ボスのレベル、スプライト、プレートの位置情報をセッティングする
            GameObject Field = this.gameObject;


            GameObject FullAttackObj = Field.transform.FindChild("FullAttackBtn").gameObject;
            GameObject NonFullAttackObj = Field.transform.FindChild("NonFullAttackBtn").gameObject;
            GameObject NormalAttackObj = Field.transform.FindChild("NormalAttackBtn").gameObject;
            // Same order as in Boss. With FullPowerCost 5, NormalCost 2 and 4 tickets, the full
            // check fails and the else-if branch shows NonFullAttackBtn and NormalAttackBtn.
            GameObject NoTicketObj = Field.transform.FindChild("NoTicket").gameObject;


            //比較による表示分け
            if (_raidmenuData.RaidResult.FullPowerCost <= _raidmenuData.CheckInfoRaidResponse.TicketNum)
            {
                FullAttackObj.SetActive(true);
                NonFullAttackObj.SetActive(false);
                NormalAttackObj.SetActive(true);
                NoTicketObj.SetActive(false);
            }
            else if (_raidmenuData.RaidResult.NormalCost <= _raidmenuData.CheckInfoRaidResponse.TicketNum)
            {
                FullAttackObj.SetActive(false);
                NonFullAttackObj.SetActive(true);
                NormalAttackObj.SetActive(true);
                NoTicketObj.SetActive(false);
            }
            else
            {
                FullAttackObj.SetActive(false);
                NonFullAttackObj.SetActive(false);
                NormalAttackObj.SetActive(false);
                NoTicketObj.SetActive(true);
            }

            
            


            GameObject BossInfoPlateObj = Field.transform.FindChild("RaidChallengeInfoPlate").gameObject;

            UILabel BossNameFont = BossInfoPlateObj.transform.FindChild("BossNameFont").GetComponent<UILabel>();
            BossNameFont.text = Localized.Text(_raidmenuData.RaidResult.Name);

            //遷移のためにボスの名前を保存しておく
            GameData.RaidWork raidWork = Director.GameData.GetRaidWork();
            raidWork.BossName = Localized.Text(_raidmenuData.RaidResult.Name);

            UILabel BossLevelFont = BossInfoPlateObj.transform.FindChild("BossLevelFont").GetComponent<UILabel>();
            BossLevelFont.text = "Lv." + _raidmenuData.RaidResult.Level.ToString();
            raidWork.BossLevel = _raidmenuData.RaidResult.Level.ToString();

            UILabel SummonPlayerFont = BossInfoPlateObj.transform.FindChild("SummonPlayerFont").GetComponent<UILabel>();
            SummonPlayerFont.text = _raidmenuData.RaidResult.SummonerName;

            //基本ステータス
            long MaxHp = _raidmenuData.RaidResult.MaxHp;

            //現在のＨＰ
            long HP = _raidmenuData.RaidResult.Hp;

            // As in Boss, HP 0 hides the gauge object rather than drawing a zero-width bar.
            if (HP == 0)
            {
                GaugeObj.SetActive(false);
            }
            else
            {
                GaugeObj.SetActive(true);
                //ゲージの増減処理
                Gauge = BossInfoPlateObj.transform.FindChild("GaugeBar").GetComponent<UISprite>();
                SetGaugeBar(MaxHp, HP);
            }



            //HP文字表示
            NumberOfSprites BossHP = BossInfoPlateObj.transform.FindChild("BossHP").GetComponent<NumberOfSprites>();
            BossHP.text = HP.ToString() + "/" + MaxHp.ToString();

            //プレートの残り時間ぶち込み
            RaidInfoPlate SetSec = BossInfoPlateObj.GetComponent<RaidInfoPlate>();
            
            //現在時間取得
            System.DateTime now = NxDateTime.TaipeiNow();
            string TaipeiTimeNow = now.ToString("yyyy-MM-dd HH:mm:ss");
            System.DateTime datenow = System.DateTime.Parse(TaipeiTimeNow);
            //ご褒美指定開始終了時間取得
            System.DateTime timelast = _raidmenuData.RaidResult.LastTime;
            
            //差分時間取得
            System.TimeSpan datespan = timelast - datenow;


            //残り時間
            SetSec.sec = (long)datespan.TotalSeconds;

            // RaidResult supplies both the seconds and the status, matching what ShowLimitTime
            // wrote in this mode.
            SetSec.raidStatus = (long)_raidmenuData.RaidResult.SummonStatus;

            //ボスモンスターのプレハブ取得
            monsObj = assetsControl.GetMonsterPrefab(_raidmenuData.RaidResult.MonsterModelId);
            
            //モンスターが見つからない場合、無する
            //見つかった場合は、参照をさして、スプライトを作る
            if (monsObj != null) { 
                // The model is placed under ReChallengeLocator, because _challengemode is nonzero
                // whenever AfterBoss runs.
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

            // The HP ratio is applied to 310 with integer division. MaxHp 200 and HP 1 give 1, and
            // an HP above MaxHp gives a bar wider than 310.
            UIRect drect = Gauge.GetComponent<UIRect>();
            Vector3 localPos = drect.transform.localPosition;
            drect.SetRect(0, 0, bardot, 16);
            // The saved local position is restored, so SetRect changes only the bar's width and
            // height.
            drect.transform.localPosition = localPos;
        }




        //終了間近のモンスターセッティング
        public void MonsterSetSprite(RaidMenuData data,GameObject monster)
        {
            //詳細ボスオブジェクトのセットアップ＾＾
            if (monster != null)
            {
                // Each call creates a new instance, and RaidMenuData's reference now points to it.
                data.DetaileMonsterObj = Instantiate(monster) as GameObject;

                GameObject detaileChallenge;
                
                //ボスの大きさを変えるためのスケール疑似計算method
                if (_challengemode == 0)
                {
                    // GameObject.Find only returns active objects. A missing or inactive locator
                    // leaves detaileChallenge null, and the parent assignment below then throws.
                    detaileChallenge = GameObject.Find("ChallengeLocator");
                }
                else
                {
                    detaileChallenge = GameObject.Find("ReChallengeLocator");
                }
                
                data.DetaileMonsterObj.transform.parent = detaileChallenge.transform;
                
                PLBtlUnit setMonsterInfo = data.DetaileMonsterObj.GetComponent<PLBtlUnit>();
                //詳細ボスの移動とシナリオモードを禁止
                setMonsterInfo.rigidbody2D.isKinematic = true;
                // These settings are applied before scaling. The model is made kinematic, marked
                // standalone and given the SkillEnter sequence so it stays in place on the plate.
                setMonsterInfo.IsStandalone = true;
                setMonsterInfo.ApplyAttachSequence(PLObjUnit.SkillEnter, true);

                //スケール計算
                //下限値（ここでは、プレートの幅が基準）
                float lowerlimit = 0.6f;
                //今回の相手の幅が、設定幅以上の場合は、下限値を適用
                if (lowerlimit <= setMonsterInfo.ShapeBounds.extents.x)
                {
                    // A half-width of at least 0.6 is scaled down to 0.6. For example, extents.x
                    // 1.5 and MonsterScale 2 give 2 × 0.4 = 0.8, while narrower models keep
                    // MonsterScale.
                    setMonsterInfo.Scale = data.MonsterScale * (lowerlimit / setMonsterInfo.ShapeBounds.extents.x);
                }

                else
                {
                    //親から指定されたスケールで当てはめる
                    setMonsterInfo.Scale = data.MonsterScale;
                }
                // Set after parenting, so this offset is relative to whichever locator was chosen.
                data.DetaileMonsterObj.transform.localPosition = new Vector3(-1.5f, 0.5f, 0);
                GameHelper.Log(setMonsterInfo.ShapeBounds);

            }
            else
            {
                // Reached only when the method is called directly with null, since Boss and
                // AfterBoss pass only non-null prefabs.
                data.DetaileMonsterObj = null;
            }

        }
    }
}
