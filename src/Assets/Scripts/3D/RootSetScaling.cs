/*
 * Sets the NGUI UIRoot minimum height from the main camera's aspect ratio, and sets it again in
 * Update whenever that ratio changes.
 */
using UnityEngine;

public class RootSetScaling : MonoBehaviour
{
		private UIRoot _root;
		private float _screenH;
		private int _minH = 640;
		private int _minHPad = 768;

		void Start ()
		{
				this._root = GetComponent<UIRoot> ();
				// _screenH holds the aspect ratio, not a height. For example, 16:9 gives about
				// 1.78, which picks 640, and 4:3 gives about 1.33, which picks 768.
				this._screenH = Camera.main.aspect;
				if (this._screenH > 1.4f)
				{
						this._root.minimumHeight = this._minH;
				}
				else
				{
						this._root.minimumHeight = this._minHPad;
				}
		}

		void Update ()
		{
				if (this._root != null && this._screenH != Camera.main.aspect)
				{
						this._screenH = Camera.main.aspect;
						if (this._screenH > 1.4f)
						{
								this._root.minimumHeight = this._minH;
						}
						else
						{
								this._root.minimumHeight = this._minHPad;
						}
				}
		}
}
