using System.Collections.Generic;
using UnityEngine;

namespace Pluto.UI
{
    /// <summary>The tips window's text: Refresh shows one of its tips, chosen at random, in the loaded language.</summary>
    public class UITipsText : MonoBehaviour
    {
        [SerializeField]
        private UILabel _label;

        [SerializeField]
        private List<UITipsParam> _tips = new List<UITipsParam>();

        public void Refresh()
        {
            if (_tips.Count == 0) { return; }

            _label.text = Localization.Get(_tips[Random.Range(0, _tips.Count)].Description);
        }
    }
}
