/*
 * Administrative operations over users, roles, rights, projects, versions and categories, each
 * handing storage to the data-access object _da, with Init refusing non-admin users. Role rights
 * move between two shapes: a Right, with fixed flags plus a map keyed by metadata id, and four
 * RightInfoList objects for bug, feature, task and management rights. BindRightInfo turns the
 * first shape into the second, and GetRight turns it back. Project editing is kept across calls in
 * _UserState: the SetEdit methods load the working project, versions and categories once,
 * DeleteVersion and DeleteCategory queue stored rows, SaveProject writes everything and applies
 * the queues, and ClearSessionState drops it all.
 */
using System;
using System.Collections;
using MiveRa.BLL;
using MiveRa.DAL;
using MiveRa.UI;
using MiveRa.Utils;
using Version = MiveRa.BLL.Version;

namespace MiveRa.Controller
{
	public class AdminController : ViewController
	{
		public AdminController()
		{

		}
	
		#region Init()
		/// <summary>
		/// Initialize the AdminController.
		/// </summary>
		/// <param name="UserState">User State</param>
		/// <param name="setting">Application settings</param>
		/// <exception cref="PrivilegeException">Throws if the user is not an administrator</exception>
		/// <returns>True if the user state needs to be saved, false otherwise</returns>
		public bool Init(IUserState UserState, IAppSettings setting)
		{
			// Base initialization runs before the admin check, so the user state is loaded by the
			// time CurUser is read. A non-admin gets PrivilegeException instead of the base
			// result.
			bool bRet = base.Init(UserState, setting);
			if (!UserState.CurUser.IsAdmin)
				throw new PrivilegeException();
			return bRet;
		}
		#endregion

		#region User
		#region AllUsers
		public Users AllUsers
		{
			get
			{
				return _da.GetAllUsers();
			}
		}
		#endregion

		#region DeleteUser(long UserID)
		public bool DeleteUser(long UserID)
		{
			return _da.DeleteUser(UserID);
		}
		#endregion

		#region GetUserInfo(long UserID)
		public User GetUserInfo(long UserID)
		{
			return _da.GetUserInfo(UserID);
		}
		#endregion

		#region CheckLoginName(string strLoginName)
		/// <summary>
		/// Check whether the login name has been used as others' entry
		/// </summary>
		/// <param name="strLoginName">login name to be checked</param>
		/// <returns>true if yes</returns>
		public bool CheckLoginName(string strLoginName)
		{
			return _da.CheckLoginName(strLoginName);
		}
		#endregion

		#region ResetUserPassword(long UserID)
		/// <summary>
		/// Reset the password of the specified user to a new random password
		/// </summary>
		/// <param name="UserID">The user id</param>
		/// <param name="strNewPwd">The new password, to be given to the user</param>
		/// <returns>True if completes successfully</returns>
		public bool ResetUserPassword(long UserID, out string strNewPwd)
		{
            // Each reset gets its own random password, so no two reset accounts share one.
            byte[] data = new byte[6];
            using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
                rng.GetBytes(data);
            // Six bytes are 48 bits and each Base64 character carries 6 bits, so every new
            // password is exactly eight characters with no '=' padding.
            strNewPwd = Convert.ToBase64String(data);
            // The plain string is stored through UpdatePassword and also handed back through
            // strNewPwd so it can be given to the user; a false result from the store is passed
            // on.
            return _da.UpdatePassword(UserID, strNewPwd);
		}
		#endregion

		#region GetNotAssignedProjects(long UserID)
		public IDNames GetNotAssignedProjects(long UserID)
		{
			// UserID 0 marks a user not yet saved, who has no assignments, so every project is
			// listed as not assigned, copied into ID/name pairs. Any other ID asks the store for
			// the unassigned subset.
			if (0 == UserID)
			{
				IDNames projs = new IDNames();
				Projects all = _da.GetAllProjets();
				foreach (Project proj in all)
				{
					projs.Add(new IDName(proj.ID, proj.Name));
				}
				return projs;
			}
			return _da.GetNotAssignedProjects(UserID);
		}
		#endregion

		#region GetAssignedProjects(long UserID)
		public IDNames GetAssignedProjects(long UserID)
		{
			return _da.GetAssignedProjects(UserID);
		}
		#endregion

