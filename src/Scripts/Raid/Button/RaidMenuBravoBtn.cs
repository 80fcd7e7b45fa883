/*
 * Turns the bravo button on or off from the CanBravo flag in the shared RaidMenuData response. A
 * press plays the click scale tween, and when the tween ends it hides the mask, plays the sound
 * effect and calls the bravo server connector. Once pressed, isTouchAlready stops Update from
 * reading CanBravo again, so the button stays disabled.
 */
using UnityEngine;

namespace Pluto.Raid
{
public class RaidMenuBravoBtn : MonoBehaviour
{
    private RaidMenuData _raidmenuData;
    [SerializeField]
    private string _seName;

    bool isTouch;
    bool isTouchAlready;

    void Awake()
    {
        _raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
        if (_raidmenuData.CheckInfoRaidResponse == null)
            GameHelper.Log("CheckInfoRaidResponse Error");
    }

    void Start()
    {
        if (_raidmenuData.CheckInfoRaidResponse == null)
        {
            GameHelper.Log("CheckInfoRaidResponseがNull");
            isTouch = false;
        }
        else
        {
            isTouch = _raidmenuData.CheckInfoRaidResponse.CanBravo;
        }
    }

    void Update()
    {
        // After a press this refresh is skipped, so the button stays off even if the response
        // still says CanBravo.
        if (!isTouchAlready && _raidmenuData.CheckInfoRaidResponse != null)
        {
            isTouch = _raidmenuData.CheckInfoRaidResponse.CanBravo;
        }

        UIButton btn = GetComponent<UIButton>();
        if (!isTouch)
        {
            btn.isEnabled = false;
        }
        else
        {
            btn.isEnabled = true;
        }
    }

    //ボタン、アニメーションセット。
    public void BravoAnim()
    {
        if (isTouch == true)
        {
            // Clearing isTouch before the tween starts makes more presses during the animation do
            // nothing.
            isTouch = false;
            isTouchAlready = true;

            TweenScale tw = _raidmenuData.SetBtnClickAnime(this.gameObject);
            tw.ResetToBeginning();
            tw.PlayForward();

            // Set replaces any handlers already on onFinished, so Bravo is the only callback when
            // the tween ends.
            EventDelegate.Set(tw.onFinished, Bravo);
        }
    }

    public void Bravo()
    {        
        _raidmenuData.SetMaskDisp(false);
        _raidmenuData.SePlay(_seName);
        _raidmenuData.OnServerBravoConnector_();
        

    }


}

}
