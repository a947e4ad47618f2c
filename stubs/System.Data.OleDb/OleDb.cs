// Stand-in for the Jet 4.0 engine's OLE DB provider (see README): the .mdb is an SQLite file run through Mono.Data.Sqlite.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

[assembly: InternalsVisibleTo("ADOX")]

namespace System.Data.OleDb
{
    public enum OleDbType { BigInt = 20, Boolean = 11, Date = 7, Integer = 3, LongVarBinary = 205, LongVarWChar = 203, SmallInt = 2, VarWChar = 202 }

    public sealed class OleDbConnection : DbConnection
    {
        static readonly Type SqliteConnection = Type.GetType("Mono.Data.Sqlite.SqliteConnection, Mono.Data.Sqlite, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756", true);
        internal DbConnection Inner;
        internal OleDbTransaction Pending;

        public OleDbConnection(string connectionString) { ConnectionString = connectionString; }
        public override string ConnectionString { get; set; }
        public override string Database => "";
        public override string DataSource => (string)new DbConnectionStringBuilder { ConnectionString = ConnectionString }["Data Source"];
        /// <summary>
        /// ServerVersion is a fixed value and can be read even on a closed connection, unlike
        /// OleDbConnection, which reports the provider's version and throws when closed.
        /// </summary>
        public override string ServerVersion => "04.00.0000";
        public override ConnectionState State => Inner == null ? ConnectionState.Closed : ConnectionState.Open;
        /// <summary>
        /// ChangeDatabase does nothing in this stub, unlike OleDbConnection, which switches the
        /// connection's current database.
        /// </summary>
        public override void ChangeDatabase(string databaseName) { }

        /// <summary>Opens the SQLite file (creating it only when asked) and the table that keeps the saved queries.</summary>
        internal static DbConnection OpenFile(string file, bool create)
        {
            if (!create && !File.Exists(file))
                throw new FileNotFoundException("Could not find file '" + Path.GetFullPath(file) + "'.", file);
            var c = (DbConnection)Activator.CreateInstance(SqliteConnection, new DbConnectionStringBuilder { ["Data Source"] = file }.ConnectionString);
            c.Open();
            using (var cmd = c.CreateCommand())
            {
                cmd.CommandText = "CREATE TABLE IF NOT EXISTS " + JetSql.Procedures + " (Name TEXT PRIMARY KEY COLLATE NOCASE, Params TEXT, Body TEXT)";
                cmd.ExecuteNonQuery();
                // Jet enforces the relations (FOREIGN KEY ... ON DELETE CASCADE) of the tables.
                cmd.CommandText = "PRAGMA foreign_keys = ON";
                cmd.ExecuteNonQuery();
            }
            return c;
        }

        public override void Open() { if (Inner == null) Inner = OpenFile(DataSource, false); }
        public override void Close() { if (Inner != null) Inner.Close(); Inner = null; Pending = null; }
        protected override void Dispose(bool disposing) { if (disposing) Close(); base.Dispose(disposing); }
        public new OleDbCommand CreateCommand() => new OleDbCommand { Connection = this };
        protected override DbCommand CreateDbCommand() => CreateCommand();
        /// <summary>
        /// The isolation level is ignored here. A second BeginTransaction while one is pending
        /// replaces Pending, whereas OleDbConnection throws because it does not support parallel
        /// transactions.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel il) => Pending = new OleDbTransaction(this, Inner.BeginTransaction());
    }

    public sealed class OleDbTransaction : DbTransaction
    {
        readonly OleDbConnection _cnn;
        internal readonly DbTransaction Inner;
        internal OleDbTransaction(OleDbConnection cnn, DbTransaction inner) { _cnn = cnn; Inner = inner; }
        protected override DbConnection DbConnection => _cnn.Pending == this ? _cnn : null;
        public override IsolationLevel IsolationLevel => Inner.IsolationLevel;
        public override void Commit() { Inner.Commit(); _cnn.Pending = null; }
        public override void Rollback() { Inner.Rollback(); _cnn.Pending = null; }
        protected override void Dispose(bool disposing) { if (disposing && _cnn.Pending == this) Rollback(); base.Dispose(disposing); }
    }

