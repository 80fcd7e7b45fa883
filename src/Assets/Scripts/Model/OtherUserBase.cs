using System.Collections.Generic;
using UnityLibs;

namespace Pluto.Model
{
	/// <summary>
	/// 他のユーザ情報 (フレンド、フレンド申請、ランキング、助っ人などの共通部分).
	/// </summary>
	public abstract class OtherUserBase : ModelWithKey<string>
	{
		/// <summary>
		/// 識別子.
		/// </summary>
		public string Id { get; set; }
		/// <summary>
		/// キー (識別子).
		/// </summary>
		public override string Key { get { return Id; } }
		/// <summary>
		/// ユーザID.
		/// </summary>
		public string UserId { get; set; }
		/// <summary>
		/// ユーザ名.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// レベル.
		/// </summary>
		public long Level { get; set; }
		/// <summary>
		/// ユーザーメッセージ.
		/// </summary>
		public string Message { get; set; }
		/// <summary>
		/// パーティランク.
		/// </summary>
		public long PartyRank { get; set; }
		/// <summary>
		/// フレンドかどうか.
		/// </summary>
		public bool IsFriend { get; set; }
		/// <summary>
		/// 最終ログイン日時.
		/// </summary>
		/// <remarks>YYYY-MM-DD hh:mm:ssの形式.</remarks>
		public string LatestDate { get; set; }

		/// <summary>
		/// リーダーモンスター 3DモデルID.
		/// </summary>
		public string LeaderMonsterModelId { get; set; }
		/// <summary>
		/// リーダーモンスター 名前.
		/// </summary>
		public string LeaderName { get; set; }
		/// <summary>
		/// リーダーモンスター 属性.
		/// </summary>
		public gv.MonsterType LeaderType { get; set; }
		/// <summary>
		/// リーダーモンスター エレメント.
		/// </summary>
		public long LeaderElement { get; set; }
		/// <summary>
		/// リーダーモンスター レベル.
		/// </summary>
		public long LeaderLevel { get; set; }
		/// <summary>
		/// リーダーモンスター 最大レベル.
		/// </summary>
		public long LeaderMaxLevel { get; set; }
		/// <summary>
		/// リーダーモンスターのレベルが最大かどうか.
		/// </summary>
		public bool IsLeaderMaxLevel
		{
			get { return LeaderLevel >= LeaderMaxLevel; }
		}
		/// <summary>
		/// リーダーモンスター 現在の経験値.
		/// </summary>
		public long LeaderExperience { get; set; }
		/// <summary>
		/// リーダーモンスター 次のレベルに必要な経験値.
		/// </summary>
		public long LeaderNextExperience { get; set; }
		/// <summary>
		/// リーダーモンスター 現在のレベルに必要だった経験値.
		/// </summary>
		public long LeaderNowLevelExperience { get; set; }
		/// <summary>
		/// リーダーモンスター HP.
		/// </summary>
		public long LeaderHp { get; set; }
		/// <summary>
		/// リーダーモンスター HPの上げ幅.
		/// </summary>
		public long LeaderHpAddition { get; set; }
		/// <summary>
		/// リーダーモンスター 攻撃力.
		/// </summary>
		public long LeaderAttack { get; set; }
		/// <summary>
		/// リーダーモンスター 攻撃力の上げ幅.
		/// </summary>
		public long LeaderAttackAddition { get; set; }
		/// <summary>
		/// リーダーモンスター コスト.
		/// </summary>
		public long LeaderCost { get; set; }
		/// <summary>
		/// リーダーモンスター レアリティ.
		/// </summary>
		public long LeaderRarity { get; set; }
		/// <summary>
		/// リーダーモンスター スキルアップ回数.
		/// </summary>
		public long LeaderSkillUpCount { get; set; }
		/// <summary>
		/// リーダーモンスター リーダースキル名.
		/// </summary>
		public string LeaderSkillName { get; set; }
		/// <summary>
		/// リーダーモンスター リーダースキル説明.
		/// </summary>
		public string LeaderSkillDescription { get; set; }
		/// <summary>
		/// リーダーモンスター リーダースキル効果値.
		/// </summary>
		public string LeaderSkillEffectValue { get; set; }
		/// <summary>
		/// リーダーモンスター タップスキルID.
		/// </summary>
		public string TapSkillId { get; set; }
		/// <summary>
		/// リーダーモンスター タップスキル名.
		/// </summary>
		public string TapSkillName { get; set; }
		/// <summary>
		/// リーダーモンスター タップスキル説明.
		/// </summary>
		public string TapSkillDescription { get; set; }
		/// <summary>
		/// リーダーモンスター 図鑑番号.
		/// </summary>
		public long LibraryIndex { get; set; }

