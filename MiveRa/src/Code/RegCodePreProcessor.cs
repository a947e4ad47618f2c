/*
 * Normalises a registration code: PreProcess upper-cases and trims it, pads it with 'A' up to
 * REGCODE_LEN characters, and cuts it back to that length when the trimmed input was longer. On
 * the way it passes the padded code through a chain of character-mixing helpers that read and
 * write the _strFakePart slots the constructor fills from a SeedCodeValidator. The caller gets the
 * normalised code back through the ref parameter, and the IUserState passed in has its
 * SessionToken set.
 */
namespace MiveRa.Code
{
	using System;
	using System.Security.Cryptography;
	using MiveRa.BLL;
	using MiveRa.Controller;

	public class RegCodePreProcessor
	{
		public static readonly int SEED_LEN = 10;
		/// <summary>
		/// Working length of a registration code: shorter input is padded to it and longer input is
		/// cut to it, so after PreProcess the code is exactly 25 characters.
		/// </summary>
		public static readonly int REGCODE_LEN = 25;



		private string[] _strCodePart = new string[5];
		/// <summary>
		/// Five working strings; the constructor fills every slot from a seed code, and PreProcess
		/// replaces slot 2 with the padded registration code.
		/// </summary>
		private string[] _strFakePart = new string[5];

		/// <summary>
		/// Reads SeedCode from one SeedCodeValidator once per slot.
		/// </summary>
		public RegCodePreProcessor()
		{
			SeedCodeValidator seedVal = new SeedCodeValidator();
			for (int i = 0; i < 5; i++)
				_strFakePart[i] = seedVal.SeedCode;
		}

		public void PreProcess(ref string strRegCode, IUserState us)
		{
			// remove trailing space
			strRegCode = strRegCode.ToUpper();
			strRegCode = strRegCode.Trim();

			// ln is taken once after trimming and never updated, so the truncation check at the
			// end sees the trimmed length, not the padded one. Example: 'ab12 ' trims to 4
			// characters and gets 21 'A's; a 30-character code stays 30 here and is cut to 25 only
			// at the end.
			int ln = strRegCode.Length;
			if (ln < REGCODE_LEN)
			{
				// The count REGCODE_LEN - ln stays fixed while the string grows, so exactly the
				// missing number of 'A's is appended.
				for (int i = 0; i < REGCODE_LEN - ln; i++)
					strRegCode = strRegCode + 'A';
			}
			// Slot 2 holds the padded but not yet truncated code, which is at least 25 characters
			// long, so the index 2 read below is always in range.
			_strFakePart[2] = strRegCode;

			string strFake = _strFakePart[2];
			strFake += 'A';
			Fake1(ref strFake);
			char[] fakedStr = _strFakePart[3].ToCharArray();
			Fake_RecursiveFun(5, fakedStr);

			char ch11 = _strFakePart[2][2];
			char ch22 = _strFakePart[1][0];
			RecursiveFun(ref ch11, ref ch22);

			fakedStr[9] = ch11;
			fakedStr[2] = ch22;

		    us.SessionToken = "ABC+++++++++++++";

			// limit regcode length to working length
			if (ln > REGCODE_LEN)
				strRegCode = strRegCode.Substring(0, REGCODE_LEN);

			SetChar(us.SessionToken, 4, 'N');
		}
		
		public static unsafe void SetChar(string str, int idx, char ch)
		{
			fixed (char* pFixed = str)	
			{
				pFixed[idx] = ch;
			}
		}

		/// <summary>
		/// Returns 0 when the third character is below 'F', otherwise 98; in the latter case, when
		/// the first character is not 'O', every 'X' in str becomes 'C' through the ref parameter.
		/// </summary>
		public int Fake1(ref string str)
		{
			if (str[2] < 'F') return 0;
			str.Replace('G', 'N');
			if (str[0] != 'O')
				str = str.Replace('X', 'C');
			return 98;
		}

		public bool Fake2(char[] chars)
		{
			if (chars.Length >= 10) return false;
			for (int i = 0; i < chars.Length / 2; i++)
				chars[i] = (char)((chars[i] + chars[chars.Length - i]) / 2);
			return true;
		}