    public sealed class OleDbCommand : DbCommand
    {
        static readonly Regex ProcDdl = new Regex(@"^\s*CREATE\s+PROC(?:EDURE)?\s+(\[[^\]]+\]|[\w@]+)(.*?);?\s*$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        readonly OleDbParameterCollection _params = new OleDbParameterCollection();
        public override string CommandText { get; set; }
        /// <summary>
        /// CommandTimeout defaults to 0 and is never passed on to the SQLite command, unlike
        /// OleDbCommand, which defaults to 30 seconds.
        /// </summary>
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new OleDbConnection Connection { get; set; }
        protected override DbConnection DbConnection { get => Connection; set => Connection = (OleDbConnection)value; }
        public new OleDbParameterCollection Parameters => _params;
        protected override DbParameterCollection DbParameterCollection => _params;
        public new OleDbTransaction Transaction { get; set; }
        protected override DbTransaction DbTransaction { get => Transaction; set => Transaction = (OleDbTransaction)value; }
        /// <summary>
        /// Cancel and Prepare do nothing in this stub, whereas OleDbCommand tries to cancel a
        /// running command and prepares the statement at the provider.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => new OleDbParameter();

        public override int ExecuteNonQuery()
        {
            Match m = CommandType == CommandType.Text ? ProcDdl.Match(CommandText) : Match.Empty;
            if (m.Success)
                return SaveProcedure(m.Groups[1].Value.Trim('[', ']'), m.Groups[2].Value);
            // Rows affected for INSERT, UPDATE and DELETE; -1 for any other statement.
            using (DbCommand c = Build())
            {
                int n = c.ExecuteNonQuery();
                return Regex.IsMatch(c.CommandText, @"^\s*(INSERT|UPDATE|DELETE)\b", RegexOptions.IgnoreCase) ? n : -1;
            }
        }

        public override object ExecuteScalar()
        {
            using (DbDataReader r = ExecuteReader())
                return r.Read() ? r.GetValue(0) : null;
        }

        /// <summary>Reads every row at once, with Jet's types: integers come back as 32-bit (Long), the rest as SQLite's reader types them from the declared column type.</summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // The CommandBehavior argument is ignored, and every row is fetched before the first
            // Read. OleDbCommand instead honours the behavior and reads rows from the provider as
            // they are asked for.
            var t = new DataTable();
            using (DbCommand c = Build())
            using (DbDataReader r = c.ExecuteReader())
            {
                for (int i = 0; i < r.FieldCount; i++)
                {
                    string name = r.GetName(i), unique = name;
                    // A repeated column name gets a number appended, so a second ID column reads
                    // back as ID1, while the OleDb reader returns the same name for both.
                    for (int k = 1; t.Columns.Contains(unique); k++) unique = name + k;
                    t.Columns.Add(unique, typeof(object));
                }
                var row = new object[r.FieldCount];
                while (r.Read())
                {
                    for (int i = 0; i < row.Length; i++)
                    {
                        object v = r.GetValue(i);
                        // The checked cast throws OverflowException for an integer outside the
                        // Int32 range, where the SQLite value would otherwise be returned as a
                        // long.
                        row[i] = v is long l ? checked((int)l) : v;
                    }
                    t.Rows.Add(row);
                }
            }
            return t.CreateDataReader();
        }

        /// <summary>A command on the SQLite connection, in this command's transaction (which, as in ADO.NET, a pending one requires).</summary>
        DbCommand Inner(string sql)
        {
            OleDbConnection cnn = Connection;
            if (cnn == null || cnn.Inner == null)
                throw new InvalidOperationException("The command requires an open and available Connection.");
            OleDbTransaction tx = Transaction != null && cnn.Pending == Transaction ? Transaction : null;
            if (cnn.Pending != null && tx == null)
                throw new InvalidOperationException("Execute requires the command to have a transaction when the connection assigned to the command is in a pending local transaction.  The Transaction property of the command has not been initialized.");
            DbCommand c = cnn.Inner.CreateCommand();
            c.Transaction = tx?.Inner;
            c.CommandText = sql;
            return c;
        }

        static void Bind(DbCommand c, string name, object value)
        {
            DbParameter p = c.CreateParameter();
            p.ParameterName = name;
            p.Value = value;
            c.Parameters.Add(p);
        }