		#region SaveUser(User user, long[] PrjIDs, long[] RoleIDs)
		/// <summary>
		/// Save user information. If the id of the user is 0, insert a new user;
		/// otherwise, update the existing user
		/// </summary>
		/// <param name="user">The user to be saved</param>
		/// <param name="PrjIDs">Project id of the user</param>
		/// <param name="RoleIDs">Id of the roles</param>
		/// <exception cref="BLLException">Login name cannot be empty
		/// , login name already exists
		/// </exception>
		/// <returns>True if completes successfully</returns>
		public bool SaveUser(User user, long[] PrjIDs, long[] RoleIDs)
		{
			// A login name equal to String.Empty stops the save before any store call is made.
			if (user.LoginName == String.Empty)
				throw new BLLException("Login Name cannot be empty");
			bool bRet = false;
			if (user.ID == 0)
			{
				// A false result from CheckLoginName is treated as a clash, so a new user is
				// inserted only when that call returns true. Existing users skip this check on
				// update.
				if (!_da.CheckLoginName(user.LoginName))
                    throw new BLLException("Duplicate Login Name");
				bRet = _da.InsertUser(user);
			}
			else
				bRet = _da.UpdateUser(user);
			// If the insert or update fails, no project assignment is attempted.
			if (!bRet)
				return false;
			// no need to assign project
			if (PrjIDs.Length == 0 || RoleIDs.Length == 0)
				return true;
			// Projects and roles are assigned only when both arrays are non-empty. user.ID is read
			// after the save call, so a newly inserted user is assigned under whatever ID the
			// object holds at that point.
			return _da.AssignUserToProjects(user.ID, PrjIDs, RoleIDs);
		}
		#endregion
		#endregion

		#region Role
		public Roles AllRoles
		{
			get
			{
				return _da.GetAllRoles();
			}
		}

		#region SaveRole(Role role, RightInfoList Bug, RightInfoList Feature,
		/// <summary>
		/// Save a role identified by its id.
		/// If the id of the role is zero, add a new role; otherwise, update the role
		/// </summary>
		/// <param name="role">The role to be saved</param>
		/// <param name="Bug">Bug rights list</param>
		/// <param name="Feature">Feature rights list</param>
		/// <param name="Task">Task rights list</param>
		/// <param name="Management">Management rights list</param>
		/// <returns>True if completes successfully</returns>
		public bool SaveRole(Role role, RightInfoList Bug, RightInfoList Feature,
			RightInfoList Task, RightInfoList Management)
		{
			bool bRet = false;
			// Role ID 0 marks a new role to insert, and any other ID updates the stored role. When
			// that write fails, the rights are left untouched and false is returned.
			if (role.ID == 0)
				bRet = _da.InsertRole(role);
			else
				bRet = _da.UpdateRole(role);
			if (!bRet)
				return false;
			// The four lists are folded into one Right. Its RoleID is taken from the role after
			// the save, so the stored rights point at that role.
			Right right = GetRight(Bug, Feature, Task, Management);
			right.RoleID = role.ID;
			bRet = _da.UpdateRoleRight(right);
			return bRet;
		}
		#endregion

		#region GetRoleInfo(long RoleID)
		public Role GetRoleInfo(long RoleID)
		{
			// Loads every role and scans them in order for the ID, returning null when none
			// matches.
			Roles roles = _da.GetAllRoles();
			foreach (Role role in roles)
				if (role.ID == RoleID)
					return role;
			return null;
		}
		#endregion

		#region DeleteRole(long RoleID)
		public bool DeleteRole(long RoleID)
		{
			return _da.DeleteRole(RoleID);
		}
		#endregion
				
		#region GetRoleRightInfo(long RoleID, out RightInfoList Bug, out RightInfoList Feature,
		public void GetRoleRightInfo(long RoleID, out RightInfoList Bug, out RightInfoList Feature,
			out RightInfoList Task, out RightInfoList Management)
		{
			Right right;
			// RoleID 0 gets an empty Right whose metadata map has no keys. BindRightInfo therefore
			// reads every field as false through the Right indexer, and all fixed flags start
			// false.
			if (RoleID != 0)
				right = _da.GetRoleRight(RoleID);
			else
				right = new Right();
			BindRightInfo(right, _da, out Bug, out Feature, out Task, out Management);
		}
		#endregion

		#region RightTemplates
		public IDNames RightTemplates
		{
			get
			{
				IDNames templates = new IDNames();
				// IDs 0 to 5 are the template numbers handled by GetRightInfoFromTemplate; 0 and 1
				// both lead to every right off there.
				templates.Add(new IDName(0, "Select a template..."));
				templates.Add(new IDName(1, "None"));
				templates.Add(new IDName(2, "Developer"));
				templates.Add(new IDName(3, "QA"));
				templates.Add(new IDName(4, "Manager"));
				templates.Add(new IDName(5, "All"));
				return templates;
			}
		}
		#endregion

