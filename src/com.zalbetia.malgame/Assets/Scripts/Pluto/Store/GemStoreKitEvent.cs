using UnityEngine;
using Prime31;


/// <summary>
///課金イベント管理
/// </summary>
public class GemStoreKitEvent : SingletonBase<GemStoreKitEvent>
{
	/// <summary>
	/// The _product list received end.
	/// </summary>
	private bool _productListReceivedEnd;
	private GemShopLoad _shopData;
	/// <summary>
	/// Gets or sets a value indicating whether the product list received end.
	/// </summary>
	/// <value><c>true</c> if product list received end; otherwise, <c>false</c>.</value>
	public static bool ProductListReceivedEnd {
		get {
			return Instance._productListReceivedEnd;
		}
		set {
			Instance._productListReceivedEnd = value;
		}
	}

	public static GemShopLoad ShopData {
		get {
			return Instance._shopData;
		}
		set {
			Instance._shopData = value;
		}
	}
	
	/// <summary>
	/// ルートに使用されているオブジェクトを管理
	/// </summary>
	/// <description>
	/// ルートに使用されているオブジェクトを管理
	/// </description>
	protected override void Awake()
	{
		if( CheckInstance() ) {
			DontDestroyOnLoad( gameObject );
		}
		ShopData = GetComponent<GemShopLoad>();
	}
	/// <summary>
	/// データの取得
	/// </summary>
	public void SetShopData()
	{
		if( ShopData == null) {
			ShopData = GetComponent<GemShopLoad>();
		}
	}
}
