/*
 * Provides static game helpers: layer indices and bit masks looked up by name and cached, a
 * recursive walk of a GameObject hierarchy used to give a whole subtree one tag or layer, upward
 * searches for components, icon name building and lookup through Director.IconResource, party rank
 * scoring and rank icon selection, and logging wrappers. The icon and rank helpers report problems
 * through Error and Warning, which print only in debug builds, as Log does.
 */
using System;
using System.Collections.Generic;
using UnityEngine ;

using Pluto;
using Pluto.Model;

// ゲーム内ユーティリティー
public static class GameHelper
{
    /// <summary>
    /// Each layer field starts at -1, meaning "not looked up yet", and its property fills it from
    /// LayerNo on first read. NameToLayer returns -1 for an undefined name, so a missing layer is
    /// looked up again on every read.
    /// </summary>
    private static int _fieldLayer = -1;
    private static int _partyLayer = -1;
    private static int _enemyLayer = -1;
    private static int _strayLayer = -1;
    private static int _stuffLayer = -1;
    private static int _goodsLayer = -1;

    private static int _uiLayer = -1;

    private static int _raycastLayer = -1;

    private static int _defaultLayer ;

    public static int DefaultLayer
    {
        get { return _defaultLayer; }
    }

    public static int FieldLayer
    {
        get
        {
            if (_fieldLayer < 0) {
                _fieldLayer = LayerNo("Field");
            }
            return _fieldLayer;
        }
    }

    /// <summary>
    /// The mask has one bit set at the layer index, e.g. layer 8 gives 256. If the layer is
    /// undefined the index is -1, and since C# masks shift counts to five bits the result is 1
    /// &lt;&lt; 31.
    /// </summary>
    public static int FieldLayerMask
    {
        get { return 1 << FieldLayer; }
    }

    public static int PartyLayer
    {
        get
        {
            if (_partyLayer < 0) {
                _partyLayer = LayerNo("Party");
            }
            return _partyLayer ;
        }
    }

    public static int PartyLayerMask
    {
        get { return 1 << PartyLayer; }
    }

    public static int EnemyLayer
    {
        get
        {
            if (_enemyLayer < 0) {
                _enemyLayer = LayerNo("Enemy");
            }
            return _enemyLayer ;
        }
    }

    public static int EnemyLayerMask
    {
        get { return 1 << EnemyLayer; }
    }

    public static int StrayLayer
    {
        get
        {
            if (_strayLayer < 0) {
                _strayLayer = LayerNo("Stray");
            }
            return _strayLayer ;
        }
    }

    public static int StrayLayerMask
    {
        get { return 1 << StrayLayer; }
    }

    public static int StuffLayer
    {
        get
        {
            if (_stuffLayer < 0) {
                _stuffLayer = LayerNo("Stuff");
            }
            return _stuffLayer ;
        }
    }

    public static int StuffLayerMask
    {
        get { return 1 << StuffLayer; }
    }

    public static int GoodsLayer
    {
        get
        {
            if (_goodsLayer < 0) {
                _goodsLayer = LayerNo("Goods");
            }
            return _goodsLayer ;
        }
    }

    public static int GoodsLayerMask
    {
        get { return 1 << GoodsLayer; }
    }

    public static int UILayer
    {
        get
        {
            if (_uiLayer < 0) {
                _uiLayer = LayerNo("UI");
            }
            return _uiLayer;
        }
    }

    public static int UILayerMask
    {
        get { return 1 << UILayer; }
    }

    public static int RaycastLayer
    {
        get
        {
            if (_raycastLayer < 0) {
                _raycastLayer = LayerNo("Raycast");
            }
            return _raycastLayer ;
        }
    }

    public static int RaycastLayerMask
    {
        get
        {
            return 1 << RaycastLayer ;
        }
    }

