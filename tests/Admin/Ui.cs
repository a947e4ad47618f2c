using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BugTracker.Tests.Admin
{
    /// <summary>
    /// Drives the Admin forms in-process as a user would: clicks their buttons and answers the
    /// dialogs (message boxes, edit forms) they open modally, which would otherwise block.
    /// </summary>
    static class Ui
    {
        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).Single();
        }

        public static IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control d in All(c))
                    yield return d;
            }
        }

        /// <summary>
        /// Runs action; every modal dialog opened meanwhile is handed to answer, which must close
        /// it. Returns the titles of those dialogs.
        /// </summary>
        public static List<string> Answering(Action<Form> answer, Action action)
        {
            List<string> titles = new List<string>();
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (dialog == null || titles.Count > 20)
                    return;
                titles.Add(dialog.Text);
                answer(dialog);
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            Application.DoEvents();
            return titles;
        }

        /// <summary>Message boxes are answered with OK / Yes.</summary>
        public static List<string> Click(Control root, string buttonName)
        {
            Button b = Find<Button>(root, buttonName);
            return Answering(Yes, b.PerformClick);
        }

        public static void Yes(Form dialog)
        {
            dialog.DialogResult = dialog.Text == "Confirm" ? DialogResult.Yes : DialogResult.OK;
        }
    }
}
