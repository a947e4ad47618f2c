/*
 * Marks whether a condition opens a parenthesis, closes one, or has none.
 */
namespace MiveRa.BLL
{
    public enum EnumBracket
    {
        None,
        Open,
        Close
    }
}
