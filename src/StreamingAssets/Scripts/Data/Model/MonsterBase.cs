/*
 * Maps one monster record between the typed properties below and a row of the monster_base table,
 * in which every column is declared TEXT. parse reads a dictionary keyed by column name into the
 * properties. decode must follow parse to run ModelBase.decodeBase64 over the six display-text
 * fields that serialize passes through encodeBase64. serialize turns each property back into a
 * Column, writing numbers and the Type enum as decimal strings, in the same order that setSchema
 * declares the columns. setSchema and the protected serialize both append extra entries passed to
 * them, so a subclass can add columns after these, and copyParam copies all values onto another
 * instance.
 */
using System;
using System.Collections.Generic;
using UnityLibs;

namespace Pluto.Model {
  public class MonsterBase : ModelBase {
    public override string TableName {
      get {
        return "monster_base";
      }
    }

    /// <summary>
    /// Primary key column id; it is passed to Column as it is, without ToString, so unlike most
    /// string columns below a null here does not throw inside serialize.
    /// </summary>
    public string Id { get; set; }
    public string MonsterId { get; set; }
    public long Rank { get; set; }
    public string MonsterModelId { get; set; }
    /// <summary>
    /// Stored as its underlying number: serialize casts it to long and writes a string such as "3",
    /// and parse turns long.Parse("3") back into (gv.MonsterType)3.
    /// </summary>
    public gv.MonsterType Type { get; set; }
    /// <summary>
    /// Holds encoded text right after parse and readable text only after decode; serialize encodes
    /// whatever is held, so calling serialize before decode encodes the still-encoded value again.
    /// </summary>
    public string Name { get; set; }
    public long Level { get; set; }
    public long MaxLevel { get; set; }
    public long Experience { get; set; }
    public long NextExperience { get; set; }
    public long NowLevelExperience { get; set; }
    public long NowExperienceRate { get; set; }
    public long ExperienceRate { get; set; }
    public long Hp { get; set; }
    public long HpAddition { get; set; }
    public long Attack { get; set; }
    public long AttackAddition { get; set; }
    public long Defence { get; set; }
    public long DefenceAddition { get; set; }
    public long PowerUpCount { get; set; }
    public long SkillUpCount { get; set; }
    public long SkillUpBonusHp { get; set; }
    public long SkillUpBonusAtk { get; set; }
    /// <summary>
    /// The four coin properties map to columns skill_up_coin_1 through skill_up_coin_4, with an
    /// underscore before the digit.
    /// </summary>
    public long SkillUpCoin1 { get; set; }
    public long SkillUpCoin2 { get; set; }
    public long SkillUpCoin3 { get; set; }
    public long SkillUpCoin4 { get; set; }
    public long Element { get; set; }
    public long Rarity { get; set; }
    public long Cost { get; set; }
    public long Gear { get; set; }
    public string TapSkillId { get; set; }
    public string TapSkillName { get; set; }
    public string TapSkillType { get; set; }
    public string TapSkillDescription { get; set; }
    public string LeaderSkillId { get; set; }
    public string LeaderSkillName { get; set; }
    public string LeaderSkillEffectName { get; set; }
    public string LeaderSkillDescription { get; set; }
    public string LeaderSkillEffectType { get; set; }
    /// <summary>
    /// This and LeaderSkillEffectType3 may be missing from parsed input, in which case they hold
    /// string.Empty.
    /// </summary>
    public string LeaderSkillEffectType2 { get; set; }
    public string LeaderSkillEffectType3 { get; set; }
    /// <summary>
    /// Kept as a string rather than a number, and written without encoding, unlike the leader skill
    /// name and description.
    /// </summary>
    public string LeaderSkillEffectValue { get; set; }
    public long SellPrice { get; set; }
    public long MaterialExperience { get; set; }
    public long LibraryIndex { get; set; }

