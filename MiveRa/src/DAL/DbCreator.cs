/*
 * Builds and seeds the application database through an injected data-access object. Raw SQL
 * scripts are split into batches on lone go/GO lines and run as text commands on the underlying
 * database. AddInitialData writes the seed data in a fixed order: field metadata and default list
 * columns, then statuses with their workflows, pick lists, the Unknown and Admin users and the
 * "All" project, then the Admin password, then saved filters. Each step looks up rows or IDs that
 * an earlier step inserted, so the order has to be kept. AddSampleData adds demo users, roles,
 * projects and work items, and it relies on that seed data already being present. A one-row
 * registration code table is written and read through plain SQL.
 */
namespace MiveRa.DAL
{
	using System;
	using System.Data;
	using System.Text;
	using System.IO;

	using MiveRa.UI;
	using MiveRa.BLL;
	using MiveRa.Utils;
	using MiveRa.Controller;

	using Version = MiveRa.BLL.Version;

	/// <summary>
	/// Creates and seeds a database.
	/// </summary>
	public class DbCreator
	{
		/// <summary>
		/// Raw database handle taken from the data access object. Exec, SaveRegCode and GetRegCode
		/// build text commands on it directly, bypassing the typed methods on _da.
		/// </summary>
		private IDatabase _db = null;
		/// <summary>
		/// Typed data access used for every seeding insert and lookup. It is the same object whose
		/// Database property fills _db.
		/// </summary>
		private IDataAccess _da = null;

		/// <summary>
		/// Shared logger. Exec writes the full failing script text to it before the exception goes
		/// back to the caller.
		/// </summary>
		private Logger _logger = Logger.GetLogger("AdminLog");

		/// <summary>
		/// Both fields come from the single argument, so raw SQL and typed inserts go through the
		/// same data access object. The info log entry is written when the creator is constructed,
		/// before any SQL has run.
		/// </summary>
		public DbCreator(IDataAccess da)
		{
			_logger.Info("creating database");
			_db = da.Database;
			_da = da;
		}
		
		/// <summary>
		/// Runs one SQL batch as a non-query text command. An empty string returns at once, which
		/// lets ExecuteScript call this for empty or comment-only batches without sending anything
		/// to the database.
		/// </summary>
		public void Exec(string sqlScript)
		{
			if(sqlScript == string.Empty)
				return;

			try
			{
				IDbCommand cmd = _db.CreateTxtCommand(sqlScript);
				cmd.ExecuteNonQuery();
			}
			catch(Exception ex)
			{
				// The whole batch text is logged together with the exception, and the exception is
				// then thrown again. A failing batch therefore stops ExecuteScript, and batches
				// after it are not run.
				_logger.Error("SQL scripts -> " + sqlScript, ex);
				throw ex;
			}
		}

		/// <summary>
		/// Splits a multi-line script into batches and runs each one through Exec. Every line is
		/// trimmed and stripped of comments, and lines inside a block comment are dropped.
		/// Surviving lines are collected until a separator line. Example: "create table A(x
		/// int)\ngo\ninsert A values(1)" runs "create table A(x int)\n" and then "insert A
		/// values(1)\n".
		/// </summary>
		public void ExecuteScript(string s)
		{
			StringReader sr = new StringReader(s);
			string str = "";
			string block = "";
			bool bContinueLine = false;
			while(str != null)
			{
				str = sr.ReadLine();
				if(str==null)
					break;
				str = str.Trim();

				// Comment stripping runs after Trim, so an indented "--" line is still recognised
				// as a full-line comment and emptied.
				ExcludeComment(ref str);

				if(str == string.Empty)
				{
					continue;
				}

				// Any line whose first character is a single dash is dropped, not only "--" lines.
				// In most cases ExcludeComment has already emptied such a line by this point.
				if(str.Length>0 && str[0]=='-')
				{
					// it is a comment
					continue;
				}

				if(str.Length > 1 && str.StartsWith("/*"))
				{
					bContinueLine = true;
				}
				else if(str.Length > 1 && str.EndsWith("*/"))
				{
					bContinueLine = false;
					continue;
				}

				if(bContinueLine)
					continue;

				// A batch separator must sit alone on its line in all lower or all upper case. Any
				// other casing is appended to the batch as SQL. Text after the last separator is
				// run as the last batch.
				if(str == "go" || str == "GO")
				{
					// Runs everything gathered since the last separator and starts a new batch.
					// Two separators in a row give an empty batch, which Exec ignores.
					this.Exec(block);
					block = "";
				}
				else
				{
					// A newline is appended to each kept line, so statements on separate lines
					// stay separate inside one batch.
					block = block + str + "\n";
				}

			}
			// Runs the trailing batch. If the script ended with a separator this batch is empty
			// and Exec returns without doing anything.
			this.Exec(block);
		}

		public void Finish()
		{
		}

		private void ExcludePrint(ref string str)
		{
			if(str.StartsWith("print") 
				|| str.StartsWith("PRINT")
				)
			{
				str = string.Empty;
			}
		}

		private void ExcludeComment(ref string str)
		{
			if(str==string.Empty)
				return; 

			if(str.StartsWith("--") || (str.StartsWith("/*") && str.EndsWith("*/")) )
			{
				str = string.Empty;
				return;
			}

			int i = str.IndexOf("--");
			if(i>-1)
			{
				str = str.Substring(0, i);
			}
			
		}

		/// <summary>
		/// Seeds a new database. AddSystemData must come first, because addPrerequisiteData looks
		/// up the metadata fields that AddSystemData inserts. addPrerequisiteData inserts the Admin
		/// user whose password is then set here. AddFilters needs both the statuses and the Status
		/// metadata.
		/// </summary>
		public void AddInitialData(string AdminPwd)
		{
			AddSystemData();
			addPrerequisiteData();
			
			User user = null; 

			// Admin is found by an exact, case-sensitive match on its login name among all users.
			// The loop stops at the first match.
			Users users = _da.GetAllUsers();
			foreach(User u in users)
			{
				if(u.LoginName == "Admin")
				{
					user = u;
					break;
				}
			}

			// When no user named Admin exists, no password is set and the method still goes on to
			// add the filters.
			if(user != null)
			{
				_da.UpdatePassword(user.ID, AdminPwd);
			}

			// Filters come last because they look up status IDs by name, and those statuses are
			// written by addPrerequisiteData.
			AddFilters();
		}

