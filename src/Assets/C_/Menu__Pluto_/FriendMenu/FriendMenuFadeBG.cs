using UnityEngine;

/// <summary>
/// フレンドメニューウィンドウ背景カバー
/// </summary>
public class FriendMenuFadeBG : MonoBehaviour {

	// 背景テクスチャ
	private Texture2D _texture;
	// 背景の色
	private Color _baseColor = new Color(0.0f, 0.0f, 0.0f, 0.7f);

	void Awake() {
		_texture = new Texture2D(8, 8, TextureFormat.ARGB32, false);
		for (int y = 0; y < _texture.height; y++) {
			for (int x = 0; x < _texture.width; x++) {
				_texture.SetPixel (x, y, Color.white);
			}
		}
		_texture.Apply ();
		UITexture uiTexture = GetComponent<UITexture> ();
		uiTexture.mainTexture = _texture;
		uiTexture.color = _baseColor;
		uiTexture.width = (int)(Director.UIWidth * 1.3f);
		uiTexture.height = (int)(Director.UIHeight * 1.3f);
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
