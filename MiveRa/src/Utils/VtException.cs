using System;

namespace MiveRa.Utils
{
    /// <summary>
    /// Utility exception class
    /// </summary>
    public class VtException : Exception
    {
        /// <summary>
        /// Starts at DateTime's default value and is never stamped here. It holds a time only if a
        /// caller sets CreatedDateTime.
        /// </summary>
        private DateTime _CreateDateTime = new DateTime(); //record the exception occured time

        /// <summary>
        /// Creation method for VtException
        /// </summary>
        public VtException()
        {
        }


        /// <summary>
        /// Creation method for VtException
        /// </summary>
        public VtException(string strMsg)
            : base(strMsg)
        {
        }


        /// <summary>
        /// Creation method for VtException
        /// </summary>
        public VtException(string strMsg, Exception inner)
            : base(strMsg, inner)
        {
        }


        public DateTime CreatedDateTime
        {
            get { return _CreateDateTime; }
            set { _CreateDateTime = value; }
        }
    }
}
