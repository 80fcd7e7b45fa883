/*
 * Builds an 8x8 white texture in Awake and gives it to this object's UITexture, tinted black at 70
 * percent opacity and sized 3000 by 2000 to dim everything behind it.
 */
using UnityEngine;

// ちょっと黒くするやつ
public class BingoFadeBg : MonoBehaviour
{
	Texture2D _texture;
	Color _baseColor = new Color(0.0f, 0.0f, 0.0f, .7f);

	void Awake()
	{
		_texture = new Texture2D(8, 8, TextureFormat.ARGB32, false);
		for (int y = 0; y < _texture.height; ++y) {
			for (int x = 0; x < _texture.width; ++x) {
				_texture.SetPixel(x, y, Color.white);
			}
		}
		_texture.Apply();
		UITexture component = this.GetComponent<UITexture>();
		component.mainTexture = _texture;
		component.color = _baseColor;
		component.width = 3000;
		component.height = 2000;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
