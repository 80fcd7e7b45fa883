using UnityEngine;

/// <summary>
/// リザルトのキャラ戦利品表示を前面に持ってくるためのスクリプト
/// </summary>
public class ResultMarkLayer : MonoBehaviour {
	private GameObject obj;

	// Use this for initialization
	void Start() {
		obj = gameObject;
	}

	void Update()
	{
		// ここから表示レイヤーを前に出す
		obj.layer = 9;
	}
}
