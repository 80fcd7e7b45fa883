/*
 * Turns the whole overlay object on or off.
 */
using UnityEngine;

namespace Pluto.UI
{
    // 画面全体を覆うUI
    public class UIOverlay : MonoBehaviour
    {
        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }
    }
}
