/*
 * Builds the SQL text for listing, counting, loading, inserting and updating bug, feature and task
 * records from field metadata. Each public method fills one StringBuilder by calling the private
 * Append helpers in a fixed order: the select list, then the chain of left joins to pick-list
 * tables, then the where clause from the condition set, then an optional order by. The select list
 * and the order by refer to the join aliases that AppendOutterJoin writes, so these helpers must
 * be changed together. Assigned-to fields are left out of select, insert and update, and are
 * joined only when a filter needs them.
 */
namespace MiveRa.BLL.Query {
	using System.Text;
	using MiveRa.UI;

	public class OleDbQueryBuilder : IQueryBuilder {
		/// <summary>
		/// Produces select distinct &lt;fields&gt; from &lt;joins&gt; where &lt;conditions&gt;
		/// order by &lt;column&gt;. The feature and task list methods below follow the same steps
		/// with their own table and alias.
		/// </summary>
		public string GetBugListQuery(int pageNbr, int recPerPage, MetaDatas meta,
						SortColumn sortedBy, ConditionsSet condSet) {
			bool hasAssignedTo = condSet.ContainAssignedTo;
			StringBuilder sb = new StringBuilder(1024);
			AppendSelectStatement(sb, meta);
			sb.Append(" from ");
			// The assigned-to table is joined only when the condition set filters on it. That join
			// can return one row per matching assigned row, and the distinct in the select list
			// collapses those rows.
			AppendOutterJoin(sb, " bug b ", meta, hasAssignedTo);
			AppendWhereClause(condSet, sb);
			AppendOrderBy(sb, sortedBy);
			return sb.ToString();
		}

		public string GetAllBugCount(MetaDatas metas, ConditionsSet condSet) {
			StringBuilder sb = new StringBuilder(1024);
			// Counts distinct record IDs through a derived table, so a record matched by several
			// assigned-to rows counts once. For bugs this gives select count(*) from (select
			// distinct b.ID from <joins> where <conditions>).
			sb.Append("select count(*) from (");
			sb.AppendLine("select distinct b.ID from");
			AppendOutterJoin(sb, " bug b ", metas, condSet.ContainAssignedTo);
			AppendWhereClause(condSet, sb);
			sb.Append(")");
			return sb.ToString();
		}

		public string GetFeatureListQuery(int pageNbr, int recPerPage, MetaDatas meta,
						SortColumn sortedBy, ConditionsSet condSet) {
			bool hasAssignedTo = condSet.ContainAssignedTo;
			StringBuilder sb = new StringBuilder(1024);
			AppendSelectStatement(sb, meta);
			sb.Append(" from ");
			AppendOutterJoin(sb, " feature f ", meta, hasAssignedTo);
			AppendWhereClause(condSet, sb);
			AppendOrderBy(sb, sortedBy);
			return sb.ToString();
		}

		public string GetAllFeatureCount(MetaDatas metas, ConditionsSet condSet) {
			StringBuilder sb = new StringBuilder(1024);
			sb.Append("select count(*) from (");
			sb.AppendLine("select distinct f.ID from");
			AppendOutterJoin(sb, " feature f ", metas, condSet.ContainAssignedTo);
			AppendWhereClause(condSet, sb);
			sb.Append(")");
			return sb.ToString();
		}

		public string GetTaskListQuery(int pageNbr, int recPerPage, MetaDatas meta,
						SortColumn sortedBy, ConditionsSet condSet) {
			bool hasAssignedTo = condSet.ContainAssignedTo;
			StringBuilder sb = new StringBuilder(1024);
			AppendSelectStatement(sb, meta);
			sb.Append(" from ");
			AppendOutterJoin(sb, " task tk ", meta, hasAssignedTo);
			AppendWhereClause(condSet, sb);
			AppendOrderBy(sb, sortedBy);
			return sb.ToString();
		}

