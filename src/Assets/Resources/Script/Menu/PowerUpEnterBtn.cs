/*
 * Keeps the power-up enter button in step with the shared SceneMonsterBox found under the
 * "MonsterBox" object. Start looks up that component, and Update acts only when EnterBtnUpdateFlag
 * is set, clearing it first so each request is handled once. It then picks one display: no
 * selected materials, fewer than two monsters in Director.GameData, too few coins against
 * NeedCoinNum, or enabled. The disabled displays hide PowerUpBtn and the navigation base, and show
 * NotPowerUpIcon with a localized message and an exclamation icon placed left of the text. The
 * enabled display reverses this and starts the navigation icons.
 */
using UnityEngine;
using System;
using Pluto.Model;

namespace Pluto.Menu
{
    /// <summary>
    /// パワーアップボタン
    /// </summary>
    public class PowerUpEnterBtn : MonoBehaviour
    {
        /// <summary>
        /// Shared scene state; stays null if Start has not yet run, which Update checks for.
        /// </summary>
        SceneMonsterBox _monsterData;

        [SerializeField]
        GameObject _naviBase;

        // ナビゲーションアイコン生成用
        private Vector3 _naviIconPos = new Vector3(-150f, -234, 0);
        /// <summary>
        /// Passed with _naviIconPos to NaviIconCreate.SetNaviIconStart when the button becomes
        /// pressable.
        /// </summary>
        private int _naviIconDrawOfs = 15;

        // 文字間ピクセル
        private float _mojiOfsX = -12f;

        void Start()
        {
            _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
        }

        void Update()
        {
            // Flag is cleared before any branch runs, so a branch that returns early is not
            // retried until the flag is set again.
            if (_monsterData != null && _monsterData.EnterBtnUpdateFlag)
            {
                _monsterData.EnterBtnUpdateFlag = false;

                GameObject go, exclamationGo;
                Vector3 pos;
                UILocalize ul = null;

                // Checked first, so an empty material selection wins over the monster-count and
                // coin checks.
                if (_monsterData.SelectMonsters.Count <= 0)//素材がなければ押せない
                {
                    if (_naviBase != null)
                    {
                        _naviBase.SetActive(false);
                    }

                    transform.FindChild("PowerUpBtn").gameObject.SetActive(false);
                    transform.FindChild("NotPowerUpIcon").gameObject.SetActive(true);

                    go = transform.FindChild("NotMatFont").gameObject;
                    go.SetActive(true);
                    ul = go.GetComponent<UILocalize>();
                    ul.key = "MO_46";
                    // Text is resolved here so the label length below measures the localized
                    // string.
                    ul.value = Localized.Text(ul.key);
                    var uiLabel = go.GetComponent<UILabel>();
                    exclamationGo = transform.FindChild("ExclamationIcon").gameObject;
                    exclamationGo.SetActive(true);
                    pos = exclamationGo.transform.localPosition;
                    // Places the icon two character widths beyond the text start, e.g. a
                    // 10-character message gives (10 + 2) * -12 = -144, added to the label's x.
                    pos.x = ((uiLabel.text.Length + 2) * _mojiOfsX) + go.transform.localPosition.x;
                    exclamationGo.transform.localPosition = pos;

                } else if (Director.GameData.Monsters.Count < 2)//モンスター数が足りないので押せない
                {
                    if (_naviBase != null)
                    {
                        _naviBase.SetActive(false);
                    }

                    transform.FindChild("PowerUpBtn").gameObject.SetActive(false);
                    transform.FindChild("NotPowerUpIcon").gameObject.SetActive(true);

                    go = transform.FindChild("NotMatFont").gameObject;
                    go.SetActive(true);
                    ul = go.GetComponent<UILocalize>();
                    ul.key = "MO_78";
                    ul.value = Localized.Text(ul.key);
                    UILabel messageLabel = go.GetComponent<UILabel>();
                    exclamationGo = transform.FindChild("ExclamationIcon").gameObject;
                    exclamationGo.SetActive(true);
                    pos = exclamationGo.transform.localPosition;
                    pos.x = ((messageLabel.text.Length + 2) * _mojiOfsX) + go.transform.localPosition.x;
                    exclamationGo.transform.localPosition = pos;

                }
                else //強化を押せる
                {
                    // If My is null the coin check is skipped and the button is enabled.
                    if ( UniqueComponent<gv>.Instance.My != null ) {
                        // A Coin of 0 blocks the button even when NeedCoinNum is also 0.
                        if ( _monsterData.NeedCoinNum > UniqueComponent<gv>.Instance.My.Coin || UniqueComponent<gv>.Instance.My.Coin == 0 ) { //必要ゴールド以下だったら押せない

                            if ( _naviBase != null ) {
                                _naviBase.SetActive( false );
                            }

                            transform.FindChild( "PowerUpBtn" ).gameObject.SetActive( false );
                            transform.FindChild( "NotPowerUpIcon" ).gameObject.SetActive( true );

                            go = transform.FindChild( "NotMatFont" ).gameObject;
                            go.SetActive( true );
                            ul = go.GetComponent<UILocalize>();
                            ul.key = "MO_77";
                            ul.value = Localized.Text(ul.key);
                            UILabel messageLabel = go.GetComponent<UILabel>();
                            exclamationGo = transform.FindChild( "ExclamationIcon" ).gameObject;
                            exclamationGo.SetActive( true );
                            pos = exclamationGo.transform.localPosition;
                            pos.x = ( ( messageLabel.text.Length + 2 ) * _mojiOfsX ) + go.transform.localPosition.x;
                            exclamationGo.transform.localPosition = pos;

                            // Leaves before the enabled-state code below, which would otherwise
                            // undo this display.
                            return;
                        }
                    }

                    transform.FindChild("PowerUpBtn").gameObject.SetActive(true);
                    transform.FindChild("NotPowerUpIcon").gameObject.SetActive(false);
                    transform.FindChild("NotMatFont").gameObject.SetActive(false);
                    transform.FindChild("ExclamationIcon").gameObject.SetActive(false);

                    if (_naviBase != null)
                    {
                        _naviBase.SetActive(true);
                        var naviIconCreate = _naviBase.GetComponent<NaviIconCreate>();
                        // Starts the navigation icons from the cached monster bundle at the fixed
                        // position and offset.
                        naviIconCreate.SetNaviIconStart(_monsterData.MonsterBundle.GetCache(), _naviIconPos, _naviIconDrawOfs);
                    }
                }
           }
        }
    }
}
