/*
 * Runs the setup wizard when the window first appears and again from the Database menu; on OK it
 * opens the chosen connection and fills the tab control with one meta data editor each for Bug,
 * Feature and Task. All three editors share a single data access object kept in _da. Opening
 * another database replaces that object and disconnects the previous one, so the form holds only
 * the latest. The static CreateDatabase builds a new SQL Server database from embedded scripts
 * through a connection to master, and ShowErrorMsgBox is the error dialog MetaDataEditForm uses as
 * well.
 */
using System;
using System.Windows.Forms;
using MiveRa.DAL;
using MiveRa.UI;
using MiveRa.Utils;

namespace Admin
{
    /// <summary>
    /// Main window of the Admin tool. It runs the database setup wizard and then edits the custom
    /// fields (meta data) of bugs, features and tasks in the database the wizard chose.
    /// </summary>
    public class DatabaseForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem menuDatabase;
        private System.Windows.Forms.ToolStripMenuItem menuSetup;
        private System.Windows.Forms.ToolStripMenuItem menuExit;
        private System.Windows.Forms.TabControl _tabs;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel _lblDatabase;

        /// <summary>
        /// Same log name as MetaDataEditForm; OpenDatabase failures are written here before the
        /// message box appears.
        /// </summary>
        private Logger _logger = Logger.GetLogger("AdminLog");
        /// <summary>
        /// Access to the database shown in the tabs; null until the first successful OpenDatabase,
        /// then handed to every editor created there.
        /// </summary>
        private IDataAccess _da;

        public DatabaseForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.menuDatabase = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSetup = new System.Windows.Forms.ToolStripMenuItem();
            this.menuExit = new System.Windows.Forms.ToolStripMenuItem();
            this._tabs = new System.Windows.Forms.TabControl();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this._lblDatabase = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.menuDatabase });
            this.menuStrip1.Name = "menuStrip1";
            // 
            // menuDatabase
            // 
            this.menuDatabase.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.menuSetup, this.menuExit });
            this.menuDatabase.Name = "menuDatabase";
            this.menuDatabase.Text = "&Database";
            // 
            // menuSetup
            // 
            this.menuSetup.Name = "menuSetup";
            this.menuSetup.Text = "&Setup Database...";
            this.menuSetup.Click += new System.EventHandler(this.menuSetup_Click);
            // 
            // menuExit
            // 
            this.menuExit.Name = "menuExit";
            this.menuExit.Text = "E&xit";
            this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
            // 
            // _tabs
            // 
            this._tabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tabs.Name = "_tabs";
            this._tabs.TabIndex = 1;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this._lblDatabase });
            this.statusStrip1.Name = "statusStrip1";
            // 
            // _lblDatabase
            // 
            this._lblDatabase.Name = "_lblDatabase";
            this._lblDatabase.Text = "No database";
            // 
            // DatabaseForm
            // 
            this.ClientSize = new System.Drawing.Size(540, 420);
            this.Controls.Add(this._tabs);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "DatabaseForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BugTracker Admin";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Static so dialogs opened from this form report errors with the same caption and icon;
        /// owner keeps the box in front of the calling window.
        /// </summary>
        public static void ShowErrorMsgBox(IWin32Window owner, string message)
        {
            MessageBox.Show(owner, message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Creates a SQL Server database and its schema, sets the Admin password and optionally
        /// adds the sample data. Null file paths leave the files at the server's default place.
        /// Server errors reach the caller as SqlException.
        /// </summary>
        public static void CreateDatabase(string serverName, string databaseName, string loginId, string password,
            string dbFilePath, string logFilePath, string adminPassword, bool addSampleData)
        {
            SqlDatabase db = new SqlDatabase();
            // Connects to master because the database to create does not exist yet.
            db.Connect(serverName, loginId, password, "master");
            try
            {
                // Without a data file path the server picks file names and places; otherwise the
                // log file is named after the database plus "_log", so "Bugs" gives "Bugs_log".
                if (dbFilePath == null)
                    db.CreateDatabase(databaseName);
                else
                    db.CreateDatabase(databaseName, dbFilePath, databaseName + "_log", logFilePath);

                DbCreator creator = new DbCreator(new SqlDataAccess(db));
                // Runs in this order: tables, procedures, initial data with the Admin password,
                // then the sample data only when asked.
                creator.ExecuteScript(Properties.Resources.SqlServer_Tables);
                creator.ExecuteScript(Properties.Resources.SqlServer_Procedures);
                creator.AddInitialData(adminPassword);
                if (addSampleData)
                    creator.AddSampleData();
            }
            finally
            {
                // Runs on success or failure, so the connection is released even when a step
                // throws; the exception still reaches the caller.
                db.Disconnect();
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Base raises the Shown event first; the wizard then opens over a main window that is
            // already visible.
            RunWizard();
        }

        private void menuSetup_Click(object sender, EventArgs e)
        {
            RunWizard();
        }

        private void menuExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void RunWizard()
        {
            DBWizzard wizard = new DBWizzard();
            // Cancel leaves the current database and tabs as they are.
            if (wizard.ShowDialog(this) == DialogResult.OK)
                OpenDatabase(wizard.ConnectionString, wizard.DatabaseType);
        }

        /// <summary>
        /// Connects to the chosen database and shows one meta data editor per list type.
        /// </summary>
        private void OpenDatabase(string connectionString, DatabaseType type)
        {
            try
            {
                DBParam param = new DBParam();
                param.ConnectionString = connectionString;
                param.DatabaseType = type;
                // Created before the old tabs are touched: if this throws, the catch reports it
                // and the previous database stays open and shown.
                IDataAccess da = DataAccessFactory.CreateDataAccess(param);
                // Clearing may load an editor never shown yet: it still reads the old database.
                // The focus leaves the pages first, or Mono seeks the next control among them.
                _tabs.Focus();
                _tabs.TabPages.Clear();
                // Disconnect comes only after Clear, since clearing can still read through the old
                // access object.
                if (_da != null)
                    _da.Disconnect();
                _da = da;

                // Each tab gets its own editor, all sharing the one new access object; the tab
                // text is the enum name, e.g. "Bug".
                foreach (EnumListType listType in new EnumListType[] { EnumListType.Bug, EnumListType.Feature, EnumListType.Task })
                {
                    MetaDataEditControl editor = new MetaDataEditControl();
                    editor.Dock = DockStyle.Fill;
                    editor.DataAccess = da;
                    editor.ListType = listType;
                    TabPage page = new TabPage(listType.ToString());
                    page.Controls.Add(editor);
                    _tabs.TabPages.Add(page);
                }
                // The status bar shows the whole connection string as the open database.
                _lblDatabase.Text = connectionString;
            }
            catch (Exception ex)
            {
                // The log gets the full exception, while the user sees this short text plus the
                // exception message.
                string msg = "Open database failed.";
                _logger.Error(msg, ex);
                ShowErrorMsgBox(this, msg + " " + ex.Message);
            }
        }
    }
}
