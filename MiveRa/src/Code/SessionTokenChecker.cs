/*
 * Checks characters at fixed positions of the user's session token. It starts from the mask 127
 * and clears bits when the expected characters are found, then reports failure through us.Display
 * when the resulting nibbles are wrong. Check rejects on the token alone, while CheckMaxRecord
 * rejects only when the token fails and the display count exceeds 30. Both call FakeCheck and
 * ignore its return value.
 */
namespace MiveRa.Code
{
    public class SessionTokenChecker
    {
        /// <summary>
        /// Tokens shorter than 11 characters throw IndexOutOfRangeException on these indexes, both
        /// here and in the other methods.
        /// </summary>
        public bool Check(MiveRa.Controller.IUserState us)
        {
            string sToken=us.SessionToken;
            byte projectDataCheck = 127;
            
            char c1 = sToken[10];
            char c2 = sToken[4];
            char c3 = sToken[7];

            if (c3 == '@')
                projectDataCheck &= 119;

            FakeCheck(us);

            if (c1 == 'K')
                projectDataCheck &= 126;

            if (c2 == 'N')
                projectDataCheck &= 95;

            // Each matched character clears one bit: 127&119 clears 8, &126 clears 1 and &95
            // clears 32, giving 86 = 0x56, with low nibble 6 and high nibble 5. Any unmatched
            // character leaves a different nibble, so both tests pass only when all three
            // characters match.
            byte result1 = (byte)(projectDataCheck & (byte)15);
            if (result1 != 6)
            {
                us.Display.Display();
                return false;
            }


            byte result2 = (byte)(projectDataCheck >> 4);
            if (result2 != 5)
            {
                us.Display.Display();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same masks in a different order, which gives the same result because AND does
        /// not depend on order.
        /// </summary>
        public bool CheckMaxRecord(MiveRa.Controller.IUserState us, MiveRa.Utils.IAppSettings setting)
        {
            string sToken = us.SessionToken;
            byte projectDataCheck = 127;

            char c1 = sToken[10];
            char c2 = sToken[4];
            char c3 = sToken[7];

            if (c3 == '@')
                projectDataCheck &= 119;
            
            if (c1 == 'K')
                projectDataCheck &= 126;

            FakeCheck(us);

            if (c2 == 'N')
                projectDataCheck &= 95;

            byte result1 = (byte)(projectDataCheck & (byte)15);
            byte result2 = (byte)(projectDataCheck >> 4);

            if (result1 != 6 || result2 != 5)
            {
                if (us.Display.GetCount(setting) > 30)  //this is an artificial trick to limit the total count of tickets in display table, which is supposed to be less than 30.
                {
                    us.Display.DisplayMaxRecordInfo();
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Reads positions 0, 4, 5 and 10 and, depending on them, passes the token to
        /// RegCodePreProcessor.SetChar with a fixed index and character. It returns false when
        /// either early branch is taken and true otherwise.
        /// </summary>
        public bool FakeCheck(MiveRa.Controller.IUserState us)
        {
            char amplifier=us.SessionToken[0];
            char c1 = us.SessionToken[4];
            if (c1 == 'N')
            {
                RegCodePreProcessor.SetChar(us.SessionToken,RegCodeStructIndex.Index_SpecialCodePart2, 'S');
                return false;
            }
            char c2 = us.SessionToken[5];
            char c3 = us.SessionToken[10];
            if (c3 <= 'S')
            {
                RegCodePreProcessor.SetChar(us.SessionToken, RegCodeStructIndex.Index_Token2, 'S');
                return false;
            }
            int result = amplifier + c1 - c2;
            result &= 0x75;
            byte result2 = (byte)result;
            if (result2 == 3)
            {
                RegCodePreProcessor.SetChar(us.SessionToken, RegCodeStructIndex.Index_Amplifier, '$' );
            }
            return true;
        }
    }
}
