using System.Text;

namespace MiveRa.Utils
{
	sealed class PasswordEncoder
	{
		public PasswordEncoder()
		{
		}

		public byte[]	Encode( string password )
		{
			int nPwdLength = password.Length;
			ASCIIEncoding asciiEncoding = new ASCIIEncoding();
			byte[] pwdData = asciiEncoding.GetBytes(password);
			System.Security.Cryptography.MD5CryptoServiceProvider md5Hasher = new System.Security.Cryptography.MD5CryptoServiceProvider();
			return md5Hasher.ComputeHash(pwdData);
		}

		/// <param name="inputPassword">password the used inputted.</param>
		/// <param name="encodedPwd">The encoded registered password</param>
		public bool	CheckPassord(string inputPassword, byte[] encodedPwd )
		{
			if ( IsBothPasswordBland( inputPassword, encodedPwd) )
				return true;

			byte[] encodedInputPassword = Encode( inputPassword );
			if ( encodedInputPassword.Length != encodedPwd.Length )
				return false;

			for ( int i=0; i<encodedInputPassword.Length; i++ )
			{
				if ( encodedInputPassword[i] != encodedPwd[i] )
					return false;
			}

			return true;
		}

		/// <summary>
		/// return true, if inputPwd is empty and pwd is also empty.
		/// </summary>
		/// <param name="inputPwd">input password by login user</param>
		/// <param name="encodedPwd">encoded password</param>
		/// <returns>return true, if inputPwd is empty and pwd is also empty</returns>
		private bool IsBothPasswordBland( string inputPwd, byte[] encodedPwd )
		{
			int nZeroCount = 0;
			for ( int i=0; i<encodedPwd.Length; i++ )
			{
				if ( encodedPwd[i] == 0 )
					++nZeroCount;
			}

			if ( inputPwd.Length == 0 && nZeroCount == encodedPwd.Length )
				return true;

			return false;
		}
	}
}
