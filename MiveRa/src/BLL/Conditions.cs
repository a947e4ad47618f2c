/*
 * Holds an ordered list of Condition objects and builds combined SQL condition text from them.
 * Each condition supplies its own joiner and bracket, so building the text only concatenates the
 * conditions in list order. Assigned-to-user conditions can be detected and moved into a separate
 * list, and Clone copies only the list itself.
 */
using System;
using System.Collections.Generic;

namespace MiveRa.BLL
{
    /// <summary>
    /// Conditions.
    /// </summary>
    [Serializable]
    public class Conditions : List<Condition>
    {
        protected EnumLogicAndOr _Logic = EnumLogicAndOr.And;

        public Conditions()
        {
        }

        /// <summary>
        /// Logic between conditions (all of conditions support only one logic).
        /// </summary>
        public EnumLogicAndOr Logic
        {
            set {_Logic = value;}
            get {return _Logic;}
        }

        /// <summary>
        /// Each condition's own Logic supplies the joiner, and the first one is skipped. For
        /// example, A, then B (Or, Open), then C (And, Close) gives A or (B and C). An empty list
        /// gives an empty string.
        /// </summary>
        public string GetSql(MiveRa.BLL.Query.IQueryBuilder queryBuilder)
        {
            string strSql = "";
            for (int i = 0, c = Count; i < c; i++)
            {
                if(i>0)
                    strSql += this[i].GetLogicString();

                if(this[i].Bracket == EnumBracket.Open)
                    strSql += "(";
                strSql += this[i].GetSql(queryBuilder);
                if(this[i].Bracket == EnumBracket.Close)
                    strSql += ")";
            }

            return strSql;
        }

        /// <summary>
        /// Returns the first condition with the given ID, or null if none has it.
        /// </summary>
        public Condition GetByID(long id)
        {
            Condition c = null;
            foreach (Condition tmp in this)
            {
                if(tmp.ID == id)
                {
                    c = tmp;
                    break;
                }
            }

            return c;
        }

        /// <summary>
        /// whether one condition in the list is AssignedTo User.
        /// </summary>
        public bool ContainAssignedTo
        {
            get
            {
                foreach (Condition c in this)
                {
                    if(c.ContainAssignedTo)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Fetch AssignedTo User related conditions, and remove them from list.
        /// </summary>
        /// <returns></returns>
        public Conditions FetchAssignedToConditions()
        {
            // Matches are collected first and removed in a second loop, because changing a List
            // during foreach throws InvalidOperationException. The method returns null, not an
            // empty list, when nothing matched.
            Conditions assignToConds = new Conditions();
            List<Condition> listFound = new List<Condition>();
            foreach (Condition cond in this)
            {
                if(cond.ContainAssignedTo)
                {
                    listFound.Add(cond);
                    assignToConds.Add(cond);
                }
            }

            foreach (Condition cond in listFound)
            {
                base.Remove(cond);
            }

            if(assignToConds.Count <= 0)
                return null;

            return assignToConds;
        }

        /// <summary>
        /// Makes a shallow copy that shares the same Condition objects. Its Logic is the default
        /// And, not this list's value.
        /// </summary>
        public Conditions Clone()
        {
            Conditions conds = new Conditions();

            foreach (Condition cond in this)
            {
                conds.Add(cond);
            }

            return conds;
        }
    }
}
