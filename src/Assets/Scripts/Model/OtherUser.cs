/*
 * Another user as received from the server. It adds the party rank name to the fields that
 * OtherUserBase parses and decodes. setLeaderMonster fills the leader fields from a MonsterBase,
 * the reverse of OtherUserBase.toMonsterBase, and TableName returns "other_user".
 */
using System.Collections.Generic;
using UnityLibs;

namespace Pluto.Model
{
	/// <summary>
	/// 他のユーザ (バトル結果のフレンド、助っ人、救援者、検索結果、シェイク相手など).
	/// </summary>
	public class OtherUser : OtherUserBase
	{
		/// <summary>
		/// パーティランク名.
		/// </summary>
		public string PartyRankName { get; set; }

		/// <summary>
		/// サーバから受け取った値をセットする.
		/// </summary>
		public override void parse(Dictionary<string, object> param)
		{
			// The base parse reads every other field and needs each of its keys; only
			// party_rank_name may be missing, which leaves an empty string.
			base.parse(param);

			PartyRankName = (param.ContainsKey("party_rank_name")) ? param["party_rank_name"].ToString() : string.Empty;
		}

		/// <summary>
		/// モンスター情報をリーダーモンスターとして設定する.
		/// </summary>
		/// <param name="src">リーダーにするモンスター.</param>
		public void setLeaderMonster(MonsterBase src)
		{
			// Copies field by field; Id, UserId and the other non-leader fields stay as they were,
			// and src must not be null.
			LeaderMonsterModelId = src.MonsterModelId;
			LeaderName = src.Name;
			LeaderType = src.Type;
			LeaderElement = src.Element;
			LeaderLevel = src.Level;
			LeaderMaxLevel = src.MaxLevel;
			LeaderExperience = src.Experience;
			LeaderNextExperience = src.NextExperience;
			LeaderNowLevelExperience = src.NowLevelExperience;
			LeaderHp = src.Hp;
			LeaderHpAddition = src.HpAddition;
			LeaderAttack = src.Attack;
			LeaderAttackAddition = src.AttackAddition;
			LeaderCost = src.Cost;
			LeaderRarity = src.Rarity;
			LeaderSkillUpCount = src.SkillUpCount;
			LeaderSkillName = src.LeaderSkillName;
			LeaderSkillDescription = src.LeaderSkillDescription;
			LeaderSkillEffectValue = src.LeaderSkillEffectValue;
			TapSkillId = src.TapSkillId;
			TapSkillName = src.TapSkillName;
			TapSkillDescription = src.TapSkillDescription;
			LibraryIndex = src.LibraryIndex;
		}

		#region implements OtherUserBase
		public override string TableName
		{
			get
			{
				return "other_user";
			}
		}
		#endregion
	}
}
