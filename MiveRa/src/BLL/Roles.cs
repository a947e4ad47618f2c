/*
 * A plain list of Role objects with no added members.
 */
using System.Collections.Generic;

namespace MiveRa.BLL
{
    public class Roles : List<Role>
    {
    }
}
