using UnityEngine;
using System.Collections.Generic;

namespace Pluto.Battle
{
	/// <summary>
	/// バトルのフィールドカメラ: ズーム率と揺れを持ち、位置が決まったら登録したオブジェクトに知らせる
	/// </summary>
public class BattleCamera : MonoBehaviour
{
	[SerializeField]
	private float _orthoHeight = 3.2f;		// 等倍のときの画面の高さの半分

	[SerializeField]
	private float _minScale = 1.0f;

	[SerializeField]
	private float _maxScale = 1.5f;

	[SerializeField]
	private float _currentScale = 1.0f;

	private Vector2 _shakeOffset = Vector2.zero;

	private Vector2 _appliedShake = Vector2.zero;

	private List<GameObject> _callbacks = new List<GameObject>();

	public float CurrentScale { get { return _currentScale; } }

	public float MinScale { get { return _minScale; } }

	public float MaxScale { get { return _maxScale; } }

	// 画面の高さの半分 (ワールド座標)
	public float OrthoHeight { get { return _orthoHeight * _currentScale; } }

	// 画面の幅の半分 (ワールド座標)
	public float OrthoWidth
	{
		get {
			Camera cam = camera;
			return OrthoHeight * (cam != null ? cam.aspect : 1.0f);
		}
	}

	// 画面に映る範囲
	public Bounds FrameBounds
	{
		get { return new Bounds(transform.position, new Vector3(OrthoWidth * 2.0f, OrthoHeight * 2.0f, 0.0f)); }
	}

	// 揺れ (次のLateUpdateで位置に足す)
	public Vector2 ShakeOffset
	{
		get { return _shakeOffset; }
		set { _shakeOffset = value; }
	}

	// カメラの位置が決まった後に OnCameraFixed を受け取る (毎フレーム登録し直す)
	private void RegisterCallback(GameObject go)
	{
		if (go != null && !_callbacks.Contains(go)) {
			_callbacks.Add(go);
		}
	}

	private void LateUpdate()
	{
		Camera cam = camera;
		if (cam != null) {
			cam.orthographicSize = OrthoHeight;
		}

		Vector3 p = transform.localPosition;
		p.x += _shakeOffset.x - _appliedShake.x;
		p.y += _shakeOffset.y - _appliedShake.y;
		transform.localPosition = p;
		_appliedShake = _shakeOffset;

		GameObject[] callbacks = _callbacks.ToArray();
		_callbacks.Clear();
		foreach (GameObject go in callbacks) {
			if (go != null) {
				go.SendMessage("OnCameraFixed", null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
}
