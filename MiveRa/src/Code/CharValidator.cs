/*
 * Checks one character against a rule picked by its position. Positions 1, 5 and 19 admit only
 * listed letters, and positions 2, 3, 7, 9 and 10 reject listed letters. Any character that gets
 * past its position's rule must still be an uppercase ASCII letter A to Z.
 */
namespace MiveRa.Code
{
	/// <summary>
	/// Validator for a character at a given position.
	/// </summary>
	public class CharValidator
	{
		public CharValidator()
		{
		}

        /// <summary>
        /// Check whether the character is a valid character.
        /// </summary>
        /// <param name="n">Position</param>
        /// <param name="ch1">Charater to check</param>
        /// <returns>True if valid, false otherwise</returns>
        public bool IsValid(int n, char ch1)
        {
            // The rule blocks are separate if statements, and n can match only one of them. A
            // character that passes its block falls through to the final range check, not into
            // another position's rule.
            if (n == 9)
            {
                switch (ch1)
                {
                    case 'A':
                    case 'C':
                    case 'E':
                    case 'G':
                    case 'I':
                        return false;
                }
            }
            // This is an allow-list: 'C' or 'F' breaks out of the switch and reaches the range
            // check. For example, IsValid(19, 'F') returns true, while IsValid(19, 'D') returns
            // false here.
            if (n == 19)
            {
                switch (ch1)
                {
                    case 'C':
                    case 'F':
                        break;
                    default:
                        return false;
                }
            }
            // At position 5, IsValid(5, 'B') passes on to the range check and returns true, while
            // IsValid(5, 'C') returns false at once.
            if (n == 5)
            {
                switch (ch1)
                {
                    case 'B':
                    case 'E':
                        break;
                    default:
                        return false;
                }
            }
            if (n == 7)
            {
                switch (ch1)
                {
                    case 'N':
                    case 'W':
                    case 'U':
                    case 'S':
                    case 'T':
                    case 'Y':
                    case 'Z':
                        return false;
                }
            }
            if (n == 3)
            {
                switch (ch1)
                {
                    case 'A':
                    case 'C':
                    case 'E':
                        return false;
                }
            }
            if (n == 10)
            {
                switch (ch1)
                {
                    case 'S':
                    case 'W':
                    case 'Z':
                        return false;
                }
            }
            if (n == 2)
            {
                if (ch1 == 'U' || ch1 == 'W')
                    return false;
            }
            if (n == 1)
            {
                switch (ch1)
                {
                    case 'H':
                    case 'D':
                    case 'B':
                    case 'F':
                        break;
                    default:
                        return false;
                }
            }
            // A position with no rule, including 0 and negative values, accepts any uppercase
            // letter. Lowercase letters, digits and symbols are rejected at every position; for
            // example, IsValid(4, 'q') returns false.
            if (ch1 >= 'A' && ch1 <= 'Z')
                return true;
            return false;
        }
	}
}
