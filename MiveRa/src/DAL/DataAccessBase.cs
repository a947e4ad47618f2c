using System.Text;
using System.Data;
using System.Data.SqlClient;
using MiveRa.BLL;

namespace MiveRa.DAL
{
    public abstract class DataAccessBase
    {
        protected IDatabase _db;

        public DataAccessBase()
        {
        }

        public void Connect()
        {
            // Each call replaces _db with a new instance from the factory.
            _db = DataAccessFactory.CreateDatabase();
        }

        public void Disconnect()
        {
            // Needs Connect first, since _db is unset until then.
            _db.Disconnect();
        }

        ///<summary>Get the editor of system database</summary>
        public IDatabase Database
        {
            get { return _db; }
        }

        /// <summary>
        /// Get the string field from a data reader. If the db field is null, then return "".
        /// </summary>
        /// <param name="dr">The date reader</param>
        /// <param name="nIdx">The index of the field</param>
        /// <returns>The value of the field</returns>
        public static string GetDbString(IDataReader dr, int nIdx)
        {
            // The null check comes first because GetString throws on a DBNull field.
            if (dr.IsDBNull(nIdx))
                return "";
            return dr.GetString(nIdx);
        }
    }
}
