/*
 * Checks the SqliteConnection, SqliteCommand and SqliteDataReader wrappers against a temporary
 * database built with the library's SQLiteConnection. Rows come back in query order, an empty
 * table reads nothing, and a write or a bad query raises SQLiteException by the first Read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SQLite;
using Xunit;

namespace Cyrivan.Tests
{
	public class SqliteTests
	{
		private static string MakeDatabase()
		{
			// A new GUID-named file per call, so each use starts from the same three rows.
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
			using (SQLiteConnection db = new SQLiteConnection(path))
			{
				db.Execute("CREATE TABLE item (name TEXT, level INTEGER)");
				db.Execute("CREATE TABLE empty (name TEXT)");
				db.Execute("INSERT INTO item (name, level) VALUES (?, ?)", "sword", 3);
				db.Execute("INSERT INTO item (name, level) VALUES (?, ?)", "shield", 1);
				db.Execute("INSERT INTO item (name, level) VALUES (?, ?)", "bow", 2);
			}
			return path;
		}

		private static SqliteDataReader Query(string path, string sql)
		{
			SqliteConnection connection = new SqliteConnection(path);
			connection.Open();
			SqliteCommand command = connection.CreateCommand();
			command.CommandText = sql;
			return command.ExecuteReader(command.CommandText);
		}

		[Fact]
		public void ReaderGivesEachRowInOrder()
		{
			SqliteDataReader reader = Query(MakeDatabase(), "SELECT name, level FROM item ORDER BY level");
			List<string> rows = new List<string>();
			while (reader.Read())
				rows.Add(reader.GetString(reader.GetOrdinal("name")) + reader.GetInt32(reader.GetOrdinal("level")));
			Assert.Equal(new[] { "shield1", "bow2", "sword3" }, rows);

			// The query may also be given to ExecuteReader alone.
			reader = new SqliteConnection(MakeDatabase()).CreateCommand().ExecuteReader("SELECT name FROM item WHERE level = 2");
			Assert.True(reader.Read());
			Assert.Equal("bow", reader.GetString(0));
		}

		[Fact]
		public void EmptyResultReadOnlyAndBadQuery()
		{
			string path = MakeDatabase();
			Assert.False(Query(path, "SELECT name FROM empty").Read());
			// The wrapper's connection is read-only, so DELETE fails with Result.ReadOnly, and the
			// count afterwards shows all three rows still there.
			SQLiteException refused = Assert.Throws<SQLiteException>(() => Query(path, "DELETE FROM item").Read());
			Assert.Equal(SQLite3.Result.ReadOnly, refused.Result);
			Assert.Throws<SQLiteException>(() => Query(path, "SELECT nothing FROM nowhere").Read());
			Assert.Equal(3, new SQLiteConnection(path).ExecuteScalar<int>("SELECT COUNT(*) FROM item"));
		}
	}
}
