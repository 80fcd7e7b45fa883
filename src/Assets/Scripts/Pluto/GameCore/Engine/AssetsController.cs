/*
 * Holds the prefabs a scene uses in four inspector lists and indexes three of them (monster, SSA,
 * particle) in dictionaries keyed by lower-cased GameObject name. Refresh can add prefabs from a
 * ResourceCache to these lists. A prefab goes to particles when any child, including inactive
 * ones, has a ParticleSystem, and to SSA otherwise. Refresh then rebuilds all three tables.
 * Lookups go through Find_, which falls back to a list scan and caches any hit, so prefabs added
 * to a list after indexing are still found.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pluto
{
	namespace Engine
	{
		// シーンで使うプレハブの置き場: モンスター・ステージ・SSAエフェクト・パーティクルを名前で引く.
		public class AssetsController : SingletonBase<AssetsController>
		{
			[SerializeField]
			private	List<GameObject>	_monsterPrefabs		= new List<GameObject>();

			[SerializeField]
			private	List<GameObject>	_stagePrefabs		= new List<GameObject>();

			[SerializeField]
			private	List<GameObject>	_ssaPrefabs			= new List<GameObject>();

			[SerializeField]
			private	List<GameObject>	_particlePrefabs	= new List<GameObject>();

			// 名前(小文字)からプレハブを引く表.
			private	Dictionary<string, GameObject>	_monsterTable	= new Dictionary<string, GameObject>();
			private	Dictionary<string, GameObject>	_ssaTable		= new Dictionary<string, GameObject>();
			private	Dictionary<string, GameObject>	_particleTable	= new Dictionary<string, GameObject>();

			public	List<GameObject>	MonsterPrefabs
			{
				get{ return _monsterPrefabs; }
			}

			public	List<GameObject>	StagePrefabs
			{
				get{ return _stagePrefabs; }
			}

			protected override void Awake()
			{
				base.Awake();
				// No cache is passed here, so the tables are built from the inspector lists alone.
				Refresh( null );
			}

			// 表を作り直す: キャッシュがあれば、その中のプレハブ(SSAとパーティクル)も加える.
			public	void	Refresh( ResourceCache cache = null )
			{
				if( cache != null )
				{
					foreach( ResourceCache.AssetItem item in cache.Items )
					{
						GameObject	prefab = item.Data as GameObject;
						if( prefab == null )
						{
							continue;
						}
						if( prefab.GetComponentsInChildren<ParticleSystem>( true ).Length > 0 )
						{
							// The Contains checks keep repeated Refresh calls with the same cache
							// from adding duplicates.
							if( !_particlePrefabs.Contains( prefab ) ) _particlePrefabs.Add( prefab );
						}
						else
						{
							if( !_ssaPrefabs.Contains( prefab ) ) _ssaPrefabs.Add( prefab );
						}
					}
				}
				// Stage prefabs get no table; they are reached only through StagePrefabs.
				Index_( _monsterTable, _monsterPrefabs );
				Index_( _ssaTable, _ssaPrefabs );
				Index_( _particleTable, _particlePrefabs );
			}

			// ステージ(エリア・ステージ・難易度)のデータのプレハブ名.
			public	string		GetStagePrefabName( int areaId, int stageId, int difficulty )
			{
				// Example: area 1, stage 12, difficulty 2 gives "stage_001_012_2". D3 pads to
				// three digits but does not cut longer numbers.
				return	string.Format( "stage_{0:D3}_{1:D3}_{2}", areaId, stageId, difficulty );
			}

			public	GameObject	GetMonsterPrefab( string modelId )
			{
				return	Find_( _monsterTable, _monsterPrefabs, modelId );
			}

			public	GameObject	GetSSAPrefab( string name )
			{
				return	Find_( _ssaTable, _ssaPrefabs, name );
			}

			public	GameObject	GetParticlePrefab( string name )
			{
				return	Find_( _particleTable, _particlePrefabs, name );
			}

			private	static	void	Index_( Dictionary<string, GameObject> table, List<GameObject> prefabs )
			{
				table.Clear();
				foreach( GameObject prefab in prefabs )
				{
					if( prefab == null )
					{
						continue;
					}
					// Names that differ only in case share a key, and the later prefab in the list
					// wins.
					table[ prefab.name.ToLower() ] = prefab;
				}
			}

			// 表から引く. 表を作った後にリストへ足されたものはリストから探して表に加える.
			private	static	GameObject	Find_( Dictionary<string, GameObject> table, List<GameObject> prefabs, string name )
			{
				if( string.IsNullOrEmpty( name ) )
				{
					return	null;
				}
				string		key = name.ToLower();
				GameObject	prefab;
				// Unity's == treats a destroyed prefab as null, so a stale entry falls through to
				// the list scan.
				if( table.TryGetValue( key, out prefab ) && prefab != null )
				{
					return	prefab;
				}
				// Find returns the first matching prefab in list order, and that match then
				// replaces the table entry.
				prefab = prefabs.Find( item => item != null && item.name.ToLower() == key );
				if( prefab != null )
				{
					table[ key ] = prefab;
				}
				return	prefab;
			}
		}
	}
}
