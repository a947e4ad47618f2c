/*
 * Lists the saved filters for one of three list kinds (bugs, features or tasks), chosen in a
 * drop-down, and lets the user edit or delete them. On first load the drop-down is filled and set
 * from the "lt" query parameter, then BindData takes the matching collection from a
 * FilterController and binds it to the grid. Edit and delete events map the grid row index back
 * into that same collection, check the user's permission, then redirect or delete. The controller
 * is built on first use within a request and released in OnUnload.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MiveRa.BLL;
using MiveRa.UI;
using MiveRa.Utils;
using MiveRa.Controller;
using NorroVik;
using NorroVik.UserControls;
using Filter = MiveRa.BLL.Filter;

public partial class Filters : System.Web.UI.Page
{
    public TabPage Master
    {
        get { return base.Master as TabPage; }
    }
    protected FilterController _Controller;
    /// <summary>
    /// Built lazily with the current user state and settings; OnUnload calls Uninit only when this
    /// getter has actually run.
    /// </summary>
    protected FilterController Controller
    {
        get
        {
            if (_Controller == null)
            {
                AspUserState userState = new AspUserState(this);
                _Controller = new FilterController();
                _Controller.Init(userState, Utils.Settings);
            }
            return _Controller;
        }
    }
    /// <summary>
    /// ListType only yields Bug, Feature or Task, so the final return is reached only if the enum
    /// switch matches none of them.
    /// </summary>
    private MiveRa.BLL.Filters GetFiltersByListType()
    {
        switch (ListType)
        {
            case EnumListType.Bug:
                return Controller.BugFilters;
            case EnumListType.Feature:
                return Controller.FeatureFilters;
            case EnumListType.Task:
                return Controller.TaskFilters;
        }
        return Controller.BugFilters;
    }
    /// <summary>
    /// Driven entirely by the drop-down value: "1" gives Bug, "2" gives Feature, and any other
    /// value gives Task.
    /// </summary>
    protected EnumListType ListType
    {
        get
        {
            if (dropFilterList.SelectedValue == "1")
                return EnumListType.Bug;
            else if (dropFilterList.SelectedValue == "2")
                return EnumListType.Feature;
            else
                return EnumListType.Task;
        }
    }
    protected void BindData()
    {
        MiveRa.BLL.Filters filters = GetFiltersByListType();

        // An empty collection still goes to the grid below, so the grid renders no rows and this
        // label explains why.
        if (filters.Count == 0)
        {
            lblInfo.Text = "There is no filters for this type of list. "
                + "You can create one by click Add New Filter button";
            lblInfo.Visible = true;
        }
        else
        {
            lblInfo.Visible = false;
        }
        _GridFilters.DataSource = filters;
        _GridFilters.DataBind();
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack == false)
        {
            dropFilterList.Items.Add(new ListItem("Bugs", "1"));
            dropFilterList.Items.Add(new ListItem("Features", "2"));
            dropFilterList.Items.Add(new ListItem("Tasks", "3"));

            // A missing "lt" or "1" selects Bugs, "2" selects Features, and anything else falls to
            // Tasks, so Tasks.aspx's "lt=3" lands on Tasks.
            if (Request.Params["lt"] == "1"
                || Request.Params["lt"] == null)
            {
                dropFilterList.SelectedValue = "1";
            }
            else if (Request.Params["lt"] == "2")
            {
                dropFilterList.SelectedValue = "2";
            }
            else
            {
                dropFilterList.SelectedValue = "3";
            }

            // Bound only on the first request; on postbacks the grid is rebound only by the
            // handlers below.
            BindData();
        }
    }
    protected override void OnInit(EventArgs e)
    {
        Master.SubTitle = "Edit Filters";
        Master.PageDescription = "Add, edit and delete filters";
        // Hooked before base.OnInit so the grid's edit and delete commands reach these handlers.
        _GridFilters.RowEditing += new GridViewEditEventHandler(_GridFilters_RowEditing);
        _GridFilters.RowDeleting += new GridViewDeleteEventHandler(_GridFilters_RowDeleting);

        base.OnInit(e);
    }
    void _GridFilters_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        MiveRa.BLL.Filters filters = GetFiltersByListType();

        // The row index must still fall inside the freshly fetched collection; an out-of-range
        // index does nothing.
        if (e.RowIndex < filters.Count)
        {
            try
            {
                Filter filter = filters[e.RowIndex];
                // The same permission check guards both deleting and editing.
                if (Controller.AllowToEditFilter(filter.ID))
                {
                    Controller.DeleteFilter(filter.ID);
                    BindData();
                }
                else
                {
                    // BindData runs first because it sets lblInfo's visibility; calling it after
                    // ShowInfoMsg would hide the message whenever filters exist.
                    BindData();
                    ShowInfoMsg("You cannot delete the filter that is NOT created by you.");
                }
            }
            catch (BLLException ex)
            {
                BindData();
                ShowInfoMsg(ex.Message);
            }
        }
    }
    void _GridFilters_RowEditing(object sender, GridViewEditEventArgs e)
    {
        MiveRa.BLL.Filters filters = GetFiltersByListType();

        if (e.NewEditIndex < filters.Count)
        {
            try
            {
                if (Controller.AllowToEditFilter(filters[e.NewEditIndex].ID))
                {
                    // Passes both the filter id and the list type to the edit page.
                    Response.Redirect(String.Format("AddEditFilter.aspx?id={0}&lt={1}",
                        filters[e.NewEditIndex].ID, (int)ListType));
                }
                else
                {
                    BindData();
                    ShowInfoMsg("You cannot edit the filter that is NOT created by you.");
                }
            }
            catch (BLLException ex)
            {
                ShowInfoMsg(ex.Message);
            }
        }
    }
    protected override void OnUnload(EventArgs e)
    {
        if (_Controller != null)
        {
            _Controller.Uninit();
        }
        base.OnUnload(e);
    }

    protected void dropFilterList_SelectedIndexChanged(object sender, EventArgs e)
    {
        BindData();
    }
    protected void btnAdd_Click(object sender, EventArgs e)
    {
        Response.Redirect(String.Format("AddEditFilter.aspx?lt={0}",
            (int)ListType));
    }

    protected void ShowInfoMsg(string strInfo)
    {
        lblInfo.Text = strInfo;
        lblInfo.Visible = true;
    }

    protected void _GridFilters_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        Utils.SetGridViewCellStyle(e.Row.Cells);

        // Header and footer rows have a negative RowIndex; they get the cell styling but no delete
        // confirmation.
        if (e.Row.RowIndex < 0)
        {
            return;
        }

        if (e.Row.Controls.Count > 0)
        {
            // Treats the row's last control as the delete cell and attaches a confirm box to it
            // when it has child controls.
            Control gridCellCtrl = e.Row.Controls[e.Row.Controls.Count - 1];
            if (gridCellCtrl.Controls.Count >= 1)
            {
                WebControl lbDelete = (WebControl)gridCellCtrl;
                Utils.RegisterConfirmBox(this, lbDelete);
            }
        }
    }
}
