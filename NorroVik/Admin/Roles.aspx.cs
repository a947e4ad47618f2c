/*
 * Lists all roles in a grid with add, edit and delete actions. It also switches the global setting
 * for rights and project assignment on or off. That setting is read from Controller.RightsEnabled
 * on the first request, and it drives both the warning label and the button text. _btnEnable_Click
 * flips it and refreshes those controls.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MiveRa.Controller;
using MiveRa.BLL;
using MiveRa.Utils;
using NorroVik;

public partial class Admin_Roles : System.Web.UI.Page
{
    protected AdminController _Controller;

    #region Public Properties

    private AdminController Controller
    {
        get
        {
            if (_Controller == null)
            {
                _Controller = new AdminController();
                AspUserState state = new AspUserState(this);
                _Controller.Init(state, Utils.Settings);
            }
            return _Controller;
        }
    }

    #endregion

    #region Private functions
    /// <summary>
    /// Hides any earlier error and rebinds the grid to a fresh AllRoles read.
    /// </summary>
    private void BindCtrl()
    {
        _lblError.Visible = false;        

        _gridRoles.DataSource = Controller.AllRoles;
        _gridRoles.DataBind();
    }
    #endregion


    #region Overrides Functions

    protected override void OnInit(EventArgs e)
    {
        Master.TabsCtrl.CurrentPage = "Roles";
        Master.SubTitle = "Manage All Roles";
        Master.PageDescription = "Add, edit or delete roles in this page.";
        this.Load += new EventHandler(Page_Load);
        base.OnInit(e);
    }

    protected override void OnUnload(EventArgs e)
    {
        if (_Controller != null)
        {
            _Controller.Uninit();
        }
        base.OnUnload(e);
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Button text and label visibility are set only on the first request. On postbacks
            // they keep their restored state until _btnEnable_Click changes them.
            EnableRightsAssignment(Controller.RightsEnabled);

            BindCtrl();
        }
    }
    #endregion

    #region private functions
    /// <summary>
    /// Shows the "rights disabled" label only while rights are off. The button text names the
    /// action a click would take, which is the opposite of the current state.
    /// </summary>
    private void EnableRightsAssignment(bool bRightEnabled)
    {
        _lblRightsDisabled.Visible = !bRightEnabled;
        if (bRightEnabled)
        {
            _btnEnable.Text = "Disable Rights and Projects Assignments";
        }
        else
        {
            _btnEnable.Text = "Enable Rights and Projects Assignments";
        }
    }
    #endregion
    protected void _gridRoles_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        if (e.RowIndex < 0)
        {
            return;
        }
                        
        // Unboxes the data key as long, so the grid's key field must be a long.
        long ID = (long)_gridRoles.DataKeys[e.RowIndex].Value;                        

        if (!Controller.DeleteRole(ID))
        {
            // The grid is not rebound on failure, so the role stays listed.
            _lblError.Text = "Cannot delete this role";
            _lblError.Visible = true;
            return;
        }
        BindCtrl();
    }
    protected void _gridRoles_RowEditing(object sender, GridViewEditEventArgs e)
    {
        if (e.NewEditIndex < 0)
        {
            return;
        }


        string ID = _gridRoles.DataKeys[e.NewEditIndex].Value.ToString();

        string strUrl = "AddEditRole.aspx?id=" + ID;
        Response.Redirect(strUrl);

    }
    protected void _btnAdd_Click(object sender, EventArgs e)
    {
        string strUrl = this.ResolveUrl("AddEditRole.aspx");
        Response.Redirect(strUrl);
    }
    protected void _gridRoles_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Styling runs for every row type, including the header, before the data-row check.
        Utils.SetGridViewCellStyle(e.Row.Cells);
        if (e.Row.RowIndex < 0)
        {
            return;
        }

        if (e.Row.Controls.Count > 0)
        {
            Control imgCtrl = e.Row.Controls[e.Row.Controls.Count - 1];
            if (imgCtrl.Controls.Count >= 1)
            {
                WebControl deleteBtn = (WebControl)imgCtrl;
                Utils.RegisterConfirmBox(this, deleteBtn);
            }
        }
    }
    /// <summary>
    /// Reads the current setting, stores its inverse, and refreshes the controls with the new
    /// value. For example, false becomes true, the label is hidden and the button offers
    /// "Disable…".
    /// </summary>
    protected void _btnEnable_Click(object sender, EventArgs e)
    {
        Boolean bRightEnabled = Controller.RightsEnabled;
        Controller.RightsEnabled = !bRightEnabled;

        EnableRightsAssignment(!bRightEnabled);

        // Only right after enabling, the label that EnableRightsAssignment(true) just hid is shown
        // again with instructions. The instructions warn that all users reach all projects until
        // assignments are made.
        if (!bRightEnabled)
        {
            _lblRightsDisabled.Text = "Rights and Projects Assignments are enabled. <br>Please go to <a href='Users.aspx'>Users</a> page to assign projects and roles to users, otherwise all users will have access to all projects.";
            _lblRightsDisabled.Visible = true;
        }
    }
}
