/*
 * Gives lazy single access to one SQLite file under persistentDataPath, rebuilt if that path
 * changes. Each operation opens its own unpooled connection and disposes it. Table and column
 * names are concatenated into the SQL, while values are bound as parameters. Select takes the
 * table name from a new T and returns nothing if the table is missing. It turns each row into a
 * name-to-value dictionary for the model's deserialize. Callbacks run synchronously, before the
 * method returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using UnityEngine;

namespace UnityLibs
{
	/// <summary>
	/// 端末のSQLiteデータベース (Application.persistentDataPath の中)
	/// </summary>
	public class Database
	{
		public const string FileName = "pluto.db";

		private static Database _instance;

		public static Database Instance
		{
			get {
				// A changed persistentDataPath gives a fresh instance pointing at the new file.
				if( _instance == null || _instance.Path != DataPath) {
					_instance = new Database( DataPath);
				}
				return( _instance);
			}
		}

		private static string DataPath
		{
			get { return( System.IO.Path.Combine( Application.persistentDataPath, FileName)); }
		}

		private Database( string path) {
			this.Path = path;
		}

		public string Path{ get; private set; }

		private SqliteConnection Open()
		{
			Directory.CreateDirectory( System.IO.Path.GetDirectoryName( this.Path));
			// With pooling off, disposing the connection releases the file.
			var connection = new SqliteConnection( "Data Source=" + this.Path + ";Pooling=False");
			connection.Open();
			return( connection);
		}

		/// <summary>
		/// テーブルがあるか
		/// </summary>
		public bool exists( string table)
		{
			using( var connection = Open())
			using( var command = connection.CreateCommand()) {
				command.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = @name";
				command.Parameters.AddWithValue( "@name", table);
				// count(*) comes back as a long, hence the cast.
				return( (long)command.ExecuteScalar() > 0);
			}
		}

		/// <summary>
		/// テーブルの作成
		/// </summary>
		public void create( string table, Schema[] schemas)
		{
			Execute( "CREATE TABLE " + table + " (" + string.Join( ", ", schemas.Select( s => s.CreateSql)) + ")");
		}

		/// <summary>
		/// テーブルの削除
		/// </summary>
		public void drop( string table)
		{
			Execute( "DROP TABLE " + table);
		}

		/// <summary>
		/// 行の追加、同じ主キーの行があれば置き換え (書き終えたら callback)
		/// </summary>
		public void replace( string table, Column[] columns, Action callback = null)
		{
			using( var connection = Open())
			using( var command = connection.CreateCommand()) {
				var names = columns.Select( c => c.Name);
				// Three columns give "(a, b, c) VALUES (@v0, @v1, @v2)".
				var parameters = columns.Select( ( c, i) => "@v" + i).ToArray();
				// A row with the same primary key is deleted and a new row is inserted. Columns
				// not given take their default or NULL.
				command.CommandText = "INSERT OR REPLACE INTO " + table + " (" + string.Join( ", ", names) + ") VALUES (" + string.Join( ", ", parameters) + ")";
				for( int i = 0; i < columns.Length; ++i) {
					command.Parameters.AddWithValue( parameters[i], Bind( columns[i].Value));
				}
				command.ExecuteNonQuery();
			}
			// The callback runs after the connection is disposed, and does not run if the write
			// throws.
			if( callback != null) {
				callback();
			}
		}

		/// <summary>
		/// 条件に合う最初の行 (なければ null) を返す
		/// </summary>
		public void get<T>( Action<T> callback, params Column[] conditions) where T : IModel, new()
		{
			// Gives default(T), which is null for class models, when no row matches or the table
			// is missing.
			callback( Select<T>( conditions).FirstOrDefault());
		}

		/// <summary>
		/// 条件に合うすべての行を返す
		/// </summary>
		public void getList<T>( Action<List<T>> callback, params Column[] conditions) where T : IModel, new()
		{
			callback( Select<T>( conditions));
		}

		private List<T> Select<T>( Column[] conditions) where T : IModel, new()
		{
			var results = new List<T>();
			// A throwaway T is created only to read its TableName.
			string table = new T().TableName;
			if( !exists( table)) {
				return( results);
			}
			using( var connection = Open())
			using( var command = connection.CreateCommand()) {
				command.CommandText = "SELECT * FROM " + table;
				if( conditions != null && conditions.Length > 0) {
					command.CommandText += " WHERE " + string.Concat( conditions.Select( ( c, i) => c.WhereSql( "@w" + i)));
					for( int i = 0; i < conditions.Length; ++i) {
						command.Parameters.AddWithValue( "@w" + i, Bind( conditions[i].Value));
					}
				}
				using( var reader = command.ExecuteReader()) {
					while( reader.Read()) {
						var row = new Dictionary<string, object>();
						for( int i = 0; i < reader.FieldCount; ++i) {
							// Column names become dictionary keys, and each value passes through
							// Read.
							row[reader.GetName( i)] = Read( reader.GetValue( i));
						}
						T model = new T();
						model.deserialize( row);
						results.Add( model);
					}
				}
			}
			return( results);
		}

		private void Execute( string sql)
		{
			using( var connection = Open())
			using( var command = connection.CreateCommand()) {
				command.CommandText = sql;
				command.ExecuteNonQuery();
			}
		}

		private static object Bind( object value)
		{
			if( value == null) {
				return( DBNull.Value);
			}
			// Enums are stored as their numeric value.
			if( value is Enum) {
				return( Convert.ToInt64( value));
			}
			return( value);
		}

		/// <summary>
		/// INTEGER は int (範囲外は long)、NULL は null で返す
		/// </summary>
		private static object Read( object value)
		{
			if( value is DBNull) {
				return( null);
			}
			// An INTEGER of 5 comes back as int 5, while 3000000000 stays a long. Text, real and
			// blob values pass through unchanged.
			if( value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue) {
				return( (int)(long)value);
			}
			return( value);
		}
	}
}
