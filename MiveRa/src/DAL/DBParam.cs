/*
 * Holds the connection string and DatabaseType for the data layer, with settable properties and
 * two static names for database kinds.
 */
using System;

namespace MiveRa.DAL
{
    public class DBParam
    {
        String _cnn;
        public String ConnectionString
        {
            get
            {
                return this._cnn;
            }

            set
            {
                this._cnn = value;
            }
        }

        DatabaseType _type;
        public DatabaseType DatabaseType
        {
            get
            {
                return this._type;
            }

            set
            {
                this._type = value;
            }
        }

        public static string STR_MSSQL = "mssql";
        public static string STR_MSACCESS = "msaccess";

    }
}
