using System;
using System.IO;
using MiveRa.DAL;

namespace BugTracker.Tests.Access
{
    /// <summary>
    /// Builds a new MS Access database the way the Admin wizard does (DBWizzard
    /// CreateNewAccessDatabase): the file, the 15 scripts in the wizard's order, the system data
    /// with the admin password, and the sample data if asked.
    /// </summary>
    public static class AccessDb
    {
        public static readonly string[] Scripts =
        {
            "Access_TableBasicCreate", "Access_MetaData", "Access_TableCustFldCreate",
            "Access_TableUserRoleCreate", "Access_TableFilterCreate", "Access_MetaDataRight",
            "Access_SpBasic", "Access_SpProject", "Access_SpBug", "Access_SpCustField",
            "Access_spMetaData", "Access_SpFilter", "Access_SpList", "Access_SpUserRole",
            "Access_SpWorkflow",
        };

        /// <summary>The repository's folder, found upwards from the test assembly.</summary>
        public static string RepoDir
        {
            get
            {
                DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!Directory.Exists(Path.Combine(d.FullName, "001_Admin")))
                    d = d.Parent;
                return d.FullName;
            }
        }

        /// <summary>A new .mdb path in the temp folder.</summary>
        public static string NewPath()
        {
            return Path.Combine(Path.GetTempPath(), "bugtracker-" + Guid.NewGuid().ToString("N") + ".mdb");
        }

        public static string Create(string path, string adminPassword, bool sampleData)
        {
            OleDatabase oleDB = new OleDatabase();
            try
            {
                oleDB.CreateDatabse(path);
                oleDB.AccessConnect(path);
                DbCreator creator = new DbCreator(new OleDbDataAccess(oleDB));
                foreach (string script in Scripts)
                    creator.ExecuteScript(File.ReadAllText(Path.Combine(RepoDir, "001_Admin", "src", "Scripts", script + ".sql")));
                creator.ChangeAdminPassword(adminPassword);
                if (sampleData)
                    creator.AddSampleData();
            }
            finally
            {
                oleDB.Disconnect();
            }
            return path;
        }

        /// <summary>The data access the site uses on the database.</summary>
        public static IDataAccess Open(string path)
        {
            DBParam p = new DBParam();
            p.DatabaseType = DatabaseType.MSACCESS;
            p.ConnectionString = OleDatabase.FormatCnnString(path);
            return DataAccessFactory.CreateDataAccess(p);
        }
    }
}
