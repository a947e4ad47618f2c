/*
 * Pane for choosing the current project, version and category. The host passes the projects, the
 * current project's versions and the categories, then calls BindData. BindData binds both lists
 * and rebuilds the category tree, preselecting entries from IDs kept in Session, so selections
 * persist across pages for one user. Handlers here do not update Session; they raise
 * OnProjectChanged or OnCategoryChanged with the new IDs for the host to act on.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MiveRa.BLL;
using MiveRa.Utils;

public partial class UserControl_ProjectPane : System.Web.UI.UserControl
{
    public event CurProjectChanged OnProjectChanged;
    public event System.EventHandler OnProjectClose;
    public event CategoryChanged OnCategoryChanged;

    protected Projects _Projects;
    protected Versions _CurPrjVersions;
    protected Categories _Categories;
    /// <summary>
    /// Applied to the edit-categories link on each BindCategories call; false until the host
    /// enables it.
    /// </summary>
    protected bool _bCanEditCategory;

    public bool EnableEditCategory
    {
        set
        {
            _bCanEditCategory = value;
        }
    }

    public long SelectedProjectID
    {
        get
        {
            // Backed by Session, so the value outlives postbacks and page changes. An unset value
            // reads as AllProjectId, and a stored value must be a boxed long for the cast to
            // succeed.
            object id = Session["SelProjectID"];
            if (id == null)
            {
                return GlobalVars.AllProjectId;
            }
            return (long)id;
        }
        set
        {
            Session["SelProjectID"] = value;
        }
    }

    public long SelectedVersionID
    {
        get
        {
            object id = Session["SelVersionID"];
            if (id == null)
            {
                return GlobalVars.AllVersionId;
            }
            return (long)id;
        }
        set
        {
            Session["SelVersionID"] = value;
        }
    }

    public long SelectedCategoryID
    {
        get
        {
            object id = Session["SelCategoryID"];
            if (id == null)
            {
                // When no category is stored this reads as 0, which BindCategories treats as the
                // All root node.
                return 0;
            }
            return (long)id;
        }
        set
        {
            Session["SelCategoryID"] = value;
        }
    }

    public Projects ProjectSet
    {
        set
        {
            // The projects are copied into a fresh list because BindData inserts an All Projects
            // entry at the front; this leaves the caller's collection unchanged.
            _Projects = new Projects();
            foreach (Project p in value)
            {
                _Projects.Add(p);
            }
        }
    }
    public Versions SelectedPrjVersions
    {
        set
        {
            _CurPrjVersions = value;
        }
    }

    public Categories PrjCategories
    {
        set
        {
            _Categories = value;
        }
    }

    public void BindData()
    {
        // ProjectSet must be called first. PrjCategories must also be set before this call,
        // because BindCategories walks that collection.
        if (_Projects == null)
        {
            throw new BLLException("Projects is null");
        }

        // Only a real project, one with an ID above AllProjectId, gets preselected and gets the
        // category edit link; otherwise the link keeps whatever URL it already had.
        if (this.SelectedProjectID > GlobalVars.AllProjectId)
        {
            // SelectedValue is assigned before DataBind; the list applies it once its items are
            // bound.
            dropProjects.SelectedValue = this.SelectedProjectID.ToString();

            string strEditUrl = string.Format(@"~\Categories.aspx?p={0}", this.SelectedProjectID);
            strEditUrl = this.ResolveUrl(strEditUrl);
            _lnkEditCategory.NavigateUrl = strEditUrl;
        }

        //Add 'All' project into projects list 
        Project allProject = new Project();
        allProject.ID = GlobalVars.AllProjectId;
        allProject.Name = "All Projects";
        allProject.Versions = new Versions();
        // All Projects is prepended unless the first entry already has AllProjectId, so repeated
        // BindData calls on the same copy add it only once.
        if (_Projects.Count == 0)
        {
            _Projects.Insert(0, allProject);
        }
        else if (_Projects[0].ID != GlobalVars.AllProjectId)
        {
            _Projects.Insert(0, allProject);
        }

        dropProjects.DataSource = _Projects;
        dropProjects.DataTextField = "Name";
        dropProjects.DataValueField = "ID";
        dropProjects.DataBind();
        
        
        // The version is preselected even when it equals AllVersionId, unlike the project, which
        // is preselected only when above AllProjectId.
        if (this.SelectedVersionID >= GlobalVars.AllVersionId)
        {
            dropVersions.SelectedValue = this.SelectedVersionID.ToString();
        }

        dropVersions.DataSource = _CurPrjVersions;
        dropVersions.DataTextField = "Name";
        dropVersions.DataValueField = "ID";
        dropVersions.DataBind();

        

        BindCategories();
    }

    /// <summary>
    /// Rebuilds the tree as one All root (value 0) with each category as a child, fully expanded.
    /// The stored selection is marked Selected and given SelectAction None, so clicking the current
    /// node raises nothing. A stored ID that matches no category leaves no node selected.
    /// </summary>
    public void BindCategories()
    {
       
        _lnkEditCategory.Enabled = this._bCanEditCategory;
        // Mono's TreeView raises SelectedNodeChanged when Selected is set in code; only clicks
        // should, so the handler is off while the tree is rebuilt.
        this.Categories.SelectedNodeChanged -= new System.EventHandler(this.Categories_SelectedNodeChanged);
        Categories.Nodes.Clear();

        TreeNode rootNode = new TreeNode();
        rootNode.Text = "All";
        rootNode.Value = "0";
        rootNode.ToolTip = "All Categories";
        rootNode.SelectAction = TreeNodeSelectAction.Select;
        if (this.SelectedCategoryID == 0)
        {
            rootNode.Selected = true;
            rootNode.SelectAction = TreeNodeSelectAction.None;
        }
        foreach (Category cat in _Categories)
        {
            TreeNode childNode = new TreeNode();
            childNode.Text = childNode.ToolTip = cat.Name;
            childNode.Value = cat.ID.ToString();
            childNode.SelectAction = TreeNodeSelectAction.Select;
            rootNode.ChildNodes.Add(childNode);
            if (this.SelectedCategoryID != 0 &&
                this.SelectedCategoryID == cat.ID)
            {
                childNode.Selected = true;
                childNode.SelectAction = TreeNodeSelectAction.None;
            }
        }

        Categories.Nodes.Add(rootNode);
        Categories.ExpandAll();
        this.Categories.SelectedNodeChanged += new System.EventHandler(this.Categories_SelectedNodeChanged);
    }

    /// <summary>
    /// The tree handler attached here is detached and re-attached by each BindCategories call.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        this.dropProjects.SelectedIndexChanged += 
            new System.EventHandler(this.dropProjects_SelectedIndexChanged);
        this.dropVersions.SelectedIndexChanged +=
            new EventHandler(this.dropVersions_SelectedIndexChanged);

        this.Categories.SelectedNodeChanged += new System.EventHandler(this.Categories_SelectedNodeChanged);
        this.Categories.TreeNodeCheckChanged += new TreeNodeEventHandler(Categories_TreeNodeCheckChanged);

        base.OnInit(e);
    }

    void Categories_TreeNodeCheckChanged(object sender, TreeNodeEventArgs e)
    {
        throw new Exception("The method or operation is not implemented.");
    }

    protected void Categories_SelectedNodeChanged(object sender, System.EventArgs e)
    {
        if (OnCategoryChanged != null)
        {
            // The clicked node's value is passed on, for example 0 for All or the category's ID;
            // it is parsed only when a handler is attached.
            long lCateID = Convert.ToInt64(this.Categories.SelectedValue);
            OnCategoryChanged(lCateID);
        }
    }

    private void dropVersions_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        // The project ID comes from Session, not from the project list.
        long lVid = Convert.ToInt64(dropVersions.SelectedValue);
        if (OnProjectChanged != null)
        {
            OnProjectChanged(this.SelectedProjectID, lVid);
        }
    }

    /// <summary>
    /// Switching project resets the version to All: the event passes AllVersionId as the version.
    /// </summary>
    private void dropProjects_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        // The new project ID is read from the list; Session is not updated here.
        long lid = Convert.ToInt64(dropProjects.SelectedValue);
        dropVersions.SelectedValue = GlobalVars.AllVersionId.ToString();

        if (OnProjectChanged != null)
        {
            OnProjectChanged(lid, GlobalVars.AllVersionId);
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {

    }
    protected void _CloseBtn_Click(object sender, EventArgs e)
    {
        if (this.OnProjectClose != null)
        {
            OnProjectClose(sender, e);
        }
    }
}
