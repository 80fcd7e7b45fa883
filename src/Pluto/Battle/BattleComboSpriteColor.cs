/*
 * Copies the renderer material's colour onto the SpriteRenderer every frame. The material starts
 * as transparent white, so the sprite stays invisible until that colour is animated.
 */
using UnityEngine;

/// <summary>
/// スプライトのマテリアルのカラーをスプライトに反映する.
/// </summary>
public class BattleComboSpriteColor : MonoBehaviour
{
	SpriteRenderer spriteRenderer;
	public BattleComboSpriteColor()
	{
	}
	
	void Awake ()
	{
		spriteRenderer = transform.GetComponent<SpriteRenderer>();
		transform.renderer.material.color = new Color(1.0f,1.0f,1.0f,0.0f);
	}
	
	void Update ()
	{
		spriteRenderer.color = transform.renderer.material.color;
	}
}
