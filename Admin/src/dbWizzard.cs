/*
 * Collects database setup choices over a sequence of wizard pages, then either checks that an
 * existing MS Access file or SQL Server database can be opened, or creates a new one. Each page's
 * CloseFromNext and CloseFromBack handlers choose the next page by setting e.Page. The flow runs
 * from type, to new or existing, to either the Access file page or the SQL login and name pages.
 * New databases then pass through the admin password page, where creation happens, before a finish
 * page. The handlers and the public ConnectionString and DatabaseType properties share no fields
 * of their own and read the current control values each time. The validation helpers report a
 * problem with a message box and an error marker and keep the user on the page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlClient;
using MiveRa.DAL;
using MiveRa.Utils;

namespace Admin
{
    /// <summary>
    /// Setup dialog that walks through database type, new or existing, location, and admin
    /// password. The caller reads ConnectionString and DatabaseType afterwards.
    /// </summary>
    public class DBWizzard : System.Windows.Forms.Form
    {
        /// <summary>
        /// Container for components that need disposal; errorProvider1 is created with it, so
        /// Dispose releases it through this container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Hosts the pages; its Pages array gives the default page order, which the CloseFromNext
        /// and CloseFromBack handlers override by setting e.Page.
        /// </summary>
        private Admin.Gui.Wizard.Wizard _wizard;
        private Gui.Wizard.WizardPage wpDBType;
        /// <summary>
        /// The SQL choice; ConnectionString, DatabaseType and the engine relabelling all branch on
        /// this radio.
        /// </summary>
        private System.Windows.Forms.RadioButton radioMsSQL;
        /// <summary>
        /// Checked by default in InitializeComponent, so Access is the starting choice;
        /// wpCreate_CloseFromNext and the admin password handlers branch on this radio rather than
        /// on radioMsSQL.
        /// </summary>
        private System.Windows.Forms.RadioButton radioMsAccess;
        private Gui.Wizard.WizardPage wpFirst;
        private Gui.Wizard.InfoPage infoPage1;
        private Gui.Wizard.Header header1;
        private Gui.Wizard.WizardPage wpSQLLogin;
        private Gui.Wizard.Header header3;
        private Gui.Wizard.WizardPage wpCreate;
        /// <summary>
        /// Read by the Access, SQL name and browse handlers to choose between testing an existing
        /// database and going on to creation.
        /// </summary>
        private System.Windows.Forms.RadioButton radioExistDB;
        /// <summary>
        /// Checked by default; also controls whether chkSampleData is shown and whether the admin
        /// password page creates anything.
        /// </summary>
        private System.Windows.Forms.RadioButton radioNewDB;
        private Gui.Wizard.Header header2;


        private Gui.Wizard.WizardPage wpSQLExist;
        private Gui.Wizard.WizardPage wpMsAccess;
        private Gui.Wizard.Header header5;
        private Gui.Wizard.Header header6;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtSQLServerName;
        private System.Windows.Forms.Label lblServerName;
        /// <summary>
        /// Its text goes into the SQL connection string and the create call as entered, or as an
        /// empty string after a switch to Windows authentication.
        /// </summary>
        private System.Windows.Forms.TextBox txtPwd;
        private System.Windows.Forms.TextBox txtLogin;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtSQLDBName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtAccessDB;
        private System.Windows.Forms.Button btnBrowse;
        /// <summary>
        /// Index 0 is SQL Server Authentication and index 1 is Windows Authentication, matching the
        /// item order added in InitializeComponent.
        /// </summary>
        private System.Windows.Forms.ComboBox comboAuthenType;
        private System.Windows.Forms.Label label10;
        private Gui.Wizard.WizardPage wpLast;
        private Gui.Wizard.InfoContainer infoContainer1;
        private System.Windows.Forms.Label label11;
        /// <summary>
        /// CheckFileExists is false and the filter allows only *.mdb, so one dialog can pick both
        /// existing and new file paths.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog openFileDlg;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.PictureBox pictureBox3;
        /// <summary>
        /// Marks the offending field next to each message box; each validator clears its own
        /// field's marker once the check passes.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Label label12;
        private Gui.Wizard.WizardPage wpAdminPwd;
        private Gui.Wizard.Header header7;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtRetypePwd;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtUserNameHint;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txtAdminPwd;
        /// <summary>
        /// Sits on the admin password page, but its visibility is set when the earlier SQL or
        /// Access location page is shown.
        /// </summary>
        private System.Windows.Forms.CheckBox chkSampleData;
        private System.Windows.Forms.Label label13;
        /// <summary>
        /// Read-only with the text "Admin"; only the password boxes on this page are read by the
        /// creation code.
        /// </summary>
        private System.Windows.Forms.TextBox txtAdminUserName;
        private Gui.Wizard.WizardPage wpAccessLast;
        private Gui.Wizard.InfoContainer infoContainer2;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.Label label14;
        private Gui.Wizard.WizardPage wpSQLNew;
        private Gui.Wizard.Header header4;
        /// <summary>
        /// Holds the .mdf path that CreateNewSQLDB turns into file names.
        /// </summary>
        private System.Windows.Forms.TextBox txtDbFilePath;
        private System.Windows.Forms.Label label5;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // True only for an explicit Dispose call; on the finalizer path managed components are
            // not touched.
            if( disposing )
            {
                // Null if InitializeComponent never ran.
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            // The base call runs whether or not disposing is true, so the form's own handle is
            // released in both cases.
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DBWizzard));
            this.openFileDlg = new System.Windows.Forms.OpenFileDialog();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._wizard = new Admin.Gui.Wizard.Wizard();
            this.wpFirst = new Admin.Gui.Wizard.WizardPage();
            this.infoPage1 = new Admin.Gui.Wizard.InfoPage();
            this.wpLast = new Admin.Gui.Wizard.WizardPage();
            this.infoContainer1 = new Admin.Gui.Wizard.InfoContainer();
            this.label11 = new System.Windows.Forms.Label();
            this.wpAccessLast = new Admin.Gui.Wizard.WizardPage();
            this.infoContainer2 = new Admin.Gui.Wizard.InfoContainer();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.wpAdminPwd = new Admin.Gui.Wizard.WizardPage();
            this.header7 = new Admin.Gui.Wizard.Header();
            this.label7 = new System.Windows.Forms.Label();
            this.txtRetypePwd = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txtUserNameHint = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txtAdminUserName = new System.Windows.Forms.TextBox();
            this.txtAdminPwd = new System.Windows.Forms.TextBox();
            this.chkSampleData = new System.Windows.Forms.CheckBox();
            this.wpMsAccess = new Admin.Gui.Wizard.WizardPage();
            this.label4 = new System.Windows.Forms.Label();
            this.header6 = new Admin.Gui.Wizard.Header();
            this.label9 = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.txtAccessDB = new System.Windows.Forms.TextBox();
            this.wpSQLExist = new Admin.Gui.Wizard.WizardPage();
            this.label12 = new System.Windows.Forms.Label();
            this.txtSQLDBName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.header5 = new Admin.Gui.Wizard.Header();
            this.wpSQLLogin = new Admin.Gui.Wizard.WizardPage();
            this.comboAuthenType = new System.Windows.Forms.ComboBox();
            this.txtPwd = new System.Windows.Forms.TextBox();
            this.txtLogin = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtSQLServerName = new System.Windows.Forms.TextBox();
            this.lblServerName = new System.Windows.Forms.Label();
            this.header3 = new Admin.Gui.Wizard.Header();
            this.wpCreate = new Admin.Gui.Wizard.WizardPage();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.radioExistDB = new System.Windows.Forms.RadioButton();
            this.radioNewDB = new System.Windows.Forms.RadioButton();
            this.header2 = new Admin.Gui.Wizard.Header();
            this.wpDBType = new Admin.Gui.Wizard.WizardPage();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.header1 = new Admin.Gui.Wizard.Header();
            this.radioMsSQL = new System.Windows.Forms.RadioButton();
            this.radioMsAccess = new System.Windows.Forms.RadioButton();
            this.wpSQLNew = new Admin.Gui.Wizard.WizardPage();
            this.header4 = new Admin.Gui.Wizard.Header();
            this.txtDbFilePath = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this._wizard.SuspendLayout();
            this.wpFirst.SuspendLayout();
            this.wpLast.SuspendLayout();
            this.infoContainer1.SuspendLayout();
            this.wpAccessLast.SuspendLayout();
            this.infoContainer2.SuspendLayout();
            this.wpAdminPwd.SuspendLayout();
            this.wpMsAccess.SuspendLayout();
            this.wpSQLExist.SuspendLayout();
            this.wpSQLLogin.SuspendLayout();
            this.wpCreate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.wpDBType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.wpSQLNew.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDlg
            // 
            this.openFileDlg.CheckFileExists = false;
            this.openFileDlg.Filter = "MS Access Database  (*.mdb) | *.mdb";
            this.openFileDlg.Title = "New";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // _wizard
            // 
            this._wizard.Controls.Add(this.wpAdminPwd);
            this._wizard.Controls.Add(this.wpMsAccess);
            this._wizard.Controls.Add(this.wpSQLExist);
            this._wizard.Controls.Add(this.wpSQLLogin);
            this._wizard.Controls.Add(this.wpCreate);
            this._wizard.Controls.Add(this.wpDBType);
            this._wizard.Controls.Add(this.wpFirst);
            this._wizard.Controls.Add(this.wpLast);
            this._wizard.Controls.Add(this.wpAccessLast);
            this._wizard.Controls.Add(this.wpSQLNew);
            this._wizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this._wizard.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._wizard.Location = new System.Drawing.Point(0, 0);
            this._wizard.Name = "_wizard";
            this._wizard.Pages.AddRange(new Admin.Gui.Wizard.WizardPage[] {
            this.wpFirst,
            this.wpDBType,
            this.wpCreate,
            this.wpSQLLogin,
            this.wpSQLExist,
            this.wpMsAccess,
            this.wpAdminPwd,
            this.wpAccessLast,
            this.wpLast});
            this._wizard.Size = new System.Drawing.Size(476, 358);
            this._wizard.TabIndex = 0;
            // 
            // wpFirst
            // 
            this.wpFirst.Controls.Add(this.infoPage1);
            this.wpFirst.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wpFirst.IsFinishPage = false;
            this.wpFirst.Location = new System.Drawing.Point(0, 0);
            this.wpFirst.Name = "wpFirst";
            this.wpFirst.Size = new System.Drawing.Size(476, 310);
            this.wpFirst.TabIndex = 2;
            // 
            // infoPage1
            // 
            this.infoPage1.BackColor = System.Drawing.Color.White;
            this.infoPage1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.infoPage1.Image = ((System.Drawing.Image)(resources.GetObject("infoPage1.Image")));
            this.infoPage1.Location = new System.Drawing.Point(0, 0);
            this.infoPage1.Name = "infoPage1";
            this.infoPage1.PageText = "This wizard will guide you to setup database connections for BugTracker";
            this.infoPage1.PageTitle = "Welcome to the Database Setup Wizzard";
            this.infoPage1.Size = new System.Drawing.Size(476, 310);
            this.infoPage1.TabIndex = 0;
            // 
            // wpLast
            // 
            this.wpLast.Controls.Add(this.infoContainer1);
            this.wpLast.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wpLast.IsFinishPage = true;
            this.wpLast.Location = new System.Drawing.Point(0, 0);
            this.wpLast.Name = "wpLast";
            this.wpLast.Size = new System.Drawing.Size(476, 310);
            this.wpLast.TabIndex = 8;
            this.wpLast.CloseFromNext += new Admin.Gui.Wizard.PageEventHandler(this.wpLast_CloseFromNext);
            this.wpLast.ShowFromNext += new System.EventHandler(this.wpLast_ShowFromNext);
            // 
            // infoContainer1
            // 
            this.infoContainer1.BackColor = System.Drawing.Color.White;
            this.infoContainer1.Controls.Add(this.label11);
            this.infoContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.infoContainer1.Image = ((System.Drawing.Image)(resources.GetObject("infoContainer1.Image")));
            this.infoContainer1.Location = new System.Drawing.Point(0, 0);
            this.infoContainer1.Name = "infoContainer1";
            this.infoContainer1.PageTitle = "Congratulations!";
            this.infoContainer1.Size = new System.Drawing.Size(476, 310);
            this.infoContainer1.TabIndex = 1;
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(173, 51);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(236, 68);
            this.label11.TabIndex = 8;
            this.label11.Text = "You successfully setup the database,  clieck Finish button to exit from the wizzar" +
                "d.";
            // 
            // wpAccessLast
            // 
            this.wpAccessLast.Controls.Add(this.infoContainer2);
            this.wpAccessLast.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wpAccessLast.IsFinishPage = false;
            this.wpAccessLast.Location = new System.Drawing.Point(0, 0);
            this.wpAccessLast.Name = "wpAccessLast";
            this.wpAccessLast.Size = new System.Drawing.Size(476, 310);
            this.wpAccessLast.TabIndex = 10;
            // 
            // infoContainer2
            // 
            this.infoContainer2.BackColor = System.Drawing.Color.White;
            this.infoContainer2.Controls.Add(this.richTextBox1);
            this.infoContainer2.Controls.Add(this.label14);
            this.infoContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.infoContainer2.Image = ((System.Drawing.Image)(resources.GetObject("infoContainer2.Image")));
            this.infoContainer2.Location = new System.Drawing.Point(0, 0);
            this.infoContainer2.Name = "infoContainer2";
            this.infoContainer2.PageTitle = "Last step to setup MS Access database";
            this.infoContainer2.Size = new System.Drawing.Size(476, 310);
            this.infoContainer2.TabIndex = 0;
            // 
            // richTextBox1
            // 
            this.richTextBox1.Location = new System.Drawing.Point(172, 71);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new System.Drawing.Size(292, 221);
            this.richTextBox1.TabIndex = 9;
            this.richTextBox1.Text = resources.GetString("richTextBox1.Text");
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label14.ForeColor = System.Drawing.Color.Red;
            this.label14.Location = new System.Drawing.Point(169, 55);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(125, 13);
            this.label14.TabIndex = 10;
            this.label14.Text = "Please read carefully";
            // 
            // wpAdminPwd
            // 
            this.wpAdminPwd.Controls.Add(this.header7);
            this.wpAdminPwd.Controls.Add(this.label7);
            this.wpAdminPwd.Controls.Add(this.txtRetypePwd);
            this.wpAdminPwd.Controls.Add(this.label13);
            this.wpAdminPwd.Controls.Add(this.label6);
            this.wpAdminPwd.Controls.Add(this.txtUserNameHint);
            this.wpAdminPwd.Controls.Add(this.label8);
            this.wpAdminPwd.Controls.Add(this.txtAdminUserName);
            this.wpAdminPwd.Controls.Add(this.txtAdminPwd);
            this.wpAdminPwd.Controls.Add(this.chkSampleData);
            this.wpAdminPwd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wpAdminPwd.IsFinishPage = false;
            this.wpAdminPwd.Location = new System.Drawing.Point(0, 0);
            this.wpAdminPwd.Name = "wpAdminPwd";
            this.wpAdminPwd.Size = new System.Drawing.Size(476, 310);
            this.wpAdminPwd.TabIndex = 9;
            this.wpAdminPwd.CloseFromBack += new Admin.Gui.Wizard.PageEventHandler(this.wpAdminPwd_CloseFromBack);
            this.wpAdminPwd.CloseFromNext += new Admin.Gui.Wizard.PageEventHandler(this.wpAdminPwd_CloseFromNext);
            // 
            // header7
            // 
            this.header7.BackColor = System.Drawing.SystemColors.Control;
            this.header7.CausesValidation = false;
            this.header7.Description = "Enter Web Bug Tracker\'s admin password and create sample data";
            this.header7.Dock = System.Windows.Forms.DockStyle.Top;
            this.header7.Image = ((System.Drawing.Image)(resources.GetObject("header7.Image")));
            this.header7.Location = new System.Drawing.Point(0, 0);
            this.header7.Name = "header7";
            this.header7.Size = new System.Drawing.Size(476, 64);
            this.header7.TabIndex = 21;
            this.header7.Title = "Last Step of setup";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(55, 173);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(95, 13);
            this.label7.TabIndex = 17;
            this.label7.Text = "Retype Password:";
            // 
            // txtRetypePwd
            // 
            this.txtRetypePwd.Location = new System.Drawing.Point(156, 170);
            this.txtRetypePwd.Name = "txtRetypePwd";
            this.txtRetypePwd.PasswordChar = '*';
            this.txtRetypePwd.Size = new System.Drawing.Size(159, 21);
            this.txtRetypePwd.TabIndex = 2;
            this.txtRetypePwd.UseSystemPasswordChar = true;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(55, 120);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(95, 13);
            this.label13.TabIndex = 18;
            this.label13.Text = "Admin User Name:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(55, 147);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(89, 13);
            this.label6.TabIndex = 18;
            this.label6.Text = "Admin Password:";
            // 
            // txtUserNameHint
            // 
            this.txtUserNameHint.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtUserNameHint.Location = new System.Drawing.Point(321, 120);
            this.txtUserNameHint.Name = "txtUserNameHint";
            this.txtUserNameHint.ReadOnly = true;
            this.txtUserNameHint.Size = new System.Drawing.Size(151, 14);
            this.txtUserNameHint.TabIndex = 19;
            this.txtUserNameHint.Text = "User name is case sensitive.";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label8.Location = new System.Drawing.Point(40, 95);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(122, 13);
            this.label8.TabIndex = 20;
            this.label8.Text = "Set Admin Password";
            // 
            // txtAdminUserName
            // 
            this.txtAdminUserName.Location = new System.Drawing.Point(156, 116);
            this.txtAdminUserName.Name = "txtAdminUserName";
            this.txtAdminUserName.ReadOnly = true;
            this.txtAdminUserName.Size = new System.Drawing.Size(159, 21);
            this.txtAdminUserName.TabIndex = 0;
            this.txtAdminUserName.Text = "Admin";
            // 
            // txtAdminPwd
            // 
            this.txtAdminPwd.Location = new System.Drawing.Point(156, 143);
            this.txtAdminPwd.Name = "txtAdminPwd";
            this.txtAdminPwd.PasswordChar = '*';
            this.txtAdminPwd.Size = new System.Drawing.Size(159, 21);
            this.txtAdminPwd.TabIndex = 1;
            this.txtAdminPwd.UseSystemPasswordChar = true;
            // 
            // chkSampleData
            // 
            this.chkSampleData.AutoSize = true;
            this.chkSampleData.Location = new System.Drawing.Point(43, 239);
            this.chkSampleData.Name = "chkSampleData";
            this.chkSampleData.Size = new System.Drawing.Size(192, 17);
            this.chkSampleData.TabIndex = 3;
            this.chkSampleData.Text = "Create Sample Data for evaluation";
            this.chkSampleData.UseVisualStyleBackColor = true;
            // 
            // wpMsAccess
            // 
            this.wpMsAccess.Controls.Add(this.label4);
            this.wpMsAccess.Controls.Add(this.header6);
            this.wpMsAccess.Controls.Add(this.label9);
            this.wpMsAccess.Controls.Add(this.btnBrowse);
            this.wpMsAccess.Controls.Add(this.txtAccessDB);
            this.wpMsAccess.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wpMsAccess.IsFinishPage = false;
            this.wpMsAccess.Location = new System.Drawing.Point(0, 0);
            this.wpMsAccess.Name = "wpMsAccess";
            this.wpMsAccess.Size = new System.Drawing.Size(476, 310);
            this.wpMsAccess.TabIndex = 7;
            this.wpMsAccess.CloseFromBack += new Admin.Gui.Wizard.PageEventHandler(this.wpMsAccess_CloseFromBack);
            this.wpMsAccess.CloseFromNext += new Admin.Gui.Wizard.PageEventHandler(this.wpMsAccess_CloseFromNext);
            this.wpMsAccess.ShowFromNext += new System.EventHandler(this.wpMsAccess_ShowFromNext);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(26, 115);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(76, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "Database File:";
            // 
            // header6
            // 
            this.header6.BackColor = System.Drawing.SystemColors.Control;
            this.header6.CausesValidation = false;
            this.header6.Description = "Use MS Access Database";
            this.header6.Dock = System.Windows.Forms.DockStyle.Top;
            this.header6.Image = ((System.Drawing.Image)(resources.GetObject("header6.Image")));
            this.header6.Location = new System.Drawing.Point(0, 0);
            this.header6.Name = "header6";
            this.header6.Size = new System.Drawing.Size(476, 64);
            this.header6.TabIndex = 0;
            this.header6.Title = "MS Access Database";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(21, 87);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(257, 13);
            this.label9.TabIndex = 4;
            this.label9.Text = "Enter the location where the database file is located";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(340, 110);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.TabIndex = 1;
            this.btnBrowse.Text = "Browse...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // txtAccessDB
            // 
            this.txtAccessDB.Location = new System.Drawing.Point(108, 112);
            this.txtAccessDB.Name = "txtAccessDB";
            this.txtAccessDB.Size = new System.Drawing.Size(226, 21);
            this.txtAccessDB.TabIndex = 0;
            // 
            // wpSQLExist
            // 
            this.wpSQLExist.Controls.Add(this.label12);
            this.wpSQLExist.Controls.Add(this.txtSQLDBName);
            this.wpSQLExist.Controls.Add(this.label1);
            this.wpSQLExist.Controls.Add(this.header5);
            this.wpSQLExist.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wpSQLExist.IsFinishPage = false;
            this.wpSQLExist.Location = new System.Drawing.Point(0, 0);
            this.wpSQLExist.Name = "wpSQLExist";
            this.wpSQLExist.Size = new System.Drawing.Size(476, 310);
            this.wpSQLExist.TabIndex = 6;
            this.wpSQLExist.CloseFromBack += new Admin.Gui.Wizard.PageEventHandler(this.wpSQLExist_CloseFromBack);
            this.wpSQLExist.CloseFromNext += new Admin.Gui.Wizard.PageEventHandler(this.wpSQLExist_CloseFromNext);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(21, 90);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(198, 13);
            this.label12.TabIndex = 8;
            this.label12.Text = "Enter the name of SQL server database";
            // 
            // txtSQLDBName
            // 
            this.txtSQLDBName.CausesValidation = false;
            this.txtSQLDBName.Location = new System.Drawing.Point(110, 114);
            this.txtSQLDBName.Name = "txtSQLDBName";
            this.txtSQLDBName.Size = new System.Drawing.Size(251, 21);
            this.txtSQLDBName.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 117);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Database Name:";
            // 
            // header5
            // 
            this.header5.BackColor = System.Drawing.SystemColors.Control;
            this.header5.CausesValidation = false;
            this.header5.Description = "enter SQL server database name";
            this.header5.Dock = System.Windows.Forms.DockStyle.Top;
            this.header5.Image = ((System.Drawing.Image)(resources.GetObject("header5.Image")));
            this.header5.Location = new System.Drawing.Point(0, 0);
            this.header5.Name = "header5";
            this.header5.Size = new System.Drawing.Size(476, 64);
            this.header5.TabIndex = 0;
            this.header5.Title = "Enter name of the database";
            // 
            // wpSQLLogin
            // 
            this.wpSQLLogin.Controls.Add(this.comboAuthenType);
            this.wpSQLLogin.Controls.Add(this.txtPwd);
            this.wpSQLLogin.Controls.Add(this.txtLogin);
            this.wpSQLLogin.Controls.Add(this.label3);
            this.wpSQLLogin.Controls.Add(this.label10);
            this.wpSQLLogin.Controls.Add(this.label2);
            this.wpSQLLogin.Controls.Add(this.txtSQLServerName);
            this.wpSQLLogin.Controls.Add(this.lblServerName);
            this.wpSQLLogin.Controls.Add(this.header3);
            this.wpSQLLogin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wpSQLLogin.IsFinishPage = false;
            this.wpSQLLogin.Location = new System.Drawing.Point(0, 0);
            this.wpSQLLogin.Name = "wpSQLLogin";
            this.wpSQLLogin.Size = new System.Drawing.Size(476, 310);
            this.wpSQLLogin.TabIndex = 4;
            this.wpSQLLogin.CloseFromNext += new Admin.Gui.Wizard.PageEventHandler(this.wpSQLLogin_CloseFromNext);
            this.wpSQLLogin.ShowFromNext += new System.EventHandler(this.wpSQLLogin_ShowFromNext);
            this.wpSQLLogin.CausesValidationChanged += new System.EventHandler(this.wpSQLLogin_CausesValidationChanged);
            // 
            // comboAuthenType
            // 
            this.comboAuthenType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboAuthenType.FormattingEnabled = true;
            this.comboAuthenType.Items.AddRange(new object[] {
            "SQL Server Authentication",
            "Windows Authentication"});
            this.comboAuthenType.Location = new System.Drawing.Point(150, 117);
            this.comboAuthenType.Name = "comboAuthenType";
            this.comboAuthenType.Size = new System.Drawing.Size(251, 21);
            this.comboAuthenType.TabIndex = 1;
            this.comboAuthenType.SelectedIndexChanged += new System.EventHandler(this.comboAuthenType_SelectedIndexChanged);
            // 
            // txtPwd
            // 
            this.txtPwd.Location = new System.Drawing.Point(140, 173);
            this.txtPwd.Name = "txtPwd";
            this.txtPwd.PasswordChar = '*';
            this.txtPwd.Size = new System.Drawing.Size(175, 21);
            this.txtPwd.TabIndex = 3;
            // 
            // txtLogin
            // 
            this.txtLogin.Location = new System.Drawing.Point(140, 146);
            this.txtLogin.Name = "txtLogin";
            this.txtLogin.Size = new System.Drawing.Size(175, 21);
            this.txtLogin.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(40, 176);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(57, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Password:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(40, 120);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(108, 13);
            this.label10.TabIndex = 3;
            this.label10.Text = "Authentication Type:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(40, 149);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(36, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Login:";
            // 
            // txtSQLServerName
            // 
            this.txtSQLServerName.Location = new System.Drawing.Point(140, 90);
            this.txtSQLServerName.Name = "txtSQLServerName";
            this.txtSQLServerName.Size = new System.Drawing.Size(261, 21);
            this.txtSQLServerName.TabIndex = 0;
            this.txtSQLServerName.Validating += new System.ComponentModel.CancelEventHandler(this.txtSQLServerName_Validating);
            // 
            // lblServerName
            // 
            this.lblServerName.AutoSize = true;
            this.lblServerName.Location = new System.Drawing.Point(40, 93);
            this.lblServerName.Name = "lblServerName";
            this.lblServerName.Size = new System.Drawing.Size(73, 13);
            this.lblServerName.TabIndex = 1;
            this.lblServerName.Text = "Server Name:";
            // 
            // header3
            // 
            this.header3.BackColor = System.Drawing.SystemColors.Control;
            this.header3.CausesValidation = false;
            this.header3.Description = "Login SQL server";
            this.header3.Dock = System.Windows.Forms.DockStyle.Top;
            this.header3.Image = ((System.Drawing.Image)(resources.GetObject("header3.Image")));
            this.header3.Location = new System.Drawing.Point(0, 0);
            this.header3.Name = "header3";
            this.header3.Size = new System.Drawing.Size(476, 64);
            this.header3.TabIndex = 0;
            this.header3.Title = "SQL Server";
            // 
            // wpCreate
            // 
            this.wpCreate.Controls.Add(this.pictureBox4);
            this.wpCreate.Controls.Add(this.pictureBox3);
            this.wpCreate.Controls.Add(this.radioExistDB);
            this.wpCreate.Controls.Add(this.radioNewDB);
            this.wpCreate.Controls.Add(this.header2);
            this.wpCreate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wpCreate.IsFinishPage = false;
            this.wpCreate.Location = new System.Drawing.Point(0, 0);
            this.wpCreate.Name = "wpCreate";
            this.wpCreate.Size = new System.Drawing.Size(476, 310);
            this.wpCreate.TabIndex = 3;
            this.wpCreate.CloseFromNext += new Admin.Gui.Wizard.PageEventHandler(this.wpCreate_CloseFromNext);
            // 
            // pictureBox4
            // 
            this.pictureBox4.ErrorImage = global::Admin.Properties.Resources.access;
            this.pictureBox4.Image = global::Admin.Properties.Resources.opendb;
            this.pictureBox4.InitialImage = global::Admin.Properties.Resources.access;
            this.pictureBox4.Location = new System.Drawing.Point(40, 166);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(20, 17);
            this.pictureBox4.TabIndex = 5;
            this.pictureBox4.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = global::Admin.Properties.Resources.newdb;
            this.pictureBox3.Location = new System.Drawing.Point(40, 112);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(20, 17);
            this.pictureBox3.TabIndex = 4;
            this.pictureBox3.TabStop = false;
            // 
            // radioExistDB
            // 
            this.radioExistDB.AutoSize = true;
            this.radioExistDB.Location = new System.Drawing.Point(67, 166);
            this.radioExistDB.Name = "radioExistDB";
            this.radioExistDB.Size = new System.Drawing.Size(146, 17);
            this.radioExistDB.TabIndex = 2;
            this.radioExistDB.Text = "Use an existing database";
            this.radioExistDB.UseVisualStyleBackColor = true;
            // 
            // radioNewDB
            // 
            this.radioNewDB.AutoSize = true;
            this.radioNewDB.Checked = true;
            this.radioNewDB.Location = new System.Drawing.Point(66, 112);
            this.radioNewDB.Name = "radioNewDB";
            this.radioNewDB.Size = new System.Drawing.Size(138, 17);
            this.radioNewDB.TabIndex = 1;
            this.radioNewDB.TabStop = true;
            this.radioNewDB.Text = "Create a new database";
            this.radioNewDB.UseVisualStyleBackColor = true;
            // 
            // header2
            // 
            this.header2.BackColor = System.Drawing.SystemColors.Control;
            this.header2.CausesValidation = false;
            this.header2.Description = "Choose to create new database or use an existing database";
            this.header2.Dock = System.Windows.Forms.DockStyle.Top;
            this.header2.Image = ((System.Drawing.Image)(resources.GetObject("header2.Image")));
            this.header2.Location = new System.Drawing.Point(0, 0);
            this.header2.Name = "header2";
            this.header2.Size = new System.Drawing.Size(476, 64);
            this.header2.TabIndex = 0;
            this.header2.Title = "New or Existing database";
            // 
            // wpDBType
            // 
            this.wpDBType.Controls.Add(this.pictureBox2);
            this.wpDBType.Controls.Add(this.pictureBox1);
            this.wpDBType.Controls.Add(this.header1);
            this.wpDBType.Controls.Add(this.radioMsSQL);
            this.wpDBType.Controls.Add(this.radioMsAccess);
            this.wpDBType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wpDBType.IsFinishPage = false;
            this.wpDBType.Location = new System.Drawing.Point(0, 0);
            this.wpDBType.Name = "wpDBType";
            this.wpDBType.Size = new System.Drawing.Size(476, 310);
            this.wpDBType.TabIndex = 1;
            this.wpDBType.CloseFromNext += new Admin.Gui.Wizard.PageEventHandler(this.wpDBType_CloseFromNext);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::Admin.Properties.Resources.sql;
            this.pictureBox2.Location = new System.Drawing.Point(40, 166);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(20, 17);
            this.pictureBox2.TabIndex = 4;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Admin.Properties.Resources.access;
            this.pictureBox1.Location = new System.Drawing.Point(40, 112);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(20, 17);
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // header1
            // 
            this.header1.BackColor = System.Drawing.SystemColors.Control;
            this.header1.CausesValidation = false;
            this.header1.Description = "Choose the type of database you want to use";
            this.header1.Dock = System.Windows.Forms.DockStyle.Top;
            this.header1.Image = ((System.Drawing.Image)(resources.GetObject("header1.Image")));
            this.header1.Location = new System.Drawing.Point(0, 0);
            this.header1.Name = "header1";
            this.header1.Size = new System.Drawing.Size(476, 64);
            this.header1.TabIndex = 2;
            this.header1.Title = "Choose type of database";
            // 
            // radioMsSQL
            // 
            this.radioMsSQL.AutoSize = true;
            this.radioMsSQL.Location = new System.Drawing.Point(65, 166);
            this.radioMsSQL.Name = "radioMsSQL";
            this.radioMsSQL.Size = new System.Drawing.Size(169, 17);
            this.radioMsSQL.TabIndex = 1;
            this.radioMsSQL.Text = "MS SQL Server 2000 or above";
            this.radioMsSQL.UseVisualStyleBackColor = true;
            // 
            // radioMsAccess
            // 
            this.radioMsAccess.AutoSize = true;
            this.radioMsAccess.Checked = true;
            this.radioMsAccess.Location = new System.Drawing.Point(67, 112);
            this.radioMsAccess.Name = "radioMsAccess";
            this.radioMsAccess.Size = new System.Drawing.Size(148, 17);
            this.radioMsAccess.TabIndex = 0;
            this.radioMsAccess.TabStop = true;
            this.radioMsAccess.Text = "MS Access 2000 or above";
            this.radioMsAccess.UseVisualStyleBackColor = true;
            // 
            // wpSQLNew
            // 
            this.wpSQLNew.Controls.Add(this.header4);
            this.wpSQLNew.Controls.Add(this.txtDbFilePath);
            this.wpSQLNew.Controls.Add(this.label5);
            this.wpSQLNew.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wpSQLNew.IsFinishPage = false;
            this.wpSQLNew.Location = new System.Drawing.Point(0, 0);
            this.wpSQLNew.Name = "wpSQLNew";
            this.wpSQLNew.Size = new System.Drawing.Size(476, 358);
            this.wpSQLNew.TabIndex = 5;
            this.wpSQLNew.CloseFromNext += new Admin.Gui.Wizard.PageEventHandler(this.wpSQLNew_CloseFromNext);
            this.wpSQLNew.ShowFromNext += new System.EventHandler(this.wpSQLNew_ShowFromNext);
            // 
            // header4
            // 
            this.header4.BackColor = System.Drawing.SystemColors.Control;
            this.header4.CausesValidation = false;
            this.header4.Description = "Enter database file name that will be created on sql server.";
            this.header4.Dock = System.Windows.Forms.DockStyle.Top;
            this.header4.Image = ((System.Drawing.Image)(resources.GetObject("header4.Image")));
            this.header4.Location = new System.Drawing.Point(0, 0);
            this.header4.Name = "header4";
            this.header4.Size = new System.Drawing.Size(476, 64);
            this.header4.TabIndex = 0;
            this.header4.Title = "Create New SQL Server Database";
            // 
            // txtDbFilePath
            // 
            this.txtDbFilePath.CausesValidation = false;
            this.txtDbFilePath.Location = new System.Drawing.Point(55, 111);
            this.txtDbFilePath.Name = "txtDbFilePath";
            this.txtDbFilePath.Size = new System.Drawing.Size(341, 21);
            this.txtDbFilePath.TabIndex = 0;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(40, 93);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(263, 13);
            this.label5.TabIndex = 5;
            this.label5.Text = "Database File Name: e.g. C:\\MSSQL\\DATA\\mydb.mdf";
            // 
            // DBWizzard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(476, 358);
            this.Controls.Add(this._wizard);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DBWizzard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Database Setup";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this._wizard.ResumeLayout(false);
            this.wpFirst.ResumeLayout(false);
            this.wpLast.ResumeLayout(false);
            this.infoContainer1.ResumeLayout(false);
            this.wpAccessLast.ResumeLayout(false);
            this.infoContainer2.ResumeLayout(false);
            this.infoContainer2.PerformLayout();
            this.wpAdminPwd.ResumeLayout(false);
            this.wpAdminPwd.PerformLayout();
            this.wpMsAccess.ResumeLayout(false);
            this.wpMsAccess.PerformLayout();
            this.wpSQLExist.ResumeLayout(false);
            this.wpSQLExist.PerformLayout();
            this.wpSQLLogin.ResumeLayout(false);
            this.wpSQLLogin.PerformLayout();
            this.wpCreate.ResumeLayout(false);
            this.wpCreate.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.wpDBType.ResumeLayout(false);
            this.wpDBType.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.wpSQLNew.ResumeLayout(false);
            this.wpSQLNew.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Builds all pages and wires the page events; nothing else is set up, so every later
        /// decision comes from the control defaults and user input.
        /// </summary>
        public DBWizzard()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Shared by the creation and connection-test error paths; SQL exceptions from the
        /// existing-database test are shown but not written here.
        /// </summary>
        private Logger _Loger = Logger.GetLogger("AdminLog");

        #region wpDBType CloseFromNext
        /// <summary>
        /// Runs on leaving the type page. It relabels the next page's choices so they name the
        /// engine picked here.
        /// </summary>
        private void wpDBType_CloseFromNext(object sender, Gui.Wizard.PageEventArgs e)
        {
            // Only the radio labels change here. Which engine is used is read again from these
            // radios on every later page and property.
            if (this.radioMsSQL.Checked)
            {
                radioNewDB.Text = "Create new MS SQL server database";
                radioExistDB.Text = "Use existing MS SQL server database";
            }
            else
            {
                radioNewDB.Text = "Create new MS Access database";
                radioExistDB.Text = "Use existing MS Access database";
            }
        }
        #endregion

        #region wpCreate CloseFromNext

        /// <summary>
        /// Sends the flow to the engine-specific page. The Access branch skips the SQL login and
        /// name pages, which come earlier in the page order.
        /// </summary>
        private void wpCreate_CloseFromNext(object sender, Gui.Wizard.PageEventArgs e)
        {
            // The two type radios share one container, so exactly one is checked and this test
            // agrees with the radioMsSQL tests used elsewhere.
            if (this.radioMsAccess.Checked)
            {
                e.Page = wpMsAccess;
            }
            else
            {
                e.Page = wpSQLLogin;
            }
        }

        #endregion

        #region wpMsAccess events
        /// <summary>
        /// Going back from the Access page always returns to the new/existing choice. Without this,
        /// the wizard would land on the SQL name page just before it in the page order.
        /// </summary>
        private void wpMsAccess_CloseFromBack(object sender, Gui.Wizard.PageEventArgs e)
        {
            e.Page = wpCreate;
        }

        /// <summary>
        /// The Access file page decides where to go next. For an existing file, the connection is
        /// tested and the flow finishes. For a new file, the flow goes on to the admin password
        /// page, and nothing is created yet.
        /// </summary>
        private void wpMsAccess_CloseFromNext(object sender, Gui.Wizard.PageEventArgs e)
        {
            // On failure ValidateAccessPage has already set e.Page to this page, so returning
            // keeps the user here.
            if (!ValidateAccessPage(e))
                return;

            if (this.radioExistDB.Checked)
            {
                try
                {
                    // Throws if the file cannot be opened, so the jump to the finish page happens
                    // only after a successful open.
                    TestAccessConnection();
                    e.Page = wpLast;
                }
                catch (Exception exception)
                {
                    string msg = "Open Access Database Failed!";
                    _Loger.Error(msg, exception);
                    DatabaseForm.ShowErrorMsgBox(this, msg + " " + exception.Message);
                    // A failed open keeps the user on the file page so the path can be corrected.
                    e.Page = wpMsAccess;
                }
            }
            else
            {
                // A new file is only checked to be non-blank here; the file is made later, after
                // the admin password is accepted.
                e.Page = wpAdminPwd;
            }
        }

        /// <summary>
        /// Builds a new Access file and runs every schema script in the listed order: table scripts
        /// first, then the procedure scripts. The admin password is set only after all scripts have
        /// run. Any exception propagates to the caller, which reports it and sends the user back to
        /// the file page.
        /// </summary>
        private void CreateNewAccessDatabase()
        {
            // Logs the raw path as entered, before any attempt to create it.
            _Loger.Info("creating access database " + txtAccessDB.Text);
            OleDatabase oleDB = null;
            try
            {
                // Assigned inside try so the finally block can tell whether there is anything to
                // disconnect.
                oleDB = new OleDatabase();
                // The file is created before connecting, because the connect call opens the path
                // just created.
                oleDB.CreateDatabse(txtAccessDB.Text);
                oleDB.AccessConnect(txtAccessDB.Text);
                IDataAccess aDataAccess = new OleDbDataAccess(oleDB);

                DbCreator aCreator = new DbCreator(aDataAccess);
                // Each script runs on the same connection. A throw from any script skips all later
                // scripts and the admin data, leaving the new file with only the earlier scripts
                // applied.
                aCreator.ExecuteScript(Properties.Resources.Access_TableBasicCreate);
                aCreator.ExecuteScript(Properties.Resources.Access_MetaData);
                aCreator.ExecuteScript(Properties.Resources.Access_TableCustFldCreate);
                aCreator.ExecuteScript(Properties.Resources.Access_TableUserRoleCreate);
                aCreator.ExecuteScript(Properties.Resources.Access_TableFilterCreate);
                aCreator.ExecuteScript(Properties.Resources.Access_MetaDataRight);

                // Procedure scripts follow the table scripts, so the tables they use already exist
                // when they run.
                aCreator.ExecuteScript(Properties.Resources.Access_SpBasic);
                aCreator.ExecuteScript(Properties.Resources.Access_SpProject);
                aCreator.ExecuteScript(Properties.Resources.Access_SpBug);
                aCreator.ExecuteScript(Properties.Resources.Access_SpCustField);
                aCreator.ExecuteScript(Properties.Resources.Access_spMetaData);
                aCreator.ExecuteScript(Properties.Resources.Access_SpFilter);
                aCreator.ExecuteScript(Properties.Resources.Access_SpList);
                aCreator.ExecuteScript(Properties.Resources.Access_SpUserRole);
                aCreator.ExecuteScript(Properties.Resources.Access_SpWorkflow);

                // This uses the password already checked by ValidateAdminPwd.
                aCreator.AddInitialData(txtAdminPwd.Text);

                // Sample data goes in after the initial admin data, and only when the box is
                // ticked.
                if (chkSampleData.Checked)
                    aCreator.AddSampleData();

                _Loger.Info("Access database " + txtAccessDB.Text + " created");
            }
            finally
            {
                // Disconnects even when a script throws, so a failed attempt does not leave the
                // new file held open.
                if (oleDB != null)
                    oleDB.Disconnect();
            }

        }

        #endregion

        #region wpSQLLogin events
        /// <summary>
        /// Login details are only checked here, not tested against the server. The first real
        /// connection happens on the database name page.
        /// </summary>
        private void wpSQLLogin_CloseFromNext(object sender, Gui.Wizard.PageEventArgs e)
        {
            // ValidateSqlLoginPage has already kept the user here on failure.
            if (!ValidateSqlLoginPage(e))
                return;

            // Goes to the name page for both new and existing databases; that page decides between
            // testing and creation.
            e.Page = wpSQLExist;
        }

        /// <summary>
        /// Whitespace-only input counts as empty, but the untrimmed text is what later goes into
        /// the connection string. Login is required only for index 0, which is "SQL Server
        /// Authentication" in the combo's item order.
        /// </summary>
        private bool ValidateSqlLoginPage(Gui.Wizard.PageEventArgs e)
        {
            // A value made only of spaces, such as "   ", trims to empty and is rejected.
            if (this.txtSQLServerName.Text.Trim() == string.Empty)
            {
                DatabaseForm.ShowErrorMsgBox(this, "SQL server name cannot be empty.");
                errorProvider1.SetError(txtSQLServerName, "SQL server name cannot be empty.");
                ValidateFailed(e, wpSQLLogin);
                return false;
            }

            // Clears any earlier error marker once the field passes.
            errorProvider1.SetError(txtSQLServerName, "");

            // With Windows authentication (index 1) the login may be empty, because the combo
            // handler cleared and disabled it.
            if (comboAuthenType.SelectedIndex == 0)
            {
                if (txtLogin.Text.Trim() == string.Empty)
                {
                    DatabaseForm.ShowErrorMsgBox(this, "SQL server login cannot be empty.");

                    errorProvider1.SetError(txtLogin, "SQL server login cannot be empty.");
                    ValidateFailed(e, wpSQLLogin);
                    return false;
                }

                errorProvider1.SetError(txtLogin, "");
            }
            return true;
        }
        /// <summary>
        /// Rejects a file path that is blank after trimming and clears the marker when it is filled
        /// in.
        /// </summary>
        private bool ValidateSqlNewDBPage(Gui.Wizard.PageEventArgs e)
        {
            if (txtDbFilePath.Text.Trim() == string.Empty)
            {
                DatabaseForm.ShowErrorMsgBox(this, "Database file path cannot be empty.");

                errorProvider1.SetError(txtDbFilePath, "Database file path cannot be empty.");
                ValidateFailed(e, wpSQLExist);
                return false;
            }

            errorProvider1.SetError(txtDbFilePath, string.Empty);
            return true;
        }

        /// <summary>
        /// The password must be non-blank after trimming. The retyped copy must compare equal to
        /// it, and the untrimmed value is what gets stored.
        /// </summary>
        private bool ValidateAdminPwd(Gui.Wizard.PageEventArgs e)
        {
            // A password of only spaces is rejected, but "  x " passes and is stored with its
            // spaces.
            if (txtAdminPwd.Text.Trim() == string.Empty)
            {
                DatabaseForm.ShowErrorMsgBox(this, "Admin's password cannot be empty.");

                errorProvider1.SetError(txtAdminPwd, "Admin's password cannot be empty.");
                ValidateFailed(e, wpAdminPwd);
                return false;
            }
            errorProvider1.SetError(txtAdminPwd, string.Empty);

            // Compares the raw texts, so "abc " against "abc" or "Abc" against "abc" counts as a
            // mismatch.
            if (txtAdminPwd.Text.CompareTo(txtRetypePwd.Text) != 0)
            {
                DatabaseForm.ShowErrorMsgBox(this, "Password entered are not the same.");

                errorProvider1.SetError(txtRetypePwd, "Password entered are not the same.");
                ValidateFailed(e, wpAdminPwd);
                return false;
            }

            errorProvider1.SetError(txtRetypePwd, "");
            return true;
        }
        /// <summary>
        /// Applies to both new and existing SQL databases, since both paths go through the name
        /// page.
        /// </summary>
        private bool ValidateSqlDbNamePage(Gui.Wizard.PageEventArgs e)
        {
            if (this.txtSQLDBName.Text.Trim() == string.Empty)
            {
                DatabaseForm.ShowErrorMsgBox(this, "Database name cannot be empty");
                errorProvider1.SetError(txtSQLDBName, "Database name cannot be empty");
                ValidateFailed(e, wpSQLExist);
                return false;
            }

            errorProvider1.SetError(txtSQLDBName, string.Empty);
            return true;
        }

        /// <summary>
        /// Only checks that a path was entered; whether the file exists or can be opened is left to
        /// the test or the creation step.
        /// </summary>
        private bool ValidateAccessPage(Gui.Wizard.PageEventArgs e)
        {
            if (this.txtAccessDB.Text.Trim() == string.Empty)
            {
                DatabaseForm.ShowErrorMsgBox(this, "Access database file name cannot be empty");
                errorProvider1.SetError(txtAccessDB, "Access database file name cannot be empty");
                ValidateFailed(e, wpMsAccess);
                return false;
            }

            errorProvider1.SetError(txtAccessDB, string.Empty);
            return true;
        }
        /// <summary>
        /// Setting e.Page to the page being left keeps the user on it, so the current page is what
        /// callers pass after a failed check.
        /// </summary>
        private void ValidateFailed(Admin.Gui.Wizard.PageEventArgs e, Admin.Gui.Wizard.WizardPage next)
        {
            // The handler's caller returns right after this, so this assignment is the final
            // e.Page for that transition.
            e.Page = next;
        }

        /// <summary>
        /// With an existing database, Back returns to the login page. Otherwise the wizard's
        /// default back target applies.
        /// </summary>
        private void wpSQLExist_CloseFromBack(object sender, Gui.Wizard.PageEventArgs e)
        {
            // Only the existing-database case is redirected here; for a new database e.Page keeps
            // the wizard's own back target.
            if (this.radioExistDB.Checked)
                e.Page = this.wpSQLLogin;
        }
        #endregion




        #region wpSQLLogin_ShowFromNext

        /// <summary>
        /// Resets to SQL Server Authentication every time the page is entered going forward. The
        /// login fields are therefore re-enabled, and an earlier Windows choice is not remembered.
        /// </summary>
        private void wpSQLLogin_ShowFromNext(object sender, System.EventArgs e)
        {
            // Setting the index raises SelectedIndexChanged when the value changes, which enables
            // the login and password boxes again.
            comboAuthenType.SelectedIndex = 0;
        }

        /// <summary>
        /// Runs both for user picks and for the reset in wpSQLLogin_ShowFromNext.
        /// </summary>
        private void comboAuthenType_SelectedIndexChanged(object sender, System.EventArgs e)
        {

            if (comboAuthenType.SelectedIndex == 0)
            {
                // SQL Server authentication needs both boxes editable; their earlier text is kept.
                txtLogin.Enabled = txtPwd.Enabled = true;
            }
            else
            {
                // Windows authentication empties login and password. ConnectionString and
                // TestSQLConnection then pass empty strings for both.
                txtLogin.Enabled = txtPwd.Enabled = false;
                txtLogin.Text = txtPwd.Text = string.Empty;
            }
        }

        #endregion

        private void chkSampleData_CheckedChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Built from the current control values each time it is read, so it reflects the last page
        /// state, not a value captured at finish.
        /// </summary>
        public string ConnectionString
        {
            // Reads the controls at call time, so a caller reading this after the dialog closes
            // gets the values as they were left.
            get
            {
                // Access is the default; any state without the SQL radio checked yields an Access
                // string.
                if (radioMsSQL.Checked)
                {
                    // Passes the four texts untrimmed; under Windows authentication login and
                    // password are empty strings.
                    return SqlDatabase.FormatCnnString(txtSQLServerName.Text, txtSQLDBName.Text, txtLogin.Text, txtPwd.Text);
                }
                else
                {
                    // Only the Access path is used; the SQL fields are ignored even if filled.
                    return OleDatabase.FormatCnnString(txtAccessDB.Text);
                }


            }
        }

        /// <summary>
        /// Jet covers every case where MS SQL is not selected.
        /// </summary>
        public DatabaseType DatabaseType
        {
            get
            {
                // Uses the same test as ConnectionString, so the type and the string always
                // describe the same engine.
                if (radioMsSQL.Checked)
                {
                    return DatabaseType.MSSQL;
                }

                return DatabaseType.MSACCESS;
            }
        }

        #region SQL DB pages

        /// <summary>
        /// For an existing database, the server and database name are tested here. On success the
        /// flow finishes. For a new database, the flow moves to the admin password page, where
        /// creation happens.
        /// </summary>
        private void wpSQLExist_CloseFromNext(object sender, Gui.Wizard.PageEventArgs e)
        {
            // On a blank name the validator keeps the user on this page.
            if (!ValidateSqlDbNamePage(e))
                return;

            string extraMsg = string.Empty;
            if (radioExistDB.Checked)
            {
                try
                {
                    // Throws on failure, so the finish page is set only after a successful open
                    // and close.
                    TestSQLConnection();
                    e.Page = wpLast;
                }
                catch (SqlException exception)
                {
                    // extraMsg is always empty here, so the message is the server's text plus the
                    // log hint.
                    DatabaseForm.ShowErrorMsgBox(this, exception.Message + extraMsg + "\nSee log file for more infomation.");
                    // Stays on the name page so the database name can be changed and retried.
                    e.Page = wpSQLExist;
                }
                catch (Exception exception)
                {
                    // Non-SQL failures are logged with the exception before the message box is
                    // shown.
                    string msg = "Connect Database Failed!";
                    _Loger.Error(msg, exception);
                    DatabaseForm.ShowErrorMsgBox(this, msg + " " + exception.Message);
                    e.Page = wpSQLExist;
                }
            }
            else
            {
                // No connection is tried for a new database; the server is first contacted when
                // creation runs on the password page.
                e.Page = wpAdminPwd;
            }
        }

        /// <summary>
        /// The wait cursor is restored in finally, so a failure during creation does not leave it
        /// stuck.
        /// </summary>
        private void CreateNewSQLDB()
        {
            // Logs before the wait cursor is set, so the entry appears even if setting up creation
            // fails.
            _Loger.Info("creating SQL database");

            try
            {
                // Set inside try so the finally block restores it on every path out.
                this.Cursor = Cursors.WaitCursor;
                string mdfFile = txtDbFilePath.Text;
                // Adds the extension only when missing. For example, "C:\MSSQL\DATA\bugs" becomes
                // "C:\MSSQL\DATA\bugs.mdf", and the log name derived below is
                // "C:\MSSQL\DATA\bugs.ldf".
                if (!mdfFile.EndsWith("mdf"))
                    mdfFile += ".mdf";

                string ldfFile = mdfFile.Replace(".mdf", ".ldf");

                // Passes the raw server, database, login and password text, the admin password and
                // the sample-data flag; any exception reaches wpAdminPwd_CloseFromNext, which
                // reports it.
                DatabaseForm.CreateDatabase(txtSQLServerName.Text, txtSQLDBName.Text,
                                 txtLogin.Text, txtPwd.Text, null, null, txtAdminPwd.Text,
                                chkSampleData.Checked);

                _Loger.Info("SQL database created");
            }
            finally
            {
                // Sets the standard arrow rather than the cursor in use before, so any other
                // cursor the form had is not brought back.
                this.Cursor = Cursors.Arrow;
            }
        }
        #endregion

        #region TestConnection
        /// <summary>
        /// Opens and immediately closes a connection with the entered values. Any exception from
        /// creating the data access reaches the caller as a failed test.
        /// </summary>
        private void TestSQLConnection()
        {
            // Built the same way as ConnectionString, so a passing test means the string handed to
            // the caller can connect.
            string connStr = SqlDatabase.FormatCnnString(txtSQLServerName.Text, txtSQLDBName.Text,
                txtLogin.Text, txtPwd.Text);

            DBParam oDbParam = new DBParam();
            oDbParam.ConnectionString = connStr;
            oDbParam.DatabaseType = DatabaseType.MSSQL;
            // The factory call is what opens the connection; if it throws, Disconnect below is not
            // reached.
            IDataAccess dataAccess = DataAccessFactory.CreateDataAccess(oDbParam);

            dataAccess.Disconnect();
        }

        /// <summary>
        /// Same check as for SQL, against the Access file path.
        /// </summary>
        private void TestAccessConnection()
        {
            // Uses the same Access string format as ConnectionString.
            string connStr = OleDatabase.FormatCnnString(txtAccessDB.Text);

            DBParam oDbParam = new DBParam();
            oDbParam.ConnectionString = connStr;
            oDbParam.DatabaseType = DatabaseType.MSACCESS;
            IDataAccess dataAccess  = DataAccessFactory.CreateDataAccess(oDbParam);


            dataAccess.Disconnect();
        }
        #endregion

        /// <summary>
        /// The checkbox lives on the admin password page, so its visibility is set before the user
        /// reaches it.
        /// </summary>
        private void wpSQLNew_ShowFromNext(object sender, System.EventArgs e)
        {
            // Sample data only applies when a new database is being created.
            chkSampleData.Visible = this.radioNewDB.Checked;
        }

        /// <summary>
        /// Set again on the Access path because the user may have changed the new or existing
        /// choice since an earlier pass.
        /// </summary>
        private void wpMsAccess_ShowFromNext(object sender, System.EventArgs e)
        {
            chkSampleData.Visible = this.radioNewDB.Checked;
        }

        /// <summary>
        /// Shown only after a successful test or creation, as every handler that sets e.Page to
        /// wpLast does so after the risky step.
        /// </summary>
        private void wpLast_ShowFromNext(object sender, System.EventArgs e)
        {
            // Once the final page is shown, the database is already created or verified. Back and
            // Cancel are turned off so the dialog can only be finished.
            this._wizard.BackEnabled = false;
            // The finish button is left as the only way out of the dialog.
            this._wizard.CancelEnabled = false;
        }

        /// <summary>
        /// Changes only the dialog title; the chosen path goes into txtAccessDB either way.
        /// </summary>
        private void btnBrowse_Click(object sender, System.EventArgs e)
        {
            // The same dialog serves both modes, and only the title changes. CheckFileExists is
            // off so a path for a new file can be chosen.
            if (radioExistDB.Checked)
                openFileDlg.Title = "Open Access Database";
            else
                openFileDlg.Title = "Create New Access Database";

            // Cancelling the dialog leaves any path already typed unchanged.
            if (openFileDlg.ShowDialog() == DialogResult.OK)
            {
                txtAccessDB.Text = openFileDlg.FileName;
            }

        }
        #region wpLast
        private void wpLast_CloseFromNext(object sender, Gui.Wizard.PageEventArgs e)
        {
        }
        #endregion
        #region wpSQLLogin
        private void wpSQLLogin_CausesValidationChanged(object sender, System.EventArgs e)
        {

        }
        #endregion

        #region wpSQLLogin validation
        private void txtSQLServerName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
        #endregion

        #region wpSQLNew CloseFromNext
        private void wpSQLNew_CloseFromNext(object sender, Gui.Wizard.PageEventArgs e)
        {
            ValidateSqlNewDBPage(e);
        }
        #endregion

        #region AdminPwd
        /// <summary>
        /// All creation happens here, after the password checks pass. When the new-database radio
        /// is not checked, e.Page is left as the wizard set it.
        /// </summary>
        private void wpAdminPwd_CloseFromNext(object sender, Gui.Wizard.PageEventArgs e)
        {
            // On a failed check the validator keeps the user on this page and nothing is created.
            if (!ValidateAdminPwd(e))
                return;

            // The Access branch is chosen by radioMsAccess; since the type radios are exclusive,
            // the else branch is the SQL Server case.
            if (radioMsAccess.Checked)
            {
                try
                {
                    if (radioNewDB.Checked)
                    {
                        CreateNewAccessDatabase();
                        // A new Access database goes to the page with extra Access instructions
                        // rather than straight to the finish page.
                        e.Page = wpAccessLast;
                    }
                }
                catch (Exception exception)
                {
                    // Any failure, including one from a single script, is logged and reported the
                    // same way.
                    _Loger.Error("create access database failed.", exception);
                    DatabaseForm.ShowErrorMsgBox(this, "create access database failed. " + exception.Message);
                    // After a failed Access creation, the user returns to the file page to change
                    // the path.
                    e.Page = wpMsAccess;                                       
                }                
            }
            else
            {
                // SQL creation errors are split so server errors and other failures get different
                // messages.
                try
                {
                    if (radioNewDB.Checked)
                    {
                        // CreateNewSQLDB restores the cursor itself, so the catch blocks below
                        // need not.
                        CreateNewSQLDB();
                        // A new SQL database goes straight to the finish page, with no extra
                        // instruction page as on the Access path.
                        e.Page = wpLast;
                    }

                }
                catch (SqlException exception)
                {
                    // The server's message comes first, followed directly by the generic failure
                    // text.
                    DatabaseForm.ShowErrorMsgBox(this, exception.Message + "Create Database Failed!\nSee log file for more infomation.");
                    _Loger.Error("create database failed", exception);

                    // After a failed SQL creation, the user returns to the database name page,
                    // where server-side errors are most often corrected.
                    e.Page = wpSQLExist;
                }
                catch (Exception exception)
                {
                    // Failures that are not SqlException, such as ones from DatabaseForm setup,
                    // are logged before being shown.
                    _Loger.Error("Create Database Failed!", exception);
                    DatabaseForm.ShowErrorMsgBox(this, "Create Database Failed! " + exception.Message);
                    e.Page = wpSQLExist;
                }
            }           
        }

        /// <summary>
        /// Back from the password page returns to whichever location page fed it: the Access file
        /// page or the SQL name page.
        /// </summary>
        private void wpAdminPwd_CloseFromBack(object sender, Gui.Wizard.PageEventArgs e)
        {
            // Matches the engine test used on the way forward, so Back returns to the page that
            // led here.
            if (radioMsAccess.Checked)
            {
                e.Page = wpMsAccess;
            }
            else
            {
                // The SQL name page is where both new and existing SQL paths arrive before the
                // password page.
                e.Page = wpSQLExist;
            }
        }
        #endregion
    }
}
