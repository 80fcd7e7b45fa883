/*
 * Loads the raid menu asset bundle named by RaidMenuData.AssetName inside a state that SetData
 * pushes onto the base class state stack. Callers read the private ResourceCache through GetCache
 * after GetLoadFlg turns true. The state moves by phase: 0 sends the request and moves to 1, and 1
 * updates the cache until the load callback sets 2 on success or 9 on failure. Phase 2 sets the
 * flag and pulls the state, while 9 reports an asset bundle load error.
 */
using UnityEngine;


namespace Pluto.Raid
{
public class RaidMenuBundleLoad : ScenePlutoBase
{

    private ResourceCache _cache = new ResourceCache();
    private bool _LoadFlg;

    private RaidMenuData _raidmenuData;

    protected override void Start()
    {
        _raidmenuData = GameObject.Find("RaidMenuData").GetComponent<RaidMenuData>();
        _LoadFlg = false;
    }

    protected override void Update()
    {
        base.Update();
        _cache.Update();
    }

    public void SetData()
    {
        _stateStack.Push(_StateLoad);
    }

    private StateStack.Result _StateLoad()
    {
        StateStack.Result result = StateStack.Result.Yield;

        if ( _stateStack.Phase == 0)
        {
            GameHelper.Log("Raid bundle load 開始:" + _raidmenuData.AssetName);

            string[] assets = {
                _raidmenuData.AssetName
            };

            // メニュー用AssetBundle読み込み
            var infos = Director.GameData.CollectAssetInfoWithStrings( assets );
            // Phase is raised before the request so that, if the callback runs at once, the 2 or 9
            // it sets is not overwritten by this increment.
            ++ _stateStack.Phase;
            _cache.RequestAssetBundle(infos, ResourceCache.LoadTypes.All, ResourceCache.Dependencies.No, (r) => {
                if( r )
                {
                    _stateStack.Phase = 2;
                    // キャッシュ内容をダンプ
                    _cache.Dump();
                    GameHelper.Log("<color=yellow>*** debug *** Raid Resource load success.</color>");
                }
                else
                {
                    _stateStack.Phase = 9;
                    GameHelper.Log("<color=red>*** debug *** Raid Resource load failure.</color>");
                }
            }, false );
        }
        else if ( _stateStack.Phase == 1 )
        {
            _cache.Update();
        }
        else if ( _stateStack.Phase == 2 )
        {
            _LoadFlg = true;
            _stateStack.Pull();
        }
        else if ( _stateStack.Phase == 9 )
        {
            // Failure resets the State phase and pushes the connection error state with the asset
            // bundle load error code.
            State.Phase = 0;
            SetServerError( Pluto.Network.ErrorCode.Error_AssetBundle_Load_Failed );
            State.Push(StateConnectionError);
        }
        return result;
    }

    public ResourceCache GetCache()
    {
        return _cache;
    }

    public bool GetLoadFlg()
    {
        return _LoadFlg;
    }

}

}
