using UnityEngine;

public class GatshaGearView : MonoBehaviour {
	[SerializeField] UILabel gearLavel;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Refreshed every frame, so the label always shows the current Gear.
		gearLavel.text = UniqueComponent<gv>.Instance.My.Gear.ToString ();
	}
}