		/// <summary>
		/// Adds demo data on top of the seed data from AddInitialData. It writes three users, three
		/// roles built from right templates, two projects that share versions and categories,
		/// user-to-project role assignments, five bugs, two features and two tasks. Several steps
		/// read IDs from objects after they are inserted, so each insert must come before its ID is
		/// used.
		/// </summary>
		public void AddSampleData()
		{
			//
			// user
			//
			User alice = new User();
			alice.UserName = "Alice";
			alice.LoginName = "Alice";
			alice.Description = "QA";
			_da.InsertUser(alice);

			User bob = new User();
			bob.UserName = "Bob";
			bob.LoginName = "Bob";
			bob.Description = "Developer";
			_da.InsertUser(bob);

			User carol = new User();
			carol.UserName = "Carol";
			carol.LoginName = "Carol";
			carol.Description = "Manager";
			_da.InsertUser(carol);

			//
			// create role
			//
			Role qaRole = new Role();
			qaRole.Name = "QA Role";
			RightInfoList bugRights, featureRights, taskRights, managementRights;
			
			// The template number is passed straight to AdminController, which fills the four
			// right lists. GetRight then merges them into one Right object.
			AdminController.GetRightInfoFromTemplate(3, _da, out bugRights, out featureRights, out taskRights, out managementRights);
			Right right = AdminController.GetRight(bugRights, featureRights, taskRights, managementRights);
			// The role is inserted before its ID is copied into the right, so RoleID is read from
			// the role object after the insert and UpdateRoleRight can attach the rights to it.
			_da.InsertRole(qaRole);
			right.RoleID = qaRole.ID;
			_da.UpdateRoleRight(right);

			Role devRole = new Role();
			devRole.Name = "Developer Role";
			AdminController.GetRightInfoFromTemplate(2, _da, out bugRights, out featureRights, out taskRights, out managementRights);
			right = AdminController.GetRight(bugRights, featureRights, taskRights, managementRights);

			_da.InsertRole(devRole);
			right.RoleID = devRole.ID;
			_da.UpdateRoleRight(right);

			Role managerRole = new Role();
			managerRole.Name = "Manager Role";
			AdminController.GetRightInfoFromTemplate(4, _da, out bugRights, out featureRights, out taskRights, out managementRights);
			right = AdminController.GetRight(bugRights, featureRights, taskRights, managementRights); 

			_da.InsertRole(managerRole);
			right.RoleID = managerRole.ID;
			_da.UpdateRoleRight(right);

			//
			// create project
			// 
			Project p1 = new Project();
			p1.Name = "Project one";
			Project p2 = new Project();
			p2.Name = "Project Two";

			//
			// create version
			// 
			Versions vers = new Versions();
			// The IDs 1, 2 and 3 given here only exist on the objects before they are inserted.
			// The versions are written for each project below.
			vers.Add(new Version(1, "1.0"));
			vers.Add(new Version(2, "1.1"));
			vers.Add(new Version(3, "2.0"));

			//
			// create category
			//
			Categories cats = new Categories();
			cats.Add(new Category(1, "Database"));
			cats.Add(new Category(2, "GUI"));
			cats.Add(new Category(3, "Network"));

			_da.InsertProject(p1);
			_da.InsertProject(p2);
			// The same Version objects are inserted for both projects inside each loop pass.
			foreach(Version v in vers)
			{
				_da.InsertVersion(p1.ID, v);
				_da.InsertVersion(p2.ID, v);

			}
			//
			// assign category for project one to tow
			//
			_da.InsertCategories(p2.ID, cats);
			// The same category list goes to both projects. cats[0] is used later as the category
			// for every sample bug, feature and task.
			_da.InsertCategories(p1.ID, cats);

			// role project mapping
			long[] projs = new long[] {p1.ID, p2.ID};

			// roleids runs in parallel with projs, one role per project. Each user gets the same
			// role in both projects.
			long[] roleids = new long[]{ qaRole.ID, qaRole.ID};
			_da.AssignUserToProjects(alice.ID, projs, roleids);

			roleids = new long[]{ devRole.ID, devRole.ID};
			_da.AssignUserToProjects(bob.ID, projs, roleids);

			roleids = new long[]{ managerRole.ID, managerRole.ID};
			_da.AssignUserToProjects(carol.ID, projs, roleids);

			//
			// insert bug
			//
			
			Bug bug = createBug();
			// One bug object is filled with project, reporter, category and status IDs once, then
			// renamed and inserted five times. All five sample bugs therefore share these
			// references.
			bug.ReportedInPrj.ID = p1.ID;
			bug.ReportedBy.ID = alice.ID;
			bug.Category.ID = cats[0].ID;
			// The status ID is computed from UnknownCatId rather than looked up by name among the
			// inserted bug statuses.
			bug.Status.ID = _da.UnknownCatId + 1;

			MetaDatas meta = _da.GetSystemBugMetaDatas();
			SetNameField(bug, meta, "cannot connect database");
			SetDescriptionField(bug, meta, "this happens after user login");
			_da.InsertBug(bug);

			SetNameField(bug, meta, "cannot add project");
			SetDescriptionField(bug, meta, "add a new project failed.");
			_da.InsertBug(bug);

			SetNameField(bug, meta, "an exception is thrown when a user modifies login name");
			// The description is set to empty here and not set again, so the fourth and fifth bugs
			// keep the values left on the object by this call.
			SetDescriptionField(bug, meta, "");
			_da.InsertBug(bug);

			SetNameField(bug, meta, "user cannot save his own profile.");
			_da.InsertBug(bug);

			SetNameField(bug, meta, "there is not data validation check on duration control");
			_da.InsertBug(bug);

			//
			// insert feature
			// 
			meta = _da.GetSystemFeatureMetaDatas();
			// Like the bugs, one feature object is reused, giving two feature rows that differ
			// only in name. No description is set for features.
			Feature feature = createFeature();
			feature.RequestedInPrj.ID = p1.ID;
			feature.Status.ID = _da.UnknownCatId + 1;
			feature.Category.ID = cats[0].ID;
			
			SetNameField(feature, meta, "Add a new feature to add new version for an existing project");
			_da.InsertFeature(feature);

			SetNameField(feature, meta, "Allow a user to change current project.");
			_da.InsertFeature(feature);

			//
			// insert task
			// 
			meta = _da.GetSystemTaskMetaDatas();
			// The task points at project one and at the first version object. It is reused for
			// both sample tasks.
			Task task = createTask();
			task.ForProject.ID = p1.ID;
			task.ForVersion.ID = vers[0].ID;
			task.Status.ID	= _da.UnknownCatId + 1;
			task.Category.ID = cats[0].ID;
			
			SetNameField(task, meta, "Finish Unit test plan");
			_da.InsertTask(task);

			{
				// task.ID is read after the first InsertTask, so only the "Finish Unit test plan"
				// task is assigned to Alice. The second task is inserted after the assignment and
				// gets no assignment here.
				long[] assings = new long[]{alice.ID};
				
				_da.AssignTaskToUser(task.ID, assings);

				SetNameField(task, meta, "finish design documents for project one");
				_da.InsertTask(task);
			}

			// Disconnect is the last step, after every sample row has been written through _da.
			_da.Disconnect();
		}
			
		/// <summary>
		/// Builds a bug whose values point at the catch-all rows: ID 0, the "All" project and
		/// version, the unknown user as reporter, resolver and verifier, and the unknown category
		/// as category and status. The metadata is fetched here, separately from the caller's copy.
		/// </summary>
		private Bug createBug()
		{
			MetaDatas meta = _da.GetSystemBugMetaDatas();
			Bug newBug = new Bug();

			newBug.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.BUG_ID_FLD), FieldValue.From(0L)); 

