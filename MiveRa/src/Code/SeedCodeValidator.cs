/*
 * Checks a 25-character registration code in three steps that share the _strSeedCode and
 * _strTranformedCode fields, so SeperateCode, TransformCode and CheckSeedCode must run in that
 * order. SeperateCode cuts the code into five 5-character pieces and keeps four of them in a new
 * order. TransformCode maps each kept character through the TransformMap and checks each position
 * with the CharValidator. CheckSeedCode derives characters by averaging pairs of transformed
 * characters and compares them with SeedCode. Results are not returned; they are written as marker
 * characters into RegCodePreProcessor's per-session state through SetChar.
 */
using System;
using MiveRa.Controller;

namespace MiveRa.Code
{
	public class SeedCodeValidator
	{
		public TransformMap _TransformMap = new TransformMap();

		private CharValidator _CharValidator = new CharValidator();

		private string _strTranformedCode = "AxBgj4F?#4bX";

		private string _strSeedCode;

		public void SeperateCode(string strRegCode, IUserState us)
		{
			string[] StringPiece = new string[5];

			// Substring throws ArgumentOutOfRangeException when the code is shorter than 25
			// characters.
			StringPiece[0] = strRegCode.Substring(0,5);
			StringPiece[1] = strRegCode.Substring(5,5);
			StringPiece[3] = this.SeedCode;
			StringPiece[2] = strRegCode.Substring(10,5);
			StringPiece[3] = strRegCode.Substring(15,5);
			StringPiece[4] = strRegCode.Substring(20,5);

			// Keeps pieces 1, 3, 0 and 4 in that order, 20 characters in all; piece 2 is left out.
			_strSeedCode = StringPiece[1] + StringPiece[3] + StringPiece[0] + StringPiece[4];
		}

		public void TransformCode(IUserState us)
		{
			// Cleared first so that a repeated call doesn't append to the earlier result.
			_strTranformedCode = "";

			foreach ( char letter in _strSeedCode )
			{
				_strTranformedCode += _TransformMap.GetTransferedChar( letter );
			}

			// Stops at the first invalid position and writes '#' to slot 7. Each valid position
			// writes '@' there, so '@' is left only if every position passes.
			for ( int i = 0; i < _strTranformedCode.Length; i++ )
			{
				if ( _CharValidator.IsValid( i, _strTranformedCode[i] ) == false )
				{
                    RegCodePreProcessor.SetChar(us.SessionToken, 7, '#');
					return;
				}
				RegCodePreProcessor.SetChar(us.SessionToken, 7, '@');
			}
		}

		public void CheckSeedCode(string strRegCode, IUserState us)
		{
			char[] temp = new char[ RegCodePreProcessor.SEED_LEN ];

			this.Fake_RecursiveFun( 0, temp );

			// Each derived character is the integer average of two transformed characters; for
			// example, 'A' (65) and 'C' (67) give 'B' (66).
			temp[0] = (char)((_strTranformedCode[2] +_strTranformedCode[13]) / 2);
			temp[1] = (char)((_strTranformedCode[12]+_strTranformedCode[8])/2);

			this.RecursiveFun( ref temp[5], ref temp[7] );
			temp[6] = (char)((_strTranformedCode[7]+_strTranformedCode[14])/2);
			temp[2] = (char)((_strTranformedCode[7]+_strTranformedCode[14])/2);
			temp[3] = (char)((_strTranformedCode[5]+_strTranformedCode[6])/2);
			temp[4] = (char)((_strTranformedCode[11]+_strTranformedCode[4])/2);
			temp[5] = (char)((_strTranformedCode[10]+_strTranformedCode[18])/2);

			this.RecursiveFun( ref temp[6], ref temp[9] );
			temp[6] = (char)((_strTranformedCode[2]+_strTranformedCode[6])/2);
			temp[8] = (char)((_strTranformedCode[19]+_strTranformedCode[11])/2);
			temp[6] = (char)((_strTranformedCode[0]+_strTranformedCode[15])/2);
			temp[7] = (char)((_strTranformedCode[9]+_strTranformedCode[1])/2);
			temp[8] = (char)((_strTranformedCode[19]+_strTranformedCode[17])/2);
			temp[9] = (char)((_strTranformedCode[3]+_strTranformedCode[16])/2);

            // Check the seed code.
            bool bTransCode = true;
            string s = this.SeedCode;
			// Every mismatch writes 'O' to slot 10. Matches write 'K' only until the first
			// mismatch, so slot 10 ends as 'K' only when all compared positions match.
			for ( int i = 0; i < RegCodePreProcessor.SEED_LEN; i ++ )
			{
				if ( s[i] != temp[i] )
				{
					// Transfered code & calculate seed code does not match.
					bTransCode = false;
					
                    RegCodePreProcessor.SetChar(us.SessionToken, 10, 'O');
                }
                else
                {
                    if (bTransCode == true)
                    {
                        bTransCode = true;
                        RegCodePreProcessor.SetChar(us.SessionToken, 10, 'K');
                    }
                }
			}
		}

