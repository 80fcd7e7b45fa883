/*
 * Extends MonsterBase with flags and the data of the evolved form, and maps them to the monster
 * table. setSchema lists their columns, all declared TEXT, and hands them to the inherited
 * setSchema. serialize writes each value as a string, Base64-encoding five name and description
 * fields, and passes the list to the inherited serialize(List). parse lets MonsterBase read first
 * and then reads each column back with bool.Parse, long.Parse or as plain text. decode reverses
 * the Base64 step after MonsterBase's own decode. The key names in serialize and parse match one
 * for one, which a round trip depends on.
 */
using System.Collections.Generic;
using UnityLibs;

namespace Pluto.Model
{
    /// 初回収得モンスター
    public class Monster : MonsterBase
    {
        /// <summary>
        /// This parameterless constructor lets ModelUtils.Deserialize create Monster instances
        /// through its new() constraint.
        /// </summary>
        public Monster()
        { }

        /// TableName
        public override string TableName { get { return "monster"; } }

        /// 新着フラグ
        public bool IsNew { get; set; }

        /// 初回入手フラグ
        public bool IsFirst { get; set; }

        /// 閲覧フラグ
        public bool IsLook { get; set; }

        /// ロックフラグ
        public bool Locked { get; set; }

        /// 進化に必要 経験値費 
        public long EvolutionCoin { get; set; }

        /// 次の姿のモンスターID
        public string EvolutionMonsterId { get; set; }
        
        /// 進化先 3DモデルID
        public string EvolutionMonsterModelId { get; set; }

        /// 進化先 属性
        public gv.MonsterType EvolutionType { get; set; }
        
        /// 進化先 モンスター名
        public string EvolutionName { get; set; }
        
        /// 進化先 HPの初期値
        public long EvolutionHp { get; set; }
        
        /// 進化先 HPの上げ幅
        public long EvolutionHpAddition { get; set; }
        
        /// 進化先 攻撃力の初期値
        public long EvolutionAttack { get; set; }

        /// 進化先 攻撃力の上げ幅
        public long EvolutionAttackAddition { get; set; }
        
        /// 進化先 守備力の初期値
        public long EvolutionDefence { get; set; }
        
        /// 進化先 守備力の上げ幅
        public long EvolutionDefenceAddition { get; set; }
        
        /// 進化先 コスト
        public long EvolutionCost { get; set; }
        
        /// 進化先 レアリティ
        public long EvolutionRarity { get; set; }
        
        /// 進化先 タップスキルID
        public string EvolutionTapSkillId { get; set; }
        
        /// 進化先 タップスキル名
        public string EvolutionTapSkillName { get; set; }
        
        /// 進化先 タップスキル効果名
        public string EvolutionTapSkillType { get; set; }
        
        /// 進化先 タップスキル説明
        public string EvolutionTapSkillDescription { get; set; }
        
        /// 進化先 リーダースキルID
        public string EvolutionLeaderSkillId { get; set; }
        
        /// 進化先 リーダースキル名
        public string EvolutionLeaderSkillName { get; set; }
        
        /// 進化先 リーダースキル説明
        public string EvolutionLeaderSkillDescription { get; set; }

        /// 進化先 リーダースキル効果名
        public string EvolutionLeaderSkillEffectType { get; set; }

        /// 進化先 リーダースキル効果名2
        public string EvolutionLeaderSkillEffectType2 { get; set; }

        /// 進化先 リーダースキル効果名3
        public string EvolutionLeaderSkillEffectType3 { get; set; }
        
        /// 進化先 リーダースキル効果値
        public string EvolutionLeaderSkillEffectValue { get; set; }
        
        /// 進化 必要アイテムID1
        public string EvolutionItemId1 { get; set; }
        
        /// 進化 必要アイテム数1
        public long EvolutionItemCount1 { get; set; }
        
        /// 進化 必要アイテムID2
        public string EvolutionItemId2 { get; set; }
        
