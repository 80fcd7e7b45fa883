/*
 * Builds the model objects of a raid start reply and passes them to the raid listener, all within
 * the listener constructor. It refreshes shared tables through RequestHelper, then fills the stage
 * from the first "stage" element, the wave and party arrays, and a jagged enemy array, in the same
 * shapes the mission response uses. Pop items, boss id, boss HP and the awakened flag are read
 * only when their keys exist; otherwise those properties keep their defaults. onStartRaid is
 * called last, after every property is set.
 */
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Network
{
	/// <summary>
	/// レスポンスデータ
	/// </summary>
	public class StartRaidResponse
	{
		public StageInfo 		StageData 			{get;set;}
		public WaveGroup[]		WaveData 			{get;set;}
		public Monster[]		PartyMonsters		{get;set;}
		public Enemy[][]		EnemyMonsters		{get;set;}
		public PopItem[][]		PopItems			{get;set;}
		/// <summary>
		/// Stays null when the reply has no "boss_id" key.
		/// </summary>
		public string			BossId				{get;set;}
		/// <summary>
		/// Stays 0 when "boss_hp" is absent; otherwise it is parsed from the text of the value, so
		/// a boxed 1500 yields 1500.
		/// </summary>
		public long				BossHp				{get;set;}
		/// <summary>
		/// Stays false when "is_awaked" is absent; bool.Parse reads the text of the value, so a
		/// boxed true ("True") parses while a number such as 1 throws FormatException.
		/// </summary>
		public bool				IsAwaked			{get;set;}

		/// <summary>
		/// Leaves every property at its default; no parsing step runs here.
		/// </summary>
		public StartRaidResponse()
		{
		}

		public StartRaidResponse(StartRaidListener.IEventListener listener,Dictionary<string,object> response)
		{
			// Unlike the mission response, the table refresh here always runs, so a missing
			// "tables" key throws KeyNotFoundException before anything is built.
			RequestHelper.updateTables(response["tables"] as Dictionary<string, object>);
			StageData = createStage((response["stage"] as List<object>)[0] as Dictionary<string, object>);
			List<object> waveTemp = response["wave_group"] as List<object>;
			WaveData = new WaveGroup[waveTemp.Count];
			for(int ii=0; ii<waveTemp.Count; ii++)
				WaveData[ii] = createWave(waveTemp[ii] as Dictionary<string, object>);
			
			List<object> monsterTemp = response["party_monsters"] as List<object>;
			PartyMonsters = new Monster[monsterTemp.Count];
			for(int ii=0; ii<monsterTemp.Count; ii++)
				PartyMonsters[ii] = createMonster(monsterTemp[ii] as Dictionary<string, object>);

			List<object> enemyTemp = response["enemy_monsters"] as List<object>;
			EnemyMonsters = new Enemy[enemyTemp.Count][];
			for(int ii=0; ii<enemyTemp.Count; ii++)
			{
				List<object> temp = enemyTemp[ii] as List<object>;
				EnemyMonsters[ii] = new Enemy[temp.Count];
				for(int uu=0; uu<temp.Count; uu++)
					EnemyMonsters[ii][uu] = createEnemy(temp[uu] as Dictionary<string, object>);
			}

			// Pop items are optional: without the key PopItems stays null rather than an empty
			// array, so readers have to test for null.
			if(response.ContainsKey ( "pop_items" ))
			{
				List<object> itemTemp = response["pop_items"] as List<object>;
				PopItems = new PopItem[itemTemp.Count][];
				for(int ii=0; ii<itemTemp.Count; ii++)
				{
					List<object> temp = itemTemp[ii] as List<object>;
					PopItems[ii] = new PopItem[temp.Count];
					for(int uu=0; uu<temp.Count; uu++)
						PopItems[ii][uu] = createPopItem(temp[uu] as Dictionary<string, object>);
				}
			}

			if(response.ContainsKey ( "boss_id" ))
			{
				// ToString keeps the id as text whatever JSON type the value arrived as.
				BossId = response["boss_id"].ToString ();
			}

			if(response.ContainsKey ( "boss_hp" ))
			{
				BossHp = long.Parse ( response["boss_hp"].ToString () );
				Logger.info ( "BossHp -> "+BossHp );
			}
			
			if(response.ContainsKey ( "is_awaked" ))
			{
				IsAwaked = bool.Parse ( response["is_awaked"].ToString () );
				Logger.info ( "IsAwaked -> "+IsAwaked );
			}
			
			// Called last, so the listener sees every optional property either set or left at its
			// default.
			listener.onStartRaid(this);
		}
		
		public Monster createMonster(Dictionary<string, object> node)
		{
			Monster result = new Monster();
			result.parse(node);
			return result;
		}
		
		public Enemy createEnemy(Dictionary<string, object> node)
		{
			Enemy result = new Enemy();
			result.parse(node);
			return result;
		}
		
		public StageInfo createStage(Dictionary<string, object> node)
		{
			StageInfo result = new StageInfo();
			result.parse(node);
			return result;
		}
		
		public WaveGroup createWave(Dictionary<string, object> node)
		{
			WaveGroup result = new WaveGroup();
			result.parse(node);
			return result;
		}

		public PopItem createPopItem(Dictionary<string, object> node)
		{
			PopItem result = new PopItem();
			result.parse(node);
			return result;
		}
	}
}