		#region GetRightInfoFromTemplate(int nTemplate, out RightInfoList Bug,
		/// <summary>
		/// Get the rights from a template
		/// </summary>
		/// <param name="nTemplate">Template id</param>
		/// <param name="Bug">Bug rights list</param>
		/// <param name="Feature">Feature rights list</param>
		/// <param name="Task">Task rights list</param>
		/// <param name="Management">Management rights list</param>
		public void GetRightInfoFromTemplate(int nTemplate, out RightInfoList Bug,
			out RightInfoList Feature, out RightInfoList Task, out RightInfoList Management)
		{
            // Instance wrapper that passes this controller's _da to the static overload.
            GetRightInfoFromTemplate(nTemplate, _da, out Bug, out Feature, out Task, out Management);
		}
		#endregion

        public static void GetRightInfoFromTemplate(int nTemplate, DAL.IDataAccess da, out RightInfoList Bug,
            out RightInfoList Feature, out RightInfoList Task, out RightInfoList Management)
        {
            Bug = new RightInfoList();
            Feature = new RightInfoList();
            Task = new RightInfoList();
            Management = new RightInfoList();
            MetaDatas bugMeta = da.GetSystemBugMetaDatas();
            MetaDatas featureMeta = da.GetSystemFeatureMetaDatas();
            MetaDatas taskMeta = da.GetSystemTaskMetaDatas();
            // Every metadata id is registered with false before the template is applied.
            // Right.SetRight changes only ids already in the map, and SetAll walks only registered
            // keys, so without this step every field-level call below would be ignored.
            Right right = new Right();
            foreach (MetaData meta in bugMeta)
                right.AddMetaDataRight(meta, false);
            foreach (MetaData meta in featureMeta)
                right.AddMetaDataRight(meta, false);
            foreach (MetaData meta in taskMeta)
                right.AddMetaDataRight(meta, false);

            // Any number other than 2, 3, 4 or 5, including 0 and 1, leaves every right off.
            switch (nTemplate)
            {
                case 0:		// Select a template
                case 1:		// None
                default:
                    right.SetAll(false);
                    break;
                // Developer starts from everything on, then turns off bug add, delete, attachment
                // and category editing, plus the listed fields. Read rights and unlisted fields
                // stay on. The list-level edit flags stay true from SetAll, because SetRight does
                // not recompute them.
                case 2:     // Developer
                    right.SetAll(true);
                    right.BugAdd = right.BugDelete = right.BugEditAttachment = right.EditCategory = false;
                    // Fields are looked up by name within each list; a name the list does not
                    // contain is skipped by the private SetRight without error.
                    SetRight(right, bugMeta, "Name", false);
                    SetRight(right, bugMeta, "SeverityID", false);
                    SetRight(right, bugMeta, "PriorityId", false);
                    SetRight(right, bugMeta, "ReproducedID", false);
                    SetRight(right, bugMeta, "CategoryID", false);
                    SetRight(right, bugMeta, "ReportedInPrjId", false);
                    SetRight(right, bugMeta, "ReportedInVerId", false);
                    SetRight(right, bugMeta, "ReportedDate", false);
                    SetRight(right, bugMeta, "ReportedById", false);
                    SetRight(right, bugMeta, "DueDate", false);
                    SetRight(right, bugMeta, "VerifiedDate", false);
                    SetRight(right, bugMeta, "VerifiedById", false);
                    SetRight(right, bugMeta, "Description", false);
                    SetRight(right, bugMeta, "RecreateStep", false);
                    SetRight(right, bugMeta, "AssignedTo", false);

                    right.FeatureAdd = right.FeatureDelete = right.FeatureEditAttachment = false;
                    SetRight(right, featureMeta, "Name", false);
                    SetRight(right, featureMeta, "StatusId", false);
                    SetRight(right, featureMeta, "PriorityId", false);
                    SetRight(right, featureMeta, "CategoryId", false);
                    SetRight(right, featureMeta, "RequestedInPrjId", false);
                    SetRight(right, featureMeta, "RequestedInVerId", false);
                    SetRight(right, featureMeta, "RequestedDate", false);
                    SetRight(right, featureMeta, "RequestedById", false);
                    SetRight(right, featureMeta, "DueDate", false);
                    SetRight(right, featureMeta, "Description", false);
                    SetRight(right, featureMeta, "AssignedTo", false);

                    right.TaskAdd = right.TaskDelete = right.TaskEditAttachment = false;
                    SetRight(right, taskMeta, "Name", false);
                    SetRight(right, taskMeta, "StatusID", false);
                    SetRight(right, taskMeta, "PriorityId", false);
                    SetRight(right, taskMeta, "CategoryID", false);
                    SetRight(right, taskMeta, "ForPrjId", false);
                    SetRight(right, taskMeta, "ForVerId", false);
                    SetRight(right, taskMeta, "AssignedById", false);
                    SetRight(right, taskMeta, "DueDate", false);
                    SetRight(right, taskMeta, "Description", false);
                    SetRight(right, taskMeta, "AssignedTo", false);

                    break;
                // QA starts from everything off, then turns on read, add, delete and attachment
                // for all three lists, category editing, and the listed fields. Fields not listed
                // stay off.
                case 3:		// QA
                    right.SetAll(false);
                    right.BugRead = right.BugAdd = right.BugDelete = right.BugEditAttachment = right.EditCategory = true;
                    SetRight(right, bugMeta, "Name", true);
                    SetRight(right, bugMeta, "StatusID", true);
                    SetRight(right, bugMeta, "SeverityID", true);
                    SetRight(right, bugMeta, "PriorityID", true);
                    SetRight(right, bugMeta, "ReproducedID", true);
                    SetRight(right, bugMeta, "CategoryId", true);
                    SetRight(right, bugMeta, "ReportedInPrjId", true);
                    SetRight(right, bugMeta, "ReportedInVerId", true);
                    SetRight(right, bugMeta, "ReportedDate", true);
                    SetRight(right, bugMeta, "ReportedById", true);
                    SetRight(right, bugMeta, "DueDate", true);
                    SetRight(right, bugMeta, "VerifiedDate", true);
                    SetRight(right, bugMeta, "VerifiedById", true);
                    SetRight(right, bugMeta, "Description", true);
                    SetRight(right, bugMeta, "RecreateStep", true);
                    SetRight(right, bugMeta, "AssignedTo", true);

                    right.FeatureRead = right.FeatureAdd = right.FeatureDelete = right.FeatureEditAttachment = true;
                    SetRight(right, featureMeta, "Name", true);
                    SetRight(right, featureMeta, "StatusId", true);
                    SetRight(right, featureMeta, "PriorityId", true);
                    SetRight(right, featureMeta, "CategoryId", true);
                    SetRight(right, featureMeta, "RequestedInPrjId", true);
                    SetRight(right, featureMeta, "RequestedInVerId", true);
                    SetRight(right, featureMeta, "RequestedDate", true);
                    SetRight(right, featureMeta, "RequestedById", true);
                    SetRight(right, featureMeta, "DueDate", true);
                    SetRight(right, featureMeta, "Description", true);
                    SetRight(right, featureMeta, "AssignedTo", true);

                    right.TaskRead = right.TaskAdd = right.TaskDelete = right.TaskEditAttachment = true;
                    SetRight(right, taskMeta, "Name", true);
                    SetRight(right, taskMeta, "StatusID", true);
                    SetRight(right, taskMeta, "PriorityId", true);
                    SetRight(right, taskMeta, "CategoryID", true);
                    SetRight(right, taskMeta, "ForPrjId", true);
                    SetRight(right, taskMeta, "ForVerId", true);
                    SetRight(right, taskMeta, "AssignedById", true);
                    SetRight(right, taskMeta, "DueDate", true);
                    SetRight(right, taskMeta, "Description", true);
                    SetRight(right, taskMeta, "AssignedTo", true);
                    break;
                // Manager and All give the same result here: every fixed flag and every registered
                // field on.
                case 4:		// Manager
                    right.SetAll(true);
                    break;
                case 5:		// All
                    right.SetAll(true);
                    break;
            }
            // The out lists created at the top are replaced here by the lists BindRightInfo builds
            // from the finished Right.
            BindRightInfo(right, da, out Bug, out Feature, out Task, out Management);
        }