        /// 進化 必要アイテム数2
        public long EvolutionItemCount2 { get; set; }
        
        /// 進化 必要アイテムID3
        public string EvolutionItemId3 { get; set; }
        
        /// 進化 必要アイテム数3
        public long EvolutionItemCount3 { get; set; }
        
        /// 進化 必要アイテムID4
        public string EvolutionItemId4 { get; set; }
        
        /// 進化 必要アイテム数4
        public long EvolutionItemCount4 { get; set; }
        
        /// 進化 必要アイテムID5
        public string EvolutionItemId5 { get; set; }
        
        /// 進化 必要アイテム数5
        public long EvolutionItemCount5 { get; set; }
        
        /// 進化 必要アイテムID6
        public string EvolutionItemId6 { get; set; }
        
        /// 進化 必要アイテム数6
        public long EvolutionItemCount6 { get; set; }

		/// <summary>
		/// DB初期化
		/// </summary>
		/// <param name="param">Parameter.</param>
		protected override void setSchema(List<Schema> param)
		{
            // Every column here is declared TEXT, including counts, stats and flags. serialize
            // writes them all as strings, and parse converts them back to bool or long.
            List<Schema> sc = new List<Schema>();

            // The four flag columns hold "True" or "False", the text that bool.ToString gives.
            sc.Add(new Schema("TEXT", "is_new"));
            sc.Add(new Schema("TEXT", "is_first"));
            sc.Add(new Schema("TEXT", "is_look"));
            sc.Add(new Schema("TEXT", "locked"));

            // The evolution stats, skills and item slots follow, in the order this list hands to
            // the inherited setSchema.
            sc.Add(new Schema("TEXT", "evolution_coin"));
            sc.Add(new Schema("TEXT", "evolution_monster_id"));
            sc.Add(new Schema("TEXT", "evolution_monster_model_id"));
            sc.Add(new Schema("TEXT", "evolution_type"));
            sc.Add(new Schema("TEXT", "evolution_name"));
            sc.Add(new Schema("TEXT", "evolution_hp"));
            sc.Add(new Schema("TEXT", "evolution_hp_addition"));
            sc.Add(new Schema("TEXT", "evolution_attack"));
            sc.Add(new Schema("TEXT", "evolution_attack_addition"));
            sc.Add(new Schema("TEXT", "evolution_defence"));
            sc.Add(new Schema("TEXT", "evolution_defence_addition"));
            sc.Add(new Schema("TEXT", "evolution_cost"));
            sc.Add(new Schema("TEXT", "evolution_skill"));
            sc.Add(new Schema("TEXT", "evolution_rarity"));
            sc.Add(new Schema("TEXT", "evolution_tap_skill_id"));
            sc.Add(new Schema("TEXT", "evolution_tap_skill_name"));
            sc.Add(new Schema("TEXT", "evolution_tap_skill_type"));
            sc.Add(new Schema("TEXT", "evolution_tap_skill_description"));
            sc.Add(new Schema("TEXT", "evolution_leader_skill_id"));
            sc.Add(new Schema("TEXT", "evolution_leader_skill_name"));
            sc.Add(new Schema("TEXT", "evolution_leader_skill_description"));
            sc.Add(new Schema("TEXT", "evolution_leader_skill_effect_type"));
            sc.Add(new Schema("TEXT", "evolution_leader_skill_effect_type2"));
            sc.Add(new Schema("TEXT", "evolution_leader_skill_effect_type3"));
            sc.Add(new Schema("TEXT", "evolution_leader_skill_effect_value"));
            // Six item slots follow, each an id column followed by its count column. parse
            // requires all twelve keys.
            sc.Add(new Schema("TEXT", "evolution_item_id1"));
            sc.Add(new Schema("TEXT", "evolution_item_count1"));
            sc.Add(new Schema("TEXT", "evolution_item_id2"));
            sc.Add(new Schema("TEXT", "evolution_item_count2"));
            sc.Add(new Schema("TEXT", "evolution_item_id3"));
            sc.Add(new Schema("TEXT", "evolution_item_count3"));
            sc.Add(new Schema("TEXT", "evolution_item_id4"));
            sc.Add(new Schema("TEXT", "evolution_item_count4"));
            sc.Add(new Schema("TEXT", "evolution_item_id5"));
            sc.Add(new Schema("TEXT", "evolution_item_count5"));
            sc.Add(new Schema("TEXT", "evolution_item_id6"));
            // Any new column added here also needs a matching entry in serialize and in parse,
            // with the same key name.
            sc.Add(new Schema("TEXT", "evolution_item_count6"));

			// Make base.
			base.setSchema(sc);
		}

