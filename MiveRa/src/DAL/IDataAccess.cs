using System;

using MiveRa.UI;
using MiveRa.BLL;
using MiveRa.BLL.Query;
using MiveRa.Utils;

namespace MiveRa.DAL
{
    #region IDataAccess

    /// <summary>
    /// The whole persistence contract. Most write methods return false on failure instead of
    /// throwing.
    /// </summary>
    public interface IDataAccess
    {
        /// <summary>
        /// Database object of the data access object.
        /// </summary>
        IDatabase Database { get; }

        /// <summary>
        /// Disconnect the database connection.
        /// </summary>
        /// <returns></returns>
        bool Disconnect();

        #region 其他表


        /// <summary>
        /// Get BugStatus list from database.
        /// </summary>
        /// <returns>IDNames which has Bug Status information</returns>
        IDNames GetBugStatus();
        /// <summary>
        /// Get FeatureStatus list from database.
        /// </summary>
        /// <returns>IDNames which has Feature Status information</returns>
        IDNames GetFeatureStatus();
        /// <summary>
        /// Get TaskStatus list from database.
        /// </summary>
        /// <returns>IDNames which has Task Status information</returns>
        IDNames GetTaskStatus();
        /// <summary>
        /// Get Priority list from database.
        /// </summary>
        /// <returns>IDNames which has Priority information</returns>
        IDNames GetPriority();
        /// <summary>
        /// Get Severity list from database.
        /// </summary>
        /// <returns>IDNames which has Severity information</returns>
        IDNames GetSeverity();
        /// <summary>
        /// Get Reproduced list from database.
        /// </summary>
        /// <returns>IDNames which has Reproduced information</returns>
        IDNames GetReproduced();

        /// <summary>
        /// Insert a Bug Status value into database.
        /// </summary>
        /// <param name="status">IDName which has Bug Status information</param>
        /// <returns>true if insert success, false if fail</returns>
        bool InsertBugStatus(IDName status);
        /// <summary>
        /// Update a Bug Status value into database.
        /// </summary>
        /// <param name="status">IDName which has updated information</param>
        /// <returns>true if update success, false if fail</returns>
        bool UpdateBugStatus(IDName status);
        /// <summary>
        /// Delete a Bug Status value from database.
        /// </summary>
        /// <param name="ID">status ID will be deleted</param>
        /// <returns>true if delete success, false if fail</returns>
        bool DeleteBugStatus(long ID);

        /// <summary>
        /// Insert a Feature Status value into database.
        /// </summary>
        /// <param name="status">IDName which has Feature Status information</param>
        /// <returns>true if insert success, false if fail</returns>
        bool InsertFeatureStatus(IDName status);
        /// <summary>
        /// Update a Feature Status value into database.
        /// </summary>
        /// <param name="status">IDName which has updated information</param>
        /// <returns>true if update success, false if fail</returns>
        bool UpdateFeatureStatus(IDName status);
        /// <summary>
        /// Delete a Feature Status value from database.
        /// </summary>
        /// <param name="ID">status ID will be deleted</param>
        /// <returns>true if delete success, false if fail</returns>
        bool DeleteFeatureStatus(long ID);

        /// <summary>
        /// Insert a Task Status value into database.
        /// </summary>
        /// <param name="status">IDName which has Task Status information</param>
        /// <returns>true if insert success, false if fail</returns>
        bool InsertTaskStatus(IDName status);
        /// <summary>
        /// Update a Task Status value into database.
        /// </summary>
        /// <param name="status">IDName which has updated information</param>
        /// <returns>true if update success, false if fail</returns>
        bool UpdateTaskStatus(IDName status);
        /// <summary>
        /// Delete a Task Status value from database.
        /// </summary>
        /// <param name="ID">status ID will be deleted</param>
        /// <returns>true if delete success, false if fail</returns>
        bool DeleteTaskStatus(long ID);

        /// <summary>
        /// Insert a Priority value into database.
        /// </summary>
        /// <param name="priority">IDName which has Priority information</param>
        /// <returns>true if insert success, false if fail</returns>
        bool InsertPriority(IDName priority);
        /// <summary>
        /// Update a Priority value into database.
        /// </summary>
        /// <param name="priority">IDName which has updated information</param>
        /// <returns>true if update success, false if fail</returns>
        bool UpdatePriority(IDName priority);
        /// <summary>
        /// Delete a Priority value from database.
        /// </summary>
        /// <param name="ID">priority ID will be deleted</param>
        /// <returns>true if delete success, false if fail</returns>
        bool DeletePriority(long ID);

