using System;
using MiveRa.Utils;

namespace MiveRa.BLL
{
    public class CustFldValue : IDName
    {
        protected long _MetaID;
        protected EnumDataType _DataType = EnumDataType.String;
        /// <summary>
        /// Starts empty, so Value is never null unless a caller sets it so.
        /// </summary>
        protected string _strValue = "";

        public CustFldValue() : base() { }

        public EnumDataType DataType
        {
            get { return _DataType; }
            set { _DataType = value; }
        }

        /// <summary>
        /// Link ID of this kind of custom field in mbugmetadata
        /// </summary>
        public long MetaDataID
        {
            get { return _MetaID; }
            set { _MetaID = value; }
        }

        /// <summary>
        /// The value of this custom field <BR>
        /// In database, it always stored as a string, but in this class, <BR>
        /// the user of field should determine the type of field by themselves.<BR>
        /// And convert them by <code>Convert.XXXX</code>
        /// </summary>
        public string Value
        {
            get { return _strValue; }
            set { _strValue = value; }
        }

        /// <summary>
        /// Parses Value in base 10 without looking at DataType.
        /// </summary>
        public int ToInt()
        {
            return Convert.ToInt32(_strValue, 10);
        }

        public long ToLong()
        {
            return Convert.ToInt64(_strValue, 10);
        }

        public double ToDouble()
        {
            // Uses the current culture's number format, so the same stored text can parse
            // differently by locale.
            return Convert.ToDouble(_strValue);
        }

        public DateTime ToDateTime()
        {
            // Only Date and DateTime fields convert; other types throw before any parsing.
            if (DataType != EnumDataType.Date && DataType != EnumDataType.DateTime)
                throw new InvalidCastException();
            return Convert.ToDateTime(_strValue);
        }
    }
}
