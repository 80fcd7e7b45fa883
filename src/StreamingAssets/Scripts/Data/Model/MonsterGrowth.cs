/*
 * Maps one row of the monster_growth table, keyed by user_monster_id, to a level, the experience
 * that level needs, and hp, attack and defence values. Every column is TEXT, so serialize writes
 * numbers as decimal strings and parse reads them back with long.Parse.
 */
using System;
using System.Collections.Generic;
using UnityLibs;

namespace Pluto.Model {
  public class MonsterGrowth : ModelBase {
    public override string TableName {
      get {
        return "monster_growth";
      }
    }

    public string UserMonsterId { get; set; }
    public long Level { get; set; }
    public long NeedExperience { get; set; }
    public long Hp { get; set; }
    public long Attack { get; set; }
    public long Defence { get; set; }

    /// <summary>
    /// Unlike MonsterBase, the entries in param are not merged, so only these six columns reach
    /// base.setSchema.
    /// </summary>
    protected override void setSchema( List<UnityLibs.Schema> param ) {
      List<UnityLibs.Schema> s = new List<UnityLibs.Schema>() {
        new Schema( "TEXT", "user_monster_id", Schema.Attribute.PRIMARY_KEY ),
        new Schema( "TEXT", "level" ),
        new Schema( "TEXT", "need_experience" ),
        new Schema( "TEXT", "hp" ),
        new Schema( "TEXT", "attack" ),
        new Schema( "TEXT", "defence" )
      };
      base.setSchema( s );
    }

    /// <summary>
    /// UserMonsterId.ToString() throws NullReferenceException if the id was never set.
    /// </summary>
    public override List<Column> serialize() {
      return base.serialize( new List<Column>() {
        new Column( "user_monster_id", UserMonsterId.ToString() ),
        new Column( "level", Level.ToString() ),
        new Column( "need_experience", NeedExperience.ToString() ),
        new Column( "hp", Hp.ToString() ),
        new Column( "attack", Attack.ToString() ),
        new Column( "defence", Defence.ToString() )
      });
    }

    /// <summary>
    /// Every key is required: a missing key throws KeyNotFoundException, and text that is not a
    /// whole number throws FormatException. This parse makes no checkDelete call, unlike the other
    /// two models.
    /// </summary>
    public override void parse( Dictionary<string, object> param ) {
      UserMonsterId = param["user_monster_id"].ToString();
      Level = long.Parse( param["level"].ToString() );
      NeedExperience = long.Parse( param["need_experience"].ToString() );
      Hp = long.Parse( param["hp"].ToString() );
      Attack = long.Parse( param["attack"].ToString() );
      Defence = long.Parse( param["defence"].ToString() );
    }

    /// <summary>
    /// Empty because serialize encodes none of these fields.
    /// </summary>
    public override void decode() {
    }
  }
}
