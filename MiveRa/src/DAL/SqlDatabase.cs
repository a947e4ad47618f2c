/*
 * Wraps one SQL Server connection behind IDatabase. Connect opens the connection, and the command,
 * transaction and parameter methods all work on that stored connection, so Connect must come first
 * and Disconnect ends its use. The parameter helpers cast the command to SqlCommand before adding
 * a typed parameter, so they expect commands made by CreateSpCommand or CreateTxtCommand. Static
 * helpers build and take apart connection strings. CreateDatabase issues its statements on the
 * same connection and leaves it switched to the new database.
 */
namespace MiveRa.DAL {
	using System;
	using System.Data;
	using System.Data.SqlClient;

	public class SqlDatabase : IDatabase {
		SqlConnection _cnn = null;

		public SqlDatabase() {
		}

		public void Connect(string strConnectionString) {
			_cnn = new SqlConnection(strConnectionString);
			_cnn.Open();
		}

		public void Connect(string strServerName, string strLogin, string strPwd, string strDatabase) {
			// FormatCnnString takes the database before the login, so the arguments are reordered
			// here.
			_cnn = new SqlConnection(FormatCnnString(strServerName, strDatabase, strLogin, strPwd));
			_cnn.Open();
		}

		/// <summary>
		/// Each part is found with Parse, and a key that is absent gives an empty string.
		/// </summary>
		public static void ParseCnnString(string cnn, out string server, out string database, out string loginId, out string pwd) {
			server = Parse(cnn, "Data Source");
			database = Parse(cnn, "Initial Catalog");
			loginId = Parse(cnn, "User");
			pwd = Parse(cnn, "Password");
		}

		// parse a connection string to get the value for a key

		public static string Parse(string str, string key) {
			string result = string.Empty;
			// Matches the first case-insensitive occurrence of the key anywhere in the string.
			int index = str.IndexOf(key, StringComparison.CurrentCultureIgnoreCase);
			if (index == -1) {
				return result;
			}
			// When no semicolon follows the key, the segment runs to the end of the string.
			int endIndex = str.IndexOf(";", index, StringComparison.CurrentCultureIgnoreCase);
			if (endIndex == -1) {
				endIndex = str.Length - 1;
			}

			// For Data Source=srv;Initial Catalog=db with key Initial Catalog, index is 16,
			// endIndex is 33, the segment is Initial Catalog=db and the result is db. For key Data
			// Source the segment is Data Source=srv;, and its semicolon becomes a trailing space
			// that Trim removes, giving srv.
			string cnn = str.Substring(index, endIndex - index + 1);
			cnn = cnn.Replace(';', ' ');
			cnn = cnn.Trim();
			index = cnn.IndexOf('=');
			result = cnn.Substring(index + 1, cnn.Length - index - 1);
			// Any further equals signs inside the value turn into spaces.
			result = result.Replace('=', ' ');
			result = result.Trim();
			return result;
		}

		public static string FormatCnnString(string serverName, string databaseName, string loginId, string pwd) {
			string cnnString;
			// A blank or whitespace-only login selects Windows authentication through
			// Trusted_Connection instead of a user and password.
			if (loginId.Trim().Length > 0) {
				cnnString = string.Format("Initial Catalog={1};Data Source={0};User={2};Password={3}",
					serverName, databaseName, loginId, pwd);
			} else {
				cnnString = string.Format("Initial Catalog={1};Data Source={0};Trusted_Connection=Yes",
					serverName, databaseName);
			}
			return cnnString;
		}

		public void Disconnect() {
			_cnn.Close();
		}

		public IDbTransaction BeginTransaction() {
			// SqlClient requires every command run while this transaction is open to have its
			// Transaction property set to it.
			return _cnn.BeginTransaction();
		}

		public void CommitTransaction(IDbTransaction tran) {
			tran.Commit();
		}

		public void Rollback(IDbTransaction tran) {
			tran.Rollback();
		}

		public IDbCommand CreateSpCommand(string strSql) {
			SqlCommand cmd = _cnn.CreateCommand();
			cmd.CommandText = strSql;
			cmd.CommandType = CommandType.StoredProcedure;
			return cmd;
		}

		public IDbCommand CreateTxtCommand(string strSql) {
			SqlCommand cmd = _cnn.CreateCommand();
			cmd.CommandText = strSql;
			cmd.CommandType = CommandType.Text;
			return cmd;
		}

		public IDbConnection Connection {
			get {
				return _cnn;
			}
		}

		public void AddBoolParam(IDbCommand cmd, string ParamName, bool ParamValue) {
			SqlCommand sqlCmd = (SqlCommand)cmd;
			SqlParameter sqlParam = sqlCmd.Parameters.Add(ParamName, SqlDbType.Bit);
			sqlParam.Value = ParamValue;
		}

		public void AddInt64Param(IDbCommand cmd, string ParamName, long ParamValue) {
			SqlCommand sqlCmd = (SqlCommand)cmd;
			SqlParameter sqlParam = sqlCmd.Parameters.Add(ParamName, SqlDbType.BigInt);
			sqlParam.Value = ParamValue;
		}

