using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using MiveRa.Controller;
using MiveRa.Code;
using MiveRa.BLL;
using NorroVik;
namespace NorroVik {
	public class Global : HttpApplication {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;
		private string strSourceName = "Application";
		public Global() {
			InitializeComponent();
		}

		protected void Application_Start(Object sender, EventArgs e) {
			// Fired when the application is started
			Utils.Settings.Load();
		}

		/// <summary>
		/// Rebuilds the session from the forms authentication cookie, since session state may be
		/// lost while the cookie is still valid.
		/// </summary>
		protected void Session_Start(Object sender, EventArgs e) {
			RegCodePreProcessor regPreProc = new RegCodePreProcessor();
			// This cookie name must match the one read in SecureModule.
			HttpCookie tktCookie = Context.Request.Cookies[".IXRELORWEBBASEBUGTRACKER"];
			AspUserState state = new AspUserState(new System.Web.UI.Page());
			if (tktCookie != null)
			{
				// Decrypt throws on a damaged or foreign value, or gives null: the user is then
				// logged out.
				FormsAuthenticationTicket ticket = null;
				try
				{
					ticket = FormsAuthentication.Decrypt(tktCookie.Value);
				}
				catch (Exception)
				{
				}
				if (ticket == null)
				{
					LogOut(tktCookie);
					return;
				}
				String strLoginName = ticket.Name;
				LoginController login = new LoginController();
				login.Init(state, Utils.Settings);
				User user = login.GetLoginUser(strLoginName);
				// Unknown login name (a deleted user): logged out the same way.
				if (user == null)
				{
					LogOut(tktCookie);
					return;
				}
				string strCode = login.GetLoginUserRegCode();
				regPreProc.PreProcess(ref strCode, state);
				// User state must be set before tabs and allowed pages, which are built from it. A
				// user it refuses (deactivated, or without projects) is logged out the same way.
				try
				{
					login.SetUserState(user);
				}
				catch (BLLException)
				{
					LogOut(tktCookie);
					return;
				}
				state.SetUserTabs();
				state.SetUserAllowedPages();
				// Release the login controller before the code checks, which only use the string
				// and the user state.
				login.Uninit();
				regPreProc.Fake1(ref strLoginName);
				SeedCodeValidator scv = new SeedCodeValidator();
				// The code is split, transformed and then checked, in that order, against the same
				// session state.
				scv.SeperateCode(strCode, state);
				scv.TransformCode(state);
				scv.CheckSeedCode(strCode, state);
			}
		}

		/// <summary>
		/// Logs out a browser whose login cookie gives no user: the cookie is expired and taken out
		/// of this request, since SecureModule wants a user wherever it is.
		/// </summary>
		private void LogOut(HttpCookie tktCookie) {
			FormsAuthentication.SignOut();
			Context.Request.Cookies.Remove(tktCookie.Name);
		}

		protected void Application_BeginRequest(Object sender, EventArgs e) {
			// Fired at the beginning of each request
		}

		protected void Application_EndRequest(Object sender, EventArgs e) {
		}

		protected void Application_AuthenticateRequest(Object sender, EventArgs e) {
		}

		protected void Application_Error(Object sender, EventArgs e) {
			// error.aspx (customErrors defaultRedirect) shows it.
			if (Context.Session != null)
				Context.Session["Err"] = Server.GetLastError();
		}

		protected void Session_End(Object sender, EventArgs e) {
		}

		protected void Application_End(Object sender, EventArgs e) {
		}

		/// <summary>
		/// Form contents go into the event log with the error.
		/// </summary>
		private void LogException(Exception err) {
			EventLog eventLog = new EventLog();
			eventLog.Source = strSourceName;
			eventLog.WriteEntry("MESSAGE: " + err.Message + "\nSOURCE: " + err.Source +"\nFORM: " + Request.Form.ToString() + "\nTARGETSITE: " +  err.TargetSite + "\nSTACKTRACE: " + err.StackTrace, EventLogEntryType.Error);
		}

		#region Web Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}

		#endregion
	}
}