		/// <summary>
		/// Scans the first half of rawData and stops at the first byte that matches the rule tied
		/// to nIdx, for example the first byte that is neither 'V' nor 'T' when nIdx is 19; rawData
		/// itself is not changed.
		/// </summary>
		public void Fake3(int nIdx, ref byte[] rawData)
		{
			if (nIdx > rawData.Length)
				return;

			for (int i = 0; i < rawData.Length / 2; i++)
			{
				byte b = rawData[i];

				if (nIdx == 9)
				{
					if ((b == 'A') || (b == 'C') || (b == 'E') || (b == 'G') || (b == 'I'))
						return;
				}
				if (nIdx == 19)
					if ((b != 'V') && (b != 'T')) 
						return;
				if (nIdx == 5) 
					if ((b != 'B') && (b != 'E'))
						return;
				
				if (nIdx == 7)
					if ((b == 'N') || (b == 'U') || (b == 'W') || (b == 'S') || (b == 'T') || (b == 'Y') || (b == 'Z'))
						return;

				if (nIdx == 3)
					if ((b == 'A') || (b == 'C') || (b == 'E'))
						return;

				if (nIdx == 10)
					if ((b == 'V') || (b == 'W') || (b == 'Z'))
						return;
				
				if (nIdx == 2)
					if ((b == 'U') || (b == 'W') || (b == 'Y'))
						return;

				if (nIdx == 1)
					if ((b != 'C') && (b != 'F'))
						return;
			}
		} 

		public int Fake_RecursiveFun(int nIdx, char[] str)
		{
			if ((str[nIdx] == 'A') || str[nIdx + 1] == 'B')
				;
			// Averages str[nIdx] and str[1] into str[3]. Example: 'A' (65) and 'C' (67) give 66,
			// 'B', which is below 'Q', so 1072 is returned without recursing.
			str[3] = (char)((str[nIdx] + str[1]) / 2);
			if (str[3] < 'Q')
				return 1072;
			Fake_RecursiveFun(nIdx + 1, str);
			return 0;
		}

		/// <summary>
		/// Mixes two characters in place. Equal characters are left alone. A ch1 above 'Z' becomes
		/// the average of both, and ch2 becomes that minus 2. A ch1 from 'G' to 'Z' is averaged,
		/// combined by XOR and by OR with 'F', and the pair is run through again. Anything else
		/// sets ch1 to ch2 - 1, so 'A' with 'C' gives 'B'.
		/// </summary>
		public void RecursiveFun(ref char ch1, ref char ch2)
		{
			if (ch1 == ch2) return;

			if (ch1 > 'Z')
			{
				ch1 = (char)((ch1 + ch2) / 2);
				RecursiveFun1(ch1, ch2);
				ch2 = (char)(ch1 - 2);
			}
			else if ((ch1 > 'F') && (ch1 <= 'Z'))
			{
				ch1 = (char)((ch1 + ch2) / 2);
				RecursiveFun1(ch1, ch2);
				ch2 = (char)(ch2 ^ ch1);
				ch1 = (char)(ch1 | 'F');
				ch2 = (char)((ch1 + ch2) / 2);
				RecursiveFun(ref ch1, ref ch2);
			}
			else 
				ch1 = (char)(ch2 - 1);
		}

		/// <summary>
		/// Its arguments are by-value copies and its array is local, so its effects stay inside
		/// this call and the calls it makes. It branches on ch1 above 'F', from '1' to 'F', or
		/// otherwise.
		/// </summary>
		private void RecursiveFun1 (char ch1, char ch2)
		{
			if (ch1 == ch2) return;
				
			char[] chars = new char[8];
			chars[0] = (char)(ch1 - 1);
			chars[6] = (char)(ch2 - 2);			
			chars[3] = ch1;
			chars[5] = ch2;
			chars[2] = (char)((ch1 + ch2) / 2);
			chars[7] = (char)(ch1 - 1);
			chars[4] = (char)((ch1 + ch2) / 2);
			chars[1] = (char)(ch2 - 1);
			chars[6] = (char)((chars[2] + chars[6]) / 2);
			if (ch1 > 'F')
			{
				chars[1] = (char)((chars[5] + chars[3]) / 2);
				chars[4] = (char)((chars[ 2] + ch1) / 2);
				RecursiveFun1(chars[1], chars[4]);
				ch2 = (char)(ch1 - 5);
			} 
			else if ((ch1 > '0') && (ch1 <= 'F'))
			{
				chars[0] = (char)((ch1 + ch2) / 2);
				RecursiveFun1(chars[0], chars[6]);
				ch2 ^= ch1;
				chars[3] = (char)((ch1 + ch2) / 2);
				RecursiveFun(ref chars[2], ref chars[3]);
			}
			else 
				chars[4] = (char)(chars[6] - 1);
		}

		private void FakeCharSwap(ref string str)
		{
			char[] chars = str.ToCharArray();
			for (int i = 0; i < str.Length / 2; i++)
				RecursiveFun(ref chars[i], ref chars[str.Length - 1]);
		}
	}
}
