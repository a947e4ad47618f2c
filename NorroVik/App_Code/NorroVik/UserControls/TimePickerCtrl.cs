/*
 * A web control that pairs a text box with a client-side time picker and a regular-expression
 * validator whose pattern follows Time.Format, 12-hour or 24-hour. CreateChildControls wires the
 * box's click and keydown events to picker script functions, and RegisterClientScript loads that
 * script once per page. The Time property parses the box's text on read and writes a formatted
 * value on set. With view state off, the text comes only from what is set or posted on each
 * request.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MiveRa.BLL;

namespace NorroVik.UserControls
{
    /// <summary>
    /// Summary description for TimePickerCtrl.
    /// </summary>
    [DefaultProperty("Time"),
    ToolboxData("<{0}:TimePickerCtrl runat=server Time=Now></{0}:TimePickerCtrl>")]
    public class TimePickerCtrl : System.Web.UI.WebControls.WebControl, INamingContainer
    {
        #region Protected Variable Declarations
        protected System.Web.UI.WebControls.TextBox _txtTime = new System.Web.UI.WebControls.TextBox();
        protected System.Web.UI.WebControls.RegularExpressionValidator _Validator = new System.Web.UI.WebControls.RegularExpressionValidator();
        #endregion

        #region Constructor and Initialization
        public TimePickerCtrl()
        {
            // Turn off view state for better performace
            EnableViewState = false;
        }
        #endregion

        // Gets the textbox to show time
        public System.Web.UI.WebControls.TextBox TimeTextCtrl
        {
            get { return _txtTime; }
        }

        /// <summary>
        /// Sets the the width for both textbox and button
        /// </summary>
        [Browsable(false)]
        public override Unit Width
        {
            set
            {
                // Width is copied to the text box so the box fills the control's width.
                _txtTime.Width = value;
                base.Width = value;
            }
            get { return base.Width; }
        }

        public static void RegisterClientScript(Page page)
        {
            // Add the script to the client access this
            if (!page.ClientScript.IsClientScriptBlockRegistered("TimePickerControl"))
            {
                // The TimePickerControl key makes any later call on the same page a no-op; the
                // script path is resolved against the page.
                string strjsURL = page.ResolveUrl("js\\TimePickerCtrl.js");
                page.RegisterClientScriptBlock("TimePickerControl", string.Format("<script type=\"text/javascript\" src=\"{0}\"></script>",
                                              strjsURL));
                                                 
            }   
        }
        #region CreateChildControls
        protected override void CreateChildControls()
        {
            // Do not change the viewstate because the user might have changed it
            _txtTime.EnableViewState = false;

            _txtTime.ID = "TimeTxt";
            Controls.Add(_txtTime);

            // Passes 0 for 12-hour format and 1 for 24-hour format to the picker script.
            int nFormat = Time.Format == MiveRa.BLL.Time.EnumTimeFormat.HOUR_12 ? 0 : 1;
            // ClientID is read after the box is added, so it carries the naming prefix that the
            // browser sees.
            _txtTime.Attributes.Add("onclick", 
                     string.Format("showTimePickerX('{0}', {1})", _txtTime.ClientID, nFormat));
            _txtTime.Attributes.Add("onkeydown", 
                     string.Format("hideTimePickerX('{0}')", _txtTime.ClientID));
            
            // Add validation
            System.Web.UI.WebControls.RegularExpressionValidator rv = _Validator;
            rv.ID = "Validate" + _txtTime.ClientID;
            rv.ErrorMessage = "The format of time field is invalid";

            if ( Time.Format == MiveRa.BLL.Time.EnumTimeFormat.HOUR_24)
            {
                // Hour 0-9, 00-19 or 20-23, then a colon and minute 0-9 or 00-59. Example: 9:05
                // and 23:59 pass, 24:00 fails.
                rv.ValidationExpression = "^(([0-9])|([0-1][0-9])|(2[0-3])):(([0-9])|([0-5][0-9]))$";
                rv.Text = "* (HH:MM) Hour must be between 0 and 23, minintue must between 0 and 59";
            }
            else
            {
                // Hour 0-9, 00-09 or 10-12, minutes as in the 24-hour form, then any single
                // character and AM or PM in all upper or all lower case. Example: 11:30 PM passes,
                // 13:00 PM fails.
                rv.ValidationExpression = "^(([0-9])|(0[0-9])|(1[0-2])):(([0-9])|([0-5][0-9])).(AM|am|pm|PM)$";
                rv.Text = "* (HH:MM) Hour must be between 0 and 12, minintue must between 0 and 59";
            }

            rv.ValidationExpression = rv.ValidationExpression.Trim();
            // ControlToValidate takes the server ID TimeTxt, not the client ID; an empty box
            // passes, since this validator skips empty input.
            rv.ControlToValidate = _txtTime.ID;
            rv.Display = ValidatorDisplay.Dynamic;
            Controls.Add(rv);

            base.CreateChildControls();
        }
        public string TimeValidationExpression
        {
            set
            {
                // CreateChildControls overwrites the pattern, so this value holds only if it is
                // set after that method has run.
                _Validator.ValidationExpression = value;
            }
        }
        #endregion

        #region Property Time
        /// <summary>
        /// Gets/Sets of time portion of the object
        /// </summary>
        public MiveRa.BLL.Time Time
        {
            get
            {
                // get the time from the textbox
                if (_txtTime.Text.Trim().Length == 0)
                {
                    // Blank or whitespace-only text yields Time.EmptyTime without parsing.
                    return MiveRa.BLL.Time.EmptyTime;
                }
                return MiveRa.BLL.Time.Parse(_txtTime.Text);
            }

            set
            {
                // An empty Time leaves whatever text the box already holds.
                if (!value.IsEmpty)
                {
                    _txtTime.Text = value.ToString();
                }
            }
        }
        #endregion
    }
}
