/*
 * A date-and-time entry built from a CalendarCtrl, a TimePickerCtrl, and two icon literals that
 * set the current time or clear both boxes in the browser. DateTime joins the calendar's date with
 * the picker's hours and minutes. Enabled is passed to both children, and Render fills the icons
 * with their handlers only when the control is enabled.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using MiveRa.BLL;
namespace NorroVik.UserControls
{
	public class DateTimeCtrl : WebControl, INamingContainer
	{
		CalendarCtrl _calendar = new CalendarCtrl();
		TimePickerCtrl _timePicker = new TimePickerCtrl();
		Literal _setCurDate = new Literal();
		Literal _clearDate = new Literal();

		public DateTimeCtrl()
		{
		}

		public CalendarCtrl Calendar { get { return _calendar; } }
		public TimePickerCtrl TimePicker { get { return _timePicker; } }

		public DateTime DateTime
		{
			get 
			{
				// Each part reads Date again, so the calendar text is parsed three times. Seconds
				// are always zero.
				int year = _calendar.Date.Year;
				int month = _calendar.Date.Month;
				int day = _calendar.Date.Day;
				int hour = _timePicker.Time.Hours;
				int min = _timePicker.Time.Minutes;
				return new DateTime(year, month, day, hour, min, 0);
			}
			set
			{
				_calendar.Date = new Date(value);
				_timePicker.Time = new Time(value);
			}
		}

		public override bool Enabled
		{
			set
			{
				_calendar.Enabled = value;
				_timePicker.Enabled = value;
				base.Enabled = value;
			}
		}

		protected override void CreateChildControls()
		{
			Unit cellWidth = Width;
			// 20 pixels go to the two icons; a width of 300 gives 280, so 142 for the calendar and
			// 98 for the time picker. Without a width, or with 20 or less, the boxes keep their own.
			int iTotalWidth = (int)cellWidth.Value - 20;

			if (iTotalWidth > 0)
			{
				_calendar.Width = Unit.Pixel((int)(0.51 * iTotalWidth));
				_timePicker.Width = Unit.Pixel((int)(0.35 * iTotalWidth));
			}

			Controls.Add(_calendar);
			Controls.Add(_timePicker);
			// An empty literal sits between the time picker and the two icons.
			Controls.Add(new Literal());
			Controls.Add(_setCurDate);
			Controls.Add(_clearDate);
			base.CreateChildControls();
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (Enabled)
			{
				// The client script gets both text box IDs, the date format, and 0 for 12-hour or
				// 1 for 24-hour time.
				_setCurDate.Text = String.Format("&nbsp;<img border=0 style=\"vertical-align: middle;\" src='{0}' alt='Current Time' title='Set Current Time' onclick=\"setCurrentDate('{1}','{2}');setCurrentTime('{3}','{4}')\">",
					ResolveUrl("images/time.jpeg"), _calendar.CalendarTextCtrl.ClientID, Date.Format, _timePicker.TimeTextCtrl.ClientID, ((Time.Format == Time.EnumTimeFormat.HOUR_12) ? 0 : 1));

				_clearDate.Text = String.Format("&nbsp;<img border=0 style=\"vertical-align: middle;\" src='{0}' alt='Clear Time' title='Clear Time' onclick=\"clearDate('{1}');clearTime('{2}')\">",
					ResolveUrl("images/clear.jpeg"), _calendar.CalendarTextCtrl.ClientID, _timePicker.TimeTextCtrl.ClientID);
		
			}
			base.Render (writer);
		}
	}
}
