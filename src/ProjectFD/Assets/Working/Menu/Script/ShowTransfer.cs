/*
 * Prepares the data-transfer input panel each time it is enabled. It clears both password fields,
 * shows their placeholder texts and replays the panel's scale tween from the start.
 */
using UnityEngine;

//　データ引継ぎ
namespace Pluto.Menu
{
    public class ShowTransfer : MonoBehaviour
    {

        UIInput pw1;
        UIInput pw2;

		GameObject txt1;
		GameObject txt2;
		
        void Awake()
        {
			// These objects are found by name, so they must be active when Awake runs.
			txt1 = GameObject.Find("PW1DefaultTextFont").gameObject;
			txt2 = GameObject.Find("PW2DefaultTextFont").gameObject;

			GameObject obj = GameObject.Find("TransConfirmInput").gameObject;
			pw1 = obj.transform.Find("InputPW1").GetComponent<UIInput>();
            pw2 = obj.transform.Find("InputPW2").GetComponent<UIInput>();
        }



        void Start()
        {

        }

        void Update()
        {

        }

        void OnEnable()
        {
            pw1.value = string.Empty;
            pw2.value = string.Empty;

			txt1.SetActive(true);
			txt2.SetActive(true);

			ShowDlog();
        }
        public void ShowDlog()
        {
			TweenScale tw = this.gameObject.GetComponent<TweenScale>();
            tw.ResetToBeginning();
            tw.PlayForward();
            // Set replaces any earlier finish handler, so enabling the panel repeatedly does not
            // pile up callbacks.
            EventDelegate.Set(tw.onFinished, ShowDlogWindow);
        }

        public void ShowDlogWindow()
        {
        }
    }
}
