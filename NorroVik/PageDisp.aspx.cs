/*
 * Lets the user pick how many records a list page shows. The current value is preselected on the
 * first request, and Save stores the choice in the user's options and returns to the options page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using MiveRa.Controller;
using MiveRa.Utils;

public partial class PageDisp : Page
{
    protected UserOptionController _Controller;

    public TabPage Master
    {
        get { return (TabPage)base.Master; }
    }

    /// <summary>
    /// Created lazily and released in OnUnload only if it was used.
    /// </summary>
    private UserOptionController Controller
    {
        get
        {
            if (_Controller == null)
            {
                _Controller = new UserOptionController();
                AspUserState userState = new AspUserState(this);
                _Controller.Init(userState, NorroVik.Utils.Settings);
            }
            return _Controller;            
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // The tab strip is set on every request, including postbacks.
        AspUserState userState = (AspUserState)Controller.UserState;
        Master.TabsCtrl.Pages = userState.Tabs;
        if (!IsPostBack)
        {            
            // Only the first request selects the stored value, so a postback keeps the user's
            // pick.
            dropRecordsPerPage.SelectedValue = userState.CurUserOption.RecNumPerPage.ToString();
        }
    }

    protected override void OnUnload(EventArgs e)
    {
        if (_Controller != null)
            _Controller.Uninit();

        base.OnUnload(e);
    }

    protected override void OnInit(EventArgs e)
    {
        Master.SubTitle = "Page Display Option";
        Master.PageDescription = "Set maximum number of records that can be displayed in one page.";        
        this.Load += new EventHandler(Page_Load);

        base.OnInit(e);
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {        
        try
        {
            AspUserState userState = (AspUserState)Controller.UserState;

            // The drop-down's value is parsed as an integer and written into the current user's
            // options before SaveUserOption persists them.
            userState.CurUserOption.RecNumPerPage = Convert.ToInt32(dropRecordsPerPage.SelectedValue);            
            Controller.SaveUserOption();
            lblInfo.Visible = true;            
            Response.Redirect("UserOption.aspx");            
        }
        catch (Exception exp)
        {
            throw exp;
        }
    }

    protected void btnCancel_Click(object sender, EventArgs e)
    {
        // Leaves without saving.
        Response.Redirect("UserOption.aspx");
    }
}
