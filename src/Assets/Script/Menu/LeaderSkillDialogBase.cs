/*
 * Backs a leader skill dialog: Start widens a background collider, and Close runs the panel's yes
 * handler, then destroys any assigned object.
 */
using UnityEngine;

public class LeaderSkillDialogBase : MonoBehaviour {
	[SerializeField]
	GameObject _goBase = null;

	GameObject _dispBase = null;		//閉じる処理を実行するためのパネルインスタンス
	GameObject _destroyObj = null;		//閉じる時に削除するオブジェクト

	public GameObject DispBase {
		get { return _dispBase; }
		set { _dispBase = value; }
	}
	public GameObject DestroyObj {
		get { return _destroyObj; }
		set { _destroyObj = value; }
	}

	// Use this for initialization
	void Start () {
		if (_goBase != null) {
			BoxCollider bc = _goBase.GetComponent<BoxCollider>();
			// The collider is sized at 1.5 times the UI, so a 640 by 960 UI gives a 960 by 1440
			// box.
			bc.size = new Vector3(Director.UIWidth*1.5f,Director.UIHeight*1.5f,1.0f);
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnYesBtnClick () {
		//デフォ値からYES扱いにする型に修正したメソッドを走らせる
		Close();
	}

	/// <summary>
	/// DispBase must be set before this runs.
	/// </summary>
	public void Close () {
		//マスター処理実行
		_dispBase.GetComponent<LeaderSkillDialogCommon>().OnYesBtnClick();

		if (_destroyObj != null) {
			GameObject.DestroyImmediate(_destroyObj,true);
			_destroyObj = null;
		}
	}
}
