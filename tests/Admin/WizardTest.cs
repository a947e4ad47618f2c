using System;
using System.IO;
using System.Windows.Forms;
using MiveRa.DAL;
using Xunit;

namespace BugTracker.Tests.Admin
{
    /// <summary>
    /// The setup wizard, page by page, through its own buttons and handlers.
    /// </summary>
    public class WizardTest : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "admin-" + Guid.NewGuid().ToString("N"));
        readonly WizardUser _user = new WizardUser();

        public WizardTest()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            _user.Dispose();
            Directory.Delete(_dir, true);
        }

        [Theory]
        [InlineData("", "")]
        [InlineData("secret", "Secret")]
        public void AdminPasswordEmptyOrMismatchedIsRefusedAndKeepsThePage(string pwd, string retype)
        {
            string file = Path.Combine(_dir, "bugs.mdb");
            _user.ToAccessFile(true, file);
            _user.Next();
            _user.Type("txtAdminPwd", pwd);
            _user.Type("txtRetypePwd", retype);

            Assert.Equal(new[] { "Error" }, _user.Next());
            Assert.Equal("wpAdminPwd", _user.Page);
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void MissingAccessFileIsReportedAndKeepsThePage()
        {
            _user.ToAccessFile(false, Path.Combine(_dir, "none.mdb"));

            Assert.Equal(new[] { "Error" }, _user.Next());
            Assert.Equal("wpMsAccess", _user.Page);
        }

        [Fact]
        public void CancelClosesWithCancel()
        {
            _user.Next();
            _user.Press("Cancel");

            Assert.Equal(DialogResult.Cancel, _user.Wizard.DialogResult);
            Assert.False(_user.Wizard.Visible);
        }

        [Fact]
        public void BackFromTheAccessPageReturnsToTheNewOrExistingChoice()
        {
            _user.ToAccessFile(true, "x");
            _user.Press("< Back");

            Assert.Equal("wpCreate", _user.Page);
        }

        /// <summary>No SQL Server here: creating a database gets as far as connecting, and the
        /// failure is reported on the database name page.</summary>
        [Fact]
        public void NewSqlServerDatabaseConnectionFailureReturnsToTheNamePage()
        {
            _user.Next();
            _user.Choose("radioMsSQL");
            _user.Next();
            _user.Next();
            _user.Type("txtSQLServerName", "127.0.0.1");
            _user.Type("txtLogin", "sa");
            _user.Next();
            _user.Type("txtSQLDBName", "bugs");
            _user.Next();
            _user.Type("txtAdminPwd", "secret");
            _user.Type("txtRetypePwd", "secret");

            Assert.Equal(new[] { "Error" }, _user.Next());
            Assert.Equal("wpSQLExist", _user.Page);
        }
    }
}