    /// <summary>
    /// Declares every column as TEXT, so numeric values round-trip as decimal strings; id is the
    /// single primary key, and the order matches the Column list in serialize.
    /// </summary>
    protected override void setSchema( List<UnityLibs.Schema> param ) {
      var s = new List<UnityLibs.Schema>() {
          new Schema( "TEXT", "id", Schema.Attribute.PRIMARY_KEY ),
          new Schema( "TEXT", "monster_id" ),
          new Schema( "TEXT", "rank" ),
          new Schema( "TEXT", "monster_model_id" ),
          new Schema( "TEXT", "type" ),
          new Schema( "TEXT", "name" ),
          new Schema( "TEXT", "level" ),
          new Schema( "TEXT", "max_level" ),
          new Schema( "TEXT", "experience" ),
          new Schema( "TEXT", "next_experience" ),
          new Schema( "TEXT", "now_level_experience" ),
          new Schema( "TEXT", "now_experience_rate" ),
          new Schema( "TEXT", "experience_rate" ),
          new Schema( "TEXT", "hp" ),
          new Schema( "TEXT", "hp_addition" ),
          new Schema( "TEXT", "attack" ),
          new Schema( "TEXT", "attack_addition" ),
          new Schema( "TEXT", "defence" ),
          new Schema( "TEXT", "defence_addition" ),
          new Schema( "TEXT", "power_up_count" ),
          new Schema( "TEXT", "skill_up_count" ),
          new Schema( "TEXT", "skill_up_bonus_hp" ),
          new Schema( "TEXT", "skill_up_bonus_atk" ),
          new Schema( "TEXT", "skill_up_coin_1" ),
          new Schema( "TEXT", "skill_up_coin_2" ),
          new Schema( "TEXT", "skill_up_coin_3" ),
          new Schema( "TEXT", "skill_up_coin_4" ),
          new Schema( "TEXT", "element" ),
          new Schema( "TEXT", "rarity" ),
          new Schema( "TEXT", "cost" ),
          new Schema( "TEXT", "gear" ),
          new Schema( "TEXT", "tap_skill_id" ),
          new Schema( "TEXT", "tap_skill_name" ),
          new Schema( "TEXT", "tap_skill_type" ),
          new Schema( "TEXT", "tap_skill_description" ),
          new Schema( "TEXT", "leader_skill_id" ),
          new Schema( "TEXT", "leader_skill_name" ),
          new Schema( "TEXT", "leader_skill_effect_name" ),
          new Schema( "TEXT", "leader_skill_description" ),
          new Schema( "TEXT", "leader_skill_effect_type" ),
          new Schema( "TEXT", "leader_skill_effect_type2" ),
          new Schema( "TEXT", "leader_skill_effect_type3" ),
          new Schema( "TEXT", "leader_skill_effect_value" ),
          new Schema( "TEXT", "sell_price" ),
          new Schema( "TEXT", "material_experience" ),
          new Schema( "TEXT", "library_index" )
      };
      // Columns supplied by a subclass are placed after these 46; null means there are none to
      // add.
      if (param != null) {
        s.AddRange( param );
      }
      base.setSchema( s );
    }

    /// <summary>
    /// The public entry point adds no extra columns, so the row holds exactly the 46 values built
    /// below.
    /// </summary>
    public override List<Column> serialize() {
      return serialize( null );
    }

    /// <summary>
    /// Every string property except Id, MonsterId and MonsterModelId goes through ToString(), so a
    /// null in any of those others throws NullReferenceException before any Column reaches the base
    /// class.
    /// </summary>
    protected override List<Column> serialize( List<Column> param ) {
      var s = new List<Column>() {
          new Column( "id", Id ),
          new Column( "monster_id", MonsterId ),
          new Column( "rank", Rank.ToString() ),
          new Column( "monster_model_id", MonsterModelId ),
          new Column( "type", ((long)Type).ToString() ),
          new Column( "name", ModelBase.encodeBase64( Name.ToString() ) ),
          new Column( "level", Level.ToString() ),
          new Column( "max_level", MaxLevel.ToString() ),
          new Column( "experience", Experience.ToString() ),
          new Column( "next_experience", NextExperience.ToString() ),
          new Column( "now_level_experience", NowLevelExperience.ToString() ),
          new Column( "now_experience_rate", NowExperienceRate.ToString() ),
          new Column( "experience_rate", ExperienceRate.ToString() ),
          new Column( "hp", Hp.ToString() ),
          new Column( "hp_addition", HpAddition.ToString() ),
          new Column( "attack", Attack.ToString() ),
          new Column( "attack_addition", AttackAddition.ToString() ),
          new Column( "defence", Defence.ToString() ),
          new Column( "defence_addition", DefenceAddition.ToString() ),
          new Column( "power_up_count", PowerUpCount.ToString() ),
          new Column( "skill_up_count", SkillUpCount.ToString() ),
          new Column( "skill_up_bonus_hp", SkillUpBonusHp.ToString() ),
          new Column( "skill_up_bonus_atk", SkillUpBonusAtk.ToString() ),
          new Column( "skill_up_coin_1", SkillUpCoin1.ToString() ),
          new Column( "skill_up_coin_2", SkillUpCoin2.ToString() ),
          new Column( "skill_up_coin_3", SkillUpCoin3.ToString() ),
          new Column( "skill_up_coin_4", SkillUpCoin4.ToString() ),
          new Column( "element", Element.ToString() ),
          new Column( "rarity", Rarity.ToString() ),
          new Column( "cost", Cost.ToString() ),
          new Column( "gear", Gear.ToString() ),
          new Column( "tap_skill_id", TapSkillId.ToString() ),
          new Column( "tap_skill_name", ModelBase.encodeBase64( TapSkillName.ToString() ) ),
          new Column( "tap_skill_type", TapSkillType.ToString() ),
          new Column( "tap_skill_description", ModelBase.encodeBase64( TapSkillDescription.ToString() ) ),
          new Column( "leader_skill_id", LeaderSkillId.ToString() ),
          new Column( "leader_skill_name", ModelBase.encodeBase64( LeaderSkillName.ToString() ) ),
          new Column( "leader_skill_effect_name", ModelBase.encodeBase64( LeaderSkillEffectName.ToString() ) ),
          new Column( "leader_skill_description", ModelBase.encodeBase64( LeaderSkillDescription.ToString() ) ),
          new Column( "leader_skill_effect_type", LeaderSkillEffectType.ToString() ),
          new Column( "leader_skill_effect_type2", LeaderSkillEffectType2.ToString() ),
          new Column( "leader_skill_effect_type3", LeaderSkillEffectType3.ToString() ),
          new Column( "leader_skill_effect_value", LeaderSkillEffectValue.ToString() ),
          new Column( "sell_price", SellPrice.ToString() ),
          new Column( "material_experience", MaterialExperience.ToString() ),
          new Column( "library_index", LibraryIndex.ToString() )
      };
      // Subclass columns are appended after these, which mirrors the order used by setSchema.
      if (param != null) {
        s.AddRange( param );
      }
      return base.serialize( s );
    }

