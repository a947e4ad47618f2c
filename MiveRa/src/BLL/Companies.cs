using System.Collections.Generic;
using MiveRa.Utils;
using MiveRa.UI;
using MiveRa.BLL.Query;

namespace MiveRa.BLL
{
    /// <summary>
    /// List of companies.
    /// </summary>
    public class Companies : List<Company>
    { }
}
