/*
 * A list of Project objects with lookup and removal by ID, both by linear scan, and a conversion
 * to IDNames that pairs each project's ID and Name.
 */
using System.Collections.Generic;
using MiveRa.Utils;

namespace MiveRa.BLL
{
    public class Projects: List<Project>
    {
        public Projects()
        {
           
        }

        

        /// <summary>
        /// Returns the first project with a matching ID, or null when none matches.
        /// </summary>
        public Project GetProjectByID(long ID)
        {
            foreach (Project project in this)
            {
                if (project.ID == ID)
                {
                    return project;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes only the first project with a matching ID and then stops; an unknown ID leaves
        /// the list unchanged.
        /// </summary>
        public void Remove(long Id)
        {
            for (int nIdx=0; nIdx<this.Count; nIdx++)
            {
                Project p =base[nIdx];
                if (p.ID == Id)
                {
                    this.RemoveAt(nIdx);
                    break;
                }
            }
        }

        public IDNames AsIdNames()
        {
            IDNames ret = new IDNames();
            foreach (Project project in this)
            {
                ret.Add(new IDName(project.ID, project.Name));
            }

            return ret;
        }

    }
}