		/// <summary>
		/// Built afresh on each read and compared position by position in CheckSeedCode.
		/// </summary>
		public string SeedCode
		{
			get
			{
				string m_RegCode_seed = "F";
				m_RegCode_seed += 'B';
				m_RegCode_seed += "TGW";
				m_RegCode_seed += "SX";
				m_RegCode_seed += "EDC";
				m_RegCode_seed = m_RegCode_seed.Replace( 'F', 'Y' );
				return m_RegCode_seed;
			}
		}

		/// <summary>
		/// Returns at once when the two characters are equal. Above 'Z', it sets ch1 to the average
		/// and ch2 to ch1 minus 2. From 'G' to 'Z', it averages, combines the values with XOR and
		/// with OR 0x46, and recurses. At 'F' or below, it sets ch1 to ch2 minus 1.
		/// </summary>
		public void RecursiveFun( ref char ch1, ref char ch2 )
		{
			// return directly if ch1 == ch2
			if ( ch1 == ch2 )
				return;

			if ( ch1 > 'Z' )
			{
				ch1 = (char)( (ch1+ch2)/2 );
				RecursiveFun1( ch1, ch2 );
				ch2 = (char)( ch1 - 2 );
				return;
			}
			else if ( ch1 > 'F' && ch1 <= 'Z' )
			{
				ch1 = (char)( (ch1+ch2)/2 );
				RecursiveFun1( ch1, ch2 );
				ch2 = (char)( ch2 ^ ch1 );
				char ch0 = (char)(0x46 );
				ch1 = (char)( ch1 | ch0 );
				ch2 = (char)( (ch1+ch2)/2 );
				RecursiveFun( ref ch1, ref ch2 );
				return;
			}
			else
			{
				ch1 = (char)( ch2 - 1 );
				return;
			}
		}

		private void RecursiveFun1( char ch1, char ch2 )
		{
			if ( ch1 == ch2 )
				return;

			char[] temp = new char[8];

			temp[0] = (char)(ch1 - 1);
			temp[6] = (char)(ch2 - 2);
			temp[3] = ch1;
			temp[5] = ch2;
			temp[2] = (char)((ch1+ch2)/2);
			temp[7] = (char)(ch1 - 1);
			temp[4] = (char)((ch1+ch2)/2);
			temp[1] = (char)(ch2 - 1);
			temp[6] = (char)( (temp[2]+temp[6])/2 );

			if ( ch1 > 'F' )
			{
				temp[1] = (char)((temp[5]+temp[3])/2);
				temp[4] = (char)((temp[2]+ch1)/2);
				RecursiveFun1( temp[1],temp[4] );

				ch2 = (char)(ch1 - 5);
				return;
			}
			else if ( ch1 > (char)(0x30) && ch1 <= 'F' )
			{
				temp[0] = (char)((ch1+ch2)/2);
				RecursiveFun1( temp[0], temp[6] );
				ch2 ^= ch1;
				temp[3] = (char)((ch1+ch2)/2);
				RecursiveFun( ref temp[2], ref temp[3] );
				return;
			}
			else
			{
				temp[4] = (char)( temp[6] - 1 );
				return;
			}
		}

		public int Fake_RecursiveFun( int nIdx, char[] str )
		{
			char num = str[nIdx];
			char num1 = str[nIdx+1];
			str[3] = (char)( (str[nIdx]+str[1])/2 );
			if ( str[3] < 'Q' )
				return 0x434;
			this.Fake_RecursiveFun( nIdx+1, str );

			return 0;
		}
	}
}
