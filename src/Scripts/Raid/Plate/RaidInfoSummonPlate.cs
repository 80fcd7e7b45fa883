/*
 * Each frame writes sec into the text of the RestTitmer child as hours, minutes and seconds.
 */
using UnityEngine;

namespace Pluto.Raid
{
public class RaidInfoSummonPlate : MonoBehaviour
{    
    [SerializeField]
    public long sec = 100;

    GameObject obj;
    NumberOfSprites RestTitmer;

    void Awake()
    {
        obj = gameObject;
        RestTitmer = obj.transform.FindChild("RestTitmer").GetComponent<NumberOfSprites>();
    }

    void Start()
    {
    }

    void Update()
    {
        // The cast to int keeps only values in int range.
        System.TimeSpan ss = new System.TimeSpan(0, 0, (int)sec);
        // Days are folded into hours, so 90000 seconds shows 25:00:00 instead of wrapping back to
        // 01.
        long mmm = ss.Days * 24 + ss.Hours;
        long mm = ss.Minutes;
        long ms = ss.Seconds;

        string time = mmm.ToString("00") + ":" + mm.ToString("00") + ":" + ms.ToString("00");
        RestTitmer.text = time;
    }
}
}
