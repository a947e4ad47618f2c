/*
 * Holds the details of one exception as settable properties: source, target site, message, stack
 * trace, type name and creation time. The string properties start as empty strings.
 */
using System;

namespace MiveRa.Utils
{
    public class ExceptionInfo
    {
        /// <summary>
        /// Not initialized, so it reads as DateTime.MinValue until set.
        /// </summary>
        protected DateTime _dtCreateDateTime;
        protected string _strSource = "";
        protected string _strTargetSite = "";
        protected string _strMessage = "";
        protected string _strStackTrace = "";
        protected string _strExceptionType = "";

        public ExceptionInfo()
        {
        }

        public string Source
        {
            get { return _strSource; }
            set { _strSource = value; }
        }

        public string TargetSite
        {
            get { return _strTargetSite; }
            set { _strTargetSite = value; }
        }

        public DateTime CreateDateTime
        {
            get { return _dtCreateDateTime; }
            set { _dtCreateDateTime = value; }
        }

        public string Message
        {
            get { return _strMessage; }
            set { _strMessage = value; }
        }

        public string StackTrace
        {
            get { return _strStackTrace; }
            set { _strStackTrace = value; }
        }

        public string ExceptionType
        {
            get { return _strExceptionType; }
            set { _strExceptionType = value; }
        }
    }
}
