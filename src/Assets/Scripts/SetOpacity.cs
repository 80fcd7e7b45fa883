using UnityEngine;

public class SetOpacity : MonoBehaviour {
	[SerializeField] private float m_opacity = 1f;

	// Use this for initialization
	void Start () {
		GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, m_opacity);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