        /// <summary>
        /// Set the right associated with the specified metadata field.
        /// </summary>
        /// <param name="r">Right object whose Keys collection includes all meta data ids</param>
        /// <param name="metadatas">Meta data</param>
        /// <param name="fieldName">Field name</param>
        /// <param name="enable">Enable it or not</param>
        private static void SetRight(Right r, MetaDatas metadatas, string fieldName, bool enable)
        {
            // A field name missing from the collection returns without change, so template lists
            // may name fields that a list type lacks.
            MetaData meta = metadatas.GetByFieldName(fieldName);
            if (meta == null)
                return;
            r.SetRight(meta.ID, enable);
        }

        /// <summary>
        /// Copies the fixed flags into each list's ReadRight, AddRight, DeleteRight and
        /// AttachmentRight entries. It then adds one RightInfo per metadata item that is not an ID
        /// field, using the Right indexer, which gives false for ids never registered.
        /// </summary>
        private static void BindRightInfo(Right r, DAL.IDataAccess da,
            out RightInfoList Bug, out RightInfoList Feature, out RightInfoList Task,
            out RightInfoList Management)
        {
            // Bug rights
            MetaDatas metadatas = da.GetSystemBugMetaDatas();

            Bug = new RightInfoList();
            Bug.ReadRight.Has = r.BugRead;
            Bug.AddRight.Has = r.BugAdd;
            Bug.DeleteRight.Has = r.BugDelete;
            Bug.AttachmentRight.Has = r.BugEditAttachment;
            foreach (MetaData meta in metadatas)
            {
                // ID metadata is left out of the list, so its right is never shown and is never
                // carried back into the map by GetRight.
                if (!meta.IsID())
                    Bug.Add(new RightInfo(meta.ID, meta.DisplayName, r[meta.ID]));
            }

            // Feature rights
            metadatas = da.GetSystemFeatureMetaDatas();
            Feature = new RightInfoList();
            Feature.ReadRight.Has = r.FeatureRead;
            Feature.AddRight.Has = r.FeatureAdd;
            Feature.DeleteRight.Has = r.FeatureDelete;
            Feature.AttachmentRight.Has = r.FeatureEditAttachment;
            foreach (MetaData meta in metadatas)
            {
                if (!meta.IsID())
                    Feature.Add(new RightInfo(meta.ID, meta.DisplayName, r[meta.ID]));
            }

            // Task rights
            metadatas = da.GetSystemTaskMetaDatas();
            Task = new RightInfoList();
            Task.ReadRight.Has = r.TaskRead;
            Task.AddRight.Has = r.TaskAdd;
            Task.DeleteRight.Has = r.TaskDelete;
            Task.AttachmentRight.Has = r.TaskEditAttachment;
            foreach (MetaData meta in metadatas)
            {
                if (!meta.IsID())
                    Task.Add(new RightInfo(meta.ID, meta.DisplayName, r[meta.ID]));
            }

            // Management rights
            ManagementRight mngr = new ManagementRight(false);
            mngr.Has = r.EditCategory;
            // Management holds exactly one entry, the category-editing right. GetRight reads it
            // back as Management[0], so the count and order here must match that.
            Management = new RightInfoList(false);
            Management.Add(mngr);
        }

