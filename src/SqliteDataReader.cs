using System;
using System.Reflection;
using SQLite;

/// <summary>
/// Reads the rows of a command's CommandText, stepping the statement on the command's own
/// connection.
/// </summary>
public class SqliteDataReader
{
	// SQLite-net keeps the command's connection private and has no public row-by-row call.
	private static readonly FieldInfo sConnectionField = typeof(SQLiteCommand).GetField("_conn", BindingFlags.NonPublic | BindingFlags.Instance);

	private SQLiteCommand _command;
	private SQLitePCL.sqlite3 _handle;
	private SQLitePCL.sqlite3_stmt _statement;

	public void SetCmd(SQLiteCommand cmd)
	{
		_command = cmd;
		_handle = ((SQLiteConnection)sConnectionField.GetValue(cmd)).Handle;
	}

	/// <summary>
	/// Moves to the next row. After the last it returns false and finalizes the statement.
	/// </summary>
	public bool Read()
	{
		if (_statement == null)
			_statement = SQLite3.Prepare2(_handle, _command.CommandText);
		SQLite3.Result result = SQLite3.Step(_statement);
		if (result == SQLite3.Result.Row)
			return true;
		SQLite3.Finalize(_statement);
		_statement = null;
		if (result != SQLite3.Result.Done)
			throw SQLiteException.New(result, SQLite3.GetErrmsg(_handle));
		return false;
	}

	public int GetOrdinal(string name)
	{
		for (int i = 0; i < SQLite3.ColumnCount(_statement); i++)
		{
			if (SQLite3.ColumnName16(_statement, i) == name)
				return i;
		}
		throw new IndexOutOfRangeException(name);
	}

	public string GetString(int i)
	{
		return SQLite3.ColumnText16(_statement, i);
	}

	public int GetInt32(int i)
	{
		return SQLite3.ColumnInt(_statement, i);
	}
}