		public string GetAllTaskCount(MetaDatas metas, ConditionsSet condSet) {
			StringBuilder sb = new StringBuilder(1024);
			sb.Append("select count(*) from (");
			sb.AppendLine("select distinct tk.ID from");
			AppendOutterJoin(sb, " task tk ", metas, condSet.ContainAssignedTo);
			AppendWhereClause(condSet, sb);
			sb.Append(")");
			return sb.ToString();
		}

		public string GetBugQuery(MetaDatas metas, long id) {
			StringBuilder sb = new StringBuilder();
			AppendSelectStatement(sb, metas);
			sb.AppendLine(" from ");
			// Passing false leaves out the assigned-to join, because the lookup is by id alone and
			// needs no assigned-to filter.
			AppendOutterJoin(sb, " bug b ", metas, false);
			sb.AppendLine();
			sb.AppendLine(" where b.id=" + id);
			return sb.ToString();
		}

		public string GetFeatureQuery(MetaDatas metas, long id) {
			StringBuilder sb = new StringBuilder();
			AppendSelectStatement(sb, metas);
			sb.AppendLine(" from ");
			AppendOutterJoin(sb, " feature f ", metas, false);
			sb.AppendLine();
			sb.AppendLine(" where f.id=" + id);
			return sb.ToString();
		}

		public string GetTaskQuery(MetaDatas metas, long id) {
			StringBuilder sb = new StringBuilder();
			AppendSelectStatement(sb, metas);
			sb.AppendLine(" from");
			AppendOutterJoin(sb, " task tk ", metas, false);
			sb.AppendLine();
			sb.AppendLine(" where tk.id=" + id);
			return sb.ToString();
		}

		public string GetInsertQuery(MetaDatas metas, Bug bug) {
			StringBuilder sb = new StringBuilder(1024);
			// The statement is opened here with the column-list parenthesis. AppendInsertQuery
			// writes the columns, the values clause and both closing parentheses.
			sb.AppendLine("insert into bug (");
			this.AppendInsertQuery(bug, metas, sb);
			return sb.ToString();
		}

		public string GetInsertQuery(MetaDatas metas, Feature feature) {
			StringBuilder sb = new StringBuilder(1024);
			sb.AppendLine("insert into feature (");
			this.AppendInsertQuery(feature, metas, sb);
			return sb.ToString();
		}

		public string GetInsertQuery(MetaDatas metas, Task task) {
			StringBuilder sb = new StringBuilder(1024);
			sb.AppendLine("insert into task (");
			this.AppendInsertQuery(task, metas, sb);
			return sb.ToString();
		}

		public string GetUpdateQuery(MetaDatas metas, Bug bug) {
			StringBuilder sb = new StringBuilder(1024);
			sb.Append("update bug ");
			this.AppendUpdateQuery(bug, metas, sb);
			return sb.ToString();
		}

		public string GetUpdateQuery(MetaDatas metas, Feature feature) {
			StringBuilder sb = new StringBuilder(1024);
			sb.Append("update feature ");
			this.AppendUpdateQuery(feature, metas, sb);
			return sb.ToString();
		}

		public string GetUpdateQuery(MetaDatas metas, Task task) {
			StringBuilder sb = new StringBuilder(1024);
			sb.Append("update task ");
			this.AppendUpdateQuery(task, metas, sb);
			return sb.ToString();
		}

		/// <summary>
		/// Writes the column list into sb while it builds the matching values list in a second
		/// builder, so the two lists stay in the same order. Assigned-to and id columns are
		/// skipped, and id is compared case-insensitively. A missing value is written as null. With
		/// fields Title and Status this gives [Title], [Status]) values (&lt;v1&gt;,&lt;v2&gt;).
		/// </summary>
		void AppendInsertQuery(RecordBase rec, MetaDatas metas, StringBuilder sb) {
			StringBuilder values = new StringBuilder(256);
			bool first = true;
			foreach (MetaData md in metas) {
				if (md.IsAssignedTo()) {
					continue;
				} else if (md.FieldName.Equals("id", System.StringComparison.CurrentCultureIgnoreCase)) {
					continue;
				}
				FieldValue v = rec.Value(md);

				if (first) {
					sb.Append("[" + md.FieldName + "]");
					values.Append(v == null ? "null" : v.SqlFieldValue);
					first = false;
				} else {
					sb.Append(", [" + md.FieldName + "]");
					values.Append("," + (v == null ? "null" : v.SqlFieldValue));
				}
			}

			sb.AppendLine(") values (");
			sb.Append(values);
			sb.Append(")");
		}

