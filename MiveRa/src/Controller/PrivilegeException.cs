/*
 * Signals an operation the user lacks rights for; the parameterless constructor supplies a default
 * message.
 */
using System;

namespace MiveRa.Controller
{
	class PrivilegeException : Exception
	{
		public PrivilegeException()
			:base("This user does not have the privilege to this operation, please contact your admin.")
		{
		}
		public PrivilegeException(string strMsg)
			:base(strMsg)
		{
		}

		public PrivilegeException(string strMsg, Exception inner)
			:base(strMsg, inner)
		{
		}
	}
}
