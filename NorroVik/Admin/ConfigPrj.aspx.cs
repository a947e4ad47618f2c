using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;

using MiveRa;
using MiveRa.Controller;
using MiveRa.Utils;
using MiveRa.BLL;

using NorroVik;
using NorroVik.UserControls;

/// <summary>
/// This page is used to manage project member register,
/// assign user project role, and workflow.
/// URL format: https://localhost:449/v2/Admin/ConfigPrj.aspx?id=4, where 4 is a existing project ID
/// </summary>
public partial class Admin_ConfigPrj: System.Web.UI.Page
{
    protected AdminController _Controller;
    /// <summary>
    /// Rebuilt from AssignedUsers every time FakedUserList is read.
    /// </summary>
    protected ArrayList _UserList;
    /// <summary>
    /// Filled by BindCtrls; null on postbacks that don't rebind, so RowDataBound then leaves the
    /// checkboxes untouched.
    /// </summary>
    protected bool[,] _AssignedCategories;
    /// <summary>
    /// Reloaded in every Page_Load because it is not kept in view state; it fixes the category
    /// column order.
    /// </summary>
    protected Categories _EditCategories;

    private AdminController Controller
    {
        get
        {
            if (this._Controller == null)
            {
                this._Controller = new AdminController();
                AspUserState aspUserState = new AspUserState(this);
                this._Controller.Init(aspUserState, NorroVik.Utils.Settings);
            }
            return this._Controller;
        }
    }

    private bool IsEditMode
    {
        get
        {
            // if "id" is not an query string, we are adding a new user
            // if "id" is an non-negative number and an existing user ID, we are editing user
            string id = Request.Params["id"];
            // Any "id" parameter counts; it only decides whether EditProjectID is used.
            return (id != null);
        }
    }
    