        /// <summary>
        /// Inverse of BindRightInfo: fixed flags come from each list's special entries, and each
        /// field RightInfo is registered through AddMetaDataRight. That call also ORs the field
        /// value into BugEdit, FeatureEdit or TaskEdit; for example, a bug list with fields true
        /// and false yields BugEdit true, while all false yields false.
        /// </summary>
        public static Right GetRight(RightInfoList Bug, RightInfoList Feature, RightInfoList Task, RightInfoList Management)
        {
            Right r = new Right();
            r.BugRead = Bug.ReadRight.Has;
            r.BugAdd = Bug.AddRight.Has;
            r.BugDelete = Bug.DeleteRight.Has;
            r.BugEditAttachment = Bug.AttachmentRight.Has;
            // AddMetaDataRight uses Hashtable.Add, so a metadata id that appears twice across the
            // three lists throws ArgumentException.
            foreach (RightInfo ri in Bug)
                r.AddMetaDataRight(ri.MetaDataId, EnumListType.Bug, ri.Has);

            r.FeatureRead = Feature.ReadRight.Has;
            r.FeatureAdd = Feature.AddRight.Has;
            r.FeatureDelete = Feature.DeleteRight.Has;
            r.FeatureEditAttachment = Feature.AttachmentRight.Has;
            foreach (RightInfo ri in Feature)
                r.AddMetaDataRight(ri.MetaDataId, EnumListType.Feature, ri.Has);

            r.TaskRead = Task.ReadRight.Has;
            r.TaskAdd = Task.AddRight.Has;
            r.TaskDelete = Task.DeleteRight.Has;
            r.TaskEditAttachment = Task.AttachmentRight.Has;
            foreach (RightInfo ri in Task)
                r.AddMetaDataRight(ri.MetaDataId, EnumListType.Task, ri.Has);

            // Expects the one-entry Management list shape built by BindRightInfo.
            r.EditCategory = Management[0].Has;
            return r;
        }
        #endregion

