/*
 * Opens a read-only SQLite connection in the constructor, so Open does nothing; CreateCommand
 * wraps a command with empty text that ExecuteReader fills later.
 */
using System.Data.Common;

public class SqliteConnection 
{
	private SQLite.SQLiteConnection _conn;
	
	public SqliteConnection (string path)
	{
		_conn = new SQLite.SQLiteConnection (path, SQLite.SQLiteOpenFlags.ReadOnly, true);
	}

	public void Open ()
	{
		
	}

	public SqliteCommand CreateCommand ()
	{
		SqliteCommand cmd = new SqliteCommand ();
		cmd.SetCmd(_conn.CreateCommand(string.Empty));
		return cmd;
	}

	public void Close ()
	{
		_conn.Close ();
	}
}
