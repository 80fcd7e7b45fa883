/*
 * Handles the raid challenge, retry and first-attack buttons. Each press plays the click tween and
 * then, by ticket count against the attack cost, registers either a handler that stores the raid
 * id and attack kind in RaidWork and sends the scene to SortieMenu with root_id 1, or one that
 * shows the no-ticket warning. Every handler hides the mask, clears AttackListUpdateFlag, plays
 * the sound and destroys the detail monster object. AttckType 0 means a normal attack, and any
 * other value is treated as full attack.
 */
using UnityEngine;

namespace Pluto.Raid
{
public class RaidMenuChallengeBtnClick : MonoBehaviour
{
    private RaidMenuData _raidmenuData;
    [SerializeField]
    private string _seName;
    //通常か、フル召喚か
    public int AttckType;

    void Awake()
    {
        _raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
    }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// No ticket check is made here. If RaidWork already marks a first raid, the tween ends in
    /// FirstReliefBtnClick, and otherwise it ends in NoTicket.
    /// </summary>
    public void FirstBtnClickAnim()
    {
        TweenScale tw = _raidmenuData.SetBtnClickAnime(this.gameObject);
        tw.ResetToBeginning();
        tw.PlayForward();
        if (Director.GameData.GetRaidWork().IsFirstRaid)
        {
            EventDelegate.Add(tw.onFinished, FirstReliefBtnClick);
        }
        else
        {
            EventDelegate.Add(tw.onFinished, NoTicket);
        }
    }

    public void FirstReliefBtnClick()
    {
        _raidmenuData.SetMaskDisp(false);
        _raidmenuData.SePlay(_seName);
        _raidmenuData.AttackListUpdateFlag = false;

        GameData.RaidWork raidWork = Director.GameData.GetRaidWork();
        int MonsIndex = _raidmenuData.SelectRaidMonster;
        // SelectRaidMonster must be a valid index into RaidInfo; the chosen entry's Id becomes the
        // raid to attack.
        raidWork.RaidID = _raidmenuData.RaidInfo[MonsIndex].Id;
        GameHelper.Log("<color=yellow>Select RaidID:" + raidWork.RaidID + "</color>");
        raidWork.IsFirstRaid = true;
        // Only 0 gives a normal attack; any other AttckType value stores IsFullAttack as true.
        if (AttckType == 0)
        {
            raidWork.IsFullAttack = false;
        }
        else
        {
            raidWork.IsFullAttack = true;
        }

        if (_raidmenuData.DetaileMonsterObj != null)
        {
            // Passing true lets DestroyImmediate also remove an asset. The field is then cleared
            // so later handlers skip the destroy.
            Object.DestroyImmediate(_raidmenuData.DetaileMonsterObj, true);
            _raidmenuData.DetaileMonsterObj = null;
        }
        SceneRaidMenu scene = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
        // Closes the challenge warning before handing over: ChangeSceneName names the next scene
        // and root_id 1 selects the matching root.
        scene.WarningDisp(false, "WarningRaidMenuChallenge", string.Empty);
        scene.ChangeSceneName = "SortieMenu";
        scene.root_id = 1;
    }

    public void BtnClickAnim()
    {
        TweenScale tw = _raidmenuData.SetBtnClickAnime(this.gameObject);
        tw.ResetToBeginning();
        tw.PlayForward();

        if (AttckType == 0)
        {
            // A normal attack needs at least one ticket.
            if (1 <= _raidmenuData.CheckInfoRaidResponse.TicketNum)
            {
                EventDelegate.Add(tw.onFinished, ReliefBtnClick);
            }
            else
            {
                EventDelegate.Add(tw.onFinished, NoTicket);
            }
        }
        else
        {
            int MonsIndex = _raidmenuData.SelectRaidMonster;
            int WakuMaisu = 3;
            // The starting 3 is overwritten at once by the selected monster's FullPowerCost, cast
            // to int. For example, a cost of 3 with TicketNum 2 leads to NoTicket, and with
            // TicketNum 3 it leads to ReliefBtnClick.
            WakuMaisu = (int)_raidmenuData.RaidInfoChallengeTmp[MonsIndex].FullPowerCost;
            if (WakuMaisu <= _raidmenuData.CheckInfoRaidResponse.TicketNum)
            {
                EventDelegate.Add(tw.onFinished, ReliefBtnClick);
            }
            else
            {
                EventDelegate.Add(tw.onFinished, NoTicket);
            }
        }
    }

    /// <summary>
    /// Instead of leaving the scene, this swaps the challenge warning for the no-ticket warning and
    /// clears ShowBossFlag.
    /// </summary>
    public void NoTicket()
    {
        _raidmenuData.SetMaskDisp(false);
        _raidmenuData.ShowBossFlag = false;
        _raidmenuData.AttackListUpdateFlag = false;
        if (_raidmenuData.DetaileMonsterObj != null)
        {
            Object.DestroyImmediate(_raidmenuData.DetaileMonsterObj, true);
            _raidmenuData.DetaileMonsterObj = null;
        }
        SceneRaidMenu scene = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
        scene.WarningDisp(false, "WarningRaidMenuChallenge", string.Empty);
        scene.WarningDisp(true, "WarningNoTicket", string.Empty);
        _raidmenuData.SePlay(_seName);
    }

