using UnityEngine;

public class ShowSortWindow : MonoBehaviour {

	public GameObject	SortWindowObj;	

	// Use this for initialization
	void Start () {
		NGUITools.AddChild(gameObject, SortWindowObj);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
