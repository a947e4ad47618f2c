using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI.WebControls;

using MiveRa;
using MiveRa.BLL;
using MiveRa.Utils;

namespace NorroVik.UserControls
{
    /// <summary>
    /// Field value group showing group name and all the fields inside.
    /// </summary>
    public class FieldValueGroupCtrl : Table
    {
        #region Declarations and Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldValueGroupCtrl"/> class.
        /// </summary>
        public FieldValueGroupCtrl()
        {
        }
        #endregion Declarations and Constructors

        #region Properties


        /// <summary>
        /// Sets the width of the filed name column.
        /// </summary>
        /// <value>The width of the field name.</value>
        public int FieldNameWidth
        {
            set
            {
                _FieldNameWidth = value;
            }
        }


        /// <summary>
        /// Sets the css class for field name column.
        /// </summary>
        /// <value>The field name CSS class.</value>
        public string FieldNameCssClass
        {
            set
            {
                _FieldNameCssClass = value;
            }
        }


        /// <summary>
        /// Sets the title CSS class.
        /// </summary>
        /// <value>The title CSS class.</value>
        public string TitleCssClass
        {
            set
            {
                _TitleCssClass = value;
            }
        }

        /// <summary>
        /// Sets the meta data group.
        /// </summary>
        /// <param name="group">The group.</param>
        public void SetMetaDataGroup(MetaDataGroup group)
        {
            // Only the title row is added here, so call this before adding field rows or the title
            // will not come first.
            _MetaDataGroup = group;

            // Add group name
            TableRow row = new TableRow();
            TableCell cell = new TableCell();
            // The title spans both the name column and the value column of the field rows.
            cell.ColumnSpan = 2;
            cell.VerticalAlign = VerticalAlign.Top;

            Label lab = new Label();
            row.CssClass = _TitleCssClass;
            lab.Text = HttpUtility.HtmlEncode(group.GroupName);
            cell.Controls.Add(lab);
            row.Cells.Add(cell);

            Rows.Add(row);
        }

        /// <summary>
        /// Creates a new filed value control and add it to the table.
        /// </summary>
        /// <param name="meta">The meta.</param>
        /// <returns></returns>
        public FieldValueCtrl CreateAndAddNewFieldValueCtrl(MetaData meta)
        {
            FieldValueCtrl ctrl = new FieldValueCtrl();
            ctrl.Populate(meta);
            // Hashtable.Add throws if the same MetaData is added twice, so each field may appear
            // only once per group.
            _CtrlMap.Add(meta, ctrl);
            // Only Int and BigInt fields get a validator; null means no validation.
            BaseValidator validator = CreateValidator(meta);
            AddControl(ctrl, validator);
            return ctrl;
        }

        /// <summary>
        /// Creates and add new field value control with a picklist attached.
        /// </summary>
        /// <param name="meta">The meta.</param>
        /// <param name="pickList">The pick list.</param>
        /// <returns></returns>
        public FieldValueCtrl CreateAndAddNewFieldValueCtrl(MetaData meta, List<IDName> pickList)
        {
            FieldValueCtrl ctrl = new FieldValueCtrl();
            ctrl.Populate(meta, pickList);
            // Fields with a pick list get no validator, whatever their data type.
            _CtrlMap.Add(meta, ctrl);
            AddControl(ctrl);
            return ctrl;
        }
        private void AddControl(FieldValueCtrl ctrl)
        {
            AddControl(ctrl, null);
        }
        private void AddControl(FieldValueCtrl ctrl, BaseValidator validator)
        {
            // Add control to table
            TableRow row = new TableRow();
            TableCell cell = new TableCell();

            // add the field name
            cell.Width = _FieldNameWidth;
            cell.CssClass = _FieldNameCssClass;
            cell.VerticalAlign = VerticalAlign.Top;
            cell.Controls.Add(ctrl.FieldNameLabel);
            row.Cells.Add(cell);

            cell = new TableCell();
            // add the field value webcontrol
            cell.Controls.Add(ctrl.FieldValueWebControl);

            if (validator != null)
            {
                // ControlToValidate takes the value control's ID; it is set before both controls
                // join the same cell and naming container.
                validator.ControlToValidate = ctrl.FieldValueWebControl.ID;
                cell.Controls.Add(validator);
            }

            row.Cells.Add(cell);

            Rows.Add(row);
        }
        private BaseValidator CreateValidator(MetaData meta)
        {
            // create the validator
            if (meta.DataType == EnumDataType.Int)
            {
                RangeValidator rv = new RangeValidator();
                rv.Text = "Invalid Number";
                rv.ErrorMessage = "Please enter a valid number.";
                // Whole numbers, signed, that fit an int.
                // An empty box passes, because a RangeValidator skips empty input.
                rv.Type = ValidationDataType.Integer;
                rv.MinimumValue = int.MinValue.ToString();
                rv.MaximumValue = int.MaxValue.ToString();
                rv.SetFocusOnError = true;
                return rv;
            }
            if (meta.DataType == EnumDataType.BigInt)
            {
                RegularExpressionValidator rv = new RegularExpressionValidator();
                rv.Text = "Invalid Number";
                rv.ErrorMessage = "Please enter a valid number.";
                // Whole numbers, signed, of up to 18 digits, which always fit a long.
                rv.ValidationExpression = "-?\\d{1,18}";
                rv.SetFocusOnError = true;
                return rv;
            }
            return null;
        }