		/// <summary>
		/// サーバから受け取った値をセットする.
		/// </summary>
		public override void parse(Dictionary<string, object> param)
		{
			checkDelete(param);

			Id = param["id"].ToString();
			UserId = param["user_id"].ToString();
			Name = param["name"].ToString();
			Level = long.Parse(param["level"].ToString());
			Message = param["message"].ToString();
			PartyRank = long.Parse(param["party_rank"].ToString());
			IsFriend = bool.Parse(param["is_friend"].ToString());
			LatestDate = param["latest_date"].ToString();

			LeaderMonsterModelId = param["leader_monster_model_id"].ToString();
			LeaderName = param["leader_name"].ToString();
			LeaderType = (gv.MonsterType)long.Parse(param["leader_type"].ToString());
			LeaderElement = long.Parse(param["leader_element"].ToString());
			LeaderLevel = long.Parse(param["leader_level"].ToString());
			LeaderMaxLevel = long.Parse(param["leader_max_level"].ToString());
			LeaderExperience = long.Parse(param["leader_experience"].ToString());
			LeaderNextExperience = long.Parse(param["leader_next_experience"].ToString());
			LeaderNowLevelExperience = long.Parse(param["leader_now_level_experience"].ToString());
			LeaderHp = long.Parse(param["leader_hp"].ToString());
			LeaderHpAddition = long.Parse(param["leader_hp_addition"].ToString());
			LeaderAttack = long.Parse(param["leader_attack"].ToString());
			LeaderAttackAddition = long.Parse(param["leader_attack_addition"].ToString());
			LeaderCost = long.Parse(param["leader_cost"].ToString());
			LeaderRarity = long.Parse(param["leader_rarity"].ToString());
			LeaderSkillUpCount = long.Parse(param["leader_skill_up_count"].ToString());
			LeaderSkillName = param["leader_skill_name"].ToString();
			LeaderSkillDescription = param["leader_skill_description"].ToString();
			LeaderSkillEffectValue = param["leader_skill_effect_value"].ToString();
			TapSkillId = param["tap_skill_id"].ToString();
			TapSkillName = param["tap_skill_name"].ToString();
			TapSkillDescription = param["tap_skill_description"].ToString();
			LibraryIndex = long.Parse(param["library_index"].ToString());
		}

		/// <summary>
		/// Base64エンコードされた情報をデコードする.
		/// </summary>
		public override void decode()
		{
			Name = decodeBase64(Name);
			Message = decodeBase64(Message);
			LeaderName = decodeBase64(LeaderName);
			LeaderSkillName = decodeBase64(LeaderSkillName);
			LeaderSkillDescription = decodeBase64(LeaderSkillDescription);
			TapSkillName = decodeBase64(TapSkillName);
			TapSkillDescription = decodeBase64(TapSkillDescription);
		}

		/// <summary>
		/// リーダーモンスターの情報をモンスター情報へ変換する.
		/// </summary>
		/// <param name="dst">変換先.</param>
		public void toMonsterBase(MonsterBase dst)
		{
			dst.MonsterModelId = LeaderMonsterModelId;
			dst.Name = LeaderName;
			dst.Type = LeaderType;
			dst.Element = LeaderElement;
			dst.Level = LeaderLevel;
			dst.MaxLevel = LeaderMaxLevel;
			dst.Experience = LeaderExperience;
			dst.NextExperience = LeaderNextExperience;
			dst.NowLevelExperience = LeaderNowLevelExperience;
			dst.Hp = LeaderHp;
			dst.HpAddition = LeaderHpAddition;
			dst.Attack = LeaderAttack;
			dst.AttackAddition = LeaderAttackAddition;
			dst.Cost = LeaderCost;
			dst.Rarity = LeaderRarity;
			dst.SkillUpCount = LeaderSkillUpCount;
			dst.LeaderSkillName = LeaderSkillName;
			dst.LeaderSkillDescription = LeaderSkillDescription;
			dst.LeaderSkillEffectValue = LeaderSkillEffectValue;
			dst.TapSkillId = TapSkillId;
			dst.TapSkillName = TapSkillName;
			dst.TapSkillDescription = TapSkillDescription;
			dst.LibraryIndex = LibraryIndex;
		}
	}
}
