using UnityEngine;

namespace Pluto.Menu
{
	public class TransferMenuPosition : MonoBehaviour {
	
		
		// Use this for initialization
		void Start () {
	
		}
		/* OPUIを使用時の位置 */
		public void MoveUp_U()
		{
            // Positions are local to the parent; MoveDown puts the menu back at the parent's
            // origin.
            gameObject.transform.localPosition = new Vector3(0f,250f,0f);
		}
		
		/* UIを使用しない時の位置調整 */
		public void MoveDown()
		{
			gameObject.transform.localPosition = new Vector3(0f,0f,0f);
		}

		public void MoveUp_D()
		{
            gameObject.transform.localPosition = new Vector3(0f,400f,0f);
		}
	
		// Update is called once per frame
		void Update () {
	
		}

	}
}