    private long EditProjectID
    {
        get
        {
            string id = Request.Params["id"];
            if (id == null)
                return 0;

            try
            {
                // A value that does not parse or overflows falls back to 0.
                return Convert.ToInt64(id);
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }

    private void BindCtrls()
    {
        // hide add button if all users already assigned
        if (this.NotAssignedUsers == null || this.NotAssignedUsers.Count == 0)
        {
            this._dropNotAssignedUser.Enabled = this._btnAssignUser.Enabled = false;
        }
        else
        {
            this._dropNotAssignedUser.Enabled = this._btnAssignUser.Enabled = true;
        }

        // Both no-user labels follow the grid's emptiness, and share that rule with the category
        // table.
        this._lblCatNoUser.Visible = this._lblNoUser.Visible = this.AssignedUsers.Count == 0;

        // bind not assinged user
        this._dropNotAssignedUser.DataSource = this.NotAssignedUsers;
        this._dropNotAssignedUser.DataTextField = "Name";
        this._dropNotAssignedUser.DataValueField = "ID";
        this._dropNotAssignedUser.DataBind();

        // since we need a runtime generated control, we need to dynamically add controls to gridview
        // MS don't have this component in ASP.NET 2005, so we have to create one

        // bind assigned user grid view
        this._gridPrjRole.DataSource = this.AssignedUsers;
        this._gridPrjRole.DataBind();

        // always get the right categories
        Controller.GetAssignedCategories(this.EditProjectID, this.AssignedUsers, this._EditCategories, out this._AssignedCategories);

        // build dynamic controls table
        this.CreateCategoryTable();
    }

    // not assigned users are saved at ViewState for updateing dynamic new assigned prj
    private IDNames NotAssignedUsers
    {
        get
        {
            object cached = ViewState["NotAssigned"];
            if (cached == null)
            {
                // IsEditMode = false, id = 0, retrieve all projects
                // IsEditMode = True, id = 0, 
                // IsEditMode = True, id > 0
                long id = 0;
                if (this.IsEditMode)
                    id = this.EditProjectID;

                // Cached on first read; assign and remove clicks change this copy, not the
                // database.
                IDNames notAssigned = Controller.GetNotAssignedUsers(id);
                ViewState["NotAssigned"] = notAssigned;
                return notAssigned;
            }
            return (IDNames)cached;
        }
    }

    private IDNames AssignedUsers
    {
        get
        {
            object cached = ViewState["Assigned"];
            if (cached == null)
            {
                // when add new project, we show not assigned user (empty list) unless rights is not enabled
                // param "id=0" indicates a new project is being edited or saved
                long id = this.IsEditMode ? this.EditProjectID : 0;
                IDNames users;
                // With rights off, every user is treated as assigned to the project, not just
                // those stored for it.
                if (Controller.RightsEnabled)
                    users = Controller.GetAssignedUsers(id);
                else
                {   // when rights are not enabled, add all users
                    users = Controller.AllUsers.ToIDNames();
                }
                ViewState["Assigned"] = users;
                return users;
            }
            return (IDNames)cached;
        }
    }

    /// <summary>
    /// If roles and rights function is not enabled for this project, we don't need to have emanuly
    /// assigned roles, as normal user, they only have one role, but can be in several categories.
    /// </summary>
    private void GetAssignedUsersAndRoles(out long[] UserIDs, out long[] RoleIDs)
    {
        UserIDs = new long[this._gridPrjRole.Rows.Count];
        RoleIDs = new long[this._gridPrjRole.Rows.Count];

        for (int i = 0; i < this._gridPrjRole.Rows.Count; i++)
        {
            // Every row starts as UnknownUserId with role 0, and with rights off it stays that
            // way.
            UserIDs[i] = this.Controller.DataAccess.UnknownUserId;
            RoleIDs[i] = 0;
        }

        // If right is not enabled, we just add all the users and roles as UnknownUserID and role 0
        if (!Controller.RightsEnabled)
            return;

        for (int i = 0; i < this._gridPrjRole.Rows.Count; i++)
        {
            GridViewRow row = this._gridPrjRole.Rows[i];

            // The data key is unboxed as long; index i lines up with the grid row and the
            // AssignedUsers list.
            UserIDs[i] = (long)this._gridPrjRole.DataKeys[i].Value;

            // role
            Control ctrl = row.FindControl("dropRole");
            if (ctrl != null)
            {
                DropDownList dropRole = (DropDownList)ctrl;
                RoleIDs[i] = Convert.ToInt64(dropRole.SelectedValue);
            }
        }
    }

    /// <summary>
    /// A faked user list derived from the AssignedUsers that assigned to this prj
    /// It will contains one dummary column for one check box
    /// </summary>
    private ArrayList FakedUserList
    {
        get
        {
            IDNames users = AssignedUsers;
            _UserList = new ArrayList();
            foreach (IDName aIDName in users)
            {
                // One wrapper per assigned user, in the same order, so grid row i matches
                // AssignedUsers[i] and row i of the category array.
                _UserList.Add(new FakeDataItem(aIDName));
            }
            return _UserList;
        }
    }

    /// <summary>
    /// This is the core function for build transpose assignment table inside GridView
    /// </summary>
    private void CreateCategoryTable()
    {
        ArrayList fakedUserList = this.FakedUserList;

        // Clear columns added previously
        _gridCategory.Columns.Clear();
        
        // Add user column at the begining.
        BoundField userCol = new BoundField();
        userCol.DataField = "Name"; 
        Categories categories = _EditCategories;
        // Column 0 is the user name, so category column k ends up in cell k+1.
        _gridCategory.Columns.Add(userCol);

        // Iterarte project categories to add category columns at the end
        for (int ind = 0; ind < categories.Count; ind++)
        {
            Category cate = categories[ind];
            // Categories are added in _EditCategories order; SaveConfig maps cell index minus one
            // back to the same category.
            _gridCategory.Columns.Add(CreateCheckBox(cate.Name));
        }

        _gridCategory.DataSource = fakedUserList;
        _gridCategory.DataBind();
    }

    private CheckBoxField CreateCheckBox(String strHeaderTxt)
    {
        CheckBoxField cboxCol = new CheckBoxField();
        cboxCol.Visible = true;
        cboxCol.HeaderText = strHeaderTxt;
        // All boxes bind to the same dummy value; RowDataBound then sets the real checked state.
        cboxCol.DataField = "FakeBoolData"; // bool value is indifferent and useness in the page
        cboxCol.ItemStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;

        return cboxCol;
    }

    private void SaveConfig()
    {
        // Check Box Table

        // reset _AssignedCategories from screen
        TableCellCollection TableRowCells ;
        int rows, cols;
        bool[,] AssignedCategories;

        if (_gridCategory.Rows.Count > 0)
        {
            TableRowCells = this._gridCategory.Rows[0].Cells;

            rows = this._gridCategory.Rows.Count;
            cols = TableRowCells.Count;  // -1 because the first cell is not checkbox
            // Cell 0 is the name, so 3 cells make a rows-by-2 array of category flags.
            AssignedCategories = new bool[rows, cols - 1];

            // retrieve the GridView controls to a bool array reflect the assigned User-Project-Category
            for (int ind = 0; ind < this._gridCategory.Rows.Count; ind++)
            {
                TableRow tRow = this._gridCategory.Rows[ind];
                for (int col = 1; col < tRow.Cells.Count; col++)
                {
                    TableCell atCell = tRow.Cells[col];
                    // Index 0 is read without checking the count; each category cell is expected
                    // to hold exactly one checkbox.
                    Control ctrl = atCell.Controls[0];
                    if (ctrl != null)
                    {
                        CheckBox chBox = (CheckBox)ctrl;
                        AssignedCategories[ind, col - 1] = chBox.Checked;
                    }
                }
            }
        }
        else  // the project has no user, so no User-Project-Category
        {
            // when no user is assigned, GetAssignedUsers() return empty list
            AssignedCategories = new bool[0, _EditCategories.Count];
        }

        long[] UserIDs, RoleIDs;
        GetAssignedUsersAndRoles(out UserIDs, out RoleIDs);

        // AssignedUsers is passed, not UserIDs; role i, flag row i and user i must all describe
        // the same user.
        Controller.SaveProjectConfiguration(this.EditProjectID, AssignedUsers, _EditCategories, RoleIDs, AssignedCategories);
    }

    protected override void OnInit(EventArgs e)
    {
        // Top tab and sub tab
        Master.TabsCtrl.CurrentPage = "Projects";

        this.Load += new System.EventHandler(this.Page_Load);

        // this._gridCategory and _dropAssignedUser are defined as "recordbound" controls, we MUST set the RowDataBound event handler before binding
        this._gridCategory.RowDataBound += new System.Web.UI.WebControls.GridViewRowEventHandler(this._gridCategory_RowDataBound);
        this._gridCategory.DataBound += new EventHandler(_gridCategory_DataBound);
        this._gridCategory.DataBinding += new EventHandler(_gridCategory_DataBinding);

        base.OnInit(e);
    }

    private void _gridCategory_DataBinding(object sender, EventArgs e)
    {

    }
    
    private void _gridCategory_DataBound(object sender, EventArgs e)
    {
        
    }

    // custom bind the data of Assigned User Category table
    private void _gridCategory_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowIndex < 0)
            return;

        // The array is set only by BindCtrls, so a bind triggered elsewhere leaves the boxes as
        // bound.
        if (this._AssignedCategories == null)   
            return;

        // count value
        int i = 0;

        // for the header drow and data row, 
        foreach (TableCell aCell in e.Row.Cells)
        {
            // The name cell has no controls, so i counts category cells only, from 0.
            if (aCell.Controls.Count != 0)
            {
                // because FakedUserList include a faked column as false, so it has one less column than this._AssignedCategories
                CheckBox chBox = (CheckBox)aCell.Controls[0];
                // CheckBoxField boxes are read-only when bound; enabling them lets the user change
                // the assignment.
                chBox.Enabled = true;

                chBox.Checked = this._AssignedCategories[e.Row.RowIndex, i];
                i++;
            }
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Loaded on every request, postbacks included, because SaveConfig and CreateCategoryTable
        // need it and it is not kept across requests.
        this._EditCategories = Controller.GetProjectCategories(this.EditProjectID);
        Master.SubTitle = "Config Projects";
        Master.PageDescription = "Assign users and roles to this project and assign categories to users.";

        if (!IsPostBack)
        {
            this.BindCtrls();

            if (!Controller.RightsEnabled)
            {
                this._lblRightDisabled.Visible = true;
                // Appended to the label's text; this runs on the first request only.
                this._lblRightDisabled.Text += "To enable this function, go to <B><a href='Roles.aspx'>Roles</a></B> page and \r\n                        click <i>Enable Rights and Projects Assignments</i> button<br /> <br />";

                this._btnAssignUser.Enabled = false;
                this._gridPrjRole.Enabled = false;
                this._dropNotAssignedUser.Enabled = false;
            }
            else
            {
                // With rights on but no roles, the role pickers would be empty, so assigning is
                // blocked.
                if(Controller.AllRoles.Count==0)
                {
                    this._lblRightDisabled.Visible = true;
                    this._lblRightDisabled.Text = "No role is created, go to <B><a href='Roles.aspx'>Roles</a></B> page and \r\n                        create a new role first. <br />";

                    this._btnAssignUser.Enabled = false;
                    this._gridPrjRole.Enabled = false;
                    this._dropNotAssignedUser.Enabled = false;
                }
            }
        }
    }

    protected void _gridPrjRole_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        // remove a user from an project, remove from "assinged user" list, add to "not assigned" list
        if (e.RowIndex < 0)
            return;

        long userID = (long)this._gridPrjRole.DataKeys[e.RowIndex].Value;

        // copy that line from AssignProject to NotAssignedProject, dataset is updated dynamically
        // remove selected item from NotAssignedProjects and assign to AssignedProjects
        IDName user = this.AssignedUsers.GetByID(userID);
        this.AssignedUsers.Remove(user);

        this.NotAssignedUsers.Add(user);

        // Rebinding also recomputes the category flags and rebuilds the category table to match
        // the new user list.
        this.BindCtrls();
    }

