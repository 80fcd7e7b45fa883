/*
 * Adds monster icons beside a shop entry's gem and plus icons. IconCreate shifts both existing
 * children left by one icon step, then places two copies of the monster icon prefab to their
 * right, taking y and z from the gem icon. Two private helpers prepare a monster icon: one points
 * its sprite at the monster's atlas entry and copies that name into the button's normal sprite;
 * the other switches the level badge between a numbered level and a max-level mark.
 */
using UnityEngine;
using Pluto.Model;
using Pluto.Gatsha;

namespace Pluto.Gatsha
{
public class ShopBounsIconCreate : MonoBehaviour
{
	public GameObject	_iconMonsterObject;		// IconMonster
	public GameObject	_iconItemObject;		// IconItemObject
	private float		_iconXOfs		= 66f;	// アイコンのX位置オフセット値
	private float		_iconXHalfOfs	= 50f;	// アイコンのX位置のハーフオフセット値
	private float		_iconPlusXOfs	= 17f;	// PlusアイコンはX位置の特殊オフセット値

	/// <summary>
	/// アイコンを追加生成する
	/// </summary>
	public void IconCreate()
	{
		Vector3		pos;
		GameObject	parent;
		GameObject	obj;

		// 既にあるアイコンをずらす
		parent = transform.FindChild("GemIcon").gameObject;
		pos = parent.transform.localPosition;
		pos.x -= _iconXOfs;
		parent.transform.localPosition = pos;
		
		parent = transform.FindChild("PlusIcon").gameObject;
		Vector3	basePos = parent.transform.localPosition;
		basePos.x -= _iconXOfs;
		parent.transform.localPosition = basePos;
		
		// モンスターのアイコン
		obj = NGUITools.AddChild(gameObject, _iconMonsterObject);
		// Example: if PlusIcon started at x=100 it is now 34. The first monster icon lands at
		// 34+66+17=117 and the second at 117+66+50=233.
		pos.x = basePos.x + _iconXOfs + _iconPlusXOfs;
		obj.transform.localPosition = pos;
		obj.name = "MonsterIcon1";

		obj = NGUITools.AddChild(gameObject, _iconMonsterObject);
		pos.x += _iconXOfs + _iconXHalfOfs;
		obj.transform.localPosition = pos;
		obj.name = "MonsterIcon2";
	}

	/// <summary>
	/// モンスターのアイコンを指定モンスターのものにセットする
	/// </summary>
	private void MonsterIconSetSprite(GameObject icon, Monster monster)
	{
		UISprite	iconSprite = icon.GetComponent<UISprite>();
		GameObject	atlas = GameHelper.GetMonsetrIconAtlas(monster.MonsterModelId);
		if(atlas != null)
		{
			iconSprite.atlas = atlas.GetComponent<UIAtlas>();
		}
		// Checked after the assignment, so a sprite that already had an atlas still gets its name
		// when no monster-specific atlas is found.
		if(iconSprite.atlas != null)
		{
			iconSprite.spriteName = GameHelper.GenerateMonsterIconName(monster.MonsterModelId, true);
		}
		UIButton button = icon.GetComponent<UIButton>();
		if(button != null)
		{
			// Keeps the button's idle sprite the same as the monster sprite chosen above.
			button.normalSprite = iconSprite.spriteName;
		}
	}

	/// <summary>
	/// モンスターのアイコンに表記するレベルを指定値にセットする
	/// </summary>
	private void MonsterIconLevelSet(GameObject icon, GameObject icon2, Monster monster)
	{
		NguiSimpleNumber guiNum = icon2.transform.FindChild("NguiNumberPrefab").gameObject.GetComponent<NguiSimpleNumber>();
		UISprite		 lvSprite = icon.GetComponent<UISprite>();
		if(monster.Level < monster.MaxLevel)
		{
			lvSprite.spriteName = "icon_lv";
			lvSprite.width = 35;
			// A one-digit level sits further right (x 18) than a two-digit one (x 2), both at y
			// -39; at max level the wider badge replaces the number, which is hidden.
			if(monster.Level < 10)
				icon.transform.localPosition = new Vector3(18, -39, 1);
			else
				icon.transform.localPosition = new Vector3(2, -39, 1);
			guiNum.Digits = 2;
			guiNum.Color = new Color(1.0f, 1.0f, 1.0f);
			guiNum.Value = (int)monster.Level;
			icon2.SetActive(true);
		}
		else
		{
			lvSprite.spriteName = "icon_lvmax";
			lvSprite.width = 60;
			icon.transform.localPosition = new Vector3(16, -39, 1);
			icon2.SetActive(false);
		}
	}
}
}
