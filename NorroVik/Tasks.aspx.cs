/*
 * Shows the paged, sortable task list inside the ListPage master. OnInit hooks the master's
 * search, filter, paging, project, category, add and delete events, plus the grid's sort event, to
 * handlers on this page. Each handler stores its change in the controller's user state and calls
 * BindData. BindData reads every current selection back from that state, builds one condition set
 * and uses it for both the record count and the records. The controller is created on first
 * access, shared with the master, and released in OnUnload.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MiveRa.Controller;
using MiveRa.Utils;
using NorroVik;
using NorroVik.UserControls;
using MiveRa.BLL;
using MiveRa.UI;

public partial class Tasks : System.Web.UI.Page
{
    public ListPage Master
    {
        get { return base.Master as ListPage; }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack == false)
        {
            BindData();
        }
    }
    protected TasksViewController _Controller = null;
    public TasksViewController Controller
    {
        get
        {
            if (_Controller == null)
            {
                _Controller = new TasksViewController();
                AspUserState userState = new AspUserState(this);
                _Controller.Init(userState, Utils.Settings);
            }
            return _Controller;
        }
    }
    protected override void OnInit(EventArgs e)
    {
        // These are set before base.OnInit so the master and grid already know the page and list
        // type when they initialise.
        Master.TabsCtrl.CurrentPage = "Tasks";
        DataGrid.ListType = EnumListType.Task;

        this.Load += new EventHandler(this.Page_Load);
        DataGrid.OnSort += new ClickSortColumn(this.DataGrid_OnSort);
        DataGrid.HookWebControl(Master.DelButton);

        ListPage lp = this.Master;
        // The master gets this page's own controller instance.
        lp.Controller = Controller;
        lp.OnShowProjectPane += new System.EventHandler(this.OnShowProjectPane);
        lp.OnCurPageChanged += new CurrentPageChanged(this.OnCurPageChanged);
        lp.OnSearch += new EventHandler(this.OnSearch);
        lp.OnSearchClear += new EventHandler(this.OnSearchClear);
        lp.OnFilterSelected += new EventHandler(this.OnFilterSelected);
        lp.OnAddRecord += new EventHandler(this.OnAddRecord);
        lp.OnDelRecord += new EventHandler(this.OnDelRecord);
        lp.OnCurProjectChanged += new CurProjectChanged(OnCurProjectChanged);
        lp.OnCategoryChanged += new CategoryChanged(lp_OnCategoryChanged);

        base.OnInit(e);
    }

    void DataGrid_OnSort(SortColumn col)
    {
        // Saved in user state because BindData reloads the sort column from there, not from the
        // grid.
        Controller.UserState.CurSortColForTaskList = col;
        DataGrid.CurrentSortColumn = col;
        BindData();
    }   
    protected void BindData()
    {
        TasksViewController ctrl = Controller;
        IUserState userState = ctrl.UserState;
        Right projectRight = userState.CurProjectRight;
        // Add and delete buttons follow the project rights; they are forced off further down when
        // the user has no projects.
        Master.EnableControl(projectRight.TaskAdd, projectRight.TaskDelete);

        long nCurPrjID = userState.CurProjectID;
        long nCurVerID = userState.CurVersionID;
        long nCurFilterID = userState.CurrentFilterIdInTaskView;
        QuickSearchKeyword searchKeyword = userState.TaskQuickSearchKeyWord;

        // Filter list, search box and project pane are bound only on the first request; the
        // project and category handlers rebind the pane themselves.
        if (!this.IsPostBack)
        {
            IDNames filters = ctrl.DisplayedFilters;
            // Appends a pseudo-filter with id -1; choosing it redirects to the filter editor in
            // OnFilterSelected.
            filters.Add(new IDName(-1L, "Edit Filters..."));
            Master.FilterCtrl.CurSelectedFilterID = nCurFilterID;
            Master.FilterCtrl.Filters = filters;
            Master.FilterCtrl.DataBind();

            Master.SearchCtrl.SystemMetaDatas = ctrl.SearchCtrlFields;
            Master.SearchCtrl.SearchKeyword = searchKeyword;
            Master.SearchCtrl.DataBind();

            this.Master.AllProjects = userState.CurUserProjects;
            this.Master.PrjCategories = Controller.GetProjectCategories(nCurPrjID);
            this.Master.BindProjectPane(nCurPrjID, nCurVerID, userState.CurCategoryID);
        }

        // Get Records Count
        ConditionsSet conSet = ctrl.GetSearchConditionSet(nCurFilterID,
            userState.TaskQuickSearchKeyWord, nCurPrjID, nCurVerID, userState.CurCategoryID);
        // The same condition set later feeds GetRecords, so the pager totals and the grid rows
        // come from the same query.
        long recordCount = ctrl.GetRecordsCount(conSet);

        Master.PagerCtrl.TotalPageNum = ctrl.GetTotalPageCount(recordCount);
        int nCurPage = userState.CurrentPageInTaskView;
        // The requested page is handed to the pager and the page it settles on is read back into
        // user state, so later requests use the pager's value.
        Master.PagerCtrl.ChangeCurPage(nCurPage);
        nCurPage = userState.CurrentPageInTaskView = Master.PagerCtrl.CurrentPage;
        Master.PagerCtrl.TotalRecords = recordCount;

        DataGrid.CurrentSortColumn = userState.CurSortColForTaskList;
        DataGrid.ColumnHeader = DataGrid.CurrentSortColumn;
        Master.RecordResultsCount = recordCount;

        // Without TaskRead the grid is not bound to any records.
        if (projectRight.TaskRead)
        {
            DataGrid.DataSource = Controller.GetRecords(nCurPage, DataGrid.CurrentSortColumn, conSet);
            DataGrid.DataBind();
        }
        if (userState.CurUserProjects.Count == 0)
        {
            Master.EnableControl(false, false);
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
    protected void DataGrid_Init(object sender, EventArgs e)
    {
        // Runs on the grid's Init, so columns and row links exist before data binding; each row
        // links to AddEditTask.aspx with its id.
        NorroVik.UserControls.DataList dg = (NorroVik.UserControls.DataList)sender;
        GridColumns columns = Controller.VisibleColumns;
        dg.NavigateUrlFormat = "AddEditTask.aspx?id={0}";
        dg.GridColumns = columns;
    }

    protected void OnShowProjectPane(object sender, EventArgs e)
    {
        BindData();
    }
    protected void OnCurProjectChanged(long nCurPrjID, long nCurVerID)
    {
        // A separate AspUserState, given the controller's DataAccess, performs the project switch;
        // the master's project pane and categories are then rebound from it before BindData.
        AspUserState userState = new AspUserState(this);
        userState.DataAccess = Controller.DataAccess;
        userState.ChangeCurrentProject(nCurPrjID, nCurVerID);

        this.Master.AllProjects = userState.CurUserProjects;
        this.Master.PrjCategories = Controller.GetProjectCategories(nCurPrjID);
        Master.BindProjectPane(nCurPrjID, nCurVerID, userState.CurCategoryID);
        Master.BindCategories(userState.CurCategoryID);
        BindData();
    }
    void lp_OnCategoryChanged(long nCatID)
    {
        // As with a project change, a separate state object with the controller's DataAccess
        // records the new category.
        AspUserState userState = new AspUserState(this);
        userState.DataAccess = Controller.DataAccess;
        userState.CurCategoryID = nCatID;
        this.Master.PrjCategories = Controller.GetProjectCategories(userState.CurProjectID);
        Master.BindCategories(userState.CurCategoryID);
        BindData();
    }

    protected void OnCurPageChanged(int nCurPage)
    {
        Controller.UserState.CurrentPageInTaskView = nCurPage;
        BindData();
    }
    protected void OnSearch(object sender, EventArgs e)
    {
        NorroVik.UserControl.SearchCtrl ucSearchCtrl = Master.SearchCtrl;
        QuickSearchKeyword quickKeyword = new QuickSearchKeyword(
            ucSearchCtrl.Keyword, ucSearchCtrl.SearchInFld);

        Controller.UserState.TaskQuickSearchKeyWord = quickKeyword;
        BindData();
    }
    protected void OnSearchClear(object sender, EventArgs e)
    {
        // A default-constructed keyword replaces the stored search.
        Controller.UserState.TaskQuickSearchKeyWord = new QuickSearchKeyword();
        BindData();
    }
    protected void OnFilterSelected(object sender, EventArgs e)
    {
        long nCurFilterId = Master.FilterCtrl.CurSelectedFilterID;

        // -1 is the "Edit Filters..." entry added in BindData; "lt=3" opens the filter page on its
        // Tasks list.
        if (nCurFilterId == -1L)
        {
            Response.Redirect("Filters.aspx?lt=3");
            return;
        }

        Controller.UserState.CurrentFilterIdInTaskView = nCurFilterId;
        BindData();
    }
    protected void OnAddRecord(object sender, EventArgs e)
    {
        Response.Redirect("AddEditTask.aspx");
    }
    protected void OnDelRecord(object sender, EventArgs e)
    {
        // Deletes the rows ticked in the grid, then rebinds so the count and pager reflect the
        // removal.
        Controller.DeleteRecords(DataGrid.SelectedIDs);
        BindData();
    }
}