        #region Project
        #region SaveProject(Project prj, Versions versions, Categories cats)
        /// <summary>
        /// Save a project along with its versions. If the ID of the project is zero, insert
        /// the project and each version; otherwise, update the project.
        /// If an element is removed from the versions collection, that version will
        /// cascadingly be deleted from the storage.
        /// </summary>
        /// <param name="prj">Project to be added or edited</param>
        /// <param name="versions">Project versions</param>
        /// <param name="cats">Project categories</param>
        /// <exception cref="BLLException">A project must have one version at least</exception>
        /// <returns>True if completes successfully, false otherwise</returns>
        public bool SaveProject(Project prj, Versions versions, Categories cats)
        {
            // The version check runs first, so an empty list throws before anything is written.
            if (versions.Count == 0)
                throw new BLLException("A project must have one version at least");
            bool bRet = false;
            // Captured before the insert, so it records whether the project existed on entry,
            // whatever the insert does to prj.ID.
            bool bEditMode = (prj.ID == 0 ? false : true);
            if (prj.ID == 0)
                bRet = _da.InsertProject(prj);
            else
                bRet = _da.UpdateProject(prj);
            if (!bRet)
                return false;
            // Versions with ID 0 are new and are inserted under prj.ID, read after the project
            // save; stored versions are updated. Only the project write decides the return value;
            // the version and category calls that follow do not.
            foreach (Version ver in versions)
            {
                if (ver.ID == 0)
                    _da.InsertVersion(prj.ID, ver);
                else
                    _da.UpdateVersion(ver);
            }
            // Versions queued by DeleteVersion while editing are deleted after the inserts and
            // updates. Categories queued by DeleteCategory follow the same order below.
            foreach (Version ver in _UserState.DeletedVersions)
                _da.DeleteVersion(ver.ID);
            foreach (Category cat in cats)
            {
                if (cat.ID == 0)
                    _da.InsertCategory(prj.ID, cat);
                else
                    _da.UpdateCategory(cat);
            }
            foreach (Category cat in _UserState.DeletedCategories)
                _da.DeleteCategory(cat.ID);

            // The session's cached project list is brought in line with the saved project only
            // after all store writes.
            ChangeProjectsInfo(prj, versions, bEditMode);
            return true;
        }

        private void ChangeProjectsInfo(Project prj, Versions versions, bool IsEditMode)
        {
            // Only an admin session's cached projects are changed. The project gets an Admin role
            // whose Right has every right on.
            IUserState us = UserState;
            if (us.CurUser.IsAdmin)
            {
                Right right = new Right();
                // Every metadata id is registered before SetAll, because SetAll sets only keys
                // already in the map.
                right.AddMetaDataRight(_da, true);
                right.SetAll(true);
                prj.Role = new Role();
                prj.Role.Name = "Admin";
                prj.Role.Right = right;
                prj.Versions = versions;
                // Edit mode only renames the cached project with the same ID; its other cached
                // data is not replaced here. A new project is appended to the cache.
                if (IsEditMode)
                {
                    Project p = us.CurUserProjects.GetProjectByID(prj.ID);
                    p.Name = prj.Name;
                }
                else
                    us.CurUserProjects.Add(prj);

                // When the session has no current project (ID 0), the saved project becomes
                // current, with _da.AllVersionId as the version.
                if (us.CurProjectID == 0)
                    us.ChangeCurrentProject(prj.ID, _da.AllVersionId);
            }
        }
        #endregion

        #region DeleteProject
        public bool DeleteProject(long PrjID)
        {
            // The session is adjusted only after the store reports a successful delete.
            bool bRet = _da.DeleteProject(PrjID);
            if (bRet)
                ChangeDeletedProjectInUserState(PrjID);
            return bRet;
        }

        private void ChangeDeletedProjectInUserState(long PrjID)
        {
            // Non-admin sessions are left as they are.
            if (!UserState.CurUser.IsAdmin)
                return;
            Projects projects = UserState.CurUserProjects;
            // When the deleted project is current and another exists, the first other project in
            // list order becomes current. For example, with projects 4 and 7 and 4 current,
            // deleting 4 makes 7 current. If it is the only project, the current ID is not
            // changed.
            if (PrjID == UserState.CurProjectID && projects.Count > 1)
            {
                foreach (Project prj in projects)
                    if (prj.ID != PrjID)
                    {
                        UserState.ChangeCurrentProject(prj.ID, _da.AllVersionId);
                        break;
                    }
            }
            projects.Remove(PrjID);
        }
        #endregion

        #region AllProjects
        public Projects AllProjects
        {
            get
            {
                return _da.GetAllProjets();
            }
        }
        #endregion

        #region GetProjectInfo(long PrjID)
        public Project GetProjectInfo(long PrjID)
        {
            return _da.GetProjectInfo(PrjID);
        }
        #endregion
        #endregion

        #region Version
        #region DeleteVersion(int nIdx)
        public void DeleteVersion(int nIdx)
        {
            // The version is read before RemoveAt so it can still be queued. Only stored versions
            // (ID above 0) go to DeletedVersions; unsaved ones simply disappear. nIdx must be a
            // valid index into EditVersions.
            Version ver = EditVersions[nIdx];
            EditVersions.RemoveAt(nIdx);
            if (ver.ID > 0)
                _UserState.DeletedVersions.Add(ver);
        }
        #endregion

