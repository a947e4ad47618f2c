/*
 * Lets a user build a new filter or edit a saved one as a list of conditions for bug, feature or
 * task records. The "lt" query value picks the record type, and an "id" query value switches to
 * edit mode. The working list of conditions lives in ViewState between postbacks: each
 * condition-control or grid event changes that list and then calls InitCondControls, which
 * refreshes the field, operator and value choices and rebinds the grid. Nothing is written to the
 * store until Save, which inserts or updates the whole filter and redirects back to the filter
 * list. The controller is created on first use and released in OnUnload.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using NorroVik.UserControls;

using MiveRa;
using MiveRa.BLL;
using MiveRa.Controller;
using MiveRa.UI;
using MiveRa.Utils;
using Filter = MiveRa.BLL.Filter;

public partial class AddEditFilter : Page
{
    protected FilterController _Controller;
    /// <summary>
    /// Created lazily with the current user's state and the site settings; OnUnload calls Uninit
    /// only when this getter has run at least once.
    /// </summary>
    protected FilterController Controller
    {
        get 
        {
            if (_Controller == null)
            {
                AspUserState userState = new AspUserState(this);
                _Controller = new FilterController();                
                _Controller.Init(userState, NorroVik.Utils.Settings);
            }
            return _Controller; 
        }
    }

    public SimpleMaster Master
    {
        get { return (SimpleMaster)base.Master; }
    }

    protected bool IsAdd
    {
        // Any request without an "id" value, including a postback of an add page, is treated as
        // add mode.
        get { return Request.Params["id"] == null; }
    }

    protected Conditions EditConditions
    {
        get
        {
            // Keeps the working condition list in ViewState so that added, changed and removed
            // conditions carry over postbacks until Save.
            object obj = ViewState ["Conds"];
            if (obj != null)
                return (Conditions)obj;

            // A new empty list is stored right away, so conditions later added to the returned
            // collection are the ones kept.
            Conditions coll = new Conditions();
            ViewState["Conds"] = coll;
            return coll;
        }
        set { ViewState["Conds"] = value; }
    }       

    protected long FilterID
    {
        get
        {
            // A missing id gives 0 through Convert, and a non-numeric or out-of-range id is caught
            // and also gives 0.
            try
            {
                return System.Convert.ToInt64(Request.Params["id"]);
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }

    protected int EditCondIndex
    {
        get
        {
            object obj = ViewState["EditCondIdx"];
            if (obj != null)
                return (int)obj;

            // -1 means no grid row is being edited, so the condition control is in add mode.
            return -1;
        }
        set { ViewState["EditCondIdx"] = value; }
    }    

    protected EnumListType ListType
    {
        get
        {
            // A missing "lt" value, or one that does not parse as an integer, falls back to Bug;
            // any integer is cast to the enum as given.
            try
            {
                object obj = Request.Params["lt"];
                if (obj == null)
                    return EnumListType.Bug;

                return (EnumListType)System.Convert.ToInt32(obj);
            }
            catch (Exception)
            {
                return EnumListType.Bug;
            }
        }
    }

    protected MetaData GetSelectedFieldName(MetaDatas FldNames)
    {
        MetaData fld = null;
        // On postbacks the field comes from the ID chosen in the condition control; on the first
        // request the first field of the set is used.
        if (IsPostBack)
        {
            IDName id = _ConditionCtrl.SelectedFieldID;
            fld = FldNames.GetByID(id.ID);
        }
        else  // first time entry
        {
            fld = FldNames[0];
        }

        return fld;
    }

    protected MetaDatas CondMetaDatas
    {
        get
        {
            MetaDatas fldCol;
            EnumListType type = ListType;

            // Only the Bug, Feature and Task list types map to a metadata set; any other value
            // yields null.
            if (type == EnumListType.Bug)
                fldCol = Controller.BugMetaData;
            else if (type == EnumListType.Feature)
                fldCol = Controller.FeatureMetaData;
            else if (type == EnumListType.Task)
                fldCol = Controller.TaskMetaData;
            else
                return null;

            return fldCol;
        }
    }

    protected void InitCondControls()
    {
        MetaDatas fldCol = CondMetaDatas;
        MetaData fld = GetSelectedFieldName(fldCol);

        _ConditionCtrl.FieldNames = fldCol;
        _ConditionCtrl.SelectedField = fld;

        IDNames oper;
        IDNames values;
        // Operators and list values depend on the selected field, so they are fetched again each
        // time the field or the list changes.
        Controller.GetFieldValuesAndLogicConds(fld, out oper, out values, ListType);

        _ConditionCtrl.Operators = oper;
        _ConditionCtrl.ListValues = values;

        bool bLocked = fld.IsAssignedTo();

        // In edit mode the saved name, description and flags are loaded from the filter on the
        // first request only, so the user's unsaved changes to them survive the postbacks.
        if (IsAdd) // add a new filter
        {
            InitCondGrid();
            // In add mode the logic choice is reset to And on every rebuild.
            _ConditionCtrl.SelectedLogic = EnumLogicAndOr.And;
        }
        else  // edit an existing filter
        {
            if (!IsPostBack)
            {
                Filter filter = Controller.GetFilterDetail(FilterID);
                txtName.Text = filter.Name;
                _txtDescription.Text = filter.Description;
                _chkPublic.Checked = filter.Public;
                _chkDefault.Checked = filter.Default;
            }
            InitCondGrid();
        }

        // The first argument is true once at least one condition exists; the second is false
        // whenever the selected field's IsAssignedTo returned true.
        _ConditionCtrl.CreateControl(EditConditions.Count > 0, bLocked == false);
        _gridConditions.DataBind();
    }

    protected void InitCondGrid()
    {
        // The grid rows come from the ViewState list, except on the first request in edit mode,
        // when the saved conditions are loaded and copied into ViewState so later postbacks edit
        // that copy.
        Conditions conds = null;

        if (IsAdd)
        {
            conds = EditConditions;
        }
        else
        {
            if (IsPostBack)
            {
                conds = EditConditions;
            }
            else
            {
                conds = Controller.GetFilterConditions(FilterID, ListType);
                EditConditions = conds;
            }           
        }
        _gridConditions.DataSource = conds;        

        // With no conditions, a hint telling the user to press Add is shown above the empty grid.
        if (conds == null || conds.Count == 0)
        {
            _lblCondInfo.Text = "Click <i>Add</i> button to add a new condition for this filter.";
            _lblCondInfo.Visible = true;
            return;
        }

        _lblCondInfo.Visible = false;
    }    

    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsAdd) // add a new filter
        {
            Master.SubTitle = "Add New Filter";
            Master.PageDescription = "Add new conditions to the filter";
        }
        else  // edit an existing filter
        {
            Master.SubTitle = "Edit Filter";
            Master.PageDescription = "Change logic, field name, operator and value.";
        }

        // On postbacks the condition controls are rebuilt by whichever event handler ran, so only
        // the first request builds them here.
        if (!IsPostBack)
        {
            InitCondControls();
        }
    }

    protected override void OnInit(EventArgs e)
    {
        Master.AddCssFile("css/Group.css");
        Master.AddCssFile("css/CalendarControl.css");
        Master.AddCssFile("css/timepickctrl.css");

        Master.AddJavaScriptFile("js/CalendarControl.js");
        Master.LoadCssAndJsFile();        

        TimePickerCtrl.RegisterClientScript(this);
        
        // Handlers are attached during init so they are in place before the page raises Load and
        // the condition control raises its postback events.
        this.Load += new EventHandler(Page_Load);
        _ConditionCtrl.SelectedFieldChanged += new EventHandler(_ConditionCtrl_SelectedFieldChanged);
        _ConditionCtrl.AddCondition += new EventHandler(_ConditionCtrl_AddCondition);
        _ConditionCtrl.Updatecondition += new EventHandler(_ConditionCtrl_Updatecondition);
        _ConditionCtrl.CancelUpdate += new EventHandler(_ConditionCtrl_CancelUpdate);

        base.OnInit(e);
    }

    /// <summary>
    /// Writes the condition control's current field, operator, logic and value onto the condition
    /// at EditCondIndex, then switches the control back to add mode and clears the index before
    /// rebuilding.
    /// </summary>
    void _ConditionCtrl_Updatecondition(object sender, EventArgs e)
    {
        IDName fldid = _ConditionCtrl.SelectedFieldID;
        MetaDatas fldCol = CondMetaDatas;
        MetaData fld = fldCol.GetByID(fldid.ID);

        // If the selected field is not in the current list type's metadata, nothing changes.
        if (fld == null)
            return;

        Condition cond = EditConditions[EditCondIndex];
        if (cond == null)
            return;

        cond.ConditionMetaData = fld;
        cond.Operator = _ConditionCtrl.SelectedOperator;
        cond.Logic = _ConditionCtrl.SelectedLogic;
        cond.Value = _ConditionCtrl.GenericValue;

        _ConditionCtrl.AddNewConditionMode = true;
        EditCondIndex = -1;

        InitCondControls();
    }

    /// <summary>
    /// Builds a new condition from the control's current choices and appends it to the ViewState
    /// list; a field ID not found in the metadata set adds nothing.
    /// </summary>
    void _ConditionCtrl_AddCondition(object sender, EventArgs e)
    {
        MetaDatas fldCol = CondMetaDatas;
        MetaData fld = null;       

        IDName fldid = _ConditionCtrl.SelectedFieldID;
        fld = fldCol.GetByID(fldid.ID);

        if (fld == null)
            return;

        Condition cond = new Condition();
        cond.ConditionMetaData = fld;
        cond.Value = _ConditionCtrl.GenericValue;
        cond.Operator = _ConditionCtrl.SelectedOperator;
        cond.Logic = _ConditionCtrl.SelectedLogic;
        EditConditions.Add(cond);

        InitCondControls();        
    }

    void _ConditionCtrl_SelectedFieldChanged(object sender, EventArgs e)
    {         
        // Changing the field only rebuilds the controls, so the operators and values match the new
        // field.
        InitCondControls();
    }

    protected override void OnUnload(EventArgs e)
    {
        if (_Controller != null)
            _Controller.Uninit();

        base.OnUnload(e);
    }

    /// <summary>
    /// Loads the condition in the chosen row back into the condition control and records its index,
    /// so a later Updatecondition knows which entry to overwrite.
    /// </summary>
    protected void _gridConditions_RowEditing(object sender, GridViewEditEventArgs e)
    {
        int idx = e.NewEditIndex;
        Condition cond = EditConditions[idx];
        MetaDatas fldCol = CondMetaDatas;
        MetaData fld = fldCol.GetByID(cond.FieldMetaDataID);
        if (fld == null)
        {
            throw new Exception("Cannot find a propery metadata.");
        }
       
        _ConditionCtrl.FieldNames = fldCol;
        _ConditionCtrl.SelectedField = fld;

        IDNames oper;
        IDNames values;
        Controller.GetFieldValuesAndLogicConds(fld, out oper, out values, ListType);

        EditCondIndex = idx;
        // For any real grid row the index is zero or more, so this puts the control in update
        // mode.
        _ConditionCtrl.AddNewConditionMode = (idx==-1);
        _ConditionCtrl.Operators = oper;
        _ConditionCtrl.ListValues = values;

        // The first row has no logic choice, as RowDataBound also blanks that column; for example,
        // editing row 0 hides it and editing row 2 shows it.
        bool bShowLogic = (EditConditions.Count > 0) && (idx > 0);
        
        bool bLocked = fld.IsAssignedTo();     

        _ConditionCtrl.CreateControl(bShowLogic, bLocked == false);

        // A field whose IsAssignedTo is true always shows And; otherwise the saved logic is
        // restored.
        _ConditionCtrl.SelectedLogic = (bLocked) ? EnumLogicAndOr.And : cond.Logic;
        _ConditionCtrl.SelectedOperator = cond.Operator;

        // Each data type fills its own input on the control; Int values are shown as text, and
        // types not listed leave the inputs as they were.
        switch (fld.DataType)
        {
            case EnumDataType.String:
            case EnumDataType.BigString:
                _ConditionCtrl.StringValue = cond.StrValue;
                break;

            case EnumDataType.DateTime:
                _ConditionCtrl.DateTimeValue = cond.DateTimeValue;
                break;

            case EnumDataType.Date:
                _ConditionCtrl.DateValue = cond.DateValue;
                break;

            case EnumDataType.Duration:
                _ConditionCtrl.TimeValue = cond.TimeValue;
                break;

            case EnumDataType.Int:
                _ConditionCtrl.StringValue = cond.IntValue.ToString();
                break;

            case EnumDataType.PickList:
                _ConditionCtrl.PickListValue = cond.PickListValue;
                break;

            default:
                // do nothing
                break;
        }
    }    

    protected void _gridConditions_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {        
        // The row index matches the list index because the grid is bound straight to this list.
        EditConditions.RemoveAt(e.RowIndex);
        _ConditionCtrl.AddNewConditionMode = true;
        InitCondControls();
    }

    protected void _gridConditions_DataBinding(object sender, EventArgs e)
    {
    }

    protected void _gridConditions_RowDataBound(Object sender, GridViewRowEventArgs e)
    {
        NorroVik.Utils.SetGridViewCellStyle(e.Row.Cells);  

        // Header rows have RowIndex -1, so only the first data row loses its logic text, since the
        // first condition joins nothing before it.
        if (e.Row.RowIndex == 0)  // remove logic combo
        {
            e.Row.Cells[0].Text = "";            
        }     
    }

    protected void _ConditionCtrl_CancelUpdate(object sender, EventArgs e)
    {
        // Leaves the edited condition unchanged and returns the control to add mode.
        EditCondIndex = -1;
        _ConditionCtrl.AddNewConditionMode = true;
        InitCondControls();
    }    

    protected void _btnCancel_Click(object sender, EventArgs e)
    {
        // Returns to the filter list for the same list type without saving.
        Response.Redirect(string.Format("Filters.aspx?lt={0}", (int)ListType));
    }

    /// <summary>
    /// Builds the filter from the form fields and the ViewState conditions; in edit mode the id
    /// from the query string picks the record to update.
    /// </summary>
    protected void _btnSave_Click(object sender, EventArgs e)
    {
        Filter filter = new Filter();
        filter.Name = txtName.Text;
        filter.Description = _txtDescription.Text;
        filter.Public = _chkPublic.Checked;
        filter.Default = _chkDefault.Checked;
        filter.Conditions = EditConditions;

        if (IsAdd)
        {
            Controller.InsertFilter(filter, ListType);
        }
        else
        {
            filter.ID = FilterID;
            Controller.SaveFilter(filter, ListType);
        }

        // Redirecting after saving keeps a browser refresh from posting the form again.
        Response.Redirect(string.Format("Filters.aspx?lt={0}", (int)ListType));
    }
}
