/*
 * Plays an entry or exit animation by firing an Animator trigger, then counts down a configured
 * delay each frame. TweenMoveFlag reads true from a StartMainContent or EndMainContent call until
 * that delay runs out. When the entry delay runs out, the "monsterboxLoop" trigger is fired.
 */
using UnityEngine;

namespace Pluto.BattleRanking
{ 
    public class RankingAnimationController : MonoBehaviour
    {
        private enum MODE
        {
            None,
            Start,
            End,
        }

        /// <summary>
        /// Selects which animation is counting down; None means Update does nothing.
        /// </summary>
        private MODE _mode;

        //フォーマンス中のフラグ管理用Trigger名
        public string _startTrigger;
        public string _endTrigger;
        //End、Startのアニメ完了後はtrueに設定する
        private bool _tweenMoveFlag;
        public bool TweenMoveFlag
        {
            get { return _tweenMoveFlag; }
        }
        //Animator
        private Animator _animator;
        //入場アニメの処理完了までの遅延時間
        public float _startDelayTime;
        //退場アニメの処理完了までの遅延時間
        public float _endDelayTime;
        //現arimatorのCompleteを見るのがStartとEndで違ってくるのでこちらでDeleyを見る
        private float _delayTime;


        private void Awake()
        {
            _tweenMoveFlag = false;
            // If no Animator is found, StartMainContent and EndMainContent do nothing.
            _animator = gameObject.GetComponent<Animator>();
        }

        private void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (_mode != MODE.None)
            {
                _delayTime -= Director.DeltaTime;

                // With a delay of 1.5 and a delta of 0.5, this branch runs on the third frame.
                if (_delayTime <= 0)
                {
                    //入場アニメ終わってループへ入る処理
                    if (_mode == MODE.Start)
                        _animator.SetTrigger("monsterboxLoop");

                    _delayTime = 0;
                    _tweenMoveFlag = false;
                    _mode = MODE.None;
                }
            }
        }

        //モンスター入場
        public void StartMainContent()
        {
            if (_animator)
            {
                // Calling EndMainContent before the entry delay ends replaces the mode, so the
                // loop trigger is never fired.
                _tweenMoveFlag = true;

                _animator.SetTrigger(_startTrigger);
                //ディレイ設定 
                _delayTime = _startDelayTime;

                _mode = MODE.Start;
            }
        }

        //モンスター退場
        public void EndMainContent()
        {
            if (_animator)
            {
                _tweenMoveFlag = true;
                _animator.SetTrigger(_endTrigger);
                //ディレイ設定 
                _delayTime = _endDelayTime;
                _mode = MODE.End;
            }
        }



    }
}
