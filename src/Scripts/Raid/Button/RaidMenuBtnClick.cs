/*
 * Handles two raid menu buttons that each play the shared click scale tween and, when it finishes,
 * hide the mask, play the configured sound and switch the root view. The view is switched by
 * setting root_id on the SceneRaidMenu component of the object named RaidMenu: 4 for ranking, 0 to
 * go back.
 */
using UnityEngine;

namespace Pluto.Raid
{
public class RaidMenuBtnClick : MonoBehaviour
{
    private RaidMenuData _raidmenuData;
    [SerializeField]
    private string _seName;

    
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

    public void RaidMenuRankingBtnClickAnim()
    {
        // Resetting before PlayForward makes the tween start from its first frame on every press.
        TweenScale tw = _raidmenuData.SetBtnClickAnime(this.gameObject);
        tw.ResetToBeginning();
        tw.PlayForward();
        EventDelegate.Add(tw.onFinished, RaidMenuRankingBtnClick);
    }

    //マスクをOFFにして設定したRootのView表示を行わせる
    public void RaidMenuRankingBtnClick()
    {
        _raidmenuData.SetMaskDisp(false);
        _raidmenuData.SePlay(_seName);
        SceneRaidMenu scene = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
        scene.root_id = 4;
    }

    public void ReturnRaidMenuBtnClickAnim()
    {
        TweenScale tw = _raidmenuData.SetBtnClickAnime(this.gameObject);
        tw.ResetToBeginning();
        tw.PlayForward();
        EventDelegate.Add(tw.onFinished, ReturnRaidMenuBtnClick);
    }

    public void ReturnRaidMenuBtnClick()
    {
        _raidmenuData.SetMaskDisp(false);
        _raidmenuData.SePlay(_seName);
        SceneRaidMenu scene = GameObject.Find("RaidMenu").GetComponent<SceneRaidMenu>();
        // Zero is the root view this button returns to.
        scene.root_id = 0;
    }
}

}
