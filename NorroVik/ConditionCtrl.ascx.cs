/*
 * Edits one filter condition: a field list, an operator list, an And/Or list, and a value typed or
 * picked in whichever of six value inputs suits the chosen field. The host fills FieldNames,
 * Operators, SelectedField and, if the field has fixed choices, ListValues, then calls
 * CreateControl. CreateControl binds the lists and shows a single value input, recording its code
 * in ViewState. GenericValue later reads that code to return the value from the input that was
 * shown. Field changes and button clicks are not handled here; they are re-raised as events for
 * the host, and AddNewConditionMode decides whether Add or Update/Cancel buttons appear.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MiveRa;
using MiveRa.BLL;
using MiveRa.Utils;

/// <summary>
///  条件控制
/// </summary>


public partial class ConditionCtrl : System.Web.UI.UserControl
{
    /// <summary>
    /// Each of these events is raised with the sender and arguments of the control that fired it,
    /// and only when a handler is attached.
    /// </summary>
    public event System.EventHandler SelectedFieldChanged;
    public event System.EventHandler AddCondition;
    public event System.EventHandler Updatecondition;  
    public event System.EventHandler CancelUpdate;

    /// <summary>
    /// Its DataType chooses the value input in DisplayValueControl, and its ID preselects the field
    /// list in CreateControl. It is a plain field, so it must be set again on each request before
    /// CreateControl; DisplayValueControl needs it whenever ListValues has no data source.
    /// </summary>
    private MetaData _SelFld;

    /// <summary>
    /// The setter copies the fields into a MetaDatas sorted by MetaDataNameComparator, which the
    /// getter returns.
    /// </summary>
    public MetaDatas FieldNames
    {
        get
        {
            return (MetaDatas)_dropFldName.DataSource;
        }
        set
        {
            // The fields are copied into a new collection, so sorting it leaves the caller's
            // collection in its own order.
            MetaDatas metadatas = new MetaDatas();
            foreach (MetaData data in value)
            {
                metadatas.Add(data);
            }
            metadatas.Sort(new MetaDataNameComparator());
            // Only stored here; the list is bound later by CreateControl.
            _dropFldName.DataSource = metadatas;
        }
    }
    public IDNames Operators
    {
        get
        {
            return (IDNames)_dropOperator.DataSource; ;
        }
        set
        {
            this._dropOperator.DataSource = value;
        }
    }

    public IDNames ListValues
    {
        get
        {
            return (IDNames)_Valuedroplist.DataSource;
        }
        set
        {
            // A non-null data source here makes DisplayValueControl show the pick list instead of
            // an input chosen by data type, so the text and date values are cleared.
            _Valuedroplist.DataSource = value;
            _ValueTxt.Text = null;
            _ValueDate.Date = Date.EmptyDate;
        }
    }

    public string StringValue
    {
        get
        {
            return _ValueTxt.Text;
        }
        set
        {
            // Dropping the pick list makes DisplayValueControl fall back to the input for the
            // field's data type.
            _Valuedroplist.DataSource = null;
            _ValueTxt.Text = value;
            _ValueDate.Date = Date.EmptyDate;
        }
    }

    public Date DateValue
    {
        get
        {
            return _ValueDate.Date;
        }
        set
        {
            _Valuedroplist.DataSource = null;
            _ValueTxt.Text = null;
            _ValueDate.Date = value;
        }
    }

    public DateTime DateTimeValue
    {
        get
        {
            return _DateTime.DateTime;
        }
        set
        {
            // Clears the pick list, text and date inputs but leaves the duration input as it was.
            _Valuedroplist.DataSource = null;
            _ValueTxt.Text = null;
            _ValueDate.Date = Date.EmptyDate;
            _DateTime.DateTime = value;
        }
    }

    public Duration TimeValue
    {
        get
        {
            return _ValueDateTime.Duration;
        }
        set
        {
            // Unlike the other value setters, this one leaves the pick list source and the other
            // inputs untouched.
            _ValueDateTime.Duration = value;
        }
    }

    public IDName PickListValue
    {
        get
        {
            return _Valuedroplist.SelectedItemValue;
        }
        set
        {
            // The selection changes only when the bound list contains the value; otherwise the
            // setter returns and the current selection stays.
            IDNames items = (IDNames)_Valuedroplist.DataSource;
            if (items.Contains(value) != true)
            {
                return;
            }

            // Selection is made by the ID's text, since the list's values are IDs.
            _Valuedroplist.SelectedValue = value.ID.ToString();
        }
    }

    /// <summary>
    /// Code of the value input shown last: 1 text, 2 date, 3 pick list, 4 duration, 5 date-time, 6
    /// checkbox. It is kept in ViewState so GenericValue reads the right input after a postback,
    /// and it reads as 1 (text) before any CreateControl.
    /// </summary>
    protected int VisibleControl
    {
        get
        {
            object obj = ViewState["CondCtrlVisibleCtrl"];
            if (obj != null)
            {
                return (int)obj;
            }
            return 1;
        }

        set
        {
            ViewState["CondCtrlVisibleCtrl"] = value;
        }

    }

    public object GenericValue
    {
        get
        {
            // The returned type depends on the code (string, Date, IDName, Duration, DateTime or
            // bool), so callers must cast according to the field's type. A code outside 1 to 6
            // yields an empty string.
            switch (VisibleControl)
            {
                case 6:
                    return _valueCheck.Checked;
                case 5:
                    return _DateTime.DateTime;
                case 4:
                    return _ValueDateTime.Duration;
                case 3:
                    return _Valuedroplist.SelectedItemValue;
                case 1:
                    return _ValueTxt.Text;
                case 2:
                    return _ValueDate.Date;
                default:
                    return "";
            }
        }
    }

  

    /// <summary>
    /// Write-only; it takes effect only at the next CreateControl.
    /// </summary>
    public MetaData SelectedField
    {
        set
        {
            _SelFld = value;
        }
    }

    public IDName SelectedFieldID
    {
        get
        {
            return _dropFldName.SelectedItemValue;
        }
    }
    
    public EnumOperator SelectedOperator
    {
        get
        {
            // Falls back to Equal when nothing usable is selected. For example, an empty
            // SelectedValue makes Convert.ToInt32 throw FormatException, which is caught here.
            try
            {
                return (EnumOperator)Convert.ToInt32(_dropOperator.SelectedValue);
            }
            catch (Exception)
            {
                return EnumOperator.Equal;
            }
        }
        set
        {
            // Stored as the enum's integer text, the same form the getter parses back.
            _dropOperator.SelectedValue = ((int)value).ToString();
        }
    }

    public EnumLogicAndOr SelectedLogic
    {
        get
        {
            try
            {
                // Defaults to And when the selection is missing or is not an integer.
                return (EnumLogicAndOr)Convert.ToInt32(_dropLogic.SelectedValue);
            }
            catch (Exception)
            {
                return EnumLogicAndOr.And;
            }
        }
        set
        {
            // Mono keeps the posted index and refuses a different value at the next DataBind.
            _dropLogic.SelectedIndex = -1;
            _dropLogic.SelectedValue = ((int)value).ToString();
        }

    }

    /// <summary>
    /// bShowLogic shows or hides the And/Or list, and bCreateAndLogc decides whether And is
    /// offered. Data sources and SelectedField must be set before this call, because it binds the
    /// lists and picks the value input from them.
    /// </summary>
    public void CreateControl(bool bShowLogic, bool bCreateAndLogc)
    {
        // Add mode, which is also the default when ViewState has no entry, shows only Add; edit
        // mode shows Update and Cancel.
        if (AddNewConditionMode == true)
        {
            _btnAdd.Visible = true;
            _btnUpdate.Visible = _btnCancel.Visible = false;
        }
        else
        {
            _btnAdd.Visible = false;
            _btnUpdate.Visible = _btnCancel.Visible = true;
            
        }

        _dropFldName.DataBind("DisplayName", "ID"); 
        _dropOperator.DataBind();

        // The logic list is rebuilt on each call with IDs taken from EnumLogicAndOr. With
        // bCreateAndLogc false it holds only Or, so a user selection can only give Or.
        IDNames logicNames = new IDNames();
        if (bCreateAndLogc == true)
        {
            logicNames.Add(new IDName((long)EnumLogicAndOr.And, "And"));
        }
        logicNames.Add(new IDName((long)EnumLogicAndOr.Or, "Or"));

        _dropLogic.DataSource = logicNames;
        _dropLogic.DataBind();

        _ValueDate.ValidationGroup = "CondCtrlGroup";
        DisplayValueControl(bShowLogic);

        // Runs after the field list is bound so the preselection can match one of its IDs; with no
        // SelectedField the list keeps its default selection.
        if (_SelFld != null)
        {
            _dropFldName.SelectedValue = _SelFld.ID.ToString();
        }
    }

    /// <summary>
    /// Hides every value input and turns off the required validator, then shows exactly one: the
    /// pick list if ListValues has a data source, otherwise the input for the field's data type,
    /// with text as the fallback for all remaining types. The choice is recorded in VisibleControl
    /// for GenericValue.
    /// </summary>
    private void DisplayValueControl(bool bShowLogic)
    {
        this._dropLogic.Visible = bShowLogic;
        _Valuedroplist.Visible = false;
        _ValueDate.Visible = false;
        _ValueTxt.Visible = false;
        _ValueDateTime.Visible = false;
        _ReqValidator.Enabled = false;
        _DateTime.Visible = false;
        _valueCheck.Visible = false;

        // A pick list takes priority over the data type; for example, a Date field with ListValues
        // set still shows the pick list and records code 3.
        if (_Valuedroplist.DataSource != null)
        {
            _Valuedroplist.Visible = true;
            _Valuedroplist.DataBind();
            VisibleControl = 3;
        }
        else
        {
            if (_SelFld.DataType == EnumDataType.DateTime)
            {
                _DateTime.Visible = true;
                VisibleControl = 5;
            }
            else if (_SelFld.DataType == EnumDataType.Date)
            {
                _ValueDate.Visible = true;
                VisibleControl = 2;
            }
            else if (_SelFld.DataType == EnumDataType.Duration)
            {
                _ValueDateTime.Visible = true;    //Select Time
                VisibleControl = 4;
            }
            else if (_SelFld.DataType == EnumDataType.Bool)
            {
                _valueCheck.Visible = true;
                VisibleControl = 6;
            }
            else
            {
                // The range validator is enabled only for Int and BigInt fields; a plain text
                // field leaves it off.
                RangeValidator1.Enabled = (_SelFld.DataType == EnumDataType.Int || _SelFld.DataType == EnumDataType.BigInt)? true : false;
                _ValueTxt.Visible = true;
                // Only the text input gets the required validator, so the other value inputs may
                // be left empty.
                _ReqValidator.Enabled = true;
                VisibleControl = 1;
            }
        }
    }

    /// <summary>
    ///  判断操作是添加条件还是修改条件
    /// </summary>
    public bool AddNewConditionMode
    {
        get
        {
            object obj = ViewState["AddNewCondition"];
            // A missing entry counts as add mode, so the control starts in add mode until the host
            // sets this to false.
            if (obj == null || (bool)obj)
            {
                return true;
            }
            return false;
        }
        set
        {
            ViewState["AddNewCondition"] = value;
        }
    }

   
    protected void Page_Load(object sender, EventArgs e)
    {
       
    }

    /// <summary>
    /// Only forwards the change to the host with the field list as sender; the value input is not
    /// re-chosen here.
    /// </summary>
    protected void _dropFldName_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (SelectedFieldChanged != null)
        {
            SelectedFieldChanged(sender, e);
        }
    }
    protected void _btnAdd_Click(object sender, EventArgs e)
    {
        // add condition to condition list 
        if (this.AddCondition != null)
            AddCondition(sender, e);
    }
    protected void _btnUpdate_Click(object sender, EventArgs e)
    {
        if (Updatecondition != null)
            Updatecondition(sender, e);
    }
    protected void _btnCancel_Click(object sender, EventArgs e)
    {
        if (CancelUpdate != null)
            CancelUpdate(sender, e);
    }
}
