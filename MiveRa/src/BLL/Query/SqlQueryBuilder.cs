/*
 * Builds T-SQL text for bugs, features and tasks from MetaData column descriptions and a
 * ConditionsSet. List queries page their results with a cursor: a first select orders the matching
 * IDs, the cursor copies one page of them into a table variable, and a second select returns the
 * full columns joined back to that table. Count, single-record, insert and update queries reuse
 * the same select-list, join and where helpers, and ConditionsSet calls back into this builder for
 * date and bool fragments. Table aliases b, f and tk are written here, so each MetaData's
 * MainTableAlias must use the same alias for its column references to resolve.
 */
using System;
using System.Linq;
using System.Text;

namespace MiveRa.BLL.Query
{
    public class SqlQueryBuilder : IQueryBuilder
    {
        #region public members
        /// <summary>
        /// Emits one batch: paging declarations, the cursor's ID select, the cursor loop, then the
        /// detail select. Joins and the where clause are written twice because the two selects are
        /// separate statements and each needs the joined aliases for its select list, order by and
        /// conditions.
        /// </summary>
        public string GetBugListQuery(int pageNbr, int recPerPage, MetaDatas meta, MiveRa.UI.SortColumn sortedBy, ConditionsSet condSet)
        {
            var sb = new StringBuilder(1024);

            prepareListQuery(sb, pageNbr, recPerPage);

            // AssignedTo joins are added only when a condition uses AssignedTo. Both selects get
            // the same flag, so the where clause finds the same aliases in each.
            bool hasAssignedTo = condSet.ContainAssignedTo;

            // Must come directly after prepareListQuery, whose text ends with "CURSOR ... FOR", so
            // this select, its joins, filter and order by become the cursor's query.
            sb.AppendLine("select b.ID from bug b ");

            AppendOutterJoin(sb, meta, hasAssignedTo);

            AppendWhereClause(condSet, sb);

            AppendOrderBy(sb, sortedBy);

            AppendOpenCursor(sb);

            AppendSelectStatement(sb, meta);

            // The inner join to @tblPK keeps only the IDs of the current page. Ordering by t.ID,
            // the identity given to each row as it was inserted, restores the cursor's sort order.
            sb.Append(" from bug b inner join @tblPK t on b.id = t.PK ");

            AppendOutterJoin(sb, meta, hasAssignedTo);

            AppendWhereClause(condSet, sb);

            sb.AppendLine("order by t.ID");

            return sb.ToString();

        }

        /// <summary>
        /// Passes this builder to the conditions so they can ask it for SQL fragments. When the
        /// conditions produce empty text nothing is appended, so an empty ConditionsSet gives an
        /// unfiltered query.
        /// </summary>
        private void AppendWhereClause(ConditionsSet condSet, StringBuilder sb)
        {
            string str = condSet.GetSql(this);

            if (str.Length > 0)
            {
                sb.AppendLine("where " + str);
            }

        }

        /// <summary>
        /// Counts distinct IDs in the derived table x because left outer joins can repeat a record
        /// when a linked table has several matching rows. The result is the number of records, not
        /// the number of joined rows.
        /// </summary>
        public string GetAllBugCount(MetaDatas metas, ConditionsSet condSet)
        {
            var sb = new StringBuilder(1024);
            sb.Append("select count(*) from (");
            sb.AppendLine("select distinct b.ID from bug b ");

            AppendOutterJoin(sb, metas, condSet.ContainAssignedTo);

            AppendWhereClause(condSet, sb);

            sb.Append(") x");
            return sb.ToString();
        }

        /// <summary>
        /// Writes a comma-separated column list in metadata order and skips AssignedTo entries. A
        /// pick-list field adds its own column plus the linked value field under its alias, which
        /// relies on AppendOutterJoin having joined that alias. Example: Title (text) then Status
        /// (pick list, alias st, value field name, alias StatusName) on table b give "select
        /// b.[Title], b.[Status], [st].[name] as [StatusName]".
        /// </summary>
        private void AppendSelectStatement(StringBuilder sb, MetaDatas meta)
        {
            sb.Append("select ");

            bool firstInserted = true;
            foreach (MetaData md in meta)
            {
                if (md.IsAssignedTo()) continue;

                if (firstInserted)
                    firstInserted = false;
                else
                    sb.AppendFormat(", ");

                if (md.DataType != EnumDataType.PickList)
                {
                    sb.Append(md.MainTableAlias + ".[" + md.FieldName+"]");
                }
                else
                {
                    // select fld, tableAlias.name  as pickListName
                    sb.Append(md.MainTableAlias + ".");
                    sb.AppendFormat("[{0}], [{1}].[{2}] as [{3}] ", md.FieldName, md.LinkedTableAlias, md.LinkedValueFieldName, md.LinkedValueFieldAlias);
                    sb.AppendLine();

                }
            }
        }

