namespace MiveRa.Code
{
    /// <summary>
    /// Character positions in IUserState.SessionToken. Positions 4, 7 and 10 carry the checks that
    /// SessionTokenChecker reads, so these marks are written elsewhere.
    /// </summary>
    public class RegCodeStructIndex
    {
        public const int Index_Amplifier = 0;
        public const int Index_Token2 = 2;
        public const int Index_SpecialCodePart2 = 13;
    }
}
