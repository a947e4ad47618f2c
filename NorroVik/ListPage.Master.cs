/*
 * Master page for list views. It hosts the project pane, pager, search, filter, tabs and
 * add/delete buttons, and re-raises their events through its own public events so content pages
 * subscribe here instead of to each control. A content page must set Controller before the first
 * Load, because the first-request branch reads Controller.UserState. It must also set AllProjects
 * and PrjCategories before calling BindProjectPane or BindCategories. OnInit wraps the form with a
 * Header at the top and a Footer at the end.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MiveRa.BLL;
using MiveRa.UI;
using MiveRa.Controller;
using NorroVik.UserControls;
using NorroVik.UserControl;
using Version = MiveRa.BLL.Version;
using Filter = NorroVik.UserControls.Filter;


public partial class ListPage : System.Web.UI.MasterPage
{
	public delegate void EnableControls(System.Web.UI.Control[] controls);

	public event System.EventHandler OnShowProjectPane;
    public event CurrentPageChanged OnCurPageChanged;
    public event CurProjectChanged OnCurProjectChanged;
    public event CategoryChanged OnCategoryChanged;
    public event System.EventHandler OnSearch;
    public event System.EventHandler OnSearchClear;
	public event System.EventHandler OnFilterSelected;
	
	public event System.EventHandler OnAddRecord;
	public event System.EventHandler OnDelRecord;

	/// <summary>
	/// Supplied through AllProjects and read by BindProjectPane, so it must be assigned before that
	/// call.
	/// </summary>
	protected Projects _AllProjects;
	protected Categories _Categories;
	protected ListViewController _Controller;

	#region properties
	public ListViewController Controller
	{
		get{return _Controller;}
		set{_Controller = value;}
	}
    public Filter FilterCtrl
	{
		get{return _Filter;}
	}
	public Pager PagerCtrl
	{
		get{return _Pager1;}
	}
    public SearchCtrl SearchCtrl
	{
		get{return _SearchCtrl;}
	}
	public TabCtrl TabsCtrl
	{
		get{return _Tabs;}
	}
	public Button DelButton
	{
		get{return btnDelete;}
	}
	public Projects AllProjects
	{
		set{ _AllProjects = value;}
	}
	public Categories PrjCategories 
	{
		set{ _Categories = value;}
	}

	/// <summary>
	/// Write-only: assigning 25 sets the label to "Found 25 records"; search and clear only toggle
	/// its visibility.
	/// </summary>
	public long	RecordResultsCount
	{
		set
		{
			_LblSearchResults.Text
				= string.Format("Found {0} records", value);
		}
	}

	public void EnableControl(bool bAdd, bool bDel)
	{
		btnAdd.Enabled = bAdd;
		btnDelete.Enabled = bDel;
	}
	#endregion properties

	protected void ListPage_Load(object sender, System.EventArgs e)
	{
		// Pane visibility comes from the saved user preference only on the first request; on
		// postbacks the controls keep their own state.
		if (!IsPostBack)
			ShowProjectPane(Controller.UserState.DisplayProjectPane);

		AspUserState state = new AspUserState(this.Page);
		// Tabs are refilled from user state on every request, postbacks included.
		_Tabs.Pages = state.Tabs;

		DownloadCtrl.ClearSessionState(this.Page);
	}

	override protected void OnInit(EventArgs e)
	{
		this.InitializeComponent();

		Header header = new Header();
		// Inserted at index 0 so the header precedes everything else in the form; the footer is
		// appended after base.OnInit.
		formMain.Controls.AddAt(0, header);

		base.OnInit(e);
		formMain.Controls.Add(new Footer());
	}

	protected void InitializeComponent()
	{
		this.Load += new System.EventHandler(this.ListPage_Load);

		_Projects.OnProjectClose	+= new System.EventHandler(this.btnProjectClose_Click);
		_Projects.OnProjectChanged	+= new CurProjectChanged(this.OnPrjChanged);
		_Projects.OnCategoryChanged += new CategoryChanged(_Projects_OnCategoryChanged);

		_Pager1.OnCurPageChanged+=new NorroVik.UserControls.CurrentPageChanged(_Pager1_OnCurPageChanged);
		
		_SearchCtrl.OnSearch+=new EventHandler(_SearchCtrl_OnSearch);
		_SearchCtrl.OnClear	+=new EventHandler(_SearchCtrl_OnClear);
		
		_Filter.OnFilterClick+=new EventHandler(_Filter_OnFilterClick);

		this.btnShowPrjPane.Click += new System.Web.UI.ImageClickEventHandler(this.btnShowPrjPane_Click);
		this.btnAdd.Click += new EventHandler(btnAdd_Click);
		this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
	}

	/// <summary>
	/// Builds the version list with a synthetic "(All Versions)" entry first, using
	/// DataAccess.AllVersionId, followed by the selected project's versions. For a project with
	/// versions A and B the list is [(All Versions), A, B]. If PrjID matches no project, only the
	/// synthetic entry is bound.
	/// </summary>
	public void BindProjectPane(long PrjID, long VerID, long CatID)
	{
		_Projects.SelectedProjectID = PrjID;
		_Projects.SelectedVersionID = VerID;
		_Projects.ProjectSet		= _AllProjects;
		
		Project selectedProject	=_AllProjects.GetProjectByID(PrjID);
		Versions versions	= new Versions();
		versions.Add(new Version(Controller.DataAccess.AllVersionId, "(All Versions)"));
		if (selectedProject != null)
		{
			foreach (Version v in selectedProject.Versions)
				versions.Add(v);
		}

		_Projects.SelectedPrjVersions = versions;
		// Category editing is allowed only when the current project right grants EditCategory.
		_Projects.EnableEditCategory = Controller.UserState.CurProjectRight.EditCategory;
		_Projects.SelectedCategoryID = CatID;
		_Projects.PrjCategories = _Categories;
		_Projects.BindData();
	}

	/// <summary>
	/// Rebinds just the category part of the pane, with the same rights check and category set as
	/// BindProjectPane.
	/// </summary>
	public void BindCategories(long nCatID)
	{
		_Projects.EnableEditCategory = Controller.UserState.CurProjectRight.EditCategory;
		_Projects.SelectedCategoryID = nCatID;
		_Projects.PrjCategories = _Categories;
		_Projects.BindCategories();
	}
	#region event handlers
	void btnDelete_Click(object sender, System.EventArgs e)
	{
		// Each relay handler checks for subscribers first, so an unsubscribed event is simply
		// skipped.
		if (OnDelRecord != null)
			OnDelRecord(sender, e);
	}

	void btnAdd_Click(object sender, EventArgs e)
	{
		if (OnAddRecord != null)
			OnAddRecord(sender, e);
	}

	private void _Filter_OnFilterClick(object sender, EventArgs e)
	{
		if(OnFilterSelected!=null)
			OnFilterSelected(sender,e);
	}

	private void _SearchCtrl_OnClear(object sender, EventArgs e)
	{
		_LblSearchResults.Visible = false;
		if(OnSearchClear!=null)
			OnSearchClear(sender,e);
	}

    private void _SearchCtrl_OnSearch(object sender, EventArgs e)
    {
		_LblSearchResults.Visible = true;
        // A new search always restarts at page 1 before subscribers run their query.
        _Pager1.ChangeCurPage(1);
        if (OnSearch != null)
            OnSearch(sender, e);
    }

	private void _Pager1_OnCurPageChanged(int nCurPage)
	{
		if(this.OnCurPageChanged!=null)
			OnCurPageChanged(nCurPage);
	}

	/// <summary>
	/// Exactly one of the pane and its show button is visible, and the choice is saved to user
	/// state.
	/// </summary>
	public void ShowProjectPane(bool bShow)
	{
		Controller.UserState.DisplayProjectPane	 = bShow;

		this.btnShowPrjPane.Visible	= !bShow;
		PrjPane.Visible				= bShow;
	}

	protected void OnPrjChanged(long nCurPrjID, long nCurVerID)
	{
		if (this.OnCurProjectChanged != null)
			OnCurProjectChanged(nCurPrjID, nCurVerID);
	}

	private void _Projects_OnCategoryChanged(long nCatID)
	{
		// Copying the event to a local before the null check keeps a concurrent unsubscribe from
		// nulling it between check and call.
		CategoryChanged handler = OnCategoryChanged;
		if (handler != null)
			handler(nCatID);
	}

	private void btnProjectClose_Click(object sender, System.EventArgs e)
	{
		ShowProjectPane(false);
		// Both pane toggles raise the same event after updating visibility; subscribers read
		// UserState.DisplayProjectPane to tell open from closed.
		if (OnShowProjectPane != null)
			OnShowProjectPane(sender, e);
	}

	private void btnShowPrjPane_Click(object sender, System.Web.UI.ImageClickEventArgs e)
	{
		ShowProjectPane(true);
		if (OnShowProjectPane != null)
			OnShowProjectPane(sender, e);
	}
	#endregion event handlers
}
