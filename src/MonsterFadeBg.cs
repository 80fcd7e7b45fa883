/*
 * Builds a white texture that the UITexture tints with a base colour, by default black at 0.7
 * alpha, and sizes the panel to 1.3 times the UI dimensions.
 */
using UnityEngine;

public class MonsterFadeBg : MonoBehaviour {
	private Texture2D _texture;
	private Color _baseColor = new Color(0.0f, 0.0f, 0.0f, 0.7f);
	
	public Color BaseColor
	{
		get
		{
			return _baseColor;
		}
		
		set
		{
			_baseColor = value;
			
			// The setter also pushes the colour to the UITexture when one exists. Awake instead
			// assumes the UITexture is present.
			UITexture texture = GetComponent<UITexture>();
			
			if (texture != null)
			{
				texture.color = _baseColor;
			}
		}
	}
	
	void Awake ()
	{
		// An 8x8 all-white texture lets the UITexture colour alone decide the tint.
		_texture = new Texture2D(8, 8, TextureFormat.RGB24, false);
	
		for (int y = 0; y < _texture.height; y++)
		{
		    for (int x = 0; x < _texture.width; x++)
			{
		        _texture.SetPixel(x, y, Color.white);
			}
		}
		
		_texture.Apply();
		
		
		UITexture texture = GetComponent<UITexture>();
		texture.mainTexture = _texture;
		texture.color = _baseColor;
		texture.width = (int)(Director.UIWidth * 1.3f);
		texture.height = (int)(Director.UIHeight * 1.3f);

	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
