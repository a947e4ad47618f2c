/*
 * Holds Filter objects in a list and converts them to IDNames, copying each filter's ID and Name
 * into a new IDName in list order; an empty list gives an empty IDNames.
 */
using System.Collections.Generic;
using MiveRa.Utils;

namespace MiveRa.BLL
{
    public class Filters : List<Filter>
    {
        public Filters()
        {
        }

        public IDNames ConvertToIDNames()
        {
            IDNames idNames = new IDNames();

            IDName idname;
            foreach (Filter fltr in this)
            {
                idname = new IDName();
                idname.ID = fltr.ID;
                idname.Name = fltr.Name;
                idNames.Add(idname);
            }
            
            return idNames;
        }
    }
}
