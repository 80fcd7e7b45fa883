/*
 * Represents one row of wave_group, keyed by wave_group_id. It converts between a server
 * dictionary, text columns and typed properties. parse requires every key and uses long.Parse, so
 * a missing key or non-integer text throws. Enum fields travel as their numeric value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityLibs;
using System.Security.Cryptography;

using SylaVo.Core;
using SylaVo.Network;
using HttpResponse = SylaVo.Network.HttpResponse;
using HttpRequest = SylaVo.Network.HttpRequest;

namespace Pluto.Model
{
    public class WaveGroup : ModelBase
    {
        public WaveGroup() : base()
        {
        }

		public override string TableName { get { return "wave_group"; } }
		public string WaveGroupId { get; set; }
		public long Index { get; set; }
		public long StageEditorNum { get; set; }
		public long Difficulty { get; set; }
		public long SmallCoin { get; set; }
		public long BigCoin { get; set; }
		public gv.WaveType Type { get; set; }
		public gv.ChallengeType ChallengeType { get; set; }
		public long ChallengeNum { get; set; }
		public long GetawayTurn { get; set; }

        protected override void setSchema(List<Schema> param)
        {
            List<Schema> schema = new List<Schema>();
			// Every column is TEXT, so numbers and enums are stored as decimal strings. The names
			// here must match those in serialize and parse.
			schema.Add(new Schema("TEXT", "wave_group_id", Schema.Attribute.PRIMARY_KEY));
			schema.Add(new Schema("TEXT", "index"));
			schema.Add(new Schema("TEXT", "stage_editor_num"));
			schema.Add(new Schema("TEXT", "difficulty"));
			schema.Add(new Schema("TEXT", "small_coin"));
			schema.Add(new Schema("TEXT", "big_coin"));
			schema.Add(new Schema("TEXT", "type"));
			schema.Add(new Schema("TEXT", "challenge_type"));
			schema.Add(new Schema("TEXT", "challenge_num"));
			schema.Add(new Schema("TEXT", "getaway_turn"));
            base.setSchema(schema);
        }

        public override List<Column> serialize()
        {
			var x = this;
            var param = new List<Column>();
			// The id is dereferenced by ToString, so it must be non-null here.
			param.Add(new Column("wave_group_id", ((string)WaveGroupId).ToString()));
			// The long casts change nothing for long properties. For Type and ChallengeType they
			// write the enum's number; for example, 2 is stored as "2" and parse casts it back.
			param.Add(new Column("index", ((long)Index).ToString()));
			param.Add(new Column("stage_editor_num", ((long)StageEditorNum).ToString()));
			param.Add(new Column("difficulty", ((long)Difficulty).ToString()));
			param.Add(new Column("small_coin", ((long)SmallCoin).ToString()));
			param.Add(new Column("big_coin", ((long)BigCoin).ToString()));
			param.Add(new Column("type", ((long)Type).ToString()));
			param.Add(new Column("challenge_type", ((long)ChallengeType).ToString()));
			param.Add(new Column("challenge_num", ((long)ChallengeNum).ToString()));
			param.Add(new Column("getaway_turn", ((long)GetawayTurn).ToString()));
			return x.serialize(param);
        }

        public override void parse(Dictionary<string, object> param)
        {
			WaveGroupId = param["wave_group_id"].ToString();
			Index = long.Parse(param["index"].ToString());
			StageEditorNum = long.Parse(param["stage_editor_num"].ToString());
			Difficulty = long.Parse(param["difficulty"].ToString());
			SmallCoin = long.Parse(param["small_coin"].ToString());
			BigCoin = long.Parse(param["big_coin"].ToString());
			Type = (gv.WaveType)long.Parse(param["type"].ToString());
			ChallengeType = (gv.ChallengeType)long.Parse(param["challenge_type"].ToString());
			ChallengeNum = long.Parse(param["challenge_num"].ToString());
			GetawayTurn = long.Parse(param["getaway_turn"].ToString());
        }

        /// <summary>
        /// serialize encodes no column, so nothing needs reversing.
        /// </summary>
        public override void decode()
        {
        }

	}
}
