/*
 * Exposes a fixed sentinel date, 1 January 1800, through the static NullTime property.
 */
using System;

namespace MiveRa.Utils
{
    public class CCommonUtils
    {
        public CCommonUtils()
        {
        }

        protected static readonly DateTime _NullTime = new DateTime(1800, 1, 1);

        public static DateTime NullTime
        {
            get { return _NullTime; }
        }
    }
}
