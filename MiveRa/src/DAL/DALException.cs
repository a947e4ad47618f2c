/*
 * Exception types for the data access layer. Both derive from VtException, so one handler can
 * catch them at that level, and the connection-specific subtype lets a handler separate connection
 * failures from other data errors.
 */
using System;
using MiveRa.Utils;

namespace MiveRa.DAL
{
    public class DALException : VtException
    {
        public DALException()
            : base()
        {
        }

        public DALException(string strMsg)
            : base(strMsg)
        {
        }

        public DALException(string strMsg, Exception inner)
            : base(strMsg, inner)
        {
        }
    }


    /// <summary>
    /// DALException - connection related exception
    /// </summary>
    public class DALConException : DALException
    {
        public DALConException()
            : base()
        {
        }

        public DALConException(string strMsg)
            : base(strMsg)
        {
        }

        public DALConException(string strMsg, Exception inner)
            : base(strMsg, inner)
        {
        }
    }
}
