/*
 * Switches the party-enter area between an enter button with navi icons and a "no party" message.
 * It does this whenever the selected party id in SortieData changes or SortieData raises
 * PartyEnterBtnUpdateFlag. A party counts as missing when its team or its first team monster is
 * null.
 */
using UnityEngine;
using Pluto.Model;

namespace Pluto.Sortie
{
    public class PartyEnterBtnInfo : MonoBehaviour
    {
        private SortieData _sortieData;
        private int _selectPartyId;
        [SerializeField]
        private GameObject _naviBase;
        private Vector3 _naviIconPos = new Vector3(-179f,-251f,0f);
        private int _naviIconDrawOfs = 30;
        private float _mojiOfsX = -12f;
        // Use this for initialization
        void Start()
        {
            _sortieData = GameObject.Find("SortieData").GetComponent<SortieData>();
            // Caching the id here means the first Update redraws only if the flag is already set.
            _selectPartyId = _sortieData.SelectPartyId;
        }
        private void Update()
        {
            if ((_sortieData != null && _selectPartyId != _sortieData.SelectPartyId)
                || (_sortieData != null && _sortieData.PartyEnterBtnUpdateFlag == true))
            {
                // The flag is cleared and the id recorded together, so one change causes one
                // redraw.
                _selectPartyId = _sortieData.SelectPartyId;
                _sortieData.PartyEnterBtnUpdateFlag = false;
                if (Director.GameData.GetTeamAt(_selectPartyId) == null ||
                    Director.GameData.GetTeamMonsterAt(_selectPartyId, 0) == null)
                {
                    if (_naviBase != null)
                    {
                        _naviBase.SetActive(false);
                    }
                    transform.FindChild("EnterBtn").gameObject.SetActive(false);
                    transform.FindChild("NotPartyBtn").gameObject.SetActive(true);
                    GameObject _font = transform.FindChild("NotPartyFont").gameObject;
                    UILocalize _localize;
                    _font.SetActive(true);
                    _localize = _font.GetComponent<UILocalize>();
                    // The label text is re-read from localization under key QU_04 each time the
                    // message is shown.
                    _localize.key = "QU_04";
                    _localize.value = Localized.Text(_localize.key);
                    UILabel _label = _font.GetComponent<UILabel>();
                    _font = transform.FindChild("ExclamationIcon").gameObject;
                    Vector3 _iconPos;
                    _font.SetActive(true);
                    _iconPos = _font.transform.localPosition;
                    // The exclamation icon is placed to the left of the text: (text length + 2) ×
                    // -12 plus the label's x. Example: a 10-character text at label x 0 gives x =
                    // -144.
                    _iconPos.x = (_label.text.Length + 2) * _mojiOfsX + (_localize.transform.localPosition.x);
                    _font.transform.localPosition = _iconPos;
                }
                else
                {
                    transform.FindChild("EnterBtn").gameObject.SetActive(true);
                    transform.FindChild("NotPartyBtn").gameObject.SetActive(false);
                    transform.FindChild("NotPartyFont").gameObject.SetActive(false);
                    transform.FindChild("ExclamationIcon").gameObject.SetActive(false);
                    if (_naviBase != null)
                    {
                        _naviBase.SetActive(true);
                        NaviIconCreate _naviClass = _naviBase.GetComponent<NaviIconCreate>();
                        // The navi icons are restarted from the sortie bundle cache at a fixed
                        // position and spacing each time the enter button is shown.
                        _naviClass.SetNaviIconStart(_sortieData.SortieBundle.GetCache(), _naviIconPos,_naviIconDrawOfs);
                    }

                }
            }
        }
    }
}