    //////////////////////////////////////////////////////////////////////////////
    // ゲームオブジェクトの子階層を走査してリストで返します。
    public static void CollectGameObjects( GameObjects objects, GameObject gameObject )
    {
        // A null root leaves the collection unchanged.
        if( gameObject == null ){
            return ;
        }

        // The root is added before its children, giving depth-first pre-order: a parent always
        // comes before all of its descendants.
        objects.Add(gameObject);

        foreach (Transform t in gameObject.transform) {
            CollectGameObjects(objects, t.gameObject);
        }
    }

    /// <summary>
    /// Allocates a fresh collection on every call, so each call walks the whole subtree again.
    /// </summary>
    public static GameObjects CollectGameObjects( this GameObject gameObject )
    {
        GameObjects objects = new GameObjects();
        CollectGameObjects(objects, gameObject);
        return objects;
    }

    public static void SetTagToAllGameObjects( GameObject gameObject, string tag = "" )
    {
        // An empty tag means "keep the root's tag", so the root's current tag spreads to every
        // descendant. The root itself is in the collected set too.
        if (tag == string.Empty) {
            tag = gameObject.tag;
        }

        GameObjects objects = CollectGameObjects(gameObject);

        foreach (GameObject go in objects) {
            go.tag = tag;
        }
    }

    public static void SetLayerToAllGameObjects( GameObject gameObject, int layer = 0 )
    {
        // Layer 0 doubles as "inherit from the root", so this method cannot move a subtree onto
        // layer 0. E.g. a root on layer 9 with argument 0 puts every descendant on layer 9.
        if (layer == 0) {
            layer = gameObject.layer;
        }

        GameObjects objects = CollectGameObjects(gameObject);

        foreach (GameObject go in objects) {
            go.layer = layer;
        }
    }

    public static void SetTagAndLayerToAllGameObjects( GameObject gameObject, string tag = null, int layer = 0 )
    {
        // 引数を省略したり空文字列でタグ設定する場合は、親のオブジェクトからタグをひきつぐ
        if (tag == null || tag == string.Empty) {
            tag = gameObject.tag;
        }

        // Same convention as SetLayerToAllGameObjects: 0 means use the root's layer.
        if (layer == 0) {
            layer = gameObject.layer;
        }

        GameObjects objects = CollectGameObjects(gameObject);

        foreach (GameObject go in objects) {
            go.tag = tag;
            go.layer = layer;
        }
    }

    public static MonoBehaviour UpstreamBehaviour( this GameObject go )
    {
        // The search starts at the object itself, so a behaviour on go wins over any on its
        // parents. The first MonoBehaviour on the nearest level is returned, or null when none
        // exists up to the root.
        for (Transform parent = go.transform; parent != null; parent = parent.parent) {
            MonoBehaviour behaviour = parent.GetComponent<MonoBehaviour>();
            if (behaviour != null) {
                return behaviour;
            }
        }

        return null;
    }

    public static GameObject UpstreamObjectWithBehaviourType( GameObject go, Type type )
    {
        for (Transform parent = go.transform; parent != null; parent = parent.parent) {
            // Matching uses the exact runtime type, so a subclass of type does not match. Null
            // entries in the component array are skipped.
            foreach (MonoBehaviour  behaviour in parent.GetComponents<MonoBehaviour>()) {
                if (behaviour != null && behaviour.GetType().Equals(type)) {
                    return behaviour.gameObject ;
                }
            }
        }

        return null;
    }

    //////////////////////////////////////////////////////////////////////////////
    // レイヤー番号を取得するメソッドを色々用意する

    public static int LayerNo( string layerName )
    {
        // Returns -1 when no layer has this name.
        return UnityEngine.LayerMask.NameToLayer(layerName);
    }

    public static int LayerMask( string layerName )
    {
        // Same mask rule as the cached ...Mask properties, but the name is looked up on every
        // call.
        return 1 << LayerNo(layerName);
    }

    //////////////////////////////////////////////////////////////////////////////
    // Icon関連

