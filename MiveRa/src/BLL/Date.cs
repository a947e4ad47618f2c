using System;
using System.Globalization;

namespace MiveRa.BLL
{
	/// <summary>
	/// a date without time part
	/// </summary>
	[Serializable]
	public class Date
	{
		private DateTime _Date;
		private static string _dateFormat = "MMM-dd-yyyy";

		public Date()
		{
			// The empty marker is 1800-01-01, the same value EmptyDate returns and IsEmpty tests
			// against.
			_Date = new DateTime(1800, 1, 1);
		}

        /// <summary>
        /// construct a date based on year, month and day
        /// </summary>
        /// <param name="nYear"></param>
        /// <param name="nMonth"></param>
        /// <param name="nDay"></param>
		public Date(int nYear, int nMonth, int nDay)
		{
			//throw exception when the date is invalid
			_Date = new DateTime(nYear, nMonth, nDay);
		}

        /// <summary>
        /// construct a date based on DateTime structure
        /// </summary>
        /// <param name="date"></param>
		public Date(DateTime date)
		{
			// DateTime.MinValue is mapped to the empty marker, so it reads as empty instead of
			// year 1.
			if (date == DateTime.MinValue)
			{
				_Date = Date.EmptyDate.DbDate;
			}
			else
			{
				/*
				 * Note: DateTime object always has Time part
				 * we need to set the time to zero
				 */
				_Date = new DateTime(date.Year, date.Month, date.Day);
			}
		}

		public override bool Equals(object obj)
		{
			// Equality compares only the stored date. The == operator compares the same value
			// through DbDate, but it dereferences both operands, so a null Date throws there.
			return (obj is Date) && _Date.Equals(((Date)obj)._Date);
		}

		public override int GetHashCode()
		{
			return _Date.GetHashCode ();
		}

		/// <summary>
		/// increase/decrease N days in current date
		/// </summary>
		/// <param name="nDay"></param>
		/// <returns></returns>
		public Date AddDays(int nDay)
		{
			return new Date(_Date.AddDays(nDay));
		}

		public static Date EmptyDate
		{
			get
			{
				return new Date(1800, 1, 1);
			}
		}
		
		public static Date Now
		{
			get
			{
				return new Date(DateTime.Now);
			}
		}

		public bool IsEmpty
		{
			get
			{
				return _Date.Equals(Date.EmptyDate.DbDate);
			}
		}

		public void SetDate(int nYear, int nMonth, int nDay)
		{
			//throw exceptin when the date is invalid
			_Date = new DateTime(nYear, nMonth, nDay);
		}

		public DateTime DbDate
		{
			// The setter drops the time part, so stored values always fall at midnight.
			set { _Date = new DateTime(value.Year, value.Month, value.Day); }
			get { return _Date; }
		}

        /// <summary>
        /// convert a date to a long value which is great for sorting
        /// </summary>
        /// <returns></returns>
		public long ToIntValue()
		{
			// Gives a yyyymmdd number, for example 2023-07-04 becomes 20230704, which sorts in
			// date order. The long cast on Year keeps the multiplication out of int overflow.
			return (long)Year * 10000 + Month * 100 + Day;
		}

		/// <summary>
		/// convert to string in user format
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			if (IsEmpty)
			{
				return "";
			}
			return Date.ToString(_Date);
		}

		/// <summary>
		/// convert to string in given format
		/// </summary>
		/// <returns></returns>
		public string ToString(string strFormat)
		{
			if (IsEmpty)
            {                
                return "";
            }
			return _Date.ToString(strFormat);
		}

		/// <summary>
		/// convert to string in user format
		/// </summary>
		/// <returns></returns>
		public static string ToString(DateTime dt)
		{
			// Any time on 1800-01-01 also counts as empty.
			if (dt.Equals(Date.EmptyDate.DbDate) || dt.Date.Equals(Date.EmptyDate.DbDate))
			{
				return "";
			}

            string ret=string.Empty;
            // An empty format falls back to month/day/year without zero padding, for example
            // 7/4/2023.
            if (_dateFormat != string.Empty)
            {
                ret = dt.ToString(_dateFormat);
            }
            else
            {
			    ret = String.Format("{0}/{1}/{2}", dt.Month, dt.Day, dt.Year);
            }

			return ret;
		}

		public int Year
		{
			get{return _Date.Year;}
		}

		public int Month
		{
			get{return _Date.Month;}
		}

		public int Day
		{
			get{return _Date.Day;}
		}

		public static bool operator < (Date t1, Date t2)
		{
			return t1.DbDate < t2.DbDate;
		}

		public static bool operator <= (Date t1, Date t2)
		{
			return t1.DbDate <= t2.DbDate;
		}

		public static bool operator > (Date t1, Date t2)
		{
			return t1.DbDate > t2.DbDate;
		}

		public static bool operator >= (Date t1, Date t2)
		{
			return t1.DbDate >= t2.DbDate;
		}

		public static bool operator == (Date t1, Date t2)
		{
			return t1.DbDate == t2.DbDate;
		}

		public static bool operator != (Date t1, Date t2)
		{
			return t1.DbDate != t2.DbDate;
		}

		public static string Format
		{
			set{_dateFormat=value;}
			get {return _dateFormat;}
		}

        //----------   helper functions
        public static Date Parse(string str)
        {
            DateTime dt;
            // The string must match the current format exactly; when it does not, the result is
            // the empty date instead of an exception.
            if (DateTime.TryParseExact(str, _dateFormat, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out dt))
            {
                return new Date(dt);
            }

            return Date.EmptyDate;
        }

        /// <summary>
        /// convert a yyyymmdd value to a date
        /// </summary>
        /// <param name="intVal"></param>
        /// <returns></returns>
        public static Date Parse(long intVal)
        {
            //read in the faked yyyymmdd value for sorting
            int year = (int)(intVal / 10000);
            // Splits the yyyymmdd value, for example 20230704 gives year 2023, month 7, day 4. An
            // invalid month or day makes the constructor throw.
            int month = (int)(intVal % 10000) / 100;
            int day = (int)(intVal % 100);

            return new Date(year, month, day);            
        }

	} // Eof class Date
}
