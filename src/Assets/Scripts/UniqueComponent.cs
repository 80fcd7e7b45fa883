using UnityEngine;

/// <summary>
/// A component that exists once in the game: the first one made is kept across scenes, later ones are destroyed.
/// Instance finds it, or makes it on its own GameObject when the scene has none.
/// </summary>
public class UniqueComponent<T> : MonoBehaviour where T : UniqueComponent<T>
{
	private static T _instance;

	public static T Instance
	{
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<T>();
				if (_instance == null) {
					new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return _instance;
		}
	}

	protected virtual void Awake()
	{
		if (_instance != null && _instance != this) {
			Destroy(gameObject);
			return;
		}
		_instance = (T)this;
		DontDestroyOnLoad(gameObject);
		initialize();
	}

	protected virtual void initialize()
	{
	}
}