        /// <summary>
        /// Insert a Severity value into database.
        /// </summary>
        /// <param name="Severity">IDName which has Severity information</param>
        /// <returns>true if insert success, false if fail</returns>
        bool InsertSeverity(IDName Severity);
        /// <summary>
        /// Update a Severity value into database.
        /// </summary>
        /// <param name="Severity">IDName which has updated information</param>
        /// <returns>true if update success, false if fail</returns>
        bool UpdateSeverity(IDName Severity);
        /// <summary>
        /// Delete a Severity value from database.
        /// </summary>
        /// <param name="ID">Severity ID will be deleted</param>
        /// <returns>true if delete success, false if fail</returns>
        bool DeleteSeverity(long ID);


        /// <summary>
        /// Insert a Reproduced value into database.
        /// </summary>
        /// <param name="Reproduced">IDName which has Reproduced information</param>
        /// <returns>true if insert success, false if fail</returns>
        bool InsertReproduced(IDName Reproduced);
        /// <summary>
        /// Update a Reproduced value into database.
        /// </summary>
        /// <param name="Reproduced">IDName which has updated information</param>
        /// <returns>true if update success, false if fail</returns>
        bool UpdateReproduced(IDName Reproduced);
        /// <summary>
        /// Delete a Reproduced value from database.
        /// </summary>
        /// <param name="ID">Reproduced ID will be deleted</param>
        /// <returns>true if delete success, false if fail</returns>
        bool DeleteReproduced(long ID);

        /// <summary>
        /// Set workflow
        /// </summary>
        /// <param name="list">在哪个模块(bug/feature/task)下设置workflow</param>
        /// <param name="StartID">起始状态ID</param>
        /// <param name="IDs">可继续转入的状态ID数组</param>
        /// <returns></returns>
        bool SetWorkflow(EnumListType list, long StartID, long[,] IDs);

        /// <summary>
        /// Get all Workflows information associated with a status (status is only [StatusID] in
        ///     workflow table, but has [StatusName] information in status type table). This method
        ///     is different with GetAllWorkflows
        /// </summary>
        /// <param name="list">Bug, Feature or Task</param>
        /// <param name="StatusID">the status which want to get own outer workflows</param>
        /// <returns></returns>
        IDNames GetWorkflow(EnumListType list, long StatusID);

        #endregion
        #region 项目版本和分类
        // project
        bool InsertProject( Project prj );
        bool UpdateProject( Project prj );
        bool DeleteProject( long PrjID );
        //versions
        bool InsertVersion( long PrjID, MiveRa.BLL.Version ver );
        bool UpdateVersion( MiveRa.BLL.Version ver );
        bool DeleteVersion( long VerID );
        //categories
        bool InsertCategory( long PrjID, Category cat );
        bool InsertCategories( long PrjID, Categories cats );
        bool UpdateCategory( Category cat );
        bool DeleteCategory( long CatID );
        Category GetCategory(long CatID);
        //reads
        Projects GetAllProjets();
        /// <summary>
        /// Get all versions in the project ordered by id ascendant, there is always at least one version.
        /// </summary>
        /// <param name="lPrjID"></param>
        /// <returns></returns>
        Versions GetProjectVersions( long lPrjID );
        /// <summary>
        /// Get all categories of a project.
        /// If there is no category, empty categories collection is returned.
        /// </summary>
        /// <param name="lPrjID"></param>
        /// <returns></returns>
        Categories GetProjectCategories( long lPrjID );
        Project GetProjectInfo( long ID );
        MiveRa.BLL.Version GetVersionInfo( long ID ) ;
        // user rights
        /// <summary>
        /// PrjID: the project id.
        /// UserIDs: ids of the users selected by admin, stored into the user project role(UPR) table.
        /// CatIDs: ids of the categories selected by admin, stored into the user project role(UPR) table;
        ///     the admin assigns the users to these categories.
        /// </summary>
        void AssignCategoryToUser( long PrjID, long[] UserIDs, long[] CatIDs );
        Categories GetUserCategories( long UserID, long PrjID );
        IDNames GetUsersAssignedToCategory( long CatID );
		/// <summary>
		/// Reports whether the project has any category assignment at all.
		/// </summary>
		bool GetIfAnyCategoryAssignedToProject( long PrjID );
        /// <summary>
        /// For the input users, returns parallel arrays with a user ID and a category ID at the
        /// same index.
        /// </summary>
        void GetUserAssignedCategories( long[] inUserIDs, long PrjID, out long[] UserIDs, out long[] CatIDs );
        #endregion
        #region 用户权限设置

