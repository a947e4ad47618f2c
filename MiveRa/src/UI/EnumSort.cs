/*
 * Sort direction, with Asc as 0 and Desc as 1.
 */
namespace MiveRa.UI
{
    public enum EnumSort
    {
        Asc = 0,
        Desc
    }
}
