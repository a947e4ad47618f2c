/*
 * Shows a form that creates a new feature record or, when the query string has an "id", edits an
 * existing one. OnInit builds the field controls through _groupTable, with this page filling each
 * group's pick lists and defaults, and wires auto-postback on the project and category pick lists.
 * On the first request in edit mode, InitControls overwrites those defaults with the stored
 * feature, then EnableControlByRightAndMode enables each control from the rights of the selected
 * project's role. Changing the project reloads its category and version lists, and changing the
 * category preselects that category's users. The save buttons call SaveFeature and then redirect,
 * and the lazily created controller is released in OnUnload.
 */
namespace NorroVik.Web
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using NorroVik.UserControls;
	using NorroVik;
	using MiveRa;
	using MiveRa.BLL;
	using MiveRa.Controller;
	using MiveRa.UI;
	using MiveRa.Utils;

	public partial class AddEditFeature : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState, NorroVik.UserControls.IFieldValueGroupPopulater
	{

		#region " Web Form Designer Generated Code "

		//This call is required by the Web Form Designer.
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

		#endregion

		#region " Fields "
		/// <summary>
		/// Stays null until Controller is first read, so OnUnload releases a controller only when
		/// one was created.
		/// </summary>
		protected FeatureViewController _Controller;
		#endregion

		#region " Properties "

		public new SimpleMaster Master {
			get { return ((SimpleMaster)base.Master); }
		}

		/// <summary>
		/// Builds the controller on first access and binds it to this page's user state and the
		/// site settings; later reads in the same request reuse it.
		/// </summary>
		protected FeatureViewController Controller {
			get {
				if (_Controller == null) {
					_Controller = new FeatureViewController();
					AspUserState UserState = new AspUserState(this);
					_Controller.Init(UserState, NorroVik.Utils.Settings);
				}

				return _Controller;
			}
		}
		#endregion

		#region " Event Handlers "

		protected override void OnUnload(EventArgs e)
		{
			if (_Controller != null)
				_Controller.Uninit();

			base.OnUnload(e);
		}

		/// <summary>
		/// On the first request the controls get their values; on an edit postback only the
		/// attachment list is reloaded from the "id" value, and an id of zero or less skips that
		/// reload.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				InitControls();
			}
			else if (EditMode)
			{
				long nID = Convert.ToInt64(Request.QueryString["id"]);
				if (nID > 0)
				{
					ctrlAttachment.Attachments = Controller.GetAttachments(nID);
				}
			}
			Master.PageDescription = "Enter feature name, status, priority, category, descripton, workaround and other information";

			if (EditMode)
				Master.SubTitle = "Edit Feature";
			else
				Master.SubTitle = "New Feature";

		}

		#endregion

		#region " Methods "
			
		/// <summary>
		/// Only the presence of the "id" key is checked, so a request with id=0 still counts as
		/// edit mode.
		/// </summary>
		private bool EditMode {
			get {
				return (Request.QueryString["id"] != null);
			}
		}

		/// <summary>
		/// When the user lacks access to the feature's project, this returns before
		/// EnableControlByRightAndMode, so the save buttons that SetControlValueByFeature turned
		/// off stay off. When no feature is found, the controls keep the new-record defaults and
		/// are enabled by rights.
		/// </summary>
		private void InitControls()
		{
			if ((EditMode))
			{
				long nFeatureID = Convert.ToInt64(Request.QueryString["id"]);
				Feature feature = Controller.GetFeature(nFeatureID);
				if (feature != null)
				{
					SetControlValueByFeature(feature);
					if (!Controller.HasAccessToProject(feature.RequestedInPrj.ID))
						return;
				}
			}
			EnableControlByRightAndMode();
		}

		/// <summary>
		/// Needs the controls that OnInit created, and first reloads the category and version lists
		/// for the feature's own project so that its stored values can be selected.
		/// </summary>
		private void SetControlValueByFeature(Feature feature)
		{
			MetaDatas metaDatas = Controller.MetaDatas;
			if (!Controller.HasAccessToProject(feature.RequestedInPrj.ID))
			{
				btnSaveAdd.Enabled = btnSaveAdd1.Enabled = false;
				btnSaveClose.Enabled = btnSaveClose1.Enabled = false;
				return;
			}
			InitProjectCategoryDropListByProjectID(feature.RequestedInPrj.ID);

			FieldValueCtrl catCtrl = _groupTable.GetFieldValueCtrl(MetaData.BUG_CATEGORY_FLD);
			PickList catLst = catCtrl.GetAsPickList();
			// Scans the category list for the feature's category ID; if the loop runs to the end,
			// the category is not offered and its ID is reset to 0. For example, with 3 items and
			// none matching, i ends at 3, which equals the count, so the ID becomes 0.
			int nDropItemCount = catLst.Items.Count;

			int i = 0;
			foreach (ListItem item in catLst.Items) {
				if ((item.Value == feature.Category.ID.ToString()))
					break;
				i += 1;
			}
			if ((i == nDropItemCount))
				feature.Category.ID = 0;
			_groupTable.SetSelectedValue(MetaData.FEATURE_CATEGORY_FLD, feature.Category);

			// The workflow gives the statuses reachable from the current one; if the current
			// status is not among them, it is put first so the drop list can still show it as
			// selected.
			IDNames values = Controller.GetWorkflow(feature.Status.ID);
			if (!values.Contains(feature.Status))
			{
				values.Insert(0, feature.Status);
			}
			_groupTable.SetDropListValues(MetaData.FEATURE_STATUS_FLD,values,feature.Status);

			Controller.UserState.GetProjectRight(feature.RequestedInPrj.ID);
			IDName curUser = new IDName(Controller.UserState.CurUser.ID, Controller.UserState.CurUser.UserName);
			long nPrjID = feature.RequestedInPrj.ID;
			// This one list of project users feeds the requested-by and finished-by choices and
			// the assigned-users control.
			IDNames users = Controller.GetUsersInProject(nPrjID);
		
			_groupTable.SetSelectedValue(MetaData.FEATURE_REQUEST_IN_PRJ_FLD, feature.RequestedInPrj);
			_groupTable.SetSelectedValue(MetaData.FEATURE_REQUEST_IN_VER_FLD, feature.RequestedInVer);

			values = Controller.GetRequestedBy(feature, users);
			_groupTable.SetDropListValues(MetaData.FEATURE_REQUEST_BY_FLD, values, feature.RequestedBy);

			_groupTable.SetSelectedValue(MetaData.FEATURE_PLAN_IN_VER_FLD, feature.PlanInVer);
			_groupTable.SetSelectedValue(MetaData.FEATURE_FINISH_IN_VER_FLD, feature.FinishedInVer);

			values = Controller.GetFinishedBy(feature, users);
			_groupTable.SetDropListValues(MetaData.FEATURE_FINISH_BY_FLD, values, feature.FinishedBy);

			UserSelectCtrl userCtrl = _groupTable.GetUserSelectCtrl();
			userCtrl.DataSource = users;
			userCtrl.DataBind();
			// The saved assignees are selected after DataBind, once the control holds the project
			// users.
			userCtrl.SelectedUsers = Controller.GetFeatureAssignedToUsers(feature.ID);

			_groupTable.SetCustomizableFieldsValueFromRecord(feature);

			// Attachments are reloaded here on the first request; on postbacks Page_Load reloads
			// them.
			ctrlAttachment.Attachments = Controller.GetAttachments(feature.ID);
			
		}


		#region " IFieldValueGroupPopulater implementation "

		/// <summary>
		/// Runs through the group table, which has this page as its Populator. ID fields get no
		/// control, and non-pick-list fields get a plain value control. Built-in pick lists are
		/// filled from the current project with defaults for a new record, and customizable ones
		/// use their own values. A built-in pick list that matches no branch below gets no control.
		/// </summary>
		void NorroVik.UserControls.IFieldValueGroupPopulater.PopulateGroup(FieldValueGroupCtrl ctrl, MetaDataGroup group)
		{
			ctrl.SetMetaDataGroup(group);
			foreach (MetaData field in group) {
				if (!field.IsID()) {
					if ((field.DataType != EnumDataType.PickList)) {
						ctrl.CreateAndAddNewFieldValueCtrl(field);
					}else if ((!field.Customizable)) {
						Project prj = Controller.CurProject;
						Versions versions = prj.Versions;
						User user = Controller.UserState.CurUser;
						if ((field.FieldName.Equals(MetaData.FEATURE_STATUS_FLD))) {
							// Workflow for status 0 gives the statuses a new feature can start in;
							// the first is preselected when there are any.
							IDNames values = Controller.GetWorkflow(0);
							FieldValueCtrl valueCtrl = ctrl.CreateAndAddNewFieldValueCtrl(field,values);
							if ((values.Count > 0)) {
								valueCtrl.SetValue(FieldValue.From(values[0]));
							}
						}else if ((field.FieldName.Equals(MetaData.FEATURE_REQUEST_IN_PRJ_FLD))) {
							IDNames values = Controller.UserProjects;
							FieldValueCtrl valueCtrl = ctrl.CreateAndAddNewFieldValueCtrl(field,values);
							valueCtrl.SetValue(FieldValue.From(prj));
						}else if ((field.FieldName.Equals(MetaData.FEATURE_REQUEST_IN_VER_FLD))) {
							IDNames values = Controller.GetRequestedInVers(versions);
							FieldValueCtrl valueCtrl = ctrl.CreateAndAddNewFieldValueCtrl(field,values);
							// Preselects the version whose ID matches the user's current version
							// ID. _Controller is already set because Controller was read above.
							IDName value = values.GetByID(_Controller.UserState.CurVersionID);
							valueCtrl.SetValue(FieldValue.From(value));
						}else if ((field.FieldName.Equals(MetaData.FEATURE_REQUEST_BY_FLD))) {
							IDNames values = new IDNames();
							// For the requested-by, modified-by and finished-by fields, only the
							// current user is offered, and that user is preselected.
							values.Add(new IDName(user.ID, user.UserName));
							FieldValueCtrl valueCtrl = ctrl.CreateAndAddNewFieldValueCtrl(field,values);
							valueCtrl.SetValue(FieldValue.From(values[0]));
						}else if ((field.FieldName.Equals(MetaData.FEATURE_MOIDFIED_BY_FLD))) {
							IDNames values = new IDNames();
							values.Add(new IDName(user.ID, user.UserName));
							FieldValueCtrl valueCtrl = ctrl.CreateAndAddNewFieldValueCtrl(field,values);
							valueCtrl.SetValue(FieldValue.From(values[0]));
						}else if ((field.FieldName.Equals(MetaData.FEATURE_PLAN_IN_VER_FLD))) {
							IDNames values = Controller.GetPlannedInVers(versions);
							FieldValueCtrl valueCtrl = ctrl.CreateAndAddNewFieldValueCtrl(field,values);
							IDName value = values.GetByID(_Controller.UserState.CurVersionID);
							valueCtrl.SetValue(FieldValue.From(value));
						}else if ((field.FieldName.Equals(MetaData.FEATURE_FINISH_IN_VER_FLD))) {
							IDNames values = Controller.GetFinishedInVers(versions);
							FieldValueCtrl valueCtrl = ctrl.CreateAndAddNewFieldValueCtrl(field,values);
							IDName value = values.GetByID(_Controller.UserState.CurVersionID);
							valueCtrl.SetValue(FieldValue.From(value));
						}else if ((field.FieldName.Equals(MetaData.FEATURE_FINISH_BY_FLD))) {
							IDNames values = new IDNames();
							values.Add(new IDName(user.ID, user.UserName));
							FieldValueCtrl valueCtrl = ctrl.CreateAndAddNewFieldValueCtrl(field,values);
							valueCtrl.SetValue(FieldValue.From(values[0]));
				
						}else if ((field.FieldName.Equals(MetaData.FEATURE_CATEGORY_FLD))) {
							IDNames values = Controller.GetCategories(prj.ID);
							FieldValueCtrl valueCtrl = ctrl.CreateAndAddNewFieldValueCtrl(field,values);
							// The current category is preselected only when it exists in this
							// project; otherwise the list has no selection.
							IDName value = values.GetByID(_Controller.UserState.CurCategoryID);
							if (value != null)
								valueCtrl.SetValue(FieldValue.From(value));
							
						}else if ((field.IsAssignedTo())) {
							// The assigned-to field uses a multi-user select control bound to the
							// project's users instead of a field value control.
							IDNames values = Controller.GetUsersInProject(prj.ID);
							UserSelectCtrl userCtrl = new UserSelectCtrl();
							userCtrl.DataSource = values;
							userCtrl.DataBind();
							ctrl.CreateAndAddNewControl(field, userCtrl);
						}
					} else {
						FieldValueCtrl valueCtrl = ctrl.CreateAndAddNewFieldValueCtrl(field, field.CustomizableListValues);
						// A default value is set only when the customizable list has entries.
						if ((field.CustomizableListValues.Count > 0))
						{
							valueCtrl.SetValue(FieldValue.From(field.DefaultListValue));
						}
					}
				}
			}
		}

		/// <summary>
		/// Refills the category list and the three version lists from the given project's data. It
		/// is used both when an existing feature is loaded and when the project pick list changes.
		/// Only the category gets a preselected value, and only if the user's current category is
		/// in the new list.
		/// </summary>
		private void InitProjectCategoryDropListByProjectID(long nPrjID)
		{
			MetaDatas metaDatas = Controller.MetaDatas;

			MetaData metaData = metaDatas.GetByFieldName(MetaData.FEATURE_CATEGORY_FLD);
			FieldValueCtrl valueCtrl = _groupTable.GetFieldValueCtrl(metaData);
			IDNames categories = Controller.GetCategories(nPrjID);
			valueCtrl.Populate(metaData, categories);
			IDName value = categories.GetByID(_Controller.UserState.CurCategoryID);
			if (value != null)
				valueCtrl.SetValue(FieldValue.From(value));

			Versions versions = Controller.GetProjectVersions(nPrjID);

			metaData = metaDatas.GetByFieldName(MetaData.FEATURE_REQUEST_IN_VER_FLD);
			valueCtrl = _groupTable.GetFieldValueCtrl(metaData);
			valueCtrl.Populate(metaData, Controller.GetRequestedInVers(versions));

			metaData = metaDatas.GetByFieldName(MetaData.FEATURE_PLAN_IN_VER_FLD);
			valueCtrl = _groupTable.GetFieldValueCtrl(metaData);
			valueCtrl.Populate(metaData, Controller.GetPlannedInVers(versions));


			metaData = metaDatas.GetByFieldName(MetaData.FEATURE_FINISH_IN_VER_FLD);
			valueCtrl = _groupTable.GetFieldValueCtrl(metaData);
			valueCtrl.Populate(metaData, Controller.GetFinishedInVers(versions));

		}
		#endregion

		/// <summary>
		/// Rights come from the role of the project selected in the project pick list, not from the
		/// user's current project. If that project is not among the user's projects, this returns
		/// and leaves every control as it was.
		/// </summary>
		private void EnableControlByRightAndMode()
		{
			Projects projects = Controller.UserState.CurUserProjects;
			PickList ctrlReportedInPrj = _groupTable.GetFieldValueCtrl(MetaData.FEATURE_REQUEST_IN_PRJ_FLD).GetAsPickList();
			Project prj = projects.GetProjectByID(ctrlReportedInPrj.SelectedItemValue.ID);

			if (prj == null)
				return;

			Right right = prj.Role.Right;
			MetaDatas metaDatas = Controller.MetaDatas;

			btnSaveAdd.Enabled = btnSaveAdd1.Enabled = right.FeatureAdd;
			// Save-and-close needs the edit right when editing and the add right when creating,
			// while save-and-add always needs the add right.
			btnSaveClose.Enabled = btnSaveClose1.Enabled = EditMode ? right.FeatureEdit : right.FeatureAdd;

			FieldValueCtrl valueCtrl = null;
			valueCtrl = _groupTable.GetFieldValueCtrl(MetaData.FEATURE_STATUS_FLD);
			// Each built-in field is enabled by the right indexed with that field's metadata ID.
			valueCtrl.Enabled = right[metaDatas.GetByFieldName(MetaData.FEATURE_STATUS_FLD).ID];
			valueCtrl = _groupTable.GetFieldValueCtrl(MetaData.FEATURE_REQUEST_BY_FLD);
			valueCtrl.Enabled = right[metaDatas.GetByFieldName(MetaData.FEATURE_REQUEST_BY_FLD).ID];
			valueCtrl = _groupTable.GetFieldValueCtrl(MetaData.FEATURE_REQUEST_IN_PRJ_FLD);
			valueCtrl.Enabled = right[metaDatas.GetByFieldName(MetaData.FEATURE_REQUEST_IN_PRJ_FLD).ID];
			valueCtrl = _groupTable.GetFieldValueCtrl(MetaData.FEATURE_REQUEST_IN_VER_FLD);
			valueCtrl.Enabled = right[metaDatas.GetByFieldName(MetaData.FEATURE_REQUEST_IN_VER_FLD).ID];
			valueCtrl = _groupTable.GetFieldValueCtrl(MetaData.FEATURE_PLAN_IN_VER_FLD);
			valueCtrl.Enabled = right[metaDatas.GetByFieldName(MetaData.FEATURE_PLAN_IN_VER_FLD).ID];
			valueCtrl = _groupTable.GetFieldValueCtrl(MetaData.FEATURE_FINISH_BY_FLD);
			valueCtrl.Enabled = right[metaDatas.GetByFieldName(MetaData.FEATURE_FINISH_BY_FLD).ID];
			valueCtrl = _groupTable.GetFieldValueCtrl(MetaData.FEATURE_FINISH_IN_VER_FLD);
			valueCtrl.Enabled = right[metaDatas.GetByFieldName(MetaData.FEATURE_FINISH_IN_VER_FLD).ID];
			valueCtrl = _groupTable.GetFieldValueCtrl(MetaData.FEATURE_MOIDFIED_BY_FLD);
			valueCtrl.Enabled = right[metaDatas.GetByFieldName(MetaData.FEATURE_MOIDFIED_BY_FLD).ID];
			valueCtrl = _groupTable.GetFieldValueCtrl(MetaData.FEATURE_CATEGORY_FLD);
			valueCtrl.Enabled = right[metaDatas.GetByFieldName(MetaData.FEATURE_CATEGORY_FLD).ID];

			UserSelectCtrl userCtrl = _groupTable.GetUserSelectCtrl();
			userCtrl.Enabled = right[metaDatas.GetByFieldName(MetaData.FEATURE_ASSIGNED_TO_FLD).ID];

			ctrlAttachment.Enabled = right.FeatureEditAttachment;

			// Customizable fields follow the same rule, using each field's own metadata ID.
			foreach (MetaData metaData in metaDatas) {
				if ((metaData.Customizable))
				{
					valueCtrl = _groupTable.GetFieldValueCtrl(metaData);
					valueCtrl.Enabled = right[metaData.ID];
				}
			}
		}

		/// <summary>
		/// Builds a fresh Feature with its ID field set to 0 and copies every control value into
		/// it. The assignee IDs are gathered before the insert or update. When editing, the stored
		/// feature is fetched again and access to its project is checked; if it is missing or
		/// access is denied, nothing is saved, attachments included. User assignment runs only when
		/// the ID is positive after the insert or update.
		/// </summary>
		private void SaveFeature()
		{
			Feature feature = new Feature();
			feature.Values.AddValue(Controller.MetaDatas.GetByFieldName(MetaData.FEATURE_ID_FLD), FieldValue.From(0L));
			_groupTable.SetRecordValueFromCtrl(feature);
			UserSelectCtrl userCtrl = _groupTable.GetUserSelectCtrl();

			IDNames users = userCtrl.SelectedUsers;

			long[] aUserIDs = new long[users.Count];
			for (int i = 0; i < users.Count; i++) {
				aUserIDs[i] = users[i].ID;
			}

			if (!(EditMode)) {
				Controller.InsertFeature(feature);
			} else {
				long nFeatureID = Convert.ToInt64(Request.QueryString["id"]);
				Feature existing = Controller.GetFeature(nFeatureID);
				if (existing == null || !Controller.HasAccessToProject(existing.RequestedInPrj.ID))
					return;
				feature.ID = nFeatureID;
				Controller.SaveFeature(feature);
			}

			if (feature.ID > 0) {
				Controller.AssignFeatureToUser(feature,aUserIDs,Controller.IfAnyCategoryAssignedToProject(feature.RequestedInPrj.ID));
			}

			// Attachments are saved under the feature's ID, whichever branch ran.
			ctrlAttachment.SaveAttachments(feature.ID, Controller.DataAccess, EnumListType.Feature);
		}

		#endregion

		#region " Overrides "
		/// <summary>
		/// Field controls are created in OnInit, before view state is loaded and Load runs, so
		/// their posted values and change events survive postbacks. MetaDatas, groups and Populator
		/// must be set before CreateControls, and the handlers are attached after it.
		/// InitializeComponent then wires the buttons and Page_Load.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			NorroVik.UserControls.CalendarCtrl.RegisterClientScript(this);
			NorroVik.UserControls.TimePickerCtrl.RegisterClientScript(this);

			Master.AddCssFile("css/CalendarControl.css");
			Master.AddCssFile("css/timepickctrl.css");
			Master.AddJavaScriptFile("js/CalendarControl.js");
			Master.AddCssFile("css/Group.css");
			Master.LoadCssAndJsFile();

			_groupTable.MetaDatas = Controller.MetaDatas;
			_groupTable.MetaDataGroups = Controller.MetaDataGroups;
			_groupTable.Populator = this;
			_groupTable.CreateControls();

			MetaDatas metaDatas = Controller.MetaDatas;
			FieldValueCtrl valueCtrl = _groupTable.GetFieldValueCtrl(metaDatas.GetByFieldName(MetaData.FEATURE_REQUEST_IN_PRJ_FLD));
			PickList prjPickLst = valueCtrl.GetAsPickList();
			// Makes a project change post back at once so the category and version lists can be
			// refilled for the new project.
			prjPickLst.AutoPostBack = true;
			prjPickLst.SelectedIndexChanged += dropReportedInPrj_SelectedIndexChanged;

			ctrlAttachment.ListType = EnumListType.Feature;

			valueCtrl = _groupTable.GetFieldValueCtrl(metaDatas.GetByFieldName(MetaData.FEATURE_CATEGORY_FLD));
			PickList catPickList = valueCtrl.GetAsPickList();
			catPickList.AutoPostBack = true;
			catPickList.SelectedIndexChanged += dropCategory_SelectedIndexChanged;
			InitializeComponent();
			base.OnInit(e);
		}

		#endregion
		#region " Control event handlers "

		/// <summary>
		/// Category 0 clears the assigned users. Any other category preselects the users tied to
		/// it, or clears the selection when it has none.
		/// </summary>
		private
		void dropCategory_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			FieldValueCtrl catCtrl = _groupTable.GetFieldValueCtrl(MetaData.FEATURE_CATEGORY_FLD);
			PickList catPicklst = catCtrl.GetAsPickList();
			UserSelectCtrl assignToCtrl = _groupTable.GetUserSelectCtrl();

			long categoryID = catPicklst.SelectedItemValue.ID;
			if ((categoryID == 0)) {
				assignToCtrl.DeselectAllItems();
			}else {
				IDNames users = Controller.GetUsersAssignedToCategory(categoryID);
				if (users.Count > 0) {
					assignToCtrl.SelectedUsers = users;
				}else {
					assignToCtrl.DeselectAllItems();
				}
			}
		}

		/// <summary>
		/// Refills the project-dependent lists, then re-evaluates rights for the newly selected
		/// project. After that, the category list posts back only when the controller reports that
		/// the project has category assignments.
		/// </summary>
		private
		void dropReportedInPrj_SelectedIndexChanged(object sender, EventArgs e)
		{
			FieldValueCtrl valueCtrl = _groupTable.GetFieldValueCtrl(MetaData.FEATURE_REQUEST_IN_PRJ_FLD);

			if (valueCtrl == null)
				return;

			PickList projectLst = valueCtrl.GetAsPickList();
			long nPrjID = projectLst.SelectedItemValue.ID;
			InitProjectCategoryDropListByProjectID(nPrjID);
			EnableControlByRightAndMode();
			if (nPrjID > 0) {
				valueCtrl = _groupTable.GetFieldValueCtrl(MetaData.FEATURE_CATEGORY_FLD);
				valueCtrl.GetAsPickList().AutoPostBack = Controller.IfAnyCategoryAssignedToProject(nPrjID);
			}
		}

		/// <summary>
		/// When a validator fails, IsValid is false and the page is shown again unsaved. A
		/// successful save reopens a blank form for the next entry.
		/// </summary>
		private
		void btnSaveAdd_Click(object sender, EventArgs e)
		{
			if ((!IsValid))
				return;

			SaveFeature();
			Response.Redirect("AddEditFeature.aspx");
		}

		/// <summary>
		/// After saving, returns to the feature list.
		/// </summary>
		private
		void btnSaveClose_Click(object sender, EventArgs e)
		{
			if ((!IsValid))
				return;

			SaveFeature();
			Response.Redirect("Features.aspx");
		}

		private
		void btnClose_Click(object sender, EventArgs e)
		{
			Response.Redirect(ResolveUrl("Features.aspx"));
		}


		/// <summary>
		/// The second set of buttons delegates to the first set, so both behave the same.
		/// </summary>
		private
		void btnSaveAdd1_Click(object sender, EventArgs e)
		{
			btnSaveAdd_Click(sender, e);
		}

		private
		void btnSaveClose1_Click(object sender, EventArgs e)
		{
			btnSaveClose_Click(sender, e);
		}

		private
		void btnClose1_Click(object sender, EventArgs e)
		{
			btnClose_Click(sender, e);
		}

		#endregion

	}

}