        # region 用户
        bool InsertUser( User user );
        User GetUserInfo( long UserID );
        /// <summary>
        /// Returns the stored password bytes for comparison, not the password text.
        /// </summary>
        byte[] GetUserPassword( string strLogin );
        /// <summary>
        /// Reports whether a login name is already taken.
        /// </summary>
        bool CheckLoginName( string strLoginName );
        bool UpdateUser( User user );
        bool UpdatePassword( long UserID, string strPwd );
        bool DeleteUser( long UserID );
        # endregion
        # region 角色
        bool InsertRole( Role role );
        bool UpdateRole( Role role );
        bool DeleteRole( long RoleID );
        # endregion
        /// <summary>
        /// PrjID and RoleID are parallel: the role at each index applies to the project at the same
        /// index.
        /// </summary>
        bool AssignUserToProjects( long UserID, long[] PrjID, long[] RoleID );
        /// <summary>
        /// UserID and RoleID are parallel arrays in the same way.
        /// </summary>
        bool AssignProjectToUsers( long PrjID, long[] UserID, long[] RoleID );
        Projects GetUserRolesAndProjects(long UserID);
        Users GetAllUsers();
        IDNames GetAllUsersAsIDName();
        Roles GetAllRoles();
        Projects GetUserProjects( long UserID );
        IDNames GetNotAssignedProjects( long UserID );
        IDNames GetNotAssignedUsers( long PrjID );
        IDNames GetAssignedProjects( long UserID );
        IDNames GetAssignedUsers( long PrjID );
        /// <summary>
        /// Get role info that a user is in a project.
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="PrjID"></param>
        /// <returns></returns>
        IDName GetUserProjectRole( long UserID, long PrjID );
        Roles GetUserRoles( long UserID );
        Users GetUsersOfRole(long RoleID);
        Right GetRoleRight(long RoleID);
        bool UpdateRoleRight(Right right);
        #endregion
        #region 列表数据
        // visible columns 
        GridColumns GetUserVisibleBugColumns( long UserID );
        GridColumns GetUserVisibleFeatureColumns( long UserID );
        GridColumns GetUserVisibleTaskColumns( long UserID );
        IDNames GetUserInvisibleBugColumns(long UserID);
        IDNames GetUserInvisibleFeatureColumns(long UserID);
        IDNames GetUserInvisibleTaskColumns(long UserID);
        /// <summary>
        /// Saves the visible columns with their width, wrap and alignment.
        /// </summary>
        bool InsertUserVisibleBugColumns( long UserID, SVisibleColumn[] Cols );
        bool InsertUserVisibleFeatureColumns( long UserID, SVisibleColumn[] Cols );
        bool InsertUserVisibleTaskColumns( long UserID, SVisibleColumn[] Cols );
        IDNames GetUsersInProject( long nPrjID );
        #endregion

        #region bug/task operations
        bool InsertBug( Bug bug );
        bool UpdateBug( Bug bug );
        bool DeleteBug( long BugID );
        /// <summary>
        /// Deletes every item whose ID is in the IDNames.
        /// </summary>
        bool DeleteBugs( IDNames ids );

        bool InsertFeature( Feature feature );
        bool UpdateFeature( Feature feature );
        bool DeleteFeature( long FeatureID );
        bool DeleteFeatures( IDNames ids );

        bool InsertTask( Task task );
        bool UpdateTask( Task task );
        bool DeleteTask( long TaskID );
        bool DeleteTasks( IDNames ids );

