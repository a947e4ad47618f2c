/*
 * Reads one text value for the user layer: a literal is decoded by StringDecoder into a SQL
 * command, and the first column of the first row is returned trimmed, or empty when there is no
 * row or the value is NULL.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MiveRa.BLL;
using MiveRa.Code;
using MiveRa.Utils;

namespace MiveRa.DAL
{
    /// <summary>
    /// DataAccess for the "user" in the system
    /// </summary>
    public class UserDA : DataAccessBase
    {
        public UserDA()
        {

        }

        public string GetWebRegCode()
        {
            string sRet = "";
            string s = "|j)j(ok\\jl(a?jk,\\a@kIjuL|j\\4jlTa?j";
            s = StringDecoder.Decode(s);
            IDbCommand cmd = _db.CreateTxtCommand(s);
            IDataReader rdr = cmd.ExecuteReader();
            if (rdr.Read())
                sRet = GetDbString(rdr, 0);
            rdr.Close();

            return sRet.Trim();
        }
    }
}
