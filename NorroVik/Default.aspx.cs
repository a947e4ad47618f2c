/*
 * Routes a visitor on arrival. Administrators go to the admin project list, and everyone else goes
 * to the URL of their first tab. A user with no tabs gets a BLLException instead of a page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MiveRa.Controller;
using MiveRa.BLL;

public partial class _Default : System.Web.UI.Page
{
	protected void Page_Load(object sender, EventArgs e)
	{
        AspUserState state = new AspUserState(this);


		if (state.CurUser.IsAdmin)
		{ 
			// for admins, always go to admin start page
			Response.Redirect(this.ResolveUrl("~/Admin/Projects.aspx"));
			return;
		}

		if (state.Tabs.Length > 0)
		{
			string strDest = state.Tabs[0].strUrl;
			// If the first tab's URL is empty, no redirect happens and this page renders as is.
			if (strDest != string.Empty)
				Response.Redirect(this.ResolveUrl(strDest));
		}
		else
		{
			throw new BLLException("You do NOT have right to access any pages.");
		}
	}

	override protected void OnInit(EventArgs e)
	{
		this.Load += new System.EventHandler(Page_Load);
		base.OnInit(e);
	}
}
