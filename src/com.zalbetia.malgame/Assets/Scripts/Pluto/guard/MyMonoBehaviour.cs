using UnityEngine;

// 自前の MonoBehaviour の基底: 役目を終えたオブジェクトが自分を片付ける
public class MyMonoBehaviour : MonoBehaviour
{
	// このオブジェクトを破棄する
	protected void suicide()
	{
		Destroy(gameObject);
	}
}
