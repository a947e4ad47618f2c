using System;
using System.IO;
using BugTracker.Tests.Admin;
using MiveRa.DAL;

namespace BugTracker.Tests.Access
{
    /// <summary>
    /// New MS Access databases, made by the Admin tool's setup wizard, and the site's data access on them.
    /// </summary>
    public static class AccessDb
    {
        /// <summary>The repository's folder, found upwards from the test assembly.</summary>
        public static string RepoDir
        {
            get
            {
                DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!Directory.Exists(Path.Combine(d.FullName, "NorroVik")))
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
            Ui.Run(() => WizardUser.CreateAccessDatabase(path, sampleData, adminPassword));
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
