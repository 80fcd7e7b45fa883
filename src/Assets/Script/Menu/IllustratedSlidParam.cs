/*
 * Holds the ids of the neighbouring pages, which the slide button looks up by child name.
 */
using UnityEngine;

namespace Pluto.Menu
{
public class IllustratedSlidParam : MonoBehaviour {

	private string _leftId;
	private string _rightId;

	public string LeftId {
		get { return _leftId; }
		set { _leftId = value; }
	}
	public string RightId {
		get { return _rightId; }
		set { _rightId = value; }
	}
}
}
