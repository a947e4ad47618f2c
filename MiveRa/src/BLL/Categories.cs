using System;
using System.Collections.Generic;
using MiveRa.Utils;

namespace MiveRa.BLL
{
    public class Categories : List<Category>
    {
        public Categories() : base() { }

        /// <summary>
        /// Return the category object of a specific ID in the list.
        /// </summary>
        /// <param name="id">The ID of the category</param>
        /// <returns>The category object or NULL if failed.</returns>
        public Category GetByID(long id)
        {
            // Linear scan; with duplicate IDs the first match wins, and null means no match.
            foreach (Category cat in this)
            {
                if (cat.ID == id)
                    return cat;
            }
            return null;
        }

        /// <summary>
        /// Convert a categories object to a IDNames object
        /// </summary>
        public IDNames AsIdNames()
        {
            // The result keeps the same order as this list.
            IDNames ret = new IDNames();
            foreach (Category cat in this)
            {
                ret.Add(new IDName(cat.ID, cat.Name));
            }
            return ret;
        }
    }
}