        #region GetVersionInfo(long VerID)
        public Version GetVersionInfo(long VerID)
        {
            return _da.GetVersionInfo(VerID);
        }
        #endregion
        #endregion

        #region UserProject
        #region GetUserProjectRole(long UserID, long PrjID)
        public IDName GetUserProjectRole(long UserID, long PrjID)
        {
            return _da.GetUserProjectRole(UserID, PrjID);
        }
        #endregion

        #region GetNotAssignedUsers(long PrjID)
        public IDNames GetNotAssignedUsers(long PrjID)
        {
            // PrjID 0 marks a project not yet saved, so every user is offered except admins, who
            // are left out of this list.
            if (0 == PrjID)
            {
                IDNames users = new IDNames();
                Users all = _da.GetAllUsers();
                foreach (User user in all)
                    if (!user.IsAdmin)
                        users.Add(new IDName(user.ID, user.UserName));
                return users;
            }
            return _da.GetNotAssignedUsers(PrjID);
        }
        #endregion

        #region GetAssignedUsers(long PrjID)
        public IDNames GetAssignedUsers(long PrjID)
        {
            return _da.GetAssignedUsers(PrjID);
        }
        #endregion
        #endregion

        #region EditVersions
        public Versions EditVersions
        {
            get
            {
                return _UserState.EditVersions;
            }
        }
        #endregion

        #region SetEditVersions(long PrjID)
        public void SetEditVersions(long PrjID)
        {
            // Loads only when nothing is cached, so edits survive repeated calls until
            // ClearSessionState. PrjID above 0 loads the stored versions; otherwise an empty
            // collection starts a new project.
            if (null == _UserState.EditVersions)
                _UserState.EditVersions = (PrjID > 0) ? _da.GetProjectVersions(PrjID) : new Versions();
        }
        #endregion

        #region ClearSessionState()
        public void ClearSessionState()
        {
            // Resets every editing field, including both deletion queues, so the next SetEdit
            // calls reload from the store.
            _UserState.EditVersions = null;
            _UserState.EditProject = null;
            _UserState.DeletedVersions = null;
            _UserState.EditCategories = null;
            _UserState.DeletedCategories = null;
        }
        #endregion

        #region SetEditProject(long PrjID)
        public void SetEditProject(long PrjID)
        {
            // Keeps an existing working project. Otherwise a project is loaded for PrjID above 0,
            // or a blank one is created.
            if (_UserState.EditProject == null)
            {
                Project prj;
                if (PrjID > 0)
                    prj = _da.GetProjectInfo(PrjID);
                else
                    prj = new Project();
                _UserState.EditProject = prj;
            }
        }
        #endregion

        #region EditProject
        public Project EditProject
        {
            get
            {
                return _UserState.EditProject;
            }
        }
        #endregion

        #region EditCategories
        public Categories EditCategories
        {
            get
            {
                return _UserState.EditCategories;
            }
        }
        #endregion

        #region SetEditCategories(long PrjID)
        public void SetEditCategories(long PrjID)
        {
            // Same load-once rule as SetEditVersions, applied to categories.
            if (null == _UserState.EditCategories)
                _UserState.EditCategories = (PrjID > 0) ? _da.GetProjectCategories(PrjID) : new Categories();
        }
        #endregion

        #region GetUserCategories(long UserID, long PrjID)
        public Categories GetUserCategories(long UserID, long PrjID)
        {
            return _da.GetUserCategories(UserID, PrjID);
        }
        #endregion

