/*
 * Maps one message to the message_box table. setSchema lists its eight TEXT columns, and serialize
 * turns the properties into columns with Name and Message Base64-encoded. parse and decode rebuild
 * the properties from a row dictionary. ModelBase.deserialize runs parse and then decode, while
 * ModelUtils.Deserialize runs parse alone, so there Name and Message keep their form from the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using UnityLibs;

namespace Pluto.Model
{
    /// メッセージBOX
    public class MessageBox : ModelBase
    {
        /// <summary>
        /// This parameterless constructor lets ModelUtils.Deserialize create MessageBox through its
        /// new() constraint.
        /// </summary>
        public MessageBox()
        {}

        /// Entityマッピングテーブル名
        public override string TableName
        { get { return "message_box"; } }

        /// メッセージ番号
        public string MessageId { get; set; }
       
        /// 送信者ID
        public string SenderId { get; set; }

        /// メッセージヘッダー
        public string Name { get; set; }

        /// プレートアイコン
        public string IconModel { get; set; }

        /// メッセージ
        public string Message { get; set; }

        /// 開封フラグ
        public bool IsOpen { get; set; }

        /// 新着フラグ
        public bool IsNew { get; set; }

        /// 送信日
        public string Date { get; set; }

		/// <summary>
		/// DB初期化
		/// </summary>
		/// <param name="param">Parameter.</param>
		protected override void setSchema(List<Schema> param)
		{
            List<Schema> sc = new List<Schema>();

            // message_id is the only key column. is_open and is_new are TEXT too, holding the
            // "True"/"False" text that serialize writes.
            sc.Add(new Schema("TEXT", "message_id", Schema.Attribute.PRIMARY_KEY));
            sc.Add(new Schema("TEXT", "sender_id"));
            sc.Add(new Schema("TEXT", "name"));
            sc.Add(new Schema("TEXT", "icon_model"));
            sc.Add(new Schema("TEXT", "message"));
            sc.Add(new Schema("TEXT", "is_open"));
            sc.Add(new Schema("TEXT", "is_new"));
            sc.Add(new Schema("TEXT", "date"));

			// Make base.
			base.setSchema(sc);
		}

        /// EntityをDictionaryに変換します.
        /// @return   Table => Column構造.
        public override List<Column> serialize()
        {
			// sl is this. The call below reaches the protected serialize(List) overload, which
			// puts delete_flag and update_date ahead of these columns.
			MessageBox sl = this;

            // Create column.
            List<Column> columns = new List<Column>();

            // Set column.
            columns.Add(new Column("message_id", MessageId.ToString()));
            columns.Add(new Column("sender_id", SenderId.ToString()));
            // Only Name and Message are Base64-encoded, e.g. "Hi" becomes "SGk=". Each string
            // property must be non-null here, since it is read through ToString.
            columns.Add(new Column("name", encodeBase64(Name.ToString())));
            columns.Add(new Column("icon_model", IconModel.ToString()));
            columns.Add(new Column("message", encodeBase64(Message.ToString())));
            columns.Add(new Column("is_open", IsOpen.ToString()));
            columns.Add(new Column("is_new", IsNew.ToString()));
            columns.Add(new Column("date", Date.ToString()));

            // Return result.
            return sl.serialize(columns);
        }

        /// Dictionaryの結果を自動串刺しします。
        /// @param data Dictionary<string, object>.
		public override void parse(Dictionary<string, object> param)
		{
            // Check delete
            checkDelete(param);

            // Parse all.
            MessageId = param["message_id"].ToString();
            SenderId = param["sender_id"].ToString();
            Name = param["name"].ToString();
            IconModel = param["icon_model"].ToString();
            Message = param["message"].ToString();
            // bool.Parse accepts "True" or "false" in any case but throws FormatException on "1".
            // A missing key throws KeyNotFoundException.
            IsOpen = bool.Parse(param["is_open"].ToString());
            IsNew = bool.Parse(param["is_new"].ToString());
            Date = param["date"].ToString();
        }

        public override void decode()
        {
            // This reverses the encoding done in serialize. "0" passes through unchanged, and any
            // other value must be valid Base64.
            Name = decodeBase64(Name);
            Message = decodeBase64(Message);
        }
    }
}
