/*
 * Chooses the sprite on the child ReliefMark from raidStatus and then activates that child: 2
 * gives icon_rescue, 3 gives icon_enter, and 1 or any other value gives icon_self. Awake looks the
 * child up, so ReliefMark must exist under this object before SetInfo runs.
 */
using UnityEngine;

namespace Pluto.Raid
{
public class RaidInfoResultPlate : MonoBehaviour
{
    [SerializeField]
    public long raidStatus;      //RaidStatus      レスポンスから受け取ったステータス情報
    [SerializeField]
    public long RaidAliveStatus; //RaidAliveStatus レスポンスから受け取った残り時間

    [SerializeField]
    public long sec = 100;

    GameObject obj;
    UISprite infoLabel;
    GameObject infoLabelObj;
    public GameObject ResultMark;
    void Awake()
    {
        obj = gameObject;
        // FindChild gives null when ReliefMark is absent, and then GetComponent throws.
        infoLabel = obj.transform.FindChild("ReliefMark").GetComponent<UISprite>();
        infoLabelObj = obj.transform.FindChild("ReliefMark").gameObject;
    }

    void OnEnable()
    {
    }
    void Start()
    {
    }

    void SetInfo()
    {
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
            // Unknown statuses fall back to the same icon as status 1.
            default:
                infoLabel.spriteName = "icon_self";
                break;
        }
        infoLabelObj.SetActive(true);
    }

    void Update()
    {
    }

    void LateUpdate()
    {}
}
}
