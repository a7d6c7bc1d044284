/*
 * Wraps a SQLite.SQLiteCommand handed in by SetCmd, which must come before CommandText or
 * ExecuteReader since both use it. ExecuteReader sets the query text and passes the command to a
 * new reader.
 */
using System.Data.Common;

public class SqliteCommand 
{
	private SQLite.SQLiteCommand _command;

	public SqliteCommand ()
	{

	}

	public string CommandText 
	{
		set
		{
			_command.CommandText = value;
		}

		get
		{
			return _command.CommandText;
		}
	}

	public void SetCmd(SQLite.SQLiteCommand cmd)
	{
		_command = cmd;
	}
	
	public SqliteDataReader ExecuteReader (string quary)
	{
		SqliteDataReader reader = new SqliteDataReader ();
		CommandText = quary;
		reader.SetCmd(_command);
		return reader;
	}
		
	public void Dispose ()
	{
	}
}
