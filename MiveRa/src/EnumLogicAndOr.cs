/*
 * Joiner placed before a condition; Condition renders it as " and " or " or ".
 */
namespace MiveRa
{
    public enum EnumLogicAndOr
    {
        And,
        Or
    }
}
