/*
 * Edits which status may be changed to which status for the list type chosen in _dropListType.
 * WorkflowController supplies the status list, the first status and a square Boolean matrix
 * indexed [row status, column status]. CreateWorkflowGrid builds a Name column plus one checkbox
 * column per status, binds one row per status, and _gridFlow_RowDataBound sets each box from
 * _Flow. Saving reads the boxes back into a matrix of the same layout and passes it with the
 * chosen first status to SetWorkflow. CreateWorkflowTable and CreateRow build the same matrix as a
 * plain Table instead of a GridView.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MiveRa.Controller;
using MiveRa.BLL;
using MiveRa.Utils;
using MiveRa.UI;
using System.Collections;
using NorroVik;

public partial class Admin_Workflow : System.Web.UI.Page
{
    /// <summary>
    /// Backing field for Controller, which is created on first use and released in OnUnload.
    /// </summary>
    protected WorkflowController _Controller;
    /// <summary>
    /// Status items wrapped for grid binding, built by StatusList from the list type selected at
    /// first read. Later reads within the same request return this list unchanged.
    /// </summary>
    protected ArrayList _StatusList;
    /// <summary>
    /// Filled by GetWorkflow in CreateWorkflowGrid and read by _gridFlow_RowDataBound. It must be
    /// set before the grid binds.
    /// </summary>
    protected Boolean[,] _Flow;

    /// <summary>
    /// Creates the workflow controller on first access, initialized with an AspUserState for this
    /// page and Utils.Settings.
    /// </summary>
    private WorkflowController Controller
    {
        get
        {
            if (_Controller == null)
            {
                _Controller = new WorkflowController();
                AspUserState state = new AspUserState(this);
                _Controller.Init(state, Utils.Settings);
            }
            return _Controller;
        }
    }

    /// <summary>
    /// Fills one row of the plain-table layout. Row 0 is a header whose first cell is empty and
    /// whose other cells name statuses 1 and up. Each later row starts with its own status name,
    /// shows "*" on the diagonal and puts checkboxes from flow[nRow, i] elsewhere. With statuses A,
    /// B, C the rows are [ , B, C], [B, *, box 1,2] and [C, box 2,1, *], so status 0 has no row of
    /// its own.
    /// </summary>
    private void CreateRow(int nRow, TableRow row, IDNames list, Boolean[,] flow)
    {
        if (nRow == 0)
        {
            row.CssClass = "Workflow_header";
        }
        else
        {
            // Data rows alternate styles: even rows use Workflow_Row and odd rows use
            // Workflow_AltRow.
            if (nRow % 2 == 0)
            {
                row.CssClass = "Workflow_Row";
            }
            else
            {
                row.CssClass = "Workflow_AltRow";
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            TableCell cell = new TableCell();
            cell.BorderStyle = BorderStyle.Solid;
            cell.BorderWidth = Unit.Pixel(1);
            cell.HorizontalAlign = HorizontalAlign.Center;
            cell.VerticalAlign = VerticalAlign.Middle;

            IDName status = list[i];
            if (nRow == 0 && i > 0)
            {
                cell.Text = status.Name;
                cell.CssClass = "Workflow_header";
            }
            else
            {
                if (nRow == i && nRow > 0)
                {
                    cell.Text = "*";
                }
                else if (i == 0 && nRow > 0)
                {
                    cell.Text = list[nRow].Name;
                }
                else if (nRow > 0)
                {
                    CheckBox chk = new CheckBox();
                    chk.Checked = flow[nRow, i];
                    chk.EnableViewState = true;
                    cell.Controls.Add(chk);
                }
            }
            row.Cells.Add(cell);
        }
    }


    /// <summary>
    /// Creates a checkbox column bound to each item's "FakeBoolData" value. _gridFlow_RowDataBound
    /// then overwrites the bound state with the matrix value.
    /// </summary>
    private CheckBoxField CreateCheckBox(string strHeaderTxt)
    {
        CheckBoxField field = new CheckBoxField();
        field.Visible = true;
        field.HeaderText = strHeaderTxt;
        field.DataField = "FakeBoolData";
        field.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
        return field;
    }

    /// <summary>
    /// Loads the matrix into _Flow and the first status, fills the first-status drop-down, rebuilds
    /// the grid columns and binds one row per status.
    /// </summary>
    private void CreateWorkflowGrid()
    {
        ArrayList list = StatusList;

        long firstID;
        Controller.GetWorkflow(ListType, out firstID, out _Flow);

        _dropFirstStatus.DataSource = list;
        _dropFirstStatus.DataBind();

        //select first status
        _dropFirstStatus.SelectedIndex = list.IndexOf(new IDName(firstID, ""));

        // Clears the columns so a rebuild after a list-type change replaces the old ones instead
        // of appending to them.
        _gridFlow.Columns.Clear();

        BoundField field = new BoundField();
        field.DataField = "Name";
        _gridFlow.Columns.Add(field);

        // Column order is Name first, then one column per status in list order. With 3 statuses
        // each row has 4 cells, and cell j maps to status j - 1.
        for (int i = 0; i < list.Count; i++)
        {
            FakeDataItem item = (FakeDataItem)list[i];
            _gridFlow.Columns.Add(CreateCheckBox(item.Name));
        }
        _gridFlow.DataSource = list;
        _gridFlow.DataBind();
    }
    /// <summary>
    /// Builds the plain-table layout with one TableRow per status, using CreateRow and a locally
    /// loaded matrix that leaves _Flow untouched.
    /// </summary>
    private void CreateWorkflowTable()
    {
        EnumListType listType = ListType;
        IDNames list = Controller.GetStatusList(listType);

        long firstID;
        Boolean[,] flow;
        Controller.GetWorkflow(ListType, out firstID, out flow);

        _dropFirstStatus.DataSource = list;
        _dropFirstStatus.DataBind();

        //select first status
        _dropFirstStatus.SelectedIndex = list.IndexOf(new IDName(firstID, ""));

        for (int i = 0; i < list.Count; i++)
        {
            TableRow row = new TableRow();
            CreateRow(i, row, list, flow);
            _Workflow.Rows.Add(row);
        }
    }

    private EnumListType ListType
    {
        get
        {
            // Parses the drop-down's selected value as an int and casts it to the enum. A
            // non-numeric value throws FormatException.
            return (EnumListType)Convert.ToInt32(_dropListType.SelectedValue);
        }
    }

    private ArrayList StatusList
    {
        get
        {
            if (_StatusList != null)
            {
                return _StatusList;
            }
            EnumListType listType = ListType;
            IDNames names = Controller.GetStatusList(listType);

            _StatusList = new ArrayList();
            foreach (IDName item in names)
            {
                _StatusList.Add(new FakeDataItem(item));
            }
            return _StatusList;
        }
    }


    #region Overrides Functions

    /// <summary>
    /// Registers the workflow stylesheet with the master page, then wires Page_Load and the
    /// list-type change handler before the base init runs.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        Master.TabsCtrl.CurrentPage = "Workflow";
        Master.SubTitle = "Customize Workflow";
        Master.PageDescription = "Change work flow, select which status can be changed to which status. For example, New status can only be changed to Resolved or Close status.";
        Master.AddCssFile("css/workflow.css");
        Master.LoadCssAndJsFile();
          
        this.Load += new EventHandler(Page_Load);
        _dropListType.SelectedIndexChanged += new EventHandler(_dropListType_SelectedIndexChanged);
        base.OnInit(e);
    }

    protected override void OnUnload(EventArgs e)
    {
        if (_Controller != null)
        {
            _Controller.Uninit();
        }
        base.OnUnload(e);
    }

    /// <summary>
    /// The grid is built only on the first request. On postbacks it comes back from view state, and
    /// _Flow stays null unless the list-type handler rebuilds the grid.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {          
            CreateWorkflowGrid();
        }
    }
    #endregion

    protected void _btnSave_Click(object sender, EventArgs e)
    {
        int cellCount = _gridFlow.Rows[0].Cells.Count;
        TableCell cell = _gridFlow.Rows[0].Cells[cellCount - 1];
        int rowCount = _gridFlow.Rows.Count;
        // Allocates one row and one column per grid row, which is one per status.
        Boolean[,] flow = new Boolean[rowCount, rowCount];
        // Grid column j holds status j - 1 after the Name column, so flow[i, j - 1] keeps the
        // same [row status, column status] layout that _Flow was read in.
        for (int i = 0; i < _gridFlow.Rows.Count; i++)
        {
            TableRow row = _gridFlow.Rows[i];
            for (int j = 1; j < row.Cells.Count; j++)
            {
                TableCell td = row.Cells[j];
                Control ctrl = td.Controls[0];
                if (ctrl != null)
                {
                    CheckBox cb = (CheckBox)ctrl;
                    flow[i, j-1] = cb.Checked;
                }
            }
        }
        // The first status sent to SetWorkflow is the ID of the drop-down's selected item.
        long firstID = _dropFirstStatus.SelectedItemValue.ID;        
        Controller.SetWorkflow(ListType, firstID, flow);
    }
    /// <summary>
    /// Clears the old matrix and rebuilds the grid for the newly selected list type, which reloads
    /// _Flow before the rebind reads it.
    /// </summary>
    private void _dropListType_SelectedIndexChanged(object sender, EventArgs e)
    {
        _Flow = null;
        CreateWorkflowGrid();
    }
    /// <summary>
    /// Only cells holding controls are counted, so the Name cell is skipped and cellIndex equals
    /// the status index. For row 1 with cells [Name, box, box, box], box 0 gets _Flow[1,0], box 1
    /// becomes "N/A" and box 2 gets _Flow[1,2]. A status therefore never gets a checkbox for
    /// changing to itself.
    /// </summary>
    protected void _gridFlow_RowDataBound(object sender, GridViewRowEventArgs e)
    {   
        // Styling runs for every row type, including the header, before the data-row check.
        Utils.SetGridViewCellStyle(e.Row.Cells);
        if (e.Row.RowIndex < 0)
        {
            return;
        }

        int cellIndex = 0;
        foreach (TableCell cell in e.Row.Cells)
        {
            if (cell.Controls.Count == 0)
            {
                continue;
            }
            CheckBox bx = (CheckBox)cell.Controls[0];
            if (e.Row.RowIndex != cellIndex)
            {
                bx.Enabled = true;                
                bx.Checked = _Flow[e.Row.RowIndex, cellIndex];
            }
            else
            {
                cell.Controls.Clear();
                cell.Text = "N/A";
            }
            cellIndex++;
        }
    }
}
