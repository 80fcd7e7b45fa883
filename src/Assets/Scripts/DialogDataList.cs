using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ダイアログの文言 (テキストリソースの "DialogText"): ID ごとのメッセージ.
/// </summary>
public class DialogDataList : ScriptableObject
{
	[Serializable]
	public class DialogData
	{
		public string id;
		public string message;
	}

	public List<DialogData> dataList = new List<DialogData>();

	/// <summary>ID のメッセージ. 無ければ ID そのもの.</summary>
	public string GetMessage(string id)
	{
		DialogData data = dataList.Find(d => d.id == id);
		return data != null ? data.message : id;
	}
}
