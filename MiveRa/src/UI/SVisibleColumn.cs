/*
 * Display settings for one visible grid column: field ID, wrapping, width, alignment.
 */
namespace MiveRa.UI
{
    public struct SVisibleColumn
    {
        public long SysFldID;
        public bool bWrap;
        public int nWidth;
        public EnumAlign sAlign;
    }
}
