/*
 * Tests the Admin setup wizard and the main window by driving their real forms inside Ui.Run, so
 * every form is built and used on Ui's single thread. Each test gets a fresh temp folder and its
 * own shown wizard in _user, and Dispose releases both. WizardUser.CreateAccessDatabase walks
 * every page to make an Access file, and later tests open such a file again through the wizard.
 * Next and Press return the titles of the message boxes a press raised, which lets a test assert
 * that an error was shown. The main window tests answer the wizard that window opens modally with
 * ChooseAccessFile.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Admin;
using MiveRa.DAL;
using Xunit;

namespace BugTracker.Tests.Admin
{
    /// <summary>
    /// The setup wizard, page by page, through its own buttons and handlers.
    /// </summary>
    public class WizardTest : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test writes its database files into
        /// its own folder.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "admin-" + Guid.NewGuid().ToString("N"));
        readonly WizardUser _user;

        public WizardTest()
        {
            Directory.CreateDirectory(_dir);
            // The wizard is constructed inside Ui.Run, like every form here, so that only Ui's
            // thread lays out text.
            _user = Ui.Run(() => new WizardUser());
        }

        public void Dispose()
        {
            // Disposing and finalizing happen on Ui's thread before the folder and the files the
            // test created in it are deleted recursively.
            Ui.Run(() => { _user.Dispose(); Ui.Settle(); });
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void CreateNewAccessDatabaseWithAdminPasswordAndSampleData()
        {
            Ui.Run(() =>
            {
                string file = Path.Combine(_dir, "bugs");
                // The path has no extension, and the expected string is formatted from that same
                // path, so the wizard must build its connection string from the path exactly as
                // typed.
                string cnn = WizardUser.CreateAccessDatabase(file, true);

                Assert.Equal(OleDatabase.FormatCnnString(file), cnn);
                DBParam param = new DBParam();
                param.ConnectionString = cnn;
                param.DatabaseType = DatabaseType.MSACCESS;
                IDataAccess da = DataAccessFactory.CreateDataAccess(param);
                try
                {
                    // With sample data three users follow Admin, and the order is compared
                    // exactly.
                    Assert.Equal(new[] { "Admin", "Alice", "Bob", "Carol" }, da.GetAllUsers().Select(u => u.LoginName));
                    // The stored password is the MD5 digest of the ASCII bytes of "secret", the
                    // default password that CreateAccessDatabase types into both fields.
                    Assert.Equal(MD5.Create().ComputeHash(Encoding.ASCII.GetBytes("secret")), da.GetUserPassword("Admin"));
                }
                finally
                {
                    da.Disconnect();
                }
            });
        }

        [Fact]
        public void OpenExistingAccessDatabase()
        {
            Ui.Run(() =>
            {
                string file = Path.Combine(_dir, "bugs.mdb");
                WizardUser.CreateAccessDatabase(file, false);
                // The file is created first without sample data, and _user then walks to the
                // Access page choosing an existing database.
                _user.ToAccessFile(false, file);

                // An existing file raises no message box and moves on to the last page. The second
                // press hits Finish, because Next picks that button whenever its text is shown.
                Assert.Empty(_user.Next());
                Assert.Equal("wpLast", _user.Page);
                _user.Next();
                Assert.Equal(DialogResult.OK, _user.Wizard.DialogResult);
                Assert.Equal(DatabaseType.MSACCESS, _user.Wizard.DatabaseType);
                Assert.Equal(OleDatabase.FormatCnnString(file), _user.Wizard.ConnectionString);
            });
        }

        /// <summary>The tool's start: the main window runs the wizard, then edits the chosen
        /// database's fields, one tab per list type.</summary>
        [Fact]
        public void MainWindowOpensTheDatabaseChosenInTheWizard()
        {
            Ui.Run(() =>
            {
                string file = Path.Combine(_dir, "bugs.mdb");
                WizardUser.CreateAccessDatabase(file, false);
                using (DatabaseForm main = ShowMainWindow(file))
                {
                    TabControl tabs = Ui.Find<TabControl>(main, "_tabs");
                    // There is one tab per list type, each holding a MetaDataEditControl as its
                    // first control.
                    Assert.Equal(new[] { "Bug", "Feature", "Task" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                    Assert.True(tabs.TabPages.Cast<TabPage>().All(p => p.Controls[0] is MetaDataEditControl));
                }
            });
        }

        /// <summary>Database, Setup Database... while the focus is in the Task tab and the Feature
        /// tab was never opened, then back: the main window stays and edits the other database.</summary>
        [Fact]
        public void MainWindowSwitchesDatabaseFromTheMenu()
        {
            Ui.Run(() =>
            {
                string first = Path.Combine(_dir, "first.mdb"), second = Path.Combine(_dir, "second.mdb");
                WizardUser.CreateAccessDatabase(first, false);
                WizardUser.CreateAccessDatabase(second, false);
                using (DatabaseForm main = ShowMainWindow(first))
                {
                    TabControl tabs = Ui.Find<TabControl>(main, "_tabs");
                    ToolStripMenuItem menu = (ToolStripMenuItem)main.MainMenuStrip.Items[0];
                    // The test switches to the second file and then back to the first, so each
                    // pass replaces a database that is already open.
                    foreach (string file in new[] { second, first })
                    {
                        // The Task tab is selected and the events are pumped so its list can take
                        // focus. Focus returns true only when it succeeded, so the switch really
                        // starts with the focus inside a tab.
                        tabs.SelectedIndex = 2;
                        Application.DoEvents();
                        Assert.True(Ui.Find<ListBox>(tabs.SelectedTab, "_listGroup").Focus());

                        // The only dialog seen is the wizard, so ChooseAccessFile reached Finish
                        // without a message box.
                        Assert.Equal(new[] { "Database Setup" }, Ui.Answering(d => ChooseAccessFile(d, file), menu.DropDownItems[0].PerformClick));
                        Assert.True(main.Visible);
                        // The status strip's first item shows the connection string of the
                        // database now open.
                        Assert.Equal(OleDatabase.FormatCnnString(file), main.Controls.OfType<StatusStrip>().Single().Items[0].Text);
                        Assert.Equal(3, tabs.TabCount);
                    }
                }
            });
        }

        /// <summary>The tool's main window, shown; its wizard opens the Access file.</summary>
        static DatabaseForm ShowMainWindow(string file)
        {
            DatabaseForm main = new DatabaseForm();
            TabControl tabs = Ui.Find<TabControl>(main, "_tabs");
            Ui.Answering(d => ChooseAccessFile(d, file), () =>
            {
                main.Show();
                // Messages are pumped at most 100 times with 50 ms sleeps, about 5 s, until the
                // tabs exist. If they never appear, the method still returns and the caller's
                // assertions fail.
                for (int i = 0; i < 100 && tabs.TabCount == 0; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
            });
            return main;
        }

        static void ChooseAccessFile(Form wizard, string file)
        {
            // The modal dialog handed over is cast to the wizard and wrapped without being shown
            // again.
            WizardUser u = new WizardUser((DBWizzard)wizard);
            u.ToAccessFile(false, file);
            // The first Next moves from the Access page to the last page, and the second presses
            // Finish.
            u.Next();
            u.Next();
        }

        [Theory]
        [InlineData("", "")]
        [InlineData("secret", "Secret")]
        public void AdminPasswordEmptyOrMismatchedIsRefusedAndKeepsThePage(string pwd, string retype)
        {
            Ui.Run(() =>
            {
                string file = Path.Combine(_dir, "bugs.mdb");
                _user.ToAccessFile(true, file);
                _user.Next();
                _user.Type("txtAdminPwd", pwd);
                _user.Type("txtRetypePwd", retype);

                // One Error box appears, the page stays on the password step, and no file is
                // created, so the refusal comes before the database is made.
                Assert.Equal(new[] { "Error" }, _user.Next());
                Assert.Equal("wpAdminPwd", _user.Page);
                Assert.False(File.Exists(file));
            });
        }

        [Fact]
        public void MissingAccessFileIsReportedAndKeepsThePage()
        {
            Ui.Run(() =>
            {
                _user.ToAccessFile(false, Path.Combine(_dir, "none.mdb"));

                // A path to a file that does not exist is caught on the Access page itself.
                Assert.Equal(new[] { "Error" }, _user.Next());
                Assert.Equal("wpMsAccess", _user.Page);
            });
        }

        [Fact]
        public void CancelClosesWithCancel()
        {
            Ui.Run(() =>
            {
                // One Next leaves the welcome page so that Cancel is pressed on a later page.
                _user.Next();
                _user.Press("Cancel");

                Assert.Equal(DialogResult.Cancel, _user.Wizard.DialogResult);
                Assert.False(_user.Wizard.Visible);
            });
        }

        [Fact]
        public void BackFromTheAccessPageReturnsToTheNewOrExistingChoice()
        {
            Ui.Run(() =>
            {
                // The path "x" is never checked, because Back is pressed before any Next.
                _user.ToAccessFile(true, "x");
                _user.Press("< Back");

                Assert.Equal("wpCreate", _user.Page);
            });
        }

        /// <summary>No SQL Server here: creating a database gets as far as connecting, and the
        /// failure is reported on the database name page.</summary>
        [Fact]
        public void NewSqlServerDatabaseConnectionFailureReturnsToTheNamePage()
        {
            Ui.Run(() =>
            {
                _user.Next();
                _user.Choose("radioMsSQL");
                // The two presses after choosing SQL Server pass pages left at their defaults and
                // reach the server name page.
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
            });
        }
    }
}