        /// EntityをDictionaryに変換します.
        /// @return   Table => Column構造.
        public override List<Column> serialize()
        {
			// sl is this. The call at the end goes to the inherited serialize(List) overload with
			// the columns built here.
			Monster sl = this;
            
            // Create column.
            List<Column> columns = new List<Column>();

            // Set column.
            columns.Add(new Column("is_new", IsNew.ToString()));
            // bool.ToString gives "True" or "False", which bool.Parse in parse reads back.
            columns.Add(new Column("is_first", IsFirst.ToString()));
            columns.Add(new Column("is_look", IsLook.ToString()));
            columns.Add(new Column("locked", Locked.ToString()));

            // Numbers are written as decimal text, e.g. an EvolutionCoin of 1500 becomes "1500".
            columns.Add(new Column("evolution_coin", EvolutionCoin.ToString()));
            // These two ids go in as they are, without ToString, so unlike the other string fields
            // a null here does not throw at this line.
            columns.Add(new Column("evolution_monster_id", EvolutionMonsterId));
            columns.Add(new Column("evolution_monster_model_id", EvolutionMonsterModelId));
            // The enum is stored as its underlying number, e.g. a member with value 2 is written
            // as "2", and parse casts that number back.
            columns.Add(new Column("evolution_type", ((long)EvolutionType).ToString()));
            // The name is stored Base64-encoded from its UTF-8 bytes, e.g. "Abc" becomes "QWJj".
            // decode undoes this after loading.
            columns.Add(new Column("evolution_name", encodeBase64(EvolutionName.ToString())));
            // HP, attack and defence each come as a pair of long values, a base value and an
            // addition, both stored as decimal text.
            columns.Add(new Column("evolution_hp", EvolutionHp.ToString()));
            columns.Add(new Column("evolution_hp_addition", EvolutionHpAddition.ToString()));
            columns.Add(new Column("evolution_attack", EvolutionAttack.ToString()));
            columns.Add(new Column("evolution_attack_addition", EvolutionAttackAddition.ToString()));
            columns.Add(new Column("evolution_defence", EvolutionDefence.ToString()));
            columns.Add(new Column("evolution_defence_addition", EvolutionDefenceAddition.ToString()));
            columns.Add(new Column("evolution_cost", EvolutionCost.ToString()));
            columns.Add(new Column("evolution_rarity", EvolutionRarity.ToString()));
            // From here on each string field is read through ToString, so a null in any of them
            // throws NullReferenceException during serialize.
            columns.Add(new Column("evolution_tap_skill_id", EvolutionTapSkillId.ToString()));
            // Of the skill fields, only the names and descriptions are Base64-encoded. The ids,
            // the tap skill type and the effect fields stay plain text.
            columns.Add(new Column("evolution_tap_skill_name", encodeBase64(EvolutionTapSkillName.ToString())));
            columns.Add(new Column("evolution_tap_skill_type", EvolutionTapSkillType.ToString()));
            columns.Add(new Column("evolution_tap_skill_description", encodeBase64(EvolutionTapSkillDescription.ToString())));
            columns.Add(new Column("evolution_leader_skill_id", EvolutionLeaderSkillId.ToString()));
            columns.Add(new Column("evolution_leader_skill_name", encodeBase64(EvolutionLeaderSkillName.ToString())));
            columns.Add(new Column("evolution_leader_skill_description", encodeBase64(EvolutionLeaderSkillDescription.ToString())));
            // The three effect type columns are always written, even when parse filled them with
            // string.Empty for missing keys.
            columns.Add(new Column("evolution_leader_skill_effect_type", EvolutionLeaderSkillEffectType.ToString()));
            columns.Add(new Column("evolution_leader_skill_effect_type2", EvolutionLeaderSkillEffectType2.ToString()));
            columns.Add(new Column("evolution_leader_skill_effect_type3", EvolutionLeaderSkillEffectType3.ToString()));
            columns.Add(new Column("evolution_leader_skill_effect_value", EvolutionLeaderSkillEffectValue.ToString()));
            // Item slots 1 to 6 are written as id then count, matching the schema order.
            columns.Add(new Column("evolution_item_id1", EvolutionItemId1.ToString()));
            columns.Add(new Column("evolution_item_count1", EvolutionItemCount1.ToString()));
            columns.Add(new Column("evolution_item_id2", EvolutionItemId2.ToString()));
            columns.Add(new Column("evolution_item_count2", EvolutionItemCount2.ToString()));
            columns.Add(new Column("evolution_item_id3", EvolutionItemId3.ToString()));
            columns.Add(new Column("evolution_item_count3", EvolutionItemCount3.ToString()));
            columns.Add(new Column("evolution_item_id4", EvolutionItemId4.ToString()));
            columns.Add(new Column("evolution_item_count4", EvolutionItemCount4.ToString()));
            columns.Add(new Column("evolution_item_id5", EvolutionItemId5.ToString()));
            columns.Add(new Column("evolution_item_count5", EvolutionItemCount5.ToString()));
            columns.Add(new Column("evolution_item_id6", EvolutionItemId6.ToString()));
            columns.Add(new Column("evolution_item_count6", EvolutionItemCount6.ToString()));

            // Return result.
            return sl.serialize(columns);
        }

