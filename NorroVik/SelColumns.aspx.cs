/*
 * Lets the user choose which columns a bug, feature or task list shows, in what order, and with
 * what alignment, width and wrapping. The working lists of shown and remaining columns are kept in
 * ViewState across postbacks and are written through the controller only when Save is pressed.
 * Each move, delete or add first copies the user's unsaved row inputs into VisibleColumns with
 * RetrieveColumnInfo, then changes the lists, then rebinds both controls with BindAllCtrl.
 * Changing the list type reloads both lists from the controller.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using NorroVik.UserControls;
using MiveRa.UI;
using MiveRa.Controller;
using MiveRa.Utils;
using MiveRa.BLL;

public partial class SelColumns : System.Web.UI.Page
{
    private UserOptionController _Controller = null;

    private UserOptionController Controller
    {
        get
        {
            if ( _Controller == null)
            {
                _Controller = new UserOptionController();
                AspUserState userState = new AspUserState(this);
                _Controller.Init(userState, NorroVik.Utils.Settings);
            }
            return _Controller;
        }
    }
    
    /// <summary>
    /// Held in ViewState so the edited list survives postbacks, which means GridColumns and IDNames
    /// must be serializable for ViewState.
    /// </summary>
    GridColumns VisibleColumns
    {
        get
        {
            Object obj = ViewState["VisibleColumns"];
            if (obj == null)
                return null;
            return (GridColumns)obj;
        }
        set
        {
            ViewState["VisibleColumns"] = value;
        }
    }
    
    IDNames AvailableColumns
    {
        get
        {
            Object obj = ViewState["AvailableColumns"];
            if (obj == null)
                return null;
            return (IDNames)obj;
        }
        set
        {
            ViewState["AvailableColumns"] = value;
        }
    }

    MiveRa.UI.EnumListType ListType
    {
        get
        {
            Object obj = ViewState["ListType"];
            // Defaults to Bug until the list type dropdown stores a choice.
            if (obj == null)
                return EnumListType.Bug;
            return (EnumListType)obj;
        }
        set
        {
            ViewState["ListType"] = value;
        }
    }

    void BindAllCtrl()
    {
        _dropAvailableColumns.DataSource = AvailableColumns;
        _dropAvailableColumns.DataBind();

        _gridVisibleColumns.DataSource = VisibleColumns;
        _gridVisibleColumns.DataBind();
    }
    /// <summary>
    /// 将用户输入的显示格式保存到VisibleColumns中
    /// </summary>
    private void RetrieveColumnInfo()
    {
        // Grid row i is matched to VisibleColumns[i], so this must run before the list is
        // reordered or shrunk, or edits would land on the wrong column.
        for (int i = 0; i < _gridVisibleColumns.Rows.Count; i++)
        {
            GridViewRow row = _gridVisibleColumns.Rows[i];
            GridColumn col = VisibleColumns[i];

            Control ctrl = row.FindControl("dropAlign");
            if ( ctrl != null)
            {
                DropDownList dl = (DropDownList)ctrl;
                col.Align = (EnumAlign)Convert.ToInt32(dl.SelectedValue);
            }

            ctrl = row.FindControl("TextWidth");
            if (ctrl != null)
            {
                TextBox box = (TextBox)ctrl;
                int width;
                // Width changes only when the text parses; for example, "abc" leaves the old width
                // in place.
                if (Int32.TryParse(box.Text, out width))
                    col.Width = width;
            }
            
            // The wrap checkbox is expected as the first control of the fourth cell, the same cell
            // RowDataBound fills.
            ctrl = row.Cells[3].Controls[0];
            if (ctrl != null)
            {
                CheckBox box = (CheckBox)ctrl;
                col.Wrap = box.Checked;
            }

        }
    }

    protected override void OnInit(EventArgs e)
    {
        Master.SubTitle = "Customize Columns";
        Master.PageDescription = "";

        Load += new System.EventHandler(Page_Load);
        _gridVisibleColumns.RowDeleting += new GridViewDeleteEventHandler(_gridVisibleColumns_RowDeleting);
        _gridVisibleColumns.RowCommand += new GridViewCommandEventHandler(_gridVisibleColumns_RowCommand);
        _gridVisibleColumns.RowDataBound += new GridViewRowEventHandler(_gridVisibleColumns_RowDataBound);

        base.OnInit(e);
    }

    protected override void OnUnload(EventArgs e)
    {
        if (_Controller != null)
            _Controller.Uninit();
        base.OnUnload(e);
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack == false)
        {
            // On the first request the lists for the default list type are loaded, and the type
            // dropdown gets Bug, Feature and Task, each valued by its enum number.
            EnumListType type = this.ListType;
            AvailableColumns = Controller.GetInvisibleColumns(type);
            VisibleColumns = Controller.GetVisibleColumns(type);

            _dropListType.Items.Clear();
            _dropListType.Items.Add(new ListItem(EnumListType.Bug.ToString(), ((int)EnumListType.Bug).ToString()));
            _dropListType.Items.Add(new ListItem(EnumListType.Feature.ToString(), ((int)EnumListType.Feature).ToString()));
            _dropListType.Items.Add(new ListItem(EnumListType.Task.ToString(), ((int)EnumListType.Task).ToString()));
            BindAllCtrl();
        }
    }

    void _gridVisibleColumns_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        NorroVik.Utils.SetGridViewCellStyle(e.Row.Cells);
        // Header rows have a negative RowIndex and carry no column, so only the styling applies to
        // them.
        if (e.Row.RowIndex < 0)
            return;

        GridColumn col = VisibleColumns[e.Row.RowIndex];
        Control ctrl = e.Row.FindControl("dropAlign");
        if ( ctrl != null)
        {
            DropDownList dl = (DropDownList)ctrl;
            dl.Items.Add(new ListItem(EnumAlign.Left.ToString(), ((int)EnumAlign.Left).ToString()));
            dl.Items.Add(new ListItem(EnumAlign.Center.ToString(), ((int)EnumAlign.Center).ToString()));
            dl.Items.Add(new ListItem(EnumAlign.Right.ToString(), ((int)EnumAlign.Right).ToString()));
            // The selected value is set only after all three items exist, because they are added
            // on each bind.
            dl.SelectedValue = ((int)col.Align).ToString();
        }

        ctrl = e.Row.FindControl("TextWidth");
        if (ctrl != null)
        {
            TextBox box = (TextBox)ctrl;
            box.Text = col.Width.ToString();
        }
        
        ctrl = e.Row.Cells[3].Controls[0];
        if (ctrl != null)
        {
            CheckBox box = (CheckBox)ctrl;
            box.Enabled = true;
            box.Checked = col.Wrap;
        }
    }

    void _gridVisibleColumns_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        // CommandArgument carries the row index of the clicked button.
        int nIdx =  Convert.ToInt32(e.CommandArgument);
        if (nIdx < 0)
            return;

        if (e.CommandName == "Up")
        {
            // Moving the first row up, or the last row down, does nothing. For nIdx 2, Up removes
            // the column at 2 and inserts it at 1, which swaps it with the row above.
            if (nIdx == 0)
                return;

            this.RetrieveColumnInfo();

            // 获取当前排序列
            GridColumn col = VisibleColumns[nIdx];
            // 删除
            VisibleColumns.RemoveAt(nIdx);
            // 插入前面
            VisibleColumns.Insert(nIdx - 1, col);
            BindAllCtrl();
        }
        else if (e.CommandName == "Down")     // Move current row to down:
        {
            if (nIdx == VisibleColumns.Count - 1)
                return;

            this.RetrieveColumnInfo();

            GridColumn col = VisibleColumns[nIdx];
            VisibleColumns.RemoveAt(nIdx);
            VisibleColumns.Insert(nIdx + 1, col);
            BindAllCtrl();
        }
    }

    void _gridVisibleColumns_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        if (e.RowIndex < 0)
            return;
        this.RetrieveColumnInfo();
        IDName idItem = new IDName();
        // The removed column goes back to the available list as its field ID and header text, so
        // it can be added again before saving.
        idItem.ID = VisibleColumns[e.RowIndex].FieldID;
        idItem.Name = VisibleColumns[e.RowIndex].HeaderText;
        AvailableColumns.Add(idItem);
        VisibleColumns.RemoveAt(e.RowIndex);

        _lblInfo.Visible = true;
        _lblInfo.Text = "Column " + idItem.Name + " has been deleted.";

        this.BindAllCtrl();
    }
    protected void _dropListType_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Switching type discards unsaved changes to the previous type's columns and reloads both
        // lists.
        ListType = (EnumListType)(Convert.ToInt32(_dropListType.SelectedValue));
        AvailableColumns = Controller.GetInvisibleColumns(ListType);
        VisibleColumns = Controller.GetVisibleColumns(ListType);
        BindAllCtrl();
    }
    protected void _btnAdd_Click(object sender, EventArgs e)
    {
        if (_dropAvailableColumns.SelectedIndex < 0)
            return;

        IDName idName = _dropAvailableColumns.SelectedItemValue;
        MetaDatas mds;
        // Metadata comes from the system set that matches the list type, with Bug as the fallback.
        switch (ListType)
        {
            case EnumListType.Bug: mds = Controller.DataAccess.GetSystemBugMetaDatas(); break;
            case EnumListType.Feature: mds = Controller.DataAccess.GetSystemFeatureMetaDatas(); break;
            case EnumListType.Task: mds = Controller.DataAccess.GetSystemTaskMetaDatas(); break;
            default: mds = Controller.DataAccess.GetSystemBugMetaDatas(); break;
        }

        GridColumn col = new GridColumn();
        col.MetaData = mds.GetByID(idName.ID);
        col.Width = 100;
        col.Wrap = false;
        col.Align = EnumAlign.Left;

        // Removal uses the dropdown's selected index, so the dropdown order must match
        // AvailableColumns as it was bound.
        AvailableColumns.RemoveAt(_dropAvailableColumns.SelectedIndex);
        // 输入的格式保存起来
        this.VisibleColumns.Add(col);
        // The grid still holds the old rows here, so the loop covers only the existing columns and
        // the new one keeps its defaults.
        RetrieveColumnInfo();

        BindAllCtrl();
    }
    protected void _btnSave_Click(object sender, EventArgs e)
    {
        // 保存输入的显示格式
        RetrieveColumnInfo();

        // Nothing is written until this call, and the redirect that follows ends the request.
        Controller.SaveVisibleColumns(VisibleColumns, this.ListType);

        _lblInfo.Visible = true;
        _lblInfo.Text = "Columns have been saved";
        Response.Redirect("UserOption.aspx");
    }
    protected void _btnCancel_Click(object sender, EventArgs e)
    {
        Response.Redirect("UserOption.aspx");
    }
}
