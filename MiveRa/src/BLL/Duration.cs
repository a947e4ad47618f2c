using System;


namespace MiveRa.BLL
{
	/// <summary>
	/// Duration, can be minues
	/// </summary>
	[Serializable]
	public class Duration 
	{
		protected long _nTotalMin;

		public Duration()
		{
		}

        /// <summary>
        /// initialize a duration based on total minutes
        /// </summary>
        /// <param name="nTotalMin"></param>
		public Duration(long nTotalMin)
		{
			_nTotalMin = nTotalMin;
		}

        /// <summary>
        /// initialize a duration based on minutes hours and days
        /// </summary>
        /// <param name="nDay"></param>
        /// <param name="nHour"></param>
        /// <param name="nMin"></param>
		public Duration(long nDay, long nHour, long nMin)
		{
			// For example, 1 day, 2 hours and 5 minutes gives 1440 + 120 + 5 = 1565 minutes.
			_nTotalMin = nDay*60*24 + nHour*60 + nMin;
		}

		public long TotalMinute 
		{
			set { _nTotalMin = value; }
			get { return _nTotalMin; }
		}

		public long Day 
		{
			get { return _nTotalMin / 60 / 24; }
		}

		public long Hour 
		{
			// For example, 1565 minutes gives 1 day, 2 hours and 5 minutes. A negative total
			// yields negative parts, because C# division truncates toward zero.
			get { return _nTotalMin / 60 % 24; }
		}

		public long Minute 
		{
			get { return _nTotalMin % 60; }
		}

        /// <summary>
        /// convert to a formatted string
        /// </summary>
        /// <returns></returns>
		public override string ToString()
		{
			string str = "";
			if (this.Day != 0)
			{
				str += String.Format("{0}d", this.Day);
			}

			if (this.Hour != 0)
			{
				if (str != string.Empty)
				{
					str += " ";
				}
				str += String.Format("{0}h", this.Hour);
			}
			// Minutes are always printed, even when zero, so a zero duration shows "0m" and 1565
			// shows "1d 2h 5m".
			if (str != string.Empty)
			{
				str += " ";
			}
			str += String.Format("{0}m", this.Minute);

			return str;
		}
	} // Eof class Duration
}
