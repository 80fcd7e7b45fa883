/*
 * Stores one named time string per row of update_time, keyed by name. parse casts values straight
 * to string, so a non-string entry throws InvalidCastException and a null entry yields null.
 * decode has nothing to reverse because serialize encodes nothing.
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
    public class UpdateTime : ModelBase
    {
        public UpdateTime() : base()
        {
        }

		public override string TableName { get { return "update_time"; } }
		public string Name { get; set; }
		public string Time { get; set; }

        protected override void setSchema(List<Schema> param)
        {
            List<Schema> schema = new List<Schema>();
			schema.Add(new Schema("TEXT", "name", Schema.Attribute.PRIMARY_KEY));
			schema.Add(new Schema("TEXT", "time"));
            base.setSchema(schema);
        }

        public override List<Column> serialize()
        {
			var x = this;
            var param = new List<Column>();
			param.Add(new Column("name", Name));
			param.Add(new Column("time", Time));
			return x.serialize(param);
        }

        public override void parse(Dictionary<string, object> param)
        {
			Name = (string)param["name"];
			Time = (string)param["time"];
        }

        public override void decode()
        {
        }

	}
}
