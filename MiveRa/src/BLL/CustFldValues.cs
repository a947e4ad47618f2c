/*
 * A list of custom field values searched by metadata ID with a linear scan that returns the first
 * match, or null when none matches.
 */
using System.Collections.Generic;

namespace MiveRa.BLL
{
    public class CustFldValues:List<CustFldValue>
    {

        public CustFldValues()
        {}

        public CustFldValue GetByMetaDataID(long MetaDataID)
        {
            foreach(CustFldValue cf in this)
            {
                if (cf.MetaDataID == MetaDataID)
                {
                    return cf;
                }
            }
            return null;
        }

    }
}
