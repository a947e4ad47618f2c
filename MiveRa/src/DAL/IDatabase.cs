using System;

using System.Data;

namespace MiveRa.DAL
{
    /// <summary>
    /// Database abstraction: connection, command creation and parameter helpers.
    /// </summary>
    public interface IDatabase
    {
		/// <summary>
		/// Has to be called before any command is created.
		/// </summary>
		void Connect(string strConnectionString);
        void Disconnect();
        ///// <summary>
        ///// It is supposed to set command type in the implementaion of this interface.
        ///// </summary>
        ///// <param name="strSql"></param>
        ///// <returns></returns>
        IDbCommand CreateSpCommand(string strSql);
        IDbCommand CreateTxtCommand( string strSql );
        IDbConnection Connection { get; }
        /// <param name="cmd"></param>
        /// <param name="ParamName">Name like @ID, the prefix @ is necessary.</param>
        /// <param name="ParamValue">Boolean value of the parameter.</param>
		void AddBoolParam(IDbCommand cmd, string ParamName, bool ParamValue);
        void AddInt64Param(IDbCommand cmd, string ParamName, long ParamValue);
        void AddInt32Param(IDbCommand cmd, string ParamName, int ParamValue);
        void AddInt16Param(IDbCommand cmd, string ParamName, short ParamValue);
        void AddStringParam(IDbCommand cmd, string ParamName, string ParamValue);
        /// <summary>
        /// nSize fixes the parameter length instead of taking it from the value.
        /// </summary>
        void AddStringParam(IDbCommand cmd, string ParamName, string ParamValue, int nSize);
        void AddBigStringParam(IDbCommand cmd, string ParamName, string ParamValue);
        void AddDateTimeParam( IDbCommand cmd, string ParamName, DateTime ParamValue );
        void AddByteArrayParam( IDbCommand cmd, string ParamName, byte[] ParamValue );
        /// <summary>
        /// Output parameter, used to read back values such as a new identity.
        /// </summary>
        void AddInt64OutParam( IDbCommand cmd, string ParamName );
        /// <summary>
        /// Reads column i as a long, whatever the column's actual integer type.
        /// </summary>
        long GetInt64( IDataReader dr, int i );
    }
}
