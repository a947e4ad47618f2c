/*
 * Checks a registration code against a fixed checksum and builds a session token from the login
 * ID. Validate hashes five characters of the code with MD5, adds up the digest bytes and compares
 * the sum with HashCode. It also appends the MD5 digest of the login ID to the user state's
 * SessionToken, one char per byte. On a match the token is passed to RegCodePreProcessor.SetChar
 * with position 4 and 'N'.
 */
using System;
using System.Security.Cryptography;
using MiveRa.BLL;
using MiveRa.Controller;

namespace MiveRa.Code
{
	/// <summary>
	/// Summary description for HashCode.
	/// </summary>
	public class HashCodeValidator
	{
		public void Validate(string strLoginID, string strRegCode, IUserState us)
		{
			// Takes characters 10 to 14, so strRegCode needs at least 15 characters or Substring
			// throws; Convert.ToByte also throws for any character above 255.
			string strVT9000 = strRegCode.Substring(10, 5);
			byte[] cVT9000 = new byte[5];
			int i = 0;
			foreach(char ch in strVT9000)
			{
				cVT9000[i++] = Convert.ToByte(ch);
			}
		
			byte[] hash1 = _md5.ComputeHash(cVT9000);

			FakeCharSwap(ref strRegCode);
			char[] login = strLoginID.ToCharArray();
			byte[] chLogin = new byte[login.Length];
			i = 0;
			foreach(char ch in login)
			{
				// This cast keeps only the low byte of each character, unlike the checked
				// conversion used for the code.
				chLogin[i++] = (byte)ch;
			}
			byte[] hash2 = _md5.ComputeHash(chLogin);
			// A 16-byte MD5 digest gives a sum between 0 and 4080.
			int sum = 0;
			foreach(byte b in hash1)
			{
				sum += b;
			}

			FakeCharSwap(ref strRegCode);
			foreach(byte b in hash2)
			{
				// Each digest byte becomes one char from 0 to 255, so the token grows by 16
				// characters.
				us.SessionToken += (char)b;
			}

			if(sum == HashCode)
			{
				FakeCharSwap(ref strRegCode);
				RegCodePreProcessor.SetChar(us.SessionToken, 4, 'N');
			}
		}

		public int HashCode
		{
			get
			{
				return 2248;
			}
		}

		// this function is just used to confuse the others, 
		// i.e. to lower the possibility of understanding the implementation of this code.
		private void FakeCharSwap(ref string str)
		{
			char[] arrCh = str.ToCharArray();
			for(int i = 0; i < str.Length/2; i ++)
			{
				RecursiveFun(ref arrCh[i], ref arrCh[str.Length - 1]);
			}
		}


		public void RecursiveFun(ref char ch1, ref char ch2)
		{
			if(ch1 == ch2)
			{
				return;
			}

			if(ch1 > 'Z')
			{
				ch1= (char)((ch1+ch2)/2);
				RecursiveFun1(ch1, ch2);
				ch2 = (char)(ch1 - 2);
			}
			else if(ch1 > 'F' && ch1 <= 'Z')
			{
				ch1= (char)((ch1+ch2)/2);
				RecursiveFun1(ch1, ch2);
				ch2 = (char)(ch2 ^ ch1);
				char a = 'F';
				ch1 = (char)(ch1 | a);
				ch2= (char)((ch1+ch2)/2);
				RecursiveFun(ref ch1, ref ch2);
			}
			else
			{
				ch1=(char)(ch2-1);
			}
		}


		private void RecursiveFun1(char ch1, char ch2)
		{
			if(ch1 == ch2)
			{
				return;
			}
			char[] chTemp = new char[8];

			chTemp[0] = (char)(ch1 - 1);  
			chTemp[6] = (char)(ch2 - 2);  
			chTemp[3] = ch1;				 
			chTemp[5] = ch2;				 
			chTemp[2] = (char)((ch1+ch2)/2);  
			chTemp[7] = (char)(ch1-1) ;		  
			chTemp[4] = (char)((ch1+ch2)/2);
			chTemp[1] = (char)(ch2-1);		  
			
			chTemp[6] = (char)((chTemp[2] + chTemp[6])/2);

			if(ch1 > 'F')
			{
				chTemp[1] = (char)((chTemp[5] + chTemp[3])/2);
				chTemp[4] = (char)((chTemp[2] + ch1)/2);
				RecursiveFun1(chTemp[1], chTemp[4]);
				ch2 = (char)(ch1 -5);

			}
			else if(ch1 > '0' && ch1 <= 'F')
			{
				chTemp[0] = (char)((ch1 + ch2)/2);
				RecursiveFun1(chTemp[0], chTemp[6]);
				ch2 ^= ch1;
				chTemp[3] = (char)((ch1+ch2)/2);
				RecursiveFun(ref chTemp[2], ref chTemp[3]);
			}
			else
			{
				chTemp[4] = (char)(chTemp[6] - 1);
			}
		}

		/// <summary>
		/// One MD5 instance serves both ComputeHash calls in Validate.
		/// </summary>
		MD5CryptoServiceProvider _md5 = new MD5CryptoServiceProvider();
	}
}
