using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MiveRa;
using MiveRa.Controller;
using MiveRa.BLL;

using NorroVik;

/// <summary>
/// This page shows all users.
/// The list of users are ordered by Login name.
/// You can edit or delete any user.
/// </summary>
public partial class Admin_Users : System.Web.UI.Page
{
    /// <summary>
    /// Created lazily by the Controller property; OnUnload calls Uninit only when a request
    /// actually touched it.
    /// </summary>
    protected AdminController _Controller;

    private AdminController Controller
    {
        get
        {
            if (_Controller == null)
            {
                _Controller = new AdminController();
                AspUserState aspUserState = new AspUserState(this);
                // Init must run before any other controller call, so every access goes through
                // this property rather than the field.
                _Controller.Init(aspUserState, NorroVik.Utils.Settings);
            }
            return _Controller;
        }
    }

    private void BindCtrl()
    {
        // The label is hidden on every bind, so the text of an earlier failed delete does not stay
        // on screen.
        _lblError.Visible = false;

        _gridUsers.DataSource = this.Controller.AllUsers;
        _gridUsers.DataBind();
    }

    protected override void OnInit(EventArgs e)
    {
        // top tab & title
        this.Master.TabsCtrl.CurrentPage = "Users";
        this.Master.SubTitle = "Manage All Users";
        this.Master.PageDescription = "Add new, edit or delete a user in this page.";
        this.Load += new System.EventHandler(this.Page_Load);

        base.OnInit(e);
    }

    protected override void OnUnload(EventArgs e)
    {
        if (_Controller != null)
            _Controller.Uninit();
        base.OnUnload(e);
    }
    
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Bound only on the first request; postbacks keep the grid from view state and rebind
            // after a successful delete.
            this.BindCtrl();
        }
    }    

    protected void _gridUsers_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        // code for GridView DataKeyName
        if (e.RowIndex < 0)
            return;

        // The grid's data key must hold a boxed long; a key of any other type makes this unboxing
        // cast throw.
        long userId = (long)this._gridUsers.DataKeys[e.RowIndex].Value;

        if (!Controller.DeleteUser(userId))
        {
            this._lblError.Text = "Cannot delete this user.";
            this._lblError.Visible = true;
            return;
        }

        // Rebind only after a successful delete so the removed row disappears; on failure the grid
        // is left as it was.
        this.BindCtrl();
    }

    protected void _gridUsers_RowEditing(object sender, GridViewEditEventArgs e)
    {
        // code for GridView DataKeyName
        if (e.NewEditIndex < 0)
            return;

        // The key is passed as text, so AddEditUser reads it back as "id" and parses it there.
        string userId = this._gridUsers.DataKeys[e.NewEditIndex].Value.ToString();
        string strPage = "AddEditUser.aspx?id=" + userId;

        Response.Redirect(strPage);        
    }

    protected void _btnAdd_Click(object sender, EventArgs e)
    {
        // Jump to the "Add a new user" page
        string strPage = ResolveUrl("AddEditUser.aspx");
        Response.Redirect(strPage);
    }

    // Register Popup dialog for Delete button in each row
    protected void _gridUsers_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        NorroVik.Utils.SetGridViewCellStyle(e.Row.Cells);

        // Header and footer rows have a negative index and get only the cell styling, not the
        // confirm box.
        if (e.Row.RowIndex < 0)
            return;

        // For W3c valid code
        // See code at BuglistItems.aspx.cs for Mozilla border problem
        if (e.Row.Controls.Count > 0)
        {
            // The last cell is taken to be the delete command column; the confirm box is attached
            // only when it holds a control.
            Control ctrl = e.Row.Controls[e.Row.Controls.Count - 1];
            if (ctrl.Controls.Count >= 1)
            {
                WebControl child = (WebControl)ctrl;
                NorroVik.Utils.RegisterConfirmBox(this, child);
            }
        }
    }   
}
