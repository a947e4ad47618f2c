using System;
using System.Collections;
using System.Configuration.Install;
using CustAction;
using Xunit;

namespace BugTracker.Tests.CustAction
{
    public class SetIISdotNetVerTest
    {
        // Windows Installer's host fills the context from its command line and raises AfterInstall
        // at the end of Install; Mono's installer classes do neither, so the test does it.
        class InstallerHost : SetIISdotNetVer
        {
            public Exception AfterInstall(string site)
            {
                Context = new InstallContext();
                Context.Parameters["site"] = site;
                Context.Parameters["vdir"] = "BugTracker";
                return Record.Exception(() => OnAfterInstall(new Hashtable()));
            }
        }

        static Exception InstallOn(string site)
        {
            return new InstallerHost().AfterInstall(site);
        }

        [Fact]
        public void AfterInstallRegistersOnlyOnTheAspNet2Runtime()
        {
            // The site's metabase path is read and the ASP.NET 2.0 runtime is looked for next;
            // Mono's runtime folder is not v2.0.50727, so the registration stops there.
            Assert.Contains("Unexpected .Net framework version", InstallOn("/LM/W3SVC/1").Message);
            Assert.Contains("Cannot find virtual directory", InstallOn("W3SVC").Message);
        }
    }
}
