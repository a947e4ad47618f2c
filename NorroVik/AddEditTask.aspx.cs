/*
 * Serves a page that either creates a task or edits the task whose id is in the "id" query string.
 * In OnInit the group table gets the controller's metadata and this page as its populater, so
 * PopulateGroup builds one control per field with new-task defaults. The project and category pick
 * lists are then set to post back. On the first load in edit mode, SetControlValueByTask replaces
 * those defaults with the stored task. EnableControlByRightAndMode then enables buttons and fields
 * from the role rights of the selected project. Saving copies the control values into a new Task,
 * inserts or updates it, then assigns users and stores attachments.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MiveRa;
using MiveRa.UI;
using MiveRa.Utils;
using MiveRa.Controller;
using MiveRa.BLL;
using NorroVik;
using NorroVik.UserControls;

public partial class AddEditTask : System.Web.UI.Page, IFieldValueGroupPopulater
{
	public new SimpleMaster Master { get { return (SimpleMaster)base.Master; } }
	
	/// <summary>
	/// Stays null until the Controller property is first read, so OnUnload calls Uninit only when a
	/// controller was actually created during this request.
	/// </summary>
	protected TaskViewController _Controller;
	protected TaskViewController Controller
	{
		get
		{
			if (_Controller == null)
			{
				// The controller is created once per request and shared by every handler. Init
				// receives user state wrapping this page plus the application settings.
				_Controller = new TaskViewController();
				AspUserState userState = new AspUserState(this);
				_Controller.Init(userState, NorroVik.Utils.Settings);
			}
			return _Controller;
		}
	}
	
	protected override void OnUnload(EventArgs e)
	{
		if (_Controller != null)
			_Controller.Uninit();
		
		base.OnUnload(e);
	}
	
	//---------------------------------------------
	protected void Page_Load(object sender, System.EventArgs e)
	{
		// The first request fills the controls from the task. Postbacks keep the values posted in
		// the controls, so only the attachment list is reloaded.
		if (!IsPostBack)
		{
			InitControls();
		}
		else if (EditMode == true)
		{
			// Convert.ToInt64 throws on a non-numeric id. The positive-ID check skips zero and
			// negative values.
			long nTaskID = Convert.ToInt64(Request.QueryString["id"]);
			if (nTaskID > 0)
			{
				ctrlAttachment.Attachments = Controller.GetAttachments(nTaskID);
			}

		}
		
		Master.PageDescription = "Enter task name, description, status and other information";
		
		if (EditMode)
		{
			Master.SubTitle = "Edit Task";
		}
		else
			Master.SubTitle = "New Task";
	}
	
	private bool EditMode
	{
		get
		{
			// Edit mode depends only on whether the "id" key is present, not on its value.
			return (Request.QueryString["id"] != null);
		}
	}
	
	private void InitControls()
	{
		//if edit, get the task by id
		if (EditMode == true)
		{
			long id = Convert.ToInt64(Request.QueryString["id"]);
			Task task = Controller.GetTask(id);
			if (task != null)
			{
				SetControlValueByTask(task);
				// When access is missing, SetControlValueByTask has already disabled the save
				// buttons. Returning here keeps EnableControlByRightAndMode from turning them back
				// on.
				if (!Controller.HasAccessToProject(task.ForProject.ID))
					return;
			}

		}
		
		
		EnableControlByRightAndMode();
	}
	
	private void SetControlValueByTask(Task task)
	{
		TaskViewController controller = this.Controller;
		
		//get the right for the project of the bug.
		if (!controller.HasAccessToProject(task.ForProject.ID))
		{
			// Each save button exists twice, as a plain and a "1" copy, so both copies are
			// disabled. The other controls keep their new-task defaults.
			btnSaveAdd.Enabled = btnSaveAdd1.Enabled = false;
			btnSaveClose.Enabled = btnSaveClose1.Enabled = false;
			return;
		}

		Projects userProjects = controller.UserState.CurUserProjects;
		
		// The category and version lists are reloaded for the task's project first, so the task's
		// category and version exist in those lists before they are selected.
		InitProjectDropListByProjectID(task.ForProject.ID);
		
		//set the category.
		_groupTable.SetSelectedValue(MetaData.TASK_CATEGORY_FLD, task.Category);
		
		//status
		IDNames values = controller.GetWorkflow(task.Status.ID);
		// The workflow for the current status lists the statuses the task may move to. The current
		// status is put first if it is absent, so it can still be shown. Example: if status 5
		// yields statuses 6 and 7, the list becomes 5, 6, 7 with 5 selected.
		if (values.Contains(task.Status) == false)
			values.Insert(0, task.Status);
		_groupTable.SetDropListValues(MetaData.TASK_STATUS_FLD, values, task.Status);
		
		
		//get right for current user and project
		controller.UserState.GetProjectRight(task.ForProject.ID);
		
		IDName curUser = new IDName(controller.UserState.CurUser.ID, controller.UserState.CurUser.UserName);
		long nCurProjID = task.ForProject.ID;
		// Users come from the task's project, which may differ from the session's current project.
		IDNames users = controller.GetUsersInProject(nCurProjID);
		
		//projectID
		_groupTable.SetSelectedValue(MetaData.TASK_PRJ_FLD, task.ForProject);
		
		//forversion
		_groupTable.SetSelectedValue(MetaData.TASK_VER_FLD, task.ForVersion);
		
		//assignedby
		values = controller.GetAssignedBy(task, users);
		// The assigned-by and completed-by choices come from the controller, which gets both the
		// task and the users of the task's project.
		_groupTable.SetDropListValues(MetaData.TASK_ASSIGNED_BY_FLD, values, task.AssignedBy);
		
		//Completed by
		values = controller.GetCompletedBy(task, users);
		_groupTable.SetDropListValues(MetaData.TASK_COMPLETED_BY, values, task.CompeletedBy);
		
		
		//users
		UserSelectCtrl usCtrl = _groupTable.GetUserSelectCtrl();
		// The selector is bound to the project users before SelectedUsers is set, so the task's
		// assigned users can be matched against bound items.
		usCtrl.DataSource = users;
		usCtrl.DataBind();
		//set the users assigned to bug
		usCtrl.SelectedUsers = controller.GetTaskAssignedToUsers(task.ID);

		// Values of customizable fields are copied from the task record into their controls.
		_groupTable.SetCustomizableFieldsValueFromRecord(task);
		
		ctrlAttachment.Attachments = Controller.GetAttachments(task.ID);
	}
	
	//Invoked when the project selection is changed.
	private void InitProjectDropListByProjectID(long nPrjID)
	{
		// Repopulates the category and version pick lists for the given project. It is used when
		// loading a task and when the project selection changes.
		MetaDatas allMetaDats = this.Controller.MetaDatas;
		
		//set the category dropdownlist.
		MetaData md = allMetaDats.GetByFieldName(MetaData.TASK_CATEGORY_FLD);
		FieldValueCtrl ctrlFieldValue = _groupTable.GetFieldValueCtrl(md);
		IDNames categories = Controller.GetCategories(nPrjID);
		ctrlFieldValue.Populate(md, categories);
		IDName cur = categories.GetByID(Controller.UserState.CurCategoryID);
		// The session's current category is preselected only when it belongs to this project.
		// Otherwise the freshly populated list keeps its own default.
		if (cur != null)
			ctrlFieldValue.SetValue(FieldValue.From(cur));
		
		//set the ForVersion dropdownlist
		Versions vers = Controller.GetProjectVersions(nPrjID);
		md = allMetaDats.GetByFieldName(MetaData.TASK_VER_FLD);
		ctrlFieldValue = _groupTable.GetFieldValueCtrl(md);
		ctrlFieldValue.Populate(md, Controller.GetForVers(vers));
	}
	
	//-------------------------------------------------
	private void EnableControlByRightAndMode()
	{
		// Rights come from the project currently selected in the project pick list, looked up
		// among the user's projects.
		Projects userProjects = this.Controller.UserState.CurUserProjects;
		//choosed project

		PickList plPrjs = _groupTable.GetFieldValueCtrl(MetaData.TASK_PRJ_FLD).GetAsPickList();
		
		Project crtProj = userProjects.GetProjectByID(plPrjs.SelectedItemValue.ID);
		// If that project is not among the user's projects, nothing is changed, and every control
		// keeps its earlier Enabled state.
		if (crtProj == null)
			return;
		
		// The user's role in the selected project decides both the button rights and the per-field
		// rights.
		Right right = crtProj.Role.Right;
		MetaDatas allMetaDats = this.Controller.MetaDatas;
		
		//submit button
		btnSaveAdd.Enabled = btnSaveAdd1.Enabled = right.TaskAdd;
		// Save-and-add needs the TaskAdd right; save-and-close saves the task, so it needs TaskAdd
		// in new mode and TaskEdit in edit mode.
		btnSaveClose.Enabled = btnSaveClose1.Enabled = EditMode ? right.TaskEdit : right.TaskAdd;
		
		{
			//status

			FieldValueCtrl fvCtrl = _groupTable.GetFieldValueCtrl(MetaData.TASK_STATUS_FLD);
			// Each field control is enabled through the right indexer keyed by that field's
			// metadata ID, so a role can lock individual fields.
			fvCtrl.Enabled = right[allMetaDats.GetByFieldName(MetaData.TASK_STATUS_FLD).ID];
			
			//category
			fvCtrl = _groupTable.GetFieldValueCtrl(MetaData.TASK_CATEGORY_FLD);
			fvCtrl.Enabled = right[allMetaDats.GetByFieldName(MetaData.TASK_CATEGORY_FLD).ID];
			
			//project
			fvCtrl = _groupTable.GetFieldValueCtrl(MetaData.TASK_PRJ_FLD);
			fvCtrl.Enabled = right[allMetaDats.GetByFieldName(MetaData.TASK_PRJ_FLD).ID];
			
			//ver
			fvCtrl = _groupTable.GetFieldValueCtrl(MetaData.TASK_VER_FLD);
			fvCtrl.Enabled = right[allMetaDats.GetByFieldName(MetaData.TASK_VER_FLD).ID];
			
			//assignedby
			fvCtrl = _groupTable.GetFieldValueCtrl(MetaData.TASK_ASSIGNED_BY_FLD);
			fvCtrl.Enabled = right[allMetaDats.GetByFieldName(MetaData.TASK_ASSIGNED_BY_FLD).ID];

			//completed by
			fvCtrl = _groupTable.GetFieldValueCtrl(MetaData.TASK_COMPLETED_BY);
			fvCtrl.Enabled = right[allMetaDats.GetByFieldName(MetaData.TASK_COMPLETED_BY).ID];
			
			//moified by
			fvCtrl = _groupTable.GetFieldValueCtrl(MetaData.TASK_MOIDFIED_BY_FLD);
			fvCtrl.Enabled = right[allMetaDats.GetByFieldName(MetaData.TASK_MOIDFIED_BY_FLD).ID];
			
			//user select ctrl
			_groupTable.GetUserSelectCtrl().Enabled = right[allMetaDats.GetByFieldName(MetaData.TASK_ASSIGNED_TO_FLD).ID];

			//attachment
			ctrlAttachment.Enabled = right.TaskEditAttachment;

			//The field values of customizable fields.
			foreach (MetaData md in allMetaDats)
			{
				// Customizable fields follow the same per-field rule, using each field's own
				// metadata ID.
				if (md.Customizable)
				{
					fvCtrl = _groupTable.GetFieldValueCtrl(md);
					fvCtrl.Enabled = right[md.ID];
				}
			}
		}
	}

	#region IFieldValueGroupPopulater Members
	//Calle by MetaDataGroup to create controls based on each field.
	void IFieldValueGroupPopulater.PopulateGroup(FieldValueGroupCtrl ctrl, MetaDataGroup group)
	{
		// The group table calls this for each metadata group while it creates its controls.
		// Built-in pick lists get their values and defaults for a new task from the session's
		// current project and user.
		ctrl.SetMetaDataGroup(group);
		//how to create controls for each filed of a group.
		foreach (MetaData md in group)
		{
			// The ID field gets no control.
			if (md.IsID())
				continue;

			// Fields that are not pick lists get a plain control with no value list.
			if (md.DataType != EnumDataType.PickList)
			{
				ctrl.CreateAndAddNewFieldValueCtrl(md);
				continue;
			}
			else if (!md.Customizable)
			{
				// The first time Controller is read in this branch, the controller is created, so
				// the later direct use of _Controller finds it set.
				Project curProject = Controller.CurProject;
				IDNames vers = curProject.Versions.AsIdNames();
				User user = Controller.UserState.CurUser;
				if (md.FieldName.Equals(MetaData.TASK_STATUS_FLD))
				{
					// The workflow for status ID 0 supplies the status list. Its first entry
					// becomes the default, and an empty list leaves no selection.
					IDNames statues = Controller.GetWorkflow(0);
					FieldValueCtrl fvCtrl = ctrl.CreateAndAddNewFieldValueCtrl(md, statues);
					if (statues.Count > 0)
						fvCtrl.SetValue(FieldValue.From(statues[0]));
				}
				else if (md.FieldName.Equals(MetaData.TASK_PRJ_FLD))
				{
					IDNames prjs = Controller.UserProjects;
					FieldValueCtrl fvCtrl = ctrl.CreateAndAddNewFieldValueCtrl(md, prjs);
					fvCtrl.SetValue(FieldValue.From(curProject));
				}
				else if (md.FieldName.Equals(MetaData.TASK_VER_FLD))
				{
					IDNames forvers = Controller.GetForVers(curProject.Versions);
					FieldValueCtrl fvCtrl = ctrl.CreateAndAddNewFieldValueCtrl(md, forvers);
					// Preselects the session's current version from the versions offered for this
					// project.
					IDName cur = forvers.GetByID(Controller.UserState.CurVersionID);
					fvCtrl.SetValue(FieldValue.From(cur));
				}
				else if (md.FieldName.Equals(MetaData.TASK_ASSIGNED_BY_FLD))
				{
					// The assigned-by list holds only the logged-in user, who is preselected.
					IDNames users = new IDNames();
					users.Add(new IDName(user.ID, user.UserName));
					FieldValueCtrl fvCtrl = ctrl.CreateAndAddNewFieldValueCtrl(md, users);
					fvCtrl.SetValue(FieldValue.From(users[0]));//the current login user
				}
				else if (md.FieldName.Equals(MetaData.TASK_COMPLETED_BY))
				{
					IDNames users = new IDNames();
					// The completed-by list holds a single entry with the data layer's
					// UnknownUserId and an empty name, and no value is set.
					users.Add(new IDName(this._Controller.DataAccess.UnknownUserId, ""));
					ctrl.CreateAndAddNewFieldValueCtrl(md, users);
				}
				else if (md.FieldName.Equals(MetaData.TASK_MOIDFIED_BY_FLD))
				{
					IDNames users = new IDNames();
					users.Add(new IDName(user.ID, user.UserName));
					FieldValueCtrl fvCtrl = ctrl.CreateAndAddNewFieldValueCtrl(md, users);
					fvCtrl.SetValue(FieldValue.From(users[0]));//the current login user
				}
				else if (md.FieldName.Equals(MetaData.TASK_CATEGORY_FLD))
				{
					IDNames categories = Controller.GetCategories(curProject.ID);
					FieldValueCtrl fvCtrl = ctrl.CreateAndAddNewFieldValueCtrl(md, categories);
					IDName cur = categories.GetByID(Controller.UserState.CurCategoryID);
					if (cur != null)
						fvCtrl.SetValue(FieldValue.From(cur));
				}
				else if (md.IsAssignedTo())//ctrlAssignedTo
				{
					// Assigned-to uses a multi-select user control bound to the project's users.
					// GetUserSelectCtrl later returns this control.
					IDNames users = Controller.GetUsersInProject(curProject.ID);
					
					UserSelectCtrl ctrlAssignedTo = new UserSelectCtrl();
					ctrlAssignedTo.DataSource = users;
					ctrlAssignedTo.DataBind();
					ctrl.CreateAndAddNewControl(md, ctrlAssignedTo);
				}
			}
			else
			{
				// Customizable pick lists use their own value list. The field's default value is
				// selected only when that list is non-empty.
				FieldValueCtrl fvCtrl = ctrl.CreateAndAddNewFieldValueCtrl(md, md.CustomizableListValues);
				if (md.CustomizableListValues.Count > 0)
					fvCtrl.SetValue(FieldValue.From(md.DefaultListValue));
			}
		}
	}
	#endregion

	#region Net eventHandler
	override protected void OnInit(EventArgs e)
	{
		// Client scripts and stylesheets are queued on the master page before LoadCssAndJsFile is
		// called.
		CalendarCtrl.RegisterClientScript(this);
		TimePickerCtrl.RegisterClientScript(this);
		Master.AddCssFile("css/CalendarControl.css");
		Master.AddCssFile("css/timepickctrl.css");
		Master.AddJavaScriptFile("js/CalendarControl.js");
		Master.AddCssFile("css/Group.css");
		
		Master.LoadCssAndJsFile();
		_groupTable.MetaDatas = Controller.MetaDatas;
		_groupTable.MetaDataGroups = Controller.MetaDataGroups;
		_groupTable.Populator = this;
		// Controls are created in OnInit on every request, postbacks included. This lets ASP.NET
		// restore their posted values and raise their events.
		_groupTable.CreateControls();

		//dropProjects
		MetaDatas allList = Controller.MetaDatas;
		FieldValueCtrl fvCtrl = _groupTable.GetFieldValueCtrl(allList.GetByFieldName(MetaData.TASK_PRJ_FLD));
		PickList pickList = fvCtrl.GetAsPickList();
		// With AutoPostBack, choosing a project posts back at once and runs
		// dropReportedInPrj_SelectedIndexChanged.
		pickList.AutoPostBack = true;
		pickList.SelectedIndexChanged += new EventHandler(dropReportedInPrj_SelectedIndexChanged);
		
		ctrlAttachment.ListType = EnumListType.Task;
		
		//dropCategories
		fvCtrl = _groupTable.GetFieldValueCtrl(allList.GetByFieldName(MetaData.TASK_CATEGORY_FLD));
		PickList dropCategories = fvCtrl.GetAsPickList();
		// The category list also posts back on change, so the assigned users can be preselected.
		dropCategories.AutoPostBack = true;
		dropCategories.SelectedIndexChanged += new EventHandler(dropCategory_SelectedIndexChanged);

		
		// Wires the click handlers of both button copies and attaches Page_Load to the Load event.
		InitializeComponent();
		
		base.OnInit(e);
	}

	private void InitializeComponent()
	{
		this.btnSaveAdd.Click += new System.EventHandler(this.btnSaveAdd_Click);
		this.btnSaveClose.Click += new System.EventHandler(this.btnSaveClose_Click);
		this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
		this.btnSaveAdd1.Click += new System.EventHandler(this.btnSaveAdd1_Click);
		this.btnSaveClose1.Click += new System.EventHandler(this.btnSaveClose1_Click);
		this.btnClose1.Click += new System.EventHandler(this.btnClose1_Click);
		this.Load += new System.EventHandler(this.Page_Load);
	}
	
	/// <summary>
	/// Category ID 0 clears the user selection. Otherwise the users assigned to the category are
	/// selected, or the selection is cleared if there are none. Example: a category with users 3
	/// and 8 assigned selects exactly those two.
	/// </summary>
	private void dropCategory_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		FieldValueCtrl fvCtrl = _groupTable.GetFieldValueCtrl(MetaData.TASK_CATEGORY_FLD);
		PickList cbo = fvCtrl.GetAsPickList();
		
		long nCatID = cbo.SelectedItemValue.ID;
		
		UserSelectCtrl usersCtrl = _groupTable.GetUserSelectCtrl();
		if (nCatID == 0)
		{
			usersCtrl.DeselectAllItems();
			return;
		}
		
		IDNames usersAssignedToCat = Controller.GetUsersAssignedToCategory(nCatID);
		if (usersAssignedToCat.Count > 0)
			usersCtrl.SelectedUsers = usersAssignedToCat;
		else
			usersCtrl.DeselectAllItems();
		
	}
	
	private void dropReportedInPrj_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		FieldValueCtrl fvCtrl = _groupTable.GetFieldValueCtrl(MetaData.TASK_PRJ_FLD);
		// The handler returns early if the project field control is not found.
		if (fvCtrl == null)
			return;
		PickList cbo = fvCtrl.GetAsPickList();
		long nPrjID = cbo.SelectedItemValue.ID;

		InitProjectDropListByProjectID(nPrjID);
		
		// After the lists are reloaded, rights are reapplied for the newly selected project.
		EnableControlByRightAndMode();
		
		if (nPrjID > 0)
		{
			fvCtrl = _groupTable.GetFieldValueCtrl(MetaData.TASK_CATEGORY_FLD);
			// The category list posts back only when the project has any category assignment,
			// because only then can a category change alter the user selection.
			fvCtrl.GetAsPickList().AutoPostBack = Controller.IfAnyCategoryAssignedToProject(nPrjID);
		}
	}
	
	
	private void btnSaveAdd_Click(object sender, System.EventArgs e)
	{
		// If any validator failed, the page stays as it is and nothing is saved.
		if (!this.IsValid)//validator
			return;

		SaveTask();

		// Redirects to a blank new-task form whether or not SaveTask stored anything.
		Response.Redirect("AddEditTask.aspx");
	}
	
	private void btnSaveClose_Click(object sender, System.EventArgs e)
	{
		if (!this.IsValid)//validator
			return;
		
		SaveTask();
		
		Response.Redirect("Tasks.aspx");
	}
	
	private void SaveTask()
	{
		Task task = new Task();
		// The FEATURE_ID_FLD value is seeded with 0 before the control values are copied in.
		task.Values.AddValue(Controller.MetaDatas.GetByFieldName(MetaData.FEATURE_ID_FLD), FieldValue.From(0L));
		
		//all the fieldvalues are contolled by the controlTable.
		_groupTable.SetRecordValueFromCtrl(task);
		
		//Get the selected users in the listbox
		UserSelectCtrl usCtrl = _groupTable.GetUserSelectCtrl();
		IDNames selectedUserNames = usCtrl.SelectedUsers;
		// The selected users' IDs are copied into an array for AssignTaskToUser.
		long[] nSelectedUserIDs = new long[selectedUserNames.Count];
		for (int i = 0; i < selectedUserNames.Count; i++)
		{
			nSelectedUserIDs[i] = selectedUserNames[i].ID;
		}

		TaskViewController controller = this.Controller;
		// Access is checked on the project chosen in the form.
		if (!controller.HasAccessToProject(task.ForProject.ID))
			return;
		
		if (EditMode == false)
		{
			controller.InsertTask(task);
		}
		else
		{
			task.ID = Convert.ToInt64(Request.QueryString["id"]);
			
			Task existing = controller.GetTask(task.ID);
			// In edit mode the stored task is reloaded and its original project is checked as
			// well. Moving a task therefore needs access to both the old and the new project.
			if (existing == null || !controller.HasAccessToProject(existing.ForProject.ID))
				return;
			
			controller.SaveTask(task);
			
		}
		
		// A positive ID after insert or save is taken as success. Only then are users assigned and
		// attachments saved. The last argument tells whether the task's project has any category
		// assignments.
		if (task.ID > 0)//save successful
		{
			controller.AssignTaskToUser(task, nSelectedUserIDs,
				controller.IfAnyCategoryAssignedToProject(task.ForProject.ID));
			
			ctrlAttachment.SaveAttachments(task.ID, controller.DataAccess, EnumListType.Task);
		}
	}
	
	private void btnSaveAdd1_Click(object sender, System.EventArgs e)
	{
		// The second copy of each button forwards to the handler of the first copy.
		this.btnSaveAdd_Click(sender, e);
	}
	
	private void btnSaveClose1_Click(object sender, System.EventArgs e)
	{
		this.btnSaveClose_Click(sender, e);
	}
	
	private void btnClose1_Click(object sender, System.EventArgs e)
	{
		this.btnClose_Click(sender, e);
	}

	
	private void btnClose_Click(object sender, System.EventArgs e)
	{
		// ResolveUrl resolves the task list address relative to this page.
		Response.Redirect(this.ResolveUrl("Tasks.aspx"));
	}
	//---------------------------------------------
	#endregion
}
