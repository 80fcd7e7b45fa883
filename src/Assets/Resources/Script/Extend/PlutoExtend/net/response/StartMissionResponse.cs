/*
 * Turns the decoded JSON reply of a mission start into model objects and hands them to a listener.
 * The listener constructor runs parse and then calls onStartMission, so the callback sees every
 * property already filled. parse can first refresh shared tables through RequestHelper. It then
 * builds the stage from the first "stage" element, flat arrays for waves and party monsters, and
 * jagged arrays for enemies and pop items, with one inner array per entry of the outer list. Each
 * create method makes an empty model object and lets that object's own parse fill it.
 */
using System.Collections.Generic;
using Pluto.Model;

namespace Pluto.Network
{
	/// <summary>
	/// レスポンスデータ
	/// </summary>
	public class StartMissionResponse
	{
		public StageInfo 			StageData 				{get;set;}
		public WaveGroup[]			WaveData 				{get;set;}
		/// <summary>
		/// Indexed first by position in the outer "enemy_monsters" list, then by position inside
		/// that entry; for example [[a,b],[c]] gives EnemyMonsters[0].Length 2 and
		/// EnemyMonsters[1].Length 1.
		/// </summary>
		public Enemy[][]			EnemyMonsters			{get;set;}
		public PopItem[][]			PopItems				{get;set;}
		public Monster[]			PartyMonsters			{get;set;}

		/// <summary>
		/// Leaves every property null; a caller can fill it later through parse, for example with
		/// isUpdateTables set to false.
		/// </summary>
		public StartMissionResponse()
		{
		}
		public StartMissionResponse(StartMissionListener.IEventListener listener,Dictionary<string,object> response)
		{
			parse(response);
			listener.onStartMission(this);
		}
		
		/// <summary>
		/// With isUpdateTables false the "tables" key is never read, so a reply without it can
		/// still be parsed.
		/// </summary>
		public void parse(Dictionary<string,object> param, bool isUpdateTables = true)
		{
			if (isUpdateTables) RequestHelper.updateTables(param["tables"] as Dictionary<string, object>);
			// Only the first element of the "stage" list is used; an empty list throws
			// ArgumentOutOfRangeException.
			StageData = createStage((param["stage"] as List<object>)[0] as Dictionary<string, object>);
			List<object> temp;
			// Each of these keys must exist, or the indexer throws KeyNotFoundException; a value
			// that is not a list becomes null through as and then fails at Count below.
			List<object> waveTemp = param["wave_group"] as List<object>;
			List<object> monsterTemp = param["party_monsters"] as List<object>;
			List<object> enemyTemp = param["enemy_monsters"] as List<object>;
			List<object> popItemTemp = param["pop_items"] as List<object>;
			
			WaveData = new WaveGroup[waveTemp.Count];
			for(int ii=0; ii<waveTemp.Count; ii++)
				WaveData[ii] = createWave(waveTemp[ii] as Dictionary<string, object>);
			
			PartyMonsters = new Monster[monsterTemp.Count];
			for(int ii=0; ii<monsterTemp.Count; ii++)
				PartyMonsters[ii] = createMonster(monsterTemp[ii] as Dictionary<string, object>);
			
			EnemyMonsters = new Enemy[enemyTemp.Count][];
			for(int ii=0; ii<enemyTemp.Count; ii++)
			{
				// temp is reassigned for each outer entry, so each inner array is sized from its
				// own list and not from the previous one.
				temp = enemyTemp[ii] as List<object>;
				EnemyMonsters[ii] = new Enemy[temp.Count];
				for(int uu=0; uu<temp.Count; uu++)
					EnemyMonsters[ii][uu] = createEnemy(temp[uu] as Dictionary<string, object>);
			}
			
			PopItems = new PopItem[popItemTemp.Count][];
			for(int ii=0; ii<popItemTemp.Count; ii++)
			{
				temp = popItemTemp[ii] as List<object>;
				PopItems[ii] = new PopItem[temp.Count];
				for(int uu=0; uu<temp.Count; uu++)
					PopItems[ii][uu] = createPopItem(temp[uu] as Dictionary<string, object>);
			}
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
