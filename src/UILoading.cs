/*
 * Fades a full-screen loading overlay in and out, with an optional child object shown once the
 * fade-in completes. ApplyShow activates the object and starts a fade-in after a 0.5 delay.
 * ApplyHide starts a fade-out, and the object deactivates itself once the alpha reaches 0.
 * UITipsParam holds a description and an optional image name.
 */
using UnityEngine;

namespace Pluto.UI
{
    public class UILoading : MonoBehaviour
    {
        [SerializeField]
        private UIPanel _panel;

        [SerializeField]
        private UISprite _image;

        [SerializeField]
        private GameObject _ssa;

        [SerializeField]
        private BoxCollider _collider;

        private Modes _mode;
        private float _delay;

        [SerializeField]
        private float _uiScale = 1.0f;

        private bool _showSSA = true;

        void Awake()
        {
            // The image and collider are made 1.3 times the UI size, scaled by _uiScale, so they
            // cover past the screen edges.
            float width = Director.UIWidth * 1.3f * _uiScale;
            float height = Director.UIHeight * 1.3f * _uiScale;

            _panel.alpha = 0.0f;

            _image.width = (int)width;
            _image.height = (int)height;

            _collider.size = new Vector3(width, height, 0.0f);
        }

        void Update()
        {
            // The delay set by ApplyShow holds the fade back until it runs out; ApplyHide adds no
            // delay of its own.
            if (_delay > float.Epsilon)
            {
                _delay -= Director.RealTime;
            }
            else
            {
                if (_mode == Modes.Hide)
                {
                    // Alpha moves at four times Director.RealTime per frame, clamped to [0, 1].
                    _panel.alpha = Mathf.Clamp01(_panel.alpha - Director.RealTime * 4.0f);

                    if (Mathf.Approximately(_panel.alpha, 0.0f))
                    {
                        // The default mode is Hide, and Awake sets alpha to 0, so an object active
                        // from the start deactivates itself on its first Update after the delay.
                        gameObject.SetActive(false);
                    }
                }
                else if (_mode == Modes.Show)
                {
                    _panel.alpha = Mathf.Clamp01(_panel.alpha + Director.RealTime * 4.0f);

                    // Runs every frame while the overlay is fully shown, so it keeps the child
                    // object in the requested state.
                    if (Mathf.Approximately(_panel.alpha, 1.0f))
                    {
                        ShowSSA_(_showSSA);
                    }
                }
            }
        }

        public float Alpha
        {
            set
            {
                if (_panel != null)
                {
                    _panel.alpha = value;
                }
            }
        }

        public GameObject SSAObject
        {
            get
            {
                return _ssa;
            }
        }

        /// <summary>
        /// Does nothing if already showing. The child object stays hidden during the fade-in and
        /// appears only when the alpha reaches 1, if showSSA is true.
        /// </summary>
        public void ApplyShow(bool showSSA = true)
        {
            if (_mode != Modes.Show)
            {
                _mode = Modes.Show;
                _showSSA = showSSA;
                _delay = 0.5f;

                HideSSA_();
                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Hides the child object at once, then the panel fades out.
        /// </summary>
        public void ApplyHide()
        {
            if (_mode != Modes.Hide)
            {
                _mode = Modes.Hide;

                HideSSA_();
            }
        }

        private void ShowSSA_(bool flag = true)
        {
            if (_ssa != null)
            {
                _ssa.SetActive(flag);
            }
        }

        private void HideSSA_()
        {
            if (_ssa != null)
            {
                _ssa.SetActive(false);
            }
        }

        private enum Modes
        {
            Hide,
            Show,
        }
    }

    /// <summary>
    /// Holds a description and an image name; the image name defaults to an empty string.
    /// </summary>
    public class UITipsParam
    {
        public UITipsParam(string description, string imageName = "")
        {
            Description = description;
            ImageName = imageName;
        }

        public string Description
        {
            get;
            set;
        }

        public string ImageName
        {
            get;
            set;
        }
    }
}
