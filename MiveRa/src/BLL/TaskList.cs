/*
 * A typed List of Task records with no members of its own.
 */
using System.Collections.Generic;

namespace MiveRa.BLL
{
    public class TaskList:List<Task>
    {
        public TaskList() : base() { }
    }
}
