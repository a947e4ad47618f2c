using System;
using System.Collections.Generic;
using System.Data;
using MiveRa.BLL;
using MiveRa.UI;

namespace MiveRa.DAL
{
    /// <summary>
    /// Data access implemented with Ms Access as back-end. The procedures of SqlDataAccess are
    /// saved queries of the same names in the Access database (Admin's Access_* scripts); this
    /// class does what Jet does differently: saved queries hold one statement and return no
    /// output parameters, lists are not paged by the database, and the reserved rows (All
    /// project and version, Unknown user and category) have the id 1.
    /// </summary>
    public class OleDbDataAccess : SqlDataAccess
    {
        private static BLL.Query.OleDbQueryBuilder s_oleDbQueryBuilder = new BLL.Query.OleDbQueryBuilder();

        public OleDbDataAccess(IDatabase db)
            : base(db)
        {
        }

        protected override BLL.Query.IQueryBuilder QueryBuilder
        {
            get { return s_oleDbQueryBuilder; }
        }

        /// <summary>
        /// The Jet insert queries have no output parameter.
        /// </summary>
        protected override void AddIdentityParam(IDbCommand cmd, string strParamName)
        {
        }

        /// <summary>
        /// @@IDENTITY on the same connection, in its own command so that a command reused for
        /// several inserts keeps its parameters.
        /// </summary>
        protected override long ReadIdentityParam(IDbCommand cmd, string strParamName)
        {
            IDbCommand idCmd = _db.CreateTxtCommand("select @@IDENTITY");
            idCmd.Transaction = cmd.Transaction;
            return Convert.ToInt64(idCmd.ExecuteScalar());
        }

        /// <summary>
        /// spInsUser returns no codes on Jet, so its checks run first: the login name and the
        /// user name must be given and the login name must be free.
        /// </summary>
        public override bool InsertUser(User user)
        {
            if (string.IsNullOrEmpty(user.LoginName))
            {
                throw new BLLException("Login name cannot be empty");
            }
            if (string.IsNullOrEmpty(user.UserName))
            {
                throw new BLLException("User name cannot be empty");
            }
            if (!CheckLoginName(user.LoginName))
            {
                throw new BLLException("Duplicate Login name");
            }
            return base.InsertUser(user);
        }

        /// <summary>
        /// spUpdUser returns no codes on Jet either: a login name in use by another user is
        /// refused here, as the SQL Server procedure refuses it.
        /// </summary>
        public override bool UpdateUser(User user)
        {
            User old = GetUserInfo(user.ID);
            if (old != null && !string.Equals(old.LoginName, user.LoginName, StringComparison.OrdinalIgnoreCase)
                && !CheckLoginName(user.LoginName))
            {
                throw new BLLException("Duplicate Login name");
            }
            return base.UpdateUser(user);
        }

