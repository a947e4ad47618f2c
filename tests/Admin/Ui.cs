using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace BugTracker.Tests.Admin
{
    /// <summary>
    /// Drives the Admin forms in-process as a user would: clicks their buttons and answers the
    /// dialogs (message boxes, edit forms) they open modally, which would otherwise block.
    /// </summary>
    static class Ui
    {
        static readonly BlockingCollection<Action> s_queue = new BlockingCollection<Action>();

        static Ui()
        {
            Thread t = new Thread(() => { foreach (Action a in s_queue.GetConsumingEnumerable()) a(); });
            t.IsBackground = true;
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
        }

        /// <summary>
        /// Runs f on the one thread that makes and drives every form of these tests: Mono's
        /// libgdiplus lays out text unsafely when several threads do it.
        /// </summary>
        public static T Run<T>(Func<T> f)
        {
            T result = default(T);
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                s_queue.Add(() =>
                {
                    try { result = f(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                error.Throw();
            return result;
        }

        public static void Run(Action a)
        {
            Run<object>(() => { a(); return null; });
        }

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
                if (dialog == null)
                    return;
                if (titles.Count > 20)
                    { dialog.DialogResult = DialogResult.Cancel; return; }
                titles.Add(dialog.Text);
                answer(dialog);
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            Application.DoEvents();
            Settle();
            return titles;
        }

        /// <summary>
        /// Finalizes the closed dialogs now, while no text is laid out (libgdiplus again).
        /// </summary>
        public static void Settle()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>Message boxes are answered with OK / Yes.</summary>
        public static List<string> Click(Control root, string buttonName)
        {
            return Answering(Yes, Find<Button>(root, buttonName).PerformClick);
        }

        public static void Yes(Form dialog)
        {
            dialog.DialogResult = dialog.Text == "Confirm" ? DialogResult.Yes : DialogResult.OK;
        }
    }
}
