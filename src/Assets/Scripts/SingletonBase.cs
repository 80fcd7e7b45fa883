using UnityEngine;

/// <summary>
/// A behaviour of which the scene holds one: Instance finds it; CheckInstance, called from Awake,
/// keeps the first one and destroys any later one.
/// </summary>
public class SingletonBase<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<T>();
			}
			return _instance;
		}
	}

	protected virtual void Awake()
	{
		CheckInstance();
	}

	protected bool CheckInstance()
	{
		if (_instance == null) {
			_instance = this as T;
			return true;
		}
		if (_instance == this) {
			return true;
		}
		Destroy(this);
		return false;
	}
}
