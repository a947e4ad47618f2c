/*
 * Code-behind for the page that creates a new bug or edits an existing one, chosen by whether the
 * query string has an "id". A lazily created BugViewController supplies bug data, project rights
 * and lookup lists, and it is released when the page unloads. OnInit builds the field controls
 * through the group table, which calls back into PopulateGroup on this page to fill each pick list
 * with new-bug defaults. On the first request in edit mode the stored bug overwrites those
 * defaults. Every request then enables controls by the selected project's rights, and the save
 * buttons write the form back through the controller.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using MiveRa;
using MiveRa.BLL;
using MiveRa.DAL;
using MiveRa.Utils;
using MiveRa.UI;
using MiveRa.Controller;
using NorroVik.UserControls;

public partial class AddEditBug : System.Web.UI.Page, IFieldValueGroupPopulater
{
    /// <summary>
    /// Backing field for Controller. It stays null until the property is first read, so OnUnload
    /// only calls Uninit on a controller that was actually created.
    /// </summary>
    protected BugViewController _Controller;
    protected BugViewController Controller
    {
        get
        {
            // The controller is created and initialised with the page's user state on first
            // access. Later reads in the same request share this instance and its state.
            if (_Controller == null)
            {
                _Controller = new BugViewController();
                _Controller.Init(new AspUserState(this), NorroVik.Utils.Settings);
            }
            return _Controller;
        }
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
            InitControls();
        }
        else
        {
            // On postbacks in edit mode only the attachment list is reloaded, so files uploaded
            // during this postback are shown. The other field values come back from view state.
            if (EditMode)
            {
                //refresh the controls if the user has uploaded any file
                long BugID = Convert.ToInt64(Request.QueryString["id"]);
                // A non-numeric id makes Convert.ToInt64 throw. Zero or a negative id skips the
                // reload.
                if (BugID > 0)
                {
                    ctrlAttachment.Attachments = Controller.GetAttachments(BugID);
                }
            }
        }
        //set page title bar
        Master.PageDescription = "Enter bug status, priority, category, description, workaround, resolution and other information";
        if (EditMode)
        {
            Master.SubTitle = "Edit Bug";
        }
        else
        {
            Master.SubTitle = "New Bug";
        }

        // The script block is registered once per page under the key "ButtonClose". It defines
        // OnBtnClose, which sends the browser to the resolved Bugs.aspx path.
        if (!IsClientScriptBlockRegistered("ButtonClose"))
        {
            string bugsUrl = this.ResolveUrl("Bugs.aspx");

            StringBuilder sb = new StringBuilder();
            sb.Append("<script type=\"text/javascript\">");
            sb.Append("function OnBtnClose(){location.pathname = \"");
            sb.Append(bugsUrl);
            sb.Append("\";}");
            sb.Append("</script>");
            RegisterClientScriptBlock("ButtonClose", sb.ToString());
            btnClose.Attributes.Add("onclick", "OnBtnClose();");
        }

    }

    /// <summary>
    /// True whenever the query string has an "id" key, even an empty one. Conversions of that value
    /// elsewhere may then throw.
    /// </summary>
    private bool EditMode
    {
        get
        {
            return Request.QueryString["id"] != null;
        }
    }

    /// <summary>
    /// Runs only on the first, non-postback request.
    /// </summary>
    private void InitControls()
    {
        if (EditMode)
        {
            long BugID = Convert.ToInt64(Request.QueryString["id"]);
            Bug bug = Controller.GetBug(BugID);
            // When the bug is found but the user has no access to its project,
            // SetControlValueByBug has already disabled the save buttons. The early return keeps
            // EnableControlByRightAndMode from enabling them again. A missing bug falls through
            // with the new-bug defaults.
            if (bug != null)
            {
                SetControlValueByBug(bug);
                if (!Controller.HasAccessToProject(bug.ReportedInPrj.ID))
                {
                    return;
                }
            }
        }
        EnableControlByRightAndMode();
    }

    /// <summary>
    /// Copies a stored bug into the form. First the project-dependent lists are rebuilt for the
    /// bug's project, then each field is selected, the assignee list is filled and attachments are
    /// loaded.
    /// </summary>
    private void SetControlValueByBug(Bug bug)
    {
        BugViewController controller = Controller;
        if (!controller.HasAccessToProject(bug.ReportedInPrj.ID))
        {//do not have right to add or edit the bug

            btnSaveAdd.Enabled = btnSaveAdd1.Enabled = false;
            btnSaveClose.Enabled = btnSaveClose1.Enabled = false;

            return;
        }

        //refresh the availabe categories by the project
        InitProjectCategoryDropListByProjectID(bug.ReportedInPrj.ID);

        // since there are will be 10 versions for the project, but only list several versions in the ctrl,
        // so for edit the bug which category is not in dropdown list , should add it to the list
        FieldValueCtrl categoryCtrl = _groupTable.GetFieldValueCtrl(MetaData.BUG_CATEGORY_FLD);
        // Linear scan for the drop-down item whose value equals the bug's category ID as a string.
        // After the loop, index is either that item's position or the item count.
        PickList categoryPickCtrl = categoryCtrl.GetAsPickList();
        int nDropItemCount = categoryPickCtrl.Items.Count;
        int index = 0;
        foreach (ListItem item in categoryPickCtrl.Items)
        {
            if (item.Value == bug.Category.ID.ToString())
            {
                break;
            }
            index++;
        }
        // For example, with items valued "3" and "5" and a bug in category 7, index ends at 2,
        // which equals the count of 2. The category ID is reset to 0 on this in-memory bug before
        // it is selected.
        if (index == nDropItemCount)
        {
            // this editing bug  didn't belong to any category of the Project
            bug.Category.ID = 0;
        }

        _groupTable.SetSelectedValue(MetaData.BUG_CATEGORY_FLD, bug.Category);
        // show work flow

        IDNames workflows = controller.GetWorkflow(bug.Status.ID);
        // The workflow for the current status is the list of selectable statuses. The bug's own
        // status is put first when missing, so it can still be shown as selected.
        if (!workflows.Contains(bug.Status))
        {
            workflows.Insert(0, bug.Status);
        }
        _groupTable.SetDropListValues(MetaData.BUG_STATUS_FLD, workflows, bug.Status);

        controller.UserState.GetProjectRight(bug.ReportedInPrj.ID);
        long projectID = bug.ReportedInPrj.ID;
        // This one list of project users feeds the reported-by, resolved-by and verified-by
        // choices as well as the assignee control.
        IDNames users = controller.GetUsersInProject(projectID);
        IDName usr = new IDName(controller.UserState.CurUser.ID, controller.UserState.CurUser.UserName);


        _groupTable.SetSelectedValue(MetaData.BUG_REPORTED_IN_PRJ_FLD, bug.ReportedInPrj);
        _groupTable.SetSelectedValue(MetaData.BUG_REPORTED_IN_VER_FLD, bug.ReportedInVer);
        // show reported by and resolved by
        IDNames reportedByUsers = controller.GetReportedBy(bug, users);
        _groupTable.SetDropListValues(MetaData.BUG_REPORTED_BY_FLD, reportedByUsers, bug.ReportedBy);

        _groupTable.SetSelectedValue(MetaData.BUG_RESOLVED_IN_VER_FLD, bug.ResolvedInVer);

        IDNames resolvedByUsers = controller.GetResolvedBy(bug, users);
        _groupTable.SetDropListValues(MetaData.BUG_RESOLVED_BY_FLD, resolvedByUsers, bug.ResolvedBy);

        IDNames verifiedByUsers = controller.GetVerifiedBy(bug, users);
        _groupTable.SetDropListValues(MetaData.BUG_VERIFIED_BY_FLD, verifiedByUsers, bug.VerifiedBy);
        //Set the assigned users

        UserSelectCtrl ctrl = _groupTable.GetUserSelectCtrl();
        // The assignee control is bound to the project's users, and then the users currently
        // assigned to the bug are marked as selected.
        ctrl.DataSource = users;
        ctrl.DataBind();
        ctrl.SelectedUsers = controller.GetBugAssignedToUsers(bug.ID);

        //set the customizable fields
        _groupTable.SetCustomizableFieldsValueFromRecord(bug);

        //show attaching files
        ctrlAttachment.Attachments = controller.GetAttachments(bug.ID);
    }

    /// <summary>
    /// Rebuilds the category, reported-in-version and resolved-in-version pick lists for one
    /// project. It is called when an existing bug loads and when the reported-in project changes.
    /// </summary>
    private void InitProjectCategoryDropListByProjectID(long nPrjID)
    {
        // refresh the availabe  category by the project
        MetaDatas metas = Controller.MetaDatas;
        MetaData meta = metas.GetByFieldName(MetaData.BUG_CATEGORY_FLD);
        FieldValueCtrl ctrl = _groupTable.GetFieldValueCtrl(meta);
        IDNames categories = Controller.GetCategories(nPrjID);
        ctrl.Populate(meta, categories);
        // select the curent category 
        IDName curCategory = categories.GetByID(_Controller.UserState.CurCategoryID);
        if (curCategory != null)
        {
            ctrl.SetValue(FieldValue.From(curCategory));
        }
                            
        // refresh the available ReportInVer list
        // refresh the availabe reported in version  by the Version of project
        Versions versions  = Controller.GetProjectVersions(nPrjID);
        IDNames reportVers = Controller.GetReportedInVers(versions);
        meta = metas.GetByFieldName(MetaData.BUG_REPORTED_IN_VER_FLD);
        ctrl = _groupTable.GetFieldValueCtrl(meta);
        ctrl.Populate(meta, reportVers);

        // Resolved in vers add one item unknow
        IDNames resolvedVers = Controller.GetResolvedInVers(versions.AsIdNames());
        meta = metas.GetByFieldName(MetaData.BUG_RESOLVED_IN_VER_FLD);
        ctrl = _groupTable.GetFieldValueCtrl(meta);
        ctrl.Populate(meta, resolvedVers);
        
    }
    /// <summary>
    /// Sets the save buttons and each field's Enabled flag from the role rights of whichever
    /// project is selected in the reported-in project pick list. If that project is not among the
    /// current user's projects, nothing is changed.
    /// </summary>
    private void EnableControlByRightAndMode()
    {
        Projects projects = Controller.UserState.CurUserProjects;
        PickList reportedInPrjCtrl = _groupTable.GetFieldValueCtrl(MetaData.BUG_REPORTED_IN_PRJ_FLD).GetAsPickList();
        Project project = projects.GetProjectByID(reportedInPrjCtrl.SelectedItemValue.ID);
        if (project == null)
        {
            return;
        }

        Right right = project.Role.Right;
        MetaDatas metas = Controller.MetaDatas;
        //add  new bug
        btnSaveAdd.Enabled = btnSaveAdd1.Enabled = right.BugAdd;
        //save and close: adds a new bug, or edits this one
        btnSaveClose.Enabled = btnSaveClose1.Enabled = EditMode ? right.BugEdit : right.BugAdd;
        // set control by right
        FieldValueCtrl ctrl = _groupTable.GetFieldValueCtrl(MetaData.BUG_STATUS_FLD);
        // Each standard field is enabled by looking up the rights indexer with that field's
        // metadata ID. The same pattern is repeated for every field below.
        ctrl.Enabled = right[metas.GetByFieldName(MetaData.BUG_STATUS_FLD).ID];
        ctrl = _groupTable.GetFieldValueCtrl(MetaData.BUG_CATEGORY_FLD);
        ctrl.Enabled = right[metas.GetByFieldName(MetaData.BUG_CATEGORY_FLD).ID];
        ctrl = _groupTable.GetFieldValueCtrl(MetaData.BUG_REPORTED_IN_PRJ_FLD);
        ctrl.Enabled = right[metas.GetByFieldName(MetaData.BUG_REPORTED_IN_PRJ_FLD).ID];
        ctrl = _groupTable.GetFieldValueCtrl(MetaData.BUG_REPORTED_IN_VER_FLD);
        ctrl.Enabled = right[metas.GetByFieldName(MetaData.BUG_REPORTED_IN_VER_FLD).ID];
        ctrl = _groupTable.GetFieldValueCtrl(MetaData.BUG_RESOLVED_IN_VER_FLD);
        ctrl.Enabled = right[metas.GetByFieldName(MetaData.BUG_RESOLVED_IN_VER_FLD).ID];
        ctrl = _groupTable.GetFieldValueCtrl(MetaData.BUG_REPORTED_BY_FLD);
        ctrl.Enabled = right[metas.GetByFieldName(MetaData.BUG_REPORTED_BY_FLD).ID];
        ctrl = _groupTable.GetFieldValueCtrl(MetaData.BUG_RESOLVED_BY_FLD);
        ctrl.Enabled = right[metas.GetByFieldName(MetaData.BUG_RESOLVED_BY_FLD).ID];
        ctrl = _groupTable.GetFieldValueCtrl(MetaData.BUG_VERIFIED_BY_FLD);
        ctrl.Enabled = right[metas.GetByFieldName(MetaData.BUG_VERIFIED_BY_FLD).ID];
        ctrl = _groupTable.GetFieldValueCtrl(MetaData.BUG_MOIDFIED_BY_FLD);
        ctrl.Enabled = right[metas.GetByFieldName(MetaData.BUG_MOIDFIED_BY_FLD).ID];        
        // The assignee control has no FieldValueCtrl of its own, so its right is looked up by the
        // assigned-to field's metadata ID.
        _groupTable.GetUserSelectCtrl().Enabled = right[metas.GetByFieldName(MetaData.BUG_ASSIGNED_TO_FLD).ID];
        ctrlAttachment.Enabled = right.BugEditAttachment;

        // Customizable fields get their rights by metadata ID in the same way, so any number of
        // them is covered without naming each one.
        foreach (MetaData meta in metas)
        {
            if (meta.Customizable)
            {
                ctrl = _groupTable.GetFieldValueCtrl(meta);
                ctrl.Enabled = right[meta.ID];
            }
        }
    }

    /// <summary>
    /// Builds a new Bug from the form, then inserts it in new mode or updates it in edit mode.
    /// Afterwards it stores the assignees and the attachments.
    /// </summary>
    private void SaveBug()
    {
        Bug bug = new Bug();
        // The ID field is given 0 before the control values are copied in, so the record holds an
        // ID value even though the form has no control for it.
        bug.Values.AddValue(Controller.MetaDatas.GetByFieldName(MetaData.BUG_ID_FLD), FieldValue.From(0L));

        _groupTable.SetRecordValueFromCtrl(bug);

        UserSelectCtrl ctrl = _groupTable.GetUserSelectCtrl();
        IDNames users = ctrl.SelectedUsers;
        // The selected users are flattened to an array of their IDs, keeping the order of
        // SelectedUsers, for AssignBugToUser.
        long[] aAssigendUserIDList = new long[users.Count];
        for (int i = 0; i < users.Count; i++)
        {
            aAssigendUserIDList[i] = users[i].ID;
        }

        if (!EditMode)
        {
            Controller.InsertBug(bug);
        }
        else
        {
            bug.ID = Convert.ToInt64(Request.QueryString["id"]);
            Bug existing = Controller.GetBug(bug.ID);
            // Access is checked against the project of the stored bug, not the project posted in
            // the form. If the bug is gone or access is denied, the method returns before anything
            // is written.
            if (existing == null || !Controller.HasAccessToProject(existing.ReportedInPrj.ID))
            {
                return;
            }
            Controller.SaveBug(bug);
        }
        // Assignments are written only when the bug has a positive ID. The flag tells
        // AssignBugToUser whether any category of the bug's project has assigned users.
        // Attachments are then saved under bug.ID in either case.
        if (bug.ID > 0)
        {
            Controller.AssignBugToUser(bug, aAssigendUserIDList,
                Controller.IfAnyCategoryAssignedToProject(bug.ReportedInPrj.ID));
        }
        //save attachments
        ctrlAttachment.SaveAttachments(bug.ID, Controller.UserState.DataAccess, EnumListType.Bug);
    }

    /// <summary>
    /// Inserts each attachment under the given bug ID, one call per item, in enumeration order.
    /// </summary>
    private void SaveAttachments(IDataAccess da, long BugID, Attachments attachments)
    {
        foreach (Attachment attachment in attachments)
        {
            da.InsertBugAttachment(BugID, attachment);
        }
    }

    #region Web Form Designer generated code
    /// <summary>
    /// Controls are built here and not in Page_Load, so they exist before ASP.NET restores view
    /// state and posted values and before it raises their change and click events.
    /// </summary>
    override protected void OnInit(EventArgs e)
    {
        CalendarCtrl.RegisterClientScript(this);
        TimePickerCtrl.RegisterClientScript(this);

        Master.AddCssFile("css/CalendarControl.css");
        Master.AddCssFile("css/timepickctrl.css");


        Master.AddJavaScriptFile("js/CalendarControl.js");
        Master.AddCssFile("css/Group.css");
        Master.LoadCssAndJsFile();
        // The metadata, groups and populator are assigned before CreateControls, which builds the
        // field controls that the following lines and later handlers fetch by field name.
        _groupTable.MetaDatas = Controller.MetaDatas;
        _groupTable.MetaDataGroups = Controller.MetaDataGroups;
        _groupTable.Populator = this;
        _groupTable.CreateControls();

        MetaDatas metas = Controller.MetaDatas;
        FieldValueCtrl ctrl = _groupTable.GetFieldValueCtrl(metas.GetByFieldName(MetaData.BUG_REPORTED_BY_FLD));
        PickList pickList = ctrl.GetAsPickList();


        ctrlAttachment.ListType = EnumListType.Bug;

        this.Load += new System.EventHandler(this.Page_Load);
        ctrl = _groupTable.GetFieldValueCtrl(MetaData.BUG_CATEGORY_FLD);
        pickList = ctrl.GetAsPickList();
        // The category list posts back on every change, so dropCategory_SelectedIndexChanged can
        // refill the assignees on the server.
        pickList.AutoPostBack = true;
        pickList.SelectedIndexChanged +=
            new EventHandler(dropCategory_SelectedIndexChanged);
        
        InitializeComponent();
        base.OnInit(e);
    }

    /// <summary>
	///		Required method for Designer support - do not modify
	///		the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
    {
        this.btnSaveAdd.Click +=
            new System.EventHandler(this.btnSaveAdd_Click);
        this.btnSaveClose.Click +=
            new System.EventHandler(this.btnSaveClose_Click);
        this.btnClose.Click +=
            new System.EventHandler(this.btnClose_Click);
        this.btnSaveAdd1.Click +=
            new System.EventHandler(this.btnSaveAdd1_Click);
        this.btnSaveClose1.Click +=
            new System.EventHandler(this.btnSaveClose1_Click);
        this.btnClose1.Click +=
            new System.EventHandler(this.btnClose1_Click);
    }
    #endregion

    /// <summary>
    /// Saves only when page validation passes. On success it returns to the bug list.
    /// </summary>
    private void btnSaveClose_Click(object sender, System.EventArgs e)
    {
        if (!IsValid) return;
        SaveBug();

        Response.Redirect("Bugs.aspx");
    }

    private void btnClose_Click(object sender, System.EventArgs e)
    {
        Response.Redirect(this.ResolveUrl("Bugs.aspx"));
    }

    private void btnSaveAdd_Click(object sender, System.EventArgs e)
    {
        if (!IsValid) return;
        SaveBug();

        // Redirecting without an "id" reopens this page in new-bug mode, ready for the next entry.
        Response.Redirect("AddEditBug.aspx");
    }

    /// <summary>
    /// Replaces the assignee selection with the users assigned to the chosen category. Category 0,
    /// or a category with no users, clears the selection instead.
    /// </summary>
    private void dropCategory_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        FieldValueCtrl fieldValueCtrl = _groupTable.GetFieldValueCtrl(MetaData.BUG_CATEGORY_FLD);
        if (fieldValueCtrl == null)
        {
            return;
        }

        UserSelectCtrl ctrl = _groupTable.GetUserSelectCtrl();
        PickList categoryCtrl = fieldValueCtrl.GetAsPickList();
        long nSelectedCategory = categoryCtrl.SelectedItemValue.ID;
        if (nSelectedCategory == 0)
        {
            ctrl.DeselectAllItems();
            return;
        }
        IDNames users = Controller.GetUsersAssignedToCategory(nSelectedCategory);
        if (users.Count > 0)
        {
            ctrl.SelectedUsers = users;
        }
        else
        {
            ctrl.DeselectAllItems();
        }
    }

    /// <summary>
    /// When the reported-in project changes, the project-dependent lists are rebuilt and the rights
    /// are applied again for the new project.
    /// </summary>
    void dropReportedInPrj_SelectedIndexChanged(object sender, EventArgs e)
    {
        FieldValueCtrl ctrl = _groupTable.GetFieldValueCtrl(MetaData.BUG_REPORTED_IN_PRJ_FLD);
        if (ctrl == null)
        {
            return;
        }

        // refresh the bug and work flow lists according to project
        PickList projectCtrl = ctrl.GetAsPickList();
        long projectID = projectCtrl.SelectedItemValue.ID;
        InitProjectCategoryDropListByProjectID(projectID);

        //EnableControl by right
        EnableControlByRightAndMode();

        // Category postbacks stay on only when some category of the new project has assigned
        // users. With project 0 the setting is left as it was.
        if (projectID > 0)
        {
            ctrl = _groupTable.GetFieldValueCtrl(MetaData.BUG_CATEGORY_FLD);
            ctrl.GetAsPickList().AutoPostBack = Controller.IfAnyCategoryAssignedToProject(projectID);
        }
    }

    /// <summary>
    /// The buttons suffixed with 1 are a second set of Save and Add, Save and Close and Close
    /// buttons. Each one forwards to the matching handler.
    /// </summary>
    private void btnSaveAdd1_Click(object sender, EventArgs e)
    {
        btnSaveAdd_Click(sender, e);
    }

    private void btnSaveClose1_Click(object sender, EventArgs e)
    {
        btnSaveClose_Click(sender, e);
    }

    private void btnClose1_Click(object sender, EventArgs e)
    {
        btnClose_Click(sender, e);
    }

    #region IFieldValueGroupPopulater Members

    /// <summary>
    /// Builds the controls of one metadata group with new-bug defaults. The ID field is skipped.
    /// Non-pick-list fields get a plain control, and customizable pick lists use their own values.
    /// The remaining standard pick lists are filled from the controller's current project and user.
    /// </summary>
    void IFieldValueGroupPopulater.PopulateGroup(FieldValueGroupCtrl groupCtrl, 
        MetaDataGroup group)
    {
        groupCtrl.SetMetaDataGroup(group);

        foreach (MetaData meta in group)
        {
            if (meta.IsID())
            {
                continue;
            }

            if (meta.DataType != EnumDataType.PickList)
            {
                groupCtrl.CreateAndAddNewFieldValueCtrl(meta);
                continue;
            }

            if (meta.Customizable)
            {
                IDNames names = meta.CustomizableListValues;
                FieldValueCtrl ctrl = groupCtrl.CreateAndAddNewFieldValueCtrl(meta, names);
                // The default list value is applied only when the customizable list has entries.
                if (names.Count > 0)
                {
                    ctrl.SetValue(FieldValue.From(meta.DefaultListValue));
                }
                continue;
            }

            Project curProject = Controller.CurProject;

            IDNames versions = curProject.Versions.AsIdNames();
            User curUser = Controller.UserState.CurUser;
            if (meta.FieldName.Equals(MetaData.BUG_STATUS_FLD))
            {
                // Workflow 0 gives the statuses a new bug may start in, and the first one is
                // preselected.
                IDNames statuses = Controller.GetWorkflow(0);
                FieldValueCtrl ctrl = groupCtrl.CreateAndAddNewFieldValueCtrl(meta, statuses);
                if (statuses.Count > 0)
                {
                    ctrl.SetValue(FieldValue.From(statuses[0]));
                }
            }
            else if (meta.FieldName.Equals(MetaData.BUG_REPORTED_IN_PRJ_FLD))
            {
                //curProject exists in userProjects
                IDNames projects = Controller.UserProjects;

                // The user's projects are listed with the current project selected. Posting back
                // on change lets dropReportedInPrj_SelectedIndexChanged rebuild the dependent
                // lists.
                FieldValueCtrl ctrl = groupCtrl.CreateAndAddNewFieldValueCtrl(meta, projects);
                ctrl.SetValue(FieldValue.From(curProject));
                PickList prjCtrl = ctrl.GetAsPickList();
                // refresh related controls
                prjCtrl.AutoPostBack = true;
                prjCtrl.SelectedIndexChanged +=
                    new EventHandler(dropReportedInPrj_SelectedIndexChanged);

            }
            else if (meta.FieldName.Equals(MetaData.BUG_REPORTED_IN_VER_FLD))
            {
                IDNames vers = Controller.GetReportedInVers(curProject.Versions);

                FieldValueCtrl ctrl = groupCtrl.CreateAndAddNewFieldValueCtrl(meta, vers);
                IDName curVers = vers.GetByID(Controller.UserState.CurVersionID);
                ctrl.SetValue(FieldValue.From(curVers));

            }
            else if (meta.FieldName.Equals(MetaData.BUG_RESOLVED_IN_VER_FLD))
            {
                IDNames vers = Controller.GetResolvedInVers(versions);

                FieldValueCtrl ctrl = groupCtrl.CreateAndAddNewFieldValueCtrl(meta, vers);
                IDName curVers = vers.GetByID(Controller.UserState.CurVersionID);
                ctrl.SetValue(FieldValue.From(curVers));

            }
            else if (meta.FieldName.Equals(MetaData.BUG_REPORTED_BY_FLD))
            {
                // A new bug is reported by the current user, so this list holds that single user,
                // already selected.
                IDNames users = new IDNames();
                users.Add(new IDName(curUser.ID, curUser.UserName));
                FieldValueCtrl ctrl = groupCtrl.CreateAndAddNewFieldValueCtrl(meta, users);
                ctrl.SetValue(FieldValue.From(users[0]));
            }
            else if (meta.FieldName.Equals(MetaData.BUG_RESOLVED_BY_FLD))
            {
                // Resolved-by and verified-by start with a single entry: the data layer's
                // unknown-user ID with an empty name.
                IDNames users = new IDNames();
                users.Add(new IDName(_Controller.DataAccess.UnknownUserId, ""));
                FieldValueCtrl ctrl = groupCtrl.CreateAndAddNewFieldValueCtrl(meta, users);
            }
            else if (meta.FieldName.Equals(MetaData.BUG_VERIFIED_BY_FLD))
            {
                IDNames users = new IDNames();
                users.Add(new IDName(_Controller.DataAccess.UnknownUserId, ""));
                FieldValueCtrl ctrl = groupCtrl.CreateAndAddNewFieldValueCtrl(meta, users);
            }
            else if (meta.FieldName.Equals(MetaData.BUG_MOIDFIED_BY_FLD))
            {
                // Modified-by likewise holds only the current user, preselected.
                IDNames users = new IDNames();
                users.Add(new IDName(curUser.ID, curUser.UserName));
                FieldValueCtrl ctrl = groupCtrl.CreateAndAddNewFieldValueCtrl(meta, users);
                ctrl.SetValue(FieldValue.From(users[0]));
            }
            else if (meta.FieldName.Equals(MetaData.BUG_CATEGORY_FLD))
            {//add defcet category filed
                // The category is preselected only when the user's current category is in this
                // project's list.
                IDNames cats = Controller.GetCategories(curProject.ID);
                FieldValueCtrl ctrl = groupCtrl.CreateAndAddNewFieldValueCtrl(meta, cats);
                IDName curCat = cats.GetByID(Controller.UserState.CurCategoryID);
                if (curCat != null)
                {
                    ctrl.SetValue(FieldValue.From(curCat));
                }
                PickList pltCatCtrl = ctrl.GetAsPickList();
                // refresh related controls
                pltCatCtrl.AutoPostBack = true;
                pltCatCtrl.SelectedIndexChanged +=
                    new EventHandler(dropCategory_SelectedIndexChanged);
            }
            else if (meta.IsAssignedTo())
            {
                // The assigned-to field uses a UserSelectCtrl bound to the current project's users
                // instead of a FieldValueCtrl.
                IDNames users = Controller.GetUsersInProject(curProject.ID);
                UserSelectCtrl assignedTo = new UserSelectCtrl();
                assignedTo.DataSource = users;
                assignedTo.DataBind();
                groupCtrl.CreateAndAddNewControl(meta, assignedTo);
            }
        }
    }

    #endregion
}