			IDName defProj = new IDName(_da.AllProjectId, ""); 
			newBug.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.BUG_REPORTED_IN_PRJ_FLD), FieldValue.From(defProj)); 

			IDName defVer = new IDName(_da.AllVersionId, "");
			newBug.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.BUG_REPORTED_IN_VER_FLD), FieldValue.From(defVer)); 

			IDName defUser = new IDName(_da.UnknownUserId, "");
			newBug.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.BUG_RESOLVED_BY_FLD), FieldValue.From(defUser)); 

			newBug.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.BUG_REPORTED_BY_FLD), FieldValue.From(defUser)); 

			newBug.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.BUG_VERIFIED_BY_FLD), FieldValue.From(defUser)); 

			IDName defCat = new IDName(_da.UnknownCatId, "");
			newBug.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.BUG_CATEGORY_FLD), FieldValue.From(defCat));

			IDName defStatus = new IDName(_da.UnknownCatId, "");
			newBug.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.BUG_STATUS_FLD), FieldValue.From(defStatus));

			// The priority field is looked up by its field name string and given the same IDName
			// that was used for status.
			newBug.Values.AddValue(meta.GetByFieldName("PriorityId"), FieldValue.From(defStatus));

			SetNameField(newBug, meta, "");
		
			return newBug;

		}

		/// <summary>
		/// Stores a plain string value under the field whose field name is "Name". It is used by
		/// all three record builders and by AddSampleData, which calls it again on a reused object
		/// to rename it.
		/// </summary>
		private void SetNameField(RecordBase rec, MetaDatas meta, string name)
		{
			rec.Values.AddValue(meta.GetByFieldName("Name"), FieldValue.From(name));
		}

		/// <summary>
		/// Description is stored with FromBigString, matching the BigString data type that
		/// AddSystemData gives the Description field.
		/// </summary>
		private void SetDescriptionField(RecordBase rec, MetaDatas meta, string desc)
		{
			rec.Values.AddValue(meta.GetByFieldName("Description"), 
				FieldValue.FromBigString(desc));
		}

		/// <summary>
		/// Builds a feature whose values point at the same catch-all rows as createBug: ID 0, the
		/// "All" project and version, the unknown user as requester and modifier, and UnknownCatId
		/// for category and status.
		/// </summary>
		private Feature createFeature()
		{
			Feature feature = new Feature();
			MetaDatas meta = _da.GetSystemFeatureMetaDatas();
			feature.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.FEATURE_ID_FLD), FieldValue.From(0L)); 

			IDName defProj = new IDName(_da.AllProjectId, ""); 
			feature.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.FEATURE_REQUEST_IN_PRJ_FLD), FieldValue.From(defProj)); 

			IDName defVer = new IDName(_da.AllVersionId, "");
			feature.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.FEATURE_REQUEST_IN_VER_FLD), FieldValue.From(defVer)); 

			IDName defUser = new IDName(_da.UnknownUserId, "");
			feature.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.FEATURE_REQUEST_BY_FLD), FieldValue.From(defUser)); 
			feature.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.FEATURE_MOIDFIED_BY_FLD), FieldValue.From(defUser)); 

			IDName defCat = new IDName(_da.UnknownCatId, "");
			feature.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.FEATURE_CATEGORY_FLD), FieldValue.From(defCat));

			IDName defStatus = new IDName(_da.UnknownCatId, "");
			feature.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.FEATURE_STATUS_FLD), FieldValue.From(defStatus));

			SetNameField(feature, meta, "");

			return feature;
		}

		/// <summary>
		/// Builds a task with the same catch-all defaults. The unknown user is the assigner, and
		/// the task's project and version fields point at "All".
		/// </summary>
		private Task createTask()
		{
			Task task = new Task();
			MetaDatas meta = _da.GetSystemTaskMetaDatas();
			task.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.TASK_ID_FLD), FieldValue.From(0L)); 

			IDName defProj = new IDName(_da.AllProjectId, ""); 
			task.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.TASK_PRJ_FLD), FieldValue.From(defProj)); 

			IDName defVer = new IDName(_da.AllVersionId, "");
			task.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.TASK_VER_FLD), FieldValue.From(defVer)); 

			IDName defUser = new IDName(_da.UnknownUserId, "");
			task.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.TASK_ASSIGNED_BY_FLD), FieldValue.From(defUser)); 

			IDName defCat = new IDName(_da.UnknownCatId, "");
			task.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.TASK_CATEGORY_FLD), FieldValue.From(defCat));

			IDName defStatus = new IDName(_da.UnknownCatId, "");
			task.Values.AddValue(meta.GetByFieldName(MiveRa.BLL.MetaData.TASK_STATUS_FLD), FieldValue.From(defStatus));

			SetNameField(task, meta, "");
			
			return task;
		}

		private void SetRoleRight(ref Right r, int nMode)
		{
			r.SetAll(true);

			switch(nMode)
			{
				case 0:
					break;
				case 1:
					break;
				case 2:
					break;
			}
		}

		/// <summary>
		/// Adds the public saved filters for bugs, features and tasks. Each helper returns without
		/// adding anything when the statuses it needs cannot be found.
		/// </summary>
		private void AddFilters()
		{
			AddBugFilter();
			AddFeatureFilter();
			AddTaskFilter();
		}

		/// <summary>
		/// Adds three public bug filters: Open or New, Resolved and Closed. Each filter holds
		/// conditions on the bug status field. The status IDs are found by their exact names as
		/// inserted by AddDataForBugs, and "Close" is the status name used there.
		/// </summary>
		private void AddBugFilter()
		{
			IDNames sts = _da.GetBugStatus();
			MetaDatas meta = _da.GetSystemBugMetaDatas();

			long openID = GetIDByName(sts, "Open");
			long newID = GetIDByName(sts, "New");
			long resolvedID = GetIDByName(sts, "Resolved");
			long closedID = GetIDByName(sts, "Close");

			long fldStatusID = GetIDByName(meta, "Status");

			// GetIDByName returns -1 when a name is missing, so any ID below 1 counts as absent.
			// The check covers Open, New, Closed and the Status field, but not Resolved.
			if(openID<1 || newID<1 || fldStatusID<1 || closedID <1)
				return; 

			// open and new
			Filter filter = new Filter();
			filter.Name = "Open or New";
			filter.Description = "get open or new bugs";
			filter.Public = true;

			// Both conditions on the Open or New filter use Or on the same status field, so
			// together they match either status.
			Condition fs = new Condition();
			fs.ConditionMetaData = meta.GetByFieldName(MiveRa.BLL.MetaData.BUG_STATUS_FLD);
			fs.Value = newID;
			fs.Logic = EnumLogicAndOr.Or;

			filter.Conditions = new Conditions();
			filter.Conditions.Add(fs);

			fs = new Condition();
			fs.ConditionMetaData = meta.GetByFieldName(MiveRa.BLL.MetaData.BUG_STATUS_FLD);
			fs.Value = openID;
			fs.Logic = EnumLogicAndOr.Or;
			filter.Conditions.Add(fs);

			// Each filter is written with InsertBugFilter and the second argument 1. All three bug
			// filters use the same value.
			_da.InsertBugFilter(filter, 1);

			// resolved
			filter = new Filter();
			filter.Conditions = new Conditions();
			filter.Name = "Resolved";
			filter.Description = "get resolved bugs";
			filter.Public = true;

			fs = new Condition();
			fs.ConditionMetaData = meta.GetByFieldName(MiveRa.BLL.MetaData.BUG_STATUS_FLD);
			fs.Value = resolvedID;
			fs.Logic = EnumLogicAndOr.Or;

			filter.Conditions.Add(fs);

			_da.InsertBugFilter(filter, 1);

			// closed
			filter = new Filter();
			filter.Conditions = new Conditions();
			filter.Name = "Closed";
			filter.Description = "get closed bugs";
			filter.Public = true;

			fs = new Condition();
			fs.ConditionMetaData = meta.GetByFieldName(MiveRa.BLL.MetaData.BUG_STATUS_FLD);
			fs.Value = closedID;
			fs.Logic = EnumLogicAndOr.Or;
			filter.Conditions.Add(fs);

			_da.InsertBugFilter(filter, 1);
		}
			
		/// <summary>
		/// Adds three public feature filters: Open or New, Finished and Closed. Status IDs are
		/// matched by the names inserted by AddDataForFeatures, and the Status field is matched by
		/// its display name.
		/// </summary>
		private void AddFeatureFilter()
		{
			IDNames sts = _da.GetFeatureStatus();
			MetaDatas meta = _da.GetSystemFeatureMetaDatas();

			long openID = GetIDByName(sts, "Open");
			long newID = GetIDByName(sts, "New");
			long finishedID = GetIDByName(sts, "Finished");
			long closedID = GetIDByName(sts, "Close");

			long fldStatusID = GetIDByName(meta, "Status");

			// Nothing is added if Open, New, Closed or the Status field is missing. The Finished
			// ID is not part of this check.
			if(openID<1 || newID<1 || fldStatusID<1 || closedID <1)
				return; 

			// open and new
			Filter filter = new Filter();
			filter.Name = "Open or New";
			filter.Description = "get open or new features";
			filter.Public = true;

			Condition fs = new Condition();
			fs.ConditionMetaData = meta.GetByFieldName(MiveRa.BLL.MetaData.FEATURE_STATUS_FLD);
			fs.Value = newID;
			fs.Logic = EnumLogicAndOr.Or;

			filter.Conditions = new Conditions();
			filter.Conditions.Add(fs);

			fs = new Condition();
			fs.ConditionMetaData = meta.GetByFieldName(MiveRa.BLL.MetaData.FEATURE_STATUS_FLD);
			fs.Value = openID;
			fs.Logic = EnumLogicAndOr.Or;
			filter.Conditions.Add(fs);

			_da.InsertFeatureFilter(filter, 1);

			// finished
			filter = new Filter();
			filter.Conditions = new Conditions();
			filter.Name = "Finished";
			filter.Description = "get finished features";
			filter.Public = true;

			fs = new Condition();
			fs.ConditionMetaData = meta.GetByFieldName(MiveRa.BLL.MetaData.FEATURE_STATUS_FLD);
			fs.Value = finishedID;
			fs.Logic = EnumLogicAndOr.Or;

			filter.Conditions.Add(fs);

			_da.InsertFeatureFilter(filter, 1);

			// closed
			filter = new Filter();
			filter.Conditions = new Conditions();
			filter.Name = "Closed";
			filter.Description = "get closed features";
			filter.Public = true;

			fs = new Condition();
		
			fs.ConditionMetaData = meta.GetByFieldName(MiveRa.BLL.MetaData.FEATURE_STATUS_FLD);
			fs.Value = closedID;
			fs.Logic = EnumLogicAndOr.Or;
			filter.Conditions.Add(fs);

		    _da.InsertFeatureFilter(filter, 1);
		}

		/// <summary>
		/// Adds three public task filters: Open or New, Finished and Closed. Status IDs are matched
		/// by the names inserted by AddDataForTasks.
		/// </summary>
		private void AddTaskFilter()
		{
			IDNames sts = _da.GetTaskStatus();
			MetaDatas meta = _da.GetSystemTaskMetaDatas();

			long openID = GetIDByName(sts, "Open");
			long newID = GetIDByName(sts, "New");
			long finishedID = GetIDByName(sts, "Finished");
			long closedID = GetIDByName(sts, "Close");

			long fldStatusID = GetIDByName(meta, "Status");

			// For tasks the check covers Open, New, Finished and the Status field. The Closed ID
			// is not part of it, unlike in the bug and feature versions.
			if(openID<1 || newID<1 || fldStatusID<1 || finishedID <1)
				return; 

			// open and new
			Filter filter = new Filter();
			filter.Name = "Open or New";
			filter.Description = "get open or new tasks";
			filter.Public = true;

			Condition fs = new Condition();
			fs.ConditionMetaData = meta.GetByFieldName(MiveRa.BLL.MetaData.TASK_STATUS_FLD);
			fs.Value = newID;
			fs.Logic = EnumLogicAndOr.Or;

			filter.Conditions = new Conditions();
			filter.Conditions.Add(fs);

			fs = new Condition();
			fs.ConditionMetaData = meta.GetByFieldName(MiveRa.BLL.MetaData.TASK_STATUS_FLD);
			fs.Value = openID;
			fs.Logic = EnumLogicAndOr.Or;
			filter.Conditions.Add(fs);

			_da.InsertTaskFilter(filter, 1);

			// finished
			filter = new Filter();
			filter.Conditions = new Conditions();
			filter.Name = "Finished";
			filter.Description = "get finished tasks";
			filter.Public = true;

			fs = new Condition();
			fs.ConditionMetaData = meta.GetByFieldName(MiveRa.BLL.MetaData.TASK_STATUS_FLD);
			fs.Value = finishedID;
			fs.Logic = EnumLogicAndOr.Or;

			filter.Conditions.Add(fs);

			_da.InsertTaskFilter(filter, 1);

			// closed
			filter = new Filter();
			filter.Conditions = new Conditions();
			filter.Name = "Closed";
			filter.Description = "get closed tasks";
			filter.Public = true;

			fs = new Condition();
			fs.ConditionMetaData = meta.GetByFieldName(MiveRa.BLL.MetaData.TASK_STATUS_FLD);
			fs.Value = closedID;
			fs.Logic = EnumLogicAndOr.Or;
			filter.Conditions.Add(fs);

			_da.InsertTaskFilter(filter, 1);
		}

		/// <summary>
		/// Linear search with exact, case-sensitive name equality that returns the first match.
		/// When nothing matches it returns -1, which the filter builders treat as missing through
		/// their below-1 checks.
		/// </summary>
		private long GetIDByName(IDNames ids, string name)
		{
			foreach(IDName id in ids)
			{
				if(id.Name == name)
					return id.ID;
			}

			return -1;
		}
		/// <summary>
		/// Matches on DisplayName, not on FieldName. "Status" therefore finds the field inserted
		/// with display name "Status" and field name "StatusID".
		/// </summary>
		private long GetIDByName(MetaDatas metas, string name)
		{
			foreach(MetaData meta in metas)
			{
				if(meta.DisplayName == name)
					return meta.ID;
			}

			return -1;
		}

		/// <summary>
		/// Writes the metadata groups and fields for the bug, feature and task lists, then the
		/// default visible columns. Each AddMetaDataGroup call returns the new group's ID, and the
		/// fields that follow are attached to that group until the next call replaces it.
		/// </summary>
		private void AddSystemData()
		{
			int nGroupId = AddMetaDataGroup("General", EnumListType.Bug);
			// The arguments are display name, field name, data type, customizable flag, group,
			// display order, width and height. Here "ID" is a BigInt field, not customizable,
			// shown first in its group (order 10), 100 wide and 0 high.
			AddSystemMetaData("ID", "ID", EnumDataType.BigInt, false, nGroupId, 10, 100, 0);
			AddSystemMetaData("Name", "Name", EnumDataType.String, true, nGroupId, 20, 500, 0);
			AddSystemMetaData("Status", "StatusID", EnumDataType.PickList, false, nGroupId, 30, 100, 0);
			AddSystemMetaData("Severity", "SeverityID", EnumDataType.PickList, true, nGroupId, 40, 100, 0);
			AddSystemMetaData("Priority", "PriorityID", EnumDataType.PickList, true, nGroupId, 50, 100, 0);
			AddSystemMetaData("Reproduced", "ReproducedID", EnumDataType.PickList, true, nGroupId, 60, 100, 0);
			AddSystemMetaData("Category", "CategoryID", EnumDataType.PickList, false, nGroupId, 70, 150, 0);

			nGroupId = AddMetaDataGroup("Report", MiveRa.UI.EnumListType.Bug);
			AddSystemMetaData("Reported In Project", "ReportedInPrjId", EnumDataType.PickList, false, nGroupId, 10, 150, 0);
			AddSystemMetaData("Reported In Version", "ReportedInVerId", EnumDataType.PickList, false, nGroupId, 20, 150, 0);
			AddSystemMetaData("Assigned To", "AssignedTo", EnumDataType.PickList, false, nGroupId, 30, 150, 0);
			AddSystemMetaData("Reported Date", "ReportedDate", EnumDataType.DateTime, true, nGroupId, 40, 250, 0);
			AddSystemMetaData("Reported By", "ReportedById", EnumDataType.PickList, false, nGroupId, 50, 100, 0);

			nGroupId = AddMetaDataGroup("Date & Time", MiveRa.UI.EnumListType.Bug);
			AddSystemMetaData("Due Date", "DueDate", EnumDataType.Date, true, nGroupId, 10, 200, 0);
			AddSystemMetaData("Estimate Time", "EstTime", EnumDataType.Duration, true, nGroupId, 20, 200, 0);
			AddSystemMetaData("Actual Time", "ActualTime", EnumDataType.Duration, true, nGroupId, 30, 200, 0);

			nGroupId = AddMetaDataGroup("Resolved", MiveRa.UI.EnumListType.Bug);
			AddSystemMetaData("Resolved In Version", "ResolvedInVerID", EnumDataType.PickList, false, nGroupId, 10, 150, 0);
			AddSystemMetaData("Resolved Date", "ResolvedDate", EnumDataType.DateTime, true, nGroupId, 20, 250, 0);
			AddSystemMetaData("Resolved By", "ResolvedById", EnumDataType.PickList, false, nGroupId, 30, 150, 0);

			nGroupId = AddMetaDataGroup("Verification", MiveRa.UI.EnumListType.Bug);
			AddSystemMetaData("Verified Date", "VerifiedDate", EnumDataType.DateTime, true, nGroupId, 10, 250, 0);
			AddSystemMetaData("Verified By", "VerifiedById", EnumDataType.PickList, false, nGroupId, 20, 100, 0);

			nGroupId = AddMetaDataGroup("More", MiveRa.UI.EnumListType.Bug);
			// BigString fields get height 200 while every other field gets 0.
			AddSystemMetaData("Description", "Description", EnumDataType.BigString, true, nGroupId, 10, 500, 200);
			AddSystemMetaData("Workaround", "Workaround", EnumDataType.BigString, true, nGroupId, 20, 500, 200);
			AddSystemMetaData("Recreate Step", "RecreateStep", EnumDataType.BigString, true, nGroupId, 30, 500, 200);
			AddSystemMetaData("Resolution", "Resolution", EnumDataType.BigString, true, nGroupId, 40, 500, 200);
			AddSystemMetaData("Modified By", "ModByUserId", EnumDataType.PickList, false, nGroupId, 50, 150, 0);
			AddSystemMetaData("Modified Date", "ModDate", EnumDataType.DateTime, true, nGroupId, 60, 250, 0);

			// Feature
			nGroupId = AddMetaDataGroup("General", EnumListType.Feature);
			AddSystemMetaData("ID", "ID", EnumDataType.BigInt, false, nGroupId, 10, 100, 0);
			AddSystemMetaData("Name", "Name", EnumDataType.String, true, nGroupId, 20, 500, 0);
			AddSystemMetaData("Status", "StatusID", EnumDataType.PickList, false, nGroupId, 30, 100, 0);
			AddSystemMetaData("Priority", "PriorityID", EnumDataType.PickList, true, nGroupId, 40, 100, 0);
			AddSystemMetaData("Category", "CategoryID", EnumDataType.PickList, false, nGroupId, 50, 100, 0);

			nGroupId = AddMetaDataGroup("Request", MiveRa.UI.EnumListType.Feature);
			AddSystemMetaData("Requested In Project", "RequestedInPrjId", EnumDataType.PickList, false, nGroupId, 10, 150, 0);
			AddSystemMetaData("Requested In Version", "RequestedInVerId", EnumDataType.PickList, false, nGroupId, 20, 150, 0);
			AddSystemMetaData("Requested Date", "RequestedDate", EnumDataType.DateTime, true, nGroupId, 30, 250, 0);
			AddSystemMetaData("Requested By", "RequestedById", EnumDataType.PickList, false, nGroupId, 40, 150, 0);
			AddSystemMetaData("Assigned To", "AssignedTo", EnumDataType.PickList, false, nGroupId, 50, 150, 0);

			nGroupId = AddMetaDataGroup("Date & Time", MiveRa.UI.EnumListType.Feature);
			AddSystemMetaData("Due Date", "DueDate", EnumDataType.Date, true, nGroupId, 10, 150, 0);
			// Several feature rows in one group share display order 10, so their relative order is
			// not fixed by this value.
			AddSystemMetaData("Start Date", "StartDate", EnumDataType.DateTime, true, nGroupId, 10, 250, 0);
			AddSystemMetaData("Estimate Time", "EstimateTime", EnumDataType.Duration, true, nGroupId, 10, 150, 0);
			AddSystemMetaData("Actual Time", "ActualTime", EnumDataType.Duration, true, nGroupId, 10, 150, 0);

			nGroupId = AddMetaDataGroup("Plan", MiveRa.UI.EnumListType.Feature);
			AddSystemMetaData("Plan In Version", "PlanInVerId", EnumDataType.PickList, false, nGroupId, 10, 150, 0);

			nGroupId = AddMetaDataGroup("Finish", MiveRa.UI.EnumListType.Feature);
			AddSystemMetaData("Finished In Version", "FinishedInVerId", EnumDataType.PickList, false, nGroupId, 10, 150, 0);
			AddSystemMetaData("Finished Date", "FinishedDate", EnumDataType.DateTime, true, nGroupId, 20, 250, 0);
			AddSystemMetaData("Finished By", "FinishedById", EnumDataType.PickList, false, nGroupId, 30, 100, 0);

			nGroupId = AddMetaDataGroup("More", MiveRa.UI.EnumListType.Feature);
			AddSystemMetaData("Description", "Description", EnumDataType.BigString, true, nGroupId, 10, 500, 200);
			AddSystemMetaData("Workaround", "Workaround", EnumDataType.BigString, true, nGroupId, 10, 500, 200);
			AddSystemMetaData("Modified By", "ModByUserId", EnumDataType.PickList, false, nGroupId, 10, 150, 0);
			AddSystemMetaData("Modified Date", "ModDate", EnumDataType.DateTime, true, nGroupId, 10, 250, 0);

			// Task
			nGroupId = AddMetaDataGroup("General", EnumListType.Task);
			AddSystemMetaData("ID", "ID", EnumDataType.BigInt, false, nGroupId, 10, 100, 0);
			AddSystemMetaData("Name", "Name", EnumDataType.String, true, nGroupId, 20, 500, 0);
			AddSystemMetaData("Status", "StatusID", EnumDataType.PickList, false, nGroupId, 30, 100, 0);
			AddSystemMetaData("Priority", "PriorityID", EnumDataType.PickList, true, nGroupId, 40, 100, 0);
			AddSystemMetaData("Category", "CategoryID", EnumDataType.PickList, false, nGroupId, 50, 100, 0);
			AddSystemMetaData("For Project", "ForPrjId", EnumDataType.PickList, false, nGroupId, 60, 150, 0);
			AddSystemMetaData("For Version", "ForVerId", EnumDataType.PickList, false, nGroupId, 70, 150, 0);

			nGroupId = AddMetaDataGroup("Assign To", MiveRa.UI.EnumListType.Task);
			AddSystemMetaData("Assigned By", "AssignedById", EnumDataType.PickList, false, nGroupId, 10, 150, 0);
			AddSystemMetaData("Assigned To", "AssignedTo", EnumDataType.PickList, false, nGroupId, 20, 150, 0);

			nGroupId = AddMetaDataGroup("Date & Time", MiveRa.UI.EnumListType.Task);
			AddSystemMetaData("Start Date", "StartDate", EnumDataType.DateTime, true, nGroupId, 10, 250, 0);
			AddSystemMetaData("Due Date", "DueDate", EnumDataType.Date, true, nGroupId, 20, 250, 0);
			AddSystemMetaData("Actual Start Date", "ActualStartDate", EnumDataType.DateTime, true, nGroupId, 10, 250, 0);

			nGroupId = AddMetaDataGroup("Complete", MiveRa.UI.EnumListType.Task);
			AddSystemMetaData("Complete", "Complete", EnumDataType.Int, true, nGroupId, 10, 150, 0);
			AddSystemMetaData("Complete Date", "CompleteDate", EnumDataType.DateTime, true, nGroupId, 20, 250, 0);
			AddSystemMetaData("Completed By", "CompletedById", EnumDataType.PickList, false, nGroupId, 30, 150, 0);
			
			nGroupId = AddMetaDataGroup("Other", MiveRa.UI.EnumListType.Task);
			AddSystemMetaData("Description", "Description", EnumDataType.BigString, true, nGroupId, 10, 500, 200);
			AddSystemMetaData("Modified By", "ModByUserId", EnumDataType.PickList, false, nGroupId, 20, 150, 0);
			AddSystemMetaData("Modified Date", "ModDate", EnumDataType.DateTime, true, nGroupId, 30, 250, 0);

			// default column
			AddDefaultColumn("ID", 20, false, MiveRa.UI.EnumAlign.Left, EnumListType.Bug);
			// Default columns are named by field name. Name is the only column per list with wrap
			// turned on, and the date, duration and Complete columns are right-aligned.
			AddDefaultColumn("Name", 150, true, MiveRa.UI.EnumAlign.Left, EnumListType.Bug);
			AddDefaultColumn("StatusID", 100, false, MiveRa.UI.EnumAlign.Left, EnumListType.Bug);
			AddDefaultColumn("PriorityID", 50, false, MiveRa.UI.EnumAlign.Left, EnumListType.Bug);
			AddDefaultColumn("SeverityID", 50, false, MiveRa.UI.EnumAlign.Left, EnumListType.Bug);
			AddDefaultColumn("ReproducedID", 50, false, MiveRa.UI.EnumAlign.Left, EnumListType.Bug);
			AddDefaultColumn("CategoryID", 80, false, MiveRa.UI.EnumAlign.Left, EnumListType.Bug);
			AddDefaultColumn("ReportedByID", 80, false, MiveRa.UI.EnumAlign.Left, EnumListType.Bug);
			AddDefaultColumn("DueDate", 80, false, MiveRa.UI.EnumAlign.Right, EnumListType.Bug);
			AddDefaultColumn("ReportedDate", 80, false, MiveRa.UI.EnumAlign.Right, EnumListType.Bug);
			AddDefaultColumn("ResolvedDate", 80, false, MiveRa.UI.EnumAlign.Right, EnumListType.Bug);
			AddDefaultColumn("EstTime", 80, false, MiveRa.UI.EnumAlign.Right, EnumListType.Bug);
			AddDefaultColumn("ActualTime", 80, false, MiveRa.UI.EnumAlign.Right, EnumListType.Bug);

			AddDefaultColumn("ID", 20, false, MiveRa.UI.EnumAlign.Left, EnumListType.Feature);
			AddDefaultColumn("Name", 150, true, MiveRa.UI.EnumAlign.Left, EnumListType.Feature);
			AddDefaultColumn("StatusID", 100, false, MiveRa.UI.EnumAlign.Left, EnumListType.Feature);
			AddDefaultColumn("PriorityID", 50, false, MiveRa.UI.EnumAlign.Left, EnumListType.Feature);
			AddDefaultColumn("CategoryID", 80, false, MiveRa.UI.EnumAlign.Left, EnumListType.Feature);
			AddDefaultColumn("RequestedDate", 80, false, MiveRa.UI.EnumAlign.Right, EnumListType.Feature);
			AddDefaultColumn("StartDate", 80, false, MiveRa.UI.EnumAlign.Right, EnumListType.Feature);
			AddDefaultColumn("FinishedDate", 80, false, MiveRa.UI.EnumAlign.Right, EnumListType.Feature);
			AddDefaultColumn("DueDate", 80, false, MiveRa.UI.EnumAlign.Right, EnumListType.Feature);
			AddDefaultColumn("RequestedById", 80, false, MiveRa.UI.EnumAlign.Left, EnumListType.Feature);
			AddDefaultColumn("EstimateTime", 80, false, MiveRa.UI.EnumAlign.Right, EnumListType.Feature);
			AddDefaultColumn("ActualTime", 80, false, MiveRa.UI.EnumAlign.Right, EnumListType.Feature);

			AddDefaultColumn("ID", 20, false, MiveRa.UI.EnumAlign.Left, EnumListType.Task);
			AddDefaultColumn("Name", 150, true, MiveRa.UI.EnumAlign.Left, EnumListType.Task);
			AddDefaultColumn("StatusID", 100, false, MiveRa.UI.EnumAlign.Left, EnumListType.Task);
			AddDefaultColumn("PriorityID", 50, false, MiveRa.UI.EnumAlign.Left, EnumListType.Task);
			AddDefaultColumn("CategoryID", 80, false, MiveRa.UI.EnumAlign.Left, EnumListType.Task);
			AddDefaultColumn("Complete", 40, false, MiveRa.UI.EnumAlign.Right, EnumListType.Task);
			AddDefaultColumn("StartDate", 80, false, MiveRa.UI.EnumAlign.Right, EnumListType.Task);
			AddDefaultColumn("DueDate", 80, false, MiveRa.UI.EnumAlign.Right, EnumListType.Task);
			AddDefaultColumn("ActualStartDate", 80, false, MiveRa.UI.EnumAlign.Right, EnumListType.Task);
			AddDefaultColumn("CompleteDate", 80, false, MiveRa.UI.EnumAlign.Right, EnumListType.Task);
			AddDefaultColumn("AssignedById", 80, false, MiveRa.UI.EnumAlign.Left, EnumListType.Task);
		}

		/// <summary>
		/// Stores a registration code. The input is trimmed, an empty result is ignored, and the
		/// code is cut to 25 characters. The table is then cleared and one row is inserted, so
		/// through this method the table holds at most one code.
		/// </summary>
		public void SaveRegCode(string strRegCode)
		{
			string regcode = strRegCode.Trim(); 
			
			if(regcode == string.Empty || regcode ==null)
				return; 

			// Cutting happens before quotes are doubled, so the stored value is at most 25
			// characters even when the SQL literal is longer.
			if(regcode.Length>25)
				regcode = regcode.Substring(0, 25);
		
			IDbCommand cmd = _db.CreateTxtCommand("delete from WebUserRegCode");
			cmd.ExecuteNonQuery();

			// Single quotes are doubled inside the literal. Example: ab'c is written as 'ab''c'
			// and stored as ab'c.
			string clause = string.Format("insert into WebUserRegCode values ('{0}')", regcode.Replace("'", "''"));
			cmd = _db.CreateTxtCommand(clause);
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Returns the RegCode column of the first row read, with spaces trimmed, or an empty
		/// string when the table has no rows. The reader is closed before the value is returned.
		/// </summary>
		public string GetRegCode()
		{
			IDbCommand cmd = _db.CreateTxtCommand("select RegCode from WebUserRegCode");
			IDataReader reader = cmd.ExecuteReader();

			string regcode = string.Empty;
			if(reader.Read())
			{
				regcode = reader.GetString(0).Trim();
			}

			reader.Close(); 
			return regcode;
		}
	
		/// <summary>
		/// Every field is built with ID 0 and the given names, type and customizable flag. Width
		/// and height are set on the object before InsertMetaData places it in the group at the
		/// given display order.
		/// </summary>
		private void AddSystemMetaData(string displayName, 
			string fieldName, 
			EnumDataType dataType, 
			bool customizable, 
			int groupId, 
			int displayorder, 
			int width, 
			int height)
		{
			MetaData meta = new MetaData(0, displayName, fieldName, dataType, MiveRa.UI.EnumListType.Bug, customizable);
			meta.Width = width;
			meta.Height = height;

			_da.InsertMetaData(meta, groupId, displayorder);
		}

		/// <summary>
		/// GroupId is read from the group object after InsertMetaDataGroup. AddSystemData attaches
		/// the following fields to the group through this returned ID.
		/// </summary>
		private int AddMetaDataGroup(string name, EnumListType lt)
		{
			MetaDataGroup grp = new MetaDataGroup(name);
			_da.InsertMetaDataGroup(grp, lt);

			return grp.GroupId;
		}

		/// <summary>
		/// Passes the column settings straight to AddDefaultVisibleColumn.
		/// </summary>
		private void AddDefaultColumn(string strFieldName, int nWidth, bool bWrap, EnumAlign align, EnumListType listType)
		{
			_da.AddDefaultVisibleColumn(strFieldName, nWidth, bWrap, align, listType);
		}

		/// <summary>
		/// Inserts the statuses and workflows for bugs, features and tasks. It then adds the pick
		/// lists, the Unknown and Admin users, the "All" project and version, the unknown category,
		/// and a paging option. The pick list fields are looked up in the metadata that
		/// AddSystemData wrote, so that method must run first.
		/// </summary>
		private void addPrerequisiteData()
		{
			AddDataForBugs();
			AddDataForFeatures();
			AddDataForTasks();

			IDName unknown = new IDName(0, "Unknown");

			//
			// add severity 
			//
			MetaDatas metas = _da.GetSystemBugMetaDatas();
			long fld = metas.GetByFieldName("SeverityId").ID;
			
			// In each pick list exactly one value is passed true as the third argument: Normal for
			// severity and priority, and Sometimes for reproduced.
			_da.InsertPickListValue(fld, "Unkown", false);
			_da.InsertPickListValue(fld, "Crash", false);
			_da.InsertPickListValue(fld, "Critical", false);
			_da.InsertPickListValue(fld, "Moderate", false);
			_da.InsertPickListValue(fld, "Normal", true);
			_da.InsertPickListValue(fld, "Trivial", false);

			// priority
			fld = metas.GetByFieldName("PriorityId").ID;

			_da.InsertPickListValue(fld, "Unkown", false);
			_da.InsertPickListValue(fld, "High", false);
			_da.InsertPickListValue(fld, "Normal", true);
			_da.InsertPickListValue(fld,  "Low", false);
		
			// reproduced
			fld = metas.GetByFieldName("reproducedid").ID;

			_da.InsertPickListValue(fld, "Unkown", false);
			_da.InsertPickListValue(fld, "Always", false);
			_da.InsertPickListValue(fld, "Sometimes", true);
			_da.InsertPickListValue(fld,  "Seldom", false);
			_da.InsertPickListValue(fld, "Never", false);
				
			
			// Feature

			//
			// priority
			//
			metas = _da.GetSystemFeatureMetaDatas();
			fld = metas.GetByFieldName("PriorityId").ID;

			_da.InsertPickListValue(fld, "Unkown", false);
			_da.InsertPickListValue(fld, "High", false);
			_da.InsertPickListValue(fld, "Normal", true);
			_da.InsertPickListValue(fld,  "Low", false);
		
			// Task
			metas = _da.GetSystemTaskMetaDatas();
			fld = metas.GetByFieldName("PriorityId").ID;

			_da.InsertPickListValue(fld, "Unkown", false);
			_da.InsertPickListValue(fld, "High", false);
			_da.InsertPickListValue(fld, "Normal", true);
			_da.InsertPickListValue(fld,  "Low", false);

			// 
			// add users : unknown, admin
			// 
			User unknow = new User();
			// Both users start with an empty password. The unknown user is inactive and the admin
			// is active. AddInitialData later finds Admin by login name and sets its password.
			unknow.LoginName = "Unknown";
			unknow.UserName = "Unknown"; 
			unknow.Password = "";
			unknow.Active = false;
			_da.InsertUser(unknow);

			User admin = new User();
			admin.LoginName = "Admin";
			admin.UserName = "Admin"; 
			admin.Password = "";
			admin.Active = true;
			_da.InsertUser(admin);

			// add all project
			Project allProject = new Project();
			// The "All" project gets a single version, also named "All".
			allProject.Name = "All";
			allProject.Description = "for all";
			_da.InsertProject(allProject);
			Version ver = new Version();
			ver.Name = "All";
			ver.Description = "for all";
			_da.InsertVersion(allProject.ID, ver);

			// add category
			Category unkowncg = new Category(_da.UnknownCatId, "Unknown");
			// The unknown category uses the UnknownCatId from the data access object and belongs
			// to AllProjectId. The record builders use that ID as their default category and
			// status.
			_da.InsertCategory(_da.AllProjectId, unkowncg);

			// The paging option of 20 records per page is saved for the unknown user.
			UserOption opt = new UserOption();
			opt.RecNumPerPage = 20;
			_da.SetUserOption(unknow.ID, opt);
		}

		/// <summary>
		/// Inserts the twelve bug statuses, then saves the bug workflow with New as the initial
		/// status. The status IDs go into the table only after the inserts, so the insert calls
		/// must come before the table is built.
		/// </summary>
		private void AddDataForBugs()
		{
			// bug status
			IDName unknown = new IDName(0, "Unknown");
			IDName st_new = new IDName(0, "New");
			IDName st_open = new IDName(0, "Open");
			IDName st_close = new IDName(0, "Close");
			IDName st_resolved = new IDName(0, "Resolved");
			IDName st_byDesign = new IDName(0, "By Design");
			IDName st_cannotRepro = new IDName(0, "Cannot Reproduce");
			IDName st_verified = new IDName(0, "Verified");
			IDName st_postponed = new IDName(0, "Postponed");
			IDName st_waiting = new IDName(0, "Waiting");
			IDName st_willnotfix = new IDName(0, "Will not fix");
			IDName st_inpro = new IDName(0, "In Progress");

			// The insertion order matters here: in the bug table below, each non-zero target sits
			// in the column matching its position in this list. Open is in column 2, Close in 3,
			// Resolved in 4, Verified in 7 and In Progress in 11.
			_da.InsertBugStatus(unknown);
			_da.InsertBugStatus(st_new);
			_da.InsertBugStatus(st_open);
			_da.InsertBugStatus(st_close);
			_da.InsertBugStatus(st_resolved);
			_da.InsertBugStatus(st_byDesign);
			_da.InsertBugStatus(st_cannotRepro);
			_da.InsertBugStatus(st_verified);
			_da.InsertBugStatus(st_postponed);
			_da.InsertBugStatus(st_waiting);
			_da.InsertBugStatus(st_willnotfix);
			_da.InsertBugStatus(st_inpro);

			// Each row starts with its own status in column 0, followed by one cell per inserted
			// status, 12 in total. A zero cell holds no target. Unknown has no row. As one
			// example, the Close row's only non-zero target is Open.
			long[,] wfe = new long[,]
			{
				// new
				{st_new.ID, 0, 0, 0, st_resolved.ID,st_byDesign.ID, st_cannotRepro.ID,0, st_postponed.ID,0,st_willnotfix.ID,st_inpro.ID},

				// open
				{st_open.ID, 0, 0, 0, st_resolved.ID,st_byDesign.ID, st_cannotRepro.ID,0, st_postponed.ID,0,st_willnotfix.ID,0},

				// resolved
				{st_resolved.ID, 0, st_open.ID, st_close.ID, 0, 0,0,st_verified.ID, 0,0,0,0},

				// by design
				{st_byDesign.ID,	0, st_open.ID, st_close.ID, 0,0,0,st_verified.ID, 0,0,0,0},

				// cannot reproduce
				{st_cannotRepro.ID, 0,	st_open.ID, st_close.ID, 0,0,0,st_verified.ID, 0,0,0,st_inpro.ID},

				// verified
				{st_verified.ID, 0,	st_open.ID, st_close.ID, 0,0,0,0, 0,0,0,0},

				// postponed
				{st_postponed.ID, 0,	st_open.ID, st_close.ID, 0,0,0,st_verified.ID, 0,0,0,st_inpro.ID},

				// waiting
				{st_waiting.ID, 0,	st_open.ID, st_close.ID, 0,0,0,st_verified.ID, 0,0,0,st_inpro.ID},

				// will not fix
				{st_willnotfix.ID, 0,	st_open.ID, st_close.ID, 0,0,0,st_verified.ID, 0,0,0,0},

				// close
				{st_close.ID, 0,	st_open.ID, 0, 0,0,0,0, 0,0,0,0},

				// in progress
				{st_inpro.ID, 0,	0,0,st_resolved.ID, 0,0,0, st_postponed.ID,0, 0,0},
			};

			// The workflow is saved with New as the status passed alongside the table.
			_da.SetWorkflow(MiveRa.UI.EnumListType.Bug, st_new.ID, wfe);
		}

		/// <summary>
		/// Inserts the ten feature statuses, then saves the feature workflow with New passed
		/// alongside the table. The filter builders later look up Open, New, Finished and Close
		/// among these names.
		/// </summary>
		private void  AddDataForFeatures()
		{
			IDName unknown = new IDName(0, "Unknown");
			IDName st_new = new IDName(0, "New");
			IDName st_open = new IDName(0, "Open");
			IDName st_plan = new IDName(0, "Planned");
			IDName st_inpro = new IDName(0, "In Progress");
			IDName st_postponed = new IDName(0, "Postponed");
			IDName st_finished = new IDName(0, "Finished");
			IDName st_verified = new IDName(0, "Verified");
			IDName st_willnotimp = new IDName(0, "Will not implement");
			IDName st_close = new IDName(0, "Close");

			_da.InsertFeatureStatus(unknown);
			_da.InsertFeatureStatus(st_new);
			_da.InsertFeatureStatus(st_open);
			_da.InsertFeatureStatus(st_plan);
			_da.InsertFeatureStatus(st_inpro);
			_da.InsertFeatureStatus(st_postponed);
			_da.InsertFeatureStatus(st_finished);
			_da.InsertFeatureStatus(st_verified);
			_da.InsertFeatureStatus(st_willnotimp);
			_da.InsertFeatureStatus(st_close);

			// Each row is ten wide, one cell per inserted status, with the row's own status in
			// column 0. There are rows for New, Planned, In Progress, Postponed, Finished,
			// Verified and Close only.
			long[,] wfe = new long[,]
			{
				// new
				{st_new.ID, 0, 0, 0, st_plan.ID, st_inpro.ID, 0, 0,0,0},

				// plan
				{st_plan.ID, 0, 0, 0, 0, st_inpro.ID, 0, st_finished.ID,0,0},

				// inprogress
				{st_inpro.ID, 0, st_open.ID, 0,0,0, st_postponed.ID, st_finished.ID,0,0},

				// postponed
				{st_postponed.ID, 0, st_open.ID, 0, 0, st_inpro.ID, 0, st_finished.ID,0,0},

				// finished
				{st_finished.ID, 0, st_open.ID, st_close.ID, 0,0,0,0, st_verified.ID,0},

				// verified
				{st_verified.ID, 0,	st_open.ID, st_close.ID, 0, st_inpro.ID,0,0, 0,0},

				// close
				{st_close.ID, 0, st_open.ID, 0, 0,0,0,0,0,0}
			};

			_da.SetWorkflow(MiveRa.UI.EnumListType.Feature, st_new.ID, wfe);
		}

		/// <summary>
		/// Inserts the eight task statuses, then saves the task workflow with New passed alongside
		/// the table. The status IDs are read only after the inserts.
		/// </summary>
		private void AddDataForTasks()
		{
			//
			// status
			//
			IDName unknown = new IDName(0, "Unknown");
			IDName st_new = new IDName(0, "New");
			IDName st_open = new IDName(0, "Open");
			IDName st_inprogress = new IDName(0, "In Progress");
			IDName st_wait = new IDName(0, "Waiting");
			IDName st_postponed = new IDName(0, "Postponed");
			IDName st_finished = new IDName(0, "Finished");
			IDName st_closed = new IDName(0, "Close");

			_da.InsertTaskStatus(unknown);
			_da.InsertTaskStatus(st_new);
			_da.InsertTaskStatus(st_open);
			_da.InsertTaskStatus(st_inprogress);
			_da.InsertTaskStatus(st_wait);
			_da.InsertTaskStatus(st_postponed);
			_da.InsertTaskStatus(st_finished);
			_da.InsertTaskStatus(st_closed);

			// Each row is eight wide, matching the eight inserted statuses, with the row's own
			// status first and zero for empty cells. There are rows for New, In Progress, Waiting,
			// Postponed, Finished and Close.
			long[,] wfe = new long[,]
				{
					// new
					{st_new.ID, 0, 0, st_inprogress.ID, st_wait.ID, st_postponed.ID, 0,0},

					// in progress
					{st_inprogress.ID, 0, st_open.ID, 0,st_wait.ID,st_postponed.ID, st_finished.ID,0},

					// waiting
					{st_wait.ID, 0,	st_open.ID, st_inprogress.ID,0,st_postponed.ID, st_finished.ID,0},

					// postponed
					{st_postponed.ID, 0, st_open.ID, st_inprogress.ID, st_wait.ID, st_finished.ID, 0,0},

					// finished
					{st_finished.ID,0,st_open.ID, st_closed.ID,0,0,0,0},

					// close
					{st_closed.ID, 0,	st_open.ID, 0, 0,0,0,0}

				};

			// The task workflow is saved under the Task list type. The filters added later depend
			// on the status names inserted above.
			_da.SetWorkflow(MiveRa.UI.EnumListType.Task, st_new.ID, wfe);
		}

	}
}