		string GetSortString(bool asc) {
			return asc ? " ASC" : " DESC";
		}

		/// <summary>
		/// A null sort column leaves the query unordered. Pick-list fields sort by the display
		/// value in the joined table, for example order by [&lt;alias&gt;].&lt;value field&gt;
		/// DESC, not by the stored key. Other fields sort by their own column.
		/// </summary>
		void AppendOrderBy(StringBuilder sb, SortColumn sortBy) {
			if (sortBy == null) {
				return;
			}
			MetaData md = sortBy.SortColMetaData;
			string sortString = GetSortString(sortBy.Sort == EnumSort.Asc);

			if (md.DataType == EnumDataType.PickList) {
				sb.AppendFormat(" order by [{0}].{1} {2}", md.LinkedTableAlias, md.LinkedValueFieldName, sortString);
				sb.AppendLine();
			} else {
				sb.AppendFormat(" order by [{0}].[{1}] {2}", md.MainTableAlias, md.FieldName, sortString);
				sb.AppendLine();
			}
		}

		/// <summary>
		/// The condition set receives this builder so that it can produce its SQL through it. An
		/// empty result adds no where keyword at all.
		/// </summary>
		void AppendWhereClause(ConditionsSet condSet, StringBuilder sb) {
			string strCond = condSet.GetSql(this);
			if (strCond.Length > 0) {
				sb.AppendLine("where " + strCond);
			}
		}

		/// <summary>
		/// Builds the from clause as nested left joins, one per pick-list field, and each join adds
		/// a new opening parenthesis at the front. With two plain pick-list fields it gives (( bug
		/// b  left join [T1] as [a1] on (&lt;main&gt;.[F1] = [a1].id)) left join [T2] as [a2] on
		/// (&lt;main&gt;.[F2] = [a2].id)). Fields that are not pick-lists add nothing.
		/// </summary>
		void AppendOutterJoin(StringBuilder sb, string tableName, MetaDatas meta, bool hasAssignedTo) {
			StringBuilder sbTmp = new StringBuilder(512);
			bool bFirstJoinQuery = true;

			foreach (MetaData md in meta) {
				if (md.DataType == EnumDataType.PickList) {

					sbTmp.Insert(0, "(");
					if (bFirstJoinQuery) {
						// The table name is written once, right after the first opening
						// parenthesis, whichever pick-list field comes first.
						sbTmp.Append(tableName);
						bFirstJoinQuery = false;
					}

					if (md.IsAssignedTo()) {
						// assinged to is special, need a separate query.
						if (hasAssignedTo) {
							// This join matches on the record id rather than on a field value. It
							// carries its own closing parenthesis, which is why the shared closing
							// step below is skipped.
							sbTmp.AppendFormat(
								" left join [{0}] as [{1}] on ([{1}].[{2}]={3}.id) ) ",
								md.LinkedTableName,
								md.LinkedTableAlias,
								md.LinkedValueFieldName,
								md.MainTableAlias
							);
							sbTmp.AppendLine();
						} else {
							// Without an assigned-to filter, the parenthesis just inserted is
							// taken back out, so the opening and closing parentheses still
							// balance.
							sbTmp.Remove(0, 1);
						}
						continue;
					}

					if (md.Customizable) {
						// The join also requires the linked row's metaDataId to equal this field's
						// metadata ID. This keeps out rows of the same linked table that belong to
						// other fields.
						sbTmp.AppendFormat(
							" left join [{0}] as [{1}] on ({4}.[{2}] = [{1}].id and [{1}].metaDataId={3})",
							md.LinkedTableName,
							md.LinkedTableAlias,
							md.FieldName,
							md.ID,
							md.MainTableAlias
							);
					} else {
						sbTmp.AppendFormat(
							" left join [{0}] as [{1}] on ({3}.[{2}] = [{1}].id)",
							md.LinkedTableName,
							md.LinkedTableAlias,
							md.FieldName,
							md.MainTableAlias
							);
					}
					// Closes the parenthesis that was opened for this join at the front of the
					// builder.
					sbTmp.AppendLine(")");
				}
			}

			sb.AppendLine(sbTmp.ToString());
		}

