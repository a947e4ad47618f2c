// Stand-in for the Jet engine's OLE DB provider (see README): skeleton, completed by the stand-in issue.
using System.Data;
using System.Data.Common;
namespace System.Data.OleDb
{
    public enum OleDbType { BigInt = 20, Boolean = 11, Date = 7, Integer = 3, LongVarBinary = 205, LongVarWChar = 203, SmallInt = 2, VarWChar = 202 }
    public sealed class OleDbConnection : IDbConnection
    {
        public OleDbConnection(string s) { ConnectionString = s; }
        public string ConnectionString { get; set; }
        public int ConnectionTimeout => 0;
        public string Database => "";
        public ConnectionState State => ConnectionState.Closed;
        public IDbTransaction BeginTransaction() => throw new NotImplementedException();
        public IDbTransaction BeginTransaction(IsolationLevel il) => throw new NotImplementedException();
        public void ChangeDatabase(string databaseName) { }
        public void Close() { }
        public OleDbCommand CreateCommand() => throw new NotImplementedException();
        IDbCommand IDbConnection.CreateCommand() => CreateCommand();
        public void Open() => throw new NotImplementedException();
        public void Dispose() { }
    }
    public sealed class OleDbCommand : DbCommand
    {
        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        public new OleDbParameterCollection Parameters => throw new NotImplementedException();
        protected override DbParameterCollection DbParameterCollection => Parameters;
        protected override DbTransaction DbTransaction { get; set; }
        public override void Cancel() { }
        public override int ExecuteNonQuery() => throw new NotImplementedException();
        public override object ExecuteScalar() => throw new NotImplementedException();
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => throw new NotImplementedException();
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => throw new NotImplementedException();
    }
    public sealed class OleDbParameter : DbParameter
    {
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        public override void ResetDbType() { }
    }
    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        public OleDbParameter Add(string name, OleDbType type) => throw new NotImplementedException();
        public OleDbParameter Add(string name, OleDbType type, int size) => throw new NotImplementedException();
        public override int Count => 0;
        public override object SyncRoot => this;
        public override int Add(object value) => throw new NotImplementedException();
        public override void AddRange(Array values) { }
        public override void Clear() { }
        public override bool Contains(object value) => false;
        public override bool Contains(string value) => false;
        public override void CopyTo(Array array, int index) { }
        public override System.Collections.IEnumerator GetEnumerator() => throw new NotImplementedException();
        public override int IndexOf(object value) => -1;
        public override int IndexOf(string parameterName) => -1;
        public override void Insert(int index, object value) { }
        public override void Remove(object value) { }
        public override void RemoveAt(int index) { }
        public override void RemoveAt(string parameterName) { }
        protected override DbParameter GetParameter(int index) => throw new NotImplementedException();
        protected override DbParameter GetParameter(string parameterName) => throw new NotImplementedException();
        protected override void SetParameter(int index, DbParameter value) { }
        protected override void SetParameter(string parameterName, DbParameter value) { }
    }
}
