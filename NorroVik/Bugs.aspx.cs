/*
 * Shows the current project's bug list in a paged, sortable grid hosted by a master list page. The
 * user's view settings (sort column, page, filter, quick search, project, version, category) are
 * kept in the user state rather than in the page. OnInit wires the master's toolbar, pager,
 * search, filter and project-pane events, and each handler writes its setting to the user state
 * and then calls BindData, which reads everything back and rebinds. Page_Load binds only on the
 * first request, because postbacks reach BindData through those handlers.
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
using MiveRa.BLL;
using MiveRa.Controller;
using MiveRa.Utils;

public partial class Bugs : System.Web.UI.Page
{
    protected BugsViewController _Controller;

    // 这里加载需要的数据
    protected void Page_Load(object sender, EventArgs e)
    {
		if (IsPostBack == false)
        {
            BindData();
        }
    }

    public BugsViewController Controller
    {
        get
        {
            if ( _Controller == null)
            {
                // Lazily created and initialized with this page's user state and settings; the
                // master receives this same instance in OnInit.
                _Controller = new BugsViewController();
                AspUserState spState = new AspUserState(this);
                _Controller.Init(spState, NorroVik.Utils.Settings);
            }
            return _Controller;
        }
    }

    protected override void OnInit(EventArgs e)
    {
        Master.TabsCtrl.CurrentPage = "Bugs";
        
        this.Load += new EventHandler(Page_Load);
        DataGrid.OnSort += new ClickSortColumn(DataGrid_OnSort);
        DataGrid.HookWebControl(Master.DelButton);

        // 注册列表页面事件处理 
        ListPage listPage = this.Master;
        // Reading Controller here creates it before any handler runs, and the master gets that
        // instance.
        listPage.Controller = this.Controller;
        listPage.OnShowProjectPane += new EventHandler(OnShowProjectPane);
        listPage.OnCurPageChanged += new CurrentPageChanged(OnCurPageChanged);
        listPage.OnSearch += new EventHandler(OnSearch);
        listPage.OnSearchClear += new EventHandler(OnSearchClear);
        listPage.OnFilterSelected += new EventHandler(OnFilterSelected);
        listPage.OnAddRecord += new EventHandler(OnAddRecord);
        listPage.OnDelRecord += new EventHandler(OnDelRecord);
        listPage.OnCurProjectChanged += new CurProjectChanged(OnCurProjectChanged);
        listPage.OnCategoryChanged += new CategoryChanged(lp_OnCategoryChanged);

        base.OnInit(e);
    }

    private void DataGrid_OnSort(MiveRa.UI.SortColumn col)
    {
        Controller.UserState.CurSortColForBugList = col; // 排序信息保存到session
        // 绑定数据
        DataGrid.CurrentSortColumn = col;
        // BindData reassigns CurrentSortColumn from the user state, so the value saved above is
        // the one that takes effect.
        BindData();
    }

    protected void BindData()
    {
        BugsViewController myController = Controller;
        IUserState userState = myController.UserState;
        MiveRa.BLL.Right myRight = userState.CurProjectRight;
        ListPage listPage = this.Master;
        // Add and delete controls follow the current project's rights, and they are turned off
        // again at the end if the user has no projects.
        listPage.EnableControl(myRight.BugAdd, myRight.BugDelete);

       
        // 设置前端控件需要的数据
        long nPrjID = userState.CurProjectID;      // 获取当前项目ID
        long nVerID = userState.CurVersionID;
        long nCurFilterID = userState.CurrentFilterIdInBugView;
        QuickSearchKeyword quickSearch = userState.BugQuickSearchKeyWord;
        // The filter list, search control and project pane are filled only on the first request.
        // On postbacks they keep their state, and only the count, pager and grid are rebuilt.
        if (IsPostBack == false)
        {
            // 1.填充下拉列表
            IDNames filters = myController.DisplayedFilters;
            // The extra entry with ID -1 is not a filter; OnFilterSelected sends the user to
            // Filters.aspx when it is chosen.
            filters.Add(new IDName(-1, "Edit Filters..."));     // 添加固定项
            listPage.FilterCtrl.CurSelectedFilterID = nCurFilterID;
            listPage.FilterCtrl.Filters = filters;
            listPage.FilterCtrl.DataBind();

            // 2.设置搜索控制信息和搜索命令
            listPage.SearchCtrl.SystemMetaDatas = myController.SearchCtrlFields;
            listPage.SearchCtrl.SearchKeyword = quickSearch;
            listPage.SearchCtrl.DataBind();

            // 3.填充项目列表
            Master.AllProjects = userState.CurUserProjects;			// 填充项目列表中的项目
            Master.PrjCategories = myController.GetProjectCategories(nPrjID);	// 填充项目分类
            Master.BindProjectPane(nPrjID, nVerID, userState.CurCategoryID);
        }

        // 获取记录总数
        ConditionsSet cSet = myController.GetSearchConditionSet(nCurFilterID, quickSearch, nPrjID, nVerID, userState.CurCategoryID);
        long nCountRecords =  myController.GetRecordsCount(cSet );
        listPage.PagerCtrl.TotalPageNum = myController.GetTotalPageCount(nCountRecords);

        int nCurPage = userState.CurrentPageInBugView;
        listPage.PagerCtrl.ChangeCurPage(nCurPage);     // 处理页面溢出
        // The pager may change the requested page, so the user state stores the pager's page, and
        // that is also the page fetched below.
        nCurPage = userState.CurrentPageInBugView = listPage.PagerCtrl.CurrentPage;   // 确保正确
        listPage.PagerCtrl.TotalRecords = nCountRecords;

        DataGrid.CurrentSortColumn = userState.CurSortColForBugList;
        DataGrid.ColumnHeader = DataGrid.CurrentSortColumn;
        Master.RecordResultsCount = nCountRecords;
        
        // Without read rights the grid gets no data source, though the counts above are still
        // shown.
        if (myRight.BugRead)
        {
            DataGrid.DataSource = this.Controller.GetRecords(nCurPage, DataGrid.CurrentSortColumn, cSet);
            DataGrid.DataBind();
        }

        // 增加补丁，如果当前已经没有projects，设置所有可用控件均不可用，防止select出错
        if ( userState.CurUserProjects.Count == 0)
        {
            this.Master.EnableControl(false, false);
        }
    }

    protected override void OnUnload(EventArgs e)
    {
        if (_Controller != null)
            _Controller.Uninit();
        base.OnUnload(e);
    }

    protected void DataGrid_Init(object sender, EventArgs e)
    {
        NorroVik.UserControls.DataList grid = (NorroVik.UserControls.DataList)sender;       // 不同的页面这个不同
        GridColumns cols = Controller.VisibleColumns;        // 不同的页面这个不同
        // Each row links to the bug editor with its ID filled in; for example, ID 42 gives
        // AddEditBug.aspx?id=42.
        grid.NavigateUrlFormat = "AddEditBug.aspx?id={0}";
        grid.GridColumns = cols;
    }

    protected void OnShowProjectPane(object sender, EventArgs e)
    {
        this.BindData();
    }

    // 当前项目或者版本改变事件处理
    protected void OnCurProjectChanged(long nCurPrjID, long nCurVerID)
    {
        // Uses a fresh user state for this page, with the controller's DataAccess attached before
        // ChangeCurrentProject runs. It then rebinds the project pane and categories for the new
        // project and version.
        AspUserState userState = new AspUserState(this); 
        userState.DataAccess = Controller.DataAccess;
        userState.ChangeCurrentProject(nCurPrjID, nCurVerID);

        // 需要重新绑定版本和项目
        Master.AllProjects = userState.CurUserProjects;			// 填充项目列表中的项目
        Master.PrjCategories = Controller.GetProjectCategories(nCurPrjID);	// 项目分类
        Master.BindProjectPane(nCurPrjID, nCurVerID, userState.CurCategoryID);
        Master.BindCategories(userState.CurCategoryID);

        this.BindData();
    }

    private void lp_OnCategoryChanged(long nCatID)
    {
        // Follows the same pattern as a project change: the new category is stored, the current
        // project's category list is rebound and the grid is refreshed.
        AspUserState userState = new AspUserState(this);       
        userState.DataAccess = Controller.DataAccess;
        userState.CurCategoryID = nCatID;

        Master.PrjCategories = Controller.GetProjectCategories(userState.CurProjectID);	// 项目分类
        Master.BindCategories(userState.CurCategoryID);

        this.BindData();
    }
    
	// Pager事件处理
    protected void OnCurPageChanged(int nCurPage)
    {
        Controller.UserState.CurrentPageInBugView = nCurPage;

        BindData();
    }

    // 搜索控制响应事件
    protected void OnSearch(object sender, EventArgs e)
    {
        ListPage listPage = Master;     // 当ListPage是UserControl时，就不能这样了，需要强制转换
        // The keyword and the field to search in come from the master's search control; clearing
        // replaces them with an empty QuickSearchKeyword.
        QuickSearchKeyword search = new QuickSearchKeyword(listPage.SearchCtrl.Keyword, listPage.SearchCtrl.SearchInFld);
        this.Controller.UserState.BugQuickSearchKeyWord = search;
        BindData();
    }
    protected void OnSearchClear(object sender, EventArgs e)
    {
        this.Controller.UserState.BugQuickSearchKeyWord = new QuickSearchKeyword();
        BindData();
    }

    // Filter事件处理
    protected void OnFilterSelected(object sender, EventArgs e)
    {
        long nFilterID = Master.FilterCtrl.CurSelectedFilterID;
        // -1 is the Edit Filters entry added in BindData, so it redirects instead of being stored
        // as the current filter.
        if (nFilterID == -1)
        {
            Response.Redirect("Filters.aspx");
            return;
        }
        Controller.UserState.CurrentFilterIdInBugView = nFilterID;
        BindData();
    }
    // 工具栏事件处理
    protected void OnAddRecord(object sender, EventArgs e)
    {
        Response.Redirect("AddEditBug.aspx");
    }

    protected void OnDelRecord(object sender, EventArgs eventArgs)
    {
        // 获取选择的记录
        Controller.DeleteRecords(DataGrid.SelectedIDs);
        // Rebinding after the delete refreshes the count, the page total and the rows.
        this.BindData();            
    }
}