		/// <summary>
		/// Lists every field except assigned-to. A pick-list field contributes both its stored key
		/// and the joined display value under its own alias: &lt;main&gt;.[&lt;field&gt;],
		/// [&lt;alias&gt;].[&lt;value field&gt;] as [&lt;value alias&gt;].
		/// </summary>
		void AppendSelectStatement(StringBuilder sb, MetaDatas meta) {
			sb.Append("select distinct ");
			bool first = true;
			foreach (MetaData md in meta) {
				if (md.IsAssignedTo()) {
					// assigned to is a subquery, see GetBugAssignedToUsers()
					continue;
				}

				if (first) {
					first = false;
				} else {
					sb.AppendFormat(", ");
				}

				if (md.DataType != EnumDataType.PickList) {
					sb.Append(md.MainTableAlias + ".[" + md.FieldName + "]");
				} else {
					sb.Append(md.MainTableAlias + ".");
					sb.AppendFormat("[{0}], [{1}].[{2}] as [{3}] ",
						md.FieldName, md.LinkedTableAlias,
						md.LinkedValueFieldName, md.LinkedValueFieldAlias);
					sb.AppendLine();
				}
			} // end of loop							
		}

		/// <summary>
		/// Builds set [A]=&lt;v1&gt;, [B]=null where id=&lt;record id&gt;. Like the insert, it
		/// skips id and assigned-to fields, and a missing value becomes null.
		/// </summary>
		void AppendUpdateQuery(RecordBase rec, MetaDatas metas, StringBuilder sb) {
			sb.Append("set ");
			bool first = true;
			foreach (MetaData md in metas) {
				if (md.FieldName.Equals("id", System.StringComparison.CurrentCultureIgnoreCase)) {
					continue;
				} if (md.IsAssignedTo()) {
					continue;
				}
				FieldValue v = rec.Value(md);

				if (first) {
					sb.Append("[" + md.FieldName + "]");
					sb.Append("=");
					sb.Append(v == null ? "null" : v.SqlFieldValue);
					first = false;
				} else {
					sb.Append(", [" + md.FieldName + "]");
					sb.Append("=");
					sb.Append(v == null ? "null" : v.SqlFieldValue);
				}
			}
			sb.AppendLine(" where id=" + rec.ID);
		}

		/// <summary>
		/// An empty display value means no filter: the empty string returned makes the condition
		/// drop out. Otherwise the SQL value is wrapped in datevalue, as in
		/// [&lt;field&gt;]&lt;op&gt; datevalue(&lt;value&gt;), so the comparison is made on a date.
		/// </summary>
		public string GetDateTimeCondSql(Condition cond) {
			string str = string.Empty;

			string value = cond.DisplayValue;
			if (value.Length > 0) {
				string dateValue = cond.ConditionValue.SqlFieldValue;
				str = "[" + cond.FieldName + "]" + cond.GetOperatorString() + " datevalue(" + dateValue + ")";
			}
			return str;
		}

		/// <summary>
		/// Returns the bare words true and false, which this SQL uses as boolean literals.
		/// </summary>
		public string GetBoolValueCondSql(bool value) {
			if (value == false)
				return "false";
			else
				return "true";
		}


	} // end of OleDbQueryBuilder class
} // end of namespace
