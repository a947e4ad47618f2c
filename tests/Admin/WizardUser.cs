using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Admin;
using Admin.Gui.Wizard;

namespace BugTracker.Tests.Admin
{
    /// <summary>
    /// A user in front of the setup wizard: fills the fields of the page shown and presses its
    /// buttons. Each press returns the titles of the message boxes it brought up.
    /// </summary>
    class WizardUser : IDisposable
    {
        public readonly DBWizzard Wizard;

        public WizardUser()
            : this(new DBWizzard())
        {
            Wizard.Show();
            Application.DoEvents();
        }

        /// <summary>At a wizard already shown, as the main window's.</summary>
        public WizardUser(DBWizzard wizard)
        {
            Wizard = wizard;
        }

        public void Dispose()
        {
            Wizard.Dispose();
        }

        public string Page
        {
            get { return Ui.All(Wizard).OfType<WizardPage>().Single(p => p.Visible).Name; }
        }

        public List<string> Press(string text)
        {
            Button b = Ui.All(Wizard).OfType<Button>().Single(x => x.Text == text);
            return Ui.Answering(Ui.Yes, b.PerformClick);
        }

        public List<string> Next()
        {
            return Press(Ui.All(Wizard).OfType<Button>().Any(b => b.Text == "Finish") ? "Finish" : "Next >");
        }

        public void Type(string textBox, string text)
        {
            Ui.Find<TextBox>(Wizard, textBox).Text = text;
        }

        public void Choose(string radio)
        {
            Ui.Find<RadioButton>(Wizard, radio).Checked = true;
        }

        /// <summary>Welcome, database type, new or existing: up to the Access file page.</summary>
        public void ToAccessFile(bool newDatabase, string file)
        {
            Next();
            Choose("radioMsAccess");
            Next();
            Choose(newDatabase ? "radioNewDB" : "radioExistDB");
            Next();
            Type("txtAccessDB", file);
        }

        /// <summary>Creates a new Access database through every page and finishes.</summary>
        public static string CreateAccessDatabase(string file, bool sampleData, string adminPassword = "secret")
        {
            using (WizardUser u = new WizardUser())
            {
                u.ToAccessFile(true, file);
                u.Next();
                u.Type("txtAdminPwd", adminPassword);
                u.Type("txtRetypePwd", adminPassword);
                Ui.Find<CheckBox>(u.Wizard, "chkSampleData").Checked = sampleData;
                u.Next();
                u.Next();
                u.Next();
                if (u.Wizard.DialogResult != DialogResult.OK)
                    throw new InvalidOperationException("the wizard did not finish on " + u.Page);
                return u.Wizard.ConnectionString;
            }
        }
    }
}
