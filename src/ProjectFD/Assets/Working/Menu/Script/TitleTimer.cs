/*
 * Idle countdown on the title page. While tutorial progress is strictly between 0 and
 * int.MaxValue, it ticks once per second of frame time. When sec reaches 0, it resets to 30 and
 * writes Title_MOVIE to the title scene.
 */
using UnityEngine;

using Pluto.Menu;

/// <summary>タイトルページ用タイマー</summary>
namespace Pluto.Menu
{
    public class TitleTimer : MonoBehaviour
    {
        //  カウント間隔
        float intervalTime;
        //　ムービー移行用
        public long sec = 30;

        void Awake()
        {

        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            //  チュートリアル進行状況が有効な時のみ作動
            if (0 < Director.GameData.TutorialProgress && 
				Director.GameData.TutorialProgress < int.MaxValue)
            {
                TimeCounter();
            }
        }

        public void TimeCounter()
        {
            // Frame times are summed, and each time the sum reaches 1 s it triggers one tick and
            // resets to 0. For example, a sum of 1.02 s gives one tick and drops the extra 0.02 s.
            intervalTime += Time.deltaTime;
            if (intervalTime >= 1.0f)
            {
                CountTimer();
                intervalTime = 0.0f;
            }
        }

        public void CountTimer()
        {
            // Starting from 30, the thirtieth tick brings sec to 0 and fires. A value already at
            // or below 0 fires on the next tick.
            sec--;
            if (0 < sec)
            {
                return;
            }

            sec = 30;


            //　ムービー遷移
            SceneTitleMenu _titleMenu = GameObject.Find("TitleMenu").GetComponent<SceneTitleMenu>();
            _titleMenu.RootId = (int)SceneTitleMenu.TitleMenu_ROOT_ID.Title_MOVIE;            

        }
    }
}
