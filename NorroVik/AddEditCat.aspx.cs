/*
 * Shows a form for one category's name and saves it, either as a new category under the project
 * named by the p query parameter or as an update of the category named by the id parameter. The
 * presence of id alone chooses edit mode. That choice decides the page title, whether Page_Load
 * prefills the name, and which controller call the save makes. Both save and cancel end by
 * redirecting to the project's category list, so p is needed in either mode.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MiveRa.Utils;
using MiveRa.BLL;
using MiveRa.Controller;

public partial class AddEditCat : System.Web.UI.Page
{
    CategoryController _Controller = null;

    /// <summary>
    /// Builds the controller lazily and initializes it with this page's user state and settings, so
    /// a request that never touches it creates none. OnUnload calls Uninit only when _Controller
    /// has been set.
    /// </summary>
    private CategoryController Controller
    {
        get
        {
            if ( _Controller == null)
            {
                _Controller = new CategoryController();
                AspUserState userState = new AspUserState(this);
                _Controller.Init(userState, NorroVik.Utils.Settings);
            }
            return _Controller;
        }
    }

    private long EditProjectID
    {
        get
        {
            String prjID = Request.Params["p"];            
            // A missing p throws, and a non-numeric value makes Convert.ToInt64 throw a
            // FormatException.
            if ( prjID == null)
            {
                throw new Exception("Projet ID cannot be 0.");
            }
            return Convert.ToInt64(prjID);            
        }
    }
    private long CategoryID
    {
        get
        {
            String catID = Request.Params["id"];
            if ( catID == null)
            {
                return 0;
            }
            return Convert.ToInt64(catID);
        }
    }

    private bool IsEditMode
    {
        get
        {
            return (Request.Params["id"] != null);
        }
    }

    protected override void OnInit(EventArgs e)
    {
        if (IsEditMode)
        {
            this.Title = "Edit Category";
            Master.SubTitle = "Edit Categoiry";
        }
        else
        {
            this.Title = "New Category";
            Master.SubTitle = "Add New Categoiry";
        }
        this.Load += new System.EventHandler(Page_Load);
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
        if ( IsPostBack == false && IsEditMode)
        {
            Category cat = this.Controller.GetCategory(CategoryID);
            _txtName.Text = cat.Name;      
        }
    }

    protected void _btnSave_Click(object sender, EventArgs e)
    {        
        Category cat = new Category();
        cat.Name = _txtName.Text;

        if (IsEditMode)
        {
            cat.ID = CategoryID;
            Controller.UpdateCategory(cat);
        }
        else
        {
            Controller.AddCategory(EditProjectID, cat);
        }

        // Reuses the cancel handler for its redirect; with p=5 the browser goes to
        // Categories.aspx?p=5.
        _btnCancel_Click(null, null);
    }
    protected void _btnCancel_Click(object sender, EventArgs e)
    {
        String url = String.Format("Categories.aspx?p={0}", EditProjectID);
        url = ResolveUrl(url);
        Response.Redirect(url);
    }
}