    protected void _gridPrjRole_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowIndex < 0)
            return;

        Control ctrl = e.Row.FindControl("dropRole");
        if (ctrl == null)
            return;

        PickList drop = (PickList)ctrl;
        // fill the all roles
        drop.DataSource = Controller.AllRoles;
        drop.DataBind();

        // With no usable id the project is 0, so no stored role is found and the picker keeps its
        // first entry.
        long prjID = EditProjectID;
        long userID = (long)this._gridPrjRole.DataKeys[e.Row.RowIndex].Value;

        // set the selected value = role for this user and this project
        IDName role = Controller.GetUserProjectRole(userID, prjID);
        if (role != null)
        {
            // select the role for role dropdown pick list
            drop.SelectedValue = role.ID.ToString();
        }
    }

    protected void _btnAssignUser_Click(object sender, EventArgs e)
    {
        // remove selected item from NotAssignedProjects and assign to AssignedProjects
        long userID = Convert.ToInt64(this._dropNotAssignedUser.SelectedValue);

        IDName user = this.NotAssignedUsers.GetByID(userID);
        this.NotAssignedUsers.Remove(user);

        this.AssignedUsers.Add(user);

        this.BindCtrls();
    }

    protected void _btnSave_Click(object sender, EventArgs e)
    {
        // No redirect guard is needed here: SaveConfig reports no result, so the redirect always
        // follows.
        SaveConfig();

        // Postback to Add New Project or Back to project list
        string strPage = this.ResolveUrl(@"~\Admin\AddEditPrj.aspx");
        Response.Redirect(strPage);
    }

    protected void _btnSaveClose_Click(object sender, EventArgs e)
    {
        SaveConfig();

        string strPage = this.ResolveUrl(@"~\Admin\Projects.aspx");
        Response.Redirect(strPage);
    }

    protected void _btnCancel_Click(object sender, EventArgs e)
    {
        string strPage = this.ResolveUrl(@"~\Admin\Projects.aspx");
        Response.Redirect(strPage);
    }
}
