using System.Collections.Generic;
using MiveRa.BLL.Query;

namespace MiveRa.BLL
{
    public class ConditionsSet : List<Conditions>
    {
        public ConditionsSet()
            : base()
        {

        }

        public string GetSql(IQueryBuilder queryBuilder)
        {
            string sReturn = "";
            for (int i = 0; i < Count; i++)
            {
                Conditions cond = this[i];
                string sCombineCond = cond.GetSql(queryBuilder);
                if (sCombineCond.Length > 0)
                {
                    if (sReturn.Length > 0)
                    {
                        if (cond.Logic == EnumLogicAndOr.And)
                            sReturn += " AND ";
                        else
                            sReturn += " OR ";
                    }
                    sReturn += "(" + sCombineCond + ")";
                }
            }
            return sReturn;
        }

        /// <summary>
        /// Fetch the first user in the SearchSet who is picked by the drop list of field 'Assigned_To'.
        /// </summary>
        /// <returns>The first user in the SearchSet who is picked by the drop list of field 'Assigned_To'. If there is no such
        /// user, return null.</returns>
        public Conditions FetchAssignedToCondition()
        {
            foreach (Conditions c in this)
            {
                Conditions findedCond = c.FetchAssignedToConditions();
                if (findedCond != null)
                    return findedCond;
            }
            return null;
        }

        /// <summary>
        /// If this condition set contain a condition whic is assigned to the name of a specific user.
        /// </summary>
        public bool ContainAssignedTo
        {
            get
            {
                foreach (Conditions c in this)
                {
                    if (c.ContainAssignedTo)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Clone this condition set
        /// </summary>
        /// <returns>the cloned condition set.</returns>
        public ConditionsSet Clone()
        {
            ConditionsSet ret = new ConditionsSet();
            foreach(Conditions c in this)
            {
                ret.Add(c.Clone());
            }
            return ret;
        }
    }

}