        /// <summary>Translates the text, or the saved query named by a StoredProcedure command, and binds the parameters by position.</summary>
        DbCommand Build()
        {
            var names = new List<string>();
            string sql = CommandText;
            DbCommand c = Inner("SELECT Params, Body FROM " + JetSql.Procedures + " WHERE Name = @n");
            if (CommandType == CommandType.StoredProcedure)
            {
                Bind(c, "@n", sql);
                using (DbDataReader r = c.ExecuteReader())
                {
                    if (!r.Read())
                        throw new InvalidOperationException("The Microsoft Jet database engine cannot find the input table or query '" + sql + "'.");
                    names.AddRange(r.GetString(0).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                    sql = r.GetString(1);
                }
                c.Parameters.Clear();
            }
            c.CommandText = JetSql.Translate(sql, names);
            var inputs = new List<OleDbParameter>();
            foreach (OleDbParameter p in _params)
                if (p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput)
                    inputs.Add(p);
            for (int i = 0; i < names.Count; i++)
            {
                if (i >= inputs.Count)
                    throw new InvalidOperationException("No value given for one or more required parameters.");
                Bind(c, "@p" + i, inputs[i].JetValue());
            }
            return c;
        }

        /// <summary>CREATE PROCEDURE name [(params)] AS statement: keeps the saved query.</summary>
        int SaveProcedure(string name, string rest)
        {
            string declared = "";
            rest = rest.TrimStart();
            if (rest.StartsWith("("))
            {
                int depth = 0, i = 0;
                do { depth += rest[i] == '(' ? 1 : rest[i] == ')' ? -1 : 0; i++; } while (depth > 0 && i < rest.Length);
                declared = rest.Substring(1, i - 2);
                rest = rest.Substring(i);
            }
            Match body = Regex.Match(rest, @"^\s*AS\s+(.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (!body.Success)
                throw new InvalidOperationException("Syntax error in CREATE PROCEDURE statement.");
            var names = new List<string>();
            foreach (string p in JetSql.SplitTop(declared))
                if (p.Trim().Length > 0)
                    names.Add(Regex.Match(p.Trim(), @"^(\[[^\]]*\]|\S+)").Value.Trim('[', ']'));
            string parms = string.Join(",", names);
            using (DbCommand c = Inner("INSERT INTO " + JetSql.Procedures + " (Name, Params, Body) VALUES (@n, @p, @b)"))
            {
                Bind(c, "@n", name);
                Bind(c, "@p", parms);
                Bind(c, "@b", body.Groups[1].Value);
                c.ExecuteNonQuery();
            }
            return -1;
        }
    }

    public sealed class OleDbParameter : DbParameter
    {
        public OleDbType OleDbType { get; set; }
        /// <summary>
        /// DbType and OleDbType are stored apart here, and ResetDbType does nothing, whereas in
        /// OleDbParameter setting either one sets the other.
        /// </summary>
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        public override void ResetDbType() { }

        /// <summary>The value converted to the parameter's type, as the provider does; a value never set is an error.</summary>
        internal object JetValue()
        {
            object v = Value;
            if (v == null)
                throw new InvalidOperationException("Parameter " + ParameterName + " has no default value.");
            if (v is DBNull)
                return v;
            switch (OleDbType)
            {
                case OleDbType.Integer: return Convert.ToInt32(v);
                case OleDbType.SmallInt: return Convert.ToInt16(v);
                case OleDbType.BigInt: return Convert.ToInt64(v);
                case OleDbType.Boolean: return Convert.ToBoolean(v);
                case OleDbType.Date: return Convert.ToDateTime(v);
                case OleDbType.VarWChar:
                case OleDbType.LongVarWChar: return Convert.ToString(v);
                default: return v;
            }
        }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        readonly List<OleDbParameter> _list = new List<OleDbParameter>();
        public OleDbParameter Add(string name, OleDbType type) => Add(name, type, 0);
        public OleDbParameter Add(string name, OleDbType type, int size)
        {
            var p = new OleDbParameter { ParameterName = name, OleDbType = type, Size = size };
            _list.Add(p);
            return p;
        }
        public override int Count => _list.Count;
        public override object SyncRoot => _list;
        public override int Add(object value) { _list.Add((OleDbParameter)value); return _list.Count - 1; }
        public override void AddRange(Array values) { foreach (object v in values) Add(v); }
        public override void Clear() => _list.Clear();
        public override bool Contains(object value) => _list.Contains(value as OleDbParameter);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)_list).CopyTo(array, index);
        public override IEnumerator GetEnumerator() => _list.GetEnumerator();
        public override int IndexOf(object value) => _list.IndexOf(value as OleDbParameter);
        public override int IndexOf(string parameterName) => _list.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
        public override void Insert(int index, object value) => _list.Insert(index, (OleDbParameter)value);
        public override void Remove(object value) => _list.Remove((OleDbParameter)value);
        public override void RemoveAt(int index) => _list.RemoveAt(index);
        public override void RemoveAt(string parameterName) => _list.RemoveAt(Find(parameterName));
        protected override DbParameter GetParameter(int index) => _list[index];
        protected override DbParameter GetParameter(string parameterName) => _list[Find(parameterName)];
        protected override void SetParameter(int index, DbParameter value) => _list[index] = (OleDbParameter)value;
        protected override void SetParameter(string parameterName, DbParameter value) => _list[Find(parameterName)] = (OleDbParameter)value;

        int Find(string name)
        {
            int i = IndexOf(name);
            if (i < 0)
                throw new IndexOutOfRangeException("An OleDbParameter with ParameterName '" + name + "' is not contained by this OleDbParameterCollection.");
            return i;
        }
    }
}