        /// <summary>
        /// A null sort column leaves the cursor select without an order by. Pick-list columns sort
        /// by the linked table's value field, not by the stored key.
        /// </summary>
        private void AppendOrderBy(StringBuilder sb, MiveRa.UI.SortColumn sortBy)
        {
            if (sortBy == null) return;

            MetaData sortByColumn = sortBy.SortColMetaData;

            // Any sort other than Asc gives " DESC"; the leading space is part of the returned
            // string.
            string sortDir = GetSortString(sortBy.Sort == UI.EnumSort.Asc);

            if (sortByColumn.DataType == EnumDataType.PickList)
            {
                sb.AppendFormat(" order by [{0}].{1} {2}", sortByColumn.LinkedTableAlias, sortByColumn.LinkedValueFieldName, sortDir);
                sb.AppendLine();
               
            }
            else
            {
                sb.AppendFormat(" order by [{0}].[{1}] {2}", sortByColumn.MainTableAlias,sortByColumn.FieldName, sortDir);
                sb.AppendLine();
            }
        }

        private void AppendOpenCursor(StringBuilder sb)
        {
            sb.AppendLine(@"OPEN PagingCursor
                FETCH RELATIVE @startRow FROM PagingCursor INTO @PK
	                SET NOCOUNT ON

	                WHILE @PageSize > 0 AND @@FETCH_STATUS = 0
	                BEGIN
			                INSERT @tblPK (PK)  VALUES (@PK)
			                FETCH NEXT FROM PagingCursor INTO @PK
			                SET @PageSize = @PageSize - 1
	                END

                CLOSE       PagingCursor
                DEALLOCATE  PagingCursor");
        }
       
        private string GetSortString(bool asc)
        {
            return asc ? " ASC" : " DESC";
        }

        /// <summary>
        /// Emits left outer joins only for AssignedTo and pick-list entries, in metadata order;
        /// using outer joins keeps records whose linked value is missing. AssignedTo joins the
        /// linked table's value field to the main table's id, and only when hasAssignedTo is true.
        /// Customizable pick lists also restrict the linked rows to this MetaData's ID through
        /// metaDataId, so one linked table can serve several fields.
        /// </summary>
        private void AppendOutterJoin(StringBuilder sb, MetaDatas meta, bool hasAssignedTo)
        {
            foreach (MetaData md in meta)
            {
                if (md.IsAssignedTo())
                {
                    if (hasAssignedTo)
                    {
                        sb.AppendFormat("left outer join [{0}] as [{1}] on [{1}].[{2}]={3}.id", md.LinkedTableName, md.LinkedTableAlias, 
                            md.LinkedValueFieldName, md.MainTableAlias);
                        sb.AppendLine();
                    }
                    continue;
                }

                if (md.DataType != EnumDataType.PickList) continue;

                if (md.Customizable)
                {
                    sb.AppendFormat("left outer join [{0}] as [{1}] on {4}.[{2}] = [{1}].id and [{1}].metaDataId={3}",
                        md.LinkedTableName, md.LinkedTableAlias, md.FieldName, md.ID, md.MainTableAlias);
                    sb.AppendLine();
                }
                else
                {   
                    sb.AppendFormat("left outer join [{0}] as [{1}] on {3}.[{2}] = [{1}].id",
                        md.LinkedTableName, md.LinkedTableAlias, md.FieldName, md.MainTableAlias);
                    sb.AppendLine();
                }
            }
        }

        private void prepareListQuery(StringBuilder sb, int pageNbr, int recPerPage)
        {
            if (pageNbr < 1)
                pageNbr = 1;

            sb.AppendLine(@"DECLARE @PageSize int");
            sb.AppendLine(@"SET @PageSize =" + recPerPage);

            sb.AppendLine("declare @startRow int");
            sb.AppendLine(@"SET @startRow = " + ((pageNbr - 1)*recPerPage + 1));

            sb.AppendLine(@"DECLARE @PK bigint
                DECLARE @tblPK TABLE 
                (
                    ID bigint identity(1,1),
	                PK  bigint NOT NULL 
                )

                DECLARE PagingCursor CURSOR DYNAMIC READ_ONLY FOR ");

        }

        /// <summary>
        /// Passes false, so no AssignedTo join is added; this matches the select list, which never
        /// includes AssignedTo. The numeric id is appended straight into the text.
        /// </summary>
        public string GetBugQuery(MetaDatas metas, long id)
        {
            var sb = new StringBuilder();

            AppendSelectStatement(sb, metas);

            sb.AppendLine(" from bug b ");

            AppendOutterJoin(sb, metas, false);
            sb.AppendLine();
            sb.AppendLine(" where b.id=" + id);

            return sb.ToString();
        }

        /// <summary>
        /// Same shape as GetBugQuery, but against feature with alias f.
        /// </summary>
        public string GetFeatureQuery(MetaDatas metas, long id)
        {
           var sb = new StringBuilder();

           AppendSelectStatement(sb, metas);

            sb.AppendLine(" from feature f ");

            AppendOutterJoin(sb, metas, false);
            sb.AppendLine();
            sb.AppendLine(" where f.id=" + id);

            return sb.ToString();
        }

        /// <summary>
        /// Same shape as GetBugQuery, but against task with alias tk.
        /// </summary>
        public string GetTaskQuery(MetaDatas metas, long id)
        {
            var sb = new StringBuilder();

            AppendSelectStatement(sb, metas);

            sb.AppendLine(" from task tk ");

            AppendOutterJoin(sb, metas, false);
            sb.AppendLine();
            sb.AppendLine(" where tk.id=" + id);

            return sb.ToString();
        }

        /// <summary>
        /// Same paged structure as GetBugListQuery, but over feature with alias f.
        /// </summary>
        public string GetFeatureListQuery(int pageNbr, int recPerPage, MetaDatas meta, MiveRa.UI.SortColumn sortedBy, ConditionsSet condSet)
        {
            var sb = new StringBuilder(1024);

            prepareListQuery(sb, pageNbr, recPerPage);

            bool hasAssignedTo = condSet.ContainAssignedTo;
            sb.AppendLine("select f.ID from feature f ");

            AppendOutterJoin(sb, meta, hasAssignedTo);

            AppendWhereClause(condSet, sb);

            AppendOrderBy(sb, sortedBy);

            AppendOpenCursor(sb);

            AppendSelectStatement(sb, meta);

            sb.Append(" from feature f inner join @tblPK t on f.id = t.PK ");

            AppendOutterJoin(sb, meta, hasAssignedTo);

            AppendWhereClause(condSet, sb);

            sb.AppendLine("order by t.ID");

            return sb.ToString();
        }

        public string GetAllFeatureCount(MetaDatas metas, ConditionsSet condSet)
        {
            var sb = new StringBuilder(1024);
            sb.Append("select count(*) from (");
            sb.AppendLine("select distinct f.ID from feature f ");

            AppendOutterJoin(sb, metas, condSet.ContainAssignedTo);

            AppendWhereClause(condSet, sb);

            sb.Append(") x");
            return sb.ToString();
        }

        /// <summary>
        /// Same paged structure as GetBugListQuery, but over task with alias tk.
        /// </summary>
        public string GetTaskListQuery(int pageNbr, int recPerPage, MetaDatas meta, MiveRa.UI.SortColumn sortedBy, ConditionsSet condSet)
        {
            var sb = new StringBuilder(1024);

            prepareListQuery(sb, pageNbr, recPerPage);

            bool hasAssignedTo = condSet.ContainAssignedTo;

            sb.AppendLine("select tk.ID from task tk ");

            AppendOutterJoin(sb, meta, hasAssignedTo);

            AppendWhereClause(condSet, sb);

            AppendOrderBy(sb, sortedBy);

            AppendOpenCursor(sb);

            AppendSelectStatement(sb, meta);

            sb.Append(" from task as tk inner join @tblPK t on tk.id = t.PK ");

            AppendOutterJoin(sb, meta, hasAssignedTo);

            AppendWhereClause(condSet, sb);

            sb.AppendLine("order by t.ID");

            return sb.ToString();
        }

        public string GetAllTaskCount(MetaDatas metas, ConditionsSet condSet)
        {
            var sb = new StringBuilder(1024);
            sb.Append("select count(*) from (");
            sb.AppendLine("select distinct tk.ID from task tk ");

            AppendOutterJoin(sb, metas, condSet.ContainAssignedTo);

            AppendWhereClause(condSet, sb);

            sb.Append(") x");
            return sb.ToString();
        }

        /// <summary>
        /// The overloads differ only in the target table name; the column and value lists come from
        /// AppendInsertQuery.
        /// </summary>
        public string GetInsertQuery(MetaDatas metas, Bug bug)
        {
            var sb = new StringBuilder(1024);
            sb.AppendLine("insert into bug (");
            AppendInsertQuery(bug, metas, sb);

            return sb.ToString();
        }

        /// <summary>
        /// Fills the column list into sb and the values into a separate buffer in the same loop, so
        /// both stay in the same order, then joins them as ") values (...)". AssignedTo and any
        /// field named id, in any case, are skipped, so no id is inserted. A null FieldValue is
        /// written as null. Example: fields id, Title and Priority with a null Priority give
        /// "([Title], [Priority]) values (&lt;Title's SqlFieldValue&gt;,null)".
        /// </summary>
        private void AppendInsertQuery(RecordBase rec, MetaDatas metas, StringBuilder sb)
        {
            StringBuilder vSql = new StringBuilder(256);

            bool bFirstFld = true;
            foreach (MetaData md in metas)
            {
                if (md.IsAssignedTo()) continue;

                if (md.FieldName.Equals("id", StringComparison.CurrentCultureIgnoreCase)) continue;

                FieldValue val = rec.Value(md);

                if (bFirstFld)
                {
                    sb.Append("[" + md.FieldName+"]");
                    
                    vSql.Append(val == null? "null" : val.SqlFieldValue);
                    bFirstFld = false;
                }
                else
                {
                    sb.Append(", [" + md.FieldName+"]");
                    vSql.Append("," + (val == null ? "null" : val.SqlFieldValue));
                }
            }

            sb.AppendLine(") values (");
            sb.Append(vSql);
            sb.Append(")");
        }

        public string GetInsertQuery(MetaDatas metas, Feature feature)
        {
            StringBuilder sb = new StringBuilder(1024);
            sb.AppendLine("insert into feature (");
            AppendInsertQuery(feature, metas, sb);

            return sb.ToString();
        }

        public string GetInsertQuery(MetaDatas metas, Task task)
        {
            StringBuilder sb = new StringBuilder(1024);
            sb.AppendLine("insert into task (");
            AppendInsertQuery(task, metas, sb);

            return sb.ToString();
        }

        /// <summary>
        /// Uses the same skips as the insert and writes [field]=value pairs, then targets the row
        /// by rec.ID. A null FieldValue sets that column to null, so every listed field is
        /// overwritten, not only the fields that changed.
        /// </summary>
        private void AppendUpdateQuery(RecordBase rec, MetaDatas metas, StringBuilder sb)
        {
            sb.Append("set ");
            bool bFirstFld = true;
            foreach (MetaData md in metas)
            {

                if (md.FieldName.Equals("id", StringComparison.CurrentCultureIgnoreCase)) continue;

                if (md.IsAssignedTo()) continue; // skip the AssignedTo

                FieldValue val = rec.Value(md);

                if (bFirstFld)
                {
                    sb.Append("[" + md.FieldName+"]");
                    sb.Append("=");
                    sb.Append(val == null ? "null" : val.SqlFieldValue);
                    

                    bFirstFld = false;
                }
                else
                {
                    sb.Append(", [" + md.FieldName+"]");
                    sb.Append("=");
                    sb.Append(val == null ? "null" : val.SqlFieldValue);
                }
            }

            sb.AppendLine(" where id=" + rec.ID);
        }

        public string GetUpdateQuery(MetaDatas metas, Bug bug)
        {
            var sb = new StringBuilder(1024);
            sb.Append("update bug ");

            AppendUpdateQuery(bug, metas, sb);

            return sb.ToString();
        }

        public string GetUpdateQuery(MetaDatas metas, Feature feature)
        {
            var sb = new StringBuilder(1024);
            sb.Append("update feature ");
            AppendUpdateQuery(feature, metas, sb);

            return sb.ToString(); 
        }

        public string GetUpdateQuery(MetaDatas metas, Task task)
        {
            var sb = new StringBuilder(1024);
            sb.Append("update task ");

            AppendUpdateQuery(task, metas, sb);

            return sb.ToString();
        }

        /// <summary>
        /// Called back from conditions. Joins the column reference, the condition's operator text
        /// and the value's SqlFieldValue with no spaces added between them.
        /// </summary>
        public string GetDateTimeCondSql(Condition cond)
        {
            string val = cond.ConditionValue.SqlFieldValue;

            return cond.MetaData.MainTableAlias + ".[" + cond.FieldName + "]" +
                    cond.GetOperatorString() + val;

        }

        /// <summary>
        /// Returns the SQL bit literal: "1" for true and "0" for false.
        /// </summary>
        public string GetBoolValueCondSql(bool value)
        {
            string val;

            if (!value)
                val = "0";
            else
                val = "1";

            return val;


        }
        #endregion
    }
}
