/*
 * Shows a raid entry's status icon and a countdown that ticks once per second. Awake looks up the
 * shared RaidMenuData and the plate's child timer and icon, and Start shows the first tick. Update
 * sets the icon whenever the shared RaidChallengeInfoUpdateFlag is false and then sets it true, so
 * whichever plate updates first consumes the flag. At zero, the countdown runs a one-time cleanup
 * of shared menu state.
 */
using UnityEngine;

namespace Pluto.Raid
{
public class RaidInfoPlate : MonoBehaviour
{    
    [SerializeField]
    public long raidStatus;      //RaidStatus      レスポンスから受け取ったステータス情報
    [SerializeField]
    public long RaidAliveStatus; //RaidAliveStatus レスポンスから受け取った残り時間

    private RaidMenuData _raidmenuData;
    [SerializeField]
    public long sec = 100;

    GameObject obj;
    NumberOfSprites RestTitmer;

    UISprite infoLabel;

    void Awake()
    {
        _raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
        obj = gameObject;

        RestTitmer = obj.transform.FindChild("RestTitmer").GetComponent<NumberOfSprites>();

        infoLabel = obj.transform.FindChild("ReliefMark").GetComponent<UISprite>();
    }

    void Start()
    {
        RaidTimer();
    }

    void SetInfo()
    {
        // Status 1 and any unlisted value both show icon_self.
        switch (raidStatus)
        {
            case 1:
                infoLabel.spriteName = "icon_self";
                break;
            case 2:
                infoLabel.spriteName = "icon_rescue";
                break;
            case 3:
                infoLabel.spriteName = "icon_enter";
                break;
            default:
                infoLabel.spriteName = "icon_self";
                break;
        }
    }

    void Update()
    {
        if (_raidmenuData.RaidChallengeInfoUpdateFlag == false)
        {
            _raidmenuData.RaidChallengeInfoUpdateFlag = true;
            SetInfo();
        }

        intervalTime += Time.deltaTime;
        // The timer is reset to zero instead of having one second subtracted, so any time past a
        // second is dropped.
        if (intervalTime >= 1.0f)
        {
            RaidTimer();
            intervalTime = 0.0f;
        }

    }


    float intervalTime = 0.0f;
    bool timerExpired = false;
    public void RaidTimer()
    {

        // The decrement runs before display, so Start with sec = 100 shows 00:01:39.
        sec--;

        if (0 < sec)
        {
            System.TimeSpan ss = new System.TimeSpan(0, 0, (int)sec);
            // Whole days fold into hours, so 90000 seconds shows 25:00:00.
            long mmm = ss.Days * 24 + ss.Hours;
            long mm = ss.Minutes;
            long ms = ss.Seconds;

            string time = mmm.ToString("00") + ":" + mm.ToString("00") + ":" + ms.ToString("00");
            RestTitmer.text = time;
            timerExpired = false;
        }
        else if (!timerExpired)
        {
            // Keeps the cleanup to one run; it rearms only if sec is set positive again.
            timerExpired = true;
            RestTitmer.text = string.Empty;
            _raidmenuData.SetMaskDisp(false);
            _raidmenuData.ShowBossFlag = false;
            _raidmenuData.AttackListUpdateFlag = false;
            if (_raidmenuData.DetaileMonsterObj != null)
            {
                Object.DestroyImmediate(_raidmenuData.DetaileMonsterObj, true);
                _raidmenuData.DetaileMonsterObj = null;
            }
            SceneRaidMenu sc = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
            sc.WarningDisp(false, "WarningRaidMenuChallenge", string.Empty);
            sc.WarningDisp(false, "WarningRaidMenuReChallenge", string.Empty);
        }
    }

}
}
