/*
 * Keeps the takeover screen's two password fields usable with a software keyboard. InputID 0 binds
 * the component to the first field and its placeholder text; any other value binds it to the
 * second. Selecting a field moves the menu up and hides the placeholder. Deselecting it, or
 * holding the Android back key, moves the menu down and shows the placeholder again only if the
 * field is empty.
 */
using UnityEngine;
using Dalledex;
using Dalledex.Menu;
using Pluto.Menu;

namespace Dalledex.Menu {
/// <summary>
/// 引継ぎメニューのWarningのUI変化
/// </summary>
public class TransferMenuInputChange : MonoBehaviour
{
    private TransferMenuPosition _transferMenuPosition;
    public int InputID;
    GameObject txt1;
    GameObject txt2;
    
    UIInput pw1;
    UIInput pw2;

    void Awake()
    {
        // All five objects are looked up by name once in Awake, so they have to exist in the scene
        // by then.
        this._transferMenuPosition  = GameObject.Find("TransferMenuGetID").GetComponent<TransferMenuPosition>();
        this.txt1 = GameObject.Find("PW1DefaultTextFont").gameObject;
        this.txt2 = GameObject.Find("PW2DefaultTextFont").gameObject;
        this.pw1 = GameObject.Find("InputPW1").GetComponent<UIInput>();
        this.pw2 = GameObject.Find("InputPW2").GetComponent<UIInput>();
    }

    void Start () {
    }

    void Update () {
        // Polled every frame. Input.GetKey stays true for each frame the back key is held, so the
        // block below repeats for as long as it is held.
        OnExitInputAndroid();
    }

    /// <summary>
    /// androidの先にInputを触った時、フォーカス移動した時の判定
    /// </summary>
    public void OnExitInputAndroid(){
        // Androidでバックキーが押されたら
        if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
        {
            TouchScreenKeyboard.hideInput = true;
            this._transferMenuPosition.MoveDown();
            if(this.InputID == 0) {
                    // A null or zero-length value counts as empty and brings the placeholder back;
                    // one or more characters keeps it hidden.
                    if(pw1.value != null && pw1.value.Length >= 1){
                        this.txt1.SetActive(false);
                    }else {
                        this.txt1.SetActive(true);
                    }
            }else {
                    if(pw2.value != null && pw2.value.Length >= 1){
                        this.txt2.SetActive(false);
                    }else {
                        this.txt2.SetActive(true);
                    }
            }
        }
    }

    /// <summary>
    /// NGUI sends OnSelect with true when the field gains focus and with false when it loses focus.
    /// </summary>
    void OnSelect(bool isSelected)
    {
        GameHelper.Log("Touch");
        if (isSelected) {
            if(this.InputID == 0) {
                // The upper and lower fields use different upward moves, while both share the same
                // MoveDown.
                this._transferMenuPosition.MoveUp_U();
                this.txt1.SetActive(false);
            }else {
                this._transferMenuPosition.MoveUp_D();
                this.txt2.SetActive(false);
            }
        }
        if (!isSelected) {
            this._transferMenuPosition.MoveDown();
            if(this.InputID == 0) {
                    if(pw1.value != null && pw1.value.Length >= 1){
                        this.txt1.SetActive(false);
                    }else {
                        this.txt1.SetActive(true);
                    }
            }else {
                    if(pw2.value != null && pw2.value.Length >= 1){
                        this.txt2.SetActive(false);
                    }else {
                        this.txt2.SetActive(true);
                    }
            }
        }
    }

}

}
