/*
 * Drives the gem-exchange and gear-exchange buttons of the gatsha shop. A click locks the button
 * by setting `_btnOn` and disabling its collider, plays the tap tween and a sound effect, and
 * registers the matching End method on the tween's finish event. Only when that tween finishes
 * does the End method store the lineup entry on `ShopData`, compare the player's balance with its
 * price, and open a confirm or shortage warning. It then re-enables the collider and clears
 * `_btnOn`, so `ChangeData` and `ShopData` must be assigned before the tween ends.
 */
using UnityEngine;
using Pluto.Gatsha;
using Pluto.Model;

namespace Dalledex.Gatsha
{
    public class GemChangeBtnClick
        : MonoBehaviour
    {
        private GatshaData _shopData;
        public GatshaData ShopData
        {
            get { return _shopData; }
            set { _shopData = value; }
        }
        private ShopLineup _changeData;
        public ShopLineup ChangeData
        {
            get { return _changeData; }
            set { _changeData = value; }
        }
        [SerializeField]
        private string _seName;

        /// <summary>
        /// True from a click until its tween finishes, so repeated taps during the animation are
        /// ignored.
        /// </summary>
        private bool _btnOn;

        public void OnGemChangeClick()
        {
            if (_btnOn)
            {
                return;
            }

            TweenScale eventTween = base.GetComponent<TapReaction>().ReleaseTween;
            eventTween.ResetToBeginning();
            eventTween.PlayForward();
            // Defers the purchase check until the tween's finish callback runs
            // `OnGemChangeClickEnd`.
            EventDelegate.Add(eventTween.onFinished, this.OnGemChangeClickEnd);

            GatshaData gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();
            gatshaData.SePlay(this._seName);

            // Disabling the collider blocks further taps; `OnGemChangeClickEnd` re-enables it.
            base.transform.GetComponent<BoxCollider>().enabled = false;
            _btnOn = true;
        }

        private void OnGemChangeClickEnd()
        {
            // Ignores a finish callback that arrives when no click is pending.
            if (!_btnOn)
            {
                return;
            }

            // With no `ShopData`, no dialog opens, but the button is still unlocked below.
            if (this.ShopData != null)
            {
                SceneGatsha scene = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();
                this.ShopData.DialogUpdateFlag = true;
                this.ShopData.GemChangeData = _changeData;

                long gem = UniqueComponent<gv>.Instance.My.Gem;
                double price = (double)this.ShopData.GemChangeData.Price;
                // Price is widened to double, and an equal balance passes: 500 gems against a
                // price of 500 gives true and shows the confirm warning.
                bool judgeGem = (gem >= price);
                if (judgeGem)
                {
                    scene.WarningDisp(true, "WarningGemChangeConfirm");
                }
                else
                {
                    // Only the gem path sets this shortage flag; the gear path just shows its
                    // warning.
                    this.ShopData.ChangeGemNoFlag = true;
                    scene.WarningDisp(true, "WarningGatshaNoGem");
                }
            }

            base.transform.GetComponent<BoxCollider>().enabled = true;
            _btnOn = false;
        }

        public void OnGearChangeClick()
        {
            if (_btnOn)
            {
                return;
            }

            TweenScale eventTween = base.GetComponent<TapReaction>().ReleaseTween;
            eventTween.ResetToBeginning();
            eventTween.PlayForward();
            EventDelegate.Add(eventTween.onFinished, this.OnGearChangeClickEnd);

            GatshaData gatshaData = GameObject.Find("GatshaData").GetComponent<GatshaData>();
            gatshaData.SePlay(this._seName);

            base.transform.GetComponent<BoxCollider>().enabled = false;
            _btnOn = true;
        }

        private void OnGearChangeClickEnd()
        {
            if (!_btnOn)
            {
                return;
            }

            if (this.ShopData != null)
            {
                SceneGatsha scene = GameObject.Find("GatshaMain").GetComponent<SceneGatsha>();
                this.ShopData.DialogUpdateFlag = true;
                this.ShopData.GearChangeData = _changeData;

                // Compares the player's gear count with the price; an equal amount counts as
                // enough.
                bool judgeGem = (UniqueComponent<gv>.Instance.My.Gear >= this.ShopData.GearChangeData.Price);
                if (judgeGem)
                {
                    scene.WarningDisp(true, "WarningGearChangeConfirm");
                }
                else
                {
                    scene.WarningDisp(true, "WarningGearNoPoint");
                }
            }

            base.transform.GetComponent<BoxCollider>().enabled = true;
            _btnOn = false;
        }
    }
}
