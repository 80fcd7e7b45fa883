/*
 * Shows the coin cost and skill-up count for a monster skill-up merge, and makes the coin label
 * blink between white and pink while the player cannot afford that cost. Start clones the panel
 * prefab under this object and raises PowerUpMatUpdateFlag on the shared SceneMonsterBox, so the
 * first Update fills the labels; raising that flag elsewhere forces another refresh. Each refresh
 * clears the flag, recomputes the cost and, when coins fall short, arms a timer that Update runs
 * every frame to swap tween colors. SlidInfoResetPos only repositions this object.
 */
using UnityEngine;

namespace Pluto.Menu
{
    /// <summary>
    /// 
    ///   合成モンスター作成メニュー：モンスター用強化合成スキルアップ：情報表示クラス.
    /// </summary>
    public class SkillUpMatSelInfo : MonoBehaviour
    {
        /// <summary>
        /// Looked up by the name "MonsterBox" in Start, so Update relies on Start having run first.
        /// </summary>
        SceneMonsterBox _monsterData;
        [SerializeField] GameObject _skillUpMatSelPanelObj;

        /// <summary>
        /// Blink state: _costOverFlag enables the color swaps, _delayTime counts down to the next
        /// swap, and _delayFlag picks which direction the next swap goes.
        /// </summary>
        bool _costOverFlag = false;         // コインの足りない状態か？（デフォルトはチェックしない）
        GameObject _costOverObj = null;     // 主人公ステータス：コインオブジェクト
        float _delayTime = 0.0f;            // ディレイタイム
        float _switchTime = 0.4f;           // スイッチタイム
        bool _delayFlag = false;            // ディレイフラグ
        GameObject _skillUpMatSelPanelCloneObj;
        /// <summary>
        /// Local Y positions chosen by SlidInfoResetPos depending on screen height.
        /// </summary>
        float _ipadOfsY = -76.0f;
        float _ipadOfsY2 = -12.0f;

        void Start()
        {
            _monsterData = GameObject.Find("MonsterBox").GetComponent<SceneMonsterBox>();
            _skillUpMatSelPanelCloneObj = NGUITools.AddChild(gameObject, _skillUpMatSelPanelObj);
            // Gives the clone the prefab's name.
            _skillUpMatSelPanelCloneObj.name = _skillUpMatSelPanelObj.name;
            _monsterData.PowerUpMatUpdateFlag = true;
        }

        // 更新
        void Update()
        {
            if (_monsterData.PowerUpMatUpdateFlag==true)
            {
                _monsterData.PowerUpMatUpdateFlag = false;

                // コスト表示用データベース
                long needCoinNum = _monsterData.NeedCoinNum;

                // モンスター強化合成ベースモンスターアイテムスキルアップ用コイン節約イベント
                if (_monsterData.MonsterEventOpenCheck(_monsterData.EventInfoMixCostSkillUp) == true)
                {
                    // Object2 is read as a rate in ten-thousandths: "8000" gives 0.8, so a cost of
                    // 1234 becomes Ceiling(987.2) = 988.
                    double per = (float.Parse(_monsterData.EventInfoMixCostSkillUp.Object2))/10000;
                    needCoinNum = (long)System.Math.Ceiling(needCoinNum * per);
                }

                UILabel font = _skillUpMatSelPanelCloneObj.transform.FindChild("InfoCoinFont").gameObject.GetComponent<UILabel>();
                font.text = needCoinNum.ToString();

                _costOverFlag = false;
                _delayTime = 0.0f;
                _costOverObj = _skillUpMatSelPanelCloneObj.transform.FindChild("InfoCoinFont").gameObject;
                // With no player data the cost counts as affordable; otherwise the first color
                // swap starts after one _switchTime.
                if (gv.Instance.My != null && gv.Instance.My.Coin < needCoinNum)
                {
                    _costOverFlag = true;
                    _delayTime = _switchTime;
                }
                else
                {
                    font.color = new Color((float) 255/255, (float) 255/255, (float)  0/255);	// 黄色
                    // Removes leftover blink tweens so the label stays yellow once the cost is
                    // affordable.
                    if (_costOverObj.GetComponents<TweenColor>() != null)
                    {
                        TweenColor[] tc = _costOverObj.GetComponents<TweenColor>();
                        foreach (TweenColor t in tc)
                        {
                            DestroyImmediate(t, true);
                        }
                    }
                }

                // 何回目かを表示する
                font = _skillUpMatSelPanelCloneObj.transform.FindChild("InfoSkillUpNumFont").gameObject.GetComponent<UILabel>();
                font.text = _monsterData.SelectMonster.SkillUpCount.ToString();

                // Icon shows the count after all selected materials are used: count 2 with 3
                // materials shows 5.
                if (_monsterData.SelectMonsters.Count > 0)
                {
                    _skillUpMatSelPanelCloneObj.transform.FindChild("InfoLvArrow").gameObject.SetActive(true);
                    GameObject arrowObj = _skillUpMatSelPanelCloneObj.transform.FindChild("InfoSkillUpIcon").gameObject;
                    MonsterBoxCommon monsterBoxCommon = GameObject.Find("MonsterBox").GetComponent<MonsterBoxCommon>();
                    monsterBoxCommon.MonsterIconRightSetSprite(arrowObj, (int)(_monsterData.SelectMonster.SkillUpCount + _monsterData.SelectMonsters.Count));
                }
                else
                {
                    _skillUpMatSelPanelCloneObj.transform.FindChild("InfoLvArrow").gameObject.SetActive(false);
                    _skillUpMatSelPanelCloneObj.transform.FindChild("InfoSkillUpIcon").gameObject.SetActive(false);
                }
            }

            // Runs only while a countdown is armed; an affordable refresh sets it to zero, which
            // stops the blinking.
            if (_delayTime > 0.0f)
            {
                _delayTime -= Director.DeltaTime;
                if (_delayTime <= 0.0f)
                {
                    if (_costOverFlag == true)
                    {
                        if (_delayFlag == true)
                        {
                            // 白色
                            TweenColor tc = TweenColor.Begin(_costOverObj, _switchTime - 0.01f, new Color((float)255/255, (float)255/255, (float)255/255));
                            tc.from = new Color((float)255 / 255, (float)153 / 255, (float)153 / 255);
                            tc.method = UITweener.Method.BounceIn;
                        }
                        else
                        {
                            // 赤色
                            TweenColor tc = TweenColor.Begin(_costOverObj, _switchTime - 0.01f, new Color((float)255 / 255, (float)153 / 255, (float)153 / 255));
                            tc.from = new Color((float) 255/255, (float) 255/255, (float) 255/255);
                            tc.method = UITweener.Method.BounceIn;
                        }
                    }
                    // Each expiry flips direction and rearms, so white and pink alternate; tweens
                    // last 0.01 s less than the period so each finishes before the next begins.
                    _delayFlag = !_delayFlag;
                    _delayTime = _switchTime;
                }
            }
        }

        public void SlidInfoResetPos()
        {
            GameObject go = gameObject;
            Vector3 pos = go.transform.localPosition;
            pos.x = 0.0f;
            // Heights 767 to 769 take the -76 offset; every other height takes -12.
            pos.y = Director.ScreenHeight >= 767 && Director.ScreenHeight <= 769? _ipadOfsY : _ipadOfsY2;
            pos.z = 0.0f;
            go.transform.localPosition = pos;
        }
    }
}
