/*
 * Defines a generator of database-specific SQL text. It covers paged list and count queries for
 * bugs, features and tasks filtered by a ConditionsSet, single-item reads, inserts and updates,
 * and the date and boolean fragments that Condition delegates to it.
 */
using MiveRa.UI;

namespace MiveRa.BLL.Query
{
	public interface IQueryBuilder
    {
        /// <summary>
        /// pageNbr and recPerPage select one page of results in sortedBy order.
        /// </summary>
        string GetBugListQuery(int pageNbr, int recPerPage, MiveRa.BLL.MetaDatas meta,
               SortColumn sortedBy, ConditionsSet condSet);
        string GetAllBugCount(MiveRa.BLL.MetaDatas metas, ConditionsSet condSet);


        string GetFeatureListQuery(int pageNbr, int recPerPage, MiveRa.BLL.MetaDatas meta,
               SortColumn sortedBy, ConditionsSet condSet);
        string GetAllFeatureCount(MiveRa.BLL.MetaDatas metas, ConditionsSet condSet);

        string GetTaskListQuery(int pageNbr, int recPerPage, MiveRa.BLL.MetaDatas meta,
               SortColumn sortedBy, ConditionsSet condSet);
        string GetAllTaskCount(MiveRa.BLL.MetaDatas metas, ConditionsSet condSet);


        string GetBugQuery(MiveRa.BLL.MetaDatas metas, long id);
        string GetFeatureQuery(MiveRa.BLL.MetaDatas metas, long id);
        string GetTaskQuery(MiveRa.BLL.MetaDatas metas, long id);

        string GetInsertQuery(MiveRa.BLL.MetaDatas metas, MiveRa.BLL.Bug bug);
        string GetInsertQuery(MiveRa.BLL.MetaDatas metas, MiveRa.BLL.Feature feature);
        string GetInsertQuery(MiveRa.BLL.MetaDatas metas, MiveRa.BLL.Task task);


        string GetUpdateQuery(MiveRa.BLL.MetaDatas metas, MiveRa.BLL.Bug bug);
        string GetUpdateQuery(MiveRa.BLL.MetaDatas metas, MiveRa.BLL.Feature feature);
        string GetUpdateQuery(MiveRa.BLL.MetaDatas metas, MiveRa.BLL.Task task);

        /// <summary>
        /// Condition.GetSql returns this result unchanged for Date and DateTime fields, so it must
        /// produce the whole predicate, including column and operator.
        /// </summary>
        string GetDateTimeCondSql( MiveRa.BLL.Condition cond );
        /// <summary>
        /// Gives the literal a boolean takes in this database's SQL.
        /// </summary>
        string GetBoolValueCondSql(bool value);

    }
}
