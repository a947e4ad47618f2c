/*
 * Lists every project in a grid and sends each row action to the right place. Edit opens
 * AddEditPrj.aspx with the row's data key as id, Config opens ConfigPrj.aspx, and delete asks the
 * AdminController and then rebinds. The grid is bound on the first request and after a successful
 * delete. Other postbacks work from the grid's restored rows and data keys. The controller is
 * created on first use and released in OnUnload.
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

public partial class Admin_Projects : System.Web.UI.Page
{
    /// <summary>
    /// Backing field for Controller, which stays null unless a handler touches Controller. OnUnload
    /// checks this before calling Uninit.
    /// </summary>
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
    /// Hides any earlier error and rebinds the grid to a fresh AllProjects read, so deleted rows
    /// disappear.
    /// </summary>
    private void BindCtrl()
    {
        _lblError.Visible = false;

        _gridPrjs.DataSource = Controller.AllProjects;
        _gridPrjs.DataBind();
    }
    #endregion

    #region Overrides Functions

    protected override void OnInit(EventArgs e)
    {
        Master.TabsCtrl.CurrentPage = "Projects";
        Master.SubTitle = "Manage All Projects";
        Master.PageDescription = "Add, edit or delete a project in this page.";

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
            BindCtrl();
        }
    }

    #endregion

    protected void _gridPrjs_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        if (e.RowIndex < 0)
        {
            return;
        }

        // The data key is unboxed as long, so the grid's key field must hold a long. An int key
        // would throw InvalidCastException here.
        long ID = (long)_gridPrjs.DataKeys[e.RowIndex].Value;
        if (!Controller.DeleteProject(ID))
        {
            // On failure the grid is not rebound, so the row stays visible next to the message.
            _lblError.Text = "Cannot delete this project";
            _lblError.Visible = true;
            return;
        }

        BindCtrl();
    }

    protected void _gridPrjs_RowEditing(object sender, GridViewEditEventArgs e)
    {
        if (e.NewEditIndex < 0)
        {
            return;
        }

        string ID = _gridPrjs.DataKeys[e.NewEditIndex].Value.ToString();

        // A relative URL, so the redirect resolves against this page's Admin folder.
        string strUrl = "AddEditPrj.aspx?id=" + ID;
        Response.Redirect(strUrl);

    }

    protected void _btnAdd_Click(object sender, EventArgs e)
    {
        string strUrl = this.ResolveUrl("AddEditPrj.aspx");
        Response.Redirect(strUrl);
    }
    protected void _gridPrjs_RowDataBound(object sender, GridViewRowEventArgs e)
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
    /// Handles only the "Config" command, whose CommandArgument is the row index. For example "2"
    /// selects DataKeys[2]. Any exception in parsing, the key lookup or the redirect is caught and
    /// ignored, leaving the page unchanged.
    /// </summary>
    protected void _gridPrjs_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName != "Config")
        {
            return;
        }
        try
        {
            int idx = Convert.ToInt32(e.CommandArgument);
            string ID = _gridPrjs.DataKeys[idx].Value.ToString();

            string strUrl = "ConfigPrj.aspx?id=" + ID;
            Response.Redirect(strUrl);
        }
        catch (System.Exception)
        { }
    }
    protected void _gridPrjs_RowUpdating(object sender, GridViewUpdateEventArgs e)
    {
        if (e.RowIndex < 0)
        { }
    }
}
