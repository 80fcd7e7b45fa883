/*
 * Plays the opening movie once, on the first Update. It then reports the next destination by
 * writing root_id on the SceneTitleMovie found on the TitleMenu object. A TutorialProgress of 0 or
 * below takes the unskippable path that leads to the home menu. Any positive value plays a
 * skippable movie that leads to the title menu.
 */
using UnityEngine;
using System.Collections;
using Dalledex;
using Dalledex.Movie;

namespace Dalledex.Movie
{
    /// <summary>
    /// タイトルムービー再生
    ///  アプリケーション起動時
    /// </summary>
    public class TitleMovie : MonoBehaviour
    {

        private bool PlayMovieFlag = false;

        void Start()
        {
        }
        IEnumerator FirstPlayStreamingVideo(string url)
        {
            // Hidden mode ignores taps, so the first viewing cannot be cut short.
            // PlayFullScreenMovie pauses Unity while the movie plays, so the lines after the
            // yields run once playback has ended.
            Handheld.PlayFullScreenMovie(url, Color.black, FullScreenMovieControlMode.Hidden);
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            GameHelper.Log("Video playback completed.");
            SceneTitleMovie sce = GameObject.Find("TitleMenu").GetComponent<SceneTitleMovie>();
            sce.root_id = (int)SceneTitleMovie.TitleMenu_ROOT_ID.Title_HOME;
        }

        IEnumerator PlayStreamingVideo(string url)
        {

            //ムービー再生
            GameHelper.Log("Movie URL : " + Urls.OpeningMovie);
            // CancelOnInput lets a tap end the movie early; the title menu is chosen either way.
            Handheld.PlayFullScreenMovie(url, Color.black, FullScreenMovieControlMode.CancelOnInput);
            yield return new WaitForEndOfFrame();
            GameHelper.Log("Video playback completed.");

            SceneTitleMovie sce = GameObject.Find("TitleMenu").GetComponent<SceneTitleMovie>();
            sce.root_id = (int)SceneTitleMovie.TitleMenu_ROOT_ID.Title_TITLE;
        }

        void Update()
        {
            // ムービー再生
            if (!PlayMovieFlag)
            {
                // The flag is set before any coroutine starts, so later frames never begin a
                // second playback.
                PlayMovieFlag = true;
                //再生は初回のみにする
                if (0 < Director.GameData.TutorialProgress )
                {
                    StartCoroutine(PlayStreamingVideo(Urls.OpeningMovie));
                }
                else
                {
                    StartCoroutine(FirstPlayStreamingVideo(Urls.OpeningMovie));
                }
            }
        }
    }
}
