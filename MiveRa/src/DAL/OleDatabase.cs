/*
 * Implements IDatabase over one OLE DB connection aimed at Jet .mdb files: it opens the
 * connection, builds commands on it and attaches typed parameters to them. A caller must open the
 * connection first with Connect or AccessConnect, because both command factories dereference the
 * shared _cnn field and throw while it is null. Parameters are then added through the Add helpers,
 * which cast the IDbCommand back to OleDbCommand, so they accept only OLE DB commands.
 * CreateDatabse builds a new file through ADOX without opening it, and Disconnect closes the
 * connection but leaves it in the field.
 */
#region Using


using System;
using System.Data;
using System.Data.OleDb;
using ADOX;


#endregion


namespace MiveRa.DAL
{
    /// <summary>
    /// Database access implemented with Ms Access as back-end
    /// </summary>
    public class OleDatabase : IDatabase
    {
        /// <summary>
        /// Each connect call reassigns this field, and commands already created stay bound to the
        /// connection that was current when they were made.
        /// </summary>
        private OleDbConnection _cnn;

        /// <summary>
        /// constructor for OleDatabase, to implement IDatabse methods
        /// </summary>
        public OleDatabase()
        {
        }


        /// <summary>
        /// connect operation for Ms Access databse
        /// </summary>
        /// <param name="strConnectionString"></param>
        /// 

        public void Connect(string strConnectionString)
        {
            // The connection string is used exactly as given, while AccessConnect builds one from
            // a file name. The field is assigned before Open, so if Open throws, it still holds
            // the unopened connection.
            _cnn = new OleDbConnection(strConnectionString);
            _cnn.Open();
        }


        /// <summary>
        /// connect Ms Access databse  
        /// </summary>
        /// <param name="strAccessFileName"></param>
        /// 
        public void AccessConnect(string strAccessFileName)
        {
            // The file name goes through FormatCnnString, so a name without an extension gets
            // ".mdb" appended before the connection opens.
            _cnn = new OleDbConnection(FormatCnnString(strAccessFileName));
            _cnn.Open();
        }


        /// <summary>
        /// Format connection string for OleDatabse
        /// </summary>
        /// <param name="strAccessFileName"></param>
        /// 
        public static string FormatCnnString(string strAccessFileName)
        {
            // The check ignores case: "Data.MDB" is kept as it is, "Data" becomes "Data.mdb", and
            // "Data.accdb" becomes "Data.accdb.mdb". A null name throws here.
            if (!strAccessFileName.EndsWith(".mdb", StringComparison.CurrentCultureIgnoreCase))
            {
                strAccessFileName += ".mdb";
            }
            // The Jet 4.0 provider is fixed in the string, so for example "db\Data" yields
            // "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=db\Data.mdb;".
            return string.Format(
                "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};", strAccessFileName);
        }


        /// <summary>
        /// create Ms Access databse with ADOX
        /// </summary> 
        /// <param name="strAccessFileName"></param>
        /// 
        public void CreateDatabse(string strAccessFileName)
        {
            // Catalog.Create writes a new database file from the connection string and leaves _cnn
            // untouched, so a connect call is still needed before any command can be built.
            Catalog database = new Catalog();
            database.Create(FormatCnnString(strAccessFileName));
        }


        /// <summary>
        /// dis-connect database
        /// </summary>
        /// 
        public void Disconnect()
        {
            // Nothing happens when no connection was ever made. The field is not cleared, so
            // Connection still returns the closed object afterwards.
            if (_cnn != null)
            {
                _cnn.Close();
            }
        }


        /// <summary>
        /// create stored procedure command object
        /// </summary>
        /// <param name="strSql"></param>
        /// 
        public IDbCommand CreateSpCommand(string strSql)
        {
            // The text is taken as the name of a procedure to call rather than as a SQL statement.
            OleDbCommand oCommand = _cnn.CreateCommand();
            oCommand.CommandText = strSql;
            oCommand.CommandType = System.Data.CommandType.StoredProcedure;
            return oCommand;
        }


        /// <summary>
        /// create text command object
        /// </summary>
        /// <param name="strSql"></param>
        /// 
        public IDbCommand CreateTxtCommand(string strSql)
        {
            // OLE DB text commands use "?" placeholders that are matched by position, so the Add
            // calls must follow the order of the placeholders in the SQL.
            OleDbCommand oCommand = _cnn.CreateCommand();
            oCommand.CommandText = strSql;
            oCommand.CommandType = System.Data.CommandType.Text;
            return oCommand;
        }


