/*
 * Shows the get-ID panel's OK button only when both password fields hold the same text of at least
 * four characters, and shows a warning for short or mismatched input. Update rechecks the fields
 * every frame.
 */
using UnityEngine;
using Dalledex;
using Dalledex.Menu;

namespace Dalledex.Menu {
/// <summary>
/// 引継ぎメニューのパスワードが正しいか
/// </summary>
public class TransferMenuCheckPass : MonoBehaviour
{
    GameObject obj;
    UIInput pw1;
    UIInput pw2;
    GameObject btn;
    GameObject warningObj;

	void Start ()
	{
        this.obj = gameObject;
        this.pw1 = (UIInput)obj.transform.Find("InputPW1").GetComponent<UIInput>();
        this.pw2 = (UIInput)obj.transform.Find("InputPW2").GetComponent<UIInput>();
        // GameObject.Find returns only active objects, so TransferMenuGetID and InputWarning must
        // be active when Start runs.
        GameObject gettrans = GameObject.Find("TransferMenuGetID").gameObject;
        this.btn = (GameObject)gettrans.transform.Find("MainOKButton").gameObject;
        btn.SetActive(false);
        this.warningObj = GameObject.Find("InputWarning").gameObject;
        warningObj.SetActive(false);
	}
	
    void Update ()
	{
        WordCheck();
    }

    void WordCheck() {
        // 警告文言制御を簡単にするために分割して判断
        
        // okボタンを表示するフラグ(true表示)
        if(pw1.value.Length >= 1 && pw1.value.Length <= 3 && pw2.value.Length == 0) { 
            warningObj.SetActive(true);
        }else if(pw1.value.Length >= 4 && pw2.value.Length == 0){
            btn.SetActive(false);
            warningObj.SetActive(false);
        }else if(pw1.value != null && pw1.value.Length >= 4) { // pw1が4文字以上
            if(pw1.value == pw2.value && pw1.value.Length == pw2.value.Length) {
                btn.SetActive(true);
                warningObj.SetActive(false);
            }else{
                btn.SetActive(false);
                warningObj.SetActive(true);
            }
        }else if((pw1.value.Length >= 1 && pw1.value.Length <= 3) || (pw2.value.Length >= 1 && pw2.value.Length <= 3)){
            btn.SetActive(false);
            warningObj.SetActive(true);
        }else {
            btn.SetActive(false);
            warningObj.SetActive(false);
        }
    }
}

}
