/*
 * Pane that shows a title and a description in two labels; the title is write-only, while the
 * description can be read back.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class UserControl_InfoPane : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }

    public string Title
    {
        set
        {
            _lblTitle.Text = value;
        }
    }

    public string Text
    {
        get
        {
            return _lblDesc.Text;
        }
        set
        {
            _lblDesc.Text = value;
        }
    }
}
