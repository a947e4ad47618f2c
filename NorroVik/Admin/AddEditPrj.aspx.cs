/*
 * Lets an administrator create a project or edit an existing one, depending on whether the request
 * carries an "id" parameter. The project, its versions and its categories are held by an
 * AdminController that the page creates on first use and releases in OnUnload. That edit state
 * outlives a single request, so a user can go to the version and category editors and come back
 * with the work still there. OnInit drops the state unless the referrer is this page or one of
 * those two editors. On the first request the page loads and binds the data, and Save, Save &
 * Close and Config all run SaveProject before redirecting.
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


public partial class Admin_AddEditPrj : System.Web.UI.Page
{
    /// <summary>
    /// Backing field for Controller. It stays null until Controller is first read, and OnUnload
    /// calls Uninit only when it was created.
    /// </summary>
    protected AdminController _Controller;

    #region Public Properties

    /// <summary>
    /// Creates the controller on first access and initializes it with an AspUserState wrapping this
    /// page and the shared Utils.Settings. Later reads within the same page instance reuse it.
    /// </summary>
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

    /// <summary>
    /// True whenever an "id" parameter is present, even a non-numeric one. With "id=abc" the page
    /// is in edit mode while EditProjectID returns 0.
    /// </summary>
    private bool IsEditMode
    {
        get
        {
            string strID = Request.Params["id"];
            return strID != null;
        }
    }

    /// <summary>
    /// Reads "id" from Request.Params, which also covers form, cookie and server variables besides
    /// the query string. For example "id=42" gives 42, while a missing or unparsable value gives 0,
    /// which the rest of the page treats as a new project.
    /// </summary>
    private long EditProjectID
    {
        get
        {
            string strID = Request.Params["id"];
            if(strID == null)
            {
                return 0;
            }
            try
            {
                return Convert.ToInt64(strID);
            }
            catch(System.Exception)
            {
                return 0;
            }
        }
    }

    #endregion

    /// <summary>
    /// Builds a fresh Project from the two text boxes and saves it with the versions and categories
    /// the controller holds. It returns false and shows an error if the controller reports failure
    /// or throws a BLLException. Any other exception propagates to the caller.
    /// </summary>
    private bool SaveProject()
    {
        Project prj = new Project();
        prj.Name = _txtPrjName.Text;
        prj.Description = _txtDescription.Text;
        if(IsEditMode)
        {
            prj.ID = EditProjectID;
        }

        Versions versions = Controller.EditVersions;
        Categories categories = Controller.EditCategories;

        try
        {
            if(!Controller.SaveProject(prj, versions, categories))
            {
                SetErrorInfo("Save project failed.");
                return false;
            }
            // Copies the project's ID after the save into the held EditProject, because
            // _btnConfig_Click builds its redirect from that value.
            Controller.EditProject.ID = prj.ID;
            return true;
        }
        catch (BLLException ex)
        {
            SetErrorInfo(ex.Message + "<br>");
            return false;
        }
    }

    /// <summary>
    /// Rebinds both grids directly from the controller's lists, so a grid row index is also the
    /// index into EditVersions or EditCategories. The "no version" label shows when that list is
    /// null or empty.
    /// </summary>
    private void BindCtrls()
    {
        if (Controller.EditVersions == null ||
            Controller.EditVersions.Count == 0)
        {
            _lblNoVersion.Visible = true;
        }
        else
        {
            _lblNoVersion.Visible = false;
        }

        _gridVersions.DataSource = Controller.EditVersions;
        _gridVersions.DataBind();        

        _gridCategory.DataSource = Controller.EditCategories;
        _gridCategory.DataBind();       
    }

    /// <summary>
    /// Fetches the unassigned users once and keeps them in ViewState under "NotAssigned", so later
    /// postbacks read the cached list instead of the controller. The project id passed is 0 when
    /// adding.
    /// </summary>
    private IDNames NotAssignedUsers
    {
        get
        {
            object cached = this.ViewState["NotAssigned"];
            if (cached == null)
            {
                long prjID = 0;
                if (IsEditMode)
                {
                    prjID = EditProjectID;
                }
                IDNames notAssigned = Controller.GetNotAssignedUsers(prjID);
                this.ViewState["NotAssigned"] = notAssigned;
                return notAssigned;
            }
            return (IDNames)cached;
        }
    }
    /// <summary>
    /// Same caching as NotAssignedUsers, using the "Assigned" ViewState key.
    /// </summary>
    private IDNames AssignedUsers
    {
        get
        {
            object cached = this.ViewState["Assigned"];
            if (cached == null)
            {
                long prjID = IsEditMode ? EditProjectID : 0;
                IDNames assigned = Controller.GetAssignedUsers(prjID);
                this.ViewState["Assigned"] = assigned;
                return assigned;
            }
            return (IDNames)cached;
        }
    }
    #region Overrides Functions

    /// <summary>
    /// Page_Load hides _lblError at the start of every request, so a message set here shows only
    /// for the current response.
    /// </summary>
    private void SetErrorInfo(String strErr)
    {
        _lblError.Text = strErr;
        _lblError.Visible = true;
    }

    /// <summary>
    /// Sets the active tab and decides whether the controller's held edit state survives. Page_Load
    /// is attached here instead of by auto-wiring.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        Master.TabsCtrl.CurrentPage = "Projects";
        
        // For example, a referrer of .../Admin/Projects.aspx clears the state, while
        // .../AddEditVersion.aspx?p=5 keeps it. Postbacks refer back to AddEditPrj.aspx and so
        // keep it too. A request with no referrer always starts clean.
        if (Request.UrlReferrer != null)
        {
            String strRef = Request.UrlReferrer.AbsoluteUri;
            if (!strRef.Contains( "AddEditPrj.aspx") &&
                !strRef.Contains( "AddEditVersion.aspx") &&
                !strRef.Contains("AddEditCategory.aspx"))
            {
                Controller.ClearSessionState();
            }
        }
        else
        {
            Controller.ClearSessionState();
        }
        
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

    /// <summary>
    /// Sets titles for add or edit mode. On the first request it has the controller load the
    /// project (0 for new), its versions and its categories into edit state, then fills the form.
    /// On postbacks it pushes the typed text back into that state.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsEditMode)
        {
            Title = Master.SubTitle = "Edit Project";
            Master.PageDescription = "Change project name, description, add, edit or delete versions.";            
        }
        else
        {
            Title = Master.SubTitle = "Add New Project";
            Master.PageDescription = "Add new project";
        }
        _lblError.Visible = false;
        if (!IsPostBack)
        {
            long prjID = IsEditMode ? EditProjectID : 0;
            Controller.SetEditProject(prjID);
            Project prj = Controller.EditProject;
            _txtPrjName.Text = prj.Name;
            _txtDescription.Text = prj.Description;

            Controller.SetEditVersions(prjID);
            Controller.SetEditCategories(prjID);

            BindCtrls();
        }
        else
        {
            // Typed name and description survive the trips to the version and category editors.
            Controller.EditProject.Name = _txtPrjName.Text;
            Controller.EditProject.Description = _txtDescription.Text;
        }
    }
#endregion

    /// <summary>
    /// After a successful save, clears the held state and reloads this page without an id, which
    /// opens a blank add form.
    /// </summary>
    protected void _btnSave_Click(object sender, EventArgs e)
    {
        if (!SaveProject())
        {
            return;
        }

        Controller.ClearSessionState();

        String strPath = this.ResolveUrl("~\\Admin\\AddEditPrj.aspx");
        Response.Redirect(strPath);
    }
    /// <summary>
    /// Saves, discards the held state and returns to the project list. On failure it stays here
    /// with the error shown.
    /// </summary>
    protected void _btnSaveClose_Click(object sender, EventArgs e)
    {
        if (!SaveProject())
        {
            return;
        }

        Controller.ClearSessionState();

        String strPath = this.ResolveUrl("~\\Admin\\Projects.aspx");
        Response.Redirect(strPath);
        return;
    }
    /// <summary>
    /// Discards unsaved edits to the project, versions and categories without saving.
    /// </summary>
    protected void _btnCancel_Click(object sender, EventArgs e)
    {
        Controller.ClearSessionState();

        String strPath = this.ResolveUrl("~\\Admin\\Projects.aspx");
        Response.Redirect(strPath);

    }


    /// <summary>
    /// Stores the typed name and description in the held project, then opens the version editor
    /// with p set to EditProjectID, which is 0 for an unsaved project.
    /// </summary>
    protected void _btnAddVersion_Click(object sender, EventArgs e)
    {
        Project prj = Controller.EditProject;
        prj.Name = _txtPrjName.Text;
        prj.Description = _txtDescription.Text;
        
        String strPath = String.Format("~\\Admin\\AddEditVersion.aspx?p={0}", EditProjectID);
        Response.Redirect(strPath);
    }
    /// <summary>
    /// Passes the grid row index as idx. This works because BindCtrls binds the grid straight to
    /// EditVersions, so the same index selects the held version.
    /// </summary>
    protected void _gridVersions_RowEditing(object sender, GridViewEditEventArgs e)
    {
        if (e.NewEditIndex < 0)
        {
            return;
        }
        string strUrl = String.Format(
            "~\\Admin\\AddEditVersion.aspx?p={0}&&idx={1}",
            EditProjectID, e.NewEditIndex);
        strUrl = this.ResolveUrl(strUrl);
        Response.Redirect(strUrl);
    }
    /// <summary>
    /// Removes the version at that index from the held list only; nothing is persisted until a
    /// save. The rebind keeps row indexes aligned with the list.
    /// </summary>
    protected void _gridVersions_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        if (e.RowIndex < 0)
        {
            return;
        }
        Controller.DeleteVersion(e.RowIndex);
        BindCtrls();
    }
    /// <summary>
    /// Header and footer rows have RowIndex -1 and are skipped. The last control of a data row is
    /// its last cell, which holds the delete button, and a cell with children is passed as a
    /// WebControl to RegisterConfirmBox.
    /// </summary>
    protected void _gridVersions_RowDataBound(object sender, GridViewRowEventArgs e)
    {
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
    /// Same confirm-box hookup as _gridVersions_RowDataBound, applied to the category grid.
    /// </summary>
    protected void _gridCategory_RowDataBound(object sender, GridViewRowEventArgs e)
    {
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
    /// Removes the held category at the row index, then rebinds. Nothing is saved until a save
    /// button is used.
    /// </summary>
    protected void _gridCategory_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        if (e.RowIndex < 0)
        {
            return;
        }
        Controller.DeleteCategory(e.RowIndex);
        BindCtrls();
    }
    /// <summary>
    /// Opens the category editor for the held category whose index matches the clicked row.
    /// </summary>
    protected void _gridCategory_RowEditing(object sender, GridViewEditEventArgs e)
    {
        if (e.NewEditIndex < 0)
        {
            return;
        }
        string strUrl = String.Format(
            "~\\Admin\\AddEditCategory.aspx?p={0}&&idx={1}",
            EditProjectID, e.NewEditIndex);
        strUrl = this.ResolveUrl(strUrl);
        Response.Redirect(strUrl);
    }

    /// <summary>
    /// Opens the category editor in add mode for this project, with p set to 0 when the project is
    /// new.
    /// </summary>
    protected void _btnAddCat_Click(object sender, EventArgs e)
    {
        String strPath = String.Format("~\\Admin\\AddEditCategory.aspx?p={0}", EditProjectID);
        Response.Redirect(strPath);
    }
    /// <summary>
    /// The project is saved before opening its configuration, which gets the saved project's id.
    /// </summary>
    protected void _btnConfig_Click(object sender, EventArgs e)
    {
        if (!SaveProject())
        {
            return;
        }

        // Uses EditProject.ID, which SaveProject has just updated, so a newly added project gets
        // its fresh id here instead of 0.
        string strUrl = String.Format("~/Admin/ConfigPrj.aspx?id={0}", Controller.EditProject.ID);
        strUrl = this.ResolveUrl(strUrl);
        Response.Redirect(strUrl);
    }

}
