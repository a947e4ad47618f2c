/*
 * Sets the title and description shown by the tab master page during init; the page adds no other
 * logic.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class UserOption : Page
{
    public TabPage Master
    {
        get { return (TabPage)base.Master; }
    }
    
    protected override void OnInit(EventArgs e)
    {
        Master.SubTitle = "User Options";
        Master.PageDescription = "Change and customize your personal options";
        
        base.OnInit(e);
    }
}
