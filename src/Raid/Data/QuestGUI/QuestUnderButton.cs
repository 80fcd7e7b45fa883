/*
 * Shows and animates the event and raid buttons below the quest list. Awake caches the child
 * tweeners and hides the object until SetView(true) turns it on and plays "ButtonIn". SetAreaType
 * slides the matching button up when the area type changes to 0 or 2. From the second call on, it
 * also slides the other button down. SetData sets each button's sprite and badges from its type.
 * Below the raid unlock level, both buttons are forced to type 4.
 */
using UnityEngine;

/// <summary>
/// Questのしたに属するスライドボタンの監理をしてちょんまげ
/// ボタンはスライドして現れたりできるようになってるけど座標は固定させている
/// </summary>
public class QuestUnderButton : MonoBehaviour
{
    public struct ButtonData
    {
        public int eventType;
        public int raidType;
    }

    private UITweener[] buttonTweener = null;

    [SerializeField]
    private GameObject eventButton;
    [SerializeField]
    private GameObject raidButton;

    private string[] eventSprite = new string[] { "btn_eventquest_dis", "btn_eventquest" };
    private string[] raidSprite = new string[] { "btn_raid_dis", "btn_raid" };

    /// <summary>
    /// -1 means no area has been set yet, so the first call to SetAreaType with 0 or 2 always
    /// plays.
    /// </summary>
    int nowButtonAreaType = -1;
    /// <summary>
    /// Stays false for the first call only, so the down slide is skipped when no button has been
    /// raised yet.
    /// </summary>
    bool firstSet = false;

    void Awake()
    {
        // Caches tweeners before hiding the object; later tween calls use this array.
        buttonTweener = base.gameObject.GetComponentsInChildren<UITweener>();
        base.gameObject.SetActive(false);
    }

    public void SetAreaType(int areaType)
    {
        //イベントボタン
        if (areaType == 0 && nowButtonAreaType != 0)
        {
            PlayTweenWithTagId("SelectUpNormal", true);

            if (firstSet)
            {
                PlayTweenWithTagId("SelectDownEvent", true);
            }
        }

        //レイドボタン
        if (areaType == 2 && nowButtonAreaType != 2)
        {
            PlayTweenWithTagId("SelectUpEvent", true);

            if (firstSet)
            {
                PlayTweenWithTagId("SelectDownNormal", true);
            }
        }

        firstSet = true;

        nowButtonAreaType = areaType;
    }

    public void SetView(bool view)
    {
        if (view)
        {
            // The object must be active before its tweens can play; hiding only plays "ButtonOut"
            // and leaves it active.
            base.gameObject.SetActive(true);
            PlayTweenWithTagId("ButtonIn", true);
        }
        else
        {
            PlayTweenWithTagId("ButtonOut", true);
        }
    }

    public void SetData(ButtonData data)
    {
        SetButtonType(eventButton, data.eventType, eventSprite);
        SetButtonType(raidButton, data.raidType, raidSprite);
    }

    void PlayTweenWithTagId(string tagId, bool reset = false)
    {
        foreach (var tween in buttonTweener)
        {
            if (tween.tweenTagId == tagId)
            {
                if (reset)
                {
                    tween.ResetToBeginning();
                }
                tween.enabled = true;
                tween.PlayForward();
            }
        }
    }

    /// <summary>
    /// ボタンの設定
    /// </summary>
    /// <param name="obj">ボタンのオブジェクト</param>
    /// <param name="type">ボタンタイプ(0:未開放、1:開放済, 2:レイド出現, 3:ランキングClose 4:ユーザー）</param>
    /// <param name="spriteNames">開閉した時のスプライト名の配列</param>
    private void SetButtonType(GameObject obj, int type, string[] spriteNames)
    {
        // Below the raid unlock level, both buttons show the user-limit look, whatever type was
        // passed.
        if (gv.Instance.My.Level < gv.Instance.Config.OpenLevelRaid)
            type = 4;

        UISprite sprite = obj.GetComponent<UISprite>();
        UIButton button = obj.GetComponent<UIButton>();

        // Index 0 of spriteNames is the disabled sprite and index 1 the enabled one. Types 2 to 4
        // also switch on a named child badge, and any other value changes nothing.
        switch (type)
        {
            case 0:
                sprite.spriteName = spriteNames[0];
                button.normalSprite = spriteNames[0];
                GameHelper.Log("Close Button:" + sprite.name);
                break;
            case 1:
                sprite.spriteName = spriteNames[1];
                button.normalSprite = spriteNames[1];
                GameHelper.Log("Open Button:" + sprite.name);
                break;
            case 2:
                sprite.spriteName = spriteNames[1];
                button.normalSprite = spriteNames[1];
                sprite.transform.FindChild("RaidAppearance").gameObject.SetActive(true);
                GameHelper.Log("Open Button:" + sprite.name);
                break;
            case 3:
                sprite.spriteName = spriteNames[0];
                button.normalSprite = spriteNames[0];
                sprite.transform.FindChild("RankingAppearance").gameObject.SetActive(true);
                GameHelper.Log("Close Ranking Button:" + sprite.name);
                break;
            case 4:
                sprite.spriteName = spriteNames[0];
                button.normalSprite = spriteNames[0];
                sprite.transform.FindChild("UserRankLimit").gameObject.SetActive(true);
                GameHelper.Log("UserLimit Button:" + sprite.name);
                break;
        }
    }
}