		public void AddInt32Param(IDbCommand cmd, string ParamName, int ParamValue) {
			SqlCommand sqlCmd = (SqlCommand)cmd;
			SqlParameter sqlParam = sqlCmd.Parameters.Add(ParamName, SqlDbType.Int);
			sqlParam.Value = ParamValue;
		}

		public void AddInt16Param(IDbCommand cmd, string ParamName, short ParamValue) {
			SqlCommand sqlCmd = (SqlCommand)cmd;
			SqlParameter sqlParam = sqlCmd.Parameters.Add(ParamName, SqlDbType.SmallInt);
			sqlParam.Value = ParamValue;
		}

		public void AddStringParam(IDbCommand cmd, string ParamName, string ParamValue) {
			// we have to explicitly set the size of the SqlParameter
			if (ParamValue.Length > 512) {
				this.AddStringParam(cmd, ParamName, ParamValue, ParamValue.Length);
			} else {
				this.AddStringParam(cmd, ParamName, ParamValue, 512);
			}
		}

		public void AddStringParam(IDbCommand cmd, string ParamName, string ParamValue, int nSize) {
			SqlCommand sqlCmd = (SqlCommand)cmd;
			SqlParameter sqlParam = sqlCmd.Parameters.Add(ParamName, SqlDbType.NVarChar, nSize);
			sqlParam.Value = ParamValue;
		}

		public void AddBigStringParam(IDbCommand cmd, string ParamName, string ParamValue) {
			SqlCommand sqlCmd = (SqlCommand)cmd;
			SqlParameter sqlParam = sqlCmd.Parameters.Add(ParamName, SqlDbType.NText);
			sqlParam.Value = ParamValue;
		}

		public void AddDateTimeParam(IDbCommand cmd, string ParamName, System.DateTime ParamValue) {
			SqlCommand sqlCmd = (SqlCommand)cmd;
			SqlParameter sqlParam = sqlCmd.Parameters.Add(ParamName, SqlDbType.DateTime);
			sqlParam.Value = ParamValue;
		}

		public void AddByteArrayParam(IDbCommand cmd, string ParamName, byte[] ParamValue) {
			SqlCommand sqlCmd = (SqlCommand)cmd;
			SqlParameter sqlParam = sqlCmd.Parameters.Add(ParamName, SqlDbType.Image);
			sqlParam.Value = ParamValue;
		}

		/// <summary>
		/// Only adds an output slot with no value. The value is read from the parameter after the
		/// command runs.
		/// </summary>
		public void AddInt64OutParam(IDbCommand cmd, string ParamName) {
			SqlCommand sqlCmd = (SqlCommand)cmd;
			SqlParameter sqlParam = sqlCmd.Parameters.Add(ParamName, SqlDbType.BigInt);
			sqlParam.Direction = ParameterDirection.Output;
		}

		// create database option.

		public void CreateDatabase(string strDbName, string strDbFilePath,
			string strLogLogicalName, string strLogFilePath) {
			// Starts from master, then creates the database and switches the connection into it,
			// so later commands on this connection run there.
			string sql = string.Format("USE master");
			IDbCommand cmd = this.CreateTxtCommand(sql);
			cmd.ExecuteNonQuery();

			// Names go inside brackets and paths inside quotes, escaped by doubling ] or '
			// respectively. The database name also serves as the data file's logical name.
			sql = string.Format("CREATE DATABASE [{0}] ON " +
				"(NAME=[{4}], FILENAME = '{1}', SIZE = 10, FILEGROWTH = 10 ) LOG ON " +
				"( NAME = '{2}', FILENAME = '{3}', SIZE = 5MB, FILEGROWTH = 5MB )",
				EscapeName(strDbName), EscapeLiteral(strDbFilePath), EscapeLiteral(strLogLogicalName),
				EscapeLiteral(strLogFilePath), EscapeName(strDbName));
			cmd = this.CreateTxtCommand(sql);
			cmd.ExecuteNonQuery();

			sql = string.Format("USE [{0}]", EscapeName(strDbName));
			cmd = this.CreateTxtCommand(sql);
			cmd.ExecuteNonQuery();
		}

		// create database with default db file path and log file path.

		public void CreateDatabase(string strDbName) {
			string sql = string.Format("USE master");
			IDbCommand cmd = this.CreateTxtCommand(sql);
			cmd.ExecuteNonQuery();

			sql = string.Format("CREATE DATABASE [{0}]", EscapeName(strDbName));
			cmd = this.CreateTxtCommand(sql);
			cmd.ExecuteNonQuery();

			sql = string.Format("USE [{0}]", EscapeName(strDbName));
			cmd = this.CreateTxtCommand(sql);
			cmd.ExecuteNonQuery();
		}

		public long GetInt64(IDataReader dr, int i) {
			return dr.GetInt64(i);
		}

		/// <summary>
		/// Doubles closing brackets so that a name stays one identifier inside [ ]. Null passes
		/// through unchanged.
		/// </summary>
		static string EscapeName(string name) {
			return name == null ? name : name.Replace("]", "]]");
		}

		static string EscapeLiteral(string value) {
			return value == null ? value : value.Replace("'", "''");
		}

	} // end of class
} // end of namespace