        /// <summary>
        /// Creates the and add new control.
        /// </summary>
        /// <param name="meta">The meta.</param>
        /// <param name="ctrl">The control.</param>
        /// <returns></returns>
        public UserSelectCtrl CreateAndAddNewControl(MetaData meta, UserSelectCtrl ctrl)
        {
            // Add control to table
            TableRow row = new TableRow();
            TableCell cell = new TableCell();

            // add the field name
            cell.Width = _FieldNameWidth;
            cell.CssClass = _FieldNameCssClass;
            cell.VerticalAlign = VerticalAlign.Top;

            Label lab = new Label();
            lab.Text = HttpUtility.HtmlEncode(meta.DisplayName);
            cell.Controls.Add(lab);
            row.Cells.Add(cell);

            cell = new TableCell();
            cell.Controls.Add(ctrl);
            ctrl.Width = meta.Width;
            // A height of zero means unspecified, so the control keeps its own height.
            if ( meta.Height != 0 )
            {
                ctrl.Height = meta.Height;
            }

            row.Cells.Add(cell);
            Rows.Add(row);

            // Only the last user select control added is kept; an earlier one is replaced.
            _UserSelectCtrl = ctrl;
            return ctrl;
        }
        /// <summary>
        /// Gets the user select control.
        /// </summary>
        /// <value>The user select control.</value>
        public UserSelectCtrl UserSelectCtrl
        {
            get { return _UserSelectCtrl; }
        }

        /// <summary>
        /// Gets the meta data group.
        /// </summary>
        /// <value>The meta data group.</value>
        public MetaDataGroup MetaDataGroup
        {
            get { return _MetaDataGroup; }
        }

        /// <summary>
        /// Gets the field value CTRL.
        /// </summary>
        /// <param name="meta">The meta.</param>
        /// <returns></returns>
        public FieldValueCtrl GetFieldValueCtrl(MetaData meta)
        {
            // Returns null for metadata never added to this group, where the Hashtable indexer
            // would also give null.
            if (!_CtrlMap.ContainsKey(meta))
            {
                return null;
            }
            return (FieldValueCtrl)_CtrlMap[meta];
        }
        #endregion Creation/Add New Controls

        #region Declarations
        private MetaDataGroup _MetaDataGroup;
        private UserSelectCtrl _UserSelectCtrl;

 

        /// <summary>
        /// Defaults apply to rows created before the matching setter is called; the setters do not
        /// change rows already added.
        /// </summary>
        private int _FieldNameWidth = 120;
        private string _FieldNameCssClass = "";
        private string _TitleCssClass = "";
        private List<FieldValueCtrl> _CtrlGroup = new List<FieldValueCtrl>();

        private System.Collections.Hashtable _CtrlMap = new System.Collections.Hashtable();
        #endregion Declarations
    }
}
