/*
 * Column alignment choices numbered from 1, used by SVisibleColumn.
 */
namespace MiveRa.UI
{
    public enum EnumAlign
    {
        Left = 1,
        Right,
        Center
    }
}