        /// <summary>
        /// Get database connection of IDatabase object 
        /// </summary>
        public IDbConnection Connection
        {
            // Returns null before the first connect call.
            get { return _cnn; }
        }


        /// <summary>
        /// add boolean command parameter
        /// </summary>
        /// <param name="cmd"></param> 
        /// <param name="ParamName"> </param>
        /// <param name="ParamValue"></param>
        /// 
        public void AddBoolParam(IDbCommand cmd, string ParamName, bool ParamValue)
        {
            // The cast throws InvalidCastException for any command that is not an OleDbCommand.
            OleDbCommand oCmd = (OleDbCommand)cmd;
            OleDbParameter oParam = oCmd.Parameters.Add(ParamName, OleDbType.Boolean);
            oParam.Value = ParamValue;
        }


        public void AddInt64Param(IDbCommand cmd, string ParamName, long ParamValue)
        {
            OleDbCommand oCmd = (OleDbCommand)cmd;
            OleDbParameter oParam = oCmd.Parameters.Add(ParamName, OleDbType.Integer);
            oParam.Value = ParamValue;
        }

        public void AddInt32Param(IDbCommand cmd, string ParamName, int ParamValue)
        {
            OleDbCommand oCmd = (OleDbCommand)cmd;
            OleDbParameter oParam = oCmd.Parameters.Add(ParamName, OleDbType.Integer);
            oParam.Value = ParamValue;
        }


        public void AddInt16Param(IDbCommand cmd, string ParamName, Int16 ParamValue)
        {
            OleDbCommand oCmd = (OleDbCommand)cmd;
            OleDbParameter oParam = oCmd.Parameters.Add(ParamName, OleDbType.SmallInt);
            oParam.Value = ParamValue;
        }


        public void AddStringParam(IDbCommand cmd, string ParamName, string ParamValue)
        {
            OleDbCommand oCmd = (OleDbCommand)cmd;
            // No size is given, so the parameter length comes from the value. The overload below
            // fixes it to nSize characters instead.
            OleDbParameter oParam = oCmd.Parameters.Add(ParamName, OleDbType.VarWChar);
            oParam.Value = ParamValue;
        }


        public void AddStringParam(IDbCommand cmd, string ParamName, string ParamValue, int nSize)
        {
            OleDbCommand oCmd = (OleDbCommand)cmd;
            // nSize sets the maximum length in characters, for example 50 for a column declared
            // that wide.
            OleDbParameter oParam = oCmd.Parameters.Add(ParamName, OleDbType.VarWChar, nSize);
            oParam.Value = ParamValue;
        }


        public void AddBigStringParam(IDbCommand cmd, string ParamName, string ParamValue)
        {
            OleDbCommand oCmd = (OleDbCommand)cmd;
            // LongVarWChar carries long text, such as memo fields, rather than the shorter
            // VarWChar form.
            OleDbParameter oParam = oCmd.Parameters.Add(ParamName, OleDbType.LongVarWChar);
            oParam.Value = ParamValue;
        }


        public void AddDateTimeParam(IDbCommand cmd, string ParamName, DateTime ParamValue)
        {
            OleDbCommand oCmd = (OleDbCommand)cmd;
            OleDbParameter oParam = oCmd.Parameters.Add(ParamName, OleDbType.Date);
            oParam.Value = ParamValue;
        }


        public void AddByteArrayParam(IDbCommand cmd, string ParamName, byte[] ParamValue)
        {
            OleDbCommand oCmd = (OleDbCommand)cmd;
            OleDbParameter oParam = oCmd.Parameters.Add(ParamName, OleDbType.LongVarBinary);
            // The size is taken from the array so that every byte is sent. A null array throws
            // here before any value is set.
            oParam.Size = ParamValue.Length;
            oParam.Value = ParamValue;
        }


        public void AddInt64OutParam(IDbCommand cmd, string ParamName)
        {
            OleDbCommand oCmd = (OleDbCommand)cmd;
            // No value is set; the result is read from cmd.Parameters[ParamName] after the command
            // executes.
            OleDbParameter oParam = oCmd.Parameters.Add(ParamName, OleDbType.BigInt);
            oParam.Direction = ParameterDirection.Output;
        }


        /// <summary>
        /// Convert.ToInt64 throws InvalidCastException on DBNull, so callers must check IsDBNull
        /// for nullable columns first.
        /// </summary>
        public long GetInt64(IDataReader dr, int i)
        {
            // Reads any integer column (Jet's Short, Long or a 64-bit value) as long.
            return Convert.ToInt64(dr.GetValue(i));
        }
    }
}
