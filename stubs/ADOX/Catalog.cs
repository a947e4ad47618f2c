// Stand-in for the Jet 4.0 engine's ADOX catalog (see README): the new .mdb is an empty SQLite file.
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Runtime.InteropServices;

namespace ADOX
{
    public class Catalog
    {
        /// <summary>Creates the empty database named by Data Source; fails when the file already exists.</summary>
        public object Create(string connectString)
        {
            string file = (string)new DbConnectionStringBuilder { ConnectionString = connectString }["Data Source"];
            if (File.Exists(file))
                throw new COMException("Database already exists.");
            OleDbConnection.OpenFile(file, true).Close();
            return null;
        }
    }
}
