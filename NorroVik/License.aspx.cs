/*
 * Code-behind for the license page; its load handler is empty, so only the markup renders.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class License : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
