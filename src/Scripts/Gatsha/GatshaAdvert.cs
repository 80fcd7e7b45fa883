/*
 * Shows a looping SpriteStudio advert animation on the gacha screen, built from a cached prefab
 * picked by key and parented under this object. SetAdvertStart rebuilds the advert only when the
 * current one's GameObject name differs from the requested key(s); otherwise it just updates the
 * draw-queue offset. Update replays the animation whenever it reaches its end frame. The tap
 * handlers forward press and drag-out state to this object's TapReaction, using the GatshaData
 * found in Start.
 */
using UnityEngine;

namespace Pluto.Gatsha
{
    /// <summary>
    /// ガシャ画面のアドバートSSA表示。
    /// </summary>
    public class GatshaAdvert : MonoBehaviour
    {
        // アドバートSSA関連
        private SojournSSA _advertSSA;
        private Script_SpriteStudio_DrawManagerView _advertDMV;
        private Script_SpriteStudio_PartsRoot _advertSSPR;

        private GatshaData _gatshaData;
        private bool _btnOn;

        #region UnityEvent
        private void Start()
        {
            // Start must run before the tap handlers or SetBtnClickAnime, since they all read
            // _gatshaData.
            _gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();
        }

        private void Update()
        {
            if (_advertSSA != null)
            {
                // Once the current frame reaches or passes the end frame, play is restarted, so
                // the advert loops for as long as it exists.
                if (_advertSSPR.FrameNoNow >= _advertSSPR.FrameNoEnd)
                {
                    _advertSSPR.AnimationPlay();
                }
            }
        }
        #endregion

        #region AdvertMethod
        /// <summary>
        /// SSA呼び出し
        /// </summary>
        /// <param name="sef">汎用周年SEF</param>
        public void SetAdvertStart(ResourceCache cache, int drawOfs, string sef)
        {
            // Rebuild when there is no advert or the existing one's name differs from sef. For
            // example, with an advert named "A" and sef "A", only the offset is updated in the
            // else branch.
            if (_advertSSA == null || (_advertSSA != null && _advertSSA.gameObject.name != sef))
            {
                if (_advertSSA != null)
                {
                    DestroyAdvert();
                }

                // If the resource is missing or is not a GameObject, obj is null and no advert is
                // created, so any previous advert is already gone and _advertSSA stays null.
                var obj = cache.GetResource(sef, typeof(GameObject)) as GameObject;
                if (obj != null)
                {
                    _advertSSA = SojournSSA.Factory(obj);

                    if (_advertSSA != null)
                    {
                        _advertSSA.transform.parent = transform;
                        _advertSSA.gameObject.layer = LayerMask.NameToLayer("UI");
                        // A local z of -1 places the advert slightly in front of this object, and
                        // its scale is copied from this object's local scale.
                        _advertSSA.transform.localPosition = new Vector3(0f, 0f, -1f);
                        _advertSSA.transform.localScale = gameObject.transform.localScale;
                        _advertSSPR = _advertSSA.SSRoot;
                        _advertDMV = _advertSSA.SSView;
                        // The draw-queue offset is applied on both creation and reuse, so callers
                        // can change draw order without rebuilding.
                        _advertDMV.OffsetDrawQueue = drawOfs;
                    }
                }
            }
            else
            {
                _advertDMV.OffsetDrawQueue = drawOfs;
            }
        }

        /// <summary>
        /// SSA呼び出し
        /// </summary>
        /// <param name="sef">汎用周年SEF</param>
        /// <param name="agency">代理店様専用周年SEF</param>
        public void SetAdvertStart(ResourceCache cache, int drawOfs, string sef, string agency)
        {
            // The existing advert is kept if its name matches either key. With an advert named
            // "B", sef "A" and agency "B", nothing is rebuilt.
            if (_advertSSA == null || (_advertSSA != null && _advertSSA.gameObject.name != sef && _advertSSA.gameObject.name != agency))
            {
                if (_advertSSA != null)
                {
                    DestroyAdvert();
                }

                // The general key is tried first, and the agency key is used only when the first
                // lookup yields no GameObject.
                var obj = cache.GetResource(sef, typeof(GameObject)) as GameObject;
                if (obj == null)
                {
                    obj = cache.GetResource(agency, typeof(GameObject)) as GameObject;
                }
                if (obj != null)
                {
                    _advertSSA = SojournSSA.Factory(obj);

                    if (_advertSSA != null)
                    {
                        _advertSSA.transform.parent = transform;
                        _advertSSA.gameObject.layer = LayerMask.NameToLayer("UI");
                        _advertSSA.transform.localPosition = new Vector3(0f, 0f, -1f);
                        _advertSSA.transform.localScale = gameObject.transform.localScale;
                        _advertSSPR = _advertSSA.SSRoot;
                        _advertDMV = _advertSSA.SSView;
                        _advertDMV.OffsetDrawQueue = drawOfs;
                    }
                }
            }
            else
            {
                _advertDMV.OffsetDrawQueue = drawOfs;
            }
        }

        /// <summary>
        /// アドバートSSA破棄。
        /// </summary>
        public void DestroyAdvert()
        {
            if (_advertSSA != null)
            {
                // The object is destroyed immediately rather than at frame end. Clearing the field
                // stops the loop in Update and forces the next SetAdvertStart to rebuild.
                GameObject.DestroyImmediate(_advertSSA.gameObject, true);
                _advertSSA = null;
            }
        }
        #endregion

        #region WebViewMethod
        /// <summary>
        /// WebView表示
        /// </summary>
        public void OnWebViewBtnClick()
        {

        }

        /// <summary>
        /// WebView表示(フォロー)
        /// </summary>
        public void OnWebViewBtnClickEnd()
        {

        }
        #endregion

        /// <summary>
        /// リリース用トゥイーンセット
        /// </summary>
        private TweenScale SetBtnClickAnime()
        {
            // The mask is shown before the release tween of this object's TapReaction is returned
            // to the caller.
            _gatshaData.SetMaskDisp(true);
            var result = GetComponent<TapReaction>().ReleaseTween;
            return result;
        }

        #region TapReactionMethod
        /// <summary>
        /// TapReactionの設定。
        /// UI表示した際などに使用。
        /// </summary>
        public void OnNoTapCheck(bool isPressed)
        {
            TapReaction tapReaction = GetComponent<TapReaction>();
            // In the tutorial, TapReaction is fully enabled regardless of press state.
            if (_gatshaData.TutorialFlag)
            {
                tapReaction.SetAllEnable();
            }
            else
            {
                // While _btnOn is true, press state is not forwarded at all.
                if (_btnOn)
                {
                    return;
                }
                else
                {
                    tapReaction.SetPressCheck(isPressed);
                }
            }
        }

        /// <summary>
        /// TapReactionの領域外に出た際のセット。
        /// </summary>
        public void OnNoGragOutCheck()
        {
            TapReaction tapReaction = GetComponent<TapReaction>();
            if (_gatshaData.TutorialFlag)
            {
                tapReaction.SetAllEnable();
            }
            else
            {
                if (_btnOn)
                {
                    return;
                }
                else
                {
                    // Drag-out is forwarded only outside the tutorial and while _btnOn is false,
                    // matching OnNoTapCheck.
                    tapReaction.SetDragOut();
                }
            }
        }
        #endregion
    }
}
