/*
 * Comparison operators numbered from 1; Condition maps each one to SQL text.
 */
namespace MiveRa
{
    public enum EnumOperator
    {
        Equal = 1,
        Larger,
        Smaller,
        SmallerEqual,
        LargerEqual,
        NotEqual,
        Include,
        NotInclude
    }
}
