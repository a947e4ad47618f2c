/*
 * Shows a paged, sortable list of feature records for the user's current project, version and
 * category, narrowed by a saved filter and a quick-search keyword. The list master page raises
 * search, filter, paging, project, category, add and delete events. Each handler stores the new
 * choice in the user state and calls BindData, which reads it back, builds the condition set,
 * counts and pages the records, and fills the grid. Buttons and the list itself follow the user's
 * rights on the current project.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using MiveRa.BLL;
using MiveRa.Controller;
using MiveRa.UI;
using MiveRa.Utils;

using NorroVik.UserControls;

public partial class Features : Page
{
    protected FeaturesViewController _Controller;

    public ListPage Master
    {
        get { return (ListPage)base.Master; }
    }    
   

    protected void Page_Load(object sender, EventArgs e)
    {        
        if (!IsPostBack)
        {
            BindData();
        }        
    }

    /// <summary>
    /// Created lazily and released in OnUnload only if it was used.
    /// </summary>
    public FeaturesViewController Controller
    {
        get
        {
            if (_Controller == null)
            {
                _Controller = new FeaturesViewController();
                AspUserState userState = new AspUserState(this);               
                _Controller.Init(userState, NorroVik.Utils.Settings);
            }
            return _Controller;
        }
    }

    protected override void OnInit(EventArgs e)
    {
        Master.TabsCtrl.CurrentPage = "Features";

        this.DataGrid.ListType = EnumListType.Feature;
        this.Load += new EventHandler(Page_Load);
        this.DataGrid.OnSort += new ClickSortColumn(DataGrid_OnSort);
        

        this.DataGrid.HookWebControl(Master.DelButton);
        ListPage lp = Master;
        lp.Controller = Controller;        
        lp.OnShowProjectPane += new EventHandler(OnShowProjectPane);
        lp.OnCurPageChanged += new CurrentPageChanged(OnCurPageChanged);
        lp.OnSearch += new EventHandler(OnSearch);
        lp.OnSearchClear += new EventHandler(OnSearchClear);
        lp.OnFilterSelected += new EventHandler(OnFilterSelected);
        lp.OnAddRecord += new EventHandler(OnAddRecord);
        lp.OnDelRecord += new EventHandler(OnDelRecord);
        lp.OnCurProjectChanged += new CurProjectChanged(OnCurProjectChanged);
        lp.OnCategoryChanged += new CategoryChanged(lp_OnCategoryChanged);

        base.OnInit(e);
    }

    private void DataGrid_OnSort(SortColumn col)
    {
        // The sort column is kept in the user state, so BindData reads it back on every later
        // bind.
        Controller.UserState.CurSortColForFeatureList = col;
        DataGrid.CurrentSortColumn = col;
        BindData();
    }

    protected void BindData()
    {
        FeaturesViewController ctrl = Controller;
        IUserState userState = ctrl.UserState;
        // Add and delete are enabled from the user's rights on the current project; read rights
        // are checked again before records are loaded.
        Right right = userState.CurProjectRight;

        ListPage listPage = this.Master;
        listPage.EnableControl(right.FeatureAdd, right.FeatureDelete);

        long nCurPrjID = userState.CurProjectID;
        long nCurVerID = userState.CurVersionID;        
        long nCurrentFilterId = userState.CurrentFilterIdInFeatureView;
        QuickSearchKeyword kw = userState.FeatureQuickSearchKeyWord;
        
        if (!IsPostBack)
        {            
            IDNames names = ctrl.DisplayedFilters;
            // The extra entry with ID -1 lets the filter list open the filter editor;
            // OnFilterSelected checks for that ID.
            names.Add(new IDName(-1, "Edit Filters..."));            
            listPage.FilterCtrl.CurSelectedFilterID = nCurrentFilterId;
            listPage.FilterCtrl.Filters = names;            
            listPage.FilterCtrl.DataBind();

            listPage.SearchCtrl.SystemMetaDatas = ctrl.SearchCtrlFields;            
            listPage.SearchCtrl.SearchKeyword = kw;
            listPage.SearchCtrl.DataBind();


            Master.AllProjects = userState.CurUserProjects;
            Master.PrjCategories = ctrl.GetProjectCategories(nCurPrjID);
            Master.BindProjectPane(nCurPrjID, nCurVerID,
                userState.CurCategoryID);            
        }

        // The saved filter, keyword, project, version and category together make one condition
        // set, used both for the count and for the page of records.
        ConditionsSet conds = ctrl.GetSearchConditionSet(
            nCurrentFilterId, kw, nCurPrjID, nCurVerID, userState.CurCategoryID);
        
        long count = ctrl.GetRecordsCount(conds);

        listPage.PagerCtrl.TotalPageNum = ctrl.GetTotalPageCount(count);

        // load current page with validation     
        int nPageIndex = userState.CurrentPageInFeatureView;
        // The stored page is handed to the pager, and the pager's resulting current page is
        // written back, so the user state and the pager agree even if the pager does not accept
        // the stored page.
        listPage.PagerCtrl.ChangeCurPage(nPageIndex);

        // update
        nPageIndex = userState.CurrentPageInFeatureView = listPage.PagerCtrl.CurrentPage;
        listPage.PagerCtrl.TotalRecords = count;

        // load list control
        DataGrid.CurrentSortColumn = userState.CurSortColForFeatureList;
        DataGrid.ColumnHeader = DataGrid.CurrentSortColumn;
        Master.RecordResultsCount = count;
        // Without read rights the grid is not bound, while the count and pager are still set.
        if (right.FeatureRead)
        {
            DataGrid.DataSource = Controller.GetRecords(nPageIndex,
                DataGrid.CurrentSortColumn, conds);
            DataGrid.DataBind();
        }

        // With no projects at all, add and delete are turned off even if the rights above allowed
        // them.
        if (userState.CurUserProjects.Count == 0)//no current project
        {
            Master.EnableControl(false, false);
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
        NorroVik.UserControls.DataList datalist = (NorroVik.UserControls.DataList)sender;
        GridColumns columns = Controller.VisibleColumns;
        // Rows link to the feature editor page through this id format.
        datalist.NavigateUrlFormat = "AddEditFeature.aspx?id={0}";        
        datalist.GridColumns = columns;
    }    

    protected void OnShowProjectPane(object sender, EventArgs e)
    {
        BindData();
    }

    /// <summary>
    /// Changes the current project and version through a fresh user state that reuses the
    /// controller's data access, then refreshes the project pane and category list for the new
    /// project before rebinding.
    /// </summary>
    protected void OnCurProjectChanged(long nCurPrjID, long nCurVerID)
    {
        AspUserState userState = new AspUserState(this);
        userState.DataAccess = Controller.DataAccess; // reuse the DataAccess
        userState.ChangeCurrentProject(nCurPrjID, nCurVerID);
        Master.AllProjects = userState.CurUserProjects;

        // we get a list cateogries for the new pro id
        Master.PrjCategories = Controller.GetProjectCategories(nCurPrjID);
        Master.BindProjectPane(nCurPrjID, nCurVerID, userState.CurCategoryID);
        Master.BindCategories(userState.CurCategoryID); // refresh the category list        
        
        BindData();
    }

    /// <summary>
    /// Stores the new category, reloads the current project's categories, and rebinds both the
    /// category list and the records.
    /// </summary>
    void lp_OnCategoryChanged(long nCatID)
    {        
        AspUserState userState = new AspUserState(this);
        userState.DataAccess = Controller.DataAccess; // reuse the DataAccess       
        userState.CurCategoryID = nCatID;

        long nCurPrjID = userState.CurProjectID;

        // refresh 
        Master.PrjCategories = Controller.GetProjectCategories(nCurPrjID);
        Master.BindCategories(userState.CurCategoryID);
        BindData();
    }

    protected void OnCurPageChanged(int nCurPage)
    {
        // The page number is stored first because BindData takes the page from the user state.
        Controller.UserState.CurrentPageInFeatureView = nCurPage;
        BindData();
    }

    protected void OnSearch(object sender, EventArgs e)
    {
        ListPage lp = this.Master;
        // The keyword is saved together with the field to search in.
        QuickSearchKeyword kw = new QuickSearchKeyword(
            lp.SearchCtrl.Keyword, lp.SearchCtrl.SearchInFld);
        Controller.UserState.FeatureQuickSearchKeyWord = kw;
        BindData();
    }

    protected void OnSearchClear(object sender, EventArgs e)
    {
        // An empty keyword object clears the quick search.
        Controller.UserState.FeatureQuickSearchKeyWord = new QuickSearchKeyword();
        BindData();
    }

    protected void OnFilterSelected(object sender, EventArgs e)
    {
        long nFilterID = Master.FilterCtrl.CurSelectedFilterID;  
        // -1 is the Edit Filters entry added in BindData; it leaves for the filter list page with
        // list type 2 instead of filtering.
        if (nFilterID == -1)// edit
        {            
            Response.Redirect("Filters.aspx?lt=2");
            return;
        }

        Controller.UserState.CurrentFilterIdInFeatureView = nFilterID;
        BindData();
    }

    protected void OnAddRecord(object sender, EventArgs e)
    {
        Response.Redirect("AddEditFeature.aspx");
    }

    protected void OnDelRecord(object sender, EventArgs e)
    {
        // Deletes the rows ticked in the grid and redraws the list, which also refreshes the count
        // and the page total.
        Controller.DeleteRecords(DataGrid.SelectedIDs);
        BindData();
    }
}
