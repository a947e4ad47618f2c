/*
 * Implements the data access layer over an IDatabase connection: most methods build an IDbCommand,
 * bind parameters through the _db helpers, execute it, and map reader columns onto business
 * objects by position or by name. Most commands are stored procedure calls, and some are text SQL.
 * Multi-step writes begin a transaction on the shared connection, attach it to each command, and
 * roll back before rethrowing on failure. Bug, feature and task records are read and written
 * through SQL that the QueryBuilder generates from field metadata. That metadata is loaded once
 * per list type into static caches shared by every instance, and it must be loaded, through
 * GetMetaDataGroups, the GetSystem*MetaDatas methods or the Set*MetaData methods, before the
 * record, list, count or filter-condition methods run.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Collections;
using MiveRa.BLL;
using MiveRa.Utils;
using MiveRa.UI;
using Pair = MiveRa.Utils.Pair<MiveRa.BLL.MetaDatas, MiveRa.BLL.MetaDataGroups>;
using Version = MiveRa.BLL.Version;
using System.Text;

namespace MiveRa.DAL
{
	/// <summary>
	/// Frequent dabase operations
	/// </summary>
	public class SqlDataAccess : IDataAccess
	{
        /// <summary>
        /// Cached metadata of the bug list: First holds the field definitions and Second the
        /// groups. Being static, one load serves every instance; it is filled lazily, only while
        /// still null, and this class never resets it.
        /// </summary>
        static Pair s_BugMetaDataGroup = null;
        /// <summary>
        /// Feature-list counterpart of the bug cache, filled the same way, only while null.
        /// </summary>
        static Pair s_FeatureMetaDataGroup = null;
        /// <summary>
        /// Task-list counterpart of the bug cache, filled the same way, only while null.
        /// </summary>
        static Pair s_TaskMetaDataGroup = null;
        /// <summary>
        /// Shared default builder. GetCount and InsertCondition use it directly rather than the
        /// overridable QueryBuilder property.
        /// </summary>
        private static BLL.Query.SqlQueryBuilder s_queryBuilder = new BLL.Query.SqlQueryBuilder();

        /// <summary>
        /// The dialect of the generated record queries: lists, counts, details, inserts, updates.
        /// </summary>
        protected virtual BLL.Query.IQueryBuilder QueryBuilder
        {
            // Returns the one static builder; a subclass can override the property to supply
            // another dialect for the record queries.
            get { return s_queryBuilder; }
        }

		/// <summary>
		/// Connection wrapper from which every command is created; assigned once by the
		/// constructor.
		/// </summary>
		protected IDatabase _db;

        /// <summary>
        /// Always throws: wraps the SqlException in a DALException with a generic message and keeps
        /// the original as the inner exception.
        /// </summary>
        protected void ReportException(SqlException e)
		{
            throw new DALException("Database cannot finish the request due to some error.", e);         
        }

		/// <summary>
		/// Always rethrows. The catch blocks in this class declare their variable as Exception, so
		/// overload resolution binds those calls here at compile time, and callers receive the
		/// original exception type.
		/// </summary>
		protected void ReportException(Exception e)
		{
			throw e;
		}

		/// <summary>
		/// Fills a User from the current row by position: 0 id, 1 login, 2 user name, 3
		/// description, 4 email, 5 telephone and 7 active; column 6 is not read. GetUserInfo,
		/// GetAllUsers and GetUsersOfRole share it, so their procedures must return the columns in
		/// this order.
		/// </summary>
		protected void ReadUser(User user, IDataReader dr)
		{
			user.ID = _db.GetInt64(dr, 0);
			user.LoginName = dr.GetString(1);
			user.UserName = dr.GetString(2);
			user.Description = dr.GetString(3);
			user.Email = dr.GetString(4);
			user.Telephone = dr.GetString(5);
            user.Active = dr.GetBoolean(7);
		}

		/// <summary>
		/// Runs a parameterless procedure and collects column 0 as the id and column 1 as the name
		/// of every row; an empty result gives an empty collection, not null.
		/// </summary>
		protected IDNames GetIDNames(string strSpName)
		{
			IDNames ids = new IDNames();
			try
			{
				IDbCommand cmd = _db.CreateSpCommand(strSpName);
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					IDName id = new IDName();
					id.ID = _db.GetInt64(dr, 0);
					id.Name = dr.GetString(1);
					ids.Add(id);
				}
				// Closing the reader frees the connection for the next command; this step runs
				// only when reading succeeds.
				dr.Close();
			}
			catch(Exception e)
			{
				ReportException(e);
			}
			return ids;
		}

		protected IDNames GetIDNames(string strSpName, string strIDParamName, long ID)
		{
			IDNames ids = new IDNames();
			try
			{
				IDbCommand cmd = _db.CreateSpCommand(strSpName);
				_db.AddInt64Param(cmd, strIDParamName, ID);
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					IDName id = new IDName();
					id.ID = _db.GetInt64(dr, 0);
					id.Name = dr.GetString(1);
					ids.Add(id);
				}
				dr.Close();
			}
			catch(Exception e)
			{
				ReportException(e);
			}
			return ids;
		}

		/// <summary>
		/// Adds the output parameter through which an insert procedure returns the new id.
		/// </summary>
		protected virtual void AddIdentityParam(IDbCommand cmd, string strParamName)
		{
			_db.AddInt64OutParam(cmd, strParamName);
		}

		/// <summary>
		/// The new id of the insert the command has just run.
		/// </summary>
		protected virtual long ReadIdentityParam(IDbCommand cmd, string strParamName)
		{
			// Output parameters are filled only after the command executes, so this must follow
			// ExecuteNonQuery; Convert accepts whichever numeric type the provider returns.
			return Convert.ToInt64(((IDataParameter)cmd.Parameters[strParamName]).Value);
		}

		protected bool InsertIDName(string strSpName, IDName id)
		{
			int ret = 0;
			try
			{
                IDbCommand cmd = _db.CreateSpCommand(strSpName);
				AddIdentityParam(cmd, "@ID");
				_db.AddStringParam(cmd, "@Name", id.Name, 128);
				ret = cmd.ExecuteNonQuery();
				// Read before returning so the caller's object carries its new id at once.
				id.ID = ReadIdentityParam(cmd, "@ID");
                
			}
			catch (Exception e)
			{
				ReportException(e);
			}

			return ret > 0;
		}

		/// <summary>
		/// Renames an existing lookup row by id, with the name again sized to 128; true when at
		/// least one row was affected.
		/// </summary>
		protected bool UpdateIDName(string strSpName, IDName id)
		{
			int ret = 0;
			try
			{
				IDbCommand cmd = _db.CreateSpCommand(strSpName);
				_db.AddInt64Param(cmd, "@ID", id.ID);
				_db.AddStringParam(cmd, "@Name", id.Name, 128);

				ret = cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

        private bool DeleteRecord(string strSpName, string strParamName, long ParamValue)
        {
            int ret = 0;
            try
            {
                IDbCommand cmd = _db.CreateSpCommand(strSpName);
                _db.AddInt64Param(cmd, strParamName, ParamValue);

                ret = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
            }
            catch(Exception e)
            {
                ReportException(e);
            }
            return ret > 0;
        }

		/// <summary>
		/// The wrapper is kept for the object's whole life; every method here uses its connection.
		/// </summary>
		public SqlDataAccess(IDatabase db)
		{
			_db = db;
		}

        public IDatabase Database
        {
            get { return _db; }
        }

		/// <summary>
		/// Disconnect with the database server.
		/// </summary>
		public bool Disconnect()
		{
			// Any failure while disconnecting is swallowed and reported only as false, unlike most
			// methods here, which throw.
			try
			{
				_db.Disconnect();	
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
        
        /// <summary>
		/// Gets the bug status list.
		/// </summary>
		/// <returns>the bug status list</returns>
		public IDNames GetBugStatus()
		{
            // Each lookup list is a thin call to GetIDNames with its own procedure name, returning
            // id and name pairs.
            return GetIDNames("spGetBugStatusList");
		}

		public IDNames GetFeatureStatus()
		{
            return GetIDNames("spGetFeatureStatusList");
		}

		public IDNames GetTaskStatus()
		{
			return GetIDNames("spGetTaskStatusList");
		}

		public IDNames GetPriority()
		{
			return GetIDNames("spGetPriorityList");
		}

		public IDNames GetSeverity()
		{
			return GetIDNames("spGetSeverityList");
		}

		public IDNames GetReproduced()
		{
			return GetIDNames("spGetReproducedList");
		}

        public bool InsertBugStatus(IDName status)
        {
            // Insert, update and delete of lookup values all delegate to the generic IDName
            // helpers; only the procedure name differs per list.
            return InsertIDName("spInsBugStatus", status);
        }

        public bool UpdateBugStatus(IDName status)
        {
            return UpdateIDName("spUpdBugStatus", status);
        }

        public bool DeleteBugStatus(long ID)
        {
            return DeleteRecord("spDelBugStatus", "@ID", ID);
        }

        public bool InsertFeatureStatus(IDName status)
        {
            return InsertIDName("spInsFeatureStatus", status);
        }

        public bool UpdateFeatureStatus(IDName status)
        {
            return UpdateIDName("spUpdFeatureStatus", status);
        }

        public bool DeleteFeatureStatus(long ID)
        {
            return DeleteRecord("spDelFeatureStatus", "@ID", ID);
        }

        public bool InsertTaskStatus(IDName status)
        {
            return InsertIDName("spInsTaskStatus", status);
        }

        public bool UpdateTaskStatus(IDName status)
        {
            return UpdateIDName("spUpdTaskStatus", status);
        }

        public bool DeleteTaskStatus(long ID)
        {
            return DeleteRecord("spDelTaskStatus", "@ID", ID);
        }

        public bool InsertPriority(IDName priority)
        {
            return InsertIDName("spInsPriority", priority);
        }

        public bool UpdatePriority(IDName priority)
        {
            return UpdateIDName("spUpdPriority", priority);
        }

        public bool DeletePriority(long ID)
        {
            return DeleteRecord("spDelPriority", "@ID", ID);
        }

        public bool InsertSeverity(IDName Severity)
        {
            return InsertIDName("spInsSeverity", Severity);
        }

        public bool UpdateSeverity(IDName Severity)
        {
            return UpdateIDName("spUpdSeverity", Severity);
        }

        public bool DeleteSeverity(long ID)
        {
            return DeleteRecord("spDelSeverity", "@ID", ID);
        }

        public bool InsertReproduced(IDName Reproduced)
        {
            return InsertIDName("spInsReproduced", Reproduced);
        }

        public bool UpdateReproduced(IDName Reproduced)
        {
            return UpdateIDName("spUpdReproduced", Reproduced);
        }

        public bool DeleteReproduced(long ID)
        {
            return DeleteRecord("spDelReproduced", "@ID", ID);
        }
        
        /// <summary>
        /// Replaces a list's whole status workflow in one transaction. The delete procedure clears
        /// it, one row from 0 to StartID marks the starting status, and each non-zero cell of IDs
        /// adds a transition. Row i of IDs holds a from-status in column 0 and to-statuses in
        /// columns 1 onward.
        /// </summary>
        private bool SetWorkflow(string strDelSpName, string strSpName, long StartID, long[,] IDs)
        {
			// A zero StartID is rejected before the database is touched, because 0 is used below
			// as the from-status of the starting row.
			if(StartID == 0)
			{
                throw new Exception("Invalid Start ID, must be larger than 0");
			}

			// An empty array returns false and leaves the stored workflow as it was.
			if (IDs.Length == 0)
			{
				return false;
			}

			int ret = 0;
            IDbTransaction trans = null;
			try
			{
                trans = _db.Connection.BeginTransaction();
                IDbCommand cmd = _db.CreateSpCommand(strDelSpName);
                // With SqlClient, a command on a connection that has a pending local transaction
                // is rejected unless its Transaction is set, so every command in these
                // transactional methods gets one.
                cmd.Transaction = trans;
                // The delete procedure runs without parameters, so it clears the workflow of this
                // whole list.
                ret = cmd.ExecuteNonQuery();

                // insert the initial workflow
                cmd.CommandText = strSpName;
				// The same command is reused for the inserts: changing CommandText keeps the
				// stored procedure type and the transaction, and the two parameters are added
				// once, with only their values changing afterwards.
				_db.AddInt64Param(cmd, "@FromStatusID", 0);
				_db.AddInt64Param(cmd, "@ToStatusID", StartID);
				ret += cmd.ExecuteNonQuery();

				// Example: IDs = {{1,2,3},{2,3,0}} inserts 1 to 2, 1 to 3 and 2 to 3, and the 0
				// cell is skipped. ret sums the rows of every statement, including the delete.
				for (int i = 0; i <= IDs.GetUpperBound(0); i++)
				{
					for (int j = 1; j <= IDs.GetUpperBound(1); j++)
					{
						if (IDs[i, j] != 0)
						{
							((IDataParameter)cmd.Parameters["@FromStatusID"]).Value = IDs[i, 0];
							((IDataParameter)cmd.Parameters["@ToStatusID"]).Value = IDs[i, j];
							ret += cmd.ExecuteNonQuery();
						}
					}
				}
                trans.Commit();
			}
			catch (Exception e)
			{
                if (trans != null)
                {
                    trans.Rollback();
                }
				ReportException(e);
			}

			return ret > 0;
        }

        public bool SetWorkflow(EnumListType list, long StartID, long[,] IDs)
		{
			// Unknown list types fall through to the bug procedures.
			switch (list)
			{
				case EnumListType.Feature:
					return SetWorkflow("spDelFeatureWorkflow", "spInsFeatureWorkflow", StartID, IDs);
				case EnumListType.Task:
					return SetWorkflow("spDelTaskWorkflow", "spInsTaskWorkflow", StartID, IDs);
				case EnumListType.Bug:
				default:
					return SetWorkflow("spDelBugWorkflow", "spInsBugWorkflow", StartID, IDs);
			}
		}

        /// <summary>
        /// Returns the statuses reachable from StatusID as stored by SetWorkflow; unknown list
        /// types use the bug procedure.
        /// </summary>
        public IDNames GetWorkflow(EnumListType list, long StatusID)
		{
			switch (list)
			{
				case EnumListType.Feature:
					return GetIDNames("spGetNextFeatureStatus", "@StatusID", StatusID);
				case EnumListType.Task:
					return GetIDNames("spGetNextTaskStatus", "@StatusID", StatusID);
				case EnumListType.Bug:
				default:
					return GetIDNames("spGetNextBugStatus", "@StatusID", StatusID);
			}
		}

		public bool InsertProject(Project prj)
		{
            int ret = 0;
            
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spInsProject");
				AddIdentityParam(cmd, "@PrjID");
				_db.AddStringParam(cmd, "@Name", prj.Name);
                // The description is bound with the large-text helper, while the name uses the
                // plain string helper.
                _db.AddBigStringParam(cmd, "@Desc", prj.Description);

				ret = cmd.ExecuteNonQuery();
                prj.ID = ReadIdentityParam(cmd, "@PrjID");
                cmd.Parameters.Clear();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

		/// <summary>
		/// Rewrites the name and description of the project identified by prj.ID.
		/// </summary>
		public bool UpdateProject(Project prj)
		{
            int ret = 0;
            
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spUpdProject");
                _db.AddInt64Param(cmd, "@PrjID", prj.ID);
				_db.AddStringParam(cmd, "@Name", prj.Name);
                _db.AddBigStringParam(cmd, "@Desc", prj.Description);

                ret = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

        /// <summary>
        /// Runs spDelProject with the id; true when the procedure reports affected rows.
        /// </summary>
        public bool DeleteProject(long PrjID)
		{
            int ret = 0;

			try
			{
                IDbCommand cmd = _db.CreateSpCommand("spDelProject");
				_db.AddInt64Param(cmd, "@PrjID", PrjID);

                ret = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

		/// <summary>
		/// The version is linked to PrjID, which is passed separately because the Version object
		/// carries no project id here.
		/// </summary>
		public bool InsertVersion(long PrjID, Version ver)
		{
            int ret = 0;

			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spInsVersion");
				AddIdentityParam(cmd, "@VerID");
				_db.AddStringParam(cmd, "@Name", ver.Name);
                _db.AddBigStringParam(cmd, "@Desc", ver.Description);
				_db.AddInt64Param(cmd, "@PrjID", PrjID);

                ret = cmd.ExecuteNonQuery();
				// The new version id comes from the @VerID output parameter once the insert has
				// run.
				ver.ID = ReadIdentityParam(cmd, "@VerID");
				cmd.Parameters.Clear();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

		/// <summary>
		/// Changes only name and description; the owning project stays as inserted.
		/// </summary>
		public bool UpdateVersion(Version ver)
		{
            int ret = 0;

			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spUpdVersion");
				_db.AddInt64Param(cmd, "@VerID", ver.ID);
				_db.AddStringParam(cmd, "@Name", ver.Name);
                _db.AddBigStringParam(cmd, "@Desc", ver.Description);

                ret = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

		public bool DeleteVersion(long VerID)
		{
			int ret = 0;

			try
			{
                IDbCommand cmd = _db.CreateSpCommand("spDelVersion");
				_db.AddInt64Param(cmd, "@VerID", VerID);

                ret = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;

		}

		/// <summary>
		/// Inserts a category record.
		/// </summary>
		/// <param name="cat">the category object to be inserted</param>
		/// <returns>true if succeeded, false failed</returns>
		public bool InsertCategory(long PrjID, Category cat)
		{
            int ret = 0;

			try
			{
                IDbCommand cmd = _db.CreateSpCommand("spInsCategory");
				AddIdentityParam(cmd, "@CatID");
				_db.AddStringParam(cmd, "@Name", cat.Name);
				_db.AddInt64Param(cmd, "@PrjID", PrjID);

				ret = cmd.ExecuteNonQuery();
				// The generated category id is written back into the caller's object.
				cat.ID = ReadIdentityParam(cmd, "@CatID");
				cmd.Parameters.Clear();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

		/// <summary>
		/// Replaces all categories of the project in one transaction: spDelAllCategories removes
		/// the existing ones, then each category is inserted through one reused command and
		/// receives its new id. The result reflects only the last insert, so an empty collection
		/// returns false while the deletion still commits.
		/// </summary>
		public bool InsertCategories(long PrjID, Categories cats)
		{
            int ret = 0;
            IDbTransaction trans = null;
			try
			{
                trans = _db.Connection.BeginTransaction();
                
                 IDbCommand cmd = _db.CreateSpCommand("spDelAllCategories");
                 _db.AddInt64Param(cmd, "@PrjID",  PrjID);     
                 cmd.Transaction = trans;
                 cmd.ExecuteNonQuery();
                 cmd.Parameters.Clear();

                 cmd = _db.CreateSpCommand("spInsCategory");
                 cmd.Transaction = trans;
                 AddIdentityParam(cmd, "@CatID");
                 // Placeholder value; the loop sets the real name before every execution.
                 _db.AddStringParam(cmd, "@Name", "");
                 _db.AddInt64Param(cmd, "@PrjID", PrjID);

				foreach (Category cat in cats)
				{
				    ((IDataParameter)cmd.Parameters["@Name"]).Value = cat.Name;
				    ret = cmd.ExecuteNonQuery();
				    cat.ID = ReadIdentityParam(cmd, "@CatID");
				}
                trans.Commit();
           }
			catch(Exception e)
			{
                if (trans != null)
                {
                    trans.Rollback();
                }
				ReportException(e);
                ret = 0;
			}
			return ret > 0;
		}

		public bool UpdateCategory(Category cat)
		{
            int ret = 0;

			try
			{
                IDbCommand cmd = _db.CreateSpCommand("spUpdCategory");
				_db.AddInt64Param(cmd, "@CatID", cat.ID);
                _db.AddStringParam(cmd, "@NewName", cat.Name);
                ret = cmd.ExecuteNonQuery();
                cmd.Parameters.Clear();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

		public bool DeleteCategory(long CatID)
		{
            int ret = 0;

			try
			{
                IDbCommand cmd = _db.CreateSpCommand("spDelCategory");
				_db.AddInt64Param(cmd, "@CatID", CatID);
                ret = cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

		/// <summary>
		/// Returns null when no row matches, unlike GetProjectInfo and GetVersionInfo, which return
		/// an empty object.
		/// </summary>
		public Category GetCategory(long CatID)
		{
            Category cat = null;
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spGetCategory");
				_db.AddInt64Param(cmd, "@CatID", CatID);
				IDataReader dr = cmd.ExecuteReader();
				if(dr.Read())
				{
					cat = new Category();
					cat.ID = _db.GetInt64(dr, 0);
					cat.Name = dr.GetString(1);
				}
				dr.Close();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return cat;
		}

		/// <summary>
		/// UserIDs[i] is paired with CatIDs[i]. The project's existing user-category assignments
		/// are removed and the new pairs inserted in one transaction; for example UserIDs {4,4}
		/// with CatIDs {1,2} assigns user 4 to categories 1 and 2.
		/// </summary>
		public void AssignCategoryToUser(long PrjID, long[] UserIDs, long[] CatIDs)
		{
			// Mismatched lengths throw before any database work begins.
			if (UserIDs.Length != CatIDs.Length)
			{
				throw new DALConException("User array's length is not the same as categories'");
			}

            IDbTransaction trans = null;
			try
			{
                trans = _db.Connection.BeginTransaction();
				IDbCommand cmd = _db.CreateSpCommand("spUnassignCategories");
                cmd.Transaction = trans;
				_db.AddInt64Param(cmd, "@PrjID",        PrjID);
				cmd.ExecuteNonQuery();
				cmd.Parameters.Clear();

                cmd = _db.CreateSpCommand("spAssignCategoryToUser");
                cmd.Transaction = trans;
				// Placeholder values, overwritten for each pair inside the loop.
				_db.AddInt64Param(cmd, "@UserID", 0);
				_db.AddInt64Param(cmd, "@CatID", 0);

				for(int i=0; i<UserIDs.Length; i++)
				{
					((IDataParameter)cmd.Parameters["@UserID"]).Value = UserIDs[i];
					((IDataParameter)cmd.Parameters["@CatID"]).Value = CatIDs[i];
					cmd.ExecuteNonQuery();
				}
                trans.Commit();
			}
			catch(Exception e)
			{
                if (trans != null)
                {
                    trans.Rollback();
                }
				ReportException(e);
			}
		}

        /// <summary>
		/// Get the categories assigned to user in the project.
		/// </summary>
		/// <param name="UserID">user's id</param>
		/// <returns>categories</returns>
		public Categories GetUserCategories(long UserID, long PrjID)
		{
            // Reads the categories assigned to the user within one project as id and name pairs,
            // and returns an empty collection when none are assigned.
            Categories cats = new Categories();
            
			try
			{
                IDbCommand cmd = _db.CreateSpCommand("spGetUserCategory");
				_db.AddInt64Param(cmd, "@UserID", UserID);
				_db.AddInt64Param(cmd, "@PrjID", PrjID);
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					Category cat = new Category();
					cat.ID = _db.GetInt64(dr, 0);
					cat.Name = dr.GetString(1);
					cats.Add(cat);
				}
				dr.Close();
			}
			catch (Exception e)
			{
				ReportException(e);
			}

			return cats;
		}

		public IDNames GetUsersAssignedToCategory(long CatID)
		{
			IDNames users = new IDNames();
			// A CatID of 0 returns an empty collection without a database call.
			if (CatID == 0)
			{
				return users;
			}

			try
			{
				users = GetIDNames("spGetUsersAssignedToCat", "@CatID", CatID);
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			
			return users;
		}

		/// <summary>
		/// Returns two parallel arrays holding the userCategory rows whose user is in inUserIDs and
		/// whose category belongs to PrjID; UserIDs[i] is paired with CatIDs[i]. Both outputs stay
		/// null until the query succeeds.
		/// </summary>
		public void GetUserAssignedCategories(long[] inUserIDs, long PrjID, out long[] UserIDs, out long[] CatIDs)
		{
			UserIDs = CatIDs = null;
			try
			{
				// uc.* is read by position, with column 0 as the user id and column 1 as the
				// category id, so this depends on the userCategory table's column order.
				string strSql = "select uc.* from userCategory uc inner join Category c on uc.CatID=C.ID where uc.userid in ({0}) and c.PrjID={1}";
				string userIDs = "";

				// Joins the ids with commas for the IN list; the input {3,7} produces 3,7.
				for(int i=0; i<inUserIDs.Length; i++)
				{
					if(i < inUserIDs.Length-1)
					{
						userIDs += inUserIDs[i].ToString() + ","; 
					}
					else
					{
						userIDs += inUserIDs[i].ToString();
					}
				}

				strSql = string.Format(strSql, userIDs, PrjID);

				ArrayList usersInDB = new ArrayList();
				ArrayList catInDB = new ArrayList();

				IDbCommand cmd = _db.CreateTxtCommand(strSql);
				// The text command is bound to the shared connection explicitly before it runs.
				cmd.Connection = _db.Connection;
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					long id = _db.GetInt64(dr, 0);
					long cat = _db.GetInt64(dr, 1);
					usersInDB.Add(id);
					catInDB.Add(cat);
				}
				dr.Close();

				// convert to array
				UserIDs = new long[usersInDB.Count];
				CatIDs = new long[catInDB.Count];
				for(int i=0; i<usersInDB.Count; i++)
				{
					UserIDs[i] = (long)usersInDB[i];
					CatIDs[i] = (long)catInDB[i];
				}
			}
			catch(Exception e)
			{
				ReportException(e);
			}
		}

		public bool GetIfAnyCategoryAssignedToProject(long PrjID)
		{
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spIfAnyCatAssignedToPrj");
				_db.AddInt64Param(cmd, "@PrjID", PrjID);

				// True only when the procedure's scalar is exactly 1; the cast requires the scalar
				// to be an int.
				return (int)cmd.ExecuteScalar() == 1;
			}
			catch (Exception e)
			{
				ReportException(e);
			}

			return false;
		}

		/// <summary>
		/// Gets all projects
		/// </summary>
		/// <returns>all projects</returns>
		public Projects GetAllProjets()
		{
			// Each row yields id, name and description, read by position from columns 0 to 2.
			Projects prjs = new Projects();
			try
			{
                IDbCommand cmd = _db.CreateSpCommand("spGetAllProjects");
				IDataReader dr = cmd.ExecuteReader();
				while(dr.Read())
				{
					Project prj = new Project();
					prj.ID = _db.GetInt64(dr, 0);
					prj.Name = dr.GetString(1);
                    prj.Description = dr.GetString(2);
					prjs.Add(prj);
				}
				dr.Close();
                cmd.Parameters.Clear();
			}
			catch(Exception e)
			{
				ReportException(e);
			}
			return prjs;
		}

		/// <summary>
		/// Gets versions assciated with the project
		/// </summary>
		/// <param name="lPrjID">project id</param>
		/// <returns>project's versions</returns>
		public Versions GetProjectVersions(long lPrjID)
		{
			// Versions of one project, read as id, name and description in that column order.
			Versions vers = new Versions();
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spGetProjectVersions");
				_db.AddInt64Param(cmd, "@PrjID", lPrjID);
				IDataReader dr = cmd.ExecuteReader();
				while(dr.Read())
				{
					Version ver = new Version();
					ver.ID = _db.GetInt64(dr, 0);
					ver.Name = dr.GetString(1);
                    ver.Description = dr.GetString(2);
					vers.Add(ver);
				}
				dr.Close();
			}
			catch(Exception e)
			{
				ReportException(e);
			}
			return vers;
		}

		/// <summary>
		/// Gets detailed info of the project
		/// </summary>
		/// <param name="ID">project id</param>
		/// <returns>project</returns>
		public Project GetProjectInfo(long ID)
		{
			// The Project is created up front, so an unknown id yields an empty project rather
			// than null.
			Project prj = new Project();
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spGetProjectDetail");
				_db.AddInt64Param(cmd, "@PrjID", ID);
				IDataReader dr = cmd.ExecuteReader();

				if(dr.Read())
				{
					prj.ID = _db.GetInt64(dr, 0);
						prj.Name = dr.GetString(1);
					prj.Description = dr.GetString(2);
				}
				dr.Close();
			}
			catch(Exception e)
			{
				ReportException(e);
			}
			return prj;
		}

		/// <summary>
		/// Gets detailed info of the version
		/// </summary>
		/// <param name="ID">version id</param>
		/// <returns>version</returns>
		public Version GetVersionInfo(long ID)
		{
			// Like GetProjectInfo, an unknown id gives an empty Version rather than null.
			Version ver = new Version();
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spGetVersionInfo");
				_db.AddInt64Param(cmd, "@VerID", ID);
				IDataReader dr = cmd.ExecuteReader();

				if(dr.Read())
				{
					ver.ID = _db.GetInt64(dr, 0);
					ver.Name = dr.GetString(1);
					ver.Description = dr.GetString(2);
				}
				dr.Close();
			}
			catch(Exception e)
			{
				ReportException(e);
			}
			return ver;
		}

		public Categories GetProjectCategories(long lPrjID)
		{
			// Categories of the project as id and name; empty when the project has none.
			Categories cats = new Categories();
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spGetProjectCategories");
				_db.AddInt64Param(cmd, "@PrjID", lPrjID);
				IDataReader dr = cmd.ExecuteReader();

				while (dr.Read())
				{
					Category cat = new Category();
					cat.ID = _db.GetInt64(dr, 0);
					cat.Name = dr.GetString(1);
					cats.Add(cat);
				}
				dr.Close();
			}
			catch (Exception e)
			{
				ReportException(e);
			}

			return cats;
		}

		/// <summary>
		/// Insert a new user
		/// </summary>
		/// <param name="user">a user object to be inserted to database</param>
		/// <returns></returns>
		public virtual bool InsertUser(User user)
		{
            int ret = 0;
            IDbTransaction trans = null;
			try
			{
                 trans = _db.Connection.BeginTransaction();
				
				// The password is encoded to bytes by PasswordEncoder and stored as a byte array,
				// never as the plain string.
				PasswordEncoder enc = new PasswordEncoder();
				byte[] password = enc.Encode(user.Password);
               
				IDbCommand cmd = _db.CreateSpCommand("spInsUser");
                cmd.Transaction = trans;
				AddIdentityParam(cmd, "@UserID");
				_db.AddStringParam(cmd, "@LoginName",  user.LoginName);
				_db.AddStringParam(cmd, "@UserName", user.UserName);
				_db.AddStringParam(cmd, "@Description",  user.Description);
				_db.AddStringParam(cmd, "@Email",        user.Email);
				_db.AddStringParam(cmd, "@Telephone",    user.Telephone);
				_db.AddByteArrayParam(cmd, "@Password",  password);
                _db.AddBoolParam(cmd, "@IsActive", user.Active);
		
				// Negative results are treated as validation codes: -1 for a duplicate login, -2
				// for an empty login and -3 for an empty user name. The BLLException raised here
				// is caught below, which rolls back and rethrows it.
				ret = cmd.ExecuteNonQuery();
				if (ret == -1)
				{
					throw new BLLException("Duplicate Login name");
				}
				else if (ret == -2)
				{
					throw new BLLException("Login name cannot be empty");
				}
				else if (ret == -3)
				{
					throw new BLLException("User name cannot be empty");
				}
                
				// The id is read only after the checks pass, just before the commit.
				user.ID = ReadIdentityParam(cmd, "@UserID");
				cmd.Parameters.Clear();
                trans.Commit();
			}
			catch (Exception e)
			{
                if (trans != null)
                {
                    trans.Rollback();
                }
				ReportException(e);
			}
			return ret > 0;
		}

		/// <summary>
		/// Update user's contact info to database 
		/// </summary>
		/// <param name="user">contact info to be updated</param>
		/// <returns>true success, false failed</returns>
		public virtual bool UpdateUser(User user)
		{
            int ret = 0;

			try
			{
				// Leaves the stored password untouched; UpdatePassword changes it separately. A -1
				// result is reported as a duplicate login name.
				IDbCommand cmd = _db.CreateSpCommand("spUpdUser");
				_db.AddInt64Param(cmd, "@UserID",         user.ID);
				_db.AddStringParam(cmd, "@LoginName",       user.LoginName);
				_db.AddStringParam(cmd, "@UserName",        user.UserName);
				_db.AddStringParam(cmd, "@Description",     user.Description);
				_db.AddStringParam(cmd, "@Email",           user.Email);
				_db.AddStringParam(cmd, "@Telephone",       user.Telephone);
                _db.AddBoolParam(cmd, "@IsActive", user.Active);

				ret = cmd.ExecuteNonQuery();
				if (ret == -1)
				{
					throw new BLLException("Duplicate Login name");
				}
                
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

		public bool UpdatePassword(long UserID, string strPwd)
		{
            int ret = 0;
            
			try
			{
                IDbCommand cmd = _db.CreateSpCommand("spUpdPassword");
                PasswordEncoder enc = new PasswordEncoder();
                // Uses the same encoder as InsertUser, so the stored bytes stay comparable with
                // what GetUserPassword returns.
                byte[] password = enc.Encode(strPwd);
                _db.AddInt64Param(cmd, "@UserID",         UserID);
				_db.AddByteArrayParam(cmd, "@Password", password);
	
				ret = cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

		/// <summary>
		/// Get single user's contact info
		/// </summary>
		/// <param name="UserID">TD of the user</param>
		/// <returns>user's data</returns>
		public User GetUserInfo(long UserID)
		{
			// Stays null when no user matches the id.
			User user = null;
			try
			{
                IDbCommand cmd = _db.CreateSpCommand("spGetUserInfo");
				_db.AddInt64Param(cmd, "@UserID", UserID);
				IDataReader dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					user = new User();
					ReadUser(user, dr);
				}
				dr.Close();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return user;
		}

		/// <summary>
		/// check if login name exists
		/// </summary>
		/// <param name="strLoginName">user login name</param>
		/// <returns>if user login name is exist or not</returns>
		public bool CheckLoginName(string strLoginName)
		{
			try
			{
                IDbCommand cmd = _db.CreateSpCommand("spCheckLoginName");
				_db.AddStringParam(cmd, "@LoginName", strLoginName);
				object ret = cmd.ExecuteScalar();
				// Returns true only when the procedure's scalar is 0; the cast requires the scalar
				// to be an int.
				return (int)ret == 0;
			}
			catch (Exception e)
			{
				ReportException(e);
			}

			return false;
		}

		/// <summary>
		/// Get user's stored password
		/// </summary>
		/// <param name="strLogin"></param>
		/// <returns></returns>
		public byte[] GetUserPassword(string strLogin)
		{
			byte[] password = new byte[16];
			try
			{
                IDbCommand cmd = _db.CreateSpCommand("spGetUserPwd");
				_db.AddStringParam(cmd, "@Login", strLogin);
				object result = cmd.ExecuteScalar();

                // ExecuteScalar gives null when no row matches, so an unknown login returns null;
                // otherwise the stored bytes replace the initial array.
                password = (byte[])result;
                return password;
 			}
			catch (Exception e)
			{
				ReportException(e);
			}

			return null;
		}
        
		/// <summary>
		/// Delete a user from the system
		/// </summary>
		/// <param name="userID">user ID</param>
		/// <returns></returns>
		public bool DeleteUser(long UserID)
		{
			int ret = 0;
			try
			{
				// Runs spDelUser with the id; true when the procedure reports affected rows.
				IDbCommand cmd = _db.CreateSpCommand("spDelUser");
				_db.AddInt64Param(cmd, "@UserID", UserID);

				ret = cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

		/// <summary>
		/// Insert a new role and set the new inserted role's ID
		/// </summary>
		/// <param name="role">the role object to be inserted</param>
		/// <returns>true or false</returns>
		public virtual bool InsertRole(Role role)
		{
			int ret = 0;
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spInsRole");
				AddIdentityParam(cmd, "@RoleID");
				_db.AddStringParam(cmd, "@Name", role.Name);

				ret = cmd.ExecuteNonQuery();
				// A -1 result is treated as a duplicate role name; the exception is rethrown from
				// the catch block, so no id is read.
				if (ret == -1)	// role name duplicated
				{
					throw new BLLException("Cannot add new role because role name " + role.Name + " already exists.");
				}
				role.ID = ReadIdentityParam(cmd, "@RoleID");
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

		/// <summary>
		/// Update role name
		/// </summary>
		/// <param name="role">new role</param>
		/// <returns>if update succeeded or failed</returns>
		public virtual bool UpdateRole(Role role)
		{
            int ret = 0;

			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spUpdRole");
				// This procedure takes @RID and @N, names specific to it.
				_db.AddInt64Param(cmd, "@RID", role.ID);
				_db.AddStringParam(cmd, "@N",  role.Name);

				ret = cmd.ExecuteNonQuery();
				// A -1 result is treated as a duplicate role name, as in InsertRole, but raised as
				// DALException.
				if (ret == -1)
				{
					throw new DALException("Cannot update role because Role Name " + role.Name + " already exists.");
				}
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

		public bool DeleteRole(long RoleID)
		{
			int ret = 0;
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spDelRole");
				_db.AddInt64Param(cmd, "@RoleID", RoleID);

				ret = cmd.ExecuteNonQuery();
            }
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

		/// <summary>
		/// Replaces all of the user's project-role links in one transaction: spDelUserRoleProject
		/// removes them, then PrjID[i] is linked with RoleID[i] for each index. Returns true
		/// whenever the transaction commits, whatever the affected row counts.
		/// </summary>
		public bool AssignUserToProjects(long UserID, long[] PrjID, long[] RoleID)
		{
			// Mismatched array lengths throw before the transaction starts.
			if (PrjID.Length != RoleID.Length)
			{
				throw new DALException("Cannot update user role project because the lengh of project array is not equal to role array.");
			}

            IDbTransaction trans = null;
			try
			{
                trans = _db.Connection.BeginTransaction();
				IDbCommand cmd = _db.CreateSpCommand("spDelUserRoleProject");
                cmd.Transaction = trans;
                _db.AddInt64Param(cmd, "@UserID", UserID);
                cmd.ExecuteNonQuery();	// don't check returned value

                cmd = _db.CreateSpCommand("spInsUserRoleProject");
                cmd.Transaction = trans;
                _db.AddInt64Param(cmd, "@UserID", UserID);
				_db.AddInt64Param(cmd, "@RoleID", 0);
				_db.AddInt64Param(cmd, "@PrjID", 0);
				for (int i=0; i<PrjID.Length; i++)
				{
					((IDataParameter)cmd.Parameters["@RoleID"]).Value = RoleID[i];
					((IDataParameter)cmd.Parameters["@PrjID"]).Value = PrjID[i];
					cmd.ExecuteNonQuery();	// don't check returned value
				}
                trans.Commit();
            }
			catch (Exception e)
			{
                if (trans != null)
                {
                    trans.Rollback();
                }
				ReportException(e);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Mirror of AssignUserToProjects seen from the project: the project's user links are
		/// removed, then UserID[i] is linked with role RoleID[i], all in one transaction.
		/// </summary>
		public bool AssignProjectToUsers(long PrjID, long[] UserID, long[] RoleID)
		{
			if (UserID.Length != RoleID.Length)
			{
				throw new DALException("Cannot assign users to this project because the lengh of user array is not equal to role array.");
			}
            IDbTransaction trans = null;
			try
			{
                trans = _db.Connection.BeginTransaction();

                IDbCommand cmd = _db.CreateSpCommand("spUnassignUsersForProject");
                cmd.Transaction = trans;
                _db.AddInt64Param(cmd, "@PrjID", PrjID);
                cmd.ExecuteNonQuery();	// don't check returned value

				cmd = _db.CreateSpCommand("spInsUserRoleProject");
                cmd.Transaction = trans;
				_db.AddInt64Param(cmd, "@UserID", 0);
				_db.AddInt64Param(cmd, "@RoleID", 0);
				// The project id is fixed for the whole loop; only user and role values change.
				_db.AddInt64Param(cmd, "@PrjID", PrjID);
				for (int i=0; i<UserID.Length; i++)
				{
					((IDataParameter)cmd.Parameters["@RoleID"]).Value = RoleID[i];
					((IDataParameter)cmd.Parameters["@UserID"]).Value = UserID[i];
					cmd.ExecuteNonQuery();	// don't check returned value
				}
                trans.Commit();
            }
			catch (Exception e)
			{
                if(trans != null)
                {
                    trans.Rollback();
                }
				ReportException(e);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Each row carries a role in columns 0 and 1 and a project in columns 2 to 4; the role is
		/// attached to its project before rights are loaded.
		/// </summary>
		public Projects GetUserRolesAndProjects(long UserID)
		{
			Projects prjs = new Projects();
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spGetUserRoleProject");
				_db.AddInt64Param(cmd, "@UID", UserID);
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					Role r = new Role();
					Project p = new Project();
					r.ID = _db.GetInt64(dr, 0);
					r.Name = dr.GetString(1);
					p.ID = _db.GetInt64(dr, 2);
					p.Name = dr.GetString(3);
					p.Description = dr.GetString(4);
					p.Role = r;
					prjs.Add(p);
				}
				// The reader is closed before GetRoleRight runs, because that method opens its own
				// reader on the same connection, and SqlClient allows only one open reader per
				// connection unless multiple active result sets are enabled.
				dr.Close();

				foreach (Project p in prjs)
				{
					// One rights query runs per project, so a role shared by several projects is
					// loaded once for each.
					p.Role.Right = GetRoleRight(p.Role.ID);
				}				
			}
			catch (Exception e)
			{
				prjs = new Projects();
				ReportException(e);
			}
			return prjs;
		}

		/// <summary>
		/// Returns all users' contact info
		/// </summary>
		/// <returns>users' contact info</returns>
		public Users GetAllUsers()
		{
			// Every user row goes through ReadUser, so the procedure must use its column layout.
			Users users = new Users();
			try
			{
                IDbCommand cmd = _db.CreateSpCommand("spGetAllUsers");
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					User user = new User();
					ReadUser(user, dr);
					users.Add(user);
				}
				dr.Close();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return users;
		}

		/// <summary>
		/// Returns all users' id and name
		/// </summary>
		/// <returns>users' ID and Name only</returns>
		public IDNames GetAllUsersAsIDName()
		{
			IDNames users = new IDNames();
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spGetAllUsersAsIDName");
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					IDName user = new IDName();
					user.ID = _db.GetInt64(dr, 0);
					user.Name = dr.GetString(1);
					users.Add(user);
				}
				dr.Close();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return users;
		}

		/// <summary>
		/// Returns a collection of all roles
		/// </summary>
		/// <returns>all roles</returns>
		public Roles GetAllRoles()
		{
			Roles roles = new Roles();
			try
			{
				// Roles as id and name pairs, read by position.
				IDbCommand cmd = _db.CreateSpCommand("spGetAllRoles");
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					Role role = new Role();
					role.ID = _db.GetInt64(dr, 0);
					role.Name = dr.GetString(1);
					roles.Add(role);
				}
				dr.Close();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return roles;
		}

		/// <summary>
		/// Returns user's projects
		/// </summary>
		/// <param name="UserID">user ID</param>
		/// <returns>all projects the user assigned to</returns>
		public Projects GetUserProjects(long UserID)
		{
			Projects prjs = new Projects();
			try
			{
				// Only id and name of each project are filled here; description and role stay
				// unset.
				IDbCommand cmd = _db.CreateSpCommand("spGetUserProjects");
				_db.AddInt64Param(cmd, "@UserID", UserID);
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					Project prj = new Project();
					prj.ID = _db.GetInt64(dr, 0);
					prj.Name = dr.GetString(1);
					prjs.Add(prj);
				}
				dr.Close();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return prjs;
		}

		/// <summary>
		/// Return a collection of IDName, these results are the projects which
		/// are not assigned to the user 
		/// </summary>
		/// <param name="UserID">user ID</param>
		/// <returns>Projects</returns>
		public IDNames GetNotAssignedProjects(long UserID)
		{
			IDNames prjs = new IDNames();
			try
			{
				// Projects the user is not linked to, as id and name pairs for selection lists.
				IDbCommand cmd = _db.CreateSpCommand("spGetNotAssignedProjects");
				_db.AddInt64Param(cmd, "@UserID", UserID);
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					IDName prj = new IDName();
					prj.ID = _db.GetInt64(dr, 0);
					prj.Name = dr.GetString(1);
					prjs.Add(prj);
				}
				dr.Close();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return prjs;
		}

		/// <summary>
		/// Return a collection of IDName, these results are the users which
		/// are not assigned to the project 
		/// </summary>
		/// <param name="PrjID">project ID</param>
		/// <returns>Users</returns>
		public IDNames GetNotAssignedUsers(long PrjID)
		{
			IDNames users = new IDNames();
			try
			{
				// Users not linked to the project, read the same way as the other IDName lists.
				IDbCommand cmd = _db.CreateSpCommand("spGetNotAssignedUsers");
				_db.AddInt64Param(cmd, "@PrjID", PrjID);
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					IDName user = new IDName();
					user.ID = _db.GetInt64(dr, 0);
					user.Name = dr.GetString(1);
					users.Add(user);
				}
				dr.Close();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return users;
		}

		/// <summary>
		/// Return a collection of IDName, these results are the projects which
		/// are assigned to the user 
		/// </summary>
		/// <param name="UserID">user ID</param>
		/// <returns>Projects</returns>
		public IDNames GetAssignedProjects(long UserID)
		{
			IDNames prjs = new IDNames();
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spGetAssignedProjects");
				_db.AddInt64Param(cmd, "@UserID", UserID);
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					IDName prj = new IDName();
					prj.ID = _db.GetInt64(dr, 0);
					prj.Name = dr.GetString(1);
					prjs.Add(prj);
				}
				dr.Close();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return prjs;
		}

		/// <summary>
		/// Return a collection of IDName, these results are the users which
		/// are assigned to the project 
		/// </summary>
		/// <param name="PrjID">project ID</param>
		/// <returns>Users</returns>
		public IDNames GetAssignedUsers(long PrjID)
		{
			IDNames users = new IDNames();
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spGetAssignedUsers");
				_db.AddInt64Param(cmd, "@PrjID", PrjID);
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					IDName user = new IDName();
					user.ID = _db.GetInt64(dr, 0);
					user.Name = dr.GetString(1);
					users.Add(user);
				}
				dr.Close();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return users;
		}

		/// <summary>
		/// Gets the role which a user assigned to the project
		/// </summary>
		/// <param name="UserID">the user</param>
		/// <param name="PrjID">the project</param>
		/// <returns>a role object</returns>
		public IDName GetUserProjectRole(long UserID, long PrjID)
		{
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spGetUserProjectRole");
				_db.AddInt64Param(cmd, "@UserID", UserID);
				_db.AddInt64Param(cmd, "@PrjID", PrjID);
				IDataReader dr = cmd.ExecuteReader();
				// When no row matches, the returned IDName keeps its default values rather than
				// being null.
				IDName role = new IDName();
				if (dr.Read())
				{
					role.ID = _db.GetInt64(dr, 0);
					role.Name = dr.GetString(1);
				}
				dr.Close();
				return role;
			}
			catch (Exception e)
			{
				ReportException(e);
			}

			return null;
		}

		/// <summary>
		/// Returns all roles which a user has
		/// </summary>
		/// <param name="UserID">user ID</param>
		/// <returns>Roles</returns>
		public Roles GetUserRoles(long UserID)
		{
			Roles roles = new Roles();
			try
			{
				// Every role the user holds, across all projects, as id and name.
				IDbCommand cmd = _db.CreateSpCommand("spGetUserRoles");
				_db.AddInt64Param(cmd, "@UserID", UserID);
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					Role role = new Role();
					role.ID = _db.GetInt64(dr, 0);
					role.Name = dr.GetString(1);
					roles.Add(role);
				}
				dr.Close();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return roles;
		}

		/// <summary>
		/// Returns users for a special role
		/// </summary>
		/// <param name="RoleID">role ID</param>
		/// <returns>all users assigned</returns>
		public Users GetUsersOfRole(long RoleID)
		{
			Users users = new Users();
			try
			{
				// Users holding the role, with full details through ReadUser.
				IDbCommand cmd = _db.CreateSpCommand("spGetUsersOfRole");
				_db.AddInt64Param(cmd, "@RoleID", RoleID);
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					User user = new User();
					ReadUser(user, dr);
					users.Add(user);
				}
				dr.Close();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return users;
		}

		/// <summary>
		/// Gets all meta data rights and global rights for this role
		/// </summary>
		/// <param name="RoleID">Role ID</param>
		/// <returns>a Right object </returns>
		public Right GetRoleRight(long RoleID)
		{
			// Builds a Right from one row per metadata right. Every row adds its metadata id, list
			// type and enabled flag, while the list-wide flags come from the first row only; with
			// no rows the Right keeps its defaults. There is no catch block, so errors reach the
			// caller as the provider raised them.
			Right r = new Right();
            IDbCommand cmd = _db.CreateSpCommand("spGetRoleRight");
            _db.AddInt64Param(cmd, "@RoleID", RoleID);
            IDataReader dr = cmd.ExecuteReader();
			bool isFirstRecord = true;

			while (dr.Read())
			{
				// Columns are located by name here, so their order in the result does not matter.
				r.RoleID = _db.GetInt64(dr, dr.GetOrdinal("RoleID"));
				long id = _db.GetInt64(dr, dr.GetOrdinal("MetaDataId"));
				bool en = dr.GetBoolean(dr.GetOrdinal("Enable"));
				// Convert.ToInt16 accepts whatever integer type the ListType column has before the
				// enum cast.
				EnumListType lt = (EnumListType)Convert.ToInt16(dr.GetValue(dr.GetOrdinal("ListType")));
				
				r.AddMetaDataRight(id, lt, en);

				if (isFirstRecord)
				{
					isFirstRecord = false;
					r.BugAdd = dr.GetBoolean(dr.GetOrdinal("bugAdd"));
					r.BugDelete = dr.GetBoolean(dr.GetOrdinal("bugDelete"));
					r.BugRead = dr.GetBoolean(dr.GetOrdinal("bugRead"));
					r.BugEditAttachment = dr.GetBoolean(dr.GetOrdinal("bugEditAttachment"));
					r.FeatureAdd = dr.GetBoolean(dr.GetOrdinal("featureAdd"));
					r.FeatureDelete = dr.GetBoolean(dr.GetOrdinal("featureDelete"));
					r.FeatureRead = dr.GetBoolean(dr.GetOrdinal("FeatureRead"));
					r.FeatureEditAttachment = dr.GetBoolean(dr.GetOrdinal("featureEditAttachment"));
					r.TaskAdd = dr.GetBoolean(dr.GetOrdinal("taskAdd"));
					r.TaskDelete = dr.GetBoolean(dr.GetOrdinal("taskDelete"));
					r.TaskRead = dr.GetBoolean(dr.GetOrdinal("TaskRead"));
					r.TaskEditAttachment = dr.GetBoolean(dr.GetOrdinal("taskEditAttachment"));
					r.EditCategory = dr.GetBoolean(dr.GetOrdinal("EditCategory"));
				}
			}
			dr.Close();
			return r;
		}

		/// <summary>
		/// The command that deletes all MetaDataRight rows of the role, the first step of
		/// UpdateRoleRight.
		/// </summary>
		protected virtual IDbCommand CreateDeleteMetaDataRightsCommand(long RoleID)
		{
			// T-SQL delete with a join; a subclass for another database dialect can override this
			// method.
			return _db.CreateTxtCommand(string.Format(@"delete mr from MetaDataRight mr inner join [right] r on
                    mr.rightId = r.Id where r.RoleId={0}", RoleID));
		}

		/// <summary>
		/// Update a role right
		/// </summary>
		/// <param name="r">new rights settings</param>
		/// <returns>if the update succeeded or failed</returns>
        public bool UpdateRoleRight(Right r)
        {
            // Rewrites a role's rights in one transaction: the MetaDataRight rows are deleted, one
            // row is inserted per key of r, and then the flags of the role's [right] row are
            // updated. strSql always holds the statement in progress, so the DALException raised
            // on failure names it.
            int ret = 0;
            IDbTransaction trans = null;
            string strSql = string.Empty;
            try
            {
                // first delete all records for this role from MetaDataRight
                trans = _db.Connection.BeginTransaction();
                IDbCommand cmd = CreateDeleteMetaDataRightsCommand(r.RoleID);
                strSql = cmd.CommandText;
                cmd.Transaction = trans;
                cmd.ExecuteNonQuery();

                // get the right id
                strSql = string.Format("select Id from [right] where roleId={0}", r.RoleID);
                cmd = _db.CreateTxtCommand(strSql);
                cmd.Transaction = trans;
                // The role's [right] row id links the new MetaDataRight rows; Convert turns a null
                // scalar into 0.
                long rightId = Convert.ToInt64(cmd.ExecuteScalar());

                // insert all data into the MetaDataRight
                foreach (long MetaDataId in r.Keys)
                {
                   // Keys are narrowed to int for the indexer and for the SQL text.
                   int id = (int)MetaDataId;
                   int en = r[id] ? 1 : 0;
                   // The placeholder order maps arguments to columns: {1} is the metadata id and
                   // {0} the flag, so id 5, enabled, with rightId 9 gives values (5, 1, 9).
                   strSql = string.Format(@"insert into [MetaDataRight] (MetaDataId, enable, rightId)
                        values ({1}, {0}, {2})", en, id, rightId);
                   cmd = _db.CreateTxtCommand(strSql);
                   cmd.Transaction = trans;
                   // ret keeps only the last insert's count, so a Right without keys returns false
                   // even though the flag update below still runs and commits.
                   ret = cmd.ExecuteNonQuery();
               }
               	
				StringBuilder sb = new StringBuilder(512);
				sb.Append("update [right] set ");
				// Convert.ToInt32 turns each bool into 1 or 0 for the bit columns.
				sb.AppendFormat("bugAdd={0}, bugDelete={1}, bugEditAttachment={2}, bugRead={3}, ",
						Convert.ToInt32(r.BugAdd),
						Convert.ToInt32(r.BugDelete),
						Convert.ToInt32(r.BugEditAttachment),
						Convert.ToInt32(r.BugRead));
				sb.AppendFormat("featureAdd={0}, featureDelete={1}, featureEditAttachment={2}, featureRead={3},",
						Convert.ToInt32(r.FeatureAdd),
						Convert.ToInt32(r.FeatureDelete),
						Convert.ToInt32(r.FeatureEditAttachment),
						Convert.ToInt32(r.FeatureRead));
				sb.AppendFormat("taskAdd={0}, taskDelete={1}, taskEditAttachment={2}, taskRead={3}, editCategory={4}",
						Convert.ToInt32(r.TaskAdd),
						Convert.ToInt32(r.TaskDelete),
						Convert.ToInt32(r.TaskEditAttachment),
						Convert.ToInt32(r.TaskRead),
						Convert.ToInt32(r.EditCategory));
				sb.AppendFormat(" where roleid={0}", r.RoleID);

               cmd = _db.CreateTxtCommand(sb.ToString());
               cmd.Transaction = trans;
               cmd.ExecuteNonQuery();

               trans.Commit();
            }
            catch (Exception e)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                // Errors are wrapped together with the text of the statement that was running.
                throw new DALException(strSql, e);
            }
            return ret > 0;
        }
		
		/// <summary>
		/// Gets the columns which a user can see in the grid,
		/// these columns are ordered.
		/// </summary>
		/// <param name="UserID">user ID</param>
		/// <param name="lt">Grid list type</param>
		/// <returns>a GridColumns object</returns>
        private GridColumns GetUserVisibleColumns(long UserID, EnumListType lt)
        {
            // Reads the user's saved columns for the list and resolves each metadata id against
            // the cached field definitions; rows whose metadata is not in the cache are skipped.
            // Column 0 is the metadata id, 4 wrap, 5 width and 6 alignment. There is no catch
            // block, so errors propagate.
            GridColumns cols = new GridColumns();
            MetaDatas metaDatas = null;
            // Fetching the cached definitions here also loads them if they were still empty.
            switch (lt)
            {
                case EnumListType.Feature:
                    metaDatas = GetSystemFeatureMetaDatas();
                    break;
                case EnumListType.Task:
                    metaDatas = GetSystemTaskMetaDatas();
                    break;
                case EnumListType.Bug:
                default:
                    metaDatas = GetSystemBugMetaDatas();
                    break;
            }

            IDbCommand cmd = _db.CreateSpCommand("spGetUserVisibleFld");
			_db.AddInt64Param(cmd, "@UserID", UserID);
			_db.AddInt16Param(cmd, "@ListType", (short)lt);
			IDataReader dr = cmd.ExecuteReader();
			while (dr.Read())
			{
				GridColumn gc = new GridColumn();
				long metaId = _db.GetInt64(dr, 0);

				if (metaDatas.GetByID(metaId) != null)
				{
					gc.MetaData = metaDatas.GetByID(metaId);
					gc.Wrap = dr.GetBoolean(4);
					gc.Width = dr.GetInt32(5);
					gc.Align = (EnumAlign)dr.GetInt16(6);
					cols.Add(gc);
				}
			}
			dr.Close();
			return cols;
		}

		public GridColumns GetUserVisibleBugColumns(long UserID)
		{
			return GetUserVisibleColumns(UserID, EnumListType.Bug);
		}

		public GridColumns GetUserVisibleFeatureColumns(long UserID)
		{
			return GetUserVisibleColumns(UserID, EnumListType.Feature);
		}

		public GridColumns GetUserVisibleTaskColumns(long UserID)
		{
			return GetUserVisibleColumns(UserID, EnumListType.Task);
		}

		/// <summary>
		/// Insert or update the columns which one user can see in the grid
		/// </summary>
		/// <param name="UserID">user ID</param>
		/// <param name="Cols">a bundle of visible columns, ordered</param>
		/// <returns>if insert or update success</returns>
		private bool InsertUserVisibleColumns(long UserID, SVisibleColumn[] Cols, int nListType)
		{
			// Replaces the user's visible columns for one list in one transaction. Display order
			// follows array position starting at 1, so Cols[0] is stored with order 1. A null
			// array returns false without changes, and an empty array clears the columns and
			// returns true.
			if(Cols == null)
			{
				return false;
			}
            IDbTransaction trans = null;
			try
			{
                trans = _db.Connection.BeginTransaction();
                
                IDbCommand cmd = _db.CreateSpCommand("spDelAllUserVisibleFlds");
                cmd.Transaction = trans;
				_db.AddInt64Param(cmd, "@UserID", UserID);
				_db.AddInt64Param(cmd, "@ListType", nListType);
				cmd.ExecuteNonQuery();
				cmd.Parameters.Clear();

				cmd = _db.CreateSpCommand("spInsUserVisibleFld");
                cmd.Transaction = trans;
				_db.AddInt64Param(cmd, "@UserID", UserID);
				// Placeholder values for the remaining parameters; each loop pass overwrites them
				// from the array element.
				_db.AddInt64Param(cmd, "@MetaDataID", 0);
				_db.AddInt32Param(cmd, "@DisplayOrder", 0);
				_db.AddBoolParam(cmd, "@Wrap", false);
				_db.AddInt32Param(cmd, "@Width", 100);
				_db.AddInt16Param(cmd, "@Align", 1);

				for (int i=1; i<=Cols.Length; i++)
				{
                    SVisibleColumn s = Cols[i-1];
					((IDataParameter)cmd.Parameters["@MetaDataID"]).Value = s.SysFldID;
					((IDataParameter)cmd.Parameters["@Wrap"]).Value = s.bWrap;
					((IDataParameter)cmd.Parameters["@Width"]).Value = s.nWidth;
					((IDataParameter)cmd.Parameters["@DisplayOrder"]).Value = i;
					((IDataParameter)cmd.Parameters["@Align"]).Value = s.sAlign;
					cmd.ExecuteNonQuery();

				}
                trans.Commit();
                return true;
			}
			catch (Exception e)
			{
				if (trans != null)
				{
					trans.Rollback();
				}
				ReportException(e);
			}
			return false;
		}

		public bool InsertUserVisibleBugColumns(long UserID, SVisibleColumn[] Cols)
		{
			return InsertUserVisibleColumns(UserID, Cols, (int)EnumListType.Bug);
		}

		public bool InsertUserVisibleFeatureColumns(long UserID, SVisibleColumn[] Cols)
		{
			return InsertUserVisibleColumns(UserID, Cols, (int)EnumListType.Feature);
		}

		public bool InsertUserVisibleTaskColumns(long UserID, SVisibleColumn[] Cols)
		{
			return InsertUserVisibleColumns(UserID, Cols, (int)EnumListType.Task);
		}

        /// <summary>
        /// Gets the default invisible columns for a user's grid
        /// </summary>
        /// <param name="UserID">user ID</param>
        /// <param name="ListType">grid list type</param>
        /// <returns>a collection of the default invisible grid columns</returns>
        private IDNames GetUserInvisibleColumns(long UserID, EnumListType ListType)
        {
            // Failures are wrapped in a DALException naming the procedure instead of being
            // rethrown unchanged.
            IDNames cols = new IDNames();
            try
            {
                IDbCommand cmd = _db.CreateSpCommand("spGetUserInvisibleFld");
                _db.AddInt64Param(cmd, "@UserID", UserID);
                _db.AddInt32Param(cmd, "@ListType", (int)ListType);
                IDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    IDName col = new IDName();
                    // Convert accepts any integer column type for the id.
                    col.ID = Convert.ToInt64(dr.GetValue(0));
                    col.Name = dr.GetString(1);
                    cols.Add(col);
                }
                dr.Close();
            }
            catch (Exception e)
            {
                throw new DALException("spGetUserInvisibleFld", e);
            }

            return cols;
        }

		public IDNames GetUserInvisibleBugColumns(long UserID)
		{
			return GetUserInvisibleColumns(UserID, EnumListType.Bug);
		}

		public IDNames GetUserInvisibleFeatureColumns(long UserID)
		{
			return GetUserInvisibleColumns(UserID, EnumListType.Feature);
		}
		
		public IDNames GetUserInvisibleTaskColumns(long UserID)
		{
			return GetUserInvisibleColumns(UserID, EnumListType.Task);
		}

		/// <summary>
		/// Gets all users assigned to project
		/// </summary>
		/// <param name="nPrjID"></param>
		/// <returns></returns>
		public IDNames GetUsersInProject(long nPrjID)
		{
			IDNames ids = new IDNames();
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spGetUsersInProject");
				_db.AddInt64Param(cmd, "@PrjID", nPrjID);
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					IDName id = new IDName();
					id.ID = _db.GetInt64(dr, 0);
					id.Name = dr.GetString(1);
					ids.Add(id);
				}
				dr.Close();
			}
			catch(Exception e)
			{
				ReportException(e);
			}
			return ids;
		}

		#region meta data operations

		/// <summary>
		/// Insert a customizable bug record.
		/// </summary>
		/// <param name="bug">the bug object to be inserted</param>
		/// <returns>true if succeeded, false failed</returns>
		public bool InsertBug(Bug bug)
		{
			int ret = 0;

            // The insert text is generated from the cached bug field definitions outside the try,
            // so generation errors are not wrapped; s_BugMetaDataGroup must already be loaded.
            string strSql = QueryBuilder.GetInsertQuery(s_BugMetaDataGroup.First, bug);
            IDbTransaction trans = null;
			try
			{
                trans = _db.Connection.BeginTransaction();
                IDbCommand cmd =_db.CreateTxtCommand(strSql);
                cmd.Transaction = trans;
				ret = cmd.ExecuteNonQuery();

                // A separate command is a new batch, where SCOPE_IDENTITY is NULL; @@IDENTITY is
                // kept per connection, so it returns the identity generated by that insert.
                cmd = _db.CreateTxtCommand("select @@IDENTITY");
                cmd.Transaction = trans;
                // Stored into the caller's object, so it carries its new id after the commit.
                bug.ID = Convert.ToInt64(cmd.ExecuteScalar());
                trans.Commit();
			}
			catch (Exception e)
			{
                if (trans != null)
                {
                    trans.Rollback();
                }
                // The message joins the prefix and the SQL text without a separator.
                throw new Exception("execute sql failed" + strSql, e);
			}

			return ret > 0;
		}

		/// <summary>
		/// Update a customizable bug record.
		/// </summary>
		/// <param name="bug">the bug object to be updated</param>
		/// <returns>true if succeeded, false if failed</returns>
		public bool UpdateBug(Bug bug)
		{
			int ret = 0;
            IDbTransaction trans = null;
            // One generated statement runs in a transaction; a failure rolls back and rethrows
            // with the SQL text as the message.
            string strSql = QueryBuilder.GetUpdateQuery(s_BugMetaDataGroup.First, bug);
			try
			{
				trans = _db.Connection.BeginTransaction();
                IDbCommand cmd = _db.CreateTxtCommand(strSql);
                cmd.Transaction = trans;
				ret = cmd.ExecuteNonQuery();
				trans.Commit();
            }
			catch (Exception e)
			{
			    if (trans != null)
				{
					trans.Rollback();
				}
                throw new Exception(strSql, e);
			}
			return ret > 0;
		}

		/// <summary>
		/// Deletes a bug record.
		/// </summary>
		/// <param name="BugID">the bug record id to be deleted</param>
		/// <returns>true if succeeded, false failed</returns>
		public bool DeleteBug(long BugID)
		{
			int ret = 0;
            
            // There is no catch block, so provider errors reach the caller unwrapped.
            IDbCommand cmd = _db.CreateSpCommand("spDelBug");
			_db.AddInt64Param(cmd, "@BugID", BugID);

			ret = cmd.ExecuteNonQuery();
			return ret > 0;
		}

		/// <summary>
		/// Deletes all bug which is specified in the IDName structure.
		/// </summary>
		/// <param name="ids">the bugs to be deleted</param>
		/// <returns>true if succeeded, false failed</returns>
		public bool DeleteBugs(IDNames ids)
		{
			// One command is reused, with only @BugID changing. ret holds the last call's count,
			// so the result reflects only the last id, and an empty collection returns false. No
			// transaction is used, so ids deleted before a failure stay deleted.
			int ret = 0;
			try
			{
                IDbCommand cmd = _db.CreateSpCommand("spDelBug");
				_db.AddInt64Param(cmd, "@BugID", 0);
				foreach (IDName id in ids)
				{
					((IDataParameter)cmd.Parameters["@BugID"]).Value = id.ID;
					ret = cmd.ExecuteNonQuery();
				}
                cmd.Parameters.Clear();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

		/// <summary>
		/// Insert a customizable feature record.
		/// </summary>
		/// <param name="feature">the feature object to be inserted</param>
		/// <returns>true if succeeded, false failed</returns>
        public bool InsertFeature(Feature feature)
		{
            int ret = 0;
            IDbTransaction trans = null;
			// Same flow as InsertBug against the feature cache, but errors are wrapped in
			// DALException with the SQL text.
			string strSql = QueryBuilder.GetInsertQuery(s_FeatureMetaDataGroup.First, feature);
			try
			{
                trans = _db.Connection.BeginTransaction();
                IDbCommand cmd = _db.CreateTxtCommand(strSql);
                cmd.Transaction = trans;
				ret = cmd.ExecuteNonQuery();
                
                cmd = _db.CreateTxtCommand("select @@IDENTITY");
                cmd.Transaction = trans;
                feature.ID = Convert.ToInt64(cmd.ExecuteScalar());
				trans.Commit();
            }
			catch (Exception e)
			{
                if (trans != null)
				{
					trans.Rollback();
				}
                throw new DALException(strSql, e);
			}

			return ret > 0;
		}

		/// <summary>
		/// Update a customizable feature record.
		/// </summary>
		/// <param name="feature">the feature object to be updated</param>
		/// <returns>true if succeeded, false if failed</returns>
		public bool UpdateFeature(Feature feature)
		{
			int ret = 0;
            IDbTransaction trans = null;
            string strSql = QueryBuilder.GetUpdateQuery(s_FeatureMetaDataGroup.First, feature);
			try
			{
                trans = _db.Connection.BeginTransaction();
                IDbCommand cmd = _db.CreateTxtCommand(strSql);
                cmd.Transaction = trans;
                ret = cmd.ExecuteNonQuery();
				trans.Commit();
            }
			catch (Exception e)
			{
                if (trans != null)
				{
					trans.Rollback();
				}
                throw new DALException(strSql, e);
			}
			return ret > 0;
		}

		/// <summary>
		/// Deletes a feature record.
		/// </summary>
		/// <param name="FeatureID">the feature record id to be deleted</param>
		/// <returns>true if succeeded, false failed</returns>
		public bool DeleteFeature(long FeatureID)
		{
			int ret = 0;
            // There is no catch block, so errors propagate unwrapped, as in DeleteBug.
            IDbCommand cmd = _db.CreateSpCommand("spDelFeature");
			_db.AddInt64Param(cmd, "@FeatureID", FeatureID);

			ret = cmd.ExecuteNonQuery();
			return ret > 0;
		}

		/// <summary>
		/// Deletes multi feature records.
		/// </summary>
		/// <param name="ids">the feature ids to be deleted in IDName structure</param>
		/// <returns>true if succeeded, false failed</returns>
		public bool DeleteFeatures(IDNames ids)
		{
			int ret = 0;
			try
			{
                // Same reuse and last-count result as DeleteBugs.
                IDbCommand cmd = _db.CreateSpCommand("spDelFeature");
				_db.AddInt64Param(cmd, "@FeatureID", 0);
				foreach (IDName id in ids)
				{
					((IDataParameter)cmd.Parameters["@FeatureID"]).Value = id.ID;
					ret = cmd.ExecuteNonQuery();
				}
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

		public bool InsertTask(Task task)
		{
            int ret = 0;
            // Task inserts follow the feature pattern: generated insert, @@IDENTITY read in the
            // same transaction, and DALException on failure.
            string strSql = QueryBuilder.GetInsertQuery(s_TaskMetaDataGroup.First, task);
            IDbTransaction trans = null;
			try
			{
                trans = _db.Connection.BeginTransaction();
                IDbCommand cmd = _db.CreateTxtCommand(strSql);
                cmd.Transaction = trans;
				ret = cmd.ExecuteNonQuery();
                cmd = _db.CreateTxtCommand("select @@IDENTITY");
                cmd.Transaction = trans;
                task.ID = Convert.ToInt64(cmd.ExecuteScalar());
				trans.Commit();
            }
			catch (Exception e)
			{
                if (trans != null)
				{
					trans.Rollback();
				}
                throw new DALException(strSql, e);
			}
			return ret > 0;
		}

		public bool UpdateTask(Task task)
		{
			int ret = 0;
            IDbTransaction trans = null;
            // One generated update statement in its own transaction, as for bugs and features.
            string strSql = QueryBuilder.GetUpdateQuery(s_TaskMetaDataGroup.First, task);
			try
			{
                trans = _db.Connection.BeginTransaction();
                IDbCommand cmd = _db.CreateTxtCommand(strSql);
                cmd.Transaction = trans;
				ret = cmd.ExecuteNonQuery();
				trans.Commit();
            }
			catch (Exception e)
			{
                if (trans != null)
				{
					trans.Rollback();
				}
                throw new DALException(strSql, e);
			}
			return ret > 0;
		}

		public bool DeleteTask(long TaskID)
		{
			int ret = 0;
			try
			{
                IDbCommand cmd = _db.CreateSpCommand("spDelTask");
				_db.AddInt64Param(cmd, "@TaskID", TaskID);

				ret = cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

		public bool DeleteTasks(IDNames ids)
		{
			int ret = 0;
			try
			{
                // One reused command for all ids; the result reflects the last delete only.
                IDbCommand cmd = _db.CreateSpCommand("spDelTask");
				_db.AddInt64Param(cmd, "@TaskID", 0);
				foreach (IDName id in ids)
				{
					((IDataParameter)cmd.Parameters["@TaskID"]).Value = id.ID;
					ret = cmd.ExecuteNonQuery();
				}
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}

		public virtual BugList GetBugList(int nPageNum, int nPageSize, SortColumn sortedBy, ConditionsSet conditionsSet)
		{
			// Reads one page of bugs with SQL generated from page number, page size, sort column
			// and conditions. Rows whose ID was already seen are skipped, keeping the first, so a
			// query that repeats a record still yields each bug once. Errors are not caught here.
			BugList buglist = new BugList();
            string strSql = QueryBuilder.GetBugListQuery(nPageNum, nPageSize, s_BugMetaDataGroup.First, sortedBy, conditionsSet);
			IDbCommand cmd = _db.CreateTxtCommand(strSql);
			IDataReader dr = cmd.ExecuteReader();
            Hashtable hash = new Hashtable();
			while (dr.Read())
			{
				Bug bug = new Bug();
				GetRecordDetail(dr, bug, s_BugMetaDataGroup.First);
                // Example: rows with ids 5, 5 and 8 give a list holding bugs 5 and 8.
                if (!hash.ContainsKey(bug.ID))
                {
                    hash.Add(bug.ID, bug);
				    buglist.Add(bug);
                }
			}
			dr.Close();

			return buglist;
		}

        private static bool GetBool(IDataReader dr, MetaData m)
        {
            // These readers locate the column by the field's name and map NULL to a default:
            // false, 0, the empty string or DateTime.MinValue.
            int order = dr.GetOrdinal(m.FieldName);
            if (dr.IsDBNull(order))
            {
                return false;
            }
            return dr.GetBoolean(order);
        }

        private static int GetInt32(IDataReader dr, MetaData m)
        {
            int order = dr.GetOrdinal(m.FieldName);
            if (dr.IsDBNull(order))
            {
                return 0;
            }
            return dr.GetInt32(order);
        }

        private static long GetInt64(IDataReader dr, MetaData m)
        {
            int order = dr.GetOrdinal(m.FieldName);
            if (dr.IsDBNull(order))
            {
                return 0;
            }
            // Convert accepts int, smallint or bigint columns alike, since GetValue returns the
            // boxed provider type.
            return Convert.ToInt64(dr.GetValue(order));
        }

        private static string GetString(IDataReader dr, MetaData m)
        {
            int order = dr.GetOrdinal(m.FieldName);
            if (dr.IsDBNull(order))
            {
                return string.Empty;
            }
            return dr.GetString(order);
        }

        /// <summary>
        /// Reads by an explicit column name; used for the alias that holds a pick-list value's
        /// text.
        /// </summary>
        private static string GetString(IDataReader dr, string fieldName)
        {
            int order = dr.GetOrdinal(fieldName);
            if (dr.IsDBNull(order))
            {
                return string.Empty;
            }
            return dr.GetString(order);
        }

        private static DateTime GetDateTime(IDataReader dr, MetaData m)
        {
            int order = dr.GetOrdinal(m.FieldName);
            if (dr.IsDBNull(order))
            {
                return DateTime.MinValue;
            }
            return dr.GetDateTime(order);
        }

        /// <summary>
        /// Copies every field of the current row into b.Values, converting by each metadata's
        /// DataType. Fields for which IsAssignedTo is true are skipped, and a type with no case
        /// here adds no value.
        /// </summary>
        public static void GetRecordDetail(IDataReader dr, RecordBase b, MetaDatas metas)
        {
            foreach (MetaData m in metas)
            {
                if (m.IsAssignedTo())
                {
                    continue;
                }
                FieldValue val = null;
                switch (m.DataType)
                {
                    case EnumDataType.Bool:
                        val = FieldValue.From(GetBool(dr, m));
                        break;
                    case EnumDataType.Int:
                        val = FieldValue.From(GetInt32(dr, m));
                        break;
                    case EnumDataType.BigInt:
                        val = FieldValue.From(GetInt64(dr, m));
                        break;
                    case EnumDataType.String:
                        val = FieldValue.From(GetString(dr, m));
                        break;
                    case EnumDataType.BigString:
                        val = FieldValue.FromBigString(GetString(dr, m));
                        break;
                    case EnumDataType.Date:
                        // A NULL date becomes a Date built from DateTime.MinValue.
                        val = FieldValue.From(new Date(GetDateTime(dr, m)));
                        break;
                    case EnumDataType.DateTime:
                        val = FieldValue.From(GetDateTime(dr, m));
                        break;
                    case EnumDataType.Duration:
                        // Durations are read from an integer column and wrapped in Duration.
                        val = FieldValue.From(new Duration(GetInt64(dr, m)));
                        break;
                    case EnumDataType.PickList:
                        // Pick-list fields store the value id; the display text comes from the
                        // column named by LinkedValueFieldAlias, so the generated query must
                        // select that alias.
                        long id = GetInt64(dr, m);
                        string name = GetString(dr, m.LinkedValueFieldAlias);
                        val = FieldValue.From(new IDName(id, name));
                        break;
                }
                if (val != null)
                {
                    b.Values.AddValue(m, val);
                }
            }
        }

		/// <summary>
		/// return a Bug's detail, note that this function will return 
		/// user-defined metas value, default meta value, but not the AssignedTo user list
		/// </summary>
		/// <param name="nBugID"></param>
		/// <returns></returns>
		public Bug GetBugDetail(long nBugID)
		{
			try
			{
                // Returns null when no row matches; assigned users are loaded separately through
                // GetBugAssignedToUsers.
                Bug bug = new Bug();
                string strSql = QueryBuilder.GetBugQuery(s_BugMetaDataGroup.First, nBugID);
                IDbCommand cmd = _db.CreateTxtCommand(strSql);
				IDataReader dr = cmd.ExecuteReader();
                if (dr.Read())
				{
                    GetRecordDetail(dr, bug, s_BugMetaDataGroup.First);
                    dr.Close();
                    return bug;
                }
                dr.Close();
			}
			catch (Exception e)
			{
				ReportException(e);
			}

			return null;
		}

		protected int GetCount(string strSpName, ConditionsSet conditions)
		{
			int nCount = 0;

            string strSql = conditions.GetSql(s_queryBuilder);
            if (strSql.Length > 1000)
            {
                throw new DALException("Search string is too long");
            }

			try
			{
                IDbCommand cmd = _db.CreateSpCommand(strSpName);
				
                if (conditions != null)
				{
					_db.AddStringParam(cmd, "@Filter", strSql);
				}
				else
				{
					_db.AddStringParam(cmd, "@Filter", "");
				}

                _db.AddBoolParam(cmd, "@HasAssignedTo", conditions.ContainAssignedTo);

				IDataReader dr = cmd.ExecuteReader();

				if (dr.Read())
				{
					nCount = dr.GetInt32(0);
				}
				dr.Close();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
            return nCount;
		}

		public int GetBugCount(ConditionsSet conditionsSet)
		{
            // The cast requires the scalar to be an int; errors are wrapped with the SQL text.
            string strSql = QueryBuilder.GetAllBugCount(s_BugMetaDataGroup.First, conditionsSet);
            try
            {
                IDbCommand cmd = _db.CreateTxtCommand(strSql);
                return (int)cmd.ExecuteScalar();
            }
            catch (Exception e)
            {
                throw new DALException(strSql, e);
            }
		}

		public virtual FeatureList GetFeatureList(int nPageNum, int nPageSize, SortColumn sortedBy, ConditionsSet conditionsSet)
		{
			FeatureList fl = new FeatureList();
            // Same paging and duplicate skipping as GetBugList; the hash only tracks seen ids, so
            // it stores null values.
            string strSql = QueryBuilder.GetFeatureListQuery(nPageNum, nPageSize, s_FeatureMetaDataGroup.First, sortedBy, conditionsSet);
			try
			{
				IDbCommand cmd = _db.CreateTxtCommand(strSql);
				IDataReader dr = cmd.ExecuteReader();
                Hashtable hash = new Hashtable();
				while (dr.Read())
				{
					Feature feature = new Feature();
					GetRecordDetail(dr, feature, s_FeatureMetaDataGroup.First);
                    if (!hash.ContainsKey(feature.ID))
                    {
                        hash.Add(feature.ID, null);
					    fl.Add(feature);
                    }
				}
				dr.Close();
			}
			catch (Exception e)
			{
				throw new DALException(strSql, e);
			}
			return fl;
		}

		public Feature GetFeatureDetail(long nFeatureID)
		{
            // Returns null when no feature matches; errors are wrapped with the SQL text.
            string strSql = QueryBuilder.GetFeatureQuery(s_FeatureMetaDataGroup.First, nFeatureID);
			try
			{
                Feature feature = new Feature();
				IDbCommand cmd = _db.CreateTxtCommand(strSql);
				IDataReader dr = cmd.ExecuteReader();
				if (dr.Read())
				{
                    GetRecordDetail(dr, feature, s_FeatureMetaDataGroup.First);
                    dr.Close();
					return feature;
			    }
                dr.Close();
            }
			catch (Exception e)
			{
				throw new DALException(strSql, e);
			}

			return null;
		}

		public int GetFeatureCount(ConditionsSet conditionsSet)
		{
            string strSql = QueryBuilder.GetAllFeatureCount(s_FeatureMetaDataGroup.First, conditionsSet);
			try
			{
                IDbCommand cmd = _db.CreateTxtCommand(strSql);
				return (int)cmd.ExecuteScalar();
			}
			catch (Exception e)
			{
				throw new DALException(strSql, e);
			}
		}

		public virtual TaskList GetTaskList(int nPageNum, int nPageSize, SortColumn sortedBy, ConditionsSet conditionsSet)
		{
			TaskList tl = new TaskList();
            // Same paging and first-occurrence duplicate skipping as the bug and feature lists.
            string strSql = QueryBuilder.GetTaskListQuery(nPageNum, nPageSize, s_TaskMetaDataGroup.First, sortedBy, conditionsSet);
            
            try
			{
				IDbCommand cmd = _db.CreateTxtCommand(strSql);
                Hashtable hash = new Hashtable();
                IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					Task t = new Task();
					GetRecordDetail(dr, t, s_TaskMetaDataGroup.First);
                    if (!hash.ContainsKey(t.ID))
                    {
                        hash.Add(t.ID, null);
					    tl.Add(t);
                    }
				}
				dr.Close();
            }
			catch (Exception e)
			{
				throw new DALException(strSql, e);
			}
			return tl;
		}

		public Task GetTaskDetail(long nTaskID)
		{
            string strSql = QueryBuilder.GetTaskQuery(s_TaskMetaDataGroup.First, nTaskID);
			try
			{
				Task task = new Task();
				IDbCommand cmd = _db.CreateTxtCommand(strSql);
				IDataReader dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					GetRecordDetail(dr, task, s_TaskMetaDataGroup.First);
                    dr.Close();
                    return task;
				}
				dr.Close();
            }
			catch (Exception e)
			{
				throw new DALException(strSql, e);
			}
			return null;
		}

		public int GetTaskCount(ConditionsSet conditionsSet)
		{
            string strSql = QueryBuilder.GetAllTaskCount(s_TaskMetaDataGroup.First, conditionsSet);
			try
			{
                IDbCommand cmd = _db.CreateTxtCommand(strSql);
				return (int)cmd.ExecuteScalar();
			}
			catch (Exception e)
			{
				throw new DALException(strSql, e);
			}
		}

		/// <summary>
		/// Lists attachment metadata without the file bytes, namely id, file name, description and
		/// size; GetAttachmentData loads the content separately.
		/// </summary>
		private Attachments GetAttachment(long nID, string strSpName, string strParamName)
		{
			Attachments attachments = new Attachments();
			try
			{
                IDbCommand cmd = _db.CreateSpCommand(strSpName);
				_db.AddInt64Param(cmd, strParamName, nID);
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					Attachment attachment = new Attachment();
					attachment.ID = _db.GetInt64(dr, 0);
					attachment.FileName = dr.GetString(1);
					attachment.Description = dr.GetString(2);
					attachment.Size = dr.GetInt32(3);
					attachments.Add(attachment);
				}
				dr.Close();
                cmd.Parameters.Clear();
			}
			catch(Exception e)
			{
				ReportException(e);
			}
			return attachments;
		}

		private bool InsertAttachment(string strSpName, string strIDName, long ID, Attachment data)
		{
			int ret = 0;
            // The command is created outside the try, so an error creating it bypasses
            // ReportException; the new id is read from @AttachmentID into data.ID.
            IDbCommand cmd = _db.CreateSpCommand(strSpName);
			try
			{
				AddIdentityParam(cmd, "@AttachmentID");
				_db.AddStringParam(cmd, "@FileName", data.FileName);
				_db.AddStringParam(cmd, "@Description", data.Description);
				_db.AddByteArrayParam(cmd, "@Data", data.Data);
				_db.AddInt32Param(cmd, "@Size", data.Size);
				_db.AddInt64Param(cmd, strIDName, ID);

				ret = cmd.ExecuteNonQuery();
				data.ID = ReadIdentityParam(cmd, "@AttachmentID");
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}
        
		public byte[] GetAttachmentData(long ID)
		{
            IDbCommand cmd = _db.CreateSpCommand("spGetAttachmentData");
            try
			{
				_db.AddInt64Param(cmd, "@AttachID", ID);
                IDataReader dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    // GetBytes with a null buffer returns the field's total length, and the second
                    // call copies that many bytes; for a 2048-byte blob both calls see 2048.
                    long nLength = dr.GetBytes(0, 0, null, 0, 0);
                    byte[] arr = new byte[nLength];
                    // The length is narrowed to int for the copy count.
                    dr.GetBytes(0, 0, arr, 0, (int)nLength);
                    dr.Close();
                    return arr;
                }
                dr.Close();
            }
			catch (Exception e)
			{
                ReportException(e);
			}
			return null;
            
        }

		public Attachments GetBugAttachments(long nBugID)
		{
			return GetAttachment(nBugID, "spGetBugAttachment", "@BugID");
		}

		public bool InsertBugAttachment(long BugID, Attachment data)
		{
			return InsertAttachment("spInsBugAttachment", "@BugID", BugID, data);
		}

        public bool DeleteBugAttachment(long AttachID)
        {
            return DeleteRecord("spDelBugAttachment", "@AttachmentID", AttachID);
        }
        
        public Attachments GetFeatureAttachments(long nFeatureID)
		{
			return GetAttachment(nFeatureID, "spGetFeatureAttachment", "@FeatureID");
		}

		public bool InsertFeatureAttachment(long FeatureID, Attachment data)
		{
			return InsertAttachment("spInsFeatureAttachment", "@FeatureID", FeatureID, data);
		}

        public bool DeleteFeatureAttachment(long AttachID)
        {
            return DeleteRecord("spDelFeatureAttachment", "@AttachmentID", AttachID);
        }
        
        public Attachments GetTaskAttachments(long nTaskID)
		{
			return GetAttachment(nTaskID, "spGetTaskAttachment", "@TaskID");
		}

		public bool InsertTaskAttachment(long TaskID, Attachment data)
		{
			return InsertAttachment("spInsTaskAttachment", "@TaskID", TaskID, data);
		}

        public bool DeleteTaskAttachment(long AttachID)
        {
            return DeleteRecord("spDelTaskAttachment", "@AttachmentID", AttachID);
        }
        
		/// <summary>
		/// Replaces a bug's assignees in one transaction: spResignUserFromBug removes them, then
		/// one new command per user assigns it. ret is the last call's count, and with an empty
		/// array it is the removal count.
		/// </summary>
		public bool AssignBugToUser(long BugID, long[] UserIDs)
		{
			int ret = 0;
            IDbTransaction trans = null;
            try
			{
                trans = _db.Connection.BeginTransaction();
                IDbCommand cmd = _db.CreateSpCommand("spResignUserFromBug");
                cmd.Transaction = trans;
				_db.AddInt64Param(cmd, "@BugID", BugID);
				ret = cmd.ExecuteNonQuery();
				cmd.Parameters.Clear();
				foreach (long UserID in UserIDs)
				{
					cmd = _db.CreateSpCommand("spAssignBugToUser");
                    cmd.Transaction = trans;
					_db.AddInt64Param(cmd, "@BugID", BugID);
					_db.AddInt64Param(cmd, "@UserID", UserID);
					ret = cmd.ExecuteNonQuery();
				}
                trans.Commit();
			}
			catch(Exception e)
			{
                // If the rollback itself fails, that exception is thrown from here in place of the
                // original one.
                try
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                    }
                }
                catch (Exception ex)
                {
                    ReportException(ex);
                }
				ReportException(e);
			}

			return ret > 0;
		}

		public IDNames GetBugAssignedToUsers(long BugID)
		{
			IDNames users = new IDNames();
			try
			{
                IDbCommand cmd = _db.CreateSpCommand("spGetBugAssignedToUsers");
				_db.AddInt64Param(cmd, "@BugID", BugID);
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					IDName user = new IDName();
					user.ID = _db.GetInt64(dr, 0);
					user.Name = dr.GetString(1);
					users.Add(user);
				}
				dr.Close();
			}
			catch(Exception e)
			{
				ReportException(e);
			}
			return users;
		}

		/// <summary>
		/// Same replace-then-assign pattern as AssignBugToUser, for a feature.
		/// </summary>
		public bool AssignFeatureToUser(long FeatureID, long[] UserIDs)
		{
			int ret = 0;
            IDbTransaction trans = null;
            try
			{
                trans = _db.Connection.BeginTransaction();
				
                IDbCommand cmd = _db.CreateSpCommand("spResignUserFromFeature");
                cmd.Transaction = trans;
				_db.AddInt64Param(cmd, "@FeatureID", FeatureID);
				ret = cmd.ExecuteNonQuery();
				cmd.Parameters.Clear();

				foreach (long UserID in UserIDs)
				{
					cmd = _db.CreateSpCommand("spAssignFeatureToUser");
                    cmd.Transaction = trans;
					_db.AddInt64Param(cmd, "@FeatureID", FeatureID);
					_db.AddInt64Param(cmd, "@UserID", UserID);
					ret = cmd.ExecuteNonQuery();
				}
                trans.Commit();
			}
			catch(Exception e)
			{
                try
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                    }
                }
                catch (Exception ex)
                {
                    ReportException(ex);
                }
				ReportException(e);
			}

			return ret > 0;
		}

		public IDNames GetFeatureAssignedToUsers(long FeatureID)
		{
			IDNames users = new IDNames();
			try
			{
				users = GetIDNames("spGetFeatureAssignedToUsers", "@FeatureID", FeatureID);
			}
			catch(Exception e)
			{
				ReportException(e);
			}
			return users;
		}

		public bool AssignTaskToUser(long TaskID, long[] UserIDs)
		{
			int ret = 0;
            IDbTransaction trans = null;
            try
			{
                trans = _db.Connection.BeginTransaction();
                // The procedure name is set right after creation, with the same result as passing
                // it to CreateSpCommand.
                IDbCommand cmd = _db.CreateSpCommand("");
                cmd.Transaction = trans;
                cmd.CommandText = "spResignUserFromTask";
				_db.AddInt64Param(cmd, "@TaskID", TaskID);
				ret = cmd.ExecuteNonQuery();
				cmd.Parameters.Clear();

				foreach (long UserID in UserIDs)
				{
                    cmd = _db.CreateSpCommand("spAssignTaskToUser");
                    cmd.Transaction = trans;
					_db.AddInt64Param(cmd, "@TaskID", TaskID);
					_db.AddInt64Param(cmd, "@UserID", UserID);
					ret = cmd.ExecuteNonQuery();
				}
                trans.Commit();
			}
            catch (Exception e)
            {
                try
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                    }
                }
                catch (Exception ex)
                {
                    ReportException(ex);
                }
				ReportException(e);
			}

			return ret > 0;
		}

		public IDNames GetTaskAssignedToUsers(long TaskID)
		{
			IDNames users = new IDNames();
			try
			{
				users = GetIDNames("spGetTaskAssignedToUsers", "@TaskID", TaskID);
			}
			catch(Exception e)
			{
				ReportException(e);
			}
			return users;
		}
        
		private long getInsertedIdentity(IDbCommand cmd)
		{
			cmd.Parameters.Clear();
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = "select @@IDENTITY";
			return Convert.ToInt64(cmd.ExecuteScalar());
		}

		/// <summary>
		/// Insert a meta data.
		/// 1) Before calling this function, MetaData meta 's listType, dataType
		/// fieldName, group id, are already filled.
		/// 2) After calling this function, MetaData's id is set.
		/// 
		/// If meta's data type is picklist, the caller must call InsertPickListValues
		/// to associate valid data into the system for the meta.
		/// </summary>
		/// <param name="meta">the meta to be inserted</param>
		/// <param name="GroupId">the group id this metadata be added into</param>
		/// <param name="DisplayOrder">the display order in the group</param>
		/// <returns>if success or failed</returns>
		public bool InsertMetaData(MetaData meta, long GroupId, int DisplayOrder)
		{
			// Only inserts the metadata row; no table column is added, unlike the two-argument
			// overload.
			return InsertMetaDataTable(meta, GroupId, DisplayOrder, null) > 0;
		}

		/// <summary>
		/// Insert a meta data whose display order is calculated automatically.
		/// 2) After calling this function, MetaData's id is set.
		/// </summary>
		/// <param name="meta">the meta to be inserted</param>
		/// <param name="GroupId">the group id this metadata be added into</param>
		/// <returns>if success or failed</returns>
		public bool InsertMetaData(MetaData meta, long GroupId)
		{
			IDbTransaction trans = null;
			try
			{
				// max + 1 over all metadata rows, or 1 for an empty table, computed before the
				// transaction begins because GetScalarValue's text command is not given the
				// transaction.
				int DisplayOrder = GetScalarValue("select max(DisplayOrder) from MetaData");
				
				trans = _db.Connection.BeginTransaction();
				// The column and the metadata row are written in the same transaction, so with SQL
				// Server's transactional DDL a failure in either step rolls back both.
				AddNewColumnToTable(meta, trans);

				int ret = InsertMetaDataTable(meta, GroupId, DisplayOrder, trans);

				trans.Commit();
				return ret > 0;

			}
			catch (Exception e)
			{
				if (trans != null)
				{
					trans.Rollback();
				}
				throw e;
			}

		}

		public int InsertMetaDataTable(MetaData meta, long GroupId, int DisplayOrder, IDbTransaction tran)
		{
			IDbCommand cmd = _db.CreateSpCommand("spInsMetaData");
			if (tran != null)
			{
				cmd.Transaction = tran;
			}
			_db.AddStringParam(cmd, "@FldName", meta.FieldName, 64);
			_db.AddStringParam(cmd, "@DisplayName", meta.DisplayName, 64);
			_db.AddInt16Param(cmd, "@DataType", (short)meta.DataType);
			_db.AddBoolParam(cmd, "@Customizable", meta.Customizable);
			_db.AddInt64Param(cmd, "@GroupId", GroupId);
			_db.AddInt32Param(cmd, "@DisplayOrder", DisplayOrder);
			_db.AddInt32Param(cmd, "@Width", meta.Width);
			_db.AddInt32Param(cmd, "@Height", meta.Height);

			int ret = cmd.ExecuteNonQuery();
			meta.ID = getInsertedIdentity(cmd);
			return ret;
		}

		/// <summary>
		/// Add the column to the real physical table.
		/// </summary>
		/// <param name="meta"></param>
		/// <param name="tran"></param>
        protected virtual void AddNewColumnToTable(MetaData meta, IDbTransaction tran)
        {
			// Maps the field's data type to a column type and adds a nullable column named after
			// the field to the list's table. Example: a BigInt field Cost on the bug list gives
			// alter table Bug add [Cost] bigint null. Pick lists and durations also become bigint.
			string strDataType = string.Empty;
			switch (meta.DataType)
			{
				case EnumDataType.Int:
					strDataType = "int";
					break;
				case EnumDataType.BigInt:
				case EnumDataType.Duration:
				case EnumDataType.PickList:
					strDataType = "bigint";
					break;
				case EnumDataType.String:
					strDataType = "nchar(128)";
					break;
				case EnumDataType.BigString:
					strDataType = "ntext";
					break;
				case EnumDataType.Bool:
					strDataType = "bit";
					break;
				case EnumDataType.Date:
				case EnumDataType.DateTime:
					strDataType = "datetime";
					break;
			}

			// The table name comes from the metadata's own list type, not from the group it is
			// added to.
			string tableName = GetTableNameFromListType(meta.ListType);
			string fieldName = ColumnName(meta);
			string alterSql = string.Format("alter table {0} add [{1}] {2} null",
				tableName, fieldName, strDataType);

			IDbCommand cmd = _db.CreateTxtCommand(alterSql);
			cmd.Transaction = tran;
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// The field's column name for a bracketed identifier: closing brackets are doubled so that
		/// the name stays inside one bracketed identifier; for example a]b becomes [a]]b].
		/// </summary>
		protected static string ColumnName(MetaData meta)
		{
			return (meta.FieldName ?? string.Empty).Replace("]", "]]");
		}

		/// <summary>
		/// Only bug, feature and task map to a table; other values give an empty string.
		/// </summary>
		public static string GetTableNameFromListType(EnumListType ListType)
		{
			String strTableName = string.Empty;
			switch (ListType)
			{
				case EnumListType.Bug:
					strTableName = "Bug";
					break;
				case EnumListType.Feature:
					strTableName = "Feature";
					break;
				case EnumListType.Task:
					strTableName = "Task";
					break;
			}
			return strTableName;
		}

		/// <summary>
		/// Updates display name, size and group only; field name and data type are left alone, so
		/// the physical column stays as created. GroupId is narrowed to int.
		/// </summary>
		public bool UpdateMetaData(MetaData meta, long GroupId)
		{
			int ret = 0;
            
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spUpdMetaData");

				_db.AddInt64Param(cmd, "@ID", meta.ID);
				_db.AddStringParam(cmd, "@DisplayName", meta.DisplayName, 64);
				_db.AddInt32Param(cmd, "@Width", meta.Width);
				_db.AddInt32Param(cmd, "@Height", meta.Height);
				_db.AddInt32Param(cmd, "@GroupId", (int)GroupId);

				ret = cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				ReportException(e);
			}

			
			return ret > 0;
		}

		public virtual bool DeleteMetaData(MetaData meta)
		{
			// Runs spDelMetaData inside a transaction and wraps failures with the procedure name;
			// this method issues no ALTER TABLE itself.
			IDbTransaction tran = null;
			int ret = 0;
			string strSql = string.Empty;
			try
			{
				tran = _db.Connection.BeginTransaction();
                strSql ="spDelMetaData";
				IDbCommand cmd = _db.CreateSpCommand(strSql);
				cmd.Transaction = tran;
				_db.AddInt64Param(cmd, "@ID", meta.ID);
				 ret = cmd.ExecuteNonQuery();
				tran.Commit();
			}
			catch (Exception e)
			{
				if (tran != null)
				{
					tran.Rollback();
				}
				   
				throw new DALException(strSql, e);
			}
			return ret > 0;
        }

		/// <summary>
		/// Adds a picklist meta data value into the database.
		/// </summary>
		/// <param name="MetaID">the  meta data id</param>
		/// <param name="strValue">the new picklist value</param>
		public bool InsertPickListValue(long MetaID, string strValue, bool isDefault)
		{
			int ret = 0;

			// Display order is max + 1 over every ListValues row, not just this field's, and is
			// read before the transaction starts.
			int DisplayOrder = GetScalarValue("select max(DisplayOrder) from ListValues");

			string strSql = string.Empty;
			IDbCommand cmd = null;
			IDbTransaction tran = null;
			try
			{
				tran = _db.Connection.BeginTransaction();

				if (isDefault)
				{
					// The other defaults are cleared first, inside the same transaction, so only
					// the new value can keep the default flag.
					ResetDefaultFlagForListValues(MetaID, tran);
				}
				strSql = "spInsMetaDataListValue";
				cmd = _db.CreateSpCommand(strSql);
				cmd.Transaction = tran;
				_db.AddInt64Param(cmd, "@MetaID", MetaID);
				_db.AddStringParam(cmd, "@Value", strValue, 256);
				_db.AddInt32Param(cmd, "@displayOrder", DisplayOrder);
				_db.AddBoolParam(cmd, "@isDefault", isDefault);
				ret = cmd.ExecuteNonQuery();
                tran.Commit();
			}
			catch (Exception e)
			{
				if (tran != null)
				{
					tran.Rollback();
				}
				throw new DALException(strSql, e);
			}
			return ret > 0;
        }

		public bool UpdatePickListValue(long MetaDataId, long ListValueId, string strValue, bool isDefault)
		{
			int ret = 0;
			IDbTransaction tran = null;
			string strSql = string.Empty;
			try
			{
                tran = _db.Connection.BeginTransaction();

				// Only one value per field should be the default, so the flags are cleared when
				// this value becomes the default; the update below sets this value's own flag.
				if (isDefault)
				{
					ResetDefaultFlagForListValues(MetaDataId, tran);
				}

				strSql = "spUpdMetaDataListValue";
				IDbCommand cmd = _db.CreateSpCommand(strSql);
				cmd.Transaction = tran;
				_db.AddInt64Param(cmd, "@Id", ListValueId);
				// The value is sized to 255 here but 256 in the insert.
				_db.AddStringParam(cmd, "@Value", strValue, 255);
				_db.AddBoolParam(cmd, "@IsDefault", isDefault);

				ret = cmd.ExecuteNonQuery();
				tran.Commit();
			}
			catch (Exception e)
			{
				if (tran != null)
				{
					tran.Rollback();
				}
				throw new DALException(strSql, e);
			}
			
			return ret > 0;
		}

		/// <summary>
		/// Clears the default flag of every pick-list value of the field; always called within the
		/// caller's transaction.
		/// </summary>
		private void ResetDefaultFlagForListValues(long MetaId, IDbTransaction tran)
		{
			string strSql = "update ListValues set IsDefault=0 where MetaDataId=" + MetaId.ToString();
			IDbCommand cmd = _db.CreateTxtCommand(strSql);
			cmd.Transaction = tran;
			cmd.ExecuteNonQuery();
		}

		public void SwapPickListValueDisplayOrder(long id1, long id2)
		{
			SwapDisplayOrder("ListValues", id1, id2);
		}

		/// <summary>
		/// Reads both rows' display orders, then gives each row the other's order in one
		/// transaction. If either id has no row, it returns without changes. Example: id 4 with
		/// order 2 and id 9 with order 5 end up with orders 5 and 2.
		/// </summary>
		private void SwapDisplayOrder(string tableName, long id1, long id2)
		{
			int DisplayOrder1 = 0; 
			int DisplayOrder2 = 0;

			string strSql = string.Format("select Id, DisplayOrder from {2} where id in ({0}, {1}) order by Id", id1, id2, tableName);
			IDbCommand cmd = _db.CreateTxtCommand(strSql);
			IDataReader dr = cmd.ExecuteReader();
			if (dr.Read())
			{
				// Rows come back ordered by Id, so id1 and id2 are reassigned in that order; since
				// the swap is symmetric the result does not change.
				id1 = Convert.ToInt64(dr.GetValue(0));
				DisplayOrder1 = dr.GetInt32(1);
			}
			else
			{
				dr.Close();
				return;
			}
			if (dr.Read())
			{
				id2 = Convert.ToInt64(dr.GetValue(0));
				DisplayOrder2 = dr.GetInt32(1);
			}
			else
			{
				dr.Close();
				return;
			}
			// The reader is closed before the transaction begins, because the updates use the same
			// connection.
			dr.Close();

			strSql = "update {2} set DisplayOrder={0} where Id={1}";

			IDbTransaction tran = null;
			try
			{
				tran = _db.Connection.BeginTransaction();

				cmd = _db.CreateTxtCommand(string.Format(strSql, DisplayOrder2, id1, tableName));
				cmd.Transaction = tran;
				cmd.ExecuteNonQuery();

				cmd = _db.CreateTxtCommand(string.Format(strSql, DisplayOrder1, id2, tableName));
				cmd.Transaction = tran;
				cmd.ExecuteNonQuery();

				tran.Commit();
			}
			catch (Exception e)
			{
				if (tran != null)
				{
					tran.Rollback();
				}
				throw new DALException(strSql, e);
			}
		}

		public bool DeletePickListValue(long ID)
		{
            // Removes one pick-list value by its own id through the generic delete helper.
            return DeleteRecord("spDelMetaDataListValue", "@ID", ID);
		}

		public IDNames GetMetaDataPickListValues(long MetaID)
		{
			IDNames values = new IDNames();
			// Values of one field in the procedure's order; no try block, so errors propagate.
			IDbCommand cmd = _db.CreateSpCommand("spGetPickListValues");
			_db.AddInt64Param(cmd, "@CustFldMetaDataID", MetaID);

			IDataReader dr = cmd.ExecuteReader();
			while (dr.Read())
			{
				IDName d = new IDName();
				d.ID = _db.GetInt64(dr, 0);
				d.Name = dr.GetString(1);
				values.Add(d);
			}
			dr.Close();

			return values;
		}

		public bool InsertMetaDataGroup(MetaDataGroup g, EnumListType ListType)
		{
			int ret = 0;

			// The SQL already adds 1 and GetScalarValue adds another, so with a current maximum of
			// 3 the new group gets 5; an empty table gives 1.
			int displayOrder = GetScalarValue("select max(displayOrder)+1 from MetaDataGroup");

			IDbCommand cmd = _db.CreateSpCommand("spInsMetaDataGroup");

			_db.AddStringParam(cmd, "@name", g.GroupName, 256);
			_db.AddInt32Param(cmd, "@listtype", (int)ListType);
			_db.AddInt32Param(cmd, "@DisplayOrder", displayOrder);

			ret = cmd.ExecuteNonQuery();
			// The identity is narrowed to int for GroupId.
			g.GroupId = (int)getInsertedIdentity(cmd);
			return ret > 0;
		}

		public bool UpdateMetaDataGroup(MetaDataGroup g)
		{
			int ret = 0;
			IDbCommand cmd = _db.CreateSpCommand("spUpdMetaDataGroup");
			_db.AddInt32Param(cmd, "@id", g.GroupId);
			_db.AddStringParam(cmd, "@name", g.GroupName, 64);
            ret = cmd.ExecuteNonQuery();
			return ret > 0;
		}

		public MetaData GetMetaData(long MetaId)
		{
			MetaData meta = null;
			// Reads six columns directly from MetaData; null when the id has no row. The result is
			// not cached.
			string strSql = string.Format(
				@"select id, DisplayName, FieldName, DataType, ListType, Customizable from MetaData where id={0}", MetaId);
			IDbCommand cmd = _db.CreateTxtCommand(strSql);
			
			IDataReader dr = cmd.ExecuteReader();

			if (dr.Read())
			{
				meta = new MetaData(
					_db.GetInt64(dr, 0),
					dr.GetString(1),
					dr.GetString(2),
					(EnumDataType)dr.GetInt32(3),
					(EnumListType)dr.GetInt32(4),
					dr.GetBoolean(5));
			}
			dr.Close();

			return meta;
		}

		/// <summary>
		/// Gets a meta data group collection. 
		/// </summary>
		/// <param name="ListType">list type</param>
		/// <returns>all metadatagroups</returns>
		public MetaDataGroups GetMetaDataGroups(EnumListType ListType)
		{
			// Loads and caches the list type's fields and groups on first use, then returns the
			// cached groups; unknown list types use the bug cache.
			switch (ListType)
			{
				case EnumListType.Feature:
					if (s_FeatureMetaDataGroup == null)
					{
                        s_FeatureMetaDataGroup = GetMetaDatasFromDB(EnumListType.Feature);
					}
                    return s_FeatureMetaDataGroup.Second;

				case EnumListType.Task:
					if (s_TaskMetaDataGroup == null)
					{
                        s_TaskMetaDataGroup = GetMetaDatasFromDB(EnumListType.Task);
					}
                    return s_TaskMetaDataGroup.Second;

				case EnumListType.Bug:
				default:
					if (s_BugMetaDataGroup == null)
					{
                        s_BugMetaDataGroup = GetMetaDatasFromDB(EnumListType.Bug);
					}
                    return s_BugMetaDataGroup.Second;
			}
		}

		/// <summary>
		/// Gets groups from the database
		/// </summary>
		/// <param name="ListType"></param>
		/// <returns></returns>
		private MetaDataGroups GetMetaDataGroupsFromDB(EnumListType ListType)
		{
			// Groups come first so that GetMetaDatasFromDB can attach each field to its group by
			// id.
			MetaDataGroups g = new MetaDataGroups();
			IDbCommand cmd = _db.CreateSpCommand("spGetMetaDataGroups");
			_db.AddInt16Param(cmd, "@ListType", (short)ListType);
			IDataReader dr = cmd.ExecuteReader();
			while (dr.Read())
			{
				// id, description(name)
				int ID = Convert.ToInt32(dr.GetValue(0));
				string Name = dr.GetString(1);

				MetaDataGroup group = new MetaDataGroup(ID, Name);
				g.Add(group);
			}
			dr.Close();
			return g;
		}

        /// <summary>
        /// This function gets meta datas and groups according to the
        /// list type.
        /// - first, get all meta datas from system table.
        /// - then, get all group informations.
        /// - create a MetaDatas object.
        /// - for every meta data record, first create a MetaData object,
        ///   get the data out from the record and add this MetaData 
        ///   into this MetaDatas object. if GroupId is not 0, 
        ///   then find the group by this id, add this MetaData object 
        ///   into this group.
        /// - read all list value records. For each record, create a 
        ///   IDName pair. search the MetaData object by MetaDataId 
        ///   from all MetaDatas, add this pair to the MetaData object.
        /// </summary>
        /// <param name="ListType">listtype, must be bug, feature or task</param>
        /// <returns></returns>
        public Pair GetMetaDatasFromDB(EnumListType ListType)
        {
            MetaDataGroups groups = GetMetaDataGroupsFromDB(ListType);
            MetaDatas metaDatas = new MetaDatas();

            // get all meta datas from system table
            IDbCommand cmd = _db.CreateSpCommand("spGetSysFieldMetaData");
            _db.AddInt16Param(cmd, "@ListType", (short)ListType);
            IDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                // id, DisplayName, FieldName, DataType, customizable, ListType, width, height, GroupId
                MetaData meta = new MetaData(ListType);
                meta.ID = _db.GetInt64(dr, 0);
                meta.DisplayName = dr.GetString(1);
                meta.FieldName = dr.GetString(2);
                meta.DataType = (EnumDataType)Convert.ToInt16(dr.GetValue(3));
                meta.Customizable = dr.GetBoolean(4);
                // Column 5, the list type, is not read; the ListType argument is used instead.
                meta.Width = dr.GetInt32(6);
                meta.Height = dr.GetInt32(7);
                int GroupId = Convert.ToInt32(dr.GetValue(8));
                MetaDataGroup g = groups.GetGroup(GroupId);
                // A field whose group id matches no loaded group is still added to metaDatas, just
                // without a Group.
                if (g != null)
                {
                    meta.Group = g;
                    g.Add(meta);
                }
                metaDatas.Add(meta);
            }
            dr.Close();

            // The field reader is closed before pick-list values are loaded, since that method
            // opens another reader on the connection.
            SetPickListValueForCustomizableMetaDataFromDB(metaDatas, ListType);

            return new Pair(metaDatas, groups);
        }

        /// <summary>
        /// Gets pick list values from the database for each customiable meta data.
        /// </summary>
        /// <param name="metas"></param>
        private void SetPickListValueForCustomizableMetaDataFromDB(MetaDatas metas, EnumListType ListType)
        {
            IDbCommand cmd = CreateListValuesCommand(ListType);

            IDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                // id, MetaDataId, ListValue..add this value into MetaData's CustomizableListValues
                IDName pair = new IDName();
                // The value id is read as Int32.
                pair.ID = dr.GetInt32(0);

                long MetaDataId = _db.GetInt64(dr, 1);
                pair.Name = dr.GetString(2);
                bool isDefaultValue = dr.GetBoolean(3);
                MetaData meta = metas.GetByID(MetaDataId);
                if (meta != null)
                {
                    // The list is created with a field's first value, so fields without values
                    // keep a null list.
                    if (meta.CustomizableListValues == null)
                    {
                        meta.SetCustomizableListValues(new IDNames());
                    }
                    meta.CustomizableListValues.Add(pair);
                    // If several values of a field are flagged as default, the last one read wins.
                    if (isDefaultValue)
                    {
                        meta.DefaultListValue = pair;
                    }
                }
            }
            dr.Close();
        }

        /// <summary>
        /// The query of every pick-list value of the list type's fields: value id, meta data id,
        /// value, default flag.
        /// </summary>
        protected virtual IDbCommand CreateListValuesCommand(EnumListType ListType)
        {
            // Ordered by display order, so each field's values are appended in that order.
            string sql = @"select lv.id, lv.MetaDataId, lv.ListValue, lv.IsDefault from metadata m 
                                inner join listvalues lv on lv.metadataid=m.id
                                inner join metadatagroup g on g.id=m.groupid
                                where g.listtype={0} order by lv.DisplayOrder, lv.MetaDataId";

            return _db.CreateTxtCommand(string.Format(sql, (short)ListType));
        }

		public MetaDatas GetSystemBugMetaDatas()
		{
			// Loads the cache on first use; later calls return the same object.
			if (s_BugMetaDataGroup == null)
			{
                s_BugMetaDataGroup = GetMetaDatasFromDB(EnumListType.Bug);
			}
            return s_BugMetaDataGroup.First;
		}

		public MetaDatas GetSystemFeatureMetaDatas()
		{
			if (s_FeatureMetaDataGroup == null)
			{
				s_FeatureMetaDataGroup = GetMetaDatasFromDB(EnumListType.Feature);
			}
            return s_FeatureMetaDataGroup.First;
		}

		public MetaDatas GetSystemTaskMetaDatas()
		{
			if (s_TaskMetaDataGroup == null)
			{
                s_TaskMetaDataGroup = GetMetaDatasFromDB(EnumListType.Task);
			}
            return s_TaskMetaDataGroup.First;
		}

		public void SwapMetaDataDisplayOrder(long id1, long id2)
		{
			// Same read-then-swap logic as SwapDisplayOrder, fixed to the MetaData table; a
			// missing id leaves both rows unchanged.
			int DisplayOrder1 = 0, DisplayOrder2 = 0;

			string strSql = string.Format("select Id, DisplayOrder from MetaData where id in ({0}, {1}) order by Id", id1, id2);
			IDbCommand cmd = _db.CreateTxtCommand(strSql);
			IDataReader dr = cmd.ExecuteReader();
			if (dr.Read())
			{
				id1 = Convert.ToInt64(dr.GetValue(0));
				DisplayOrder1 = dr.GetInt32(1);
			}
			else
			{
				dr.Close();
				return;
			}
			if (dr.Read())
			{
				id2 = Convert.ToInt64(dr.GetValue(0));
				DisplayOrder2 = dr.GetInt32(1);
			}
			else
			{
				dr.Close();
				return;
			}
			dr.Close();

			strSql = "update MetaData set DisplayOrder={0} where Id={1}";

			IDbTransaction tran = null;
			try
			{
				tran = _db.Connection.BeginTransaction();

				cmd = _db.CreateTxtCommand(string.Format(strSql, DisplayOrder2, id1));
				cmd.Transaction = tran;
				cmd.ExecuteNonQuery();

				cmd = _db.CreateTxtCommand(string.Format(strSql, DisplayOrder1, id2));
				cmd.Transaction = tran;
				cmd.ExecuteNonQuery();

				tran.Commit();
			}
			catch (Exception e)
			{
				if (tran != null)
				{
					tran.Rollback();
				}
				throw new DALException(strSql, e);
			}
		}

        /// <summary>
        /// Insert a filter into the system.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="CreatedByUserID"></param>
        /// <param name="sListType"></param>
        /// <returns></returns>
        protected bool InsertFilter(Filter filter, long CreatedByUserID, short sListType)
        {
            // Inserts the filter header, marks it as the default when requested, and then inserts
            // each condition, all in one transaction on the command's connection. A zero row count
            // rolls back and returns false.
            IDbTransaction tran = null;
            int ret = 0;
            try
            {
                IDbCommand cmd = _db.CreateSpCommand("spInsFilter");
                tran = cmd.Connection.BeginTransaction();
                cmd.Transaction = tran;

                AddIdentityParam(cmd, "@ID");
                _db.AddStringParam(cmd, "@Name", filter.Name, 64);
                _db.AddStringParam(cmd, "@Description", filter.Description);
                _db.AddInt16Param(cmd, "@ListType", sListType);
                _db.AddBoolParam(cmd, "@Public", filter.Public);
                _db.AddInt64Param(cmd, "@CreatedByUserID", CreatedByUserID);

                ret = cmd.ExecuteNonQuery();
                if (ret == 0)
                {
                    tran.Rollback();
                    return false;
                }

                // The id must be read before the command is reused for conditions, since
                // InsertCondition clears its parameters.
                filter.ID = ReadIdentityParam(cmd, "@ID");

                if (filter.Default)
                {
                    SetDefaultFilter(filter.ID, CreatedByUserID, tran);
                }

                Conditions conditions = filter.Conditions;
                foreach (Condition c in conditions)
                {
                    // The same command is reused for every condition, and InsertCondition switches
                    // its procedure and parameters.
                    InsertCondition(c, filter.ID, cmd);
                }

                tran.Commit();

            }
            catch (Exception e)
            {
                if (tran != null)
                {
                    tran.Rollback();
                }
                // Exceptions are rethrown after the rollback rather than wrapped.
                throw e;
            }
            return ret > 0;
        }

        /// <summary>
        /// Insert a filter and its conditions(/sort condictions if any) to the system
        /// </summary>
        /// <param name="filter">the filter to be inserted</param>
        /// <param name="CreatedByUserID">the user who creator the filter</param>
        /// <returns>true: success, flase:failed</returns>
        public bool InsertBugFilter(Filter filter, long CreatedByUserID)
        {
            // The list-type wrappers differ only in the list type stored with the filter.
            return InsertFilter(filter, CreatedByUserID, (short)EnumListType.Bug);
        }

        public bool InsertFeatureFilter(Filter filter, long CreatedByUserID)
        {
            return InsertFilter(filter, CreatedByUserID, (short)EnumListType.Feature);
        }

        public bool InsertTaskFilter(Filter filter, long CreatedByUserID)
        {
            return InsertFilter(filter, CreatedByUserID, (short)EnumListType.Task);
        }

        /// <summary>
        /// Update the filter and filter's condition to the system
        /// </summary>
        /// <param name="filter">the filter to be updated</param>
        public bool UpdateFilter(Filter filter)
		{
			// Updates the header, deletes all of the filter's conditions and reinserts the current
			// ones, then sets the default when requested, all in one transaction. The result
			// reflects only the header update.
			IDbTransaction tran = null;
			int ret=0;

			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spUpdFilter");
				tran = cmd.Connection.BeginTransaction();
				cmd.Transaction = tran;

				_db.AddInt64Param(cmd, "@ID", filter.ID);
				_db.AddStringParam(cmd, "@Name", filter.Name, 64);
				_db.AddStringParam(cmd, "@Description", filter.Description);
				_db.AddBoolParam(cmd, "@Public", filter.Public);
				ret = cmd.ExecuteNonQuery();

				DeleteFilterConditions(cmd, filter.ID);

				Conditions conditions = filter.Conditions;
				foreach (Condition c in conditions)
				{
					InsertCondition(c, filter.ID, cmd);
				}

				if (filter.Default)
				{
					SetDefaultFilter(filter.ID, tran);
				}
				tran.Commit();
			}
			catch (Exception e)
			{
				if (tran != null)
				{
					tran.Rollback();
				}
				ReportException(e);
			}

			return ret > 0;	
		}

		private void SetDefaultFilter(long FilterID, IDbTransaction tran)
		{
			// Runs spSetUserDefaultFilter with the filter id as its only parameter.
			IDbCommand cmd = _db.CreateSpCommand("spSetUserDefaultFilter");
			cmd.Transaction = tran;
			_db.AddInt64Param(cmd, "@FilterID", FilterID);
			cmd.ExecuteNonQuery();
		}

		private void SetDefaultFilter(long FilterID, long UserID, IDbTransaction tran)
		{
			IDbCommand cmd = _db.CreateSpCommand("spSetUserDefaultFilter");
			cmd.Transaction = tran;
			_db.AddInt64Param(cmd, "@FilterID", FilterID);
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Repoints the given command to the condition delete procedure and clears its parameters,
		/// so the command can be reused afterwards.
		/// </summary>
		protected bool DeleteFilterConditions(IDbCommand cmd, long FilterID)
		{
			int ret = 0;

			try
			{
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "spDelSysFilterCondition";
				cmd.Parameters.Clear();
				_db.AddInt64Param(cmd, "@ID", FilterID);
				ret = cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				ReportException(e);
			}

			return ret > 0;
		}

		/// <summary>
		/// Deletes a filter.
		/// </summary>
		/// <param name="FilterID">the ID of the filter to be deleted</param>
		/// <returns></returns>
        public bool DeleteFilter(long FilterID)
		{
			int ret = 0;
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spDelFilter");
				_db.AddInt64Param(cmd, "@ID", FilterID);
				ret = cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				ReportException(e);
			}

			return ret > 0;
		}

		/// <summary>
		/// Insert a condition
		/// </summary>
		/// <param name="con">the condition to be inserted</param>
		/// <param name="FilterID">the filter's id</param>
		/// <param name="cmd"></param>
		/// <returns>true if the condition was inserted</returns>
        private bool InsertCondition(Condition con, long FilterID, IDbCommand cmd)
        {
			// Reconfigures the shared command for one condition insert. The value is stored as a
			// string produced with the shared builder, at most 256 characters. con.ID gets the new
			// id, or 0 when nothing was inserted; the finally block clears parameters even on
			// failure, and exceptions propagate to the caller's rollback.
			int ret = 0;
			try
			{
				cmd.CommandText = "spInsSysFilterCondition";
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.Parameters.Clear();

				AddIdentityParam(cmd, "@ID");
				_db.AddInt64Param(cmd, "@MetaDataID", con.FieldMetaDataID);
				_db.AddInt16Param(cmd, "@Operator", (short)con.Operator);
				_db.AddStringParam(cmd, "@Value", con.GetDatabaseStoreStringValue(s_queryBuilder),
                    256);
				_db.AddInt16Param(cmd, "@LogicAndOr", (short)con.Logic);
				_db.AddInt16Param(cmd, "@Sequence", con.Sequence);
				_db.AddInt64Param(cmd, "@InFilterID", FilterID);

				ret = cmd.ExecuteNonQuery();
				if (ret > 0)
				{
					con.ID = ReadIdentityParam(cmd, "@ID");
				}
                else
                {
                    con.ID = 0;
                }

			}
			finally
			{
				cmd.Parameters.Clear();
			}
			return ret > 0;
		}

		/// <summary>
		/// Edit a condition
		/// </summary>
		/// <param name="con">the condition to be edited</param>
		/// <param name="cmd"></param>
		/// <returns>true or false</returns>
        public bool UpdateCondition(Condition con, IDbCommand cmd)
		{
			// Adds parameters without clearing first and keeps the command's existing CommandType,
			// so the caller must pass a stored-procedure command that holds none of these
			// parameters; they are cleared afterwards.
			int ret = 0;

			try
			{
                cmd.CommandText = "spUpdSysFilterCondition";

                _db.AddInt64Param(cmd, "@ID", con.ID);
				_db.AddInt64Param(cmd, "@SysMetaDataID", con.FieldMetaDataID);
				_db.AddInt16Param(cmd, "@Operator", (short)con.Operator);
				_db.AddStringParam(cmd, "@Value", con.StrValue, 256);
				_db.AddInt16Param(cmd, "@LogicAndOr", (short)con.Logic);
				ret = cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			cmd.Parameters.Clear();

			return ret > 0;
		}

		/// <summary>
		/// Deletes a bug filter's all conditions
		/// </summary>
		/// <param name="FilterID">filter's ID</param>
        public bool DeleteFilterConditions(long FilterID)
		{
			int ret = 0;
			try
			{
				
				// Uses spDelSysFilterConditions with @FilterID, a different procedure from the
				// overload that reuses a command.
				IDbCommand cmd = _db.CreateSpCommand("spDelSysFilterConditions");
				_db.AddInt64Param(cmd, "@FilterID", FilterID);
				ret = cmd.ExecuteNonQuery();
			}
			catch (Exception e)
			{
				ReportException(e);
			}
			return ret > 0;
		}
        
		/// <summary>
		/// Gets a user's filters for a list type
		/// </summary>
		/// <param name="UserID">the user's ID</param>
		/// <param name="ListType">the list type</param>
		/// <returns>the filters' header info</returns>
        private Filters GetUserFilters(long UserID, short ListType)
        {
            // Reads the user's default filter id first, then the filter headers, marking the one
            // whose id matches. When the scalar is null the default id stays 0.
            Filters filters = new Filters();
			try
			{
                long DefaultFilterId = 0;
                IDbCommand cmd = _db.CreateSpCommand("spGetUserDefaultFilter");
                _db.AddInt64Param(cmd, "@UserID", UserID);
                _db.AddInt16Param(cmd, "@ListType", ListType);
                object result = cmd.ExecuteScalar();
                if (result != null)
                {
                    DefaultFilterId = Convert.ToInt64(result);
                }
				
                cmd = _db.CreateSpCommand("spGetUserFilter");
				_db.AddInt64Param(cmd, "@UserID", UserID);
				_db.AddInt16Param(cmd, "@ListType", ListType);
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					Filter filter = new Filter();
					filter.ID = _db.GetInt64(dr, 0);
					filter.Name = dr.GetString(1);
					filter.Description = dr.GetString(2);
					filter.Public = dr.GetBoolean(3);
					filter.Default = filter.ID == DefaultFilterId;
					filters.Add(filter);
				}
				dr.Close();
			}
			catch (Exception e)
			{
				ReportException(e);
			}

			return filters;
		}

        public Filters GetUserBugFilters(long UserID)
        {
            return GetUserFilters(UserID, (short)EnumListType.Bug);
        }

        public Filters GetUserFeatureFilters(long UserID)
        {
            return GetUserFilters(UserID, (short)EnumListType.Feature);
        }

        public Filters GetUserTaskFilters(long UserID)
        {
            return GetUserFilters(UserID, (short)EnumListType.Task);
        }

        private long GetUserDefaultFilterID(long UserID, short ListType)
        {
            // Stays 0 when the user has no default filter for the list type.
            long ID = 0;
            try
            {
                IDbCommand cmd = _db.CreateSpCommand("spGetUserDefaultFilter");
                _db.AddInt64Param(cmd, "@UserID", UserID);
                _db.AddInt16Param(cmd, "@ListType", ListType);
                IDataReader dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    ID = Convert.ToInt64(dr.GetValue(0));
                }
                dr.Close();
            }
            catch (Exception e)
            {
                ReportException(e);
            }
            return ID;
        }

        public long GetDefaultUserBugFilterID(long UserID)
        {
            return GetUserDefaultFilterID(UserID, (short)EnumListType.Bug);
        }

        public long GetDefaultUserFeatureFilterID(long UserID)
        {
            return GetUserDefaultFilterID(UserID, (short)EnumListType.Feature);
        }

        public long GetDefaultUserTaskFilterID(long UserID)
        {
            return GetUserDefaultFilterID(UserID, (short)EnumListType.Task);
        }

		// get MetaData by id
		private MetaData GetMetaDataById(long id)
		{
			// Looks the id up in the bug, feature and task caches in that order, so all three must
			// already be loaded.
			MetaData meta = s_BugMetaDataGroup.First.GetByID(id);
			if (meta == null)
			{
				meta = s_FeatureMetaDataGroup.First.GetByID(id);
				if (meta == null)
				{
					meta = s_TaskMetaDataGroup.First.GetByID(id);
				}
			}
			return meta;
		}

		public Conditions GetFilterConditions(long FilterID)
		{
			// Conditions whose metadata is in no cache are skipped. Column 2 is not read, and
			// column 5, the logic operator, is read as a byte.
			Conditions conditions = new Conditions();
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spGetFilterConditions");
				_db.AddInt64Param(cmd, "@FilterID", FilterID);
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					Condition con = new Condition();
					con.ID = _db.GetInt64(dr, 0);
					con.ConditionMetaData = GetMetaDataById(_db.GetInt64(dr, 1));
					if (con.ConditionMetaData != null)
					{
						con.Operator = (EnumOperator)dr.GetInt16(3);
						SetConditionValue(con, dr.GetString(4));
						con.Logic = (EnumLogicAndOr)dr.GetByte(5);
						con.Sequence = dr.GetInt16(6);
						conditions.Add(con);
					}
				}
				dr.Close();
			}
			catch (Exception e)
			{
				throw e;
			}

			return conditions;
		}

        /// <summary>
        /// Converts a stored string back to the value type of the condition's field. Bool is true
        /// only for "1", so "0" and "true" both give false. Date and DateTime are parsed from a
        /// long, and pick lists keep only the id with an empty name. Other types leave Value
        /// unchanged.
        /// </summary>
        public static void SetConditionValue(Condition cond, string strVal)
        {
            switch (cond.DataType)
            {
                case EnumDataType.String:
                case EnumDataType.BigString:
                    cond.Value = strVal;
                    break;
                case EnumDataType.Bool:
                    cond.Value = strVal.Equals("1");
                    break;
                case EnumDataType.Date:
                    cond.Value = Date.Parse(long.Parse(strVal));
                    break;
                case EnumDataType.DateTime:
                    cond.Value = DateTime.FromBinary(long.Parse(strVal));
                    break;
                case EnumDataType.Duration:
                    cond.Value = new Duration(Convert.ToInt32(strVal));
                    break;
                case EnumDataType.BigInt:
                    cond.Value = Convert.ToInt64(strVal);
                    break;
                case EnumDataType.Int:
                    cond.Value = Convert.ToInt32(strVal);
                    break;
                case EnumDataType.PickList:
                    long id = Convert.ToInt64(strVal);
                    cond.Value = new IDName(id, "");
                    break;
                default:
                    break;
            }
        }

		public Filter GetFilterDetail(long FilterID)
		{
			Filter filter;
			try
			{
				filter = new Filter();
				IDbCommand cmd = _db.CreateSpCommand("spGetFilterDetail");
				_db.AddInt64Param(cmd, "@ID", FilterID);

				short sListType = 0;
				long CreatedByUserID = 0;

				IDataReader dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					filter.ID = _db.GetInt64(dr, 0);
					filter.Name = dr.GetString(1);
					filter.Description = dr.GetString(2);
					filter.Public = dr.GetBoolean(3);
					sListType = Convert.ToInt16(dr.GetValue(4));
					CreatedByUserID = _db.GetInt64(dr, 5);
				}
				dr.Close();
				// When no row matched, the default lookup still runs, with user 0 and list type 0,
				// and the filter returned is empty.
				long DefaultID = GetUserDefaultFilterID(CreatedByUserID, sListType);
				filter.Default = (filter.ID == DefaultID);
			}
			catch (Exception e)
			{
				ReportException(e);
				return null;
			}
	
			return filter;
		}

		/// <returns>null if failed</returns>
		public IDName GetFilterCreatedBy(long FilterID)
		{
			IDName ret;
			try
			{
				// A Filter serves as the IDName instance; only ID and Name are filled.
				ret = new Filter();
				IDbCommand cmd = _db.CreateSpCommand("spGetFilterCreatedBy");
				_db.AddInt64Param(cmd, "@ID", FilterID);
				IDataReader dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					ret.ID = _db.GetInt64(dr, 0);
					ret.Name = dr.GetString(1);
				}
				dr.Close();

			}
			catch (Exception e)
			{
				ReportException(e);
				return null;
			}
			return ret;
		}

		/// <summary>
		/// Reads only the id, field name and data type of each searchable field; the id is read as
		/// Int32.
		/// </summary>
		private MetaDatas GetSearchFields(EnumListType ListType)
		{
			MetaDatas cols = new MetaDatas();
			try
			{
				IDbCommand cmd = _db.CreateSpCommand("spGetSearchField");
				_db.AddInt32Param(cmd, "@ListType", (short)ListType);
				IDataReader dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					MetaData meta = new MetaData(ListType);
					meta.ID = dr.GetInt32(0);
					meta.FieldName = dr.GetString(1);
                    meta.DataType = (EnumDataType)dr.GetInt16(2);
					cols.Add(meta);
				}
				dr.Close();
			}
			catch(Exception e)
			{
				ReportException(e);
			}
			return cols;
		}

		public MetaDatas GetBugSearchFields()
		{
            return GetSearchFields(EnumListType.Bug);
		}

		public MetaDatas GetFeatureSearchFields()
		{
			return GetSearchFields(EnumListType.Feature);
		}

		public MetaDatas GetTaskSearchFields()
		{
            return GetSearchFields(EnumListType.Task);
		}

        /// <summary>
        /// Sets user's option.
        /// </summary>
        /// <param name="UserID">user ID</param>
        /// <param name="uo">the user's option</param>
        /// <returns>false failed, otherwise success</returns>
        public bool SetUserOption(long UserID, UserOption uo)
        {
            int ret = 0;
            try
            {
                // Stores the page size; only RecNumPerPage is saved here.
                IDbCommand cmd = _db.CreateSpCommand("spSetUserOption");
                _db.AddInt64Param(cmd, "@UserID", UserID);
                _db.AddInt32Param(cmd, "@RecNumPerPage", uo.RecNumPerPage);
                ret = cmd.ExecuteNonQuery();
            }
            catch(Exception e)
            {
                ret = 0;
                ReportException(e);
                
            }
            return ret > 0;
       }

        public UserOption GetUserOption(long UserID)
        {
            // UserOption's defaults are kept when the user has no stored option.
            UserOption ret = new UserOption();
            try
            {
                IDbCommand cmd = _db.CreateSpCommand("spGetUserOption");
                _db.AddInt64Param(cmd, "@UserID", UserID);
                IDataReader dr = cmd.ExecuteReader();
                if( dr.Read())
                {
                    ret.RecNumPerPage = dr.GetInt32(0);
                }
                dr.Close();
            }
            catch(Exception e)
            {
                ReportException(e);
            }
            return ret;
        }

		/// <summary>
		/// Stores an exception and its inner chain in one transaction, each row pointing to the row
		/// of the exception that wraps it. Example: A wraps B wraps C; A is saved with parent 0 and
		/// gets id 10, B with parent 10 gets 11, and C with parent 11 gets 12.
		/// </summary>
		public bool SaveExceptions(Exception exp)
		{
            IDbTransaction tran = null;
			try
			{
                IDbCommand cmd = _db.CreateSpCommand("spInsException");
                tran = cmd.Connection.BeginTransaction();
                cmd.Transaction = tran;
                string Site;
				if (exp.TargetSite != null)
				{
					Site = exp.TargetSite.ToString();
				}
				else
				{
					Site = "";
				}

				AddIdentityParam(cmd, "@ID");
				_db.AddStringParam(cmd, "@Source", exp.Source);
				_db.AddStringParam(cmd, "@TargetSite", Site);
				// The timestamp is local time at the moment of saving.
				_db.AddDateTimeParam(cmd, "@CreatedDateTime", DateTime.Now);
				_db.AddStringParam(cmd, "@Message", exp.Message);
				_db.AddStringParam(cmd, "@StackTrace", exp.StackTrace);
				_db.AddStringParam(cmd, "@ExceptionType", exp.GetType().ToString());
				_db.AddInt64Param(cmd, "@OutterExceptionID", 0);
				cmd.ExecuteNonQuery();

				long newId = ReadIdentityParam(cmd, "@ID");

				// The same command is reused for every inner exception: only values change, and
				// @ID is read again after each insert.
				exp = exp.InnerException;
				while (exp != null)
				{
					if (exp.TargetSite != null)
					{
						Site = exp.TargetSite.ToString();
					}
					else
					{
						Site = "";
					}
					((IDataParameter)cmd.Parameters["@Source"]).Value = exp.Source;
					((IDataParameter)cmd.Parameters["@TargetSite"]).Value = Site;
					((IDataParameter)cmd.Parameters["@CreatedDateTime"]).Value = DateTime.Now;
					((IDataParameter)cmd.Parameters["@Message"]).Value = exp.Message;
					((IDataParameter)cmd.Parameters["@StackTrace"]).Value = exp.StackTrace;
					((IDataParameter)cmd.Parameters["@ExceptionType"]).Value = exp.GetType().ToString();
					((IDataParameter)cmd.Parameters["@OutterExceptionID"]).Value = newId;
					cmd.ExecuteNonQuery();
					newId = ReadIdentityParam(cmd, "@ID");
					exp = exp.InnerException;
				}

				tran.Commit();

                return true;
			}
			catch (Exception e)
			{
                if (tran != null)
				{
					tran.Rollback();
				}
				ReportException(e);
			}
			return false;
		}

        public Exceptions GetExceptions(long nExpID)
        {
            Exceptions es = new Exceptions();
            try
            {
                // Columns here start with Source at 0, while spGetAllExceptions returns the id
                // first, so the two procedures use different layouts.
                IDbCommand cmd = _db.CreateSpCommand("spGetExceptions");
                _db.AddInt64Param(cmd, "@ID", nExpID);
                IDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    ExceptionInfo exp = new ExceptionInfo();
                    exp.Source = dr.GetString(0);
                    exp.TargetSite = dr.GetString(1);
                    exp.CreateDateTime = dr.GetDateTime(2);
                    exp.Message = dr.GetString(3);
                    exp.StackTrace = dr.GetString(4);
                    exp.ExceptionType = dr.GetString(5);
                    es.Add(exp);
                }
                dr.Close();

            }
            catch(Exception e)
            {
                ReportException(e);
            }
            return es;
        }

        public Exceptions GetAllExceptions()
        {
            Exceptions es = new Exceptions();
            try
            {
                IDbCommand cmd = _db.CreateSpCommand("spGetAllExceptions");
                IDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    ExceptionInfo exp = new ExceptionInfo();
                    long l = _db.GetInt64(dr, 0);
                    exp.Source = dr.GetString(1);
                    exp.TargetSite = dr.GetString(2);
                    exp.CreateDateTime = dr.GetDateTime(3);
                    exp.Message = dr.GetString(4);
                    exp.StackTrace = dr.GetString(5);
                    exp.ExceptionType = dr.GetString(6);
                    es.Add(exp);
                }
                dr.Close();

            }
            catch (Exception e)
            {
                ReportException(e);
            }
            return es;
        }

		public bool RightsEnabled
		{
			set
			{
				// The setter updates every row of [system]; the getter below returns false when
				// the table has no row.
				IDbCommand cmd = _db.CreateTxtCommand("update [system] set RightEnabled=@v");
				_db.AddBoolParam(cmd, "@v", value);
				cmd.ExecuteNonQuery();
			}
			get
			{
				string strSql = "select RightEnabled from [system]";
				IDbCommand cmd = _db.CreateTxtCommand(strSql);
				object ret = cmd.ExecuteScalar();
				return ret != null && (bool)ret;
			}
		}

		public void  AddDefaultVisibleColumn( string strFieldName, int nWidth, bool bWrap, EnumAlign align, EnumListType listType )
		{
			// There is no catch block, so errors propagate to the caller.
			IDbCommand cmd = _db.CreateSpCommand( "spInsDefaultColumn" );
			 _db.AddStringParam( cmd, "@ColName",    strFieldName );
			 _db.AddInt32Param(  cmd, "@Width",      nWidth);
			 _db.AddBoolParam(   cmd, "@Wrap",       bWrap );
			 _db.AddInt16Param(  cmd, "@Align",      (short)align );
			 _db.AddInt16Param(  cmd, "@ListType",   (short)listType );
			 cmd.ExecuteNonQuery();
		}

        public long FirstRecordId
        {
            get
            {
                // Always 0 in this class.
                return 0;
            }
        }

        public virtual long AllProjectId
        {
            get
            {
                // Returns 0 here; being virtual, a subclass can return a different id, as with the
                // other virtual id properties below.
                return 0;
            }
        }

        public virtual long AllVersionId
        {
            get
            {
                return 0;
            }
        }

        public virtual long UnknownUserId
        {
            get
            {
                return 0;
            }
        }

        public virtual long UnknownCatId
        {
            get
            {
                return 0;
            }
        }

        public void SetBugMetaData(MiveRa.Utils.Pair<MiveRa.BLL.MetaDatas, MiveRa.BLL.MetaDataGroups> bugMeta)
        {
            // Sets the bug cache only while it is still empty; later calls are ignored, so the
            // first pair loaded or supplied stays in use.
            if (s_BugMetaDataGroup == null)
            {
                s_BugMetaDataGroup = bugMeta;
            }
        }

        public void SetFeatureMetaData(MiveRa.Utils.Pair<MiveRa.BLL.MetaDatas, MiveRa.BLL.MetaDataGroups> featureMeta)
        {
            // Feature counterpart of SetBugMetaData: ignored once the cache is filled.
            if (s_FeatureMetaDataGroup == null)
            {
                s_FeatureMetaDataGroup = featureMeta;
            }
        }

        public void SetTaskMetaData(MiveRa.Utils.Pair<MiveRa.BLL.MetaDatas, MiveRa.BLL.MetaDataGroups> taskMeta)
        {
            // Task counterpart of SetBugMetaData: ignored once the cache is filled.
            if (s_TaskMetaDataGroup == null)
            {
                s_TaskMetaDataGroup = taskMeta;
            }
        }

        /// <summary>
        /// Returns the scalar plus 1, or 1 when the query yields no row or NULL; a maximum of 7
        /// gives 8 and an empty table gives 1. It runs without a transaction, so callers invoke it
        /// before beginning one.
        /// </summary>
        public int GetScalarValue(string sql)
        {
            IDbCommand cmd = _db.CreateTxtCommand(sql);
            int ret = 1;
            object o = cmd.ExecuteScalar();
            if (o != null && !(o is DBNull))
            {
                ret = Convert.ToInt32(o) + 1;
            }
            return ret;
        }

		#endregion
	}
}