    public static string GenerateItemIconName(string modelId, bool isNGUI = false)
    {
        // NGUI sprite names carry no file extension, so the plain id is used; otherwise ".png" is
        // appended, e.g. id "a1" gives "a1.png".
        if (isNGUI) {
            return modelId;
        }
        return modelId + ".png";
    }

    public static string GenerateMonsterIconName(string modelId, bool isNGUI = false)
    {
        // Monster icons add a "TMB_" prefix: id "a1" gives "TMB_a1" for NGUI and "TMB_a1.png"
        // otherwise.
        if (isNGUI) {
            return "TMB_" + modelId;
        }
        return "TMB_" + modelId + ".png";
    }

    public static Sprite GetMonsterIcon( string modelId )
    {
        // Always uses the name with the extension, since the lookup goes through
        // Director.IconResource.
        string resName = GenerateMonsterIconName(modelId, false);

        Sprite icon = Director.IconResource.GetResource<Sprite>(resName);
        // A missing icon is logged in debug builds, and null is returned to the caller.
        if (icon == null) {
            Error("Icon " + resName + " not found.");
        }

        return icon;
    }

    public static GameObject GetMonsetrIconAtlas( string modelId )
    {
        // Resolves the icon sprite first, then looks up a GameObject named after the sprite's
        // texture. A missing sprite returns null at once without the second lookup.
        Sprite icon = GetMonsterIcon(modelId);
        if (icon == null) {
            return null;
        }

        string resName = icon.texture.name;
        GameObject go = Director.IconResource.GetResource<GameObject>(resName);

        if (go == null) {
            Error("Icon atlas " + resName + " not found.");
        }

        return go;
    }

    public static Sprite GetItemIcon( string modelId )
    {
        string resName = GenerateItemIconName(modelId, false);

        Sprite icon = Director.IconResource.GetResource<Sprite>(resName);
        if (icon == null) {
            Error("Icon " + resName + " not found.");
        }

        return icon;
    }

	public static GameObject GetItemIconAtlas( string modelId )
    {
        // Same two-step lookup as GetMonsetrIconAtlas, using the item icon name.
        Sprite icon = GetItemIcon(modelId);
        if (icon == null) {
            return null;
        }

        string resName = icon.texture.name;
        GameObject go = Director.IconResource.GetResource<GameObject>(resName);

        if (go == null) {
            Error("Icon atlas " + resName + " not found.");
        }

        return go;
    }

    //////////////////////////////////////////////////////////////////////////////
    // パーティランク関連

    public static string GetRankIconName( int rankNo )
    {
        // Holds 27 entries indexed by rank number. Indices 0 and 1 share the lowest icon, so ranks
        // 0 and 1 look the same.
        string[] tbl = {
            "icon_rank_g",
            "icon_rank_g",
            "icon_rank_g+",
            "icon_rank_g++",
            "icon_rank_f",
            "icon_rank_f+",
            "icon_rank_f++",
            "icon_rank_e",
            "icon_rank_e+",
            "icon_rank_e++",
            "icon_rank_d",
            "icon_rank_d+",
            "icon_rank_d++",
            "icon_rank_c",
            "icon_rank_c+",
            "icon_rank_c++",
            "icon_rank_b",
            "icon_rank_b+",
            "icon_rank_b++",
            "icon_rank_a",
            "icon_rank_a+",
            "icon_rank_a++",
            "icon_rank_s",
            "icon_rank_s+",
            "icon_rank_s++",
            "icon_rank_ss",
            "icon_rank_sss",
        };

        // Out-of-range ranks are clamped rather than rejected: a value below 1 maps to index 0,
        // and anything at or past 27 maps to the last entry. Both cases log a warning, so rank 0
        // also warns.
        if (rankNo < 1) {
            Warning("Invalid party rank.");
            rankNo = 0;
        } else if (rankNo >= tbl.Length) {
            Warning("Invalid party rank.");
            rankNo = tbl.Length - 1;
        }

        return tbl[rankNo];
    }

