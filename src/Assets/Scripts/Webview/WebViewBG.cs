/*
 * Draws a tinted white background behind the full-screen web view on a UITexture. Awake builds an
 * 8x8 white texture and sizes it to 1.3 times the UI size. On the first Update, SetScale resets
 * the rect to exactly the UI size, centred on the origin.
 */
using UnityEngine;

namespace Dalledex.Webview
{
	public class WebViewBG : MonoBehaviour 
	{
		private Texture2D _texture;
		private Color _baseColor = new Color (1f, 1f, 1f, 0.9f);
		/// <summary>
		/// Lets SetScale run once, on the first Update, which comes after every component's Awake.
		/// </summary>
		private bool _reposcaleFlag = false;
		
		public Color BaseColor {
			get {
				return _baseColor;
			}
			set {
				_baseColor = value;
				UITexture component = base.GetComponent<UITexture>();
				if (component != null)
				{
					component.color = _baseColor;
				}
			}
		}
		
		private void Awake()
		{
			//アタッチされた時の処理。従来通り白を見えなくすると、アニメーション中に下のwebviewが点滅してる感じになってしまうので、sizeを８にしてる。
			_texture = new Texture2D(8, 8, TextureFormat.RGB24, false); 
			for( int iy=0; iy<_texture.height; ++iy ) {
				for( int ix=0; ix<_texture.width; ++ix ) {
					_texture.SetPixel( ix, iy, Color.white );
				}
			}
			_texture.Apply();
			
			UITexture component = base.GetComponent<UITexture>();
			component.mainTexture = _texture;
			component.color = _baseColor;
			component.width  = (int)(Director.UIWidth  * 1.3f);
			component.height = (int)(Director.UIHeight * 1.3f);
		}

		// Use this for initialization
		void Start () 
		{
		}

		private void Update () 
		{
			if(!_reposcaleFlag){
				_reposcaleFlag = true;
				SetScale();
			}
		}
		
		private void SetScale () 
		{
			UIRect rect = base.GetComponent<UIRect>();
			rect.SetRect(-Director.UIWidth/2, -Director.UIHeight/2, Director.UIWidth, Director.UIHeight);
		}
	}
}