        #region SaveProjectConfiguration(long PrjID, IDNames AssignedUsers, Categories AllCats,
        /// <summary>
        /// Save Project Configuration: Assign roles to users, and assign categories to users
        /// </summary>
        /// <param name="PrjID">Project id</param>
        /// <param name="AssignedUsers">users that assigned to the project</param>
        /// <param name="AllCats">All the categories of the project</param>
        /// <param name="AssignedRoles">assigned roles</param>
        /// <param name="IsChecked">The old user-project-category information</param>
        public void SaveProjectConfiguration(long PrjID, IDNames AssignedUsers, Categories AllCats,
            long[] AssignedRoles, bool[,] IsChecked)
        {
            // The matrix must be users by categories, with row i for AssignedUsers[i] and column j
            // for AllCats[j]. Mismatched sizes throw before any write.
            if (AssignedUsers.Count != IsChecked.GetLength(0))
                throw new BLLException(
                    "number of users is not the same as in IsChecked array");
            if (AllCats.Count != IsChecked.GetLength(1))
                throw new BLLException(
                    "number of categories is not the same as in IsChecked array");
            ArrayList users = new ArrayList();
            ArrayList categories = new ArrayList();
            int i, j;
            // Each true cell becomes one pair at the same index of the two parallel lists. For
            // example, users 10 and 11, categories 5 and 6, and cells [0,0] and [1,1] set give
            // users {10, 11} and categories {5, 6}.
            for (i=0; i<IsChecked.GetLength(0); i++)
            {
                for (j=0; j<IsChecked.GetLength(1); j++)
                {
                    if (IsChecked[i, j])
                    {
                        users.Add(AssignedUsers[i].ID);
                        categories.Add(AllCats[j].ID);
                    }
                }
            }

            // The long[] casts work because ToArray(typeof(long)) builds arrays of long from the
            // boxed IDs.
            _da.AssignCategoryToUser(PrjID,
                (long[])users.ToArray(typeof(long)), (long[])categories.ToArray(typeof(long)));

            // The category assignment above is saved in every case, while role assignment is
            // skipped when no roles exist or rights are switched off. AllRoles and RightsEnabled
            // both query the store.
            if (AllRoles.Count == 0 || !RightsEnabled)
                return;
            // assign roles to users
            long[] assignedUsers = new long[AssignedUsers.Count];
            for (int n=0; n<AssignedUsers.Count; n++)
                assignedUsers[n] = AssignedUsers[n].ID;
            // AssignedRoles is passed on as given, with no length check against AssignedUsers
            // here.
            _da.AssignProjectToUsers(PrjID, assignedUsers, AssignedRoles);
        }
        #endregion

        #region GetCategory(long CatID)
        public Category GetCategory(long CatID)
        {
            return _da.GetCategory(CatID);
        }
        #endregion

        #region GetProjectCategories(long PrjID)
        public Categories GetProjectCategories(long PrjID)
        {
            return _da.GetProjectCategories(PrjID);
        }
        #endregion

        #region GetAssignedCategories(long PrjID, IDNames AllUsers, Categories AllCats,
        /// <summary>
        /// Get the assigned categories for the project
        /// </summary>
        /// <param name="PrjID">Project's id</param>
        /// <param name="AllUsers">Users assigned to the project</param>
        /// <param name="AllCats">All the categories of the project</param>
        /// <param name="IsChecked">Output. The user-project-category information</param>
        public void GetAssignedCategories(long PrjID, IDNames AllUsers,
            Categories AllCats, out bool[,] IsChecked)
        {
            // IsChecked stays null when either collection is null or there are no users. With
            // users but no categories, it becomes a matrix with zero columns.
            IsChecked = null;
            if (AllUsers == null || AllCats == null)
                return;
            if (AllUsers.Count == 0)
                return;
            long[] users = new long[AllUsers.Count];
            for (int i=0; i<AllUsers.Count; i++)
                users[i] = AllUsers[i].ID;
            long[] uids, catids;
            _da.GetUserAssignedCategories(users, PrjID, out uids, out catids);
            // These ID-to-index tables let each returned pair be placed without searching. Their
            // keys are boxed long values, like the returned ids, so equal IDs match; a repeated ID
            // keeps its first index.
            Hashtable userIndices = new Hashtable();
            Hashtable catIndices = new Hashtable();
            int j;
            for (j=0; j<AllUsers.Count; j++)
                if (!userIndices.ContainsKey(AllUsers[j].ID))
                    userIndices.Add(AllUsers[j].ID, j);
            for (j=0; j<AllCats.Count; j++)
                if (!catIndices.ContainsKey(AllCats[j].ID))
                    catIndices.Add(AllCats[j].ID, j);
            IsChecked = new bool[AllUsers.Count, AllCats.Count];
            // uids and catids are parallel arrays: pair j marks user uids[j] as assigned to
            // category catids[j].
            for (j=0; j<uids.Length; j++)
            {
                int i = (int)userIndices[uids[j]];
                int k = (int)catIndices[catids[j]];
                IsChecked[i, k] = true;
            }
        }
        #endregion

        #region DeleteCategory(int nIdx)
        public void DeleteCategory(int nIdx)
        {
            // Same pattern as DeleteVersion: only stored categories are queued for SaveProject to
            // delete.
            Category cat = EditCategories[nIdx];
            EditCategories.RemoveAt(nIdx);
            if (cat.ID>0)
                _UserState.DeletedCategories.Add(cat);
        }
        #endregion

        #region RightsEnabled
        public bool RightsEnabled
        {
            get
            {
                // Reads straight from the store, and the setter below writes straight back to it.
                return _da.RightsEnabled;
            }
            set
            {
                _da.RightsEnabled = value;
            }
        }
        #endregion
    }
}
