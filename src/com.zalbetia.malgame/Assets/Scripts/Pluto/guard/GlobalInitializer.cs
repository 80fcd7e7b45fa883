using UnityEngine;

public class GlobalInitializer : MyMonoBehaviour
{

	// Use this for initialization
	void Awake()
	{
		this.suicide();
	}
}
