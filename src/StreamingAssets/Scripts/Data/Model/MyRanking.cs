/*
 * Maps one ranking entry of the my_ranking table, identified by the pair of type and ranking_id,
 * so the same ranking id can be stored once for each ranking type. The Type enum and all counts
 * are written as decimal strings in TEXT columns, and parse accepts input in which any key is
 * missing.
 */
using System;
using System.Collections.Generic;
using UnityLibs;
namespace Pluto.Model {
  public class MyRanking : ModelBase {
    public override string TableName {
      get {
        return "my_ranking";
      }
    }

    public gv.RankingType Type { get; set; }
    /// <summary>
    /// Stored in the column ranking_id, not id.
    /// </summary>
    public string Id { get; set; }
    public long AllIndex { get; set; }
    public long FriendIndex { get; set; }
    public long Rank { get; set; }
    public long Score { get; set; }
    public long HighScore { get; set; }

    protected override void setSchema( List<UnityLibs.Schema> param ) {
      List<UnityLibs.Schema> s = new List<UnityLibs.Schema>() {
        new Schema( "TEXT", "type" ),
        new Schema( "TEXT", "ranking_id" ),
        new Schema( "TEXT", "all_index" ),
        new Schema( "TEXT", "friend_index" ),
        new Schema( "TEXT", "rank" ),
        new Schema( "TEXT", "score" ),
        new Schema( "TEXT", "high_score" ),
        new PrimaryKey( "type", "ranking_id" )
      };
      base.setSchema( s );
    }

    /// <summary>
    /// Id.ToString() throws on null; parse always leaves Id non-null, defaulting it to "0".
    /// </summary>
    public override List<Column> serialize() {
      return base.serialize( new List<Column>() {
        new Column( "type", ((long)Type).ToString() ),
        new Column( "ranking_id", Id.ToString() ),
        new Column( "all_index", AllIndex.ToString() ),
        new Column( "friend_index", FriendIndex.ToString() ),
        new Column( "rank", Rank.ToString() ),
        new Column( "score", Score.ToString() ),
        new Column( "high_score", HighScore.ToString() )
      });
    }

    /// <summary>
    /// Each key is optional: a missing key defaults to "0" for Id and to 0 for the others,
    /// including Type, which becomes (gv.RankingType)0. A key that is present must still hold a
    /// whole number, or long.Parse throws. For example, {"ranking_id":"12","score":"900"} gives Id
    /// "12", Score 900 and 0 everywhere else.
    /// </summary>
    public override void parse( Dictionary<string, object> param ) {
      checkDelete( param );
      Id = param.ContainsKey("ranking_id") ? param["ranking_id"].ToString() : "0";
      Type = (gv.RankingType)(param.ContainsKey("type") ? long.Parse( param["type"].ToString() ) : 0);
      AllIndex = param.ContainsKey("all_index") ? long.Parse( param["all_index"].ToString() ) : 0;
      FriendIndex = param.ContainsKey("friend_index") ? long.Parse( param["friend_index"].ToString() ) : 0;
      Rank = param.ContainsKey("rank") ? long.Parse( param["rank"].ToString() ) : 0;
      Score = param.ContainsKey("score") ? long.Parse( param["score"].ToString() ) : 0;
      HighScore = param.ContainsKey("high_score") ? long.Parse( param["high_score"].ToString() ) : 0;
    }

    /// <summary>
    /// Empty because serialize encodes no field, so nothing needs decoding.
    /// </summary>
    public override void decode() {
    }
  }
}