        /// Dictionaryの結果を自動串刺しします。
        /// @param data Dictionary<string, object>.
		public override void parse(Dictionary<string, object> param)
		{
            /// Parent call.
            base.parse(param);

            // bool.Parse accepts "True"/"False" in any case, but "1", "0" or an empty value throws
            // FormatException.
            IsNew = bool.Parse(param["is_new"].ToString());
            IsFirst = bool.Parse(param["is_first"].ToString());
            IsLook = bool.Parse(param["is_look"].ToString());
            Locked = bool.Parse(param["locked"].ToString());

            // long.Parse throws FormatException on empty or non-numeric text, and
            // OverflowException beyond the long range, e.g. "9223372036854775808".
            EvolutionCoin = long.Parse(param["evolution_coin"].ToString());
            EvolutionMonsterId = param["evolution_monster_id"].ToString();
            EvolutionMonsterModelId = param["evolution_monster_model_id"].ToString();
            // The number is cast straight to the enum type. A cast from an integer does not check
            // that a member with that value exists.
            EvolutionType = (gv.MonsterType)(long.Parse(param["evolution_type"].ToString()));
            // The name is stored as read and stays Base64 text until decode runs.
            EvolutionName = param["evolution_name"].ToString();
            // Stats, cost and rarity are required keys and must parse as long. A missing key
            // throws KeyNotFoundException, and the properties already assigned above keep their
            // new values.
            EvolutionHp = long.Parse(param["evolution_hp"].ToString());
            EvolutionHpAddition = long.Parse(param["evolution_hp_addition"].ToString());
            EvolutionAttack = long.Parse(param["evolution_attack"].ToString());
            EvolutionAttackAddition = long.Parse(param["evolution_attack_addition"].ToString());
            EvolutionDefence = long.Parse(param["evolution_defence"].ToString());
            EvolutionDefenceAddition = long.Parse(param["evolution_defence_addition"].ToString());
            EvolutionCost = long.Parse(param["evolution_cost"].ToString());
            EvolutionRarity = long.Parse(param["evolution_rarity"].ToString());
            // Skill ids and the tap skill type are plain text. The skill names and descriptions
            // beside them are still Base64 at this point.
            EvolutionTapSkillId = param["evolution_tap_skill_id"].ToString();
            EvolutionTapSkillName = param["evolution_tap_skill_name"].ToString();
            EvolutionTapSkillType = param["evolution_tap_skill_type"].ToString();
            EvolutionTapSkillDescription = param["evolution_tap_skill_description"].ToString();
            EvolutionLeaderSkillId = param["evolution_leader_skill_id"].ToString();
            EvolutionLeaderSkillName = param["evolution_leader_skill_name"].ToString();
            EvolutionLeaderSkillDescription = param["evolution_leader_skill_description"].ToString();
            // The three effect type keys are optional: a missing key gives string.Empty instead of
            // the KeyNotFoundException that every other key here would throw.
            EvolutionLeaderSkillEffectType = param.ContainsKey("evolution_leader_skill_effect_type") ? param["evolution_leader_skill_effect_type"].ToString() : string.Empty;
            EvolutionLeaderSkillEffectType2 = param.ContainsKey("evolution_leader_skill_effect_type2") ? param["evolution_leader_skill_effect_type2"].ToString() : string.Empty;
            EvolutionLeaderSkillEffectType3 = param.ContainsKey("evolution_leader_skill_effect_type3") ? param["evolution_leader_skill_effect_type3"].ToString() : string.Empty;
            // Unlike the effect types, the effect value is a required key.
            EvolutionLeaderSkillEffectValue = param["evolution_leader_skill_effect_value"].ToString();
            // All six item id and count pairs are required, and each count must parse as a long.
            EvolutionItemId1 = param["evolution_item_id1"].ToString();
            EvolutionItemCount1 = long.Parse(param["evolution_item_count1"].ToString());
            EvolutionItemId2 = param["evolution_item_id2"].ToString();
            EvolutionItemCount2 = long.Parse(param["evolution_item_count2"].ToString());
            EvolutionItemId3 = param["evolution_item_id3"].ToString();
            EvolutionItemCount3 = long.Parse(param["evolution_item_count3"].ToString());
            EvolutionItemId4 = param["evolution_item_id4"].ToString();
            EvolutionItemCount4 = long.Parse(param["evolution_item_count4"].ToString());
            EvolutionItemId5 = param["evolution_item_id5"].ToString();
            EvolutionItemCount5 = long.Parse(param["evolution_item_count5"].ToString());
            EvolutionItemId6 = param["evolution_item_id6"].ToString();
            EvolutionItemCount6 = long.Parse(param["evolution_item_count6"].ToString());
        }

        /// <summary>
        /// Runs the inherited decode first, then turns the five Base64 fields that parse stored
        /// back into text.
        /// </summary>
        public override void decode()
        {
            // Parent call.
            base.decode();

            // decodeBase64 leaves "0" as it is and throws FormatException on any other text that
            // is not valid Base64, such as a name stored without encoding.
            EvolutionName = decodeBase64(EvolutionName);
            EvolutionTapSkillName = decodeBase64(EvolutionTapSkillName);
            EvolutionTapSkillDescription = decodeBase64(EvolutionTapSkillDescription);
            EvolutionLeaderSkillName = decodeBase64(EvolutionLeaderSkillName);
            // Each of these five lines mirrors a field encoded in serialize. A field added to one
            // list but not the other would not survive a save and load.
            EvolutionLeaderSkillDescription = decodeBase64(EvolutionLeaderSkillDescription);
        }
    }
}
