/*
 * Drives the fade of a spawned Split copy. Each frame it adds to its own timer and lerps the
 * material's "_Color" from Color0 to Color1. PLCmdSplit sets Lifetime and both colors, then calls
 * Tick(0) once.
 */
using UnityEngine;

namespace Pluto.Engine
{
    public class PLCmdSplitController : MonoBehaviour
    {
        #region Member variables

        float _lifetime = 0.0f;
        /// <summary>
        /// Seconds since the copy was spawned, summed over every Tick.
        /// </summary>
        float _worktime = 0.0f;
        Color _color0 = Color.white;
        Color _color1 = Color.white;

        #endregion

        #region Public properties

        public float Lifetime
        {
            get
            {
                return (_lifetime);
            }
            set
            {
                _lifetime = value;
            }
        }

        public Color Color0
        {
            get
            {
                return (_color0);
            }
            set
            {
                _color0 = value;
            }
        }

        public Color Color1
        {
            get
            {
                return (_color1);
            }
            set
            {
                _color1 = value;
            }
        }

        #endregion

        /// <summary>
        /// Update this instance.
        /// </summary>
		void Update()
		{
			// Advances by the Director's delta time rather than Unity's frame time.
			Tick(Director.DeltaTime);
		}

        /// <summary>
        /// Tick the specified dt.
        /// </summary>
        /// <param name="dt">Dt.</param>
        public void Tick(float dt)
		{
			_worktime += dt;
			
			// Clamp01 holds Color1 once time passes the lifetime; with a lifetime of 1.0 s and
			// 0.25 s elapsed, m is 0.25 and each channel is a quarter of the way along.
			float m = Mathf.Clamp01(_worktime / _lifetime);
			Color shaderColor = Color.white;
			shaderColor.r = Mathf.Lerp(_color0.r, _color1.r, m);
			shaderColor.g = Mathf.Lerp(_color0.g, _color1.g, m);
			shaderColor.b = Mathf.Lerp(_color0.b, _color1.b, m);
			shaderColor.a = Mathf.Lerp(_color0.a, _color1.a, m);
			// Reading renderer.material gives this renderer its own material instance, so each
			// copy fades separately.
			renderer.material.SetColor("_Color", shaderColor);
		}
    }
}
