/*
 * Represents one row of stage_progress, keyed by id, and converts between the server's dictionary,
 * text columns and typed properties. parse fills the properties, and serialize writes them back as
 * strings in schema order. serialize Base64-encodes AreaName, and decode replaces AreaName with
 * its decoded form. decode therefore fits only a value that serialize encoded, and only once.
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
    public class StageProgress : ModelBase
    {
        public StageProgress() : base()
        {
        }

		public override string TableName { get { return "stage_progress"; } }
		public string Id { get; set; }
		public string AreaId { get; set; }
		public gv.AreaType AreaType { get; set; }
		public string AreaName { get; set; }
		public string AreaPic { get; set; }
		public string StageId { get; set; }
		public long StageDifficulty { get; set; }
		public long StageStamina { get; set; }
		public long StageWaveNum { get; set; }
		public long StageRecommendedPartyRank { get; set; }
		public long EventFlag { get; set; }
		public bool IsClear { get; set; }
		public bool IsNew { get; set; }
		public bool IsOpen { get; set; }
		public long CampaignStageStamina { get; set; }
		public string CampaignTerminationTime { get; set; }
		public long CampaignRemainingCount { get; set; }
		public bool ChallengeIsPerfect { get; set; }
		public long ChallengeEasyRate { get; set; }
		public long ChallengeNormalRate { get; set; }
		public long ChallengeHardRate { get; set; }
		public long ChallengeTotalRate { get; set; }

        protected override void setSchema(List<Schema> param)
        {
            List<Schema> schema = new List<Schema>();
			// Every column is TEXT, including numbers and flags. Adding a property means adding
			// its column here, in serialize and in parse under the same name.
			schema.Add(new Schema("TEXT", "id", Schema.Attribute.PRIMARY_KEY));
			schema.Add(new Schema("TEXT", "area_id"));
			schema.Add(new Schema("TEXT", "area_type"));
			schema.Add(new Schema("TEXT", "area_name"));
			schema.Add(new Schema("TEXT", "area_pic"));
			schema.Add(new Schema("TEXT", "stage_id"));
			schema.Add(new Schema("TEXT", "stage_difficulty"));
			schema.Add(new Schema("TEXT", "stage_stamina"));
			schema.Add(new Schema("TEXT", "stage_wave_num"));
			schema.Add(new Schema("TEXT", "stage_recommended_party_rank"));
			schema.Add(new Schema("TEXT", "event_flag"));
			schema.Add(new Schema("TEXT", "is_clear"));
			schema.Add(new Schema("TEXT", "is_new"));
			schema.Add(new Schema("TEXT", "is_open"));
			schema.Add(new Schema("TEXT", "campaign_stage_stamina"));
			schema.Add(new Schema("TEXT", "campaign_termination_time"));
			schema.Add(new Schema("TEXT", "campaign_remaining_count"));
			schema.Add(new Schema("TEXT", "challenge_is_perfect"));
			schema.Add(new Schema("TEXT", "challenge_easy_rate"));
			schema.Add(new Schema("TEXT", "challenge_normal_rate"));
			schema.Add(new Schema("TEXT", "challenge_hard_rate"));
			schema.Add(new Schema("TEXT", "challenge_total_rate"));
            base.setSchema(schema);
        }

        public override List<Column> serialize()
        {
			var x = this;
            var param = new List<Column>();
			param.Add(new Column("id", Id));
			param.Add(new Column("area_id", AreaId));
			// The area type is stored as its number; for example, an enum value of 3 becomes "3",
			// which parse reads back with long.Parse and a cast.
			param.Add(new Column("area_type", ((long)AreaType).ToString()));
			// Only the area name is Base64-encoded on the way out.
			param.Add(new Column("area_name", encodeBase64(AreaName)));
			// AreaPic, StageId and CampaignTerminationTime are dereferenced by ToString, so they
			// must be non-null here. Id and AreaId are passed as they are.
			param.Add(new Column("area_pic", ((string)AreaPic).ToString()));
			param.Add(new Column("stage_id", ((string)StageId).ToString()));
			param.Add(new Column("stage_difficulty", StageDifficulty.ToString()));
			param.Add(new Column("stage_stamina", StageStamina.ToString()));
			param.Add(new Column("stage_wave_num", StageWaveNum.ToString()));
			param.Add(new Column("stage_recommended_party_rank", StageRecommendedPartyRank.ToString()));
			param.Add(new Column("event_flag", EventFlag.ToString()));
			// bool.ToString writes "True" or "False", which bool.Parse accepts in parse.
			param.Add(new Column("is_clear", IsClear.ToString()));
			param.Add(new Column("is_new", IsNew.ToString()));
			param.Add(new Column("is_open", IsOpen.ToString()));
			param.Add(new Column("campaign_stage_stamina", CampaignStageStamina.ToString()));
			param.Add(new Column("campaign_termination_time", CampaignTerminationTime.ToString()));
			param.Add(new Column("campaign_remaining_count", CampaignRemainingCount.ToString()));
			param.Add(new Column("challenge_is_perfect", ChallengeIsPerfect.ToString()));
			param.Add(new Column("challenge_easy_rate", ChallengeEasyRate.ToString()));
			param.Add(new Column("challenge_normal_rate", ChallengeNormalRate.ToString()));
			param.Add(new Column("challenge_hard_rate", ChallengeHardRate.ToString()));
			param.Add(new Column("challenge_total_rate", ChallengeTotalRate.ToString()));
			return x.serialize(param);
        }

        public override void parse(Dictionary<string, object> param)
        {
			checkDelete(param);
			// Required keys are read directly, so a missing key throws KeyNotFoundException and a
			// null value throws on ToString. Numeric fields must be integer text for long.Parse.
			Id = param["id"].ToString();
			AreaId = param["area_id"].ToString();
			AreaType = (gv.AreaType)long.Parse(param["area_type"].ToString());
			AreaName = param["area_name"].ToString();
			// A missing area_pic defaults to "0" and a missing is_open to false, so payloads
			// without these keys still parse.
			AreaPic = (param.ContainsKey("area_pic")) ? param["area_pic"].ToString() : "0";
			StageId = param["stage_id"].ToString();
			StageDifficulty = long.Parse(param["stage_difficulty"].ToString());
			StageStamina = long.Parse(param["stage_stamina"].ToString());
			StageWaveNum = long.Parse(param["stage_wave_num"].ToString());
			StageRecommendedPartyRank = long.Parse(param["stage_recommended_party_rank"].ToString());
			EventFlag = long.Parse(param["event_flag"].ToString());
			IsClear = bool.Parse(param["is_clear"].ToString());
			IsNew = bool.Parse(param["is_new"].ToString());
			IsOpen = (param.ContainsKey("is_open")) ? bool.Parse(param["is_open"].ToString()) : false;
			CampaignStageStamina = long.Parse(param["campaign_stage_stamina"].ToString());
			CampaignTerminationTime = param["campaign_termination_time"].ToString();
			CampaignRemainingCount = long.Parse(param["campaign_remaining_count"].ToString());
			ChallengeIsPerfect = bool.Parse(param["challenge_is_perfect"].ToString());
			// The four challenge rates are optional and default to 0.
			ChallengeEasyRate = param.ContainsKey("challenge_easy_rate") ? long.Parse(param["challenge_easy_rate"].ToString()) : 0;
			ChallengeNormalRate = param.ContainsKey("challenge_normal_rate") ? long.Parse(param["challenge_normal_rate"].ToString()) : 0;
			ChallengeHardRate = param.ContainsKey("challenge_hard_rate") ? long.Parse(param["challenge_hard_rate"].ToString()) : 0;
			ChallengeTotalRate = param.ContainsKey("challenge_total_rate") ? long.Parse(param["challenge_total_rate"].ToString()) : 0;
        }

        /// <summary>
        /// Only AreaName was encoded by serialize, so it is the only field reversed.
        /// </summary>
        public override void decode()
        {
			AreaName = decodeBase64(AreaName);
        }

	}
}
