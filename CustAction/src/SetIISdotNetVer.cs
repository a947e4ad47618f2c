/*
 * Sets the ASP.NET version of an IIS virtual directory as a step after installation. The
 * after-install hook turns the "site" context parameter into a metabase path ending in /ROOT,
 * joins it with "vdir", and passes both to SetAspNetVersion. That method finds the framework
 * folder beside the running runtime and runs aspnet_regiis -s on the path. Progress is written to
 * a text file on the C drive.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Collections;
using System.Configuration.Install;
using System.Runtime.InteropServices;

namespace CustAction
{
    [RunInstaller(true)]
    public class SetIISdotNetVer : Installer
    {
        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AfterInstall += new System.Configuration.Install.InstallEventHandler(this.SetIISdotNetVer_AfterInstall);
        }

        #endregion
        /// <summary>
        /// InitializeComponent subscribes the empty AfterInstall handler; the work is done in the
        /// OnAfterInstall override instead.
        /// </summary>
        public SetIISdotNetVer()
        {
            InitializeComponent();
        }

        private void SetIISdotNetVer_AfterInstall(object sender, InstallEventArgs e)
        {

        }
        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
        }


        /// <summary>
        /// The base call comes first so the AfterInstall event is raised before the IIS change.
        /// Both parameters come from the installer context; a missing "site" makes IndexOf throw.
        /// </summary>
        protected override void OnAfterInstall(IDictionary savedState)
        {
            base.OnAfterInstall(savedState);

            string vdir = Context.Parameters["vdir"];
            string site = Context.Parameters["site"];
            // Searching from index 1 skips a leading slash; for example "/LM/W3SVC/1" finds the
            // slash at index 3, leaving "/W3SVC/1" and then "/W3SVC/1/ROOT".
            int pos = site.IndexOf('/', 1);
            if (pos == -1)
                throw new Exception("Cannot find virtual directory, you need to set Asp.Net version manually.");
            site = site.Substring(pos, site.Length - pos);
            site += "/ROOT";

            SetAspNetVersion("v2.0.50727", site, vdir);
        }

        private static void SetAspNetVersion(string frameworkVersion, string site, string vdir)
        {
            // For "v1.1.4322" nothing is done at all.
            if (frameworkVersion != "v1.1.4322")
            {
                //check if .net framework version exists
                string ver_path;
                string framworkdir = RuntimeEnvironment.GetRuntimeDirectory();
                if (!framworkdir.Contains(frameworkVersion))
                    throw new Exception("Unexpected .Net framework version.");

                FileStream fs = new FileStream(@"c:\install.txt", FileMode.Create);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine(framworkdir);

                //replace the version folder of the path with the new version.
                int pos = framworkdir.Remove(framworkdir.Length - 1, 1).LastIndexOf(@"\");
                ver_path = framworkdir.Remove(pos, framworkdir.Length - pos);
                ver_path = ver_path + @"\" + frameworkVersion + @"\";
                sw.WriteLine(ver_path);


                if (!System.IO.Directory.Exists(ver_path))
                    throw new Exception("Cannot find framework version(v2.0.50727). Check if correct framework is installed");


                // Runs aspnet_regiis -s on the combined metabase path with any double quotes
                // removed, and waits for it to exit.
                Process proc = new Process();
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.RedirectStandardError = true;
                proc.StartInfo.FileName = ver_path + @"aspnet_regiis";
                string metabasePath = (site + "/" + vdir).Replace("\"", string.Empty);
                proc.StartInfo.Arguments = "-s \"" + metabasePath + "\"";
                bool res = proc.Start();
                proc.WaitForExit();

                // res only records whether the process started, not its exit code.
                sw.WriteLine(res);
                sw.Close();
                fs.Close();
            }
        }
    }
}