    /// <summary>
    /// checkDelete sees param before any property is assigned. Every key except the three
    /// leader_skill_effect_type keys is required: a missing key throws KeyNotFoundException, a null
    /// value throws on ToString, and text that is not a whole number throws FormatException from
    /// long.Parse, leaving the properties read so far already overwritten. Text fields are stored
    /// as they are read, so decode has to be called afterwards.
    /// </summary>
    public override void parse( Dictionary<string, object> param ) {
      checkDelete(param);
      Id = param["id"].ToString();
      MonsterId = param["monster_id"].ToString();
      Rank = long.Parse( param["rank"].ToString() );
      MonsterModelId = param["monster_model_id"].ToString();
      // For example, "2" is parsed to 2 and cast to (gv.MonsterType)2, the same number that
      // serialize writes back.
      Type = (gv.MonsterType)long.Parse( param["type"].ToString() );
      // Still encoded at this point; decode converts it, together with the other five encoded text
      // fields.
      Name = param["name"].ToString();
      Level = long.Parse( param["level"].ToString() );
      MaxLevel = long.Parse( param["max_level"].ToString() );
      Experience = long.Parse( param["experience"].ToString() );
      NextExperience = long.Parse( param["next_experience"].ToString() );
      NowLevelExperience = long.Parse( param["now_level_experience"].ToString() );
      NowExperienceRate = long.Parse( param["now_experience_rate"].ToString() );
      ExperienceRate = long.Parse( param["experience_rate"].ToString() );
      Hp = long.Parse( param["hp"].ToString() );
      HpAddition = long.Parse( param["hp_addition"].ToString() );
      Attack = long.Parse( param["attack"].ToString() );
      AttackAddition = long.Parse( param["attack_addition"].ToString() );
      Defence = long.Parse( param["defence"].ToString() );
      DefenceAddition = long.Parse( param["defence_addition"].ToString() );
      Element = long.Parse( param["element"].ToString() );
      PowerUpCount = long.Parse( param["power_up_count"].ToString() );
      SkillUpCount = long.Parse( param["skill_up_count"].ToString() );
      SkillUpBonusHp = long.Parse( param["skill_up_bonus_hp"].ToString() );
      SkillUpBonusAtk = long.Parse( param["skill_up_bonus_atk"].ToString() );
      SkillUpCoin1 = long.Parse( param["skill_up_coin_1"].ToString() );
      SkillUpCoin2 = long.Parse( param["skill_up_coin_2"].ToString() );
      SkillUpCoin3 = long.Parse( param["skill_up_coin_3"].ToString() );
      SkillUpCoin4 = long.Parse( param["skill_up_coin_4"].ToString() );
      Rarity = long.Parse( param["rarity"].ToString() );
      Cost = long.Parse( param["cost"].ToString() );
      Gear = long.Parse( param["gear"].ToString() );
      TapSkillId = param["tap_skill_id"].ToString();
      TapSkillName = param["tap_skill_name"].ToString();
      TapSkillType = param["tap_skill_type"].ToString();
      TapSkillDescription = param["tap_skill_description"].ToString();
      LeaderSkillId = param["leader_skill_id"].ToString();
      LeaderSkillName = param["leader_skill_name"].ToString();
      LeaderSkillEffectName = param["leader_skill_effect_name"].ToString();
      LeaderSkillDescription = param["leader_skill_description"].ToString();
      // These three keys are the only optional ones. A missing key becomes string.Empty, which
      // serialize then writes as an empty column.
      LeaderSkillEffectType = param.ContainsKey( "leader_skill_effect_type" ) ? param["leader_skill_effect_type"].ToString() : string.Empty;
      LeaderSkillEffectType2 = param.ContainsKey( "leader_skill_effect_type2" ) ? param["leader_skill_effect_type2"].ToString() : string.Empty;
      LeaderSkillEffectType3 = param.ContainsKey( "leader_skill_effect_type3" ) ? param["leader_skill_effect_type3"].ToString() : string.Empty;
      // Required, unlike the three effect types above; a missing key throws KeyNotFoundException.
      LeaderSkillEffectValue = param["leader_skill_effect_value"].ToString();
      SellPrice = long.Parse( param["sell_price"].ToString() );
      MaterialExperience = long.Parse( param["material_experience"].ToString() );
      LibraryIndex = long.Parse( param["library_index"].ToString() );
    }

