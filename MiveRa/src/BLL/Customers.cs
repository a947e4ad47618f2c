using System.Collections.Generic;
using MiveRa.Utils;
using MiveRa.UI;

namespace MiveRa.BLL
{
    /// <summary>
    /// List of customers.
    /// </summary>
    public class Customers : List<Customer>
    { }
}
