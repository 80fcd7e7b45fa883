/*
 * A component that only holds a serialized string, read and written through Text.
 */
using UnityEngine;

// アセットに添えるメモ (アセットを組み立てるときに書き込む文字列)
public class AssetMemo : MonoBehaviour
{
	[SerializeField]
	private string _text = string.Empty;

	public string Text
	{
		get { return _text; }
		set { _text = value; }
	}
}
