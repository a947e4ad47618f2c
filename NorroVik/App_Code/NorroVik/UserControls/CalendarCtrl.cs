/*
 * A date entry control built from three parts: a text box, a calendar image that opens a
 * client-side picker, and a month/day/year validator. Enabled and Width are passed on to the text
 * box. Date parses and formats the text through Date. RegisterClientScript adds the
 * js\CalendarControl.js block once per page, under the key CalendarControl.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using MiveRa.BLL;
namespace NorroVik.UserControls
{
	public class CalendarCtrl : WebControl, INamingContainer
	{
		public CalendarCtrl()
		{
			EnableViewState = false;
		}

		TextBox _txtCalendar = new TextBox();
		RegularExpressionValidator _Validator = new RegularExpressionValidator();
		public TextBox CalendarTextCtrl { get { return _txtCalendar; } }

		public override bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{ 
				// A disabled control makes the text box read-only rather than disabled, so the
				// text box still shows its value.
				_txtCalendar.ReadOnly = !value;
				base.Enabled = value;
			}
		}

		public override Unit Width
		{
			get
			{
				return base.Width;
			}
			set 
			{ 
				// Leaves 30 pixels for the calendar image; a width of 150 gives a 120 pixel text
				// box. The unit type is ignored; with 30 or less the box keeps its own width.
				if (value.Value > 30)
					SetTextBoxWidth((int)(value.Value - 30));
				base.Width = value;
			}
		}

		private void SetTextBoxWidth(int width)
		{
			_txtCalendar.Width = Unit.Pixel(width);
		}

		/// <summary>
		/// The getter parses whatever text is in the box at that moment.
		/// </summary>
		public Date Date 
		{ 
			get 
			{ 
				return Date.Parse(_txtCalendar.Text); 
			}

			set
			{
				// An empty Date clears the box rather than writing its string form.
				if(value.IsEmpty)
				{
					_txtCalendar.Text = "";
					return;
				}
				_txtCalendar.Text = value.ToString();
			}
		}

		public string ValidationGroup
		{
			set
			{
				_Validator.ValidationGroup = value;
			}
		}

		public static void RegisterClientScript(Page page)
		{
			if (!page.ClientScript.IsClientScriptBlockRegistered("CalendarControl"))
			{
				string scriptPath = page.ResolveUrl("js\\CalendarControl.js");

				page.RegisterClientScriptBlock("CalendarControl", String.Format("<script type=\"text/javascript\" src=\"{0}\"></script>", scriptPath));
			}
		}


		protected override void CreateChildControls()
		{
			EnsureChildControls();

			_txtCalendar.EnableViewState = false;
			_txtCalendar.ID = "CalendarTxt";
			Controls.Add(_txtCalendar);

			Literal imgCalendar = new Literal();
			String strFormat = Date.Format;
			// When enabled, both the text box and the image open the picker with the text box's
			// client ID and the configured format. When disabled, the image carries no handler.
			if (Enabled)
			{
				_txtCalendar.Attributes.Add("onclick", String.Format("showCalendarControl({0}, '{1}')", _txtCalendar.ClientID, strFormat));
				imgCalendar.Text = String.Format("&nbsp;<img border=0 src='{0}' onclick=\"showCalendarControl({1}, '{2}')\">", ResolveUrl("images/calendar.jpg"), _txtCalendar.ClientID, strFormat);
			}
			else
				imgCalendar.Text = String.Format("&nbsp;<img border=0 src='{0}'>", ResolveUrl("images/calendar.jpg"), _txtCalendar.ClientID);
			Controls.Add(imgCalendar);

			String strErrorMsg = "The format of date field is invalid";
			_Validator.ID = "Validate" + _txtCalendar.ClientID;
			_Validator.ErrorMessage = strErrorMsg;
			_Validator.Text = "* (MM/DD/YYYY)";
			// Accepts a month of 1-12 and a day of 1-31, each with or without a leading zero,
			// followed by a four-digit year. Days per month are not checked, so month 2 with day
			// 31 passes.
			_Validator.ValidationExpression = @"^(([1-9])|(0[1-9])|(1[0-2]))/(([1-9])|(0[1-9])|(1[0-9])|(2[0-9])|(3[0-1]))/(\d{4})$";
			_Validator.ControlToValidate = _txtCalendar.ID;
			_Validator.Display = ValidatorDisplay.Dynamic;
			// The expression checks month/day/year dates only, so other date formats go unchecked.
			if (strFormat == "MM/dd/yyyy")
				Controls.Add(_Validator);
			base.CreateChildControls();
		}
	}
}
