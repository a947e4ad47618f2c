using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using NorroVik;
using MiveRa.Utils;
using MiveRa.Controller;

public partial class LoginPage : System.Web.UI.Page
{
	
	protected override void OnInit(EventArgs e)
	{
		ErrorMsg.Visible = false;
		
		base.OnInit(e);
	}

	/// <summary>
	/// Authenticates the user, then issues the forms ticket and caches the user's tabs and allowed
	/// pages in the session state.
	/// </summary>
	protected void btnLogin_Click(object sender, EventArgs e)
	{
		try
		{
			LoginController lc = new LoginController();
			AspUserState userState = new AspUserState(this);
			lc.Init(userState, NorroVik.Utils.Settings);
			
			if (lc.Login(txtUserName.Text, txtPassword.Text))
			{
				// RedirectFromLoginPage redirects with endResponse true, which throws
				// ThreadAbortException; the catch below can then show that message, and the tab
				// and page setup may not run.
				FormsAuthentication.RedirectFromLoginPage(txtUserName.Text, checkCookie.Checked);
				userState.SetUserTabs();
				userState.SetUserAllowedPages();
			}
			else
				ErrorMsg.Visible = true;
				
			// Uninit runs only when no exception is thrown; a failed login still reaches it.
			lc.Uninit();
			
		}
		catch (Exception ex)
		{
			ErrorMsg.Visible = true;
			ErrorMsg.Text = HttpUtility.HtmlEncode(ex.Message);
			// Only one level of inner exception is shown, joined with an HTML line break because
			// the label renders raw markup; the messages are encoded as text.
			if (ex.InnerException != null)
			{
				ErrorMsg.Text += "<br>";
				ErrorMsg.Text += HttpUtility.HtmlEncode(ex.InnerException.Message);
			}
		}
	}

	protected override void OnError(EventArgs e)
	{
		base.OnError(e);
	}
}
