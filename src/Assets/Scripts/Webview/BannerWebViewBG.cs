// バナー用のメニュー画面内のWebView背景描画用スクリプト
using UnityEngine;

namespace Dalledex.Webview
{
	public class BannerWebViewBG : MonoBehaviour 
	{
		/// <summary>
		/// 8x8 white texture built in Awake and shown through the sibling UITexture; its visible
		/// tint comes entirely from BaseColor.
		/// </summary>
		private Texture2D _texture;
		private Color _baseColor = new Color (1f, 1f, 1f, 0.9f);
	
		/// <summary>
		/// Size in UI units, applied to the UITexture once in Awake; later changes to these fields
		/// are not read again.
		/// </summary>
		[SerializeField]
		public int bg_width = 400;
		[SerializeField]
		public int bg_height = 100;
		[SerializeField]
		public int bg_posX;
		[SerializeField]
		public int bg_posY;

		/// <summary>
		/// Set on the first Update so that the serialized bg_posX/bg_posY position is written to
		/// localPosition once, after Awake and Start; later frames leave the transform alone.
		/// </summary>
		private bool	SetUpFlag;

		// 背景色の変更参照部分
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
			component.color       = _baseColor;

			// リサイズ処理
			component.width     = bg_width;
			component.height    = bg_height;
		}

		// Use this for initialization
		void Start () 
		{
		
		}

		private void Update () 
		{
			if( !SetUpFlag )
			{
				SetUpFlag = true;
				//プレハブ侵攻で座標入力が出来なくなってしまったのを解消する
				transform.localPosition = new Vector3(bg_posX, bg_posY, 0);
			}
		}
	}
}