    /// <summary>
    /// Decodes exactly the six fields that serialize encodes. Each call applies decodeBase64 again
    /// to the current values, so it belongs once after each parse and not before a second call.
    /// </summary>
    public override void decode() {
      Name = ModelBase.decodeBase64( Name );
      TapSkillName = ModelBase.decodeBase64( TapSkillName );
      TapSkillDescription = ModelBase.decodeBase64( TapSkillDescription );
      LeaderSkillName = ModelBase.decodeBase64( LeaderSkillName );
      LeaderSkillEffectName = ModelBase.decodeBase64( LeaderSkillEffectName );
      LeaderSkillDescription = ModelBase.decodeBase64( LeaderSkillDescription );
    }

    /// <summary>
    /// Overwrites all 46 properties declared above on dst; because strings are immutable, sharing
    /// the references cannot change this instance. Text fields are copied in whatever state they
    /// are in, encoded or decoded. A null dst throws NullReferenceException at the first
    /// assignment.
    /// </summary>
    public void copyParam( MonsterBase dst ) {
      dst.Id = Id;
      dst.MonsterId = MonsterId;
      dst.Rank = Rank;
      dst.MonsterModelId = MonsterModelId;
      dst.Type = Type;
      dst.Name = Name;
      dst.Level = Level;
      dst.MaxLevel = MaxLevel;
      dst.Experience = Experience;
      dst.NextExperience = NextExperience;
      dst.NowLevelExperience = NowLevelExperience;
      dst.NowExperienceRate = NowExperienceRate;
      dst.ExperienceRate = ExperienceRate;
      dst.Hp = Hp;
      dst.HpAddition = HpAddition;
      dst.Attack = Attack;
      dst.AttackAddition = AttackAddition;
      dst.Defence = Defence;
      dst.DefenceAddition = DefenceAddition;
      dst.Element = Element;
      dst.PowerUpCount = PowerUpCount;
      dst.SkillUpCount = SkillUpCount;
      dst.SkillUpBonusHp = SkillUpBonusHp;
      dst.SkillUpBonusAtk = SkillUpBonusAtk;
      dst.SkillUpCoin1 = SkillUpCoin1;
      dst.SkillUpCoin2 = SkillUpCoin2;
      dst.SkillUpCoin3 = SkillUpCoin3;
      dst.SkillUpCoin4 = SkillUpCoin4;
      dst.Rarity = Rarity;
      dst.Cost = Cost;
      dst.Gear = Gear;
      dst.TapSkillId = TapSkillId;
      dst.TapSkillName = TapSkillName;
      dst.TapSkillType = TapSkillType;
      dst.TapSkillDescription = TapSkillDescription;
      dst.LeaderSkillId = LeaderSkillId;
      dst.LeaderSkillName = LeaderSkillName;
      dst.LeaderSkillEffectName = LeaderSkillEffectName;
      dst.LeaderSkillDescription = LeaderSkillDescription;
      dst.LeaderSkillEffectType = LeaderSkillEffectType;
      dst.LeaderSkillEffectType2 = LeaderSkillEffectType2;
      dst.LeaderSkillEffectType3 = LeaderSkillEffectType3;
      dst.LeaderSkillEffectValue = LeaderSkillEffectValue;
      dst.SellPrice = SellPrice;
      dst.MaterialExperience = MaterialExperience;
      dst.LibraryIndex = LibraryIndex;
    }
  }
}
