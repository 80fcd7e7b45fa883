/*
 * Handles the home button on the takeover screen. A tap plays the shared bounce animation, and
 * only when it finishes does HomeBtnClick play the sound, hide the mask and set the transfer
 * menu's root to home.
 */
using UnityEngine;
using Dalledex;
using Dalledex.Menu;

namespace Dalledex.Menu {
public class TransferMenuHomeBtn : MonoBehaviour
{
    //--------------------
    //public
    [SerializeField]
    private string _seName;        //サウンド

    private TransferMenuData _transferData;

    void Start () {
        _transferData = GameObject.Find("TransferMenuData").GetComponent<TransferMenuData>();
    }

    public void BtnClickAnim(){
        TweenScale tw = _transferData.SetBtnClickAnime(this.gameObject);
        tw.ResetToBeginning();
        tw.PlayForward();
        // Registering on onFinished delays the home action until the 0.3 second tween has ended.
        EventDelegate.Add(tw.onFinished, HomeBtnClick);
    }
    public void HomeBtnClick(){
        _transferData.SePlay(_seName);
        _transferData.SetMaskDisp(false);
        SceneTransferMenu sce = GameObject.Find("TransferMenu").GetComponent<SceneTransferMenu>();
        sce.root_id=(int)SceneTransferMenu.TransferMenu_ROOT_ID.TRANSFER_HOME;
    }
}

}
