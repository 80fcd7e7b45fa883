/*
 * Moves the transfer plate between three local heights. MoveUp_U raises it to y 250 and MoveUp_D
 * to y 400, and both hide the OK and Cancel buttons. MoveDown returns it to y 0 and shows both
 * buttons again.
 */
using UnityEngine;

namespace Pluto.Menu
{
    public class TitleMenuPosition : MonoBehaviour
    {

		[SerializeField] GameObject _OKBtn;
		[SerializeField] GameObject _CancelBtn;
		void Start ()
        {
	
	    }

	    void Update ()
        {
	
	    }



	    public void MoveUp_U()
	    {
			this.transform.localPosition = new Vector3(0, 250, 0);
			_OKBtn.SetActive(false);
			_CancelBtn.SetActive(false);
	    }

	    public void MoveDown()
		{
			this.transform.localPosition = new Vector3(0, 0, 0);
			_OKBtn.SetActive(true);
			_CancelBtn.SetActive(true);
		}

		public void MoveUp_D()
		{
			this.transform.localPosition = new Vector3(0,400,0);
			_OKBtn.SetActive(false);
			_CancelBtn.SetActive(false);
		}
    }

}
