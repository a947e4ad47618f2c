/*
 * Holds Feature objects as a plain list with no added behavior.
 */
using System.Collections.Generic;

namespace MiveRa.BLL
{
    public class FeatureList : List<Feature>
    {
        public FeatureList()
            : base()
        {
        }
    }
}
