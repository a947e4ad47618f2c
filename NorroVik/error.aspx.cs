/*
 * Shows the exception stored in the session under "Err", with its message and any inner message
 * HTML-encoded, plus the referring page's URL. It then clears that session entry so a later visit
 * shows no stale error.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MiveRa.Utils;

public partial class error : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Exception err = (Exception)Context.Session["Err"];
        if (err != null)
        {
            _lblMsg.Text = HttpUtility.HtmlEncode(err.Message);
            if (err.InnerException != null)
                _lblDetailInfo.Text = HttpUtility.HtmlEncode(err.InnerException.Message);
        }
        if (Request.UrlReferrer != null)
            _lblReferUrl.Text = Request.UrlReferrer.AbsoluteUri + Request.QueryString;

        Context.Session["Err"] = null;
    }
    protected override void OnError(EventArgs e)
    {
        base.OnError(e);
    }
}
