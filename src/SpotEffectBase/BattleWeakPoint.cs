using UnityEngine;
using Pluto.Battle;
using Pluto.Engine;

/// <summary>
/// 範囲表示ウィークポイント
/// オーナーユニットを渡さなくても使用出来るように一時的にコントローラーを参照出来るようにする
/// </summary>
public class BattleWeakPoint : MonoBehaviour
{
	/// <summary>
	/// 効果が続く時間
	/// </summary>
	[SerializeField]
	float ActiveTime = 1;

	/// <summary>
	/// 時間計測
	/// </summary>
	float timer;
	/// <summary>
	/// コントローラー
	/// </summary>
	BattleController controller;
	/// <summary>
	/// モンスターが入ってきたか
	/// </summary>
	bool closeFlg;
	/// <summary>
	/// オーナー
	/// </summary>
	private PLBtlUnit ownerUnit;

	/// <summary>
	/// オーナー設定
	/// </summary>
	public PLBtlUnit OwnerUnit
	{ 
		set
		{ 
			ownerUnit = value;
		}
	}
	/// <summary>
	/// 表示するスプライト
	/// </summary>
	SpriteRenderer mySprite;

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		//スプライト取得、初期は非表示
		mySprite = GetComponent<SpriteRenderer>();
		mySprite.enabled = false;
	}

	/// <summary>
	/// 最初に一度だけ
	/// </summary>
	void Start()
	{
		//オーナー存在したら格納
		if(ownerUnit != null)
		{
			//スケール変更
			float scale = ownerUnit.Scale;
			if(scale < float.Epsilon) scale = 1.0f;
			TweenScale tween = GetComponent<TweenScale>();
			tween.from = new Vector3( 1/scale, 1/scale, 1 );
			tween.to = new Vector3( 1.1f/scale, 1.1f/scale, 1 );
			controller = ownerUnit.Controller;
		}
		//unitが在籍していない場合はコントローラー格納
		else
		{
			controller = Pluto.Battle.BattleController.Instance;
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		//---------------------------------------------
		//カメラ判定
		//--------------------------------------------
		Vector3 pos = this.transform.position;
		Bounds bounds = controller.CameraController.FrameBounds;

		if(bounds.center.x + bounds.size.x/2 > pos.x &&
			bounds.center.x - bounds.size.x/2 < pos.x)
			//範囲内に入ってきた時
		{
			if(!closeFlg)
			{
				//表示
				timer = 0;
				mySprite.enabled = true;
				closeFlg = true;
			}
		}
		else
		{
			closeFlg = false;
		}

		//一定時間後消える
		if(timer > ActiveTime)
			mySprite.enabled = false;

		//ユニット生きていないときは消す
		if(ownerUnit != null && ownerUnit.IsDefeated)
		{
			Destroy(this.gameObject);
		}

		timer += Director.DeltaTime;
	}
}
