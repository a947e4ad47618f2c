using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MiveRa;
using MiveRa.Controller;
using MiveRa.Utils;
using MiveRa.BLL;

using NorroVik;
using NorroVik.UserControls;

/// <summary>
/// Summary for Account AddEditUser.aspx,
/// 
///     URL format 1: https://localhost:449/v2/Admin/Users.aspx       Add new user
///     URL format 2: https://localhost:449/v2/Admin/AddEditUser.aspx?id=4 
///      if "id" parameter is specified, it means we edit an existing user.
///      id=0 is a valid option, it means system assign next available user id.
/// </summary>
public partial class Admin_AddEditUser : System.Web.UI.Page
{
    /// <summary>
    /// Created lazily by the Controller property and released in OnUnload only if it was used.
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
                _Controller.Init(aspUserState, NorroVik.Utils.Settings);
            }
            return _Controller;
        }
    }

    private bool IsEditMode
    {
        get
        {
            // if "id" is not an query string, we are adding a new user
            // if "id" is an non-negative number and an existing user ID, we are editing user
            string id = Request.Params["id"];
            // Any "id" parameter, even an empty or non-numeric one, switches the page into edit
            // mode.
            return (id != null);
        }
    }

    private long EditUserID
    {
        get
        {
            // Request.Params also searches form, cookies and server variables, not just the query
            // string.
            string id = Request.Params["id"];
            if (id == null)
                return 0;

            try
            {
                // A value that does not parse, or overflows a long, falls back to 0 instead of
                // throwing; "abc" gives 0.
                return Convert.ToInt64(id);
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }

    // Add an new user or edit an existing user
    private bool SaveUser()
    {
        try
        {
            // A new User is built from the form fields rather than loaded, so any field not set
            // here keeps its default when saved.
            User user = new User();

            user.LoginName = this._txtLoginName.Text;
            user.UserName = this._txtUserName.Text;
            user.Description = this._txtDescription.Text;
            user.Email = this._txtEmail.Text;
            user.Telephone = this._txtPhone.Text;

            // IsAdmin is read from this freshly built object, not from the stored user, so the
            // check sees only the object's default.
            if (!user.IsAdmin)
            {
                user.Active = this._chkActivate.Checked;
            }

            if (IsEditMode)
            {
                // In edit mode the ID comes from the URL; an unparsable id gives 0, which the
                // header comment treats as a request for the next free id.
                user.ID = EditUserID;
            }
            else
            {
                // The password is sent only when adding; in edit mode it stays unset and is
                // changed only through Reset Password.
                user.Password = _txtConfirmPwd.Text;
            }

            long[] prjIds, roleIds;
            // Project and role arrays are read from the grid rows now on screen, so unsaved assign
            // and remove actions are included.
            GetAssignedProjectsAndRoles(out prjIds, out roleIds);

            if (!Controller.SaveUser(user, prjIds, roleIds))
            {
                this.SetErrorInfo("Save user failed");
                return false;
            }
        }
        catch(BLLException exp)
        {
            // Only BLLException is caught and shown; any other exception propagates out of the
            // click handler.
            this.SetErrorInfo(exp.Message);
            return false;
        }

        return true;
    }

    private void BindProjectRoleCtrl()
    {
        // disable Assign combobox and button if there are no projects to assign
        if (this.NotAssignedProjects == null || this.NotAssignedProjects.Count == 0)
        {
            // The drop-down and the Assign button are switched on and off together so a click
            // never finds an empty list.
            _dropNotAssignedProject.Enabled = _btnAssignPrj.Enabled = false;
        }
        else
        {
            _dropNotAssignedProject.Enabled = _btnAssignPrj.Enabled = true;
        }

        this._dropNotAssignedProject.DataSource = this.NotAssignedProjects;
        this._dropNotAssignedProject.DataTextField = "Name";
        this._dropNotAssignedProject.DataValueField = "ID";
        this._dropNotAssignedProject.DataBind();

        this._gridPrjRole.DataSource = this.AssignedProjects;
        this._gridPrjRole.DataBind();
    }

    // not assigned projects are saved at ViewState for updateing dynamic new assigned projects
    private IDNames NotAssignedProjects
    {
        get
        {
            // Both lists live in view state so assign and remove clicks can change them across
            // postbacks without going back to the database.
            object cached = ViewState["NotAssigned"];
            if (cached == null)
            {
                // IsEditMode = false, id = 0, retrieve all projects
                // IsEditMode = True, id = 0, 
                // IsEditMode = True, id > 0
                long id = 0;
                if (this.IsEditMode)
                    id = this.EditUserID;

                // Loaded once per page life; later postbacks return the cached, possibly edited
                // list.
                IDNames notAssigned = Controller.GetNotAssignedProjects(id);
                ViewState["NotAssigned"] = notAssigned;
                return notAssigned;
            }
            return (IDNames)cached;
        }
    }

    private IDNames AssignedProjects
    {
        get
        {
            object cached = ViewState["Assigned"];
            if (cached == null)
            {
                // when add new user, we show not assigned projects (empty list)
                long id = 0;
                if (this.IsEditMode)
                    id = this.EditUserID;
                // For a new user the id is 0; the list from this call then becomes the starting
                // grid content.
                IDNames projs = Controller.GetAssignedProjects(id);
                ViewState["Assigned"] = projs;
                return projs;
            }
            return (IDNames)cached;
        }
    }

    private void SetErrorInfo(string strErr)
    {
        // The message is written raw into the label's HTML, followed by a line break.
        this._lblError.Text = strErr + "<br>";
        this._lblError.Visible = true;
    }

    // collect the projects in the grid and the role selected for each of them
    private void GetAssignedProjectsAndRoles(out long[] PrjIDs, out long[] RoleIDs)
    {
        PrjIDs = new long[this._gridPrjRole.Rows.Count];
        RoleIDs = new long[this._gridPrjRole.Rows.Count];

        for (int i = 0; i < this._gridPrjRole.Rows.Count; i++)
        {
            GridViewRow row = this._gridPrjRole.Rows[i];

            // The data key is unboxed as long; the arrays stay parallel, with index i in both for
            // the same grid row.
            PrjIDs[i] = (long)this._gridPrjRole.DataKeys[i].Value;

            // role
            Control ctrl = row.FindControl("dropRole");
            if (ctrl != null)
            {
                DropDownList dropRole = (DropDownList)ctrl;
                // A row without a "dropRole" control leaves its role as 0.
                RoleIDs[i] = Convert.ToInt64(dropRole.SelectedValue);
            }
        }
    }

    protected override void OnInit(EventArgs e)
    {
        // Top tab and sub tab
        Master.TabsCtrl.CurrentPage = "Users";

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
        // check if we are editing a user
        if (IsEditMode)
        {
            // Edit user
            Title = "Edit User";
            Master.SubTitle = "Edit User";
            Master.PageDescription = "Edit user login name, user name, description, email, telephone.<br>Change user's role and projecs.";

            // Cannot update password when editing a user
            this._lblInitialPwd.Visible = this._txtInitalPwd.Visible = this._lblConfirmPwd.Visible = this._txtConfirmPwd.Visible = false;

            // This is due to an ASP.NET bug
            // must set the validation groups for some controls to get the Page.IsValid property work properly
            this._txtInitalPwd.ValidationGroup = this._txtConfirmPwd.ValidationGroup = "None";
            this._btnResetPassword.Visible = true;
        }
        else
        {
            // Add a new user
            this._ReqValidator.Enabled = this._CompValidator.Enabled = this._ReqValidConfirmPwd.EnableClientScript = true;
            this._lblInitialPwd.Visible = this._txtInitalPwd.Visible = true;

            Title = "Add User";
            Master.SubTitle = "Add New User";
            Master.PageDescription = "Add new user, assign projects and roles.";

            this._btnResetPassword.Visible = false;
        }

        // Errors are hidden at the start of every request; only this request's messages are shown.
        this._lblError.Visible = false;
        bool adminUser = false;

        if (!IsPostBack)
        {
            // Edit User: retrieve user info from database
            if (this.IsEditMode)
            {
                // fill user info
                User user = Controller.GetUserInfo(EditUserID);
                if (user == null)
                {
                    this.SetErrorInfo("Cannot retrive this user's information.");
                    // Stop before filling the form or the project grid so an unknown id shows only
                    // the error.
                    return;
                }

                this._txtLoginName.Text = user.LoginName;
                this._txtUserName.Text = user.UserName;
                this._txtDescription.Text = user.Description;
                this._txtPhone.Text = user.Telephone;
                this._txtEmail.Text = user.Email;

                // Admin users skip the project grid; adminUser stays false when adding a user.
                adminUser = user.IsAdmin;

                if (user.IsAdmin)
                {
                    // Don't allow edit built-in "admin" user name and login name
                    this._txtLoginName.Enabled = false;
                    this._txtUserName.Enabled = false;

                    // can not disable it for admin user
                    _chkActivate.Checked = true;
                    _chkActivate.Enabled = false;
                }
                else
                {
                    // enable or disable user
                    _chkActivate.Checked = user.Active;
                }
            }
            else
            {
                // By default, enable new user
                _chkActivate.Checked = true;
            }

            // fill project and role grid view data
            if (!adminUser)
                this.BindProjectRoleCtrl();
            else
            {
                // for admin user disable Project & role list
                _dropNotAssignedProject.Visible = _btnAssignPrj.Visible = _lblText.Visible =_dropNotAssignedProject.Visible = false;
            }


            // If roles and rights function not enabled, disable Project & role assignments controls
            if (!Controller.RightsEnabled)
            {
                // Appended to the label's existing text; this runs only on the first request, so
                // the hint is added once.
                _lblRightDisabled.Text += "To enable this function, go to <B><a href='Roles.aspx'>Roles</a></B> page and \r\n                        click <i>Enable Rights and Projects Assignments</i> button<br /> <br />";

                this._lblRightDisabled.Visible = true;
                this._gridPrjRole.Enabled = false;
                this._btnAssignPrj.Enabled = false;
                this._dropNotAssignedProject.Enabled = false;
            }
        }
    }

    /// <summary>
    /// Fill the Role dropdown list control
    /// </summary>
    protected void _gridPrjRole_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        // Only data rows have a "dropRole" picker; header and footer have a negative index.
        if (e.Row.RowIndex < 0)
            return;

        Control ctrl = e.Row.FindControl("dropRole");
        if (ctrl == null)
            return;

        PickList drop = (PickList)ctrl;
        // fill the all roles
        drop.DataSource = Controller.AllRoles;
        drop.DataBind();

        // When adding, EditUserID is 0, so no stored role is expected and the picker keeps its
        // first entry.
        long userID = EditUserID;
        long prjID = (long)this._gridPrjRole.DataKeys[e.Row.RowIndex].Value;

        // set the selected value = role for this user and this project
        IDName role = Controller.GetUserProjectRole(userID, prjID);
        if (role != null)
        {
            // select the role for role dropdown pick list
            drop.SelectedValue = role.ID.ToString();
        }
    }

    protected void _btnAssignPrj_Click(object sender, EventArgs e)
    {
        // If no roles are created, do not assign a project, show hint
        if (Controller.AllRoles.Count == 0 && Controller.RightsEnabled)
        {
            this._lblRightDisabled.Text = "You cannot assign a project to this user as no roles have been created yet.";
            this._lblRightDisabled.Text += " <br>Go to <B><a href='Roles.aspx'>Roles</a></B> page first to add a new role before assign a project to a user";
            this._lblRightDisabled.Visible = true;
            return;
        }

        // remove selected item from NotAssignedProjects and assign to AssignedProjects
        long prjID = Convert.ToInt64(this._dropNotAssignedProject.SelectedValue);

        IDName prj = this.NotAssignedProjects.GetByID(prjID);
        // Moving the item between the two view-state lists keeps each project in exactly one of
        // them.
        this.NotAssignedProjects.Remove(prj);

        this.AssignedProjects.Add(prj);

        // Associat with a project, a role have is assigned
        // Update Assigned new project grid, re-bind
        this.BindProjectRoleCtrl();
    }

    protected void _btnSave_Click(object sender, EventArgs e)
    {
        // The result is ignored here; SaveUser has already shown any error on the page.
        SaveUser();
    }

    protected void _btnSaveClose_Click(object sender, EventArgs e)
    {
        // Stay on the page when saving fails so the error message remains visible.
        if (!SaveUser())
            return;

        string strPage = Page.ResolveUrl("~/Admin/Users.aspx");
        Page.Response.Redirect(strPage);
    }

    protected void _btnCancel_Click(object sender, EventArgs e)
    {
        string strPage = Page.ResolveUrl("~/Admin/Users.aspx");
        Page.Response.Redirect(strPage);
    }

    // remove a record
    protected void _gridPrjRole_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        if (e.RowIndex < 0)
            return;

        long prjID = (long)this._gridPrjRole.DataKeys[e.RowIndex].Value;

        // copy that line from AssignProject to NotAssignedProject, dataset is updated dynamically
        // remove selected item from NotAssignedProjects and assign to AssignedProjects
        IDName prj = this.AssignedProjects.GetByID(prjID);
        this.AssignedProjects.Remove(prj);

        this.NotAssignedProjects.Add(prj);

        this.BindProjectRoleCtrl();
    }

    protected void _btnResetPassword_Click(object sender, EventArgs e)
    {
        // update password
        string strNewPwd;
        if (this.Controller.ResetUserPassword(EditUserID, out strNewPwd))
        {
            this._lblResetPwd.Text = "The password is reset to " + strNewPwd + ".";
            this._lblResetPwd.Visible = true;
        }
        else
        {
            this._lblResetPwd.Text = "Reset this user's password failed";
            this._lblResetPwd.Visible = true;
        }
    }

    protected void _btnCheck_Click(object sender, EventArgs e)
    {
        string loginName = this._txtLoginName.Text;

        // True means the login name is free; the check reads the text box as typed, spaces
        // included.
        bool isUnique = Controller.CheckLoginName(loginName);

        if (!isUnique)
        {
            // The typed name is echoed into the label unencoded.
            this._lblCheckResult.Text = loginName + " is invalid, this login name is already used.";
            this._lblCheckResult.Visible = true;
            return;
        }
        else
        {
            this._lblCheckResult.Text = loginName + " is available";
            this._lblCheckResult.Visible = true;
        }
    }
}
