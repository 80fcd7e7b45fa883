/*
 * Loads a list of named asset bundles into this component's own ResourceCache, using a one-shot
 * state on the inherited state stack. SetData appends names and pushes StateAssetLoad. That state
 * turns the names into asset info, starts one cache request, waits for its callback, then sets
 * IsEndLoad and removes itself. Update advances the base state machine and the cache every frame,
 * so the request only moves forward while the component is updating.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pluto.Menu
{
    public class BundleLoad : ScenePlutoBase
    {
        private bool isEndLoad = false;

        public ResourceCache Cache { get { return cache; } }

        private ResourceCache cache = new ResourceCache();

        private List<string> requestList = new List<string>();

        // 全てのバンドルがロードされたかどうか.
        public bool IsEndLoad { get { return isEndLoad; } }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Start()
        {
            // Start clears the request list, so names given to SetData before Start runs are
            // dropped.
            requestList.Clear();

            // ロード未終了状態にしておく.
            isEndLoad = false;
        }

        /// <summary>
        /// Update
        /// </summary>
        protected override void Update()
        {
            // ステートの更新.
            base.Update();

            // 資源のロード.
            cache.Update();
        }

        /// <summary>
        /// バンドルをセットする.
        /// </summary>
        /// <param name="bundles">追加するバンドル名.</param>
        public void SetData(List<string> bundles)
        {
            requestList.AddRange(bundles);

            // StateAssetLoad reads the whole accumulated requestList when it first runs, so every
            // name added so far goes into one request.
            _stateStack.Push(StateAssetLoad);
        }

        /// <summary>
        /// 資源をロードする.
        /// </summary>
        /// <returns>処理の実行結果.</returns>
        private StateStack.Result StateAssetLoad()
        {
            StateStack.Result ret = StateStack.Result.Yield;

            if (_stateStack.Phase == 0)
            {//資源のキャッシュ設定

                List<GameData.AssetInfo> assetInfoList = Director.GameData.CollectAssetInfoWithStrings(requestList.ToArray());

                // Phase is advanced to 1 before the request is made. If the callback fires
                // synchronously, it sets Phase to 2, and that value is not then bumped on to 3.
                _stateStack.Phase++;

                cache.RequestAssetBundle(assetInfoList, ResourceCache.LoadTypes.All, ResourceCache.Dependencies.No, (bool r) =>
                {
                    if (r == true)
                    {
                        cache.Dump();

                        GameHelper.Log("*** debug *** Resource load success.");
                    }
                    else
                    {
                        GameHelper.Log("*** debug *** Resource load failure.");
                    }

                    // Phase 2 is reached on both success and failure, so IsEndLoad means the
                    // request finished, not that it succeeded.
                    _stateStack.Phase = 2;
                    ret = StateStack.Result.Continue;
                }, false);
            }
            else if (_stateStack.Phase == 1)
            {//読み込み待ち
                cache.Update();

            }
            else if (_stateStack.Phase == 2)
            {
                // IsEndLoad stays true from here on; Start is the only shown place that resets it.
                isEndLoad = true;

                cache.Dump();

                _stateStack.Pull();
            }

            return ret;
        }
    }
}
