/*
 * A web control for entering a duration as one number plus a unit chosen from Days, Hours or
 * Minutes. Setting Duration picks the largest nonzero unit and shows the remainder as a fraction,
 * and reading it converts the text back to whole minutes. The setter calls EnsureChildControls
 * first so the list items exist before a unit is selected.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using MiveRa.BLL;
using MiveRa.Utils;

namespace NorroVik.UserControls
{
	/// <summary>
	/// Summary description for DuationCtrl.
	/// </summary>
	public class DurationCtrl : System.Web.UI.WebControls.WebControl, INamingContainer
	{
		public static readonly string DAYS		= "0";
		public static readonly string HOURS		= "1";
		public static readonly string MINUTES	= "2";
		protected DropDownList	_unit	= new DropDownList();
		protected TextBox		_value	= new TextBox();

		#region Constructors
		public DurationCtrl()
		{
		}
		#endregion
		
		#region Enabled
		public override bool Enabled
		{
			set
			{
				_unit.Enabled = value;
				_value.Enabled = value;
				base.Enabled = value;
			}
			get
			{return base.Enabled;}
		}
		#endregion Enabled

		#region Set TextBox Width
		public void SetTextBoxWidth(int nChar)
		{
			_value.Width = nChar;
		}
		#endregion Set TextBox Width

		#region Data
		public MiveRa.BLL.Duration Duration
		{
			set
			{
				EnsureChildControls(); //Make sure the browser use most completed page
				Int64 nDay		= value.Day;
				Int64 nHour		= value.Hour;
				Int64 nMinute	= value.Minute;
				double dDisplayValue = 0;

				if(nDay > 0)
				{
					_unit.SelectedValue = DAYS;
					dDisplayValue = nDay;
					// Example: 2 days, 6 hours and 0 minutes show 2.25 with Days, since 360 of
					// 1440 minutes is 0.25.
					dDisplayValue += ((double)(nHour * 60 + nMinute)) / (24*60);
				}
				else if( nHour > 0)
				{
					_unit.SelectedValue = HOURS;
					dDisplayValue = nHour;
					dDisplayValue += nMinute / 60.0;
				}
				else
				{
					_unit.SelectedValue = MINUTES;
					dDisplayValue = nMinute;
				}
				_value.Text = string.Format("{0}", dDisplayValue);					
			}
			
			get
			{
				Duration duration = new Duration();
				// Text that Double.Parse rejects, such as an empty box, is swallowed, and a new
				// Duration comes back without TotalMinute set.
				try
				{
					Int64 nTotalMinute		= 0;
					double dTotalMinute = Double.Parse(_value.Text);
					if(_unit.SelectedValue.Equals(DAYS))
					{
						// The cast truncates toward zero: 1.5 days gives 2160 minutes, and 0.01
						// hours gives 0.
						nTotalMinute = (Int64)(dTotalMinute * 24  * 60);												
					}
					else if(_unit.SelectedValue.Equals(HOURS))
					{
						nTotalMinute = (Int64)(dTotalMinute * 60);
					}
					else
					{
						nTotalMinute = (Int64)(dTotalMinute );
					}
					duration.TotalMinute = nTotalMinute;
				}
				catch(Exception )
				{
				}
				return duration;
			}
		}
		#endregion Data

		#region Create Child Controls
		protected override void CreateChildControls()
		{
			_unit.Items.Add(new ListItem("Days",	DAYS));
			_unit.Items.Add(new ListItem("Hours",	HOURS));
			_unit.Items.Add(new ListItem("Minutes", MINUTES));

			Controls.Add(_value);
			Controls.Add(_unit);
			base.CreateChildControls();
			// The text box takes 40% of the control width left after the list's width; for
			// example, 300 and 100 give 80.
			_value.Width = (int)((this.Width.Value - _unit.Width.Value)* 0.4);
		}
		#endregion Create Child Controls
	}
}