    /// <summary>
    /// Works like FirstReliefBtnClick, but IsFirstRaid is only logged and never changed here.
    /// </summary>
    public void ReliefBtnClick()
    {
        _raidmenuData.SetMaskDisp(false);
        _raidmenuData.SePlay(_seName);
        _raidmenuData.AttackListUpdateFlag = false;

        GameData.RaidWork raidWork = Director.GameData.GetRaidWork();
        int MonsIndex = _raidmenuData.SelectRaidMonster;
        raidWork.RaidID = _raidmenuData.RaidInfo[MonsIndex].Id;
        GameHelper.Log("<color=yellow>Select RaidID:" + raidWork.RaidID + "</color>");
        GameHelper.Log("FirstAttack:" + raidWork.IsFirstRaid);
        if (AttckType == 0)
        {
            raidWork.IsFullAttack = false;
        }
        else
        {
            raidWork.IsFullAttack = true;
        }

        if(_raidmenuData.DetaileMonsterObj != null)
        {
            Object.DestroyImmediate(_raidmenuData.DetaileMonsterObj, true);
            _raidmenuData.DetaileMonsterObj = null;
        }
        SceneRaidMenu scene = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
        scene.WarningDisp(false, "WarningRaidMenuChallenge", string.Empty);
        scene.ChangeSceneName = "SortieMenu";
        scene.root_id = 1;
    }

    /// <summary>
    /// For a retry, the cost comes from the last RaidResult instead: NormalCost when AttckType is
    /// 0, FullPowerCost otherwise. It is compared with TicketNum.
    /// </summary>
    public void BtnRetryClickAnim()
    {
        TweenScale tw = _raidmenuData.SetBtnClickAnime(this.gameObject);
        tw.ResetToBeginning();
        tw.PlayForward();
        if (AttckType == 0)
        {
            if (_raidmenuData.RaidResult.NormalCost <= _raidmenuData.CheckInfoRaidResponse.TicketNum)
            {
                EventDelegate.Add(tw.onFinished, RetryReliefBtnClick);
            }
            else
            {
                EventDelegate.Add(tw.onFinished, RetryNoTicket);
            }
        }
        else
        {
            if (_raidmenuData.RaidResult.FullPowerCost <= _raidmenuData.CheckInfoRaidResponse.TicketNum)
            {
                EventDelegate.Add(tw.onFinished, RetryReliefBtnClick);
            }
            else
            {
                EventDelegate.Add(tw.onFinished, RetryNoTicket);
            }
        }
    }

    /// <summary>
    /// Same as NoTicket, except that it closes the re-challenge warning.
    /// </summary>
    public void RetryNoTicket()
    {
        _raidmenuData.SetMaskDisp(false);
        _raidmenuData.ShowBossFlag = false;
        _raidmenuData.AttackListUpdateFlag = false;
        if (_raidmenuData.DetaileMonsterObj != null)
        {
            Object.DestroyImmediate(_raidmenuData.DetaileMonsterObj, true);
            _raidmenuData.DetaileMonsterObj = null;
        }
        SceneRaidMenu scene = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
        scene.WarningDisp(false, "WarningRaidMenuReChallenge", string.Empty);
        scene.WarningDisp(true, "WarningNoTicket", string.Empty);
        _raidmenuData.SePlay(_seName);
    }

    public void RetryReliefBtnClick()
    {
        _raidmenuData.SetMaskDisp(false);
        _raidmenuData.SePlay(_seName);
        _raidmenuData.AttackListUpdateFlag = false;

        GameData.RaidWork raidWork = Director.GameData.GetRaidWork();
        // A retry takes the raid id from RaidResult, so it does not depend on the selected monster
        // index.
        raidWork.RaidID = _raidmenuData.RaidResult.Id;
        GameHelper.Log("<color=yellow>Select RaidID:" + raidWork.RaidID + "</color>");
        GameHelper.Log("FirstAttack:" + raidWork.IsFirstRaid);
        if (AttckType == 0)
        {
            raidWork.IsFullAttack = false;
        }
        else
        {
            raidWork.IsFullAttack = true;
        }

        if (_raidmenuData.DetaileMonsterObj != null)
        {
            Object.DestroyImmediate(_raidmenuData.DetaileMonsterObj, true);
            _raidmenuData.DetaileMonsterObj = null;
        }
        SceneRaidMenu scene = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
        scene.WarningDisp(false, "WarningRaidMenuChallenge", string.Empty);
        scene.ChangeSceneName = "SortieMenu";
        scene.root_id = 1;
    }
}

}
