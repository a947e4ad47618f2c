using System;

namespace MiveRa.BLL
{
	/// <summary>
	/// a time of day
	/// </summary>
	public class Time
	{
		public enum EnumTimeFormat {HOUR_12, HOUR_24};

		private TimeSpan _time;
		/// <summary>
		/// This setting is shared by all instances and affects every ToString call.
		/// </summary>
		private static EnumTimeFormat s_timeFormat = EnumTimeFormat.HOUR_24;

		/// <summary>
		/// create a time based on system time
		/// </summary>
		public Time()
		{
			_time = DateTime.Now.TimeOfDay;
		}

		/// <summary>
		/// create a time from a datetime object
		/// </summary>
		/// <param name="dt"></param>
		public Time(DateTime dt)
		{
			_time = dt.TimeOfDay;
		}

		/// <summary>
		/// create a time based on hours, minutes and seconds
		/// </summary>
		/// <param name="hour"></param>
		/// <param name="min"></param>
		/// <param name="sec"></param>
		public Time(int hour, int min, int sec)
		{
			_time = new TimeSpan(hour, min, sec);
		}

        /// <summary>
        /// construct a time from total minutes
        /// </summary>
        /// <param name="totalMin"></param>
		public Time(int totalMin)
		{
			// Values of 1440 or more spill into days, which Hours does not show.
			_time = TimeSpan.FromMinutes(totalMin);
		}

		public int Hours
		{
			get{return _time.Hours;}
		}

		public int Minutes
		{
			get{return _time.Minutes;}
		}

		public int TotalMinutes
		{
			get{return (int)_time.TotalMinutes;}
		}

		public bool IsEmpty
		{
			// Midnight and zero both count as empty, so 00:00 can never be shown.
			get{return (_time.TotalMinutes == 0);}
		}

		public override string ToString()
		{
			return Time.ToString(_time);
		}

        /// <summary>
        /// convert a string to time object
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
		public static Time Parse(string time)
		{
			// Only the time of day is kept. Text that cannot be parsed makes DateTime.Parse throw.
			return new Time(DateTime.Parse(time));
		}

		public static string ToString(TimeSpan time)
		{
			if (time.TotalMinutes == 0)
			{
				return string.Empty;
			}

			switch (s_timeFormat)
			{
				case EnumTimeFormat.HOUR_12:
				{
					int hour = time.Hours;
					// This maps to a 12-hour clock: 13 becomes 1, 0 becomes 12, and 12 stays 12,
					// with PM chosen from the original hour.
					if (hour > 12)
					{
						hour -= 12;
					}
					else if (hour == 0)
					{
						hour = 12;
					}
					return String.Format("{0:d2}:{1:d2} {2}", hour, time.Minutes, (time.Hours>=12)?"PM":"AM");
				}
				case EnumTimeFormat.HOUR_24:
				{
					// The 24-hour format falls through to the shared format below.
					break;
				}
			}
			return String.Format("{0:d2}:{1:d2}", time.Hours, time.Minutes);
		}

		public static EnumTimeFormat Format
		{
			set{s_timeFormat=value;}
			get {return s_timeFormat;}
		}

        /// <summary>
        /// represent the empty time
        /// </summary>
		public static Time EmptyTime
		{
			get { return new Time(0); }
		}

	}
}
