/*
 * A web control that pairs a label with one input control chosen from field metadata, and moves
 * FieldValue data into and out of that input. Populate (either overload) must run first. It
 * records the metadata, creates the label once, and adds an input that matches the data type.
 * GetValue and SetValue then cast the stored input to the type that matches the metadata's data
 * type, so they depend on Populate having been called with that same metadata. The overload taking
 * a list acts only for pick-list fields and reuses an existing pick list on later calls.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MiveRa;
using MiveRa.BLL;
using MiveRa.DAL;

using MiveRa.Utils;
using System.Collections.Generic;
using MiveRa.Code;

namespace NorroVik.UserControls
{
    public class FieldValueCtrl : WebControl
    {
        public FieldValueCtrl()
        {
           
        }

        /// <summary>
        /// Forwards the value to the input if one exists. An input created after this setter has
        /// run is not given the value.
        /// </summary>
        public override bool Enabled
        {
            set
            {
                base.Enabled = value;
                if (_control != null)
                {
                    _control.Enabled = value;
                }
            }
        }

        public Label FieldNameLabel
        {
            get
            {
                return _fieldName;
            }
        }

        public WebControl FieldValueWebControl
        {
            get
            {
                return _control;
            }
        }

        /// <summary>
        /// This setter and FieldNameCssClass write to the label, so they can be used only after
        /// Populate has created it.
        /// </summary>
        public int FieldNameWidth
        {
            set
            {
                _fieldName.Width = new Unit(value);
            }
        }

        public string FieldNameCssClass
        {
            set
            {
                _fieldName.CssClass = value;
            }
        }

        

        /// <summary>
        /// Picks the input from meta.DataType and uses the field name as its ID. For checkboxes and
        /// text boxes, a width or height of 0 means the dimension is left unset. Text areas always
        /// get the metadata width, and the date, date-time and duration controls always get the
        /// width but never a height. PickList is not handled here; the list overload creates it.
        /// Each call adds a new input to Controls, and _control refers to the most recent one.
        /// </summary>
        public void Populate(MiveRa.BLL.MetaData meta)
        {
            setLable(meta);

            switch (meta.DataType)
            {
                case EnumDataType.Bool:
                    {
                        CheckBox cb = new CheckBox();
                        cb.ID = meta.FieldName;
                        if (meta.Width != 0) cb.Width = new Unit(meta.Width);
                        if(meta.Height != 0)cb.Height = new Unit(meta.Height);
                        this.Controls.Add(cb);
                        _control = cb;
                        break;
                    }
                case EnumDataType.Int:
                case EnumDataType.BigInt:
                case EnumDataType.String:
                    {
                        TextBox text = new TextBox();
                        text.ID = meta.FieldName;
                        if (meta.Width != 0) text.Width = new Unit(meta.Width);
                        if (meta.Height != 0) text.Height = new Unit(meta.Height);
                        this.Controls.Add(text);
                        _control = text;
                        // The bug, feature and task ID fields are displayed but cannot be edited.
                        if (meta.FieldName == MetaData.BUG_ID_FLD ||
                            meta.FieldName == MetaData.FEATURE_ID_FLD ||
                            meta.FieldName == MetaData.TASK_ID_FLD)
                        {
                            text.ReadOnly = true;
                        }
                        break;
                    }
                case EnumDataType.BigString:
                    {
                        // Uses the nested TextArea so multi-line text is rendered without leading
                        // indentation.
                        TextBox text = new TextArea();
                        text.TextMode = TextBoxMode.MultiLine;
                        text.ID = meta.FieldName;
                        if (meta.Height != 0) text.Height = new Unit(meta.Height);
                        text.Width = new Unit(meta.Width);
                        this.Controls.Add(text);
                        _control = text;
                        break;
                    }
                case EnumDataType.Date:
                    {
                        CalendarCtrl dte = new CalendarCtrl();
                        dte.ID = meta.FieldName;
                        dte.Width = new Unit(meta.Width);
                        this.Controls.Add(dte);
                        _control = dte;
                        break;
                    }
                case EnumDataType.DateTime:
                    {
                        DateTimeCtrl dte = new DateTimeCtrl();
                        dte.ID = meta.FieldName;
                        dte.Width = new Unit(meta.Width);
                        this.Controls.Add(dte);
                        _control = dte;
                        break;
                    }
                case EnumDataType.Duration:
                    {
                        DurationCtrl dur = new DurationCtrl();
                        dur.ID = meta.FieldName;
                        dur.Width = new Unit(meta.Width);
                        this.Controls.Add(dur);
                        _control = dur;
                        break;
                    }
            }
        }

        // Renders at indentation 0: under Mono a multi-line TextBox writes the indentation before its text.
        class TextArea : TextBox
        {
            /// <summary>
            /// Sets the writer's indentation to 0 only while the base control renders, then
            /// restores it so later output keeps its indentation.
            /// </summary>
            protected override void Render(HtmlTextWriter writer)
            {
                int indent = writer.Indent;
                writer.Indent = 0;
                base.Render(writer);
                writer.Indent = indent;
            }
        }

        private Label _fieldName;
        private MetaData _meta;
        private WebControl _control;

        /// <summary>
        /// For non-pick-list metadata this only updates the label and stored metadata. A pick list
        /// is created and added on the first call and cleared on later calls. Its selection is
        /// reset before DataBind so an earlier choice does not carry over to the new list.
        /// </summary>
        public void Populate(MiveRa.BLL.MetaData meta, List<IDName> list)
        {
            setLable(meta);
            if (meta.DataType == EnumDataType.PickList)
            {
                PickList pl;
                if (_control == null)
                {
                    pl = new PickList();
                    this.Controls.Add(pl);
                }
                else
                {
                    pl = (PickList)_control;
                    pl.Items.Clear();
                }
                pl.DataSource = list;
                pl.SelectedIndex = -1;
                pl.SelectedValue = null;
                pl.DataBind();
                pl.Width = new Unit(meta.Width);
                _control = pl;
            }
        }

        private void setLable(MiveRa.BLL.MetaData meta)
        {
            _meta = meta;
            if (_fieldName == null)
            {
                _fieldName = new Label();
                this.Controls.Add(_fieldName);
            }
            // The display name is HTML-encoded, so any markup in it appears as text.
            _fieldName.Text = HttpUtility.HtmlEncode(meta.DisplayName);
        }

        /// <summary>
        /// Converts the input back according to the stored metadata type. Int and any unlisted type
        /// both parse the text as int. Empty text gives 0 for Int and BigInt, and non-numeric text
        /// makes Parse throw. Example: "42" gives 42 and "" gives 0.
        /// </summary>
        public FieldValue GetValue()
        {
            switch (_meta.DataType)
            {
                case EnumDataType.Int:
                default:
                    {
                        TextBox text = (TextBox)_control;
                        int n = text.Text == string.Empty ? 0 : int.Parse(text.Text);
                        return FieldValue.From(n);
                    }
                case EnumDataType.BigInt:
                    {
                        TextBox text = (TextBox)_control;
                        long n = text.Text == string.Empty ? 0 : long.Parse(text.Text);
                        return FieldValue.From(n);
                    }
                case EnumDataType.Bool:
                    {
                        CheckBox cb = (CheckBox)_control;
                        return FieldValue.From(cb.Checked);
                    }
                case EnumDataType.String:
                    {
                       TextBox text = (TextBox)_control;
                       return FieldValue.From(text.Text);
                    }
                case EnumDataType.BigString:
                    {
                        TextBox text = (TextBox)_control;
                        return FieldValue.FromBigString(text.Text);
                    }
                case EnumDataType.Date:
                    {
                        CalendarCtrl dtpck = (CalendarCtrl)_control;
                        return FieldValue.From(dtpck.Date);
                    }
                case EnumDataType.DateTime:
                    {
                        DateTimeCtrl dtpck = (DateTimeCtrl)_control;
                        return FieldValue.From(dtpck.DateTime);
                    }
                case EnumDataType.Duration:
                    {
                        DurationCtrl dur = (DurationCtrl)_control;
                        return FieldValue.From(dur.Duration);
                    }
                case EnumDataType.PickList:
                    {
                        PickList pl = (PickList)_control;
                        return FieldValue.From(pl.SelectedItemValue);
                    }
            }
        }

        /// <summary>
        /// Casts the current input to TextBox for the integer and string cases of SetValue.
        /// </summary>
        private TextBox TextBox()
        {
            return (TextBox)_control;
        }

        /// <summary>
        /// Returns null for every type other than PickList instead of failing on the cast.
        /// </summary>
        public PickList GetAsPickList()
        {
            if (_meta.DataType == EnumDataType.PickList)
            {
                return (PickList)_control;
            }
            return null;
        }
        /// <summary>
        /// The value's data type must equal the metadata's, otherwise a plain Exception naming the
        /// type is thrown. Integers are written through string.Format, String and BigString share
        /// the text box path, and a pick list is selected by the string form of the list value's
        /// ID.
        /// </summary>
        public void SetValue(FieldValue value)
        {
            if (_meta.DataType != value.DataType)
            {
                throw new Exception("Invalid data type " + value.DataType.ToString());
            }
            switch (value.DataType)
            {
                case EnumDataType.Bool:
                    CheckBox cb = (CheckBox)_control;
                    cb.Checked = value.BoolValue;
                    break;
                case EnumDataType.Int:
                    TextBox text = TextBox();
                    text.Text = string.Format("{0}", value.IntValue);
                    break;
                case EnumDataType.BigInt :
                    text = TextBox();
                    text.Text = string.Format("{0}", value.BigIntValue);
                    break;
                case EnumDataType.String:
                case EnumDataType.BigString:
                    text = TextBox();
                    text.Text = value.StringValue;
                    break;
                case EnumDataType.Date:
                    CalendarCtrl dte = (CalendarCtrl)_control;
                    dte.Date = value.DateValue;
                    break;
                case EnumDataType.DateTime:
                    DateTimeCtrl dtpck = (DateTimeCtrl)_control;
                    dtpck.DateTime = value.DateTimeValue;
                    break;
                case EnumDataType.Duration:
                    DurationCtrl dur = (DurationCtrl)_control;
                    dur.Duration = value.DurationValue;
                    break;
                case EnumDataType.PickList:
                    PickList pl = (PickList)_control;
                    pl.SelectedValue = value.ListValue.ID.ToString();
                    break;
            }
        }
    }
}
