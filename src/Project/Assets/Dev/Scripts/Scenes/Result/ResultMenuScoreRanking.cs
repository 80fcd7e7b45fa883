/*
 * Plays the post-battle score and ranking sequence. Once the shared ResultMenuData has a battle
 * result, it fills the bonus labels and builds one merged list of ranking rows. After that, Update
 * runs a mode/subMode state machine through these stages in order: window open, bonus addition,
 * total score count-up, score area slide, ranking reorder, OK button, window close and end-effect
 * wait. A stage moves on either by a timer in the Interval mode, armed by setInterval and measured
 * by CheckTime, or by a tween or button callback that writes subMode. A click or touch sets
 * _isSkip, which makes the later stages snap to their final values with zero-length intervals.
 * isEnd turns true when the sequence finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Pluto.Battle;
using Pluto.Model;
 
namespace Pluto.Menu
{
  public class ResultMenuScoreRanking : MonoBehaviour
  {
    [SerializeField] private const int BonusNum = 3;
    //---------------
    [SerializeField] private bool isDummy = false;
    /// <summary>
    /// Seconds to wait in Interval mode before a stage starts. Each RMSR_INT_ value is passed to
    /// setInterval as the wait before one particular next mode.
    /// </summary>
    [SerializeField] private float RMSR_INT_StartWindow;
    [SerializeField] private float RMSR_INT_ScoreAdd;
    [SerializeField] private float RMSR_INT_TotalScoreAdd;
    [SerializeField] private float RMSR_INT_MoveScoreArea;
    [SerializeField] private float RMSR_INT_MoveRanking;
    [SerializeField] private float RMSR_INT_OkButton;
    [SerializeField] private float RMSR_INT_SefEnd;
    /// <summary>
    /// Animation durations in seconds. Start copies them into stTime. RMSR_TotalScoreTweenTime is
    /// read directly when the total score settles.
    /// </summary>
    [SerializeField] private float RMSR_RankingMoveTime;
    [SerializeField] private float RMSR_RankingScaleTime;
    [SerializeField] private float RMSR_WindowScaleTime;
    [SerializeField] private float RMSR_BonusAddTime;
    [SerializeField] private float RMSR_TotalScoreAddTime;
    [SerializeField] private float RMSR_TotalScoreTweenTime;
    [SerializeField] private float RMSR_InOkButtonTime;
    //---------------
    [SerializeField] private int RMSR_RankingMargin;
    //---------------
    [SerializeField] private GameObject rankingCharPanelPr;
    //---------------
    private ResultMenuData resultMenuData;
    private Pluto.Engine.AssetsController assetsController;
    /// <summary>
    /// Label objects and layout anchors found by path in Start. The bonus and score stages rewrite
    /// their UILabel text and scale.
    /// </summary>
    private GameObject rewerdScoreNumObj;
    private GameObject totalScoreObj;
    private GameObject challengePerObj;
    private GameObject turnBonusBaseObj;
    private GameObject turnBonusObj;
    private UILabel turnLeftLabel;
    private GameObject comboBonusBaseObj;
    private GameObject comboBonusObj;
    private int bonusNo = 0;
    private GameObject rankingArea;
    private GameObject rankingCharArea;
    /// <summary>
    /// Row pitch in local units: the first row's base sprite height plus RMSR_RankingMargin. Every
    /// row position and every move distance is a whole multiple of it.
    /// </summary>
    private int charObjHeight;
    /// <summary>
    /// One instantiated row for each localRanking entry, in the same order. Index
    /// cngRank.beforeRank is therefore the player's row.
    /// </summary>
    private List<GameObject> charObj = new List<GameObject>();
    private TweenPosition twMSA;
    private GameObject okButtonObj;
    private SojournSSA sefEnd;
    /// <summary>
    /// UserId and Rank of each after-battle ranking entry, captured before any entry is edited.
    /// They are written onto the matching rows once the ranking move finishes.
    /// </summary>
    private FinalAfterRanking[] fARank = new FinalAfterRanking[3];
    /// <summary>
    /// Reward score shown while the bonuses are added. It starts at Result.Score and grows by each
    /// truncated bonus amount.
    /// </summary>
    private long resultScoreTotal = 0;
    private UILabel challengeBonusLabel;
    //---------------
    private BattleResult battleResult;
    //---------------
    private int mode;
    /// <summary>
    /// Hold Mode and SubMode values as ints. Tween callbacks and okButtonPush write subMode from
    /// outside Update, which is how most stages learn that an animation has finished.
    /// </summary>
    private int subMode;
    //---------------
    private IntervalTime intervalTime;
    private CheckTime checkTime = new CheckTime();
    /// <summary>
    /// beforeRank is the player's row index in localRanking. afterRank is the index the row moves
    /// to, taken from the player's index in the after list.
    /// </summary>
    private CngRank cngRank;
    //---------------
    private StTime stTime;
    //---------------
    private int localRankingNum;
    /// <summary>
    /// Merged display list: after-list entries missing from the before list come first, then every
    /// before-list entry.
    /// </summary>
    private List<RankingInfo> localRanking = new List<RankingInfo>();
    //---------------
    private bool isDataLoad = false;
    private GameObject _bounceCharBase;
    /// <summary>
    /// Set by any click or touch at the end of Update and cleared only while InScoreRanking runs.
    /// Once set, every later stage jumps to its final state.
    /// </summary>
    private bool _isSkip = false;
    //
    private TweenScale _parBTws;
    /// <summary>
    /// Tween references kept so the skip path can Destroy them before they finish.
    /// </summary>
    private TweenScale _totalBTws;
    private TweenScale _totalTTws;
    private TweenScale _rkgBnsTws;
    private AudioSource _seDrumRoll;
    //===============
    private struct FinalAfterRanking
    {
      public long UserId;
      public long Rank;
    }
    //---------------
    private enum Mode
    {
      InScoreRanking = 0,     //スコアランキングのウィンドウが出てくる
      ScoreAdd,               //報酬スコアにボーナスが入る
      TotalScoreAdd,          //累計スコアにスコアが入る
      MoveScoreArea,          //スコアエリアが上へ
      SetAfterScore,          //自分のランキング欄に報酬後の累計スコアを入れる
      MoveRankingWait,        //ランキング移動前ウェイト
      MoveRanking,            //ランキング移動
      InOkButton,             //OKボタンが出てくる
      WaitButtonPush,         //OKボタンが押されるまで待つ
      OutScoreRanking,        //パラボラが縮む
      SefEnd,                 //SEFが終わるまで待つ
      Interval,               //2つのシーン間の隙間
      ModeNum
    }
    //---------------
    private enum SubMode
    {
      /// <summary>
      /// ModeStart sets a stage up, ModeMain waits, and ModeEnd hands over to the next stage.
      /// ModeExtra is used only by MoveRanking, to wait for the row move callback.
      /// </summary>
      ModeStart = 0,
      ModeMain,
      ModeEnd,
      ModeExtra,
    }
    //===============
    private class CheckTime
    {
      /// <summary>
      /// Uses Time.realtimeSinceStartup, so every wait measured here ignores Time.timeScale.
      /// </summary>
      private float StartTime;
      public void SetStart()
      {
        StartTime = Time.realtimeSinceStartup;
      }
      /// <summary>
      /// Returns true once at least ct seconds have passed since the last SetStart.
      /// </summary>
      public bool Check(float ct)
      {
        if (Time.realtimeSinceStartup - StartTime >= ct)
        {
          return true;
        }
        return false;
      }
      public float GetProg()
      {
        return Time.realtimeSinceStartup - StartTime;
      }
    }
    //---------------
    private struct CngRank
    {
      public long beforeRank;
      public long afterRank;
    }
    //---------------
    private struct StTime
    {
      public float moveTime;
      public float scaleTime;
      public float windowScaleTime;
      public float bonusAddTime;
      public float totalScoreAddTime;
      public float inOkButtonTime;
    }
    //---------------
    private struct IntervalTime
    {
      /// <summary>
      /// Target of the Interval mode: the Mode value (as int) to enter after waitTime seconds.
      /// </summary>
      public float waitTime;
      public int nextMode;
    }
    //-------------------------------
    //-------------------------------
    //-------------------------------
    //-------------------------------
    public bool isEnd { get; set; }
    //-------------------------------
    //-------------------------------
    void Awake()
    {

    }
    //-------------------------------
    //-------------------------------
    void Start()
    {
      isEnd = false;

      // The first stage is an Interval. Its clock starts only when Update first reaches it after
      // the data has loaded, so the window opens RMSR_INT_StartWindow seconds after that.
      setInterval((int)Mode.InScoreRanking, RMSR_INT_StartWindow);

      stTime.moveTime = RMSR_RankingMoveTime;
      stTime.scaleTime = RMSR_RankingScaleTime;
      stTime.bonusAddTime = RMSR_BonusAddTime;
      stTime.windowScaleTime = RMSR_WindowScaleTime;
      stTime.totalScoreAddTime = RMSR_TotalScoreAddTime;
      stTime.inOkButtonTime = RMSR_InOkButtonTime;

      // These lookups depend on the ResultMenu hierarchy and on the parent carrying
      // SceneResultMenu. Start must have run before Update uses any of these fields.
      resultMenuData = GameObject.Find("ResultMenu").transform.Find("ResultMenuData").GetComponent<ResultMenuData>();

      assetsController = gameObject.transform.parent.GetComponent<SceneResultMenu>().assetsController;

      rewerdScoreNumObj = gameObject.transform.Find("MainWindow/ScoreArea/RewerdScoreIcon/RewerdScoreNum").gameObject;
      totalScoreObj = gameObject.transform.Find("MainWindow/ScoreArea/TotalScoreIcon/TotalScoreNum").gameObject;
      challengePerObj = gameObject.transform.Find("MainWindow/ScoreArea/RewerdScoreIcon/ChallengeBonusTxt/ChallengeBonusNum").gameObject;
      turnBonusBaseObj = gameObject.transform.Find("MainWindow/ScoreArea/RewerdScoreIcon/TurnBonusTxt").gameObject;
      turnBonusObj = turnBonusBaseObj.transform.Find("TurnBonusNum").gameObject;
      turnLeftLabel = turnBonusBaseObj.transform.Find("TurnBonusLeft").GetComponent<UILabel>();
      comboBonusBaseObj = gameObject.transform.Find("MainWindow/ScoreArea/RewerdScoreIcon/ComboBonusTxt").gameObject;
      comboBonusObj = comboBonusBaseObj.transform.Find("ComboBonusNum").gameObject;
      rankingArea = gameObject.transform.Find("MainWindow/RankingArea").gameObject;
      // Kept hidden until the score area has slid away in MoveScoreArea.
      rankingArea.SetActive(false);
      rankingCharArea = gameObject.transform.Find("MainWindow/RankingArea/RankingCharArea").gameObject;
      twMSA = gameObject.transform.Find("MainWindow/ScoreArea").GetComponent<TweenPosition>();
      okButtonObj = gameObject.transform.Find("MainWindow/ScoreArea/OKButton").gameObject;
      sefEnd = gameObject.transform.parent.GetComponent<SceneResultMenu>().sef_end;
      challengeBonusLabel = gameObject.transform.Find("MainWindow/ScoreArea/RewerdScoreIcon/ChallengeBonusTxt").GetComponent<UILabel>();

    }

    /// <summary>
    /// Started with the first bonus. StopDrumRoll_ ends it when the total score settles or is
    /// skipped.
    /// </summary>
    void PlayDrumRoll_()
    {
      _seDrumRoll = Director.SoundManager.AppendSource("SE_gacha_drumroll_1", false, 1f);
    }
    void StopDrumRoll_()
    {
      // Removes the source only while it still plays this clip. A second call, or a call after the
      // clip has ended, does nothing.
      if (_seDrumRoll != null && _seDrumRoll.isPlaying && _seDrumRoll.clip != null && _seDrumRoll.clip.name.ToLower() == "se_gacha_drumroll_1")
      {
        Director.SoundManager.RemoveSource(_seDrumRoll);
        _seDrumRoll = null;
      }
    }

    //-------------------------------
    private void setBattleResultData()
    {
      // In raid battles the challenge bonus line gets a different localized caption.
      if (battleResult.IsRaidBattle)
      {
        challengeBonusLabel.text = Localized.Text("BA_34");
      }

      resultScoreTotal = battleResult.Result.Score;
      rewerdScoreNumObj.GetComponent<UILabel>().text = resultScoreTotal.ToString("#,0");
      totalScoreObj.GetComponent<UILabel>().text = battleResult.Result.BeforeTotalScore.ToString("#,0");
      long turnLeft = battleResult.Result.RemainingTurn;
      // A negative remaining-turn count is shown as 0.
      if (turnLeft < 0)
      {
        turnLeft = 0;
      }
      turnLeftLabel.text = turnLeft.ToString();
      challengePerObj.GetComponent<UILabel>().text = ("+" + battleResult.Result.ChallengePercent + "%");
      turnBonusObj.GetComponent<UILabel>().text = ("+" + battleResult.Result.TurnPercent + "%");
      comboBonusObj.GetComponent<UILabel>().text = ("+" + battleResult.Result.ComboPercent + "%");

      // Raid battles have no turn bonus. The combo row moves up to the turn row's y plus half of
      // the turn number's local y, and the turn row is hidden, so only two bonus lines show.
      if (battleResult.IsRaidBattle)
      {
        Vector3 tmpVector = comboBonusBaseObj.transform.localPosition;
        tmpVector.y = turnBonusBaseObj.transform.localPosition.y + (turnBonusObj.transform.localPosition.y / 2.0f);
        comboBonusBaseObj.transform.localPosition = tmpVector;
        turnBonusBaseObj.SetActive(false);
      }

      RankingInfo[] localBRanking = battleResult.BeforeRanking;
      RankingInfo[] localARanking = battleResult.AfterRanking;
      ResultInfo result = battleResult.Result;
      long BRIndex = result.BeforeIndexRanking;
      long ARIndex = result.AfterIndexRanking;
      // The player's own user id as an int. Ranking entries are matched by parsing their UserId
      // strings the same way.
      int myIndex = int.Parse(UniqueComponent<gv>.Instance.My.UserId);
      GameHelper.Log("gv.My.Id:" + UniqueComponent<gv>.Instance.My.Id + " gv.My.UserId:" + UniqueComponent<gv>.Instance.My.UserId);
      GameHelper.Log("-------------");
      GameHelper.Log("bRankingLength:" + localBRanking.Length + " bIndex:" + result.BeforeIndexRanking);
      GameHelper.Log("---BRanking---");
      for (int i = 0; i < localBRanking.Length; i++)
      {
        GameHelper.Log("UniqueID:" + localBRanking[i].UserId + " Type:" + localBRanking[i].Type + " RankingId:" + localBRanking[i].RankingId + " Rank:" + localBRanking[i].Rank + " Score:" + localBRanking[i].Score + " HighScore:" + localBRanking[i].HighScore + " Name:" + localBRanking[i].Name);
      }
      GameHelper.Log("-------------");
      GameHelper.Log("aRankingLength:" + localARanking.Length + " aIndex:" + result.AfterIndexRanking);
      GameHelper.Log("---ARanking---");
      for (int i = 0; i < localARanking.Length; i++)
      {
        GameHelper.Log("UniqueID:" + localARanking[i].UserId + " Type:" + localARanking[i].Type + " RankingId:" + localARanking[i].RankingId + " Rank:" + localARanking[i].Rank + " Score:" + localARanking[i].Score + " HighScore:" + localARanking[i].HighScore + " Name:" + localARanking[i].Name);
      }

      // Captures final ranks before the edits below change any entry's Rank. The values are
      // applied back to the rows when the ranking move ends.
      for (int i = 0; i < localARanking.Length; i++)
      {
        fARank[i].UserId = Int32.Parse(localARanking[i].UserId);
        fARank[i].Rank = localARanking[i].Rank;
      }
      // Checks whether the player already appears in the before-battle list.
      bool isRankContain = false;
      for (int i = 0; i < localBRanking.Length; i++)
      {
        if (Int32.Parse(localBRanking[i].UserId) == myIndex)
        {
          isRankContain = true;
          break;
        }
      }
      // The player was not ranked before the battle. Their after-list entry gets rank -1 and score
      // 0 and is appended as the last before-list row. Since RankingInfo entries are objects
      // assigned through the list, the after list sees this edit too. Rank -1 makes setCharMedal
      // show no number until the final ranks are applied.
      if (!isRankContain)
      {
        localARanking[ARIndex].Rank = -1;
        localARanking[ARIndex].Score = 0;
        Array.Resize<RankingInfo>(ref localBRanking, localBRanking.Length + 1);
        localBRanking[localBRanking.Length - 1] = localARanking[ARIndex];
        BRIndex = localBRanking.Length - 1;//最後にMyselfのランキングを適用したため、indexは一番最後
        GameHelper.Log("no MyselfData in BeforeRanking");
      }
      // resultInLocalBRank counts the after-list entries that are absent from the before list.
      // Those entries are placed ahead of the before list, so they shift the player's row index by
      // that count.
      int resultInLocalBRank = 0;
      for (int i = 0; i < localARanking.Length; i++)
      {
        bool isOK = false;
        int fuid = Int32.Parse(localARanking[i].UserId);
        for (int j = 0; j < localBRanking.Length; j++) {
          if (fuid == Int32.Parse(localBRanking[j].UserId))
          {
            isOK = true;
            break;
          }
        }
        if (!isOK)
        {
          // A new entry below the player's after position is shown one rank higher when its rank
          // differs from the entry above it. Example: after ranks [1,2,3], ARIndex 0, and entry 2
          // is new. Its rank 3 differs from 2, so it shows 2.
          if (i > ARIndex && localARanking[(i - 1)].Rank != localARanking[i].Rank)
          {
            localARanking[i].Rank--;
          }
          localRanking.Add(localARanking[i]);
          resultInLocalBRank++;
        }
      }
      for (int i = 0; i < localBRanking.Length; i++)
      {
        localRanking.Add(localBRanking[i]);
      }
      cngRank.afterRank = ARIndex;
      // The player's row index in the merged list. Example: two entries prepended and BRIndex 1
      // gives row 3.
      cngRank.beforeRank = resultInLocalBRank + BRIndex;

      localRankingNum = localRanking.Count;
      for (int i = 0; i < localRankingNum; i++)
      {
        charObj.Add(NGUITools.AddChild(rankingCharArea, rankingCharPanelPr));
        // Later rows get higher UIPanel depths and draw above earlier ones. The moving player row
        // is raised above all of them in MoveRanking.
        charObj[i].GetComponent<UIPanel>().depth = 20 + i;
        GameObject tmpRCBase = charObj[i].transform.Find("RankingCharBase").gameObject;
        if (i == 0)
        {
          charObjHeight = tmpRCBase.GetComponent<UISprite>().GetAtlasSprite().height + RMSR_RankingMargin;
        }
        int rankAdjust = 0;
        // Places the rows so the player's row sits near the middle. Example with three rows: with
        // the player at index 0, rankAdjust +1 gives y = h, 0, -h. With the player last at index
        // 2, rankAdjust -1 gives the same three positions. With the player in the middle, no
        // adjustment is needed.
        if (cngRank.beforeRank == 0)
        {
          rankAdjust++;
        }
        else if (cngRank.beforeRank == (localRankingNum-1) && localRankingNum >= 3)//ソート前最下位
        {
          rankAdjust--;
        }
        // Row i sits (beforeRank - i + rankAdjust) pitches above the origin, so smaller indices
        // appear higher.
        tmpRCBase.transform.localPosition = new Vector3(0, ((cngRank.beforeRank - i + rankAdjust) * charObjHeight), 0);
        tmpRCBase.transform.Find("NameTxt").GetComponent<UILabel>().text = localRanking[i].Name;
        tmpRCBase.transform.Find("RankNumFont").GetComponent<UILabel>().text = localRanking[i].Level.ToString();
        tmpRCBase.transform.Find("TotalScoreTxt/TotalScoreNum").GetComponent<UILabel>().text = localRanking[i].Score.ToString("#,0");
        GameObject tmpChrIc = tmpRCBase.transform.Find("CharIcon").gameObject;
        setCharIcon(tmpChrIc.GetComponent<UISprite>(), localRanking[i].LeaderMonsterModelId);
        // The before-battle rank picks the medal here. The after-battle rank replaces it once the
        // move ends.
        setCharMedal(tmpChrIc, localRanking[i].Rank);

        var level = tmpChrIc.transform.FindChild("Level").gameObject;
        var level2 = tmpChrIc.transform.FindChild("LevelNum").gameObject;
        // Sets the leader level badge, or the max-level badge, for this row.
        setCharLevel(level, level2, localRanking[i]);
      }
    }
    //-------------------------------
    /// <summary>
    /// ダミーデータ設定
    /// </summary>
    private void setDummyData()
    {

    }
    //-------------------------------
    /// <summary>
    /// インターバル準備
    /// </summary>
    /// <param name="_nextMode"></param>
    /// <param name="_waitTime"></param>
    private void setInterval(int _nextMode, float _waitTime)
    {
      // Every stage hand-off goes through here. The next Update runs the Interval ModeStart, which
      // starts the clock.
      mode = (int)Mode.Interval;
      subMode = (int)SubMode.ModeStart;
      intervalTime.waitTime = _waitTime;
      intervalTime.nextMode = _nextMode;
    }
    //-------------------------------
    void Update()
    {
      // Does nothing until ResultMenuData receives a battle result. The rows and labels are then
      // built exactly once.
      if (!isDataLoad)
      {
        if (resultMenuData.battleResult != null)
        {
          battleResult = resultMenuData.battleResult;
          if (isDummy)
          {
            setDummyData();
          }
          setBattleResultData();
          isDataLoad = true;
        }
        // Also returns on the load frame, so the state machine starts on the following frame.
        return;
      }
      //---------------
      switch (mode)
      {
        case (int)Mode.Interval:
          switch (subMode)
          {
            case (int)SubMode.ModeStart:
              checkTime.SetStart();
              subMode = (int)SubMode.ModeMain;
              break;
            case (int)SubMode.ModeMain:
              // A skip ends the wait at once and enters the next mode with subMode reset,
              // bypassing ModeEnd.
              if(_isSkip)
              {
                mode = intervalTime.nextMode;
                subMode = (int)SubMode.ModeStart;
              }
              else
              {
                if (checkTime.Check(intervalTime.waitTime))
                {
                  subMode = (int)SubMode.ModeEnd;
                }
              }
              break;
            case (int)SubMode.ModeEnd:
              mode = intervalTime.nextMode;
              subMode = (int)SubMode.ModeStart;
              break;
          }
          break;
        //---------------
        case (int)Mode.InScoreRanking:
          // Cleared every frame while the window opens, so taps during the opening do not skip
          // anything.
          _isSkip = false;
          switch (subMode)
          {
            case (int)SubMode.ModeStart://ウィンドウが出てくる
              // Scales the whole window in. windowScaleInEnd sets ModeEnd, which queues ScoreAdd
              // after RMSR_INT_ScoreAdd.
              TweenScale tws = TweenScale.Begin(gameObject, stTime.windowScaleTime, Vector3.one);
              tws.method = UITweener.Method.BounceIn;
              EventDelegate.Set(tws.onFinished, windowScaleInEnd);
              subMode = (int)SubMode.ModeMain;
              break;
            case (int)SubMode.ModeMain:
              break;
            case (int)SubMode.ModeEnd:
              setInterval((int)Mode.ScoreAdd, RMSR_INT_ScoreAdd);
              break;
          }
          break;
        //---------------
        case (int)Mode.ScoreAdd://スコアが増える
          // Skip: shows every bonus line at full scale (not the turn line in raids), writes the
          // final ScoreOfPercent, drops the running tweens and moves on with no wait.
          if (_isSkip)
          {
            challengePerObj.SetActive(true);
            challengePerObj.transform.localScale = Vector3.one;

            if (!battleResult.IsRaidBattle)
            {
              turnBonusObj.SetActive(true);
              turnBonusObj.transform.localScale = Vector3.one;
            }
            
            comboBonusObj.SetActive(true);
            comboBonusObj.transform.localScale = Vector3.one;

            rewerdScoreNumObj.GetComponent<UILabel>().text = battleResult.Result.ScoreOfPercent.ToString("#,0");
            Destroy(_parBTws);
            Destroy(_totalBTws);
            setInterval((int)Mode.TotalScoreAdd, 0);
          }
          else
          {
            switch (subMode)
            {
              case (int)SubMode.ModeStart://ボーナスがプラスされる
                GameObject parBonus;
                ResultInfo resultInfo = battleResult.Result;
                int tmpInt = 0;
                // bonusNo walks challenge (0), turn (1) and combo (2). In raids, case 1 bumps
                // bonusNo and shows combo instead. In both paths the next pass sees 3, hits the
                // default branch and ends the stage.
                switch (bonusNo)
                {
                  case 0:
                    PlayDrumRoll_();
                    parBonus = challengePerObj;
                    // Bonus amount is Score times the percent over 100, truncated. Example: Score
                    // 1000 and ChallengePercent 15 give 150.
                    tmpInt = (int)(resultInfo.Score * resultInfo.ChallengePercent / 100);
                    break;
                  case 1:
                    if (battleResult.IsRaidBattle)
                    {
                        bonusNo++;
                        parBonus = comboBonusObj;
                        tmpInt = (int)(resultInfo.Score * resultInfo.ComboPercent / 100);
                    }
                    else
                    {
                        parBonus = turnBonusObj;
                        tmpInt = (int)(resultInfo.Score * resultInfo.TurnPercent / 100);
                    }
                    
                    break;
                  case 2:
                    parBonus = comboBonusObj;
                    tmpInt = (int)(resultInfo.Score * resultInfo.ComboPercent / 100);
                    break;
                  default:
                    subMode = (int)SubMode.ModeEnd;
                    return;
                }
                parBonus.SetActive(true);
                _parBTws = TweenScale.Begin(parBonus, stTime.bonusAddTime, Vector3.one);
                _parBTws.from = new Vector3(1.2f, 1.2f, 1.2f);
                _parBTws.method = UITweener.Method.BounceIn;
                // addBonusEnd puts subMode back to ModeStart, so each finished bonus tween starts
                // the next bonus.
                EventDelegate.Set(_parBTws.onFinished, addBonusEnd);
                resultScoreTotal = resultScoreTotal + tmpInt;
                // On the last bonus the label shows ResultInfo.ScoreOfPercent instead of the
                // summed truncated amounts. In raids bonusNo is already 2 when the combo bonus
                // runs, so this also happens there.
                if (bonusNo == 2)
                {
                  rewerdScoreNumObj.GetComponent<UILabel>().text = resultInfo.ScoreOfPercent.ToString("#,0");
                }
                else
                {
                  rewerdScoreNumObj.GetComponent<UILabel>().text = resultScoreTotal.ToString("#,0");
                }
                _totalBTws = TweenScale.Begin(rewerdScoreNumObj, stTime.bonusAddTime, Vector3.one);
                _totalBTws.from = new Vector3(1.3f, 1.3f, 1.3f);
                _totalBTws.method = UITweener.Method.BounceOut;
                bonusNo++;
                subMode = (int)SubMode.ModeMain;
                break;
              case (int)SubMode.ModeMain:
                break;
              case (int)SubMode.ModeEnd:
                setInterval((int)Mode.TotalScoreAdd, RMSR_INT_TotalScoreAdd);
                break;
            }
          }
          break;
        //---------------
        case (int)Mode.TotalScoreAdd://トータルスコアが増える
          if (_isSkip)
          {
            // Skip: stops the drum roll, shows AfterTotalScore at normal scale and continues with
            // no wait.
            StopDrumRoll_();
            totalScoreObj.transform.localScale = Vector3.one;
            totalScoreObj.GetComponent<UILabel>().text = battleResult.Result.AfterTotalScore.ToString("#,0");
            Destroy(_totalTTws);
            setInterval((int)Mode.MoveScoreArea, 0);
          }
          else
          {
            switch (subMode)
            {
              case (int)SubMode.ModeStart:
                checkTime.SetStart();
                subMode = (int)SubMode.ModeMain;
                // The label stays enlarged at 1.3 while it counts up, then bounces back to 1 in
                // ModeMain.
                totalScoreObj.transform.localScale = Vector3.one * 1.3f;
                break;
              case (int)SubMode.ModeMain:
                if (checkTime.Check(stTime.totalScoreAddTime))
                {
                  subMode = (int)SubMode.ModeEnd;
                  _totalTTws = TweenScale.Begin(totalScoreObj, RMSR_TotalScoreTweenTime, Vector3.one);
                  _totalTTws.from = Vector3.one * 1.3f;
                  _totalTTws.method = UITweener.Method.BounceOut;
                }
                else
                {
                  long tmpAD = battleResult.Result.AfterTotalScore - battleResult.Result.BeforeTotalScore;
                  // Linear count-up from BeforeTotalScore toward AfterTotalScore. Example: 1000 to
                  // 1600 over 2 s, at 0.5 s, gives 1000 + 600 × 0.25 = 1150.
                  float tmpF = battleResult.Result.BeforeTotalScore + (tmpAD * (checkTime.GetProg() / stTime.totalScoreAddTime));
                  totalScoreObj.GetComponent<UILabel>().text = tmpF.ToString("#,0");
                }
                break;
              case (int)SubMode.ModeEnd:
                StopDrumRoll_();
                // The closing drum roll sound replaces the looping one, and the exact final total
                // is written.
                Director.SoundManager.Play("SE_gacha_drumroll_2", 1f, 1.0f);
                totalScoreObj.GetComponent<UILabel>().text = battleResult.Result.AfterTotalScore.ToString("#,0");
                setInterval((int)Mode.MoveScoreArea, RMSR_INT_MoveScoreArea);
                break;
            }
          }
          break;
        //---------------
        case (int)Mode.MoveScoreArea:
          if (_isSkip)
          {
            // Skip: puts the score area straight at the tween's end position and shows the ranking
            // area.
            gameObject.transform.Find("MainWindow/ScoreArea").localPosition = twMSA.to;
            Destroy(twMSA);
            rankingArea.SetActive(true);
            setInterval((int)Mode.SetAfterScore, 0);
          }
          else
          {
            switch (subMode)
            {
              case (int)SubMode.ModeStart:
                // moveScoreAreaEnd sets ModeEnd when the slide finishes. Until then subMode stays
                // at ModeStart.
                EventDelegate.Set(twMSA.onFinished, moveScoreAreaEnd);
                twMSA.enabled = true;
                twMSA.PlayForward();
                break;
              case (int)SubMode.ModeMain:
                break;
              case (int)SubMode.ModeEnd:
                rankingArea.SetActive(true);
                setInterval((int)Mode.SetAfterScore, RMSR_INT_MoveRanking);
                break;
            }
          }
          break;
        //---------------
        case (int)Mode.SetAfterScore://自分のスコアを増もやす
          if (_isSkip)
          {
            // The player's row is at index beforeRank. Its score shows the after-battle total
            // before any row moves.
            Transform beforeRankTrans = charObj[(int)cngRank.beforeRank].transform.Find("RankingCharBase");
            beforeRankTrans.Find("TotalScoreTxt/TotalScoreNum").GetComponent<UILabel>().text = battleResult.Result.AfterTotalScore.ToString("#,0");
            setInterval((int)Mode.MoveRanking, 0);
          }
          else
          {
            switch (subMode)
            {
              case (int)SubMode.ModeStart:
                Transform beforeRankTrans = charObj[(int)cngRank.beforeRank].transform.Find("RankingCharBase");
                beforeRankTrans.Find("TotalScoreTxt/TotalScoreNum").GetComponent<UILabel>().text = battleResult.Result.AfterTotalScore.ToString("#,0");
                subMode = (int)SubMode.ModeEnd;
                break;
              case (int)SubMode.ModeMain:
                break;
              case (int)SubMode.ModeEnd:
                setInterval((int)Mode.MoveRanking, RMSR_INT_MoveRanking);
                break;
            }
          }
          break;
        //---------------
        case (int)Mode.MoveRanking://ランキングを上にあげる
          switch (subMode)
          {
            case (int)SubMode.ModeStart:
              // Number of rows the player climbs. When it is 0 nothing moves and the final ranks
              // are applied at once.
              int diff_rankingNo = (int)cngRank.beforeRank - (int)cngRank.afterRank;
              int marginMode = 0;
              int changeMode = 0;
              if (diff_rankingNo == 0)
              {
                subMode = (int)SubMode.ModeEnd;
              }
              else
              {
                // changeMode sets the player's target: 2 means the top slot at y = h (new rank 0),
                // 1 means the middle slot at y = 0 (moving from the last row), and 0 means the row
                // stays where it is. marginMode reduces how far the other rows shift, so together
                // they keep the three-slot layout from setBattleResultData.
                if (cngRank.afterRank == 0)
                {
                  if (cngRank.beforeRank == (localRankingNum - 1))
                  {
                    if (localRankingNum > 2)
                    {
                      marginMode = 2;
                    }
                    else
                    {
                      marginMode = 1;
                    }
                  }
                  else
                  {
                    marginMode = 1;
                  }
                  changeMode = 2;
                }
                else if (cngRank.beforeRank == (localRankingNum - 1))
                {
                  marginMode = 1;
                  changeMode = 1;
                }
                for (int i = 0; i < localRankingNum; i++)
                {
                  GameObject rcBase = charObj[i].transform.Find("RankingCharBase").gameObject;
                  // The player's row enlarges to 1.2 while it moves. The move takes moveTime per
                  // row climbed.
                  if (i == cngRank.beforeRank)
                  {
                    if (!_isSkip)
                    {
                      TweenScale.Begin(rcBase, stTime.scaleTime, new Vector3(1.2f, 1.2f, 1.2f));
                    }
                    switch (changeMode)
                    {
                      case 1:
                        if (!_isSkip)
                        {
                          TweenPosition.Begin(rcBase, (stTime.moveTime * diff_rankingNo), Vector3.zero);
                        }
                        else
                        {
                          rcBase.transform.localPosition = Vector3.zero;
                          GameHelper.Log("move 1");
                        }
                        break;
                      case 2:
                        if (!_isSkip)
                        {
                          TweenPosition.Begin(rcBase, (stTime.moveTime * diff_rankingNo), Vector3.up * charObjHeight);
                        }
                        else
                        {
                          rcBase.transform.localPosition = Vector3.up * charObjHeight;
                          GameHelper.Log("move 2");
                        }
                        break;
                    }
                    // Raised above every other row while it passes them. The final depth is set in
                    // ModeEnd.
                    charObj[i].GetComponent<UIPanel>().depth = 20 + localRankingNum;
                  }
                  else
                  {
                    // Rows shift down by (diff - marginMode) pitches, plus one more for rows the
                    // player passes. Example: three rows, player from 2 to 0: diff 2 and
                    // marginMode 2. Rows 0 and 1 each drop one pitch, from h to 0 and from 0 to
                    // -h, while the player goes to h.
                    int tmpInt = diff_rankingNo - marginMode;
                    if (i < cngRank.beforeRank && i >= cngRank.afterRank)
                    {
                      tmpInt++;
                      if (!_isSkip)
                      {
                        TweenScale.Begin(rcBase.gameObject, stTime.scaleTime, new Vector3(0.8f, 0.8f, 0.8f));
                        TweenColor.Begin(rcBase, stTime.scaleTime, Color.gray);
                      }
                    }
                    if (!_isSkip)
                    {
                      // The rank change sound plays once for each row that actually moves. Each
                      // row's tween finish calls moveRankingEnd, which sets ModeEnd.
                      TweenPosition tmpTP = TweenPosition.Begin(rcBase, (stTime.moveTime * diff_rankingNo), rcBase.transform.localPosition + (Vector3.down * (charObjHeight * tmpInt)));
                      if (tmpInt > 0)
                      {
                        Director.SoundManager.Play("SE_ranking_change", 0.9f, 1.0f);
                      }
                      EventDelegate.Set(tmpTP.onFinished, moveRankingEnd);
                    }
                    else
                    {
                      rcBase.transform.localPosition = rcBase.transform.localPosition + (Vector3.down * (charObjHeight * tmpInt));
                    }
                  }
                }
                checkTime.SetStart();
                subMode = (int)SubMode.ModeMain;
              }
              break;
            case (int)SubMode.ModeMain:
              // Starts the settle effects scaleTime before the move ends. The wait is moveTime ×
              // rows climbed minus scaleTime.
              if (_isSkip || checkTime.Check((stTime.moveTime * (cngRank.beforeRank - cngRank.afterRank)) - stTime.scaleTime))
              {
                // Passed rows go back to full size and white. The player's row squeezes to 0.9 and
                // then bounces back through MyselfBounce.
                for (int i = (int)cngRank.afterRank; i <= cngRank.beforeRank; i++)
                {
                  GameObject rcBase = charObj[i].transform.Find("RankingCharBase").gameObject;
                  if (i == cngRank.beforeRank)
                  {
                    if (!_isSkip)
                    {
                      _bounceCharBase = rcBase;
                      _rkgBnsTws = TweenScale.Begin(rcBase, stTime.scaleTime, new Vector3(0.9f, 0.9f, 1f));
                      EventDelegate.Set(_rkgBnsTws.onFinished, MyselfBounce);
                    }
                  }
                  else
                  {
                    if (!_isSkip)
                    {
                      TweenScale.Begin(rcBase, stTime.scaleTime, Vector3.one);
                    }
                  }
                  if (!_isSkip)
                  {
                    TweenColor.Begin(rcBase, stTime.scaleTime, Color.white);
                  }
                }
                // ModeExtra waits for the row tween callbacks to set ModeEnd. Skip has no tweens
                // to wait for, so it goes straight to ModeEnd.
                if (!_isSkip)
                {
                  subMode = (int)SubMode.ModeExtra;
                }
                else
                {
                  subMode = (int)SubMode.ModeEnd;
                }
              }
              break;
            case (int)SubMode.ModeExtra:
              break;
            case (int)SubMode.ModeEnd:
              // Writes the after-battle ranks onto every matching row and redraws their medals,
              // using the plain background for ranks above 3.
              for (int i = 0; i < fARank.Length; i++)
              {
                for (int j = 0; j < localRanking.Count; j++)
                {
                  if (fARank[i].UserId == Int32.Parse(localRanking[j].UserId))
                  {
                    localRanking[j].Rank = fARank[i].Rank;
                    GameObject tmpObj2 = charObj[j].transform.Find("RankingCharBase").Find("CharIcon").gameObject;
                    setCharMedal(tmpObj2, localRanking[j].Rank, true);
                  }
                }
              }
              // Gives the player's row the depth that matches its new place.
              charObj[(int)cngRank.beforeRank].GetComponent<UIPanel>().depth = 20 + (int)cngRank.afterRank;
              if (!_isSkip)
              {
                // The ranking effect is attached only to the player's medal, and only when not
                // skipping.
                SefRankingStart((int)cngRank.beforeRank);
                setInterval((int)Mode.InOkButton, RMSR_INT_OkButton);
              }
              else
              {
                setInterval((int)Mode.InOkButton, 0f);
              }
              break;
          }
          break;
        //---------------
        case (int)Mode.InOkButton://ボタンが出てくる
          switch (subMode)
          {
            case (int)SubMode.ModeStart:
              // The OK button scales in from zero. inOkButtonEnd then leads to WaitButtonPush.
              okButtonObj.SetActive(true);
              TweenScale OKTws = TweenScale.Begin(okButtonObj, stTime.inOkButtonTime, Vector3.one);
              OKTws.method = UITweener.Method.BounceIn;
              OKTws.from = Vector3.zero;
              EventDelegate.Set(OKTws.onFinished, inOkButtonEnd);
              subMode = (int)SubMode.ModeMain;
              break;
            case (int)SubMode.ModeMain:
              break;
            case (int)SubMode.ModeEnd:
              mode = (int)Mode.WaitButtonPush;
              subMode = (int)SubMode.ModeStart;
              break;
          }
          break;
        //---------------
        case (int)Mode.WaitButtonPush://ボタンが押されるのを待つ
          switch (subMode)
          {
            // Nothing happens here until okButtonPush sets ModeEnd.
            case (int)SubMode.ModeStart:
              break;
            case (int)SubMode.ModeMain:
              break;
            case (int)SubMode.ModeEnd:
              mode = (int)Mode.OutScoreRanking;
              subMode = (int)SubMode.ModeStart;
              break;
          }
          break;
        //---------------
        case (int)Mode.OutScoreRanking:
          switch (subMode)
          {
            case (int)SubMode.ModeStart://ウィンドウが縮む
              // The window shrinks, and its alpha fades over half of that time. windowScaleOutEnd
              // queues SefEnd.
              TweenScale tws1 = TweenScale.Begin(gameObject, stTime.windowScaleTime, Vector3.zero);
              TweenAlpha.Begin(gameObject, (stTime.windowScaleTime / 2), 0);
              EventDelegate.Set(tws1.onFinished, windowScaleOutEnd);
              subMode = (int)SubMode.ModeMain;
              break;
            case (int)SubMode.ModeMain:
              break;
            case (int)SubMode.ModeEnd:
              setInterval((int)Mode.SefEnd, RMSR_INT_SefEnd);
              break;
          }
          break;
        //---------------
        case (int)Mode.SefEnd://SEFが終わるまで待つ
          // Without an end effect the sequence finishes at once. ModeNum is an idle state that
          // does nothing.
          if (sefEnd == null)
          {
            isEnd = true;
            mode = (int)Mode.ModeNum;
            break;
          }
          Script_SpriteStudio_PartsRoot tmpSSP = sefEnd.SSRoot;
          switch (subMode)
          {
            case (int)SubMode.ModeStart:
              if (tmpSSP != null)
              {
                // Resumes the paused end-effect animation, then waits until its current frame
                // reaches the last frame.
                tmpSSP.AnimationPause(false);
              }
              subMode = (int)SubMode.ModeMain;
              break;
            case (int)SubMode.ModeMain:
              if (tmpSSP == null || tmpSSP.FrameNoNow >= tmpSSP.FrameNoEnd)
              {
                subMode = (int)SubMode.ModeEnd;
              }
              break;
            case (int)SubMode.ModeEnd:
              isEnd = true;
              mode = (int)Mode.ModeNum;
              break;
          }
          break;
        //---------------
        case (int)Mode.ModeNum:
          break;
      }
      // Checked after the state machine has run, so a tap takes effect from the next frame on.
      if(Input.GetMouseButtonDown(0) || Input.touchCount > 0)
      {
        _isSkip = true;
      }
    }
    //-------------------------------
    private void setCharIcon(UISprite _ciSpr, string _mId)
    {
      // If the monster icon atlas is not loaded, the sprite keeps its prefab image.
      GameObject atlas = GameHelper.GetMonsetrIconAtlas(_mId);
      if (atlas == null)
      {
        GameHelper.Log("No Loaded MonsterIcon");
        return;
      }
      _ciSpr.atlas = atlas.GetComponent<UIAtlas>();
      _ciSpr.spriteName = GameHelper.GenerateMonsterIconName(_mId, true);
    }
    //-------------------------------
    private void setCharMedal(GameObject _ciObj, long _rank, bool _cngNormalMedal=false)
    {
      GameObject medalObj = _ciObj.transform.Find("Medal").gameObject;
      UISprite medalSpr = medalObj.GetComponent<UISprite>();
      UIRect medalRect = medalObj.GetComponent<UIRect>();
      Vector3 tmpPos = medalRect.transform.localPosition;
      // Ranks 0 to 3 use a medal sprite with no text, moved down one unit. Other ranks show their
      // number, or no text when negative. _cngNormalMedal also switches the sprite to the plain
      // background.
      if (_rank <= 3 && _rank >= 0)
      {
        medalSpr.spriteName = "icon_medal_" + _rank;
        _ciObj.transform.Find("Medal/MedalTxt").GetComponent<UILabel>().text = string.Empty;
        tmpPos = tmpPos + Vector3.down;
      }
      else
      {
        if (_cngNormalMedal)
        {
          medalSpr.spriteName = "icon_bg_select";
        }
        if (_rank < 0)
        {
          _ciObj.transform.Find("Medal/MedalTxt").GetComponent<UILabel>().text = string.Empty;
        }
        else
        {
          _ciObj.transform.Find("Medal/MedalTxt").GetComponent<UILabel>().text = _rank.ToString();
        }
      }
      // Resizes the medal to the chosen sprite's atlas size, then restores the position, which may
      // have been adjusted.
      medalRect.SetRect(0, 0, medalSpr.GetAtlasSprite().width, medalSpr.GetAtlasSprite().height);
      medalRect.transform.localPosition = tmpPos;
    }
    //-------------------------------
    private void setCharLevel(GameObject icon, GameObject icon2, RankingInfo frd)
    {
      var num = icon2.transform.FindChild("NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
      UISprite spr = icon.GetComponent<UISprite>();
      GameObject arrow = icon.transform.parent.FindChild("BlueArrow").gameObject;
      arrow.SetActive(false);
      var tmpMA = icon.transform.FindChild("MaxLevel");
      if(tmpMA != null)
      {
        tmpMA.gameObject.SetActive(false);
      }
      // Below max level the row shows the level icon and number. At max level it shows the max
      // sprite and hides the number.
      if(frd.LeaderLevel < frd.LeaderMaxLevel)
      {
        spr.spriteName = "icon_lv";
        spr.width = 35;
        num.Value = (int)frd.LeaderLevel;
        num.UpdateNum();
        icon2.SetActive(true);
      }
      else
      {
        if(tmpMA != null)
        {
          tmpMA.gameObject.SetActive(true);
        }
        spr.spriteName = "icon_lvmax2";
        icon2.SetActive(false);
      }
    }
    //-------------------------------
    private void windowScaleInEnd()
    {
      // Tween finish callbacks: each one ends the ModeMain wait of the current stage by setting
      // ModeEnd.
      subMode = (int)SubMode.ModeEnd;
    }
    //-------------------------------
    private void windowScaleOutEnd()
    {
      subMode = (int)SubMode.ModeEnd;
    }
    //-------------------------------
    private void moveScoreAreaEnd()
    {
      subMode = (int)SubMode.ModeEnd;
    }
    //-------------------------------
    private void addBonusEnd()
    {
      // Sends ScoreAdd back to ModeStart, so the next bonus begins.
      subMode = (int)SubMode.ModeStart;
    }
    //-------------------------------
    private void MyselfBounce()
    {
      // Second half of the player's bounce: scales from 0.9 back to 1 in a quarter of scaleTime.
      TweenScale tws = TweenScale.Begin(_bounceCharBase, stTime.scaleTime / 4, Vector3.one);
      tws.from = new Vector3(0.9f, 0.9f, 1f);
      EventDelegate.Set(tws.onFinished, MyselfBounceEnd);
    }
    //-------------------------------
    private void MyselfBounceEnd()
    {
      // Removes the squeeze tween component so it does not stay on the row.
      Destroy(_rkgBnsTws);
    }
    //-------------------------------
    private void moveRankingEnd()
    {
      subMode = (int)SubMode.ModeEnd;
    }
    //-------------------------------
    private void inOkButtonEnd()
    {
      subMode = (int)SubMode.ModeEnd;
    }
    //-------------------------------
    public void okButtonPush()
    {
      // Sets ModeEnd in whatever stage is running. In WaitButtonPush this starts the window close.
      subMode = (int)SubMode.ModeEnd;
      Director.SoundManager.Play("SE_button_select", 1f, 1.0f);
    }

    /// <summary>
    /// Spawns the ranking effect on the given row's medal. If the asset cannot be created it logs
    /// an error and returns.
    /// </summary>
    private void SefRankingStart(int cno)
    {
      var charObj = this.charObj[cno].transform.Find("RankingCharBase").Find("CharIcon").gameObject;
      GameObject obj = charObj.transform.Find("Medal").gameObject;
      string rewardCommonSSA = "sef_br_ranking";
      Director.SoundManager.Play("SE_raid_summon02" , 1.1f, 2.0f);
      OneShotSSA ssa = OneShotSSA.Factory(assetsController, rewardCommonSSA, null);
      if (ssa == null)
      {
        GameHelper.Error(rewardCommonSSA + " not found");
        return;
      }
      ssa.transform.parent = obj.transform;
      ssa.Layer = GameHelper.UILayer;
      ssa.RenderMode = OneShotSSA.RenderModes.Overlay;
      ssa.transform.localScale = Vector3.one;
      ssa.transform.localPosition = Vector3.zero;

      // Raises the effect's draw queue so it renders over the ranking rows.
      ssa.SSView.OffsetDrawQueue = 200;
    }
  }
}