        /// <summary>
        /// True when another role has this role's name (Jet compares text without case).
        /// </summary>
        private bool RoleNameTaken(Role role)
        {
            return GetAllRoles().Exists(r => r.ID != role.ID && string.Equals(r.Name, role.Name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A taken name is refused first, with the messages of SqlDataAccess. A new role also
        /// gets its [right] row, which UpdateRoleRight fills in.
        /// </summary>
        public override bool InsertRole(Role role)
        {
            if (RoleNameTaken(role))
            {
                throw new BLLException("Cannot add new role because role name " + role.Name + " already exists.");
            }
            bool ret = base.InsertRole(role);
            if (ret)
            {
                IDbCommand cmd = _db.CreateSpCommand("spInsRight");
                _db.AddInt64Param(cmd, "@RoleID", role.ID);
                cmd.ExecuteNonQuery();
            }
            return ret;
        }

        public override bool UpdateRole(Role role)
        {
            if (RoleNameTaken(role))
            {
                throw new DALException("Cannot update role because Role Name " + role.Name + " already exists.");
            }
            return base.UpdateRole(role);
        }

        /// <summary>
        /// The Jet spDelMetaData deletes the row (its rights, values and visible columns go with
        /// it by cascade); the field's column is dropped here, as the SQL Server procedure drops it.
        /// </summary>
        public override bool DeleteMetaData(MetaData meta)
        {
            bool ret = base.DeleteMetaData(meta);
            if (ret)
            {
                _db.CreateTxtCommand(string.Format("ALTER TABLE {0} DROP COLUMN [{1}]",
                    GetTableNameFromListType(meta.ListType), ColumnName(meta))).ExecuteNonQuery();
            }
            return ret;
        }

        protected override IDbCommand CreateDeleteMetaDataRightsCommand(long RoleID)
        {
            IDbCommand cmd = _db.CreateSpCommand("spDelRoleMetaDataRight");
            _db.AddInt64Param(cmd, "@RoleID", RoleID);
            return cmd;
        }

        protected override IDbCommand CreateListValuesCommand(EnumListType ListType)
        {
            IDbCommand cmd = _db.CreateSpCommand("spGetListTypeValues");
            _db.AddInt16Param(cmd, "@ListType", (short)ListType);
            return cmd;
        }

        /// <summary>
        /// The column of a new field, with Jet's types: Jet 4 has no bigint, so ids and durations
        /// are Long like the record tables' columns.
        /// </summary>
        protected override void AddNewColumnToTable(MetaData meta, IDbTransaction tran)
        {
            string strDataType = string.Empty;
            switch (meta.DataType)
            {
                case EnumDataType.Int:
                case EnumDataType.BigInt:
                case EnumDataType.Duration:
                case EnumDataType.PickList:
                    strDataType = "LONG";
                    break;
                case EnumDataType.String:
                    strDataType = "TEXT(128)";
                    break;
                case EnumDataType.BigString:
                    strDataType = "MEMO";
                    break;
                case EnumDataType.Bool:
                    strDataType = "BIT";
                    break;
                case EnumDataType.Date:
                case EnumDataType.DateTime:
                    strDataType = "DATETIME";
                    break;
            }

            string alterSql = string.Format("ALTER TABLE {0} ADD COLUMN [{1}] {2}",
                GetTableNameFromListType(meta.ListType), ColumnName(meta), strDataType);
            IDbCommand cmd = _db.CreateTxtCommand(alterSql);
            cmd.Transaction = tran;
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// The Jet list queries return every record, so the page is cut here: page 1 holds the
        /// first nPageSize records.
        /// </summary>
        private static void KeepPage<T>(List<T> list, int nPageNum, int nPageSize)
        {
            int nFirst = Math.Min((Math.Max(nPageNum, 1) - 1) * nPageSize, list.Count);
            list.RemoveRange(0, nFirst);
            if (list.Count > nPageSize)
            {
                list.RemoveRange(nPageSize, list.Count - nPageSize);
            }
        }

        public override BugList GetBugList(int nPageNum, int nPageSize, SortColumn sortedBy, ConditionsSet conditionsSet)
        {
            BugList list = base.GetBugList(nPageNum, nPageSize, sortedBy, conditionsSet);
            KeepPage(list, nPageNum, nPageSize);
            return list;
        }

        public override FeatureList GetFeatureList(int nPageNum, int nPageSize, SortColumn sortedBy, ConditionsSet conditionsSet)
        {
            FeatureList list = base.GetFeatureList(nPageNum, nPageSize, sortedBy, conditionsSet);
            KeepPage(list, nPageNum, nPageSize);
            return list;
        }

        public override TaskList GetTaskList(int nPageNum, int nPageSize, SortColumn sortedBy, ConditionsSet conditionsSet)
        {
            TaskList list = base.GetTaskList(nPageNum, nPageSize, sortedBy, conditionsSet);
            KeepPage(list, nPageNum, nPageSize);
            return list;
        }

        public override long AllProjectId
        {
            get { return 1; }
        }

        public override long AllVersionId
        {
            get { return 1; }
        }

        public override long UnknownUserId
        {
            get { return 1; }
        }

        public override long UnknownCatId
        {
            get { return 1; }
        }
    }
}
