/*
 * Common base for table models. It lazily builds the schema, puts delete_flag and update_date in
 * front of each subclass's schema and serialized columns, and rebuilds a model from a row by
 * reading the base fields, then calling parse, then decode. It also holds the Base64 helpers that
 * subclasses use for text fields.
 */
using System;
using System.Collections.Generic;
using UnityLibs;

namespace Pluto.Model
{
    /// モデルの規約クラス.
    public abstract class ModelBase : IModel
    {
        private List<Schema> schemas;
        private string updateDate;

        /// テーブル名.
        public abstract string TableName { get; }

        /// DBと対になるProperty#schema.
        /// @return List[Schema].
        public List<Schema> Schemas
        {
            get
            {
                // The first read calls the overriding setSchema, which passes its own columns down
                // to the base version that fills this list.
                if (schemas == null)
                {
                    setSchema(null);
                }

                return schemas;
            }
        }

        /// 削除フラグ.
        public bool DeleteFlag { get; set; }

        /// 更新日.
        public DateTime UpdateDate
        {
            // An unset date reads as the current time. The setter stores culture-formatted text
            // that DateTime.Parse reads back.
            get { return (updateDate != null) ? DateTime.Parse(updateDate) : DateTime.Now; }
            set { updateDate = value.ToString(); }
        }

        #region implements

        /// DBに対するSchemaのセッターです.
		/// @param param 基本Schemaを引き回す引数.
		protected virtual void setSchema(List<Schema> param)
        {
            schemas = new List<Schema>();

            schemas.Add(new Schema("INTEGER", "delete_flag"));
            schemas.Add(new Schema("TEXT", "update_date"));

            // AddRange throws on a null param, so overrides pass their own list. The result is
            // delete_flag, update_date, then the subclass columns in their given order.
            schemas.AddRange(param);
        }

        /// EntityをDictionaryに変換します.
        /// @return   Table => Column構造.
        public virtual List<Column> serialize() { return serialize(new List<Column>()); }

        /// DictionaryをEntityの値に変換します.
        /// @param data Dictionary<string, object>.
        public abstract void parse(Dictionary<string, object> param);

        /// string型変換.
        public abstract void decode();

        /// 値をColumn構造に変換します.
		/// @param param Tableの固有値.
		protected virtual List<Column> serialize(List<Column> param)
        {
            List<Column> serialize = new List<Column>();

            serialize.Add(new Column("delete_flag", DeleteFlag ? 1 : 0));
            serialize.Add(new Column("update_date", UpdateDate.ToString()));

            serialize.AddRange(param);

            return serialize;
		}

        /// DB定義の配列でDictionaryを一括変換します.
        /// @param data 変換対象.
        public virtual void deserialize(Dictionary<string, object> param)
        {
            // delete_flag must be a boxed int, because unboxing a boxed long throws
            // InvalidCastException.
            DeleteFlag = (int)param["delete_flag"] == 1;
            updateDate = (string)param["update_date"];

            parse(param);

            // decode runs after parse because it rewrites the encoded text that parse has just
            // stored.
            decode();
        }

		#endregion

		#region helper

		/// <summary>
		/// PHP : delete_flagを取得.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public void checkDelete(Dictionary<string, object> param)
		{
			if (param.ContainsKey("deleted"))
			{
				// "1" sets DeleteFlag and any other number clears it. Without a "deleted" key the
				// flag keeps its value.
				DeleteFlag = (long.Parse(param["deleted"].ToString()) == 1);
			}
		}

        public static string encodeBase64(string input)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(input);
            string encodeStr = System.Convert.ToBase64String(bytes);
            return encodeStr;
        }

        public static string decodeBase64(string input)
        {
            // "0" is returned as-is because it is not valid Base64 and FromBase64String would
            // throw FormatException.
            if (input == "0")
                return "0";

            byte[] bytes = System.Convert.FromBase64String(input);
            string decodeStr = System.Text.Encoding.UTF8.GetString(bytes);
            return decodeStr;
        }

		#endregion
	}
}