        /// <summary>
        /// Pages are chosen by number and size; conditionsSet is the filter built by
        /// Conditions.GetSql.
        /// </summary>
        BugList GetBugList( int nPageNum, int nPageSize, SortColumn sortBy, ConditionsSet conditionsSet );
        /// <summary>
        /// Counts with the same filter as the list, so the two agree for paging.
        /// </summary>
        int GetBugCount(ConditionsSet conditionsSet);
        Bug GetBugDetail( long nBugID );

        FeatureList GetFeatureList( int nPageNum, int nPageSize, SortColumn sortBy, ConditionsSet conditionsSet );
        int GetFeatureCount(ConditionsSet conditionsSet);
        Feature GetFeatureDetail(long nFeature);

        TaskList GetTaskList(int nPageNum, int nPageSize, SortColumn sortBy, ConditionsSet conditionsSet);
        int GetTaskCount(ConditionsSet conditionsSet);
        Task GetTaskDetail(long nTaskID);
        #endregion

        #region attachment operations
        /// <summary>
        /// Attachment content is fetched separately from the attachment list.
        /// </summary>
        byte[] GetAttachmentData( long ID );

        Attachments GetBugAttachments( long nBugID );
        bool InsertBugAttachment( long BugID, Attachment data );
        bool DeleteBugAttachment( long AttachID );

        Attachments GetFeatureAttachments( long nFeatureID );
        bool InsertFeatureAttachment( long FeatureID, Attachment data );
        bool DeleteFeatureAttachment( long AttachID );

        Attachments GetTaskAttachments( long nTaskID );
        bool InsertTaskAttachment( long TaskID, Attachment data );
        bool DeleteTaskAttachment( long AttachID );
        #endregion

        #region Assignment operations
        /// <summary>
        /// Sets which users the bug is assigned to.
        /// </summary>
        bool AssignBugToUser( long BugID, long[] UserIDs );
        IDNames GetBugAssignedToUsers(long BugID);

        bool AssignFeatureToUser(long FeatureID, long[] UserIDs);
        IDNames GetFeatureAssignedToUsers(long FeatureID);

        /// <summary>
        /// Sets which users the task is assigned to.
        /// </summary>
        bool AssignTaskToUser(long TaskID, long[] UserIDs);
        IDNames GetTaskAssignedToUsers(long TaskID);
        #endregion
        #region For bug meta data, Table: DD_BugTable, DD_BugGroup,DD_PickListValue
        /// <summary>
        /// Insert a bug meta data(such as New Text Data Column) to the end of meta data list.
        /// </summary>
        /// <param name="meta">MetaData need to add</param>
        /// <param name="GroupId">Add MetaData to group</param>
        /// <returns>true if success, false if fail</returns>
        bool InsertMetaData(MetaData meta, long GroupId);
        /// <summary>
        /// Insert a bug meta data(such as New Text Data Column) to database with custom place to show.
        /// </summary>
        /// <param name="meta">MetaData need to add</param>
        /// <param name="GroupId">Add MetaData to group</param>
        /// <param name="DisplayOrder">Special position for column list</param>
        /// <returns>true if success, false if fail</returns>
        bool InsertMetaData(MetaData meta, long GroupId, int DisplayOrder);
        /// <summary>
        /// Update bug meta data(such as a Column information) to database.
        /// </summary>
        /// <param name="meta">MetaData need to Update</param>
        /// <param name="GroupId">Update MetaData, and move them to this group</param>
        /// <returns>true if success, false if fail</returns>
        bool UpdateMetaData(MetaData meta, long GroupId);
        /// <summary>
        /// delete bug meta data(such as a Column information) to database.
        /// </summary>
        /// <param name="meta">MetaData need to Delete(object ID and FieldType)</param>
        /// <returns>true if success, false if fail</returns>
		bool DeleteMetaData(MetaData meta);
		MetaData GetMetaData( long MetaId );
        /// <summary>
        /// Swap display order of tow metadata
        /// </summary>
        /// <param name="id1">DD_BugTable.ID</param>
        /// <param name="id2">DD_BugTable.ID</param>
		void SwapMetaDataDisplayOrder( long id1, long id2 );

