/*
 * One log entry built from server data, whose Message combines the name with a relative-time text;
 * the message is built in parse and built again in decode so that it shows the decoded name.
 */
using System;
using UnityLibs;
using System.Collections.Generic;

namespace Pluto.Model
{
	// ３．ブラボーログ
	// ・トップ時にブラボーログを取得する
	// ・最新１０件
	public class BravoLog : ModelBase
	{
		public BravoLog()
		{
		}

		public string Id { get; set; }
		public string Name { get; set; }
		public DateTime Time { get; set; }
		public string Message { get; set; }

		/// <summary>
		/// サーバから受け取った値をセットする.
		/// </summary>
		public override void parse(Dictionary<string, object> param)
		{
			Id = param["id"].ToString();
			Name = param["name"].ToString();
			Time = DateTime.Parse(param["time"].ToString());
			createMessage();
		}
		
		/// <summary>
		/// Base64エンコードされた情報をデコードする.
		/// </summary>
		public override void decode()
		{
			Name = ModelBase.decodeBase64(Name);
			createMessage();
		}

		protected void createMessage()
		{
			// The relative time is computed at the moment of the call, so Message is a snapshot
			// that does not update later.
			string ago = Localized.AgoFromNow(Time);
			Message = string.Format(Localized.Text("RD_36"), Name, ago);
		}
		
		public override string TableName {
			get {
				return "bravo_log";
			}
		}
		
	}
	
}
