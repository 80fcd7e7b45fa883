/*
 * Adds a single item icon to a shop entry, placed 66+17=83 to the right of PlusIcon at the gem
 * icon's y and z. Unlike the bonus variant, it leaves the existing gem and plus icons where they
 * are.
 */
using UnityEngine;
using Pluto.Model;
using Pluto.Gatsha;

namespace Pluto.Gatsha
{
public class ShopSaleIconCreate : MonoBehaviour
{
	public GameObject	_iconMonsterObject;		// IconMonster
	public GameObject	_iconItemObject;		// IconItemObject
	private float		_iconXOfs = 66f;		// アイコンのX位置オフセット値
	private float		_iconPlusXOfs = 17f;	// PlusアイコンはX位置の特殊オフセット値

	/// <summary>
	/// アイコンを追加生成する
	/// </summary>
	public void IconCreate()
	{
		Vector3		pos;
		GameObject	parent;
		GameObject	obj;

		parent = transform.FindChild("GemIcon").gameObject;
		pos = parent.transform.localPosition;
		
		parent = transform.FindChild("PlusIcon").gameObject;
		Vector3	basePos = parent.transform.localPosition;

		// アイテムのアイコン
		obj = NGUITools.AddChild(gameObject, _iconItemObject);
		pos.x = basePos.x + _iconXOfs + _iconPlusXOfs;
		obj.transform.localPosition = pos;
		obj.name = "ItemIcon1";
	}
}
}