        /// <summary>
        /// Insert a new pick list item into database.
        /// </summary>
        /// <param name="MetaID">pick list column ID which pick list item belong to</param>
        /// <param name="strValue">item value need to be inserted</param>
        /// <returns>true if success, false if fail</returns>
        bool InsertPickListValue(long MetaID, string strValue, bool isDefault);
        /// <summary>
        /// Update a puck list item in database.
        /// </summary>
        /// <param name="ListValueId">pick list item ID which will be updated</param>
        /// <param name="strValue">item value new value</param>
        /// <param name="isDefault">whether the item is a default value of a pick list</param>
        /// <returns>true if success, false ify fail</returns>
        bool UpdatePickListValue(long MetaDataId, long ListValueId, string strValue, bool isDefault );
        /// <summary>
        /// Swap display order of tow list items
        /// </summary>
        /// <param name="id1">DD_PickListValue.ID</param>
        /// <param name="id2">DD_PickListValue.ID</param>
        void SwapPickListValueDisplayOrder(long id1, long id2);
        /// <summary>
        /// Delete a pick list item in database.(do not allow delete from config in client side)
        /// </summary>
        /// <param name="ID">item which will be deleted</param>
        /// <returns>true if success, false ify fail</returns>
        bool DeletePickListValue(long ID);

        bool InsertMetaDataGroup(MetaDataGroup g, EnumListType ListType);
        bool UpdateMetaDataGroup(MetaDataGroup g);

		MetaDataGroups GetMetaDataGroups( EnumListType ListType );
        IDNames GetMetaDataPickListValues(long MetaID);
		/// <summary>
		/// Loads fields and groups in one call, so the two stay consistent.
		/// </summary>
		Pair<MetaDatas, MetaDataGroups> GetMetaDatasFromDB( EnumListType ListType );
		/// <summary>
		/// The built-in fields for each list type.
		/// </summary>
		MetaDatas GetSystemBugMetaDatas();
		MetaDatas GetSystemFeatureMetaDatas();
		MetaDatas GetSystemTaskMetaDatas();
        #endregion
        #region Bug Filter
        /// <summary>
        /// Filters are saved per list type and owned by the user who created them.
        /// </summary>
        bool InsertBugFilter( Filter filter, long CreatedByUserID );
        bool InsertFeatureFilter( Filter filter, long CreatedByUserID );
        bool InsertTaskFilter( Filter filter, long CreatedByUserID );
        bool UpdateFilter( Filter filter );
        bool DeleteFilter( long FilterID );
        /// <summary>
        /// Removes only the conditions and keeps the filter itself.
        /// </summary>
        bool DeleteFilterConditions( long FilterID );
        Filters GetUserBugFilters( long UserID );
        Filters GetUserFeatureFilters( long UserID );
        Filters GetUserTaskFilters( long UserID );
        /// <summary>
        /// Returns the ID of the user's default filter for the list type.
        /// </summary>
        long GetDefaultUserBugFilterID( long UserID );
        long GetDefaultUserFeatureFilterID( long UserID );
        long GetDefaultUserTaskFilterID( long UserID );
        /// <summary>
        /// Conditions are loaded in their saved form; see Condition.GetDatabaseStoreStringValue.
        /// </summary>
        Conditions GetFilterConditions( long FilterID );
        Filter GetFilterDetail( long FilterID );
        IDName GetFilterCreatedBy( long FilterID );
        #endregion Bug Filter
        #region UserOption
        bool SetUserOption( long UserID, UserOption uo );
        UserOption GetUserOption( long UserID );
        #endregion UserOption

        #region Exception
        /// <summary>
        /// Records an exception in the database.
        /// </summary>
        bool SaveExceptions( Exception exp );
        Exceptions GetExceptions( long nExpID );
        Exceptions GetAllExceptions(  );
        #endregion
        /// <summary>
        /// When off, rights checks are skipped.
        /// </summary>
        bool RightsEnabled{get;set;}
		/// <summary>
		/// Adds a column that is visible by default for every user of the list type.
		/// </summary>
		void AddDefaultVisibleColumn( string strFieldName, int nWidth, bool bWrap, EnumAlign align, EnumListType listType );

        /// <summary>
        /// Reserved IDs meaning "all projects", "all versions", "unknown user" and "unknown
        /// category".
        /// </summary>
        long AllProjectId { get; }
        long AllVersionId { get; }
        long UnknownUserId { get; }
        long UnknownCatId { get; }

    }
    #endregion
}