    public static int GetRankNo( int totalHp, int totalAttack, int totalSkillLv )
    {
        // The counting loop below assumes this table is ordered by ascending Value.
        List<PartyRank> ranks = Director.GameData.PartyRankTable.ToList();

        // ランキング＝（HPの合計／3）＋（攻撃力の合計×（１＋スキルレベルの総合の合計／20）
        int total = Mathf.CeilToInt(totalHp / 3.0f + totalAttack * (1.0f + totalSkillLv / 20.0f));

        // Worked example of the score: 300 HP, 100 attack and a skill level total of 10 give 300/3
        // + 100 × (1 + 10/20) = 100 + 150 = 250, rounded up. The rank is the number of leading
        // thresholds the total reaches. The loop stops at the first threshold it falls short of,
        // so with thresholds 100, 200 and 300 a total of 250 gives rank 2.
        int rankNo = 0;
        foreach (PartyRank r in ranks) {
            if (total < (int)r.Value) {
                break;
            }
            rankNo += 1;
        }

        Log("PartyRank total " + total + " rank " + rankNo);

        return rankNo;
    }

    //////////////////////////////////////////////////////////////////////////////
    // モンスター、レア度を特徴づけるべき条件が複雑かつ未定なので、いったんスキルの種類によっている
    public static string GetMonsterTypeName(int monsterType ) 
    {
        // The table is indexed directly by monsterType with no range check, so any value outside
        // 0..10 throws IndexOutOfRangeException. Entries 0 and 10 hold the same key.
        string[] monsterTypeTbl = {
            "MO_73",        // なし

            "MO_28",        // 敵単体攻撃　
            "MO_29",        // 敵遠距離攻撃
            "MO_31",        // メラ
            "MO_30",        // 毒
            "MO_68",        // 自動回復
            "MO_69",        // 味方全体回復
            "MO_70",        // 回復の泉
            "MO_71",        // 攻撃アップ
            "MO_72",        // 防御アップ
            "MO_73",        // なし
        };

        return monsterTypeTbl[monsterType];
    }

    //////////////////////////////////////////////////////////////////////////////
    // ログ関係

    public static bool IsDebugBuild
    {
        // Debug.isDebugBuild is true in the editor and in development builds.
        get { return Debug.isDebugBuild; }
    }

    public static void Log( string message, UnityEngine.Object o )
    {
        // Every logging method returns early outside debug builds, so release builds emit no log,
        // warning or error from these helpers.
        if (!IsDebugBuild) {
            return;
        }

        // When a context object is given, its name is prefixed in brackets, e.g. "[Player]
        // message".
        if (o != null) {
            Debug.Log("[" + o.name + "] " + message);
        } else {
            Debug.Log(message);
        }
    }

    public static void LogWithColor( string message, string color )
    {
        // Uses Unity console rich text: color "#ffdfdf" wraps the message as
        // <color=#ffdfdf>message</color>.
        Log("<color=" + color + ">" + message + "</color>", null);
    }

	public static void Log( string message )
    {
        Log(message, null);
    }

    public static void Log( object o )
    {
        // Calls ToString on the argument before any debug-build check, so passing null throws
        // NullReferenceException.
        Log(o.ToString());
    }

    public static void Error( string message, UnityEngine.Object o )
    {
        if (!IsDebugBuild) {
            return;
        }

        if (o != null) {
            Debug.LogError("[" + o.name + "] " + message);
        } else {
            Debug.LogError(message);
        }
    }

    public static void Error( string message )
    {
        Error(message, null);
    }

    public static void Error( object o )
    {
        // Like Log(object), this dereferences the argument before any check.
        Error(o.ToString());
    }

    public static void Warning( string message, UnityEngine.Object o )
    {
        if (!IsDebugBuild) {
            return;
        }

        if (o != null) {
            Debug.LogWarning("[" + o.name + "] " + message);
        } else {
            Debug.LogWarning(message);
        }
    }

    public static void Warning( string message )
    {
        Warning(message, null);
    }

    public static void Warning( object o )
    {
        Warning(o.ToString());
    }

}
