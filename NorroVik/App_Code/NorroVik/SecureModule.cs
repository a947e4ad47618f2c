/*
 * Blocks requests for .aspx pages that the session's user may not open, after session state is
 * loaded. Requests without the login cookie, and paths without an aspx extension, pass untouched.
 * Otherwise the page's file name is checked with the user state's IsPageAllowd.
 */
namespace NorroVik
{
	using System;
	using System.Web;
	using MiveRa.Controller;
	using MiveRa.Code;
	using MiveRa.Utils;


	public class SecureModule : IHttpModule
	{
		public SecureModule()
		{
		}

		public void Init(HttpApplication app)
		{
			// Hooked to AcquireRequestState, the first pipeline event at which the request's
			// session state is available.
			app.AcquireRequestState += new EventHandler(app_AcquireRequestState);
		}

		public void Dispose()
		{
		}

		void app_AcquireRequestState(object sender, EventArgs e)
		{
			HttpApplication app = (HttpApplication)sender;
			HttpContext context = app.Context;
			HttpCookie cookie = context.Request.Cookies[".IXRELORWEBBASEBUGTRACKER"];
			if (cookie == null)
				return;
			int iLastPos;
			string strFilePath = context.Request.FilePath;
			iLastPos = strFilePath.LastIndexOf('.');
			if (iLastPos == -1)
				return;
			string strExtPath;//extended path, like .xml, .asa, etc.
			string strAspx;
			strFilePath = strFilePath.Substring(iLastPos + 1);
			strExtPath = strFilePath;
			strAspx = "aspx";

			// Compared case-insensitively, so a path ending in .ASPX is checked too.
			if (String.Compare(strExtPath, strAspx, true) != 0)
				return;

			string strExecPath = context.Request.CurrentExecutionFilePath;
			// The page name is what follows the last backslash, or else the last slash:
			// /app/sub/Edit.aspx gives Edit.aspx. With neither, -1 + 1 keeps the whole path.
			iLastPos= strExecPath.LastIndexOf('\\');
			if (iLastPos == -1 )
				iLastPos = strExecPath.LastIndexOf('/');
			
			string strPageName = strExecPath.Substring(iLastPos + 1);

			AspUserState state = new AspUserState(new System.Web.UI.Page());
			if (state.IsPageAllowd(strPageName) == false)
			{
				// The buffered output is cleared, so a refused page returns only the short
				// message.
				app.Response.Clear();
				app.CompleteRequest();
				context.Response.Write("Request of this page is forbidden");
			}
		}
	}
}
