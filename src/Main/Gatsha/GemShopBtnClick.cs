/*
 * Opens the gem shop panel from a button. A click must pass the tutorial check, `IsInput`, the
 * optional bingo button's `IsInput` and `Director.RequestEvent`. It then masks the shop loader,
 * plays the tap tween and the decide sound, and sets `_btnOn`. When the tween finishes,
 * `GemShopBtnClickEnd` creates or reuses a child named "GemShop", positions it and opens it, and
 * `OnDelClick` destroys that instance.
 */
using UnityEngine;
using Dalledex.Gatsha;
using Pluto.Gatsha;

public class GemShopBtnClick : MonoBehaviour
{
    [SerializeField]
    private GameObject _gemShopObject;
    [SerializeField]
    private BingoBtnClick _bingoBtn;

    private GameObject _gemShop;

    private bool _btnOn;

    private bool _enabled = true;
    public bool Enabled
    {
        get { return _enabled; }
        set { _enabled = value; }
    }
    
    /// <summary>
    /// False while a click's tween is running, while `Enabled` is off, or while an existing shop
    /// panel reports itself enabled.
    /// </summary>
    public bool IsInput
    {
        get
        {
            if (_btnOn)
            {
                return false;
            }
            else if (!_enabled)
            {
                return false;
            }

            if (_gemShop != null)
            {
                GemShopCommon gemShop = _gemShop.GetComponent<GemShopCommon>();
                if (gemShop.Enabled)
                {
                    return false;
                }
            }
            return true;
        }
    }

    private string _seButtonDecide = "se_button_decide";

    public void OnGemShopBtnClick()
    {
        if (Director.GameData.IsTutorial) return;
        if (!this.IsInput)
        {
            return;
        }

        if ((_bingoBtn != null) && !_bingoBtn.IsInput)
        {
            return;
        }

        // Stops here if the director refuses the gem shop scene event, leaving the button
        // unlocked.
        if (!Director.RequestEvent((int)(Dalledex.SceneID.GemShop)))
        {
            return;
        }

        TweenScale eventTween = SetBtnClickAnime();
        eventTween.ResetToBeginning();
        eventTween.PlayForward();
        EventDelegate.Add(eventTween.onFinished, this.GemShopBtnClickEnd);

        Director.SoundManager.Play(_seButtonDecide, 1f, 1f);

        _btnOn = true;
    }

    private void GemShopBtnClickEnd()
    {
        if (!_btnOn)
        {
            return;
        }
        _btnOn = false;

        // A shop panel is instantiated only when no "GemShop" child exists yet; otherwise the
        // existing child is adopted into `_gemShop`.
        Transform myChild = base.transform.FindChild("GemShop");
        if (myChild == null)
        {
            _gemShop = NGUITools.AddChild(this.gameObject, this._gemShopObject);
            // Renaming the clone to the prefab's name lets the `FindChild("GemShop")` lookup find
            // it on later clicks.
            _gemShop.name = this._gemShopObject.name;
            _gemShop.SetActive(false);
        }
        else if ((myChild != null) && (_gemShop == null))
        {
            _gemShop = myChild.gameObject;
        }
        GemShopCommon gemShop = _gemShop.GetComponent<GemShopCommon>();

        Vector3 pos = base.gameObject.transform.localPosition;
        // Negates the button's local offset: a button at (200, -150) places the shop at local
        // (-200, 150).
        pos.x *= -1;
        pos.y *= -1;
        _gemShop.transform.localPosition = pos;

        gemShop.SignalObject = base.gameObject;
        gemShop.Open();
    }

    private TweenScale SetBtnClickAnime()
    {
        GemShopLoad loader = GemStoreKitEvent.ShopData;
        // When no shop data exists yet, it is built through the singleton before the mask is set.
        if (loader == null && SingletonBase<GemStoreKitEvent>.Instance != null)
        {
            SingletonBase<GemStoreKitEvent>.Instance.SetShopData();
            loader = GemStoreKitEvent.ShopData;
        }
        loader.SetMask(true);

        TweenScale eventTween = base.GetComponent<TapReaction>().ReleaseTween;

        return eventTween;
    }

    public void OnDelClick()
    {
        // Destroys the panel and clears the reference, so the next opening creates a new one.
        if (_gemShop)
        {
            GameObject.DestroyImmediate(_gemShop, true);
            _gemShop = null;
        }
    }

}
